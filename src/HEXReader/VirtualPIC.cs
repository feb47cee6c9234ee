/*
 * Holds one chip's memory images as separate byte arrays: program memory, EEPROM, ID locations and
 * config words. Capacities come from the chip type and size the arrays that HexInterpreter
 * allocates. ToString renders the arrays as a hex dump.
 */
using System;

namespace HEXReader
{
    public class VirtualPIC
    {
        public enum ChipType { PIC18F4550 };

        public VirtualPIC(ChipType chip)
        {
            // Every ChipType value gets the same capacities, because the single case also serves
            // as the default.
            switch (chip)
            {
                case ChipType.PIC18F4550:
                default:
                    ProgMemCapacity = 0x008000;
                    EEPROMCapacity = 0x0100;
                    ConfigWordsNumBytes = 14;
                    break;
            }
        }

        /// <summary>
        /// Chains to the first constructor for the capacities, then takes the given arrays as they
        /// are.
        /// </summary>
        public VirtualPIC(ChipType chip, byte[] progmem, byte[] eeprom, byte[] idlocations, byte[] configwords)
            : this(chip)
        {
            ProgMem = progmem;
            EEPROM = eeprom;
            IDlocs = idlocations;
            ConfigWords = configwords;
        }

        /// <summary>
        /// Formats the array in rows of 16 bytes and pads the last row with 0xFF. A row whose bytes
        /// are all 0xFF is left out. Each row is labeled with its two-byte offset, so k = 0x1230
        /// gives [1230].
        /// </summary>
        private string ChunkDisplayArray(ref byte[] array)
        {
            bool emptyChunk = true;
            string text = "";
            // Reused for every row; each row overwrites all 16 entries.
            byte[] tempbytearray = { 0, 0, 0, 0, 0, 0, 0, 0, 0x00, 0, 0, 0, 0, 0, 0, 0 };

            for (int k = 0; k < array.Length; k += 16)
            {
                emptyChunk = true;
                for (int i = 0; i < 16; i++)
                {
                    if ((k + i) < array.Length)
                    {
                        tempbytearray[i] = array[k + i];
                        if (array[k + i] != 0xFF)
                        {
                            emptyChunk = false;
                        }
                    }
                    else
                    {
                        tempbytearray[i] = 0xFF;
                    }
                }
                if (!emptyChunk)
                {
                    text += "[" + HexEncoding.ToString(new byte[] { (byte)((k / 0x100) % 0x100), (byte)(k % 0x100) }) + "]";
                    text += HexEncoding.ToString(tempbytearray, true) + "\r\n";
                }
            }
            return text;
        }

        public override string ToString()
        {
            string text = "";
            text += "Program Memory:\r\n\r\n";
            // The column header lines up with the 16 bytes of each row that ChunkDisplayArray
            // writes.
            text += "      00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F\r\n";
            text += ChunkDisplayArray(ref ProgMem);
            text += "\r\nEEPROM:\r\n\r\n";
            if (EEPROM != null)
            {
                text += ChunkDisplayArray(ref EEPROM);
            }
            text += "\r\nID Locations:\r\n\r\n";
            if (IDlocs != null)
            {
                text += HexEncoding.ToString(IDlocs, true);
            }
            text += "\r\nConfig Words:\r\n\r\n";
            if (ConfigWords != null)
            {
                text += HexEncoding.ToString(ConfigWords, true);
            }

            return text;
        }

        /// <summary>
        /// Stays null until ReadHEX or the five-argument constructor fills it.
        /// </summary>
        public byte[] ProgMem;
        public byte[] EEPROM;
        public byte[] IDlocs;
        public byte[] ConfigWords;
        public byte[] DevID;
        public int ProgMemCapacity;
        public int EEPROMCapacity;
        public int ConfigWordsNumBytes;
        public ChipType Chip;
    }
}
