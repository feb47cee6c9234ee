/*
 * About window that, in its constructor, fills its two labels with the name and version of the
 * assembly containing this code, so the version shown follows the build.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace EvnoNo
{
    /// <summary>
    /// Ventana Acerca de: nombre y version del programa, tomados del ensamblado.
    /// </summary>
    public class Form4 : System.Windows.Forms.Form
    {
        #region Componentes del formulario

        private System.Windows.Forms.Label labelNombre;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Button botonAceptar;

        private void InitializeComponent()
        {
            this.labelNombre = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.botonAceptar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelNombre
            // 
            this.labelNombre.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.labelNombre.Location = new System.Drawing.Point(12, 16);
            this.labelNombre.Name = "labelNombre";
            this.labelNombre.Size = new System.Drawing.Size(236, 20);
            this.labelNombre.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelVersion
            // 
            this.labelVersion.Location = new System.Drawing.Point(12, 42);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(236, 20);
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // botonAceptar
            // 
            this.botonAceptar.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.botonAceptar.Location = new System.Drawing.Point(86, 76);
            this.botonAceptar.Name = "botonAceptar";
            this.botonAceptar.Size = new System.Drawing.Size(88, 26);
            this.botonAceptar.Text = "Aceptar";
            this.botonAceptar.UseVisualStyleBackColor = true;
            // 
            // Form4
            // 
            this.AcceptButton = this.botonAceptar;
            this.ClientSize = new System.Drawing.Size(260, 114);
            this.Controls.Add(this.labelNombre);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.botonAceptar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form4";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Acerca de";
            this.ResumeLayout(false);
        }

        #endregion

        public Form4()
        {
            InitializeComponent();
            // GetExecutingAssembly returns the assembly that holds Form4, which is the program
            // itself.
            AssemblyName ensamblado = Assembly.GetExecutingAssembly().GetName();
            labelNombre.Text = ensamblado.Name;
            labelVersion.Text = "Versión " + ensamblado.Version;
        }
    }
}
