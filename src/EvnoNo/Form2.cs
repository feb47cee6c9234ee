/*
 * Modal message window: mostrar overwrites the title and both lines and then shows the window, so
 * one kept instance can be reused for every message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvnoNo
{
    /// <summary>
    /// Ventana emergente de mensajes: Form1 pone el titulo y las dos lineas y la muestra con ShowDialog.
    /// </summary>
    public class Form2 : System.Windows.Forms.Form
    {
        #region Componentes del formulario

        public System.Windows.Forms.Label label1;
        public System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button botonAceptar;

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.botonAceptar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(416, 34);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(416, 34);
            // 
            // botonAceptar
            // 
            this.botonAceptar.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.botonAceptar.Location = new System.Drawing.Point(176, 92);
            this.botonAceptar.Name = "botonAceptar";
            this.botonAceptar.Size = new System.Drawing.Size(88, 26);
            this.botonAceptar.Text = "Aceptar";
            this.botonAceptar.UseVisualStyleBackColor = true;
            // 
            // Form2
            // 
            this.AcceptButton = this.botonAceptar;
            this.ClientSize = new System.Drawing.Size(440, 128);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.botonAceptar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form2";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        #endregion

        public Form2()
        {
            InitializeComponent();
        }

        //Pone el titulo y las dos lineas y muestra el mensaje
        public void mostrar(string titulo, string linea1, string linea2)
        {
            this.Text = titulo;
            label1.Text = linea1;
            label2.Text = linea2;
            // This call blocks until the window closes; the Aceptar button or the Enter key closes
            // it, because that button is the accept button.
            this.ShowDialog();
        }
    }
}
