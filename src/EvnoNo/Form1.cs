/*
 * Runs the main window of a device programmer: it reads, erases, writes and verifies a device's
 * memory through a base, shows what it reads back, and keeps status indicators for the base and
 * the device current. The constructor builds the child windows, API and hilos, then starts the
 * status updates. op_botonProbarGrabador and op_botonstatusMicrobot may run off the window's
 * thread and apply their control changes on it through enVentana. The read, erase and write
 * actions each stop the status, check the device with testMicrobot, disable the controls with
 * ventanaEnabled(0) and run a blocking API call; they then restore the controls, report the
 * numeric result code through ventanaMensaje and restart the status. On a successful write,
 * restoring is left to op_botonVerificar. Memory contents live in static arrays on Program: reads
 * fill them, rellenar, rellenarDatos and rellenarPalabra format them, and Program.vaciar is called
 * after loads, erases and verifies.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EvnoNo.Properties;

namespace EvnoNo
{
    public class Form1 : System.Windows.Forms.Form
    {
        #region Variables de clase

        /// <summary>
        /// Public and shared by every message in this window. Each use sets Text, label1 and label2
        /// before ShowDialog, so a message that skipped a label would still show the text of the
        /// previous one.
        /// </summary>
        public Form2 ventanaMensaje = new Form2();      //Ventana emergente de informacion
        private Form3 ventanaEEPROM = new Form3();      //Ventana emergente de EEPROM
        private Form4 acercaDe = new Form4();           //Ventana emergente de Acerca De
        /// <summary>
        /// Built in the constructor rather than here because it takes this window as an argument;
        /// it is shown modally by actualizarFirmwareToolStripMenuItem_Click.
        /// </summary>
        private Form5 ventanaActualizar;                //Ventana emergente de Actualizar
        private Form6 ventanaLectura = new Form6();     //Ventana emergente de Lectura
        /// <summary>
        /// Built in the constructor with this window and shown there at once. API and hilos both
        /// receive it, so it must exist before they are constructed.
        /// </summary>
        private Form7 moduloRF;                         //Ventana emergente de modulo RF

        /// <summary>
        /// Every device operation in this window goes through this object, and each returns a
        /// numeric result code that the calling op_ method maps to a message.
        /// </summary>
        public Program API;
        /// <summary>
        /// matarStatus and arrancarStatus bracket every read, erase and write, so the periodic
        /// status code cannot touch the base while an action is using it.
        /// </summary>
        public Hilos hilos;                             //Lanzador y matador de threads
        private Hex h = new Hex();                      //Lector de ficheros .hex
        private Point p = new Point();                  //Punto para movimientos de ventanas
        
        /// <summary>
        /// Set to 0 in the constructor and to 1 by Abort_Click; the abort button stays usable
        /// during an action because ventanaEnabled(0) enables it.
        /// </summary>
        public int abort = 0;                           //Flag de abortar el proceso
        /// <summary>
        /// Counts consecutive "updating" results from API.probarGrabador; any other result resets
        /// it. The window switches to update mode only when it reaches 2.
        /// </summary>
        public int act_count = 0;                       //Contador de respuestas en modo actualizar
        public int edu = 0;

        #endregion
        #region Componentes del formulario

        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button botonBorrar;
        private System.Windows.Forms.Button botonLeer;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem archivoToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem salirToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ayudaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem acercaDeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem actualizarFirmwareToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tutorialToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem accionesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.Button botonAGV;
        public System.Windows.Forms.GroupBox groupBatería;
        /// <summary>
        /// Range 0 to 100 with a tick every 5; SmallChange is 0 and TabStop false, so the keyboard
        /// does not move it or give it focus.
        /// </summary>
        public System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel BaseStatus;
        /// <summary>
        /// Its text doubles as the base state: "Desconec.", "Conectada" or "Actuali.".
        /// op_botonProbarGrabador and both BaseStatus mouse-enter handlers compare these exact
        /// strings, so changing the wording in one place breaks the others.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel BaseStatusText;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        /// <summary>
        /// Holds VersionMayor.VersionMinor.VersionRevision from API while the base is connected,
        /// and is emptied on standby.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel FirmVer;
        /// <summary>
        /// Moved on top of the button of the action that is running. ventanaEnabled then compares
        /// Locations to decide which action button to hide and later show again.
        /// </summary>
        public System.Windows.Forms.Button botonAbort;
        public System.Windows.Forms.PictureBox pictureBox2;
        public System.Windows.Forms.Button botonRFShow;
        public System.Windows.Forms.ToolStripMenuItem rFToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem conectarToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem desconectarToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem eNVIARToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem editarMemoriaEEPROMToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem lecturaToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem grabaciónToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem borrarToolStripMenuItem;
        public System.Windows.Forms.TextBox textoExplicativo;
        public System.Windows.Forms.GroupBox groupInfo;
        private System.Windows.Forms.ToolStripMenuItem palabraDeConfiguraciónToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem watchdogToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        public System.Windows.Forms.Label proc_bateria;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.GroupBox groupRadio;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.GroupBox groupMoStatus;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.PictureBox pictureBox6;
        public System.Windows.Forms.GroupBox groupAcciones;
        /// <summary>
        /// Its text doubles as the device state and is compared by exact string in Form1_Paint and
        /// GartaviaStatusImagen_MouseEnter.
        /// </summary>
        public System.Windows.Forms.Label GartaviaStatus;
        public System.Windows.Forms.PictureBox GartaviaStatusImagen;

        /// <summary>
        /// Builds every control, applies the localized text and layout from the form's resources
        /// and wires the event handlers, with layout suspended until the whole tree is built. The
        /// menu holds Archivo (exit), Acciones (read, erase, write, EEPROM edit, and a
        /// configuration-word submenu whose watchdog item toggles on click), RF (connect,
        /// disconnect, send) and Ayuda (tutorial, firmware update, about). The file dialog starts
        /// on the name "*.hex", and the track bar runs from 0 to 100.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.textoExplicativo = new System.Windows.Forms.TextBox();
            this.groupInfo = new System.Windows.Forms.GroupBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.archivoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.salirToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.accionesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.lecturaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.borrarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.grabaciónToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.editarMemoriaEEPROMToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.palabraDeConfiguraciónToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.watchdogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.conectarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.desconectarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.eNVIARToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ayudaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tutorialToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.actualizarFirmwareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.acercaDeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBatería = new System.Windows.Forms.GroupBox();
            this.proc_bateria = new System.Windows.Forms.Label();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.BaseStatusText = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.FirmVer = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupRadio = new System.Windows.Forms.GroupBox();
            this.groupMoStatus = new System.Windows.Forms.GroupBox();
            this.GartaviaStatus = new System.Windows.Forms.Label();
            this.groupAcciones = new System.Windows.Forms.GroupBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.botonAGV = new System.Windows.Forms.Button();
            this.botonLeer = new System.Windows.Forms.Button();
            this.botonBorrar = new System.Windows.Forms.Button();
            this.botonAbort = new System.Windows.Forms.Button();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.GartaviaStatusImagen = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.botonRFShow = new System.Windows.Forms.Button();
            this.BaseStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.groupInfo.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.groupBatería.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.groupRadio.SuspendLayout();
            this.groupMoStatus.SuspendLayout();
            this.groupAcciones.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GartaviaStatusImagen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Tag = "";
            // 
            // textoExplicativo
            // 
            this.textoExplicativo.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.textoExplicativo, "textoExplicativo");
            this.textoExplicativo.Name = "textoExplicativo";
            this.textoExplicativo.ReadOnly = true;
            this.textoExplicativo.TabStop = false;
            // 
            // groupInfo
            // 
            this.groupInfo.Controls.Add(this.pictureBox2);
            this.groupInfo.Controls.Add(this.progressBar1);
            this.groupInfo.Controls.Add(this.textoExplicativo);
            resources.ApplyResources(this.groupInfo, "groupInfo");
            this.groupInfo.Name = "groupInfo";
            this.groupInfo.TabStop = false;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "*.hex";
            resources.ApplyResources(this.openFileDialog1, "openFileDialog1");
            this.openFileDialog1.InitialDirectory = "c:\\\\";
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.archivoToolStripMenuItem,
            this.accionesToolStripMenuItem,
            this.rFToolStripMenuItem,
            this.ayudaToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.ShowItemToolTips = true;
            // 
            // archivoToolStripMenuItem
            // 
            this.archivoToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.salirToolStripMenuItem});
            this.archivoToolStripMenuItem.Name = "archivoToolStripMenuItem";
            resources.ApplyResources(this.archivoToolStripMenuItem, "archivoToolStripMenuItem");
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // salirToolStripMenuItem
            // 
            this.salirToolStripMenuItem.Name = "salirToolStripMenuItem";
            resources.ApplyResources(this.salirToolStripMenuItem, "salirToolStripMenuItem");
            this.salirToolStripMenuItem.Click += new System.EventHandler(this.salirToolStripMenuItem_Click);
            // 
            // accionesToolStripMenuItem
            // 
            this.accionesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator2,
            this.lecturaToolStripMenuItem,
            this.borrarToolStripMenuItem,
            this.grabaciónToolStripMenuItem,
            this.toolStripSeparator6,
            this.editarMemoriaEEPROMToolStripMenuItem,
            this.toolStripSeparator3,
            this.palabraDeConfiguraciónToolStripMenuItem});
            this.accionesToolStripMenuItem.Name = "accionesToolStripMenuItem";
            resources.ApplyResources(this.accionesToolStripMenuItem, "accionesToolStripMenuItem");
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // lecturaToolStripMenuItem
            // 
            this.lecturaToolStripMenuItem.Name = "lecturaToolStripMenuItem";
            resources.ApplyResources(this.lecturaToolStripMenuItem, "lecturaToolStripMenuItem");
            this.lecturaToolStripMenuItem.Click += new System.EventHandler(this.lecturaToolStripMenuItem_Click);
            // 
            // borrarToolStripMenuItem
            // 
            this.borrarToolStripMenuItem.Name = "borrarToolStripMenuItem";
            resources.ApplyResources(this.borrarToolStripMenuItem, "borrarToolStripMenuItem");
            this.borrarToolStripMenuItem.Click += new System.EventHandler(this.borrarToolStripMenuItem_Click);
            // 
            // grabaciónToolStripMenuItem
            // 
            this.grabaciónToolStripMenuItem.Name = "grabaciónToolStripMenuItem";
            resources.ApplyResources(this.grabaciónToolStripMenuItem, "grabaciónToolStripMenuItem");
            this.grabaciónToolStripMenuItem.Click += new System.EventHandler(this.grabaciónToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // editarMemoriaEEPROMToolStripMenuItem
            // 
            this.editarMemoriaEEPROMToolStripMenuItem.Name = "editarMemoriaEEPROMToolStripMenuItem";
            resources.ApplyResources(this.editarMemoriaEEPROMToolStripMenuItem, "editarMemoriaEEPROMToolStripMenuItem");
            this.editarMemoriaEEPROMToolStripMenuItem.Click += new System.EventHandler(this.editarMemoriaEEPROMToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // palabraDeConfiguraciónToolStripMenuItem
            // 
            this.palabraDeConfiguraciónToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.watchdogToolStripMenuItem});
            this.palabraDeConfiguraciónToolStripMenuItem.Name = "palabraDeConfiguraciónToolStripMenuItem";
            resources.ApplyResources(this.palabraDeConfiguraciónToolStripMenuItem, "palabraDeConfiguraciónToolStripMenuItem");
            // 
            // watchdogToolStripMenuItem
            // 
            this.watchdogToolStripMenuItem.CheckOnClick = true;
            this.watchdogToolStripMenuItem.Name = "watchdogToolStripMenuItem";
            resources.ApplyResources(this.watchdogToolStripMenuItem, "watchdogToolStripMenuItem");
            this.watchdogToolStripMenuItem.Click += new System.EventHandler(this.watchdogToolStripMenuItem_Click);
            // 
            // rFToolStripMenuItem
            // 
            this.rFToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.conectarToolStripMenuItem,
            this.desconectarToolStripMenuItem,
            this.toolStripSeparator5,
            this.eNVIARToolStripMenuItem});
            this.rFToolStripMenuItem.Name = "rFToolStripMenuItem";
            resources.ApplyResources(this.rFToolStripMenuItem, "rFToolStripMenuItem");
            // 
            // conectarToolStripMenuItem
            // 
            this.conectarToolStripMenuItem.Name = "conectarToolStripMenuItem";
            resources.ApplyResources(this.conectarToolStripMenuItem, "conectarToolStripMenuItem");
            this.conectarToolStripMenuItem.Click += new System.EventHandler(this.conectarToolStripMenuItem_Click);
            // 
            // desconectarToolStripMenuItem
            // 
            resources.ApplyResources(this.desconectarToolStripMenuItem, "desconectarToolStripMenuItem");
            this.desconectarToolStripMenuItem.Name = "desconectarToolStripMenuItem";
            this.desconectarToolStripMenuItem.Click += new System.EventHandler(this.desconectarToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // eNVIARToolStripMenuItem
            // 
            resources.ApplyResources(this.eNVIARToolStripMenuItem, "eNVIARToolStripMenuItem");
            this.eNVIARToolStripMenuItem.Name = "eNVIARToolStripMenuItem";
            this.eNVIARToolStripMenuItem.Click += new System.EventHandler(this.eNVIARToolStripMenuItem_Click);
            // 
            // ayudaToolStripMenuItem
            // 
            this.ayudaToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tutorialToolStripMenuItem,
            this.toolStripSeparator4,
            this.actualizarFirmwareToolStripMenuItem,
            this.acercaDeToolStripMenuItem});
            this.ayudaToolStripMenuItem.Name = "ayudaToolStripMenuItem";
            resources.ApplyResources(this.ayudaToolStripMenuItem, "ayudaToolStripMenuItem");
            // 
            // tutorialToolStripMenuItem
            // 
            this.tutorialToolStripMenuItem.Name = "tutorialToolStripMenuItem";
            resources.ApplyResources(this.tutorialToolStripMenuItem, "tutorialToolStripMenuItem");
            this.tutorialToolStripMenuItem.Click += new System.EventHandler(this.tutorialToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // actualizarFirmwareToolStripMenuItem
            // 
            resources.ApplyResources(this.actualizarFirmwareToolStripMenuItem, "actualizarFirmwareToolStripMenuItem");
            this.actualizarFirmwareToolStripMenuItem.Name = "actualizarFirmwareToolStripMenuItem";
            this.actualizarFirmwareToolStripMenuItem.Click += new System.EventHandler(this.actualizarFirmwareToolStripMenuItem_Click);
            // 
            // acercaDeToolStripMenuItem
            // 
            this.acercaDeToolStripMenuItem.Name = "acercaDeToolStripMenuItem";
            resources.ApplyResources(this.acercaDeToolStripMenuItem, "acercaDeToolStripMenuItem");
            this.acercaDeToolStripMenuItem.Click += new System.EventHandler(this.acercaDeToolStripMenuItem_Click);
            // 
            // groupBatería
            // 
            this.groupBatería.BackColor = System.Drawing.SystemColors.Control;
            this.groupBatería.Controls.Add(this.pictureBox3);
            this.groupBatería.Controls.Add(this.proc_bateria);
            this.groupBatería.Controls.Add(this.trackBar1);
            resources.ApplyResources(this.groupBatería, "groupBatería");
            this.groupBatería.Name = "groupBatería";
            this.groupBatería.TabStop = false;
            // 
            // proc_bateria
            // 
            resources.ApplyResources(this.proc_bateria, "proc_bateria");
            this.proc_bateria.Name = "proc_bateria";
            // 
            // trackBar1
            // 
            this.trackBar1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.trackBar1, "trackBar1");
            this.trackBar1.Maximum = 100;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.SmallChange = 0;
            this.trackBar1.TabStop = false;
            this.trackBar1.TickFrequency = 5;
            this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            // 
            // toolStripStatusLabel2
            // 
            resources.ApplyResources(this.toolStripStatusLabel2, "toolStripStatusLabel2");
            this.toolStripStatusLabel2.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Padding = new System.Windows.Forms.Padding(80, 0, 200, 0);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BaseStatus,
            this.BaseStatusText,
            this.toolStripStatusLabel1,
            this.FirmVer});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.SizingGrip = false;
            // 
            // BaseStatusText
            // 
            resources.ApplyResources(this.BaseStatusText, "BaseStatusText");
            this.BaseStatusText.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.BaseStatusText.Name = "BaseStatusText";
            this.BaseStatusText.MouseEnter += new System.EventHandler(this.BaseStatusText_MouseEnter);
            this.BaseStatusText.MouseLeave += new System.EventHandler(this.BaseStatusText_MouseLeave);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Margin = new System.Windows.Forms.Padding(60, 3, 0, 2);
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            this.toolStripStatusLabel1.MouseEnter += new System.EventHandler(this.toolStripStatusLabel1_MouseEnter);
            this.toolStripStatusLabel1.MouseLeave += new System.EventHandler(this.toolStripStatusLabel1_MouseLeave);
            // 
            // FirmVer
            // 
            this.FirmVer.Name = "FirmVer";
            resources.ApplyResources(this.FirmVer, "FirmVer");
            this.FirmVer.MouseEnter += new System.EventHandler(this.FirmVer_MouseEnter);
            this.FirmVer.MouseLeave += new System.EventHandler(this.FirmVer_MouseLeave);
            // 
            // groupRadio
            // 
            this.groupRadio.Controls.Add(this.pictureBox4);
            this.groupRadio.Controls.Add(this.botonRFShow);
            resources.ApplyResources(this.groupRadio, "groupRadio");
            this.groupRadio.Name = "groupRadio";
            this.groupRadio.TabStop = false;
            // 
            // groupMoStatus
            // 
            this.groupMoStatus.Controls.Add(this.GartaviaStatus);
            this.groupMoStatus.Controls.Add(this.pictureBox6);
            this.groupMoStatus.Controls.Add(this.GartaviaStatusImagen);
            resources.ApplyResources(this.groupMoStatus, "groupMoStatus");
            this.groupMoStatus.Name = "groupMoStatus";
            this.groupMoStatus.TabStop = false;
            // 
            // GartaviaStatus
            // 
            resources.ApplyResources(this.GartaviaStatus, "GartaviaStatus");
            this.GartaviaStatus.Name = "GartaviaStatus";
            // 
            // groupAcciones
            // 
            this.groupAcciones.Controls.Add(this.pictureBox5);
            this.groupAcciones.Controls.Add(this.botonAGV);
            this.groupAcciones.Controls.Add(this.botonLeer);
            this.groupAcciones.Controls.Add(this.botonBorrar);
            this.groupAcciones.Controls.Add(this.botonAbort);
            resources.ApplyResources(this.groupAcciones, "groupAcciones");
            this.groupAcciones.Name = "groupAcciones";
            this.groupAcciones.TabStop = false;
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = Resources.media_flash_2;
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // botonAGV
            // 
            resources.ApplyResources(this.botonAGV, "botonAGV");
            this.botonAGV.Image = Resources.grabar;
            this.botonAGV.Name = "botonAGV";
            this.botonAGV.UseVisualStyleBackColor = true;
            this.botonAGV.MouseLeave += new System.EventHandler(this.botonAGV_MouseLeave);
            this.botonAGV.Click += new System.EventHandler(this.botonAGV_Click);
            this.botonAGV.MouseEnter += new System.EventHandler(this.botonAGV_MouseEnter);
            // 
            // botonLeer
            // 
            resources.ApplyResources(this.botonLeer, "botonLeer");
            this.botonLeer.Image = Resources.leer;
            this.botonLeer.Name = "botonLeer";
            this.botonLeer.UseVisualStyleBackColor = true;
            this.botonLeer.MouseLeave += new System.EventHandler(this.botonLeer_MouseLeave);
            this.botonLeer.Click += new System.EventHandler(this.botonLeer_Click);
            this.botonLeer.MouseEnter += new System.EventHandler(this.botonLeer_MouseEnter);
            // 
            // botonBorrar
            // 
            resources.ApplyResources(this.botonBorrar, "botonBorrar");
            this.botonBorrar.Image = Resources.borrar;
            this.botonBorrar.Name = "botonBorrar";
            this.botonBorrar.UseVisualStyleBackColor = true;
            this.botonBorrar.MouseLeave += new System.EventHandler(this.botonBorrar_MouseLeave);
            this.botonBorrar.Click += new System.EventHandler(this.botonBorrar_Click);
            this.botonBorrar.MouseEnter += new System.EventHandler(this.botonBorrar_MouseEnter);
            // 
            // botonAbort
            // 
            resources.ApplyResources(this.botonAbort, "botonAbort");
            this.botonAbort.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.botonAbort.Image = Resources.dialog_error;
            this.botonAbort.Name = "botonAbort";
            this.botonAbort.Tag = "";
            this.botonAbort.UseVisualStyleBackColor = true;
            this.botonAbort.Click += new System.EventHandler(this.Abort_Click);
            // 
            // pictureBox6
            // 
            this.pictureBox6.Image = Resources.logo;
            resources.ApplyResources(this.pictureBox6, "pictureBox6");
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.TabStop = false;
            // 
            // GartaviaStatusImagen
            // 
            this.GartaviaStatusImagen.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.GartaviaStatusImagen.Image = Resources.gartavia_no;
            resources.ApplyResources(this.GartaviaStatusImagen, "GartaviaStatusImagen");
            this.GartaviaStatusImagen.InitialImage = Resources.gartavia_no;
            this.GartaviaStatusImagen.Name = "GartaviaStatusImagen";
            this.GartaviaStatusImagen.TabStop = false;
            this.GartaviaStatusImagen.MouseLeave += new System.EventHandler(this.GartaviaStatusImagen_MouseLeave);
            this.GartaviaStatusImagen.MouseEnter += new System.EventHandler(this.GartaviaStatusImagen_MouseEnter);
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = Resources.network_wireless;
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // botonRFShow
            // 
            this.botonRFShow.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.botonRFShow, "botonRFShow");
            this.botonRFShow.Image = Resources.go_first;
            this.botonRFShow.Name = "botonRFShow";
            this.botonRFShow.UseVisualStyleBackColor = false;
            this.botonRFShow.MouseLeave += new System.EventHandler(this.botonRFShow_MouseLeave);
            this.botonRFShow.Click += new System.EventHandler(this.botonRFShow_Click);
            this.botonRFShow.MouseEnter += new System.EventHandler(this.botonRFShow_MouseEnter);
            // 
            // BaseStatus
            // 
            resources.ApplyResources(this.BaseStatus, "BaseStatus");
            this.BaseStatus.Image = Resources.emblem_unreadable;
            this.BaseStatus.Name = "BaseStatus";
            this.BaseStatus.MouseEnter += new System.EventHandler(this.BaseStatus_MouseEnter);
            this.BaseStatus.MouseLeave += new System.EventHandler(this.BaseStatus_MouseLeave);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = Resources.battery1;
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = Resources.help_browser;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // Form1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupAcciones);
            this.Controls.Add(this.groupMoStatus);
            this.Controls.Add(this.groupRadio);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.groupBatería);
            this.Controls.Add(this.groupInfo);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form1_Paint);
            this.LocationChanged += new System.EventHandler(this.Form1_LocationChanged);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupInfo.ResumeLayout(false);
            this.groupInfo.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.groupBatería.ResumeLayout(false);
            this.groupBatería.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupRadio.ResumeLayout(false);
            this.groupMoStatus.ResumeLayout(false);
            this.groupMoStatus.PerformLayout();
            this.groupAcciones.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GartaviaStatusImagen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        #region Constructos y destructores
        /// <summary>
        /// Order matters here. The RF window must exist before API and hilos, which both take it.
        /// ventanaActualizar takes this window. The status updates start last, because they use
        /// API, hilos and moduloRF.
        /// </summary>
        public Form1() //Constructor
        {
            InitializeComponent();                                                  //Crear componentes
            acercaDe = new Form4();                                                 //Crear ventana AcercaDe
            moduloRF = new Form7(this);                                             //Crear ventana RF
            // The RF window is visible from the start, so Form1_LocationChanged keeps it docked to
            // this window until it is hidden.
            moduloRF.Visible = true;                                                //Hacer ventana RF visible
            API = new Program(this, moduloRF);
            hilos = new Hilos(this, moduloRF);
            ventanaActualizar = new Form5(this);                                    //Crear ventana actualizar
            // The status and RF threads started by hilos hand their control changes to the
            // window's thread (enVentana, Hilos.ventaRF). This flag only turns the check off.
            CheckForIllegalCrossThreadCalls = false;                                //Evitar problemas de threads
            // Syncs the configuration text box and the watchdog check box in ventanaLectura with
            // Program.palabraAux before any read has run.
            rellenarPalabra();                                                      //Comprobar WDT

            abort = 0;                                                              //Inicializar abortar
            hilos.arrancarStatus();                                                 //Arrancar integracion con la base
        }

        /// <summary>
        /// Runs when the framework disposes the form and also when salirToolStripMenuItem_Click
        /// calls Dispose directly. Designer components are released first; any exception from the
        /// base Dispose is swallowed so that closing goes on.
        /// </summary>
        protected override void Dispose(bool disposing) //Destructor
        {
            if (disposing && (components != null))
            {
                this.components.Dispose();
            }
            try
            {
                base.Dispose(disposing);
            }
            catch (Exception)
            {
                //Evitar error al matar la instancia
            }
        }
        #endregion
        #region Funciones auxiliares
        /// <summary>
        /// Formats program memory as 1024 rows of 8 words, 8192 words in all, which matches the
        /// 8192-instruction limit reported by op_botonAbrir. Program.programaAux must hold at least
        /// 8192 entries or indexing throws. Each row starts with the word address of its first
        /// entry.
        /// </summary>
        public void rellenar() //Rellenar el RichTextBox con el programa leido
        {
            string programa = "";
            for (int i = 0; i < 1024; i++)
            {
                // The address counts words, not bytes. For example, i = 3 prints "0x0018: " and
                // then programaAux[24] through programaAux[31], each as four hex digits.
                programa += String.Format("0x{0:X4}: ",i*8);
                programa += String.Format("{0:X4} ", (Program.programaAux[8 * i]));
                programa += String.Format("{0:X4} ", (Program.programaAux[(8 * i) + 1]));
                programa += String.Format("{0:X4} ", (Program.programaAux[(8 * i) + 2]));
                programa += String.Format("{0:X4} ", (Program.programaAux[(8 * i) + 3]));
                programa += String.Format("{0:X4} ", (Program.programaAux[(8 * i) + 4]));
                programa += String.Format("{0:X4} ", (Program.programaAux[(8 * i) + 5]));
                programa += String.Format("{0:X4} ", (Program.programaAux[(8 * i) + 6]));
                programa += String.Format("{0:X4} \n", (Program.programaAux[(8 * i) + 7]));
            }
            ventanaLectura.richTextBoxPrograma.Text = programa;
        }
        /// <summary>
        /// Formats the EEPROM as 16 rows of 16 values, 256 in all, which matches the 256-data limit
        /// reported by op_botonAbrir. For example, row i = 2 prints "0x20: " and then datosAux[32]
        /// through datosAux[47]. X2 gives at least two digits, so a value above 0xFF would widen
        /// its column.
        /// </summary>
        public void rellenarDatos() //Rellenar RichTextBox con datos EEPROM
        {
            string datos = "";
            for (int i = 0; i < 16; i++)
            {
                datos += String.Format("0x{0:X2}: ", (i * 16));
                for (int x = 0; x < 16; x++)
                    datos += String.Format("{0:X2} ", (Program.datosAux[(i * 16) + x]));
                datos += "\n";
            }
            ventanaLectura.richTextBoxDatos.Text = datos;
        }
        /// <summary>
        /// Shows palabraAux[0] as four hex digits. Only the two values in the switch change the
        /// watchdog check box; any other value leaves it as it was.
        /// </summary>
        public void rellenarPalabra() //Rellenar RichTextBox con palabra de configuracion
        {
            string palabra = "";
            palabra += String.Format("{0:X4}", Program.palabraAux[0]);
            ventanaLectura.textBoxConfig.Text = palabra;
            switch (Program.palabraAux[0])
            {
                case 0x3FB1: //noWDT
                    ventanaLectura.checkBoxWDT.Checked = false;
                    break;
                case 0x3FB5: //WDT
                    ventanaLectura.checkBoxWDT.Checked = true;
                    break;
            }
        }
        #endregion
        #region Funciones Principales
        /// <summary>
        /// Applies one base poll. A result of 2 is standby, 1 is updating, and every other value,
        /// including 0 and unexpected codes, counts as connected. The query and the RF teardown run
        /// on the calling thread; the control changes go through enVentana and are dropped if the
        /// status was stopped before they run.
        /// </summary>
        public void op_botonProbarGrabador() //Probar SBOT
        {

            // The delegate below captures resul, so the queued control update uses this poll's
            // value even if it runs later.
            int resul = API.probarGrabador();
            // Standby tears down RF listening here, on the calling thread, because that can wait
            // up to a second.
            if (resul == 2)
                hilos.matarEscucharRF();
            // The rest changes controls, so it is done on the window's thread.
            enVentana(delegate
            {
                // Standby clears every RF field. This keeps values from an earlier session from
                // showing after the base comes back.
                if (resul == 2) //Standby
                {
                    // Leaving update mode or connected mode restarts the count of consecutive
                    // updating results.
                    act_count = 0;

                    moduloRF.textDato7.Clear();         //Limpiar datos RF
                    moduloRF.textDato6.Clear();
                    moduloRF.textDato5.Clear();
                    moduloRF.textDato4.Clear();
                    moduloRF.textDato3.Clear();
                    moduloRF.textDato2.Clear();
                    moduloRF.textDato1.Clear();
                    moduloRF.textDato0.Clear();
                    moduloRF.textDirDestino.Clear();
                    moduloRF.textDirPropia.Clear();
                    moduloRF.textCanal.Clear();


                    // The icon is swapped only when arriving from a connected or updating state,
                    // not on every standby poll.
                    if (BaseStatusText.Text == "Conectada" || BaseStatusText.Text == "Actuali.")
                    {
                        BaseStatus.Image = Resources.emblem_unreadable;
                    }
                    moduloRF.groupRF.Enabled = false;       //Desabilitar datos RF
                    // Standby disables the device actions and battery group regardless of what
                    // op_botonstatusMicrobot last set.
                    groupAcciones.Enabled = false;          //Desabilitar acciones Micobot
                    groupBatería.Enabled = false;           //Desabilitar batería
                    actualizarFirmwareToolStripMenuItem.Enabled = false;
                    conectarToolStripMenuItem.Enabled = false;
                    BaseStatusText.Text = "Desconec.";
                    FirmVer.Text = "";
                }
                else if (resul == 1) //Updating
                {
                    // The first updating result raises the count to 1 and changes nothing. The
                    // second raises it to 2, resets it to 0 and switches the window to update
                    // mode. A standby or connected result in between resets it, so two updating
                    // results in a row are needed.
                    act_count++;
                    if (act_count == 2) // 2 * Estados del grabador
                    {
                        act_count = 0;
                        if (BaseStatusText.Text == "Desconec.")
                        {
                            // The update icon replaces the icon only when coming from
                            // disconnected; coming straight from connected keeps the icon already
                            // shown.
                            BaseStatus.Image = Resources.system_software_update;
                        }
                        BaseStatusText.Text = "Actuali.";
                        moduloRF.textDato7.Clear();             //Limpiar datos RF
                        moduloRF.textDato6.Clear();
                        moduloRF.textDato5.Clear();
                        moduloRF.textDato4.Clear();
                        moduloRF.textDato3.Clear();
                        moduloRF.textDato2.Clear();
                        moduloRF.textDato1.Clear();
                        moduloRF.textDato0.Clear();
                        moduloRF.textDirDestino.Clear();
                        moduloRF.textDirPropia.Clear();
                        moduloRF.textCanal.Clear();
                        conectarToolStripMenuItem.Enabled = false;
                        // Update mode is the only state in this method that enables the firmware
                        // update menu item.
                        actualizarFirmwareToolStripMenuItem.Enabled = true;
                    }
                }
                else //Conectado
                {
                    act_count = 0;
                    // As with the other states, the connected icon is set only on the transition
                    // from disconnected, so repeated polls do not reload the image.
                    if (BaseStatusText.Text == "Desconec.")
                    {
                        BaseStatus.Image = Resources.emblem_system1;
                    }
                    moduloRF.groupRF.Enabled = true;        //Habilitar datos RF
                    conectarToolStripMenuItem.Enabled = true;
                    actualizarFirmwareToolStripMenuItem.Enabled = false;
                    BaseStatusText.Text = "Conectada";
                    // Rebuilt on every connected poll, so a version change on the base shows up
                    // without reconnecting.
                    FirmVer.Text = API.VersionMayor + "." + API.VersionMinor + "." + API.VersionRevision;
                }
            });
        }
        /// <summary>
        /// Maps the device check: 1 is connected, 2 is switched off, 3 is disconnected, and any
        /// other code is shown the same as 3. Called from another thread, the whole method is
        /// re-queued on the window's thread through enVentana, the query included, so it is skipped
        /// if the status has been stopped by then.
        /// </summary>
        public void op_botonstatusMicrobot() //Probar si hay microbot conectado
        {
            // From the status thread all of it, the query included, is done on the window's thread.
            if (InvokeRequired)
            {
                enVentana(op_botonstatusMicrobot);
                return;
            }
            int resul = API.statusMicrobot();
            if (resul == 1) //Conectado
            {
                if(groupAcciones.Enabled == false)
                    GartaviaStatusImagen.Image = Resources.gartavia_si;
                GartaviaStatus.Text = "Gartavia conectado";
                lecturaToolStripMenuItem.Enabled = true;
                borrarToolStripMenuItem.Enabled = true;
                grabaciónToolStripMenuItem.Enabled = true;
                editarMemoriaEEPROMToolStripMenuItem.Enabled = true;
                palabraDeConfiguraciónToolStripMenuItem.Enabled = true;
                groupAcciones.Enabled = true;    //Habilitar acciones Microbot
                groupBatería.Enabled = true;     //Habilitar bateria
            }
            else if (resul == 2) //No activado
            {
                GartaviaStatus.Text = "Gartavia apagado";
                GartaviaStatusImagen.Image = Resources.gartavia_apagado;
                groupAcciones.Enabled = false;     //Desabilitar acciones Microbot
                // A device that is switched off leaves the battery group enabled while the actions
                // stay disabled.
                groupBatería.Enabled = true;       //Habilitar bateria
                lecturaToolStripMenuItem.Enabled = false;
                borrarToolStripMenuItem.Enabled = false;
                grabaciónToolStripMenuItem.Enabled = false;
                editarMemoriaEEPROMToolStripMenuItem.Enabled = false;
                palabraDeConfiguraciónToolStripMenuItem.Enabled = false;
            }
            else if (resul == 3) //Desconectado
            {
                GartaviaStatus.Text = "Gartavia desconectado";
                GartaviaStatusImagen.Image = Resources.gartavia_no;
                groupAcciones.Enabled = false;     //Desabilitar acciones MicroBot
                groupBatería.Enabled = false;      //Desabilitar bateria
                lecturaToolStripMenuItem.Enabled = false;
                borrarToolStripMenuItem.Enabled = false;
                grabaciónToolStripMenuItem.Enabled = false;
                editarMemoriaEEPROMToolStripMenuItem.Enabled = false;
                palabraDeConfiguraciónToolStripMenuItem.Enabled = false;
            }
            else
            {
                GartaviaStatus.Text = "Gartavia desconectado";
                GartaviaStatusImagen.Image = Resources.gartavia_no;
                groupAcciones.Enabled = false;     //Desabilitar acciones MicroBot
                groupBatería.Enabled = false;      //Desabilitar bateria
                lecturaToolStripMenuItem.Enabled = false;
                borrarToolStripMenuItem.Enabled = false;
                grabaciónToolStripMenuItem.Enabled = false;
                editarMemoriaEEPROMToolStripMenuItem.Enabled = false;
                palabraDeConfiguraciónToolStripMenuItem.Enabled = false;
            }
        }
        /// <summary>
        /// Runs cambio at once on the window's thread. From another thread it is queued there, and
        /// dropped if matarStatus has stopped the status in the meantime, so that it cannot undo
        /// what an action has set.
        /// </summary>
        private void enVentana(MethodInvoker cambio)
        {
            // On the window's thread the change runs synchronously. Otherwise BeginInvoke returns
            // at once, so the caller goes on before the change is applied. hilos.statusArrancado
            // is checked when the queued delegate runs, not when it is queued.
            if (!InvokeRequired)
                cambio();
            else
                BeginInvoke(new MethodInvoker(delegate { if (hilos.statusArrancado()) cambio(); }));
        }
        /// <summary>
        /// Check run synchronously at the start of read, erase and write, after the caller has
        /// stopped the status. It returns true only for code 1. Codes 2, 3 and any other value each
        /// show a modal error, set the device image, and disable the action group and the read and
        /// write menu items before returning false.
        /// </summary>
        private bool testMicrobot() //Probar si hay microbot conectado
        {
            int resul = API.statusMicrobot();
            if (resul == 1) //Conectado
            {
                return true;
            }
            else if (resul == 2) //No activado
            {
                GartaviaStatusImagen.Image = Resources.gartavia_apagado;
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "Microbot apagado.";
                ventanaMensaje.label2.Text = "Encienda el Microbot.";
                ventanaMensaje.ShowDialog();
                groupAcciones.Enabled = false;     //Desabilitar acciones Microbot
                lecturaToolStripMenuItem.Enabled = false;
                grabaciónToolStripMenuItem.Enabled = false;
                return false;
            }
            else if (resul == 3) //Desconectado
            {
                GartaviaStatusImagen.Image = Resources.gartavia_no;
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "Microbot desconectado de la base.";
                ventanaMensaje.label2.Text = "Conectar microbot a la base";
                ventanaMensaje.ShowDialog();
                groupAcciones.Enabled = false;     //Desabilitar acciones Microbot
                lecturaToolStripMenuItem.Enabled = false;
                grabaciónToolStripMenuItem.Enabled = false;
                return false;
            }
            else
            {
                GartaviaStatusImagen.Image = Resources.gartavia_no;
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "El microbot no puede comunicarse con el grabador.";
                ventanaMensaje.label2.Text = "Compruebe la conexión del microbot con el grabador y pruebe otra vez.";
                ventanaMensaje.ShowDialog();
                groupAcciones.Enabled = false;     //Desabilitar acciones Microbot
                lecturaToolStripMenuItem.Enabled = false;
                grabaciónToolStripMenuItem.Enabled = false;
                return false;
            }
        }
        /// <summary>
        /// A value of 0 locks the window for an action and 1 unlocks it; any other value does
        /// nothing. The caller must move botonAbort onto the action's button first, because the
        /// button to hide is picked by comparing Locations. For example, op_botonLeer puts
        /// botonAbort at botonLeer.Location, which matches neither botonBorrar nor botonAGV, so the
        /// else branch hides botonLeer. The Location must still be the same at the call with 1, so
        /// that the same button reappears.
        /// </summary>
        private void ventanaEnabled(int enable) //Operaciones de aspecto visual durante las acciones
        {
            if (enable == 0) //Desactivar ventanas durante el proceso
            {
                if (botonAbort.Location == botonBorrar.Location)
                    botonBorrar.Visible = false;
                else if (botonAbort.Location == botonAGV.Location)
                    botonAGV.Visible = false;
                else
                    botonLeer.Visible = false;

                menuStrip1.Enabled = false;
                botonBorrar.Enabled = false;
                botonLeer.Enabled = false;
                moduloRF.groupRF.Enabled = false;   //Desabilitar datos RF
                
                // The explanation box stays enabled so that the progress text written during the
                // action stays readable.
                textoExplicativo.Enabled = true;
                botonAGV.Enabled = false;

                botonAbort.Visible = true;
                botonAbort.Enabled = true;
                groupRadio.Enabled = false;
                // Focusing the abort button lets the keyboard reach it while everything else is
                // disabled.
                botonAbort.Focus();
            }
            else if (enable == 1) //Activar ventanas despues del proceso
            {
                if (botonAbort.Location == botonBorrar.Location)
                    botonBorrar.Visible = true;
                else if (botonAbort.Location == botonAGV.Location)
                    botonAGV.Visible = true;
                else
                    botonLeer.Visible = true;

                // Also re-enables the whole form, in case it was disabled as a whole rather than
                // through this method.
                this.Enabled = true;
                menuStrip1.Enabled = true;
                botonBorrar.Enabled = true;
                botonLeer.Enabled = true;
                moduloRF.groupRF.Enabled = true;
                botonAGV.Enabled = true;
                botonAbort.Visible = false;
                groupRadio.Enabled = true;
                // Re-enabled here because op_botonVerificar disables it after ventanaEnabled(0)
                // has enabled it.
                botonAbort.Enabled = true;
            }
        }
        /// <summary>
        /// Reads the device's program memory, EEPROM and configuration word. API.leerPic blocks the
        /// window's thread until it returns a code: 0 is success; 1, 2 and 3 mean the program,
        /// EEPROM or configuration read failed; 4 is an abort; and 11 is a USB transmission error.
        /// Any other code shows nothing. The status restarts on every path that got past the device
        /// check.
        /// </summary>
        private void op_botonLeer() //Leer al microcontrolador
        {
            this.Cursor = Cursors.WaitCursor;
            // The status is stopped before the device check, so polls cannot interleave with the
            // check and updates already queued through enVentana are dropped.
            hilos.matarStatus();                //Parar la integracion con la base
            bool activado = testMicrobot();     //Check de integridad del microbot
            if (!activado) //Aborto proceso por error en Gartavia
            {
                this.Cursor = Cursors.Arrow;
                hilos.arrancarStatus();              //Integrar con la base otra vez
                return;
            }
            
            botonAbort.Location = botonLeer.Location;
            ventanaEnabled(0);                  //Desabilitar HUD y menú            
            this.Cursor = Cursors.Arrow;

            textoExplicativo.Text = ("Leyendo...");
            int resul = API.leerPic();
            // Controls are unlocked before any result dialog, so each dialog opens over a usable
            // window.
            ventanaEnabled(1);
            if (resul == 0)                     //Lectura correcta
            {
                // The program, EEPROM and configuration views are all refreshed from Program's
                // arrays before ventanaLectura opens modally.
                rellenar();
                rellenarDatos();
                rellenarPalabra();
                textoExplicativo.Text = ("Lectura correcta");
                progressBar1.Value = 0;
                ventanaLectura.ShowDialog();
            }
            else if (resul == 1)                //ERROR Lectura memoria de programa
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "Ha ocurrido un error durante la lectura del microbot.";
                ventanaMensaje.label2.Text = "La lectura de la memoria de programa ha fallado.";
                textoExplicativo.Text = ("Operación cancelada");
                progressBar1.Value = 0;
                ventanaMensaje.ShowDialog();
            }
            else if (resul == 2)                //ERROR Lectura memoria de datos
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "Ha ocurrido un error durante la lectura del microbot.";
                ventanaMensaje.label2.Text = "La lectura de la memoria EEPROM ha fallado.";
                textoExplicativo.Text = ("Operación cancelada");
                progressBar1.Value = 0;
                ventanaMensaje.ShowDialog();
            }
            else if (resul == 3)                //ERROR Lectura memoria de configuracion
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "Ha ocurrido un error durante la lectura del microbot.";
                ventanaMensaje.label2.Text = "La lectura de la palabra de configuración ha fallado.";
                textoExplicativo.Text = ("Operación cancelada");
                progressBar1.Value = 0;
                ventanaMensaje.ShowDialog();
            }
            else if (resul == 4)                //ERROR Lectura abortada
            {
                ventanaMensaje.Text = "ABORTADO";
                ventanaMensaje.label1.Text = "Operacion abortada por el usuario.";
                ventanaMensaje.label2.Text = "";
                textoExplicativo.Text = ("Proceso abortado por el usuario");
                textoExplicativo.Text = ("Operación cancelada");
                progressBar1.Value = 0;
                ventanaMensaje.ShowDialog();
            }
            else if (resul == 11)                //ERROR Transmisión del USB
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "Ha ocurrido un error durante la grabación.";
                ventanaMensaje.label2.Text = "La transmisión de datos por el cable USB ha fallado.";
                textoExplicativo.Text = ("Operación cancelada");
                progressBar1.Value = 0;
                ventanaMensaje.ShowDialog();
            }
            hilos.arrancarStatus();          //Arrancar integracion con la base
        }
        /// <summary>
        /// Lets the user pick a .hex file and parse it, returning true only when the parser returns
        /// 10. Cancelling the dialog returns false without a message. Each listed error code calls
        /// Program.vaciar, sets the cancelled text and shows a modal error. A code that is not
        /// listed falls to the final return false without a message.
        /// </summary>
        private bool op_botonAbrir() //Carga fichero
        {
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK) //Abrir fichero
            {
                textoExplicativo.Text = ("Leyendo archivo .HEX...");
                this.Cursor = Cursors.WaitCursor;
                // Processes pending window messages so that the new text and wait cursor are
                // painted before parsing blocks the thread.
                Application.DoEvents();
                // The returned code picks one case below: 0, 1 and 4 are format errors, 2 and 3
                // are memory overflows, 44 is the extended-format rejection, and 10 is success.
                int resulFile = h.lectorHex(openFileDialog1.FileName);
                this.Cursor = Cursors.Arrow;
                switch (resulFile)
                {
                    case 0: //ERROR formato abortado
                        ventanaMensaje.Text = "ERROR";
                        ventanaMensaje.label1.Text = "Fin de fichero inesperado.";
                        ventanaMensaje.label2.Text = "No se ha encontrado el segmento de fin de fichero.";
                        Program.vaciar();
                        textoExplicativo.Text = ("Operación cancelada");
                        ventanaMensaje.ShowDialog();
                        return false;
                    case 1: //ERROR formato abortado
                        ventanaMensaje.Text = "ERROR";
                        ventanaMensaje.label1.Text = "El archivo no respeta el formato hexadecimal esperado.";
                        ventanaMensaje.label2.Text = "Falta el carácter ':' al comienzo de algun segmento.";
                        Program.vaciar();
                        textoExplicativo.Text = ("Operación cancelada");
                        ventanaMensaje.ShowDialog();
                        return false;
                    case 2: //ERROR overflow PROM
                        ventanaMensaje.Text = "ERROR";
                        ventanaMensaje.label1.Text = "Overflow de la memoria de programa.";
                        ventanaMensaje.label2.Text = "No puede haber más de 8192 instrucciones en la memoria de programa.";
                        Program.vaciar();
                        textoExplicativo.Text = ("Operación cancelada");
                        ventanaMensaje.ShowDialog();
                        return false;
                    case 3: //ERROR overflow EEPROM
                        ventanaMensaje.Text = "ERROR";
                        ventanaMensaje.label1.Text = "Overflow de la memoria EEPROM.";
                        ventanaMensaje.label2.Text = "No puede haber más de 256 datos en la memoria EEPROM.";
                        Program.vaciar();
                        textoExplicativo.Text = ("Operación cancelada");
                        ventanaMensaje.ShowDialog();
                        return false;
                    case 4: //ERROR checksum
                        ventanaMensaje.Text = "ERROR";
                        ventanaMensaje.label1.Text = "El archivo no respeta el formato hexadecimal esperado.";
                        ventanaMensaje.label2.Text = "El checksum de algun segmento del fichero es incorrecto.";
                        Program.vaciar();
                        textoExplicativo.Text = ("Operación cancelada");
                        ventanaMensaje.ShowDialog();
                        return false;
                    case 10: //Exito
                        return true;
                    case 44: //Extendido
                        ventanaMensaje.Text = "ERROR";
                        ventanaMensaje.label1.Text = "El archivo no es compatible con arquitecturas de 8 bits.";
                        ventanaMensaje.label2.Text = "Existen segmentos de formatos extendidos de ficheros hexadecimales.";
                        Program.vaciar();
                        textoExplicativo.Text = ("Operación cancelada");
                        ventanaMensaje.ShowDialog();
                        return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Writes the loaded data to the device. Success returns true with the controls still
        /// locked and the status still stopped, so the caller can go straight on to
        /// op_botonVerificar, which restores both. Codes 1 to 4 and 11 each report an error, unlock
        /// the controls and restart the status before returning false. A caller that runs only this
        /// method must restore the window itself after success.
        /// </summary>
        private bool op_botonGrabar() //Grabar al microcontrolador
        {
            hilos.matarStatus();            //Parar la integracion con la base
            bool activado = testMicrobot();  //Check de integridad del microbot
            if (!activado) //Aborto por error en el Gartavia
            {
                hilos.arrancarStatus();     //Integrar con la base otra vez
                return false;
            }
            // The abort button sits over botonAGV, so ventanaEnabled hides and later shows that
            // button.
            botonAbort.Location = botonAGV.Location;
            ventanaEnabled(0);              //Desabilitar HUD y menú            

            textoExplicativo.Text = ("Grabando...");
            int resul = API.grabarPic();
            // No dialog and no unlock here; the chained verify step reports and restores instead.
            if (resul == 0) //Grabacion correcta
            {
                /*
                 *  NO HAY MENSAJE PORQUE SE ENCADENARA CON VERIFICAR
                 */
                return true; //Todo fue bien
            }
            else if (resul == 1) //ERROR Grabacion memoria de programa
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "Ha ocurrido un error durante la grabación.";
                ventanaMensaje.label2.Text = "La grabación de la memoria de programa ha fallado.";
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
                ventanaEnabled(1);          //Activar HUD y menu
                hilos.arrancarStatus();     //Integrar con la base otra vez
                return false;
            }
            else if (resul == 2) //ERROR Grabacion memoria de datos
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "Ha ocurrido un error durante la grabación.";
                ventanaMensaje.label2.Text = "La grabación de la memoria EEPROM ha fallado.";
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
                ventanaEnabled(1);          //Activar HUD y menu
                hilos.arrancarStatus();     //Integrar con la base otra vez
                return false;
            }
            else if (resul == 3) //ERROR Grabacion memoria de configuracion
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "Ha ocurrido un error durante la grabación.";
                ventanaMensaje.label2.Text = "La grabación de la palabra de configuración ha fallado.";
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
                ventanaEnabled(1);          //Activar HUD y menu
                hilos.arrancarStatus();     //Integrar con la base otra vez
                return false;
            }
            else if (resul == 4) //ERROR Grabacion abortada
            {
                textoExplicativo.Text = ("Proceso abortado por el usuario");
                ventanaMensaje.Text = "ABORTADO";
                ventanaMensaje.label1.Text = "Operacion abortada por el usuario.";
                ventanaMensaje.label2.Text = "";
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
                ventanaEnabled(1);          //Activar HUD y menu
                hilos.arrancarStatus();     //Integrar con la base otra vez
                return false;
            }
            else if (resul == 11) //ERROR Transmisión del USB
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "Ha ocurrido un error durante la grabación.";
                ventanaMensaje.label2.Text = "La transmisión de datos por el cable USB ha fallado.";
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
                ventanaEnabled(1);          //Activar HUD y menu
                hilos.arrancarStatus();     //Integrar con la base otra vez
                return false;
            }
            return false;
        }
        /// <summary>
        /// Compares the device with the loaded data. It runs inside an already locked window after
        /// a successful write. Program.vaciar runs right after verificarPic whatever the result,
        /// and the controls are unlocked and the status restarted before any report. Code 0 shows
        /// only the success text in textoExplicativo; codes 1 to 5 and 11 show a modal error.
        /// </summary>
        private void op_botonVerificar() //Ejecutar la verificacion del microcontrolador
        {
            ventanaEnabled(0);              //Desabilitar HUD y menú
            // Abort is turned off for the verify step; ventanaEnabled(1) turns it back on
            // afterwards.
            botonAbort.Enabled = false;

            textoExplicativo.Text = ("Verificando...");
            int error = API.verificarPic();
            // Clearing here, before the result is checked, means that a failed verify also leaves
            // Program's arrays emptied.
            Program.vaciar();
            ventanaEnabled(1);              //Activar HUD y menu
            // The status stays stopped from the start of op_botonGrabar until this point.
            hilos.arrancarStatus();         //Integrar con la base otra vez
            if (error == 0) //Verificacion correcta
            {
                Program.vaciar();
                textoExplicativo.Text = ("Grabación y verificación correcta");
                progressBar1.Value = 0;
            }
            else if (error == 1) //ERROR Verificacion memoria de programa
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "La verificación ha fallado.";
                ventanaMensaje.label2.Text = "La memoria de programa no coincide.";
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
            }
            else if (error == 2) //ERROR Verificacion memoria de datos
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "La verificación ha fallado.";
                ventanaMensaje.label2.Text = "La memoria EEPROM no coincide.";
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
            }
            else if (error == 3) //ERROR Verificacion memoria de configuracion
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "La verificación ha fallado.";
                ventanaMensaje.label2.Text = "La palabra de configuración no coincide.";
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
            }
            else if (error == 4) //ERROR Grabacion abortada
            {
                ventanaMensaje.Text = "ABORTADO";
                ventanaMensaje.label1.Text = "Operacion abortada por el usuario.";
                ventanaMensaje.label2.Text = "";
                textoExplicativo.Text = ("Proceso abortado por el usuario");
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
            }
            else if (error == 5) //ERROR Overflow palabra de configuracion
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "La verificación ha fallado.";
                ventanaMensaje.label2.Text = "La palabra de configuración no es correcta";
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
            }
            else if (error == 11) //ERROR Transmisión del USB
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "Ha ocurrido un error durante la grabación.";
                ventanaMensaje.label2.Text = "La transmisión de datos por el cable USB ha fallado.";
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
            }

        }
        /// <summary>
        /// Erases the device, using the same lock, check and restart steps as op_botonLeer, with
        /// botonAbort placed over botonBorrar. Code 0 clears Program's arrays and reports through
        /// textoExplicativo only; codes 1, 2, 4 and 11 show a modal error. Any other code shows
        /// nothing, and the status restarts on every path that got past the device check.
        /// </summary>
        private void op_botonBorrar() //Borrar memoria del microcontrolador
        {
            this.Cursor = Cursors.WaitCursor;
            hilos.matarStatus();                //Parar la integracion con la base
            bool activado = testMicrobot();     //Check de integridad del microbot
            if (!activado) //Aborto proceso por error en Gartavia
            {
                this.Cursor = Cursors.Arrow;
                hilos.arrancarStatus();              //Integrar con la base otra vez
                return;
            }
            botonAbort.Location = botonBorrar.Location;
            ventanaEnabled(0);                  //Desabilitar HUD y menú            
            this.Cursor = Cursors.Arrow;

            textoExplicativo.Text = ("Borrando...");
            int resul = API.borrarPic();
            ventanaEnabled(1);
            if (resul == 0)
            {
                Program.vaciar();
                ventanaMensaje.Text = "Mensaje";
                ventanaMensaje.label1.Text = "El microbot ha sido borrado correctamente.";
                ventanaMensaje.label2.Text = "";
                textoExplicativo.Text = ("Borrado correctamente");
                progressBar1.Value = 0;
            }
            else if (resul == 1)
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "Ha ocurrido un error durante el borrado.";
                ventanaMensaje.label2.Text = "El borrado del programa ha fallado.";
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
            }
            else if (resul == 2)
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "Ha ocurrido un error durante el borrado.";
                ventanaMensaje.label2.Text = "El borrado de la memoria EEPROM ha fallado.";
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
            }
            else if (resul == 4)                //ERROR Borrado abortado
            {
                textoExplicativo.Text = ("Proceso abortado por el usuario");
                ventanaMensaje.Text = "ABORTADO";
                ventanaMensaje.label1.Text = "Operacion abortada por el usuario.";
                ventanaMensaje.label2.Text = "";
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
            }
            else if (resul == 11)                //ERROR Transmisión del USB
            {
                ventanaMensaje.Text = "ERROR";
                ventanaMensaje.label1.Text = "Ha ocurrido un error durante el borrado.";
                ventanaMensaje.label2.Text = "La transmisión de datos por el cable USB ha fallado.";
                textoExplicativo.Text = ("Operación cancelada");
                ventanaMensaje.ShowDialog();
                progressBar1.Value = 0;
            }
            hilos.arrancarStatus();          //Arrancar integracion con la base
        }
        #endregion
        #region Control de eventos
        /*      PULSACION DE BOTONES          */
        private void botonProbarGrabador_Click(object sender, System.EventArgs e)
        {
            // These handlers forward to the op_ methods, so a button and a menu item that share a
            // method behave the same.
            op_botonProbarGrabador();
        }
        private void botonstatusMicrobot_Click(object sender, System.EventArgs e)
        {
            op_botonstatusMicrobot();
        }
        private void botonAbrir_Click(object sender, System.EventArgs e)
        {
            op_botonAbrir();
        }
        private void botonBorrar_Click(object sender, System.EventArgs e)
        {
            op_botonBorrar();
        }
        private void botonGrabar_Click(object sender, System.EventArgs e)
        {
            op_botonGrabar();
        }
        private void botonLeer_Click(object sender, System.EventArgs e)
        {
            op_botonLeer();
        }
        private void botonVerificar_Click(object sender, System.EventArgs e)
        {
            op_botonVerificar();
        }
        private void botonConectarRF_Click(object sender, System.EventArgs e)
        {
            // RF actions are handled by the RF window itself; this window only forwards the click.
            moduloRF.op_botonConectarRF();
        }
        private void botonDesconectarRF_Click(object sender, System.EventArgs e)
        {
            moduloRF.op_botonDesconectarRF();
        }
        private void botonEnviarRF_Click(object sender, System.EventArgs e)
        {
            moduloRF.op_botonENVIAR();
        }


        /*      PULSACION DE LA CRUZ          */
        private void botonEEPROM_Click(object sender, System.EventArgs e)
        {
            // After the modal EEPROM editor closes, the dump is rebuilt from Program.datosAux, so
            // it shows any change made in the editor.
            ventanaEEPROM.ShowDialog();
            rellenarDatos();
        }
        private void richTextBoxDatos_Click(object sender, System.EventArgs e)
        {
            ventanaEEPROM.ShowDialog();
            rellenarDatos();
        }
        private void richTextBoxPrograma_Click(object sender, System.EventArgs e)
        {
            // Only informs the user; the program memory dump cannot be edited.
            ventanaMensaje.Text = "Mensaje";
            ventanaMensaje.label1.Text = "Para editar la memoria de programa debe hacerse desde el código fuente.";
            ventanaMensaje.label2.Text = "Una vez ensamblado (fichero.hex) no se puede modificar en hexadecimal.";
            ventanaMensaje.ShowDialog();
        }

        /*      CLICK EN EL MENU           */
        private void abrirToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            op_botonAbrir();
        }
        private void comprobarGrabadorToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            op_botonProbarGrabador();
        }
        private void comstatusMicrobotToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            op_botonstatusMicrobot();
        }
        private void leerMicrobotToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            op_botonLeer();
        }
        private void verificarMicrobotToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            op_botonVerificar();
        }
        private void borrarMicrobotToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            op_botonBorrar();
        }
        private void grabarMicrobotToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            op_botonGrabar();
        }
        /// <summary>
        /// Same as botonEEPROM_Click: the editor opens modally and the EEPROM dump is refreshed
        /// afterwards.
        /// </summary>
        private void editarMemoriaEEPROMToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            ventanaEEPROM.ShowDialog();
            rellenarDatos();
        }
        private void salirToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The two dialogs are disposed first, then this window, which goes through the Dispose
            // override above.
            ventanaEEPROM.Dispose();
            ventanaMensaje.Dispose();
            this.Dispose();
        }
        private void acercaDeToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            acercaDe.ShowDialog();
        }
        private void conectarToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            moduloRF.op_botonConectarRF();
        }
        private void desconectarToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            moduloRF.op_botonDesconectarRF();
        }
        private void eNVIARToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            moduloRF.op_botonENVIAR();
        }

        //Al cerrar el programa
        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs when the main window closes: the RF link is disconnected first and the RF side
            // exited afterwards.
            API.RF_desconectar();
            API.RF_salir();
        }

        /// <summary>
        /// Inside this class an unqualified DoEvents() call binds to this method, which does
        /// nothing; op_botonAbrir writes Application.DoEvents in full.
        /// </summary>
        public static void DoEvents()
        {
        }

        private void Abort_Click(object sender, System.EventArgs e)
        {
            // Only raises the flag; the running action itself does not stop here.
            abort = 1;
        }

        private void actualizarFirmwareToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The whole window is disabled and the status stopped while the modal update dialog is
            // open. The status comes back through actualizarBack.
            this.Enabled = false;               //Desabilitar toda la ventana para abrir la nueva
            hilos.matarStatus();                //Matar el hilo de status para abrir el modo actualizar
            actualizarFirmwareToolStripMenuItem.Enabled = false;
            ventanaActualizar.ShowDialog();
            //Actualizamos desde la llamada de Form5 despues de la escritura
        }

        //Es la llamada de Form5 despues de la escritura de la base
        public void actualizarBack()
        {
            // The status restarts first, and then API.modoUsuario is set back to 0.
            hilos.arrancarStatus();             //Arrancar el hilo de status de vuelta a modo USUARIO
            API.modoUsuario = 0;
        }
        

        //Aplicamos el foco a la ventana RF al desplazarla
        private void Form1_LocationChanged(object sender, System.EventArgs e)
        {
            // Keeps the RF window docked at a fixed offset from this one. For example, a main
            // window at (100, 200) puts the RF window at (340, 255). The RF window gets focus
            // first and this window last, so both are brought forward and this one ends up
            // focused.
            if (moduloRF.Visible == true)
            {
                p.X = this.Location.X + 240;
                p.Y = this.Location.Y + 55;
                moduloRF.Location = p;
                moduloRF.Focus();
                this.Focus();
            }

        }

        private void watchdogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // CheckOnClick flips Checked before Click is raised, so Checked already holds the new
            // state. The chosen value goes into Program.palabra[0], and rellenarPalabra then
            // redraws from Program.palabraAux.
            if (watchdogToolStripMenuItem.Checked == true)
                Program.palabra[0] = 0x3FB5;
            else
                Program.palabra[0] = 0x3FB1;
            rellenarPalabra();
        }
        //Cambiamos el foco automaticamente entre ventanas
        //Este cambio permite que las pulsaciones de tLeer, Borrar y Alimentar funcionen en las dos ventanas
        private void Form1_Paint(object sender, PaintEventArgs e)
        {
            // On every repaint focus goes to the RF window first; it stays there only when
            // GartaviaStatus reads "Base modo RF", and otherwise comes back to this window.
            moduloRF.Focus();
            if (GartaviaStatus.Text == "Base modo RF")
            {
                moduloRF.Focus();
            }
            else
            {
                this.Focus();
            }
        }

        /*                      EVENTOS DE RATON                  */
        //Mensaje cuando pasa el raton por el boton
        private void botonAGV_MouseEnter(object sender, EventArgs e)
        {
            // The mouse-enter handlers write a hint into textoExplicativo, and the matching
            // mouse-leave handlers below empty it again.
            textoExplicativo.Text = "Grabación de la memoria de programa";
        }
        private void botonLeer_MouseEnter(object sender, EventArgs e)
        {
            textoExplicativo.Text = "Lectura de la memoria de programa";
        }
        private void botonBorrar_MouseEnter(object sender, EventArgs e)
        {
            textoExplicativo.Text = "Borrado de la memoria de programa";
        }
        private void botonRFShow_MouseEnter(object sender, EventArgs e)
        {
            // The hint follows the RF window's current visibility, so it always offers the
            // opposite action.
            if (moduloRF.Visible == true)
                textoExplicativo.Text = "Ocultar módulo RF";
            else if (moduloRF.Visible == false)
                textoExplicativo.Text = "Abrir módulo RF";
        }
        private void BaseStatusText_MouseEnter(object sender, EventArgs e)
        {
            // These comparisons rely on the exact strings set by op_botonProbarGrabador; any other
            // text leaves the hint unchanged.
            if (BaseStatusText.Text == "Desconec.")
            {
                textoExplicativo.Text = "La base está desconectada";
            }
            else if (BaseStatusText.Text == "Conectada")
            {
                textoExplicativo.Text = "La base está conectada";
            }
            else if (BaseStatusText.Text == "Actuali.")
            {
                textoExplicativo.Text = "Modo actualización. Para actualizar: Ayuda/Actualizar";
            }
        }

        private void BaseStatus_MouseEnter(object sender, EventArgs e)
        {
            if (BaseStatusText.Text == "Desconec.")
            {
                textoExplicativo.Text = "La base está desconectada";
            }
            else if (BaseStatusText.Text == "Conectada")
            {
                textoExplicativo.Text = "La base está conectada";
            }
            else if (BaseStatusText.Text == "Actuali.")
            {
                textoExplicativo.Text = "Modo actualización. Para actualizar: Ayuda/Actualizar";
            }
        }
        private void GartaviaStatusImagen_MouseEnter(object sender, EventArgs e)
        {
            // The hint follows the exact texts set by op_botonstatusMicrobot; a text outside the
            // four listed leaves textoExplicativo unchanged.
            if (GartaviaStatus.Text == "Gartavia desconectado")
            {
                textoExplicativo.Text = "Gartavia está desconectado";
            }
            else if (GartaviaStatus.Text == "Gartavia apagado")
            {
                textoExplicativo.Text = "Gartavia apagado. Enciéndalo para acceder a las Acciones";
            }
            else if (GartaviaStatus.Text == "Gartavia conectado")
            {
                textoExplicativo.Text = "Gartavia conectado. Acciones accesibles";
            }
            else if (GartaviaStatus.Text == "Base modo RF")
            {
                textoExplicativo.Text = "Desconecte RF para realizar acciones sobre Gartavia";
            }
        }
        private void toolStripStatusLabel1_MouseEnter(object sender, EventArgs e)
        {
            textoExplicativo.Text = "Version del Firmware";
        }
        private void FirmVer_MouseEnter(object sender, EventArgs e)
        {
            textoExplicativo.Text = "Version del Firmware";
        }

        //Mensaje cuando quita el raton del boton
        private void botonAGV_MouseLeave(object sender, EventArgs e)
        {
            textoExplicativo.Text = "";
        }
        private void botonLeer_MouseLeave(object sender, EventArgs e)
        {
            textoExplicativo.Text = "";
        }
        private void botonBorrar_MouseLeave(object sender, EventArgs e)
        {
            textoExplicativo.Text = "";
        }
        private void botonRFShow_MouseLeave(object sender, EventArgs e)
        {
            textoExplicativo.Text = "";
        }
        private void GartaviaStatusImagen_MouseLeave(object sender, EventArgs e)
        {
            textoExplicativo.Text = "";
        }
        private void FirmVer_MouseLeave(object sender, EventArgs e)
        {
            textoExplicativo.Text = "";
        }
        private void BaseStatusText_MouseLeave(object sender, EventArgs e)
        {
            textoExplicativo.Text = "";
        }

        private void BaseStatus_MouseLeave(object sender, EventArgs e)
        {
            textoExplicativo.Text = "";
        }
        private void toolStripStatusLabel1_MouseLeave(object sender, EventArgs e)
        {
            textoExplicativo.Text = "";
        }


        private void grabaciónToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Load, write and verify run in sequence, and each step runs only if the one before
            // returned true. After a verify, this menu path also calls Program.vaciar and returns
            // focus to botonAGV.
            if (op_botonAbrir()) //Carga el .HEX
            {
                if (op_botonGrabar()) //Graba el fichero en el microcontrolador
                {
                    op_botonVerificar(); //Verifica que lo grabado es correcto
                    Program.vaciar();
                    botonAGV.Focus();
                }
            }
        }

        private void borrarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            op_botonBorrar();
        }

        private void lecturaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            op_botonLeer();
        }



        /// <summary>
        /// The same load, write and verify chain as the menu item, without the extra clear and
        /// focus change afterwards.
        /// </summary>
        private void botonAGV_Click(object sender, EventArgs e)
        {
            if (op_botonAbrir())
            { //Carga el .HEX
                if (op_botonGrabar())
                { //Graba el fichero en el microcontrolador
                    op_botonVerificar(); //Verifica que lo grabado es correcto
                }
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {

        }

        private void botonRFShow_Click(object sender, EventArgs e)
        {
            // Showing and hiding the RF window is handed to hilos.
            hilos.arrancarventaRF();
        }

        private void tutorialToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A new Control is passed only because Help.ShowHelp needs a parent control.
            Control ctr = new Control();
            Help.ShowHelp(ctr, "GARTAVIA CENTER HELP.HLP");
        }
        #endregion
    }
}
