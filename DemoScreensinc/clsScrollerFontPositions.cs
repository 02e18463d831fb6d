/*
 * Looks up an integer x,y pair for each character without regard to case, falling back to a
 * default pair for characters never added. Add stores both the upper- and lower-case forms with
 * the same position. The Get methods return the first match in insertion order, so adding a
 * character again does not replace its earlier position.
 */
using System;
using System.Collections.Generic;

namespace DemoScreensinc
{
    public class clsScrollerFontPositions
    {
        public struct FontSinglePos
        {
            public char ch;
            public int x;
            public int y;

            public FontSinglePos(char nch, int nx, int ny)
            {
                ch = nch;
                x = nx;
                y = ny;
            }

        }

        public int defaultx;
        public int defaulty;
        public List<FontSinglePos> list = new List<FontSinglePos>();

        public void Add(char ch, int x, int y)
        {
            // Only the first char of each case-converted string is kept, even if the conversion
            // yields more than one.
            string str1 = ch.ToString().ToUpper();
            string str2 = ch.ToString().ToLower();
            char ch1 = str1[0];
            char ch2 = str2[0];
            list.Add(new FontSinglePos(ch1, x, y));
            list.Add(new FontSinglePos(ch2, x, y));
        }

        public void SetDefault(int x, int y)
        {
            defaultx = x;
            defaulty = y;
        }

        /// <summary>
        /// Uses a linear search. If SetDefault was never called, an unknown character gets 0, the
        /// int field default.
        /// </summary>
        public int GetXByChar(char ch)
        {
            foreach (var s in list)
                if (s.ch == ch) return s.x;
            return defaultx;
        }

        public int GetYByChar(char ch)
        {
            foreach (var s in list)
                if (s.ch == ch) return s.y;
            return defaulty;
        }

    }
}
