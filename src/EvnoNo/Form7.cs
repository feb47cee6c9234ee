/*
 * Borderless panel for the base's RF radio. Its methods read decimal bytes from the text fields,
 * then act through Form1: ventana.API talks to the base, and ventana.hilos stops and starts the
 * background status and listening work around each call. Connecting swaps status work for RF
 * listening and turns off the microbot menus, and disconnecting swaps back. Sending pauses
 * listening while it runs. updateLogBox moves text left in API.datosRF into the log.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvnoNo
{
    /// <summary>
    /// Panel del modulo RF: se acopla al borde de la ventana principal (Hilos lo desliza) y
    /// conecta, envia y muestra lo recibido por la radio de la base.
    /// </summary>
    public class Form7 : System.Windows.Forms.Form
    {
        #region Variables de clase

        private Form1 ventana;                          //Ventana principal: API, hilos y menus

        #endregion
        #region Componentes del formulario

        public System.Windows.Forms.GroupBox groupRF;
        private System.Windows.Forms.Label labelCanal;
        public System.Windows.Forms.TextBox textCanal;
        private System.Windows.Forms.Label labelDirPropia;
        public System.Windows.Forms.TextBox textDirPropia;
        private System.Windows.Forms.Label labelDirDestino;
        public System.Windows.Forms.TextBox textDirDestino;
        private System.Windows.Forms.Label labelDatos;
        public System.Windows.Forms.TextBox textDato0;
        public System.Windows.Forms.TextBox textDato1;
        public System.Windows.Forms.TextBox textDato2;
        public System.Windows.Forms.TextBox textDato3;
        public System.Windows.Forms.TextBox textDato4;
        public System.Windows.Forms.TextBox textDato5;
        public System.Windows.Forms.TextBox textDato6;
        public System.Windows.Forms.TextBox textDato7;
        public System.Windows.Forms.TextBox textLog;

        private void InitializeComponent()
        {
            this.groupRF = new System.Windows.Forms.GroupBox();
            this.labelCanal = new System.Windows.Forms.Label();
            this.textCanal = new System.Windows.Forms.TextBox();
            this.labelDirPropia = new System.Windows.Forms.Label();
            this.textDirPropia = new System.Windows.Forms.TextBox();
            this.labelDirDestino = new System.Windows.Forms.Label();
            this.textDirDestino = new System.Windows.Forms.TextBox();
            this.labelDatos = new System.Windows.Forms.Label();
            this.textDato0 = new System.Windows.Forms.TextBox();
            this.textDato1 = new System.Windows.Forms.TextBox();
            this.textDato2 = new System.Windows.Forms.TextBox();
            this.textDato3 = new System.Windows.Forms.TextBox();
            this.textDato4 = new System.Windows.Forms.TextBox();
            this.textDato5 = new System.Windows.Forms.TextBox();
            this.textDato6 = new System.Windows.Forms.TextBox();
            this.textDato7 = new System.Windows.Forms.TextBox();
            this.textLog = new System.Windows.Forms.TextBox();
            this.groupRF.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupRF
            // 
            this.groupRF.Controls.Add(this.labelCanal);
            this.groupRF.Controls.Add(this.textCanal);
            this.groupRF.Controls.Add(this.labelDirPropia);
            this.groupRF.Controls.Add(this.textDirPropia);
            this.groupRF.Controls.Add(this.labelDirDestino);
            this.groupRF.Controls.Add(this.textDirDestino);
            this.groupRF.Controls.Add(this.labelDatos);
            this.groupRF.Controls.Add(this.textDato0);
            this.groupRF.Controls.Add(this.textDato1);
            this.groupRF.Controls.Add(this.textDato2);
            this.groupRF.Controls.Add(this.textDato3);
            this.groupRF.Controls.Add(this.textDato4);
            this.groupRF.Controls.Add(this.textDato5);
            this.groupRF.Controls.Add(this.textDato6);
            this.groupRF.Controls.Add(this.textDato7);
            this.groupRF.BackColor = System.Drawing.SystemColors.Control;
            this.groupRF.Location = new System.Drawing.Point(4, 4);
            this.groupRF.Name = "groupRF";
            this.groupRF.Size = new System.Drawing.Size(228, 166);
            this.groupRF.TabStop = false;
            this.groupRF.Text = "Módulo RF";
            // 
            // labelCanal
            // 
            this.labelCanal.Location = new System.Drawing.Point(8, 22);
            this.labelCanal.Name = "labelCanal";
            this.labelCanal.Size = new System.Drawing.Size(100, 20);
            this.labelCanal.Text = "Canal";
            // 
            // textCanal
            // 
            this.textCanal.Location = new System.Drawing.Point(112, 20);
            this.textCanal.Name = "textCanal";
            this.textCanal.Size = new System.Drawing.Size(48, 20);
            // 
            // labelDirPropia
            // 
            this.labelDirPropia.Location = new System.Drawing.Point(8, 46);
            this.labelDirPropia.Name = "labelDirPropia";
            this.labelDirPropia.Size = new System.Drawing.Size(100, 20);
            this.labelDirPropia.Text = "Dirección propia";
            // 
            // textDirPropia
            // 
            this.textDirPropia.Location = new System.Drawing.Point(112, 44);
            this.textDirPropia.Name = "textDirPropia";
            this.textDirPropia.Size = new System.Drawing.Size(48, 20);
            // 
            // labelDirDestino
            // 
            this.labelDirDestino.Location = new System.Drawing.Point(8, 70);
            this.labelDirDestino.Name = "labelDirDestino";
            this.labelDirDestino.Size = new System.Drawing.Size(100, 20);
            this.labelDirDestino.Text = "Dirección destino";
            // 
            // textDirDestino
            // 
            this.textDirDestino.Location = new System.Drawing.Point(112, 68);
            this.textDirDestino.Name = "textDirDestino";
            this.textDirDestino.Size = new System.Drawing.Size(48, 20);
            // 
            // labelDatos
            // 
            this.labelDatos.Location = new System.Drawing.Point(8, 94);
            this.labelDatos.Name = "labelDatos";
            this.labelDatos.Size = new System.Drawing.Size(200, 20);
            this.labelDatos.Text = "Datos (0 a 255)";
            // 
            // textDato0
            // 
            this.textDato0.Location = new System.Drawing.Point(8, 114);
            this.textDato0.Name = "textDato0";
            this.textDato0.Size = new System.Drawing.Size(48, 20);
            // 
            // textDato1
            // 
            this.textDato1.Location = new System.Drawing.Point(62, 114);
            this.textDato1.Name = "textDato1";
            this.textDato1.Size = new System.Drawing.Size(48, 20);
            // 
            // textDato2
            // 
            this.textDato2.Location = new System.Drawing.Point(116, 114);
            this.textDato2.Name = "textDato2";
            this.textDato2.Size = new System.Drawing.Size(48, 20);
            // 
            // textDato3
            // 
            this.textDato3.Location = new System.Drawing.Point(170, 114);
            this.textDato3.Name = "textDato3";
            this.textDato3.Size = new System.Drawing.Size(48, 20);
            // 
            // textDato4
            // 
            this.textDato4.Location = new System.Drawing.Point(8, 138);
            this.textDato4.Name = "textDato4";
            this.textDato4.Size = new System.Drawing.Size(48, 20);
            // 
            // textDato5
            // 
            this.textDato5.Location = new System.Drawing.Point(62, 138);
            this.textDato5.Name = "textDato5";
            this.textDato5.Size = new System.Drawing.Size(48, 20);
            // 
            // textDato6
            // 
            this.textDato6.Location = new System.Drawing.Point(116, 138);
            this.textDato6.Name = "textDato6";
            this.textDato6.Size = new System.Drawing.Size(48, 20);
            // 
            // textDato7
            // 
            this.textDato7.Location = new System.Drawing.Point(170, 138);
            this.textDato7.Name = "textDato7";
            this.textDato7.Size = new System.Drawing.Size(48, 20);
            // 
            // textLog
            // 
            this.textLog.Location = new System.Drawing.Point(4, 176);
            this.textLog.Multiline = true;
            this.textLog.Name = "textLog";
            this.textLog.ReadOnly = true;
            this.textLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textLog.Size = new System.Drawing.Size(228, 140);
            this.textLog.TabStop = false;
            // 
            // Form7
            // 
            this.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.ClientSize = new System.Drawing.Size(236, 320);
            this.Controls.Add(this.groupRF);
            this.Controls.Add(this.textLog);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form7";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Módulo RF";
            this.groupRF.ResumeLayout(false);
            this.groupRF.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        #region Constructor

        //Form1 crea este panel antes que API y hilos: se usan a traves de ventana al actuar
        public Form7(Form1 v)
        {
            InitializeComponent();
            this.ventana = v;
        }

        #endregion
        #region Funciones auxiliares

        //Lee un byte decimal (0 a 255) de un campo; si no lo es avisa y devuelve false
        private bool leerByte(TextBox campo, string nombre, out byte valor)
        {
            // Trims, then parses as decimal: " 42 " gives 42, while "256", "-1", "0x10" or an
            // empty field fail and the user is told which field is wrong.
            if (byte.TryParse(campo.Text.Trim(), out valor)) return true;
            ventana.ventanaMensaje.mostrar("ERROR", "Valor no válido en " + nombre + ".", "Escriba un número de 0 a 255.");
            // Focus moves to the bad field so it can be corrected straight away.
            campo.Focus();
            return false;
        }

        #endregion
        #region Funciones Principales

        public void op_botonConectarRF()
        {
            byte canal, dirPropia;
            // Both fields are checked before anything touches the base. Because of
            // short-circuiting, only the first bad field is reported.
            if (!leerByte(textCanal, "el canal", out canal) || !leerByte(textDirPropia, "la dirección propia", out dirPropia))
                return;
            // Status work stops before connecting and is restarted if the base refuses, which
            // leaves things as they were before.
            ventana.hilos.matarStatus();                    //Parar la integracion con la base
            if (!ventana.API.RF_conectar(canal, dirPropia))
            {
                ventana.ventanaMensaje.mostrar("ERROR", "No se ha podido conectar el módulo RF.", "La base no ha aceptado la conexión.");
                ventana.hilos.arrancarStatus();             //Integrar con la base otra vez
                return;
            }
            ventana.GartaviaStatus.Text = "Base modo RF";
            // Microbot actions and memory menus are turned off while the radio is connected.
            ventana.groupAcciones.Enabled = false;          //Desabilitar acciones Microbot
            ventana.lecturaToolStripMenuItem.Enabled = false;
            ventana.borrarToolStripMenuItem.Enabled = false;
            ventana.grabaciónToolStripMenuItem.Enabled = false;
            ventana.editarMemoriaEEPROMToolStripMenuItem.Enabled = false;
            ventana.conectarToolStripMenuItem.Enabled = false;
            ventana.desconectarToolStripMenuItem.Enabled = true;
            ventana.eNVIARToolStripMenuItem.Enabled = true;
            // The First variant is used only when connecting; resuming after a send uses
            // arrancarEscucharRF.
            ventana.hilos.arrancarEscucharRFFirst();        //Escuchar el modulo RF
        }

        public void op_botonDesconectarRF()
        {
            // Listening stops before the radio is disconnected, and status work resumes only
            // afterwards: the reverse of the connect order.
            ventana.hilos.matarEscucharRF();                //Dejar de escuchar el modulo RF
            ventana.API.RF_desconectar();
            ventana.conectarToolStripMenuItem.Enabled = true;
            ventana.desconectarToolStripMenuItem.Enabled = false;
            ventana.eNVIARToolStripMenuItem.Enabled = false;
            ventana.hilos.arrancarStatus();                 //Integrar con la base otra vez
        }

        public void op_botonENVIAR()
        {
            TextBox[] campos = { textDato0, textDato1, textDato2, textDato3, textDato4, textDato5, textDato6, textDato7 };
            byte dirDestino;
            byte[] datos = new byte[8];
            // The destination and all eight data fields are checked first, and the first invalid
            // one aborts with nothing sent.
            if (!leerByte(textDirDestino, "la dirección de destino", out dirDestino))
                return;
            for (int i = 0; i < 8; i++)
                if (!leerByte(campos[i], "el dato " + i, out datos[i]))
                    return;
            // Listening pauses for the send and resumes whether or not RF_enviar succeeded, so a
            // failed send still leaves the panel listening.
            ventana.hilos.matarEscucharRF();                //Parar la escucha mientras se envia
            bool enviado = ventana.API.RF_enviar(dirDestino, datos);
            ventana.hilos.arrancarEscucharRF();             //Escuchar de nuevo
            if (!enviado)
                ventana.ventanaMensaje.mostrar("ERROR", "No se ha podido enviar la trama RF.", "La base no ha aceptado el envío.");
        }

        //Llamada por el timer de Hilos: pasa al log lo que op_eventoEscucharRF ha dejado en datosRF
        public void updateLogBox(object sender, EventArgs e)
        {
            Program API = ventana.API;
            // Checking, appending, clearing and resetting all happen under one lock on API.
            // Anything else that locks API therefore cannot add text between AppendText and the
            // clearing, where that text would be lost.
            lock (API)
            {
                // A mostrar value of 0 means there is nothing new to show; returning from inside
                // the lock still releases it.
                if (API.mostrar == 0) return;
                textLog.AppendText(API.datosRF);
                API.datosRF = "";
                API.mostrar = 0;
            }
        }

        #endregion
    }
}
