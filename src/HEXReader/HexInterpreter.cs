/*
 * Reads an Intel HEX style file into a VirtualPIC's memory arrays and writes those arrays back out
 * in the same format, using HexLine to parse and build each record. ReadHEX picks the destination
 * array for each data record from the upper address set by the last extended-address record, then
 * trims program memory. WriteHEX emits one section per non-null array, and ChunkWriteArray splits
 * each array into 16-byte records.
 */
using System;
using System.IO;

namespace HEXReader
{
    public class HexInterpreter
    {
        /// <summary>
        /// Upper address byte from the last extended-address record. It picks the target array for
        /// later data records and keeps its value from one ReadHEX call to the next.
        /// </summary>
        private byte AddressMSB;
        private int IntAddress;
        private string FileName;
        private StreamReader hexread;
        private StreamWriter hexwrite;
        //I use this boolean to store whether the read is valid or not, because no exceptions are raised but if the file had wrong checksums we
        //need to know.
        public bool IsValid = true;

        public HexInterpreter(string filename)
        {
            FileName = filename;
        }

        //This function reads the content of the HEX8 format and fills a PIC object
        //It gets the program memory in byte array of size an AlignedToChunk (16 int) multiple.
        public uint ReadHEX(VirtualPIC pic)
        {
            hexread = new StreamReader(FileName);
            // The reader is closed even when a malformed line or a record past an array end throws.
            try
            {
                //Get HEXLines until End Of File Hex Line is read.
                pic.ProgMem = new byte[pic.ProgMemCapacity];
                // Absent addresses stay 0xFF, the same value ChunkWriteArray treats as empty and
                // skips when writing.
                for (int k = 0; k < pic.ProgMemCapacity; k++)
                {
                    pic.ProgMem[k] = 0xFF;
                }
                IsValid = true;
                HexLine readhexline = new HexLine(hexread.ReadLine());
                if (!readhexline.IsValid())
                {
                    IsValid = false;
                }
                // The loop ends at an end-of-file record (type 0x01) or when the stream runs out.
                while ((readhexline.Type != 0x01) && (!hexread.EndOfStream))
                {
                    switch (readhexline.Type)
                    {
                        //Data Record
                        case 0x00:
                            // Two-byte big-endian offset: Address {0x12, 0x34} gives 0x1234, or
                            // 4660.
                            IntAddress = 0x100 * readhexline.Address[0] + readhexline.Address[1];
                            //Program Memory
                            if (AddressMSB == 0x00)
                            {
                                for (int k = 0; k < readhexline.Length; k++)
                                {
                                    pic.ProgMem[k + IntAddress] = readhexline.Data[k];
                                }
                            }
                            //EEPROM
                            else if (AddressMSB == 0xF0)
                            {
                                if (pic.EEPROM == null)
                                {
                                    pic.EEPROM = new byte[pic.EEPROMCapacity];
                                    for (int k = 0; k < pic.EEPROMCapacity; k++)
                                    {
                                        pic.EEPROM[k] = 0xFF;
                                    }
                                }
                                for (int k = 0; k < readhexline.Length; k++)
                                {
                                    // EEPROM, ID and config records use only the low address byte
                                    // as their offset.
                                    pic.EEPROM[k + readhexline.Address[1]] = readhexline.Data[k];
                                }
                            }
                            else if (AddressMSB == 0x20)
                            {
                                if (pic.IDlocs == null)
                                {
                                    pic.IDlocs = new byte[8];
                                }
                                for (int k = 0; k < readhexline.Length; k++)
                                {
                                    pic.IDlocs[k + readhexline.Address[1]] = readhexline.Data[k];
                                }
                            }
                            else if (AddressMSB == 0x30)
                            {
                            
                                if (pic.ConfigWords == null)
                                {
                                    pic.ConfigWords = new byte[pic.ConfigWordsNumBytes];
                             
                                }
                                for (int k = 0; k < readhexline.Length; k++)
                                {
                                   pic.ConfigWords[k + readhexline.Address[1]] = readhexline.Data[k];
                                }
                            }
                            break;
                        //Extended Linear Address Record
                        case 0x04:
                            // The second data byte of the record becomes the section selector for
                            // the data records that follow.
                            AddressMSB = readhexline.Data[1];
                            break;
                        default:
                            break;
                    }
                    readhexline = new HexLine(hexread.ReadLine());
                    if (!readhexline.IsValid())
                    {
                        IsValid = false;
                    }
                }
                //chop off whatever portion of ProgMem on the end is empty
                int end = pic.ProgMemCapacity - 1;
                // Scans down to the last byte that is not 0xFF and stops at index 0 at the latest.
                for (; end > 0; end--)
                {
                    if (pic.ProgMem[end] != 0xFF)
                    {
                        break;
                    }
                }
                //Align length to the chunks, add 16 to compensate for leastsignificantprogmem=0.
                int align_to = end - (end % 16) + 16;
                byte[] temppic = new byte[align_to];
                for (int k = 0; k < align_to; k++)
                {
                    temppic[k] = pic.ProgMem[k];
                }
                pic.ProgMem = temppic;
            }
            finally
            {
                hexread.Close();
            }
            // Returns 1 whenever no exception is thrown; check IsValid for checksum failures.
            return 1;
        }

        /// <summary>
        /// Sections are written in a fixed order: program memory, then EEPROM, ID locations and
        /// config words. A fixed extended-address record precedes each section, and an end-of-file
        /// record closes the file.
        /// </summary>
        public void WriteHEX(VirtualPIC pic)
        {
            hexwrite = new StreamWriter(FileName);
            //Extended Address
            hexwrite.WriteLine(":020000040000FA");
            ChunkWriteArray(ref pic.ProgMem, ref hexwrite);
            if (pic.EEPROM != null)
            {
                hexwrite.WriteLine(":0200000400F00A");
                ChunkWriteArray(ref pic.EEPROM, ref hexwrite);
            }
            if (pic.IDlocs != null)
            {
                hexwrite.WriteLine(":020000040020DA");
                ChunkWriteArray(ref pic.IDlocs, ref hexwrite);
            }
            if (pic.ConfigWords != null)
            {
                hexwrite.WriteLine(":020000040030CA");
                ChunkWriteArray(ref pic.ConfigWords, ref hexwrite);
            }
            hexwrite.WriteLine(":00000001FF");
            hexwrite.Close();
        }

        /// <summary>
        /// Splits the array into 16-byte records with a shorter final one: 40 bytes give 16, 16 and
        /// 8, and 14 config bytes give one record of 14. Record addresses are offsets from the
        /// array start.
        /// </summary>
        private void ChunkWriteArray(ref byte[] array, ref StreamWriter outfile)
        {
            int k = 0;
            int chunklength = 16;
            HexLine temphexline;
            while (k < array.Length)
            {
                if ((array.Length - k) < chunklength)
                {
                    chunklength = array.Length - k;
                }
                temphexline = new HexLine(ref array, k, chunklength);
                // Records whose bytes are all 0xFF are left out, so reading them back leaves those
                // bytes at their 0xFF fill.
                if (!temphexline.IsEmpty())
                {
                    outfile.WriteLine(temphexline.ToString());
                }
                k += chunklength;
            }
        }
    }
}
