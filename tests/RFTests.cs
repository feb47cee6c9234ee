/*
 * Tests Program's RF link through the shared window. Sending before connecting or after
 * disconnecting fails, and a sent packet comes back as a received line in the RF panel's log. The
 * panel, opened or closed by Hilos, changes on the window thread.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using EvnoNo;

namespace EvnoNo.Tests
{
    [TestFixture]
    public class RFTests
    {
        [Test]
        public void ConectarEnviarYRecibir()
        {
            Form1 ventana = Banco.Ventana();
            Banco.Estado("user", "on", null);
            Program API = ventana.API;
            byte[] datos = { 1, 2, 3, 4, 5, 6, 7, 8 };

            Assert.IsFalse(API.RF_enviar(7, datos));
            Assert.IsTrue(API.RF_conectar(5, 1));
            API.op_eventoEscucharRF();
            // Right after connecting there is nothing to show. After a send, op_eventoEscucharRF
            // sets mostrar to 1, and updateLogBox writes the line, resets mostrar to 0 and empties
            // datosRF.
            Assert.AreEqual(0, API.mostrar);

            Assert.IsTrue(API.RF_enviar(7, datos));
            API.op_eventoEscucharRF();
            Assert.AreEqual(1, API.mostrar);
            API.modRF.updateLogBox(this, EventArgs.Empty);
            Assert.AreEqual("Recibido de 7: 1 2 3 4 5 6 7 8\r\n", API.modRF.textLog.Text);
            Assert.AreEqual(0, API.mostrar);
            Assert.AreEqual("", API.datosRF);

            Assert.IsTrue(API.RF_desconectar());
            Assert.IsFalse(API.RF_enviar(7, datos));
        }

        //Panel RF: el hilo de Hilos lo abre o lo cierra, y lo anuncia, a traves del hilo de la ventana
        [Test]
        public void PanelRFCambiaEnElHiloDeLaVentana()
        {
            Form1 ventana = Banco.Ventana();
            // Reading Handle creates the window handle before the Hilos thread tries to reach the
            // window thread.
            IntPtr creada = ventana.Handle;
            Form7 panel = ventana.API.modRF;
            bool visible = panel.Visible;
            Thread hilo = null;
            EventHandler anotar = delegate { hilo = Thread.CurrentThread; };
            ventana.textoExplicativo.TextChanged += anotar;
            ventana.hilos.arrancarventaRF();
            Banco.Esperar(() => panel.Visible != visible);
            ventana.textoExplicativo.TextChanged -= anotar;
            Assert.AreNotEqual(visible, panel.Visible);
            Assert.AreSame(Thread.CurrentThread, hilo);
        }
    }
}
