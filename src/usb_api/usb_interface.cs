using System;
using System.Runtime.InteropServices;

namespace usb_api
{
    /// <summary>
    /// Pipes to a device through Microchip's mpusbapi driver, and the command exchange that
    /// Bootloader_Interface builds on.
    /// </summary>
    public class usb_interface
    {
        protected string vid_pid_boot = "vid_04d8&pid_000b";   //Vendor ID 0x04D8 - Product ID 0x000B
        protected string out_pipe = "\\MCHP_EP1";
        protected string in_pipe = "\\MCHP_EP1";
        protected IntPtr myOutPipe;
        protected IntPtr myInPipe;
        protected bool prvPipesOpen = false;

        [DllImport("mpusbapi.dll")]
        protected static extern IntPtr _MPUSBOpen(UInt32 instance, string pVID_PID, string pEP, UInt32 dwDir, UInt32 dwReserved);

        [DllImport("mpusbapi.dll")]
        protected static extern UInt32 _MPUSBRead(IntPtr handle, byte[] pData, UInt32 dwLen, out UInt32 pLength, UInt32 dwMilliseconds);

        [DllImport("mpusbapi.dll")]
        protected static extern UInt32 _MPUSBWrite(IntPtr handle, byte[] pData, UInt32 dwLen, out UInt32 pLength, UInt32 dwMilliseconds);

        [DllImport("mpusbapi.dll")]
        protected static extern bool _MPUSBClose(IntPtr handle);

        protected virtual void OpenPipes()
        {
            myOutPipe = _MPUSBOpen(0, vid_pid_boot, out_pipe, 0, 0);
            myInPipe = _MPUSBOpen(0, vid_pid_boot, in_pipe, 1, 0);
            prvPipesOpen = true;
        }

        public void ClosePipes()
        {
            _MPUSBClose(myOutPipe);
            _MPUSBClose(myInPipe);
            prvPipesOpen = false;
        }

        /// <summary>
        /// Sends cmd followed by data and, when replyLength is above 0, reads that many bytes into
        /// reply. Returns 1 when everything went and the reply echoes cmd, 0 otherwise.
        /// </summary>
        public UInt32 EasyCommand(byte cmd, byte replyLength, byte[] data, out byte[] reply)
        {
            UInt32 length;
            reply = new byte[replyLength];
            if (!prvPipesOpen)
                OpenPipes();

            byte[] packet = new byte[1 + data.Length];
            packet[0] = cmd;
            data.CopyTo(packet, 1);
            if (_MPUSBWrite(myOutPipe, packet, (UInt32)packet.Length, out length, 1000) != 1 || length != packet.Length)
                return 0;
            if (replyLength == 0)
                return 1;

            if (_MPUSBRead(myInPipe, reply, replyLength, out length, 1000) != 1 || length != replyLength || reply[0] != cmd)
                return 0;
            return 1;
        }
    }
}
