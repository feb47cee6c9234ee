using System;

namespace usb_api
{
   // [NOTE]:
   //      Since all devices will automatically echo all messages received from 
   //      the host, this isn't shown in the comments next to each command.
   //      Echo'ing all received host commands back to the host will allow checking
   //      to make sure all bytes are transfered properly across USB
   //      It also allows for additional features/checking in the future.
    

    public class Bootloader_Interface : usb_interface
    {
        /// <summary>
        /// The variation of OpenPipes that is used to connect to the bootloader must be
        /// reimplimented for the bootloader. This function is directly related to usb_interface.OpenPipes()
        /// and is used to connect to the bootloader interface.
        /// </summary>
        protected override void OpenPipes()
        {
            UInt32 DependentOnWhichTransferPipe = 0;
            //The layout of myOutPipe and myInPipe and which Pipenumber groups is dependant
            //upon your firmware/descriptor configuration. If your firmware specifies a default
            //pipes/endpoints, then let the PipeNum = 0 to avoid conflicts.
            myOutPipe = usb_interface._MPUSBOpen(DependentOnWhichTransferPipe, vid_pid_boot, out_pipe, 0, 0x00);
            // The fourth argument chooses direction: 0 for the host-to-device pipe, 1 for
            // device-to-host.
            myInPipe = usb_interface._MPUSBOpen(DependentOnWhichTransferPipe, vid_pid_boot, in_pipe, 1, 0x00);
            prvPipesOpen = true;
        }
        /// <summary>
        /// Sends a bootloader-specific command to the device
        /// </summary>
        /// <param name="CMD">Bootloader-specific command (from the BootCommands enumaration)</param>
        /// <param name="length">Length of the command in bytes, including the command itself and null bytes</param>
        /// <param name="address">Address to read/write from/to if applicable. only the first three bytes are used</param>
        /// <param name="data">Data being sent to the microcontroller</param>
        /// <param name="dataout">Read buffer during read commands. this also returns extra bytes such as the command itself.</param>
        /// <returns>1 on success or USB error.</returns>
        public UInt32 EasyBootCommand(BootCommands CMD, byte length, byte[] address, byte[] data, out byte[] dataout)
        {
            int i;            
            switch (CMD)
            {
                case BootCommands.WRITE_FLASH:
                case BootCommands.WRITE_EEDATA:
                case BootCommands.WRITE_CONFIG:
                    // Wire order is count, then address low, high, upper: address[2] goes first
                    // and address[0] last. The length argument is ignored here and data.Length is
                    // sent, so data must hold at most 255 bytes.
                    byte[] dataPacket = new byte[4 + data.Length]; //need: length byte, 3 addy bytes, data[]                    
                    dataPacket[0] = (byte)data.Length;
                    dataPacket[1] = address[2];
                    dataPacket[2] = address[1];
                    dataPacket[3] = address[0];
                    for (i = 0; i < data.Length; i++)
                        dataPacket[4 + i] = data[i];

                    UInt32 status = EasyCommand((byte)CMD, 1, dataPacket, out dataout);
                    if (status != 1)
                        return status;
                    break;
                case BootCommands.READ_FLASH:
                case BootCommands.READ_EEDATA:
                case BootCommands.READ_CONFIG:
                    byte[] DataBuffer1 = new byte[4]; //need: length byte, 3 addy bytes
                    byte[] DataBuffer2;
                    DataBuffer1[0] = length;
                    DataBuffer1[1] = address[2];
                    DataBuffer1[2] = address[1];
                    DataBuffer1[3] = address[0];
                    // The reply carries 5 bytes ahead of the payload: the echoed command byte plus
                    // the four header bytes. A 16-byte read therefore asks for 21 bytes and copies
                    // from offset 5.
                    UInt32 readStatus = EasyCommand((byte)CMD, (byte)(5+length), DataBuffer1, out DataBuffer2 );
                    // dataout is allocated before the status check because an out parameter must
                    // be assigned on every path, failed reads included.
                    dataout = new byte[length];

                    if (readStatus != 1)
                        return readStatus;

                    for(i = 0; i < length; i++)
                        dataout[i] = DataBuffer2[5+i];

                    return 1;

                    
                case BootCommands.ERASE_FLASH:
                    byte[] EraseAddress = new byte[4]; //need: length byte, 3 addy bytes
                    // The count byte is fixed at 1, so each call erases one block at the given
                    // address whatever length was passed.
                    EraseAddress[0] = 1;
                    EraseAddress[1] = address[2];
                    EraseAddress[2] = address[1];
                    EraseAddress[3] = address[0];
                    UInt32 eraseStatus = EasyCommand((byte)CMD, 1, EraseAddress, out dataout);
                    if (eraseStatus != 1)
                        System.Windows.Forms.MessageBox.Show("ERROR");
                    return eraseStatus;

                case BootCommands.RESET:
                    byte[] junk = new byte[0];
                    UInt32 opstatus = EasyCommand((byte)CMD, 0, junk, out dataout);
                    // The device is told to reset, so the pipes are closed here. OpenPipes must
                    // run again before any further command.
                    ClosePipes();
                    return opstatus;


                // Commands without a case here return 0 and a null dataout.
                default:
                    dataout = null;
                    return 0;
            }
            

            // Reached only by the write cases after EasyCommand returned 1.
            return 1;
        }

        /// <summary>
        /// Returns 1 on success, a USB error as given, or 5 when the read-back differs from what
        /// was written.
        /// </summary>
        private UInt32 WriteFlashPacket(byte[] address, byte[] data)
        {
            byte[] reply;

            UInt32 status = EasyBootCommand(BootCommands.WRITE_FLASH, (byte)data.Length, address, data, out reply);
            if (status != 1)
                return status;

            //read the data back to check for write errors
            status = EasyBootCommand(BootCommands.READ_FLASH, (byte)data.Length, address, null, out reply );
            if (status != 1)
                return status;

            if (!Compare(reply, data))
                return 5;

            return 1;
        }

        private bool Compare(byte[] array1, byte[] array2)
        {
            
            // A null array or a length difference counts as a mismatch, so a short read-back fails
            // the check.
            if (array1 == null || array2 == null)
                return false;

            if (array1.Length != array2.Length)
                return false;

            for (int i = 0; i < array1.Length; i++)
            {                
                if (array1[i] != array2[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Rewrites the contents of the PIC using the contents of "vpic".
        /// All affected memory is erased first. Then program memory is written,
        /// followed by the EEPROM, the IDLocs and finally the configWords.
        /// Every written block is read back and compared.
        /// </summary>
        /// <param name="vpic">The virtual PIC that contains the data being rewritten to the PIC</param>
        /// <returns>1 on success, otherwise 2 (program memory), 3 (EEPROM), 4 (IDLocs) or 5 (configWords)</returns>
        public UInt32 Write(ref HEXReader.VirtualPIC vpic)
        {            
            byte[] address = new byte[3];
            byte[] data = new byte[16];
            byte[] reply;
            uint status;

            //Pre-erase all flash, eeprom, and ID locs
            status = Erase(vpic);
            // A failed erase is reported as a program memory failure, before anything is written.
            if (status != 1)
                return 2;

            // Program memory below 0x800 is never written. Only whole 16-byte blocks are written,
            // so a remainder shorter than 16 bytes at the end is not sent.
            for (int page = 0x800; page < vpic.ProgMem.Length - 15; page += 0x10)
            {
                address[0] = 0;
                // page 0x1230 gives address[1] = 0x12 and address[2] = 0x30. address[0] stays 0,
                // so only the low 64K is reachable.
                address[1] = (byte)((page / 0x100) % 0x100);
                address[2] = (byte)(page % 0x100);                
                for(int i = 0; i < 16; i++)
                    data[i] = vpic.ProgMem[page + i];
                status = WriteFlashPacket(address, data);

                // Any failure from WriteFlashPacket, whether a USB error or a mismatch (5), is
                // reported as 2.
                if (status != 1)
                    return 2;
            }

            //Program all EEROM data: 16 bytes at a time
            if (vpic.EEPROM != null)
            {
                for (int page = 0; page < vpic.EEPROM.Length - 15; page += 0x10)
                {
                    address[0] = 0;
                    address[1] = (byte)((page / 0x100) % 0x100);
                    address[2] = (byte)(page % 0x100);
                    for (int i = 0; i < 16; i++) data[i] = vpic.EEPROM[page + i];
                    //Write page
                    status = EasyBootCommand(BootCommands.WRITE_EEDATA, 0, address, data, out reply);
                    if (status != 1) return 3;
                    //Read back page
                    status = EasyBootCommand(BootCommands.READ_EEDATA, (byte)data.Length, address, null, out reply);
                    if (status != 1) return 3;
                    if (!Compare(reply,data)) return 3;

                }
            }

            //Program ID locations
            if (vpic.IDlocs != null)
            {
                
                
                // ID locations are always written as one 16-byte block. Bytes past the end of
                // IDlocs are padded with 0xFF to match the erased state.
                byte[] tempdata = new byte[0x10];
                // Upper address byte 0x20 selects 0x200000. The same address is erased, written
                // and read back in that order.
                address[0] = 0x20;
                address[1] = 0;
                address[2] = 0;
                for (int i = 0; i < 0x10; i++)
                {
                    if (i < vpic.IDlocs.Length)
                        tempdata[i] = vpic.IDlocs[i];
                    else
                        tempdata[i] = 0xFF;
                }

                // The statuses of these three calls are not checked. Only the read-back comparison
                // decides the result.
                EasyBootCommand(BootCommands.ERASE_FLASH, 0, address, null, out reply);
                EasyBootCommand(BootCommands.WRITE_FLASH, 0, address, tempdata, out reply);                

                EasyBootCommand(BootCommands.READ_FLASH, 0x10, address, null, out reply);

                if(!Compare(reply,tempdata))
                    return 4;


            }

            //Program config words: Must be last
            if (vpic.ConfigWords != null)
            {
                // Upper address byte 0x30 selects 0x300000, where the config words live.
                address[0] = 0x30;
                address[1] = 0;
                address[2] = 0;
                status = EasyBootCommand(BootCommands.WRITE_CONFIG, 0, address, vpic.ConfigWords, out reply);
                EasyBootCommand(BootCommands.READ_CONFIG, (byte)vpic.ConfigWords.Length, address, null, out reply);
                if (!Compare(reply,vpic.ConfigWords))
                    return 5;
            }

            return 1;
        }

        public UInt32 Read(ref HEXReader.VirtualPIC vpic)
        {
            vpic.ProgMem = new byte[vpic.ProgMemCapacity];
            // 59 payload bytes plus the 5 header bytes gives a 64-byte reply.
            int bytestoread = 59;
            byte[] EEReadbuffer = new byte[bytestoread];
            byte[] rBuffer;
            UInt32 result;
            int programMemCounter = 0;
            
            //read program memory
            while (programMemCounter < vpic.ProgMem.Length - 1 )
            {
                byte[] address = new byte[3];

                // The last chunk is shortened to what remains. With a capacity of 100, the reads
                // are 59 bytes, then 41.
                if (programMemCounter + bytestoread > vpic.ProgMemCapacity  - 1)
                {
                    bytestoread = vpic.ProgMemCapacity - programMemCounter;
                }
                address[1] = (byte)((programMemCounter / 0x100) % 0x100);
                address[2] = (byte)(programMemCounter % 0x100);
                result = EasyBootCommand(BootCommands.READ_FLASH, (byte)bytestoread, address, null, out EEReadbuffer);

                if (result != 1)
                    return result;

                for (int i = 0; i < bytestoread; i++)
                    vpic.ProgMem[programMemCounter + i] = EEReadbuffer[i];
                    
                programMemCounter += bytestoread;
            }


            //read eeprom memory


            vpic.EEPROM = new byte[vpic.EEPROMCapacity];
            bytestoread = 59;
            int EECounter = 0;

            while (EECounter < vpic.EEPROM.Length - 1)
            {
                byte[] address = new byte[3];
                if (EECounter + bytestoread > vpic.EEPROM.Length)
                {
                    bytestoread = vpic.EEPROM.Length - EECounter;
                }
                address[1] = (byte)((EECounter / 0x100) % 0x100);
                address[2] = (byte)(EECounter % 0x100);
                result = EasyBootCommand(BootCommands.READ_EEDATA, (byte)bytestoread, address, null, out EEReadbuffer);

                if (result != 1)
                    return result;

                for (int i = 0; i < bytestoread; i++)
                    vpic.EEPROM[EECounter + i] = EEReadbuffer[i];
                    
                EECounter += bytestoread;
            }

            

            //Read IDLocs
            vpic.IDlocs = new byte[8];            
            
            byte[] DataBuffer2;
            byte[] DataBuffer1 = new byte[3]; //address of the ID locations
            // READ_CONFIG at 0x200000 for 8 bytes fills IDlocs. Config words are read the same way
            // at 0x300000, 14 bytes.
            DataBuffer1[0] = 0x20;
            result = EasyBootCommand(BootCommands.READ_CONFIG, 8, DataBuffer1, null, out DataBuffer2);
            if (result != 1)
                return result;

            for (int i = 0; i < 8; i++)
                vpic.IDlocs[i] = DataBuffer2[i];


            //read configwords
            vpic.ConfigWords = new byte[vpic.ConfigWordsNumBytes];

            DataBuffer1 = new byte[3];
            DataBuffer1[0] = 0x30; //address of the Config Words
            result = EasyBootCommand(BootCommands.READ_CONFIG, (byte)vpic.ConfigWordsNumBytes, DataBuffer1, null, out DataBuffer2);
            if (result != 1)
                return result;

            for (int i = 0; i < vpic.ConfigWordsNumBytes; i++)
                vpic.ConfigWords[i] = DataBuffer2[i];

            return 1; //everything went well
        }


        public UInt32 Execute()
        {
            byte[] data = new byte[0];
            // The same empty array serves as address, data and output, because RESET sends no
            // payload.
            UInt32 status = EasyBootCommand(BootCommands.RESET, 1, data, data, out data); 
            return status;

        }

        /// <summary>
        /// Erases all erasable memory sections that would be affected by rewriting the PIC
        /// with the virtual PIC object from the HEXReader class
        /// </summary>
        /// <param name="ProgMemCapacity">Size of the ProgramMemory</param>
        /// <param name="EEPROMCapacity">Size of the EEPROM memory</param>
        /// <returns>1 on success or USB error code</returns>
        public UInt32 Erase(int ProgMemCapacity, int EEPROMCapacity)
        {
            UInt32 result;
            //Preerase all memory sections
            byte[] address = new byte[3];
            byte[] temp;
            

            //preerase all Program Memory including ConfigWords
            for (int i = 0x800; i < ProgMemCapacity; i += 0x40)
            {
                address[1] = (byte)((i / 0x100) % 0x100);
                address[2] = (byte)(i % 0x100);
                result = EasyBootCommand(BootCommands.ERASE_FLASH, 0x1, address, null, out temp);
                if (result != 1) return result;
            }


            //preerase all EEPROM data: All blocks are erased on the first write to the
            //data eeprom
            //This will have 64B erased
            byte[] blankBlock = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            // EEPROM is erased by writing 0xFF in 16-byte blocks. The step must stay equal to
            // blankBlock.Length.
            for (int i = 0; i < EEPROMCapacity; i += 0x10)
            {
                address[1] = (byte)((i / 0x100) % 0x100);
                address[2] = (byte)(i % 0x100);

                result = EasyBootCommand(BootCommands.WRITE_EEDATA, (byte)blankBlock.Length, address, blankBlock, out temp);
                if (result != 1) return result;
            }

            //preerase ID Locations: Also contains device ID and Revision information
            //so it is recommened that this section/these bytes be rewritten unless you know
            //what the device ID and rev are
            EasyBootCommand(BootCommands.ERASE_FLASH, 0x01, new byte[] { 0x20, 0x00, 0x00 }, null, out temp);

            // Returns 1 even if the ID-location erase failed, since its status is not read.
            return 1;

        }

        /// <summary>
        /// Uses only the two capacities from vpic; its contents are not touched.
        /// </summary>
        public UInt32 Erase(HEXReader.VirtualPIC vpic) { return Erase(vpic.ProgMemCapacity, vpic.EEPROMCapacity); }
        



        /////
        //ENUM + CONST DEFINTIONS
        ///
        public enum BootCommands : byte
        {
            /// <summary>
            /// Each value is the command byte sent first on the wire, via (byte)CMD.
            /// </summary>
            READ_VERSION = 0x00,
            READ_FLASH = 0x01,
            WRITE_FLASH = 0x02,
            ERASE_FLASH = 0x03,
            READ_EEDATA = 0x04,
            WRITE_EEDATA = 0x05,
            READ_CONFIG = 0x06, //Config bits 
            WRITE_CONFIG = 0x07,
            UPDATE_LED = 50,
            RESET = 0xFF //calls asm RESET
        }
        
    }
}
