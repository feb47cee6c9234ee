/*
 * Exercises Program's microbot operations through the shared Form1: loading .hex files with
 * Hex.lectorHex, then writing, verifying, reading and erasing, status queries and their return
 * codes. Each test starts with the base in user mode and the microbot on. A read fills the Aux
 * buffers, which are compared with what a file put into the main ones.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using EvnoNo;

namespace EvnoNo.Tests
{
    [TestFixture]
    public class MicrobotTests
    {
        private Form1 ventana;
        private Hex h = new Hex();
        private static readonly string FIN = ":00000001FF";

        //Dos palabras de programa en 0x0000 y 0x0010, dos bytes de EEPROM y la palabra 0x3FB5
        private static string FicheroCompleto()
        {
            // Addresses are in bytes, two per word, low byte first. 0x0020 is word 0x10, 0x4200 is
            // word 0x2100 at the EEPROM start, where only low bytes are kept, and 0x400E is word
            // 0x2007, the configuration word. Bytes 0x05,0x28 give 0x2805.
            return Banco.Fichero(Banco.Segmento(0x0000, 0, 0x05, 0x28, 0x34, 0x12),
                                 Banco.Segmento(0x0020, 0, 0xAB, 0x3F),
                                 Banco.Segmento(0x4200, 0, 0x11, 0x00, 0x22, 0x00),
                                 Banco.Segmento(0x400E, 0, 0xB5, 0x3F),
                                 FIN);
        }

        [SetUp]
        public void Preparar()
        {
            ventana = Banco.Ventana();
            Banco.Estado("user", "on", null);
            // The window and Program's buffers are shared by all tests, so vaciar runs before each
            // one and what an earlier test loaded does not carry over.
            Program.vaciar();
        }

        [Test]
        public void EstadoDeLaBaseYDelMicrobot()
        {
            Banco.Estado("user", "on", "57");
            Assert.AreEqual(0, ventana.API.probarGrabador());
            Assert.AreEqual("1.2.0", ventana.API.VersionMayor + "." + ventana.API.VersionMinor + "." + ventana.API.VersionRevision);
            ventana.op_botonstatusMicrobot();
            Assert.AreEqual("Gartavia conectado", ventana.GartaviaStatus.Text);
            Assert.AreEqual("57%", ventana.proc_bateria.Text);
            Assert.AreEqual(57, ventana.trackBar1.Value);

            Banco.Estado("user", "off", "57");
            ventana.op_botonstatusMicrobot();
            Assert.AreEqual("Gartavia apagado", ventana.GartaviaStatus.Text);
            Banco.Estado("user", "none", null);
            ventana.op_botonstatusMicrobot();
            Assert.AreEqual("Gartavia desconectado", ventana.GartaviaStatus.Text);

            Banco.Estado("boot", "on", null);
            Assert.AreEqual(1, ventana.API.probarGrabador());
            Assert.AreEqual(0, ventana.API.statusMicrobot());
            Banco.Estado("none", "on", null);
            Assert.AreEqual(2, ventana.API.probarGrabador());
        }

        //Lo que el hilo de status lee de la base se muestra en el hilo de la ventana
        [Test]
        public void StatusCambiaLaVentanaEnSuHilo()
        {
            // Reading Handle creates the window handle, so work posted to the window thread can be
            // delivered. The handler counts every change and counts in fuera the ones made from
            // another thread.
            IntPtr creada = ventana.Handle;
            Banco.Estado("user", "off", "57");
            Thread principal = Thread.CurrentThread;
            int cambios = 0, fuera = 0;
            EventHandler anotar = delegate { cambios++; if (Thread.CurrentThread != principal) fuera++; };
            ToolStripItem baseStatus = (ToolStripItem)Banco.Campo(ventana, "BaseStatusText");
            baseStatus.Text = "";
            ventana.GartaviaStatus.Text = "";
            baseStatus.TextChanged += anotar;
            ventana.GartaviaStatus.TextChanged += anotar;
            ventana.hilos.arrancarStatus();
            // Esperar pumps the window's messages while it waits, which lets work posted by the
            // status thread run on this thread.
            Banco.Esperar(() => cambios >= 2);
            ventana.hilos.matarStatus();
            baseStatus.TextChanged -= anotar;
            ventana.GartaviaStatus.TextChanged -= anotar;
            Assert.AreEqual(0, fuera);
            Assert.AreEqual("Conectada", baseStatus.Text);
            Assert.AreEqual("Gartavia apagado", ventana.GartaviaStatus.Text);
        }

        [Test]
        public void GrabarVerificarYLeer()
        {
            // lectorHex returns 10 when it reaches the end-of-file record. After writing and
            // verifying, the progress bar should stand at 100.
            Assert.AreEqual(10, h.lectorHex(FicheroCompleto()));
            Assert.AreEqual(0, ventana.API.grabarPic());
            Assert.AreEqual(0, ventana.API.verificarPic());
            Assert.AreEqual(100, ventana.progressBar1.Value);

            Program.vaciar();
            Assert.AreEqual(0, ventana.API.leerPic());
            // Word 2 was never set by the file and reads 0x3FFF, all 14 bits set, just as EEPROM
            // byte 2 reads 0xFF.
            Assert.AreEqual(0x2805, Program.programaAux[0]);
            Assert.AreEqual(0x1234, Program.programaAux[1]);
            Assert.AreEqual(0x3FAB, Program.programaAux[0x10]);
            Assert.AreEqual(0x3FFF, Program.programaAux[2]);
            Assert.AreEqual(new byte[] { 0x11, 0x22, 0xFF }, new byte[] { Program.datosAux[0], Program.datosAux[1], Program.datosAux[2] });
            Assert.AreEqual(0x3FB5, Program.palabraAux[0]);
        }

        [Test]
        public void BorrarDejaElMicrobotEnBlanco()
        {
            h.lectorHex(FicheroCompleto());
            Assert.AreEqual(0, ventana.API.grabarPic());
            Assert.AreEqual(0, ventana.API.borrarPic());
            Assert.AreEqual(0, ventana.API.leerPic());
            // FindIndex returns -1 when no element fails the test, so after erasing every program
            // word is 0x3FFF and every EEPROM byte 0xFF.
            Assert.AreEqual(-1, Array.FindIndex(Program.programaAux, p => p != 0x3FFF));
            Assert.AreEqual(-1, Array.FindIndex(Program.datosAux, d => d != 0xFF));
            Assert.AreEqual(0x3FFF, Program.palabraAux[0]);
        }

        //Lo editado en la EEPROM y el watchdog se graban con un fichero que no los fija
        [Test]
        public void EdicionEEPROMYWatchdogSeGraban()
        {
            Form3 editor = new Form3();
            editor.Show();
            ((DataGridView)Banco.Campo(editor, "tablaEEPROM"))[2, 1].Value = "5A";
            ((Button)Banco.Campo(editor, "botonAceptar")).PerformClick();
            // Setting column 2, row 1 of the table to 5A and pressing Aceptar puts 0x5A at EEPROM
            // address 0x12.
            Assert.AreEqual(0x5A, Program.datos[0x12]);

            ToolStripMenuItem watchdog = (ToolStripMenuItem)Banco.Campo(ventana, "watchdogToolStripMenuItem");
            // Starting from the 0x3FB1 that vaciar leaves, the click turns the configuration word
            // into 0x3FB5, which sets bit 2 (0x0004).
            watchdog.Checked = false;
            watchdog.PerformClick();
            Assert.AreEqual(0x3FB5, Program.palabra[0]);

            // The file only sets word 0, to 0x3001, so the EEPROM byte and the configuration word
            // read back must come from the edits above.
            Assert.AreEqual(10, h.lectorHex(Banco.Fichero(Banco.Segmento(0x0000, 0, 0x01, 0x30), FIN)));
            Assert.AreEqual(0, ventana.API.grabarPic());
            Assert.AreEqual(0, ventana.API.leerPic());
            Assert.AreEqual(0x3001, Program.programaAux[0]);
            Assert.AreEqual(0x5A, Program.datosAux[0x12]);
            Assert.AreEqual(0x3FB5, Program.palabraAux[0]);
        }

        [Test]
        public void ErroresDelFicheroHex()
        {
            string bueno = Banco.Segmento(0x0000, 0, 0x01, 0x30);
            // With the checksum replaced by 00, the record's bytes sum to 0x32 instead of 0, and
            // the reader returns 4.
            Assert.AreEqual(4, h.lectorHex(Banco.Fichero(bueno.Substring(0, bueno.Length - 2) + "00", FIN)));
            Assert.AreEqual(1, h.lectorHex(Banco.Fichero(bueno.Substring(1), FIN)));
            // A type 4 record (extended linear address) returns 44 before the good record is
            // reached.
            Assert.AreEqual(44, h.lectorHex(Banco.Fichero(Banco.Segmento(0x0000, 4, 0x00, 0x00), bueno, FIN)));
            Assert.AreEqual(0, h.lectorHex(Banco.Fichero(bueno)));
            // Byte address 0x4400 is word 0x2200, past the EEPROM, and gives 3. Byte address
            // 0x4010 is word 0x2008, between the configuration word and the EEPROM, and gives 2.
            Assert.AreEqual(3, h.lectorHex(Banco.Fichero(Banco.Segmento(0x4400, 0, 0x01, 0x00), FIN)));
            Assert.AreEqual(2, h.lectorHex(Banco.Fichero(Banco.Segmento(0x4010, 0, 0x01, 0x00), FIN)));
            //Las palabras ID (0x2000 - 0x2006) no se cargan
            Program.vaciar();
            // Byte address 0x4000 is word 0x2000, an ID word, so the load succeeds and the
            // configuration word keeps the 0x3FB1 that vaciar leaves.
            Assert.AreEqual(10, h.lectorHex(Banco.Fichero(Banco.Segmento(0x4000, 0, 0x01, 0x02), FIN)));
            Assert.AreEqual(0x3FB1, Program.palabra[0]);
        }

        [Test]
        public void PalabraDeConfiguracionNoValida()
        {
            // 0x3F72 is loaded as the configuration word. The write still succeeds, and only
            // verification reports 5.
            Assert.AreEqual(10, h.lectorHex(Banco.Fichero(Banco.Segmento(0x400E, 0, 0x72, 0x3F), FIN)));
            Assert.AreEqual(0, ventana.API.grabarPic());
            Assert.AreEqual(5, ventana.API.verificarPic());
        }

        [Test]
        public void AbortarUnaLectura()
        {
            ventana.abort = 1;
            Assert.AreEqual(4, ventana.API.leerPic());
            Assert.AreEqual(0, ventana.abort);
        }

        [Test]
        public void MicrobotApagadoOBaseDesconectada()
        {
            Banco.Estado("user", "off", null);
            Assert.AreEqual(1, ventana.API.leerPic());
            Assert.AreEqual(1, ventana.API.grabarPic());
            Assert.AreEqual(1, ventana.API.borrarPic());
            Banco.Estado("none", "on", null);
            Assert.AreEqual(11, ventana.API.leerPic());
            Assert.AreEqual(11, ventana.API.borrarPic());
        }
    }
}
