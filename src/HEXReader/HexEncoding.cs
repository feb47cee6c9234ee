using System;
using System.Text;

namespace HEXReader
{
    /// <summary>
    /// Conversions between hexadecimal text and byte arrays.
    /// </summary>
    public class HexEncoding
    {
        //Turns pairs of hex digits into bytes. Characters that are not hex digits are skipped and
        //counted in discarded, as is a last digit without a pair.
        public static byte[] GetBytes(string hex, out int discarded)
        {
            discarded = 0;
            StringBuilder digits = new StringBuilder();
            foreach (char c in hex)
            {
                if (Uri.IsHexDigit(c))
                    digits.Append(c);
                else
                    discarded++;
            }
            if (digits.Length % 2 != 0)
            {
                discarded++;
                digits.Length--;
            }
            byte[] bytes = new byte[digits.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(digits.ToString(2 * i, 2), 16);
            return bytes;
        }

        //Two upper-case hex digits a byte, no separator.
        public static string ToString(byte[] bytes)
        {
            return ToString(bytes, false);
        }

        //The same, with a space between bytes when spaced is true.
        public static string ToString(byte[] bytes, bool spaced)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                if (spaced && i > 0)
                    text.Append(' ');
                text.Append(bytes[i].ToString("X2"));
            }
            return text.ToString();
        }
    }
}
