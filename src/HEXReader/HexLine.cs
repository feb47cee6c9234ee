using System;
using System.Text;
using System.Windows.Forms;

namespace HEXReader
{
    /// <summary>
    /// One Intel HEX record: length, 16-bit address, type, data and checksum.
    /// </summary>
    class HexLine
    {
        public byte Length;
        public byte[] Address = new byte[2];
        public byte Type;
        public byte Checksum;
        public byte[] Data;
        private int Discarded;
        private byte[] ByteLine = new byte[0];

        //This constructor reads a 16-byte line from a given array (be it the progmem array or eeprom array) and puts it in a hex format and check the checksum.
        public HexLine(ref byte[] MemArray, int StartIndex, int DataLen)
        {
            Length = (byte)DataLen;
            Type = 0x00;
            Data = new byte[DataLen];
            // Big-endian offset, e.g. 0x1230 gives 0x12, 0x30. Indexes above 0xFFFF wrap.
            Address[0] = (byte)((StartIndex / 0x100) % 0x100);
            Address[1] = (byte)(StartIndex % 0x100);
            Checksum = (byte)(DataLen + Address[0] + Address[1]);
            for (int k = 0; k < DataLen; k++)
            {
                Data[k] = MemArray[k + StartIndex];
                Checksum = (byte)(Checksum + Data[k]);
            }
            // Two's complement of the byte sum, e.g. sum 0x06 gives 0xFA. A sum of 0x00 gives
            // 0x100, which the cast turns into 0x00.
            Checksum = (byte)(0x100 - Checksum);
        }

        //This constructor converts a string line from a HEX8 file into a Hex Line and checks the checksum.
        public HexLine(string line)
        {
            // Skips the leading ':'. Bytes are length, address high, address low, type, data, then
            // checksum.
            ByteLine = HexEncoding.GetBytes(line.Substring(1, (line.Length - 1)), out Discarded);
            Length = ByteLine[0];
            Address[0] = ByteLine[1];
            Address[1] = ByteLine[2];
            Type = ByteLine[3];
            Data = new byte[Length];
            for (int k = 0; k < Length; k++)
            {
                Data[k] = ByteLine[4 + k];
            }
            // The checksum is the last decoded byte, not the byte at 4 + Length.
            Checksum = ByteLine[(ByteLine.Length - 1)];
        }
        
        //This function converts the HexLineInformation into a string to write onto the HEX8 file.
        public override string ToString()
        {
            //Convert into a String the array of bytes doing the appropriate calculations.
            string strLine = ":" + HexEncoding.ToString(new byte[] { (byte)(Data.Length) }) + HexEncoding.ToString(Address) + "00" + HexEncoding.ToString(Data) + HexEncoding.ToString(new byte[] { Checksum });
            // The type is always written as 00 and the length comes from Data.Length, so only data
            // records come out.
            return strLine;
        }

        //This function returns true if the 2's complement of the addition of all the bytes (Length, Address, Type and Data) 
        //match the checksum.
        public bool IsValid()
        {
            int sum = Length + Address[0] + Address[1] + Type;
            for (int k = 0; k < Length; k++)
            {
                sum += Data[k];
            }
            // A sum that is a multiple of 0x100 gives 0x100 here, and the byte cast makes it 0x00.
            sum = 0x100 - (sum % 0x100);
            if ((byte)sum != Checksum)
            {
                MessageBox.Show("Line: " + HexEncoding.ToString(Address) + " Checksum read: " + HexEncoding.ToString(new byte[] { Checksum }) + " Checksum calculated: " + HexEncoding.ToString(new byte[] { (byte)sum }));
            }
            return ((byte)sum == Checksum);
        }

        //Function to determine whether a HEX line is an empty chunk.
        public bool IsEmpty()
        {
            // A record with no data counts as empty.
            for (int k = 0; k < Data.Length; k++)
            {
                if (Data[k] != 0xFF)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
