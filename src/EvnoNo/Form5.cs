/*
 * Writes a new firmware .hex into the base while the base runs its bootloader. The file is parsed
 * into a PIC18F4550 memory image and sent through Bootloader_Interface, and on success the base is
 * told to run it. However this window closes, the main window is enabled again and actualizarBack
 * is called.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using HEXReader;
using usb_api;

namespace EvnoNo
{
    /// <summary>
    /// Actualizacion del firmware de la base: con la base en modo bootloader graba un .hex en ella
    /// y la arranca con el nuevo programa.
    /// </summary>
    public class Form5 : System.Windows.Forms.Form
    {
        #region Variables de clase

        private Form1 ventana;                          //Ventana principal

        #endregion
        #region Componentes del formulario

        private System.Windows.Forms.Label labelExplicacion;
        private System.Windows.Forms.Button botonActualizar;
        private System.Windows.Forms.Button botonCerrar;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;

        private void InitializeComponent()
        {
            this.labelExplicacion = new System.Windows.Forms.Label();
            this.botonActualizar = new System.Windows.Forms.Button();
            this.botonCerrar = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // labelExplicacion
            // 
            this.labelExplicacion.Location = new System.Drawing.Point(12, 12);
            this.labelExplicacion.Name = "labelExplicacion";
            this.labelExplicacion.Size = new System.Drawing.Size(336, 48);
            this.labelExplicacion.Text = "La base está en modo actualización. Elija el fichero .hex del nuevo firmware para grabarlo en la base.";
            // 
            // botonActualizar
            // 
            this.botonActualizar.Location = new System.Drawing.Point(12, 68);
            this.botonActualizar.Name = "botonActualizar";
            this.botonActualizar.Size = new System.Drawing.Size(200, 28);
            this.botonActualizar.Text = "Abrir .hex y actualizar...";
            this.botonActualizar.UseVisualStyleBackColor = true;
            this.botonActualizar.Click += new System.EventHandler(this.botonActualizar_Click);
            // 
            // botonCerrar
            // 
            this.botonCerrar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.botonCerrar.Location = new System.Drawing.Point(260, 68);
            this.botonCerrar.Name = "botonCerrar";
            this.botonCerrar.Size = new System.Drawing.Size(88, 28);
            this.botonCerrar.Text = "Cerrar";
            this.botonCerrar.UseVisualStyleBackColor = true;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "Ficheros HEX (*.hex)|*.hex";
            this.openFileDialog1.Title = "Firmware de la base";
            // 
            // Form5
            // 
            this.CancelButton = this.botonCerrar;
            this.ClientSize = new System.Drawing.Size(360, 108);
            this.Controls.Add(this.labelExplicacion);
            this.Controls.Add(this.botonActualizar);
            this.Controls.Add(this.botonCerrar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form5";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Actualizar firmware";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form5_FormClosed);
            this.ResumeLayout(false);
        }

        #endregion
        #region Constructor

        public Form5(Form1 v)
        {
            InitializeComponent();
            this.ventana = v;
        }

        #endregion
        #region Control de eventos

        private void botonActualizar_Click(object sender, EventArgs e)
        {
            // Cancelling the file dialog leaves this window open, so another file can be chosen.
            if (openFileDialog1.ShowDialog() != DialogResult.OK) return;
            VirtualPIC vpic = new VirtualPIC(VirtualPIC.ChipType.PIC18F4550);
            HexInterpreter lector = new HexInterpreter(openFileDialog1.FileName);
            // ReadHEX fills vpic. If IsValid is false afterwards, the method stops before anything
            // is sent to the base.
            lector.ReadHEX(vpic);
            if (!lector.IsValid)
            {
                ventana.ventanaMensaje.mostrar("ERROR", "El archivo no respeta el formato hexadecimal esperado.", "El checksum de algun segmento del fichero es incorrecto.");
                return;
            }

            this.Cursor = Cursors.WaitCursor;
            // Lets the wait cursor be painted before Write blocks the UI thread for the whole
            // transfer.
            Application.DoEvents();
            Bootloader_Interface bootloader = new Bootloader_Interface();
            UInt32 resultado = bootloader.Write(ref vpic);
            this.Cursor = Cursors.Arrow;
            // The code from Write tells which stage failed. Any code other than 1 to 4 is reported
            // as a configuration word failure.
            switch (resultado)
            {
                case 1: //Exito: arrancar la base con el nuevo programa
                    bootloader.Execute();
                    ventana.ventanaMensaje.mostrar("Mensaje", "El firmware de la base se ha actualizado correctamente.", "");
                    // Closing raises Form5_FormClosed, which returns the main window to its normal
                    // state.
                    this.Close();
                    break;
                case 2:
                    ventana.ventanaMensaje.mostrar("ERROR", "Ha ocurrido un error durante la actualización.", "La grabación de la memoria de programa ha fallado.");
                    break;
                case 3:
                    ventana.ventanaMensaje.mostrar("ERROR", "Ha ocurrido un error durante la actualización.", "La grabación de la memoria EEPROM ha fallado.");
                    break;
                case 4:
                    ventana.ventanaMensaje.mostrar("ERROR", "Ha ocurrido un error durante la actualización.", "La grabación de las posiciones ID ha fallado.");
                    break;
                default:
                    ventana.ventanaMensaje.mostrar("ERROR", "Ha ocurrido un error durante la actualización.", "La grabación de las palabras de configuración ha fallado.");
                    break;
            }
        }

        //Al cerrar, como sea, se vuelve a la ventana principal en modo usuario
        private void Form5_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs for Cerrar, the close box and the success path alike, so every way out
            // re-enables the main window.
            ventana.Enabled = true;
            ventana.actualizarBack();
        }

        #endregion
    }
}
