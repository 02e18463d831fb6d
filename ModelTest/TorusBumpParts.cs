/*
 * Plain value types for a ring built in angular steps: TORUSBUMPPART is the input for each step
 * (visibility, name, texture rectangle), and TORUSBUMPRESULTPART holds a built step's corners,
 * normal and tangents. Structs are copied on assignment, so MatchTexture must be called on a
 * stored variable, not on the copy a list indexer returns.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace ModelTest
{
    /// <summary>
    /// Holds one quad with its normal and two tangents for the bump-mapped ring.
    /// </summary>
    public struct TORUSBUMPRESULTPART
    {
        public string name;
        /// <summary>
        /// As the ring builder fills it, p1-p2 is the swept segment at the step's start angle and
        /// p3-p4 is the same segment at its end angle.
        /// </summary>
        public Vector3 p1;
        public Vector3 p2;
        public Vector3 p3;
        public Vector3 p4;

        public Vector3 normal;
        /// <summary>
        /// tangent1 is p2 - p1 and tangent2 is p4 - p3, both unnormalised.
        /// </summary>
        public Vector3 tangent1;
        public Vector3 tangent2;

        public TORUSBUMPRESULTPART(string newname, 
            Vector3 newp1, Vector3 newp2, Vector3 newp3, Vector3 newp4,
            Vector3 newnormal, Vector3 newtangent1, Vector3 newtangent2)
        {
            name = newname;
            p1 = newp1;
            p2 = newp2;
            p3 = newp3;
            p4 = newp4;

            normal = newnormal;
            tangent1 = newtangent1;
            tangent2 = newtangent2;
        }
    }

    public struct TORUSBUMPPART
    {
        public bool visible;
        public string name;
        public float x;
        public float y;
        public float width;
        public float height;

        public static TORUSBUMPPART Default()
        {
            return new TORUSBUMPPART(true, "", 0, 0, 1, 1);
        }

        public TORUSBUMPPART(bool newvisible, string newname, float newx, float newy, float newwidth, float newheight)
        {
            visible = newvisible;
            name = newname;
            x = newx;
            y = newy;
            width = newwidth;
            height = newheight;
        }

        /// <summary>
        /// Shifts the origin by half a texel, for example 1/512 on a 256-wide texture, so sampling
        /// lands on texel centres.
        /// </summary>
        public void MatchTexture(Texture2D tex)
        {
            // Float sizes make 1 / cx a float division; with ints, 1 / 256 would be 0 and nothing
            // would shift.
            float cx = tex.Width;
            float cy = tex.Height;

            x += 1 / cx * 0.5f;
            y += 1 / cy * 0.5f;
        }
    }
}
