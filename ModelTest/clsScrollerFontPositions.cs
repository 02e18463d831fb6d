/*
 * Stores an x,y pair for each character: Add fills the list, GetXByChar and GetYByChar scan it,
 * and any character not in the list gets the pair set by SetDefault.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ModelTest
{
    /// <summary>
    /// Maps characters to glyph cell coordinates with a linear search; the first match wins.
    /// </summary>
    class clsScrollerFontPositions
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

        /// <summary>
        /// These fields stay 0 until SetDefault is called, so an unknown character maps to 0,0
        /// before then.
        /// </summary>
        public int defaultx;
        public int defaulty;

        /// <summary>
        /// The uppercase and lowercase forms both get stored, so text lookup ignores case for
        /// letters.
        /// </summary>
        public void Add(char ch, int x, int y)
        {
            //lowercase too
            string bigs = ch.ToString().ToUpper();
            // ToUpper and ToLower use the current culture. For a character without case, both
            // entries are identical, and lookups only ever reach the first one.
            string lows = ch.ToString().ToLower();
            char bigch = bigs[0];
            char lowch = lows[0];

            list.Add(new FontSinglePos(bigch, x, y));
            list.Add(new FontSinglePos(lowch, x, y));
        }

        public void SetDefault(int x, int y)
        {
            defaultx = x;
            defaulty = y;
        }

        /// <summary>
        /// Adding a character again does not replace its position, because the earlier entry still
        /// matches first; for example, Add('a',1,0) then Add('a',5,0) keeps returning 1.
        /// </summary>
        public int GetXByChar(char ch)
        {
            foreach (FontSinglePos single in list)
            {
                if (single.ch == ch)
                {
                    return single.x;
                }
            }
            return defaultx;
        }

        public int GetYByChar(char ch)
        {
            foreach (FontSinglePos single in list)
            {
                if (single.ch == ch)
                {
                    return single.y;
                }
            }
            return defaulty;
        }

        public List<FontSinglePos> list = new List<FontSinglePos>();
    }
}
