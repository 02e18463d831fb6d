/*
 * Fits content of a given size inside a target area without changing its shape, leaving bars
 * around it. calc scales the content to the target width and to the target height, keeps the
 * smaller result, and centers it. It stores the whole area, the fitted rectangle and a scale
 * factor in public fields. drawborders reads those fields, so calc must run first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Qualetix
{
    public struct WH
    {
        public float W;
        public float H;
        public WH(float newW, float newH)
        {
            W = newW;
            H = newH;
        }
        public override string ToString()
        {
            return W.ToString() + " " + H.ToString();
        }

        /// <summary>
        /// Compares widths first and uses heights only on a tie. Both sizes come from one source
        /// size, so the smaller width also means the smaller height.
        /// </summary>
        public WH getSmallest(WH other)
        {
            if (this.W < other.W) return this;
            if (this.W > other.W) return other;
            if (this.H < other.H) return this;
            if (this.H > other.H) return other;
            return this;
        }

        /// <summary>
        /// Multiplies both sides by the same factor, so the width-to-height ratio is kept and only
        /// the width is forced to the new value.
        /// </summary>
        public WH resizeW(float neww)
        {
            float wt = neww / this.W;
            return new WH(this.W * wt, this.H * wt);
        }
        public WH resizeH(float newh)
        {
            float wt = newh / this.H;
            return new WH(this.W * wt, this.H * wt);
        }

    }

    public class clsAspect
    {

        public Rectangle recWholeBackground;
        public Rectangle recAspectedBackground;

        public float scaleValue;

        public WH calc(WH max, WH upl)
        {
            // Example with max 1920x1200 and upl 1280x720: r1 is 1920x1080 and r2 is about
            // 2133x1200. r1 is the smaller, so it fits; addx is 0, addy is 60 and scaleValue is
            // 0.9.
            WH r1 = upl.resizeW(max.W);
            WH r2 = upl.resizeH(max.H);

            WH r = r1.getSmallest(r2);

            int w = (int)Math.Round(r.W);
            int h = (int)Math.Round(r.H);

            // Integer division centers the content; an odd leftover pixel goes to the right or
            // bottom bar.
            int addx = ((int)max.W - w) / 2;

            int addy = ((int)max.H - h) / 2;

            // Size of full backgroudn
            this.recWholeBackground = new Rectangle(0, 0, (int)(max.W), (int)(max.H));
            // Size of aspect-fixed content
            this.recAspectedBackground = new Rectangle(addx, addy, w, h);
            // Scale of whole X Y // all screens
            this.scaleValue = r.H / max.H;


            return r;
        }

        /// <summary>
        /// Draws four bars from the rectangles calc stored. The left and right bars span the full
        /// height and the top and bottom bars the full width, so a bar that does not exist gets
        /// zero width or height.
        /// </summary>
        public void drawborders(SpriteBatch spriteBatch, Texture2D t2dPureWhite, Color colBorder)
        {
            // Left
            spriteBatch.Draw(t2dPureWhite, new Rectangle(0, 0, this.recAspectedBackground.Left, this.recWholeBackground.Bottom), colBorder);
            // right
            spriteBatch.Draw(t2dPureWhite, new Rectangle(this.recAspectedBackground.Right, 0, this.recWholeBackground.Right - this.recAspectedBackground.Right, this.recWholeBackground.Bottom), colBorder);

            // Top
            spriteBatch.Draw(t2dPureWhite, new Rectangle(0, 0, this.recWholeBackground.Right, this.recAspectedBackground.Top), colBorder);
            // Bottom
            spriteBatch.Draw(t2dPureWhite, new Rectangle(0, this.recAspectedBackground.Bottom, this.recWholeBackground.Right, this.recWholeBackground.Bottom - this.recAspectedBackground.Bottom), colBorder);

        }

    }
}
