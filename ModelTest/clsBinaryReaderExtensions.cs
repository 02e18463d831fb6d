/*
 * Provides BinaryReader helpers for big-endian integers, fixed-length character strings,
 * variable-length quantities and a byte peek that does not consume, plus hex formatting of
 * integers. Each Read method advances the stream by the bytes it consumes.
 */
using System;

namespace ModelTest
{
    public static class clsBinaryReaderExtensions
    {
        public static string chars2string(char[] chs)
        {
            string s = "";
            for (int i = 0; i < chs.Length; ++i) s += chs[i];
            return s;
        }

        /// <summary>
        /// Reads the bytes most significant first (big-endian), so 00 00 01 02 gives 1*256+2 = 258.
        /// </summary>
        public static UInt32 ReadUInt32Reverse(this System.IO.BinaryReader br)
        {
            UInt32 result = 0;
            UInt32 factor = 256;
            for (int i = 0; i < 4; ++i)
            {
                result *= factor;
                result += br.ReadByte();
            }
            return result;
        }

        public static UInt16 ReadUInt16Reverse(this System.IO.BinaryReader br)
        {
            UInt16 result = 0;
            UInt16 factor = 256;
            for (int i = 0; i < 2; ++i)
            {
                result *= factor;
                result += br.ReadByte();
            }
            return result;
        }

        public static string ReadString2(this System.IO.BinaryReader br, int size)
        {
            // ReadChars decodes with the reader's encoding, so size counts characters, which need
            // not equal bytes.
            char[] passch = br.ReadChars(size);
            return chars2string(passch);
        }

        /// <summary>
        /// Returns the next byte or -1 at end of stream, restoring the position either way, so the
        /// stream must support seeking.
        /// </summary>
        public static int PeekByteTry(this System.IO.BinaryReader br)
        {
            long oldpos = br.BaseStream.Position;
            int a = -1;
            try
            {
                a = br.ReadByte();
            }
            catch { }
            br.BaseStream.Position = oldpos;
            return a;
        }
        /// <summary>
        /// Each byte adds its low 7 bits and a set high bit means another byte follows, so 0x81
        /// 0x00 gives 1*128+0 = 128.
        /// </summary>
        public static long ReadDeltaTime(this System.IO.BinaryReader br)
        {
            byte b;
            int noofbytes = 0;
            Int64 res = 0;
            do
            {
                b = br.ReadByte();
                res *= 128;
                res += (b & 127);
                noofbytes++;
            }
            while ((b & 0x80) != 0);
            return res;
        }

        public static string ToHex(this int i)
        {
            char[] hexDig = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
            string s = "";
            int n;

            // Digits are prepended from the lowest nibble, so 255 gives "FF" and zero gives an
            // empty string.
            for (; i != 0; i /= 16)
            {
                n = i & 15;
                s = hexDig[n] + s;
            }
            return s;
        }

        public static string ToHex(this ushort i)
        {
            char[] hexDig = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
            string s = "";
            int n;

            for (; i != 0; i /= 16)
            {
                n = i & 15;
                s = hexDig[n] + s;
            }
            return s;
        }
        public static string ToHex(this uint i)
        {
            char[] hexDig = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
            string s = "";
            int n;

            for (; i != 0; i /= 16)
            {
                n = (int)i & 15;
                s = hexDig[n] + s;
            }
            return s;
        }

    }
}
