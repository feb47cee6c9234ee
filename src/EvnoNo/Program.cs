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
                // Any exception escaping the form loop is discarded, so the process simply ends.
                Application.Run(new Form1());
            }
            catch (System.Exception)
            { }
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
