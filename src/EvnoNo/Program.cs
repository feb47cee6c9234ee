using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EvnoNo
{
    public class Program
    {
        //Numero de palabras de memoria de programa del PIC 18LF24K50
        public const int WORDS_PROGRAM = 8192;
        //Numero de Bytes de memoria de datos del PIC 18LF24K50
        public const int BYTES_EEPROM = 256;

        /* Direccion de la informacion sobre la clase PicUSB*/
        private string vid_pid_norm = "vid_04d8&pid_0011";		//Vendor ID 0x04D8 - Producto ID  0x0011
        private string out_pipe = "\\MCHP_EP1";
        private string in_pipe = "\\MCHP_EP1"; 
        private string vid_pid_boot = "vid_04d8&pid_000b";		//Base en modo bootloader
        //Palabras por paquete de lectura o escritura, y total para la barra de progreso
        private const int PALABRAS_PAQUETE = 30;
        private const int PALABRAS_TOTALES = WORDS_PROGRAM + BYTES_EEPROM + 1;
        private int hechos;
        private unsafe void* myOutPipe; 	  		// Handle To OUT Pipe 
        private unsafe void* myInPipe;    		// Handle To IN Pipe
        public byte[] ret = new byte[1080];
        public Form1 ventana;
        public Form7 modRF;

        // Buffer de transmision de datos
        public static ushort[] programa;
        public static byte[] datos;
        public static ushort[] palabra;

        //Buffer auxiliar de transmision de datos
        public static ushort[] programaAux;
        public static byte[] datosAux;
        public static ushort[] palabraAux;

        public string datosRF;
        public bool pipeStatus;
        public int VersionMayor, VersionMinor, VersionRevision;

        public int mostrar;
        //Para saber si el programa bootea en modo usuario o no
        public uint modoUsuario;

        // mpusbapi.dll Function Prototypes
        [DllImport("mpusbapi.dll")]
        private static extern uint _MPUSBGetDLLVersion();
        
        [DllImport("mpusbapi.dll")]
        private static extern uint _MPUSBGetDeviceCount(string pVID_PID);
       
        [DllImport("mpusbapi.dll")]
        private static extern unsafe void* _MPUSBOpen(uint instance, string pVID_PID, string pEP, uint dwDir, uint dwReserved);
        
        [DllImport("mpusbapi.dll")]
        private static extern unsafe uint _MPUSBRead(void* handle, void* pData, uint dwLen, uint* pLength, uint dwMilliseconds);
        
        [DllImport("mpusbapi.dll")]
        private static extern unsafe uint _MPUSBWrite(void* handle, void* pData, uint dwLen, uint* pLength, uint dwMilliseconds);
        
        [DllImport("mpusbapi.dll")]
        private static extern unsafe uint _MPUSBReadInt(void* handle, void* pData, uint dwLen, uint* pLength, uint dwMilliseconds);
      
        [DllImport("mpusbapi.dll")]
        private static extern unsafe bool _MPUSBClose(void* handle);

        public Program() { }
        public Program(Form1 v, Form7 moduloRF)
        {
            this.ventana = v;
            this.modRF = moduloRF;
        }

        [STAThread]
        private static void Main()
        {
            // These buffers are static, so every Program instance shares the same data.
            programa = new ushort[Program.WORDS_PROGRAM];
            datos = new byte[Program.BYTES_EEPROM];
            palabra = new ushort[1];

            programaAux = new ushort[Program.WORDS_PROGRAM];
            datosAux = new byte[Program.BYTES_EEPROM];
            palabraAux = new ushort[1];

            // vaciar writes into the static arrays, so they must be allocated before this call.
            Program.vaciar();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                // An exception escaping the form loop is shown before the process ends.
                Application.Run(new Form1());
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, "ERROR");
            }
        }

        public unsafe void OpenPipes()
        {
            uint Instance = 0x00;

            myOutPipe = _MPUSBOpen(Instance, vid_pid_norm, out_pipe, 0, 0);
            // Direction 0 opens the pipe for writing and 1 for reading; both use the same endpoint
            // name on device instance 0.
            myInPipe = _MPUSBOpen(Instance, vid_pid_norm, in_pipe, 1, 0);
        }

        public unsafe void ClosePipes()
        {
            _MPUSBClose(myOutPipe);
            _MPUSBClose(myInPipe);
        }
        private unsafe void SendPacket(byte* SendData, uint SendLength)
        {
            // Timeout is in milliseconds, so a call can block for up to 5 seconds.
            uint Timeout = 5000;
            uint BytesWritten = 0;
            _MPUSBWrite(myOutPipe, SendData, SendLength, &BytesWritten, Timeout);
        }

        private unsafe void ReceivePacket(byte* ReceiveData, uint* ReceiveLength)
        {
            uint Timeout = 5000;
            // ReceiveLength holds the capacity of ReceiveData on entry and is overwritten by the
            // read with the count received, so callers must set it to the buffer size beforehand.
            uint BufferLength = *ReceiveLength;

            _MPUSBRead(myInPipe, ReceiveData, BufferLength, ReceiveLength, Timeout);
        }
        public uint GetDeviceCount(string Vid_Pid)
        {
            return _MPUSBGetDeviceCount(Vid_Pid); 
        }

        //Envia un paquete y deja la respuesta en respuesta. Devuelve el numero de bytes recibidos,
        //o 0 cuando no llega respuesta o su primer byte no repite el comando
        private unsafe int enviarComando(byte[] paquete, byte[] respuesta)
        {
            uint recibidos = (uint)respuesta.Length;
            fixed (byte* pPaquete = paquete, pRespuesta = respuesta)
            {
                SendPacket(pPaquete, (uint)paquete.Length);
                ReceivePacket(pRespuesta, &recibidos);
            }
            if (recibidos == 0 || respuesta[0] != paquete[0]) return 0;
            return (int)recibidos;
        }

        //0 base en modo usuario, 1 base en modo bootloader, 2 sin base
        public int probarGrabador()
        {
            if (GetDeviceCount(vid_pid_norm) == 0)
                return (GetDeviceCount(vid_pid_boot) > 0) ? 1 : 2;
            if (!pipeStatus)
            {
                OpenPipes();
                pipeStatus = true;
            }
            byte[] respuesta = new byte[64];
            if (enviarComando(new byte[] { 0x00 }, respuesta) >= 4)
            {
                VersionMayor = respuesta[1];
                VersionMinor = respuesta[2];
                VersionRevision = respuesta[3];
            }
            return 0;
        }

        //1 microbot encendido, 2 apagado, 3 sin microbot, 0 la base no responde
        public int statusMicrobot()
        {
            byte[] respuesta = new byte[64];
            if (enviarComando(new byte[] { 0x01 }, respuesta) < 3) return 0;
            ventana.trackBar1.Value = respuesta[2];
            ventana.proc_bateria.Text = respuesta[2] + "%";
            return respuesta[1];
        }

        //Actualiza la barra de progreso y atiende la ventana; true si el usuario ha abortado
        private bool avanzar(int progreso)
        {
            ventana.progressBar1.Value = progreso;
            Application.DoEvents();
            if (ventana.abort == 0) return false;
            ventana.abort = 0;
            return true;
        }

        //Lee (comando 0x02) o escribe (0x03) las palabras del microbot desde la direccion dir, de
        //PALABRAS_PAQUETE en PALABRAS_PAQUETE. Devuelve 0, error si el microbot no responde,
        //4 si se aborta u 11 si falla la transmision
        private int transferir(byte comando, int dir, ushort[] palabras, int error)
        {
            byte[] respuesta = new byte[64];
            for (int i = 0; i < palabras.Length; i += PALABRAS_PAQUETE)
            {
                int n = Math.Min(PALABRAS_PAQUETE, palabras.Length - i);
                byte[] paquete = new byte[(comando == 0x03) ? 4 + 2 * n : 4];
                paquete[0] = comando;
                paquete[1] = (byte)n;
                paquete[2] = (byte)((dir + i) >> 8);
                paquete[3] = (byte)(dir + i);
                for (int k = 0; comando == 0x03 && k < n; k++)
                {
                    paquete[4 + 2 * k] = (byte)palabras[i + k];
                    paquete[5 + 2 * k] = (byte)(palabras[i + k] >> 8);
                }
                int recibidos = enviarComando(paquete, respuesta);
                if (recibidos < 2) return 11;
                if (respuesta[1] == 0) return error;
                if (comando == 0x02 && recibidos < 2 + 2 * n) return 11;
                for (int k = 0; comando == 0x02 && k < n; k++)
                    palabras[i + k] = (ushort)(respuesta[2 + 2 * k] | (respuesta[3 + 2 * k] << 8));
                hechos += n;
                if (avanzar(hechos * 100 / PALABRAS_TOTALES)) return 4;
            }
            return 0;
        }

        //Memoria de programa (error 1), EEPROM (2) y palabra de configuracion (3)
        private int transferirTodo(byte comando, ushort[] prog, ushort[] eeprom, ushort[] pal)
        {
            hechos = 0;
            int resultado = transferir(comando, 0x0000, prog, 1);
            if (resultado == 0) resultado = transferir(comando, 0x2100, eeprom, 2);
            if (resultado == 0) resultado = transferir(comando, 0x2007, pal, 3);
            return resultado;
        }

        //Lee el microbot en los buffers auxiliares
        public int leerPic()
        {
            ushort[] eeprom = new ushort[Program.BYTES_EEPROM];
            int resultado = transferirTodo(0x02, programaAux, eeprom, palabraAux);
            for (int i = 0; i < Program.BYTES_EEPROM; i++) datosAux[i] = (byte)eeprom[i];
            return resultado;
        }

        //Graba en el microbot los buffers principales
        public int grabarPic()
        {
            ushort[] eeprom = new ushort[Program.BYTES_EEPROM];
            for (int i = 0; i < Program.BYTES_EEPROM; i++) eeprom[i] = datos[i];
            return transferirTodo(0x03, programa, eeprom, palabra);
        }

        //Lee el microbot y lo compara con los buffers principales
        public int verificarPic()
        {
            int resultado = leerPic();
            if (resultado != 0) return resultado;
            return verificacion();
        }

        //Borra la memoria de programa (error 1) y la EEPROM (error 2)
        public int borrarPic()
        {
            byte[] respuesta = new byte[64];
            for (byte zona = 0; zona < 2; zona++)
            {
                if (enviarComando(new byte[] { 0x04, zona }, respuesta) < 2) return 11;
                if (respuesta[1] == 0) return zona + 1;
                if (avanzar(50 * (zona + 1))) return 4;
            }
            return 0;
        }

        //Comando RF: true si la base responde ok
        private bool comandoRF(byte[] paquete)
        {
            byte[] respuesta = new byte[64];
            return enviarComando(paquete, respuesta) >= 2 && respuesta[1] == 1;
        }

        public bool RF_conectar(byte canal, byte dirPropia)
        {
            return comandoRF(new byte[] { 0x05, canal, dirPropia });
        }

        public bool RF_desconectar()
        {
            return comandoRF(new byte[] { 0x06 });
        }

        public bool RF_enviar(byte dirDestino, byte[] datosEnvio)
        {
            byte[] paquete = new byte[10];
            paquete[0] = 0x07;
            paquete[1] = dirDestino;
            datosEnvio.CopyTo(paquete, 2);
            return comandoRF(paquete);
        }

        //Pregunta a la base si ha recibido una trama RF y la deja en datosRF para el log
        public void op_eventoEscucharRF()
        {
            byte[] respuesta = new byte[64];
            if (enviarComando(new byte[] { 0x08 }, respuesta) < 11 || respuesta[1] == 0) return;
            string linea = "Recibido de " + respuesta[2] + ":";
            for (int i = 3; i < 11; i++) linea += " " + respuesta[i];
            lock (this)
            {
                datosRF += linea + "\r\n";
                mostrar = 1;
            }
        }

        public void RF_salir()
        {
            ClosePipes();
            pipeStatus = false;
        }

        /// <summary>
        /// Overwrites the main buffers completely with the auxiliary ones: all WORDS_PROGRAM words,
        /// all BYTES_EEPROM bytes and the single configuration word.
        /// </summary>
        private void datosCorrectos()
        {
            for (int i = 0; i < Program.WORDS_PROGRAM; i++) programa[i] = programaAux[i];
            for (int i = 0; i < Program.BYTES_EEPROM; i++) datos[i] = datosAux[i];
            palabra[0] = palabraAux[0];
        }

        /// <summary>
        /// Returns at the first mismatch: 1 for program memory, 2 for data memory, 3 for the
        /// configuration word, 0 when everything agrees. Later buffers are not compared once one
        /// fails.
        /// </summary>
        private int verificacion()
        {
            for (int i = 0; i < Program.WORDS_PROGRAM; i++) if (programa[i] != programaAux[i]) return 1;
            for (int i = 0; i < Program.BYTES_EEPROM; i++) if (datos[i] != datosAux[i]) return 2;
            if (palabra[0] != palabraAux[0]) return 3;
            // 16305 is 0x3FB1, the same value vaciar writes, so a blank configuration word passes
            // this check; 16309 (0x3FB5) is the only other accepted value, and anything else
            // returns 5 even when both copies match.
            if (palabra[0] != 16305 && palabra[0] != 16309) return 5;
            return 0;
        }

        /// <summary>
        /// Resets only the main buffers; the auxiliary copies keep whatever they held.
        /// </summary>
        public static void vaciar()
        {
            for (int i = 0; i < Program.WORDS_PROGRAM; i++) programa[i] = 0x3FFF;
            for (int i = 0; i < Program.BYTES_EEPROM; i++) datos[i] = 0xFF;
            palabra[0] = 0x3FB1;
        }
    }
}
