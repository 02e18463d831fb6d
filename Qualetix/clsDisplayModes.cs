/*
 * Collects the distinct screen resolutions from a DisplayModeCollection into a list. The
 * constructor puts a (-1,-1) entry first, so the list is never empty. screenWH is a struct, so
 * IndexOf matches entries by Width and Height and duplicates are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
namespace Qualetix
{
    public struct screenWH
    {
        public int Width;
        public int Height;

        public screenWH(int w, int h)
        {
            this.Width = w;
            this.Height = h;
        }

        /// <summary>
        /// Reduces the size to its smallest whole-number ratio by dividing out the first common
        /// divisor and recursing. Example: 1920x1080 becomes 960x540, then 480x270, then 240x135; 3
        /// then gives 80x45 and 5 gives 16x9, which has no common divisor. For (-1,-1) mm is -1, so
        /// the loop does not run and the value is returned as is.
        /// </summary>
        public screenWH makeSmallAsPossible()
        {
            int mm = Math.Max(this.Width, this.Height);

            for (int n = 2; n <= mm; n++)
            {
                int xa = (this.Width / n) * n;
                int ya = (this.Height / n) * n;
                if ((xa == this.Width) && (ya == this.Height))
                {
                    screenWH se = new screenWH(this.Width / n, this.Height / n);
                    return se.makeSmallAsPossible();
                }
            }
            return this;
        }

    }


    public class clsDisplayModes
    {

        public List<screenWH> screenmodes = new List<screenWH>();

        public clsDisplayModes()
        {
            // The (-1,-1) entry stays first in the list and is what GetLastDisplayMode returns
            // when no modes were added.
            screenmodes.Add(new screenWH(-1, -1));
        }

        public void Addit(DisplayModeCollection dmc)
        {
            foreach (DisplayMode dm in dmc)
            {
                this.Addit(dm.Width, dm.Height);
            }
        }

        private void Addit(int w, int h)
        {
            screenWH iswh = new screenWH(w, h);
            // Add it, if not already in the list
            if (this.screenmodes.IndexOf(iswh) < 0)
            {
                this.screenmodes.Add(iswh);
            }
        }

        /// <summary>
        /// Returns the entry added most recently, in insertion order; it is not the largest mode.
        /// </summary>
        public screenWH GetLastDisplayMode()
        {
            screenWH lswh = new screenWH(-1, -1);
            foreach (screenWH iswh in screenmodes)
            {
                lswh = iswh;
            }
            return lswh;

        }
        public bool HasDisplayMode(int w, int h)
        {
            foreach (screenWH iswh in screenmodes)
            {
                if ((iswh.Width == w) && (iswh.Height == h))
                {
                    return true;
                }
            }
            return false;
        }

        public string getstring()
        {
            string d = "";
            foreach (screenWH iwh in screenmodes)
            {

                // Writes each entry on its own line, including the leading -1 -1.
                d += iwh.Width + " " + iwh.Height + "\n";
            }
            return d;
        }
       
    }
}
