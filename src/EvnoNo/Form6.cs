/*
 * Read-only display of what Form1 reads from the microbot. Form1 writes directly into the public
 * text boxes and the checkbox, and this form only lays them out.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvnoNo
{
    /// <summary>
    /// Ventana de lectura: Form1 la rellena con la memoria de programa, la EEPROM y la palabra de
    /// configuracion leidas del microbot.
    /// </summary>
    public class Form6 : System.Windows.Forms.Form
    {
        #region Componentes del formulario

        private System.Windows.Forms.Label labelPrograma;
        public System.Windows.Forms.RichTextBox richTextBoxPrograma;
        private System.Windows.Forms.Label labelDatos;
        public System.Windows.Forms.RichTextBox richTextBoxDatos;
        private System.Windows.Forms.Label labelConfig;
        public System.Windows.Forms.TextBox textBoxConfig;
        /// <summary>
        /// AutoCheck is off, so clicking does not toggle the checkbox; it only shows what code
        /// sets.
        /// </summary>
        public System.Windows.Forms.CheckBox checkBoxWDT;
        private System.Windows.Forms.Button botonCerrar;

        /// <summary>
        /// A single monospace font is shared by the three boxes so that hex columns line up.
        /// </summary>
        private void InitializeComponent()
        {
            System.Drawing.Font fuenteFija = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9F);
            this.labelPrograma = new System.Windows.Forms.Label();
            this.richTextBoxPrograma = new System.Windows.Forms.RichTextBox();
            this.labelDatos = new System.Windows.Forms.Label();
            this.richTextBoxDatos = new System.Windows.Forms.RichTextBox();
            this.labelConfig = new System.Windows.Forms.Label();
            this.textBoxConfig = new System.Windows.Forms.TextBox();
            this.checkBoxWDT = new System.Windows.Forms.CheckBox();
            this.botonCerrar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelPrograma
            // 
            this.labelPrograma.Location = new System.Drawing.Point(12, 9);
            this.labelPrograma.Name = "labelPrograma";
            this.labelPrograma.Size = new System.Drawing.Size(456, 18);
            this.labelPrograma.Text = "Memoria de programa";
            // 
            // richTextBoxPrograma
            // 
            this.richTextBoxPrograma.Font = fuenteFija;
            this.richTextBoxPrograma.Location = new System.Drawing.Point(12, 30);
            this.richTextBoxPrograma.Name = "richTextBoxPrograma";
            this.richTextBoxPrograma.ReadOnly = true;
            this.richTextBoxPrograma.Size = new System.Drawing.Size(456, 220);
            this.richTextBoxPrograma.WordWrap = false;
            // 
            // labelDatos
            // 
            this.labelDatos.Location = new System.Drawing.Point(12, 258);
            this.labelDatos.Name = "labelDatos";
            this.labelDatos.Size = new System.Drawing.Size(456, 18);
            this.labelDatos.Text = "Memoria EEPROM";
            // 
            // richTextBoxDatos
            // 
            this.richTextBoxDatos.Font = fuenteFija;
            this.richTextBoxDatos.Location = new System.Drawing.Point(12, 279);
            this.richTextBoxDatos.Name = "richTextBoxDatos";
            this.richTextBoxDatos.ReadOnly = true;
            this.richTextBoxDatos.Size = new System.Drawing.Size(456, 160);
            this.richTextBoxDatos.WordWrap = false;
            // 
            // labelConfig
            // 
            this.labelConfig.Location = new System.Drawing.Point(12, 452);
            this.labelConfig.Name = "labelConfig";
            this.labelConfig.Size = new System.Drawing.Size(150, 18);
            this.labelConfig.Text = "Palabra de configuración";
            // 
            // textBoxConfig
            // 
            this.textBoxConfig.Font = fuenteFija;
            this.textBoxConfig.Location = new System.Drawing.Point(166, 449);
            this.textBoxConfig.Name = "textBoxConfig";
            this.textBoxConfig.ReadOnly = true;
            this.textBoxConfig.Size = new System.Drawing.Size(60, 22);
            // 
            // checkBoxWDT
            // 
            this.checkBoxWDT.AutoCheck = false;
            this.checkBoxWDT.Location = new System.Drawing.Point(240, 450);
            this.checkBoxWDT.Name = "checkBoxWDT";
            this.checkBoxWDT.Size = new System.Drawing.Size(120, 20);
            this.checkBoxWDT.Text = "Watchdog (WDT)";
            // 
            // botonCerrar
            // 
            this.botonCerrar.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.botonCerrar.Location = new System.Drawing.Point(380, 447);
            this.botonCerrar.Name = "botonCerrar";
            this.botonCerrar.Size = new System.Drawing.Size(88, 26);
            this.botonCerrar.Text = "Cerrar";
            this.botonCerrar.UseVisualStyleBackColor = true;
            // 
            // Form6
            // 
            this.AcceptButton = this.botonCerrar;
            this.ClientSize = new System.Drawing.Size(480, 484);
            this.Controls.Add(this.labelPrograma);
            this.Controls.Add(this.richTextBoxPrograma);
            this.Controls.Add(this.labelDatos);
            this.Controls.Add(this.richTextBoxDatos);
            this.Controls.Add(this.labelConfig);
            this.Controls.Add(this.textBoxConfig);
            this.Controls.Add(this.checkBoxWDT);
            this.Controls.Add(this.botonCerrar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form6";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Lectura del microbot";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public Form6()
        {
            InitializeComponent();
        }
    }
}
