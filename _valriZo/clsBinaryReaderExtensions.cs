using System;
using System.Linq;
using System.IO;

namespace _valriZo
{
    public static class clsBinaryReaderExtensions
    {
        /// <summary>
        /// Convert an array of chars to a string
        /// </summary>
        public static String chars2string(char[] chs)
        {
            string st = string.Empty;
            for (int i = 0; i < chs.Length; i++)
            {
                st += chs[i];
            }
            return st;
        }

        /// <summary>
        /// Reads 4 bytes (UInt32).
        /// </summary>
        public static uint ReadUInt32Reverse(this BinaryReader br)
        {
            // Reads the bytes most significant first, the reverse of BinaryReader's little-endian
            // order.
            uint l = 0;
            UInt32 factor = 0x100;
            for (int i = 0; i < 4; i++)
            {
                l *= factor;
                l += br.ReadByte();
            }
            return l;
        }
        /// <summary>
        /// Reads 2 bytes (UInt16).
        /// </summary>
        public static UInt16 ReadUInt16Reverse(this BinaryReader br)
        {
            // Big-endian like ReadUInt32Reverse; for bytes 0x12 0x34 the result is 0x1234.
            UInt16 l = 0;
            UInt16 factor = 0x100;
            for (int i = 0; i < 2; i++)
            {
                l *= factor;
                l += br.ReadByte();
            }
            return l;
        }
        /// <summary>
        /// Reads a string from a Stream.
        /// </summary>
        /// <param name="size">amount to read. (Must be lower than its own size)</param>
        public static String ReadString2(this BinaryReader br, int size)
        {
            return chars2string(br.ReadChars(size));
        }
        /// <summary>
        /// Reads a byte. If an exception occurs it returns -1
        /// </summary>
        /// <returns>byte as int</returns>
        public static int PeekByteTry(this BinaryReader br)
        {
            long pos = br.BaseStream.Position;
            int res = -1;
            // Returns -1 at end of stream; the position is restored either way, so nothing is
            // consumed.
            try
            {
                res = br.ReadByte();
            } catch
            {
            }

            br.BaseStream.Position = pos;
            return res;
        }

        /// <summary>
        /// Reads a deltatime
        /// </summary>
        public static long ReadDeltaTime(this BinaryReader br)
        {
            byte srcByte;
            Int32 fieldValue = 0;
            long TIME = 0;
            bool nextByte = false;
            // Each byte adds 7 bits, high group first, and a set top bit means another byte
            // follows; for example, 0x81 0x00 gives 128.
            do
            {
                srcByte = br.ReadByte();
                TIME <<= 7;
                TIME += (srcByte & 0x7f)/*0111 1111*/;
                fieldValue++;
                nextByte = (srcByte & 128/*1000 0000*/) != 0;
            }
            while (nextByte);

            return TIME;
        }

        /// <summary>
        /// Converts an int to hexstring
        /// </summary>
        public static string ToHex(this int i)
        {
            // Returns an empty string for 0. The loop ends only when i reaches 0, so it is meant
            // for non-negative values.
            char[] lettervalue = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

            string s = "";
            while (i != 0)
            {
                s = lettervalue[i & 0xf] + s;
                i = i / 16;
            }
            return s;
        }
        /// <summary>
        /// Converts an ushort to hexstring
        /// </summary>
        public static string ToHex(this ushort i)
        {
            char[] lettervalue = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

            // Has no leading zeros and is empty for 0, so 0x0002 is shown as "2".
            string s = "";
            while (i != 0)
            {
                s = lettervalue[i & 0xf] + s;
                i = (ushort)(i / 16);
            }
            return s;
        }
        /// <summary>
        /// Converts an uint to hexstring
        /// </summary>
        public static string ToHex(this uint i)
        {
            char[] lettervalue = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

            string s = "";
            while (i != 0)
            {
                s = lettervalue[i & 0xf] + s;
                i = i / 16;
            }
            return s;
        }

    }
}
