/*
 * Provides extension helpers for graphics state, vector math and texture processing. The depth
 * helpers either assign states to a device or return them for the caller to assign. The vector
 * helpers lerp or turn a Vector3 about one axis. The texture helpers read all pixels of a texture
 * into a row-major Color array, remap or recompute them, and return a new texture on the same
 * device.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace ModelTest
{
    public static class clsExtensions
    {   //this is very wrong. can not use this when using a multi-lib system
        /// <summary>
        /// Creates a fresh depth-on state on every call and assigns it, together with alpha
        /// blending, straight to the device, replacing whatever depth and blend state was set
        /// before.
        /// </summary>
        public static void DepthStencilState_Normal(this GraphicsDevice gd)
        {
            DepthStencilState ds = new DepthStencilState();
            ds.DepthBufferEnable = true;
            gd.DepthStencilState = ds;
            gd.BlendState = BlendState.AlphaBlend;
        }

        /// <summary>
        /// Returns the same depth-on state without touching any device, leaving the caller to
        /// assign it.
        /// </summary>
        public static DepthStencilState DepthStencilState_Normal()
        {
            return new DepthStencilState()
            {
                DepthBufferEnable = true
            };
        }

        /// <summary>
        /// With depth testing and depth writes both off, geometry drawn under this state covers
        /// whatever is already on screen and leaves the depth buffer unchanged for later draws.
        /// </summary>
        public static DepthStencilState DepthStencilState_AlwaysDrawNoZBuffer()
        {
            return new DepthStencilState()
            {
                DepthBufferEnable = false,
                DepthBufferWriteEnable = false
            };
        }


        /// <summary>
        /// Interpolates between two values using a linear function by a given amount.
        /// </summary>
        public static Vector3 Lerp(this Vector3 from, Vector3 to, float amount)
        {
            // amount is not clamped: 0 gives from, 1 gives to, and values outside 0..1
            // extrapolate; e.g. from (0,0,0) to (4,8,0) at 0.25 yields (1,2,0).
            return from + (to - from) * amount;
        }
                  
        //rotate vector 3 to one axis with cmath
        public static Vector3 Vector3RotateX(this Vector3 from, float rot)
        {
            // Works in double and casts back to float; X is kept while Y and Z turn in the YZ
            // plane, e.g. (0,1,0) by π/2 becomes (0,0,-1).
            double dy = from.Y;
            double dz = from.Z;
            float uy = (float)(dy * Math.Cos(rot) + dz * Math.Sin(rot));
            float uz = (float)(-dy * Math.Sin(rot) + dz * Math.Cos(rot));
            return new Vector3(from.X, uy, uz);

        }

        public static Vector3 Vector3RotateY(this Vector3 from, float rot)
        {
            // Same rotation in the XZ plane with Y kept; by π/2, (1,0,0) becomes (0,0,-1) and
            // (0,0,-1) becomes (-1,0,0).
            double dx = from.X;
            double dz = from.Z;
            float ux = (float)(dx * Math.Cos(rot) + dz * Math.Sin(rot));
            float uz = (float)(-dx * Math.Sin(rot) + dz * Math.Cos(rot));
            return new Vector3(ux, from.Y, uz);
        }

        public static Vector3 Vector3RotateZ(this Vector3 from, float rot)
        {
            // Rotation in the XY plane with Z kept; by π/2, (1,0,0) becomes (0,-1,0).
            double dx = from.X;
            double dy = from.Y;
            float ux = (float)(dx * Math.Cos(rot) + dy * Math.Sin(rot));
            float uy = (float)(-dx * Math.Sin(rot) + dy * Math.Cos(rot));
            return new Vector3(ux, uy, from.Z);

        }

        /// <summary>
        /// These three wrappers only choose a mode for Modify; each returns a new texture and
        /// leaves ori's pixels as they were.
        /// </summary>
        public static Texture2D Rotate180(this Texture2D ori)
        {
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

        public static Texture2D Modify(this Texture2D ori, int mode)
        {
            //0 = rot 180
            //1 = flipx
            //2 = flipy
            int w, h, cx, cy;
            w = ori.Width;
            h = ori.Height;
            // Pixel (x,y) sits at index x + y*w in both arrays.
            Color[] lstColors = new Color[w * h];
            ori.GetData(lstColors);

            Color[] nlstColors = new Color[w * h];
            cx = 0;
            cy = 0;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    // Each source pixel is written to its mirrored target index; e.g. with w=4 and
                    // h=2, pixel (0,0) goes to (3,1) in mode 0, to (3,0) in mode 1 and to (0,1) in
                    // mode 2.
                    if (mode == 0)
                    {
                        cx = w - 1 - x;
                        cy = h - 1 - y;
                    }
                    if (mode == 1)
                    {
                        cx = w - 1 - x;
                        cy = y;
                    }
                    if (mode == 2)
                    {
                        cx = x;
                        cy = h - 1 - y;
                    }

                    nlstColors[cx + cy * w] = lstColors[x + y * w];

                }
            }

            // The result has the same size as the source, is created on the source's device and
            // uses the default texture format.
            Texture2D res = new Texture2D(ori.GraphicsDevice, w, h);
            res.SetData(nlstColors);
            return res;
        }

        public static Texture2D ConvertHeightmapToBumpmap(this Texture2D ori, float bumpweight)
        {
            int w, h;
            w = ori.Width;
            h = ori.Height;
            Color[] lstColors = new Color[w * h];
            ori.GetData(lstColors);

            Color[] nlstColors = new Color[w * h];

            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    //amount of color left
                    int i = x + 1;
                    // The right neighbour wraps to column 0 at the last column, and the lower one
                    // wraps to row 0, so the heightmap is treated as tiling and edge pixels
                    // compare against the opposite side.
                    if (i == w)
                    {
                        i = 0;
                    }
                    //amonut of color up
                    int j = y + 1;
                    if (j == h)
                    {
                        j = 0;
                    }

                    //slope data for x
                    float vx = lstColors[((i)) + y * w].R - lstColors[x + y * w].R;
                    //y
                    float vy = lstColors[x + ((j)) * w].R - lstColors[x + y * w].R;

                    // Slopes are scaled by bumpweight/2 and centred on 128, with the x slope
                    // negated into red and the y slope kept in green, then clamped to byte range;
                    // e.g. vx=20, vy=0 and bumpweight 2 give rvz=108 and rvy=128, and blue becomes
                    // 128+(int)sqrt(16129-400)=253.
                    float rvz = 128 - (vx * bumpweight) / 2;
                    float rvy = 128 + (vy * bumpweight) / 2;

                    if (rvz < 0) { rvz = 0; }
                    if (rvz > 255) { rvz = 255; }

                    if (rvy < 0) { rvy = 0; }
                    if (rvy > 255) { rvy = 255; }

                    //z = 128 + sqrt(127^2 - (x-128)^2 - (y-128)^2), at least 128; flat gives 255
                    int rvw = 128 + (int)Math.Sqrt(Math.Max(0, 16129 - (rvz - 128) * (rvz - 128) - (rvy - 128) * (rvy - 128)));

                    byte ur, ug, ub;

                    // The casts truncate the already clamped floats.
                    ur = (byte)rvz;
                    ug = (byte)rvy;
                    ub = (byte)rvw;
                    nlstColors[x + y * w] = new Color(ur, ug, ub);

                }
            }

            Texture2D res = new Texture2D(ori.GraphicsDevice, w, h);
            res.SetData(nlstColors);
            return res;
        }

    }
    
}
