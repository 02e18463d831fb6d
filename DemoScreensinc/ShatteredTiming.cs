/*
 * Holds the timeline for one shattered-screen object: a linear fade-in, a span at full visibility,
 * a linear fade-out, and a separate moment from which it should explode around explosioncenter.
 * Callers pass a time point and get back an opacity from 0 to 1 or an explode flag. Nothing here
 * advances time, so the caller owns the clock.
 */
using Microsoft.Xna.Framework;

namespace DemoScreensinc
{
    public struct ShatteredTiming
    {
        public clsScreenShattered shatterobj;

        public Vector2 explosioncenter;
        public float time_fadein_startpoint;
        public float time_fadein_endpoint;
        public float time_startexplosion;
        public float time_fadeout_startpoint;
        public float time_fadeout_endpoint;

        public ShatteredTiming(clsScreenShattered nshatterobj, Vector2 nexplosioncenter, float fis, float fie, float expl, float fos, float foe)
        {
            shatterobj = nshatterobj;
            explosioncenter = nexplosioncenter;
            time_fadein_startpoint = fis;
            time_fadein_endpoint = fie;
            time_startexplosion = expl;
            time_fadeout_startpoint = fos;
            time_fadeout_endpoint = foe;
        }

        /// <summary>
        /// The opacity is piecewise linear, e.g. a fade-in from 2 to 4 at time 3 gives (3-2)/(4-2)
        /// = 0.5. If a ramp's start and end are equal, the earlier test already catches it, so that
        /// ramp is skipped and nothing divides by zero.
        /// </summary>
        public float getVisibility(float timepoint)
        {
            if (timepoint < time_fadein_startpoint) return 0;
            if (timepoint < time_fadein_endpoint) return (timepoint - time_fadein_startpoint) / (time_fadein_endpoint - time_fadein_startpoint);
            if (timepoint < time_fadeout_startpoint) return 1;
            if (timepoint < time_fadeout_endpoint) return 1 - (timepoint - time_fadeout_startpoint) / (time_fadeout_endpoint - time_fadeout_startpoint);
            return 0;
        }

        public bool mustexplode(float timepoint)
        {
            return timepoint >= time_startexplosion;
        }
    }
}
