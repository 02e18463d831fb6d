/*
 * Gathers small helpers for the demo screens: render-state presets, a vector lerp and axis
 * rotations, texture rewrites that read pixels into a Color array and write them back or into a
 * new texture, a clamped lerp, a lazily built bounce table and a bouncing-ball record.
 * BallAndParticles.getPosition ties the last three together by calling clsStuiteraar.Init before
 * each lookup, so the table is filled before getValue indexes it.
 */
namespace DemoScreensinc
{
    using System;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Content;

    public static class clsExtensions
    {
        /// <summary>
        /// Sets depth testing on and alpha blending on the device; the overload below returns only
        /// the depth state for callers that set it themselves.
        /// </summary>
        public static void DepthStencilState_Normal(this GraphicsDevice gd)
        {
            var ds = new DepthStencilState();
            ds.DepthBufferEnable = true;
            gd.DepthStencilState = ds;
            gd.BlendState = BlendState.AlphaBlend;
        }


        public static DepthStencilState DepthStencilState_Normal()
        {
            var ds = new DepthStencilState();
            ds.DepthBufferEnable = true;
            return ds;
        }

        /// <summary>
        /// Turns off both the depth test and depth writes, so whatever is drawn with this state
        /// lands on top regardless of depth.
        /// </summary>
        public static DepthStencilState DepthStencilState_AlwaysDrawNoZBuffer()
        {
            var ds = new DepthStencilState();
            ds.DepthBufferEnable = false;
            ds.DepthBufferWriteEnable = false;
            return ds;
        }

        public static Vector3 Lerp(Vector3 from, Vector3 to, float amount)
        {
            // Not clamped: from (0,0,0) to (10,0,0) gives (2.5,0,0) at 0.25 and (20,0,0) at 2.
            return from + (to - from) * amount;
        }

        public static Vector3 Vector3RotateX(this Vector3 from, float rot)
        {
            // Angles are radians; rotating (0,1,0) by π/2 gives (0,0,-1).
            float tmpy = (float)(from.Y * Math.Cos(rot) + from.Z * Math.Sin(rot));
            float tmpz = (float)(-from.Y * Math.Sin(rot) + from.Z * Math.Cos(rot));
            return new Vector3(from.X, tmpy, tmpz);
        }

        public static Vector3 Vector3RotateY(this Vector3 from, float rot)
        {
            float tmpx = (float)(from.X * Math.Cos(rot) + from.Z * Math.Sin(rot));
            float tmpz = (float)(-from.X * Math.Sin(rot) + from.Z * Math.Cos(rot));
            return new Vector3(tmpx, from.Y, tmpz);
        }

        public static Vector3 Vector3RotateZ(this Vector3 from, float rot)
        {
            // Rotating (1,0,0) by π/2 gives (0,-1,0); Vector2Rotate below applies the same formula
            // in the plane.
            float tmpx = (float)(from.X * Math.Cos(rot) + from.Y * Math.Sin(rot));
            float tmpy = (float)(-from.X * Math.Sin(rot) + from.Y * Math.Cos(rot));
            return new Vector3(tmpx, tmpy, from.Z);
        }

        public static Vector2 Vector2Rotate(this Vector2 from, float rot)
        {
            float tmpx = (float)(from.X * Math.Cos(rot) + from.Y * Math.Sin(rot));
            float tmpy = (float)(-from.X * Math.Sin(rot) + from.Y * Math.Cos(rot));
            return new Vector2(tmpx, tmpy);
        }

        public static void SetStateTransparantNoZbufferwriting(this GraphicsDevice device)
        {
            // Additive blending with depth writes off but the default depth test left on, so these
            // draws are hidden by nearer geometry without hiding each other.
            device.BlendState = BlendState.Additive;
            DepthStencilState DSSNoZWrite = new DepthStencilState();
            DSSNoZWrite.DepthBufferWriteEnable = false;
            device.DepthStencilState = DSSNoZWrite;
        }

        public static void SetStateDefault(this GraphicsDevice device)
        {
            device.BlendState = BlendState.AlphaBlend;
            DepthStencilState DSSDefault = new DepthStencilState();
            DSSDefault.DepthBufferWriteEnable = true;
            device.DepthStencilState = DSSDefault;
        }

        public static Texture2D Rotate180(this Texture2D ori)
        {
            // Mode 0 mirrors both axes, which equals a half turn.
            return ori.Modify(0);
        }

        public static Texture2D FlipX(this Texture2D ori)
        {
            return ori.Modify(1);
        }

        public static Texture2D FlipY(this Texture2D ori)
        {
            return ori.Modify(2);
        }

        /// <summary>
        /// Returns a new texture of the same size and leaves the original untouched; mode 1 mirrors
        /// left to right, mode 2 top to bottom.
        /// </summary>
        public static Texture2D Modify(this Texture2D ori, int mode)
        {
            int w = ori.Width;
            int h = ori.Height;
            Color[] oridata = new Color[w * h];
            ori.GetData(oridata);
            Color[] newdata = new Color[w * h];
            int writex = 0;
            int writey = 0;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    // Rotate 180
                    if (mode == 0)
                    {
                        // For a 4-pixel-wide texture, source column 0 is written to column 3 and
                        // column 3 to column 0.
                        writex = (w - 1) - x;
                        writey = (h - 1) - y;
                    }

                    // FlipX
                    if (mode == 1)
                    {
                        writex = (w - 1) - x;
                        writey = y;
                    }

                    // FlipY
                    if (mode == 2)
                    {
                        writex = x;
                        writey = (h - 1) - y;
                    }


                    newdata[writex + (writey * w)] = oridata[x + (y * w)];



                }
            }
            // Create a new texture from the color data
            Texture2D newone = new Texture2D(ori.GraphicsDevice, w, h);
            newone.SetData(newdata);

            return newone;
        }

        /// <summary>
        /// Changes the texture in place and returns nothing; only the red channel is read.
        /// </summary>
        public static void t2dBlackAndWhite2TransparentAndWhite(this Texture2D ori)
        {
            int w = ori.Width;
            int h = ori.Height;
            Color[] oridata = new Color[w * h];
            ori.GetData(oridata);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    Color c = oridata[x + (y * w)];
                    // Red is copied into all four channels: 255 gives opaque white, 0 gives
                    // (0,0,0,0), fully transparent, and 128 gives (128,128,128,128), white at half
                    // alpha under premultiplied blending.
                    c = new Color(c.R, c.R, c.R, c.R);
                    oridata[x + (y * w)] = c;
                }
            }
            ori.SetData(oridata);
        }

        public static Texture2D ConvertHeightmapToBumpmap(this Texture2D ori, float bumpweight)
        {
            int w = ori.Width;
            int h = ori.Height;
            Color[] oridata = new Color[w * h];
            ori.GetData(oridata);
            Color[] newdata = new Color[w * h];
            for(int y = 0;y<h;y++)
            {
                for (int x = 0; x < w; x++)
                {
                    // Neighbours wrap around, so the last column compares with the first and the
                    // last row with the first, which keeps the map tileable.
                    int x2 = x + 1;
                    if (x2 == w)
                    {
                        x2 = 0;
                    }
                    int y2 = y + 1;
                    if (y2 == h)
                    {
                        y2 = 0;
                    }
                    // Forward differences of the red channel range from -255 to 255.
                    float delta_x = oridata[x2 + (y * w)].R - oridata[x + (y * w)].R;
                    float delta_y = oridata[x + (y2 * w)].R - oridata[x + (y * w)].R;

                    // A rise to the right moves x below 128 and a rise downward moves z above 128;
                    // e.g. delta_x 20 with bumpweight 1 gives 118, and with delta_y 0 the third
                    // channel becomes 128 + 126 = 254.
                    float foranglex = (128 - (delta_x * bumpweight) / 2);
                    float foranglez = (128 + (delta_y * bumpweight) / 2);
                    if (foranglex < 0)
                    {
                        foranglex = 0;
                    }
                    if (foranglex > 255)
                    {
                        foranglex = 255;
                    }
                    if (foranglez < 0)
                    {
                        foranglez = 0;
                    }
                    if (foranglez > 255)
                    {
                        foranglez = 255;
                    }

                    // x and z lie around 128, so the third channel is 128 plus what is left of a
                    // length of 127, never below 128; flat ground gives 255.
                    int forangley = 128 + (int)System.Math.Sqrt(System.Math.Max(0, 16129 - (foranglex - 128) * (foranglex - 128) - (foranglez - 128) * (foranglez - 128)));

                    // Red holds x, green holds z and blue holds the upward component; alpha is
                    // 255.
                    byte tmpr = (byte)foranglex;
                    byte tmpg = (byte)foranglez;
                    byte tmpb = (byte)forangley;
                    newdata[x + (y * w)] = new Color(tmpr, tmpg, tmpb);
                }
            }
            // Create a new texture from the color data
            Texture2D newone = new Texture2D(ori.GraphicsDevice, w, h);
            newone.SetData(newdata);
            return newone;
        }

    }

    static class RandomEx
    {
        static Random rnd = new Random();

        /// <summary>
        /// Returns a value in [0, 1) from one generator shared by every caller.
        /// </summary>
        public static float NextFloat() { return (float)rnd.NextDouble(); }
    }

    static class clsLerpBetter
    {
        public static float DoLerp(float x1,float x2,float val1,float val2,float xwanted)
        {
            // Outside [x1, x2] the nearer end value is returned; e.g. x1 2, x2 4, val1 0, val2 10
            // give 5 at 3 and 10 at 5.
            if(xwanted<x1)
            {
                return val1;
            }
            if(xwanted>x2)
            {
                return val2;
            }
            return val1 + ((xwanted - x1) * (val2 - val1)) / ((x2 - x1));
        }
    }

    static class clsStuiteraar
    {
        /// <summary>
        /// One bounce arc sampled at 1000 points, filled once by Init.
        /// </summary>
        static float[] ypositions = new float[1000];

        public static bool inited = false;

        public static void Init()
        {
            if (inited)
            {
                return;
            }
            // Stores (ctr - 500) squared; the largest value, 250000, is at ctr 0.
            for (int ctr = 0; ctr < 1000; ctr++)
            {
                ypositions[ctr] = (ctr - 500) * (ctr - 500);
            }

            float max = ypositions.Max();
            for(int ctr = 0;ctr<1000;ctr++)
            {
                float tmpx = ypositions[ctr];
                // Normalises and flips the parabola so index 0 gives 0, index 500 gives 1 and
                // index 999 gives about 0.004, a single arc from floor to top and back.
                tmpx = tmpx / max;
                tmpx = 1.0f - tmpx;
                ypositions[ctr] = tmpx;

            }

            inited = true;
        }

        public static float getValue(float x)
        {
            // Negative times stay on the floor; otherwise the arc repeats each unit, e.g. 1.25
            // becomes 0.25, index 250, value 0.75.
            if(x<0)
            {
                return 0;
            }
            x = x % 1.0f;
            return ypositions[(int)Math.Floor(x*1000)];
        }
    }

    public struct BallAndParticles
    {
        public clsDemoScreenBumpedBall ball;
        public clsDemoScreenParticles ballparticles;
        public float secStartAnim;
        public float secStuiterSpeed;
        public float zPos;
        public float hspeed;
        public float rotx;
        public float roty;
        public float rotxspeed;
        public float rotyspeed;

        public BallAndParticles(clsDemoScreenBumpedBall nball, clsDemoScreenParticles nballparticles, float nsecStartAnim, float nsecStuiterSpeed = 1.0f, float nzPos = 0.0f, float nhspeed = 4.0f)
        {
            this.ball = nball;
            this.ballparticles = nballparticles;
            this.secStartAnim = nsecStartAnim;
            this.secStuiterSpeed = nsecStuiterSpeed;
            this.zPos = nzPos;
            this.hspeed = nhspeed;
            // Starting angles are random in [0, 100) and per-Update steps are random in [0.01,
            // 0.03) and [0.012, 0.032), so balls spin out of step.
            this.rotx = RandomEx.NextFloat() * 100;
            this.roty = RandomEx.NextFloat() * 100;
            this.rotxspeed = 0.01f + RandomEx.NextFloat() * 0.02f;
            this.rotyspeed = 0.012f + RandomEx.NextFloat() * 0.02f;
        }

        /// <summary>
        /// True from secStartAnim onward; getPosition itself still returns a floor-level position
        /// before that time.
        /// </summary>
        public bool IsVisible(float timepoint)
        {
            return (timepoint >= this.secStartAnim);
        }

        /// <summary>
        /// As this is a struct, Update changes only the value it is called on, so it must be called
        /// on the stored element, not on a copy.
        /// </summary>
        public void Update()
        {
            rotx = rotx + rotxspeed;
            roty = roty + rotyspeed;
        }

        public Vector3 getPosition(float timepoint)
        {
            clsStuiteraar.Init();
            // x starts at 32 and falls by hspeed per second, y is 10 times the bounce arc; e.g.
            // start 5, time 6.5, defaults give elapsed 1.5, x 26, arc index 500, y 10.
            return new Vector3(32 - ((timepoint - this.secStartAnim) * hspeed), 10.0f * clsStuiteraar.getValue((timepoint - this.secStartAnim) * this.secStuiterSpeed), this.zPos);
        }
    }
}
