using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EvnoNo;

namespace EvnoNo.Tests
{
    /// <summary>
    /// La ventana principal compartida por los tests, con el hilo de status parado como lo paran
    /// las acciones de Form1, y ficheros .hex de prueba.
    /// </summary>
    static class Banco
    {
        private static Form1 ventana;

        public static Form1 Ventana()
        {
            if (ventana != null) return ventana;
            //Los buffers que crea Program.Main
            Program.programa = new ushort[Program.WORDS_PROGRAM];
            Program.datos = new byte[Program.BYTES_EEPROM];
            Program.palabra = new ushort[1];
            Program.programaAux = new ushort[Program.WORDS_PROGRAM];
            Program.datosAux = new byte[Program.BYTES_EEPROM];
            Program.palabraAux = new ushort[1];
            Program.vaciar();
            ventana = new Form1();
            ventana.hilos.matarStatus();
            return ventana;
        }

        //Estado del sustituto: base (user, boot o none), microbot (on, off o none) y bateria
        public static void Estado(string baseUsb, string microbot, string bateria)
        {
            Environment.SetEnvironmentVariable("MPUSBAPI_BASE", baseUsb);
            Environment.SetEnvironmentVariable("MPUSBAPI_MICROBOT", microbot);
            Environment.SetEnvironmentVariable("MPUSBAPI_BATERIA", bateria);
        }

        //Atiende la ventana hasta que hecho se cumple, 5 s a lo sumo
        public static void Esperar(Func<bool> hecho)
        {
            for (int i = 0; i < 50 && !hecho(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        public static object Campo(object objeto, string nombre)
        {
            return objeto.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objeto);
        }

        //Segmento Intel HEX con su checksum
        public static string Segmento(int direccion, int tipo, params byte[] datos)
        {
            int suma = datos.Length + (direccion >> 8) + (direccion & 0xFF) + tipo;
            string linea = String.Format(":{0:X2}{1:X4}{2:X2}", datos.Length, direccion, tipo);
            foreach (byte b in datos)
            {
                linea += b.ToString("X2");
                suma += b;
            }
            return linea + ((byte)(0x100 - (suma & 0xFF))).ToString("X2");
        }

        public static string Fichero(params string[] lineas)
        {
            string fichero = Path.GetTempFileName();
            File.WriteAllLines(fichero, lineas);
            return fichero;
        }
    }
}
