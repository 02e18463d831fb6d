/*
 * Counts frames per whole second of game time. Process must run once per frame, and getValue
 * returns the count from the last completed second.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Qualetix
{
    public class clsFPSmeter
    {


        long lastsec = 0;
        long fpscounter = 0;
        long lastfps = 0;


        public void Process(GameTime gameTime)
        {
            long sec = (long)gameTime.TotalGameTime.TotalSeconds;
            // Same second
            if (sec == lastsec)
            {
                fpscounter++;
                return;
            }
            // When the second changes, the finished second's count is published and this call
            // counts as the first frame of the new second.
            lastfps = fpscounter;
            fpscounter = 1;
            lastsec = sec;
        }
        public long getValue()
        {
            return lastfps;
        }

    }
}
