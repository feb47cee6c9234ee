using System;
using System.IO;
using HEXReader;

namespace EvnoNo
{
    /// <summary>
    /// Lector de ficheros .hex del microbot (INHX8M: la direccion de byte / 2 es la direccion de
    /// palabra). Carga los datos sobre los buffers principales de Program.
    /// </summary>
    public class Hex
    {
        //10 correcto, 0 sin segmento de fin de fichero, 1 falta ':', 2 overflow de la memoria de
        //programa, 3 overflow de la EEPROM, 4 checksum incorrecto, 44 segmento de formato extendido
        public int lectorHex(string fichero)
        {
            int descartados;
            foreach (string linea in File.ReadLines(fichero))
            {
                if (!linea.StartsWith(":")) return 1;
                byte[] segmento = HexEncoding.GetBytes(linea.Substring(1), out descartados);
                byte suma = 0;
                foreach (byte b in segmento) suma += b;
                if (segmento.Length < 5 || segmento.Length != segmento[0] + 5 || suma != 0) return 4;

                int tipo = segmento[3];
                if (tipo == 0x01) return 10;
                if (tipo >= 0x02 && tipo <= 0x05) return 44;
                if (tipo != 0x00) continue;

                int direccion = (segmento[1] << 8) | segmento[2];
                for (int i = 0; i < segmento[0]; i++)
                {
                    int resultado = guardarByte(direccion + i, segmento[4 + i]);
                    if (resultado != 0) return resultado;
                }
            }
            return 0;
        }

        //Guarda un byte en la palabra que le corresponde: 0, 2 o 3 como lectorHex
        private int guardarByte(int direccionByte, byte valor)
        {
            int palabra = direccionByte / 2;
            bool alto = (direccionByte % 2) == 1;
            if (palabra < Program.WORDS_PROGRAM)
                Program.programa[palabra] = juntar(Program.programa[palabra], valor, alto);
            else if (palabra == 0x2007)
                Program.palabra[0] = juntar(Program.palabra[0], valor, alto);
            else if (palabra >= 0x2100 && palabra < 0x2100 + Program.BYTES_EEPROM)
            {
                if (!alto) Program.datos[palabra - 0x2100] = valor;
            }
            else if (palabra >= 0x2200)
                return 3;
            else if (palabra > 0x2006)
                return 2;
            //0x2000 - 0x2006: palabras ID, no se graban
            return 0;
        }

        private ushort juntar(ushort palabra, byte valor, bool alto)
        {
            if (alto) return (ushort)((palabra & 0x00FF) | (valor << 8));
            return (ushort)((palabra & 0xFF00) | valor);
        }
    }
}
