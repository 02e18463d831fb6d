/*
 * Animates ten points that wander on Lissajous-style paths. Each call to CalcWhole rebuilds a flat
 * triangle list of small squares at the points and axis-aligned bars linking each point to the
 * next, closing into a loop. Each point is a PX2 holding two phases and two speeds. CalcWhole
 * advances them, regenerates lstVertices from scratch through DrawPoint, Draw2Lines and DrawRect,
 * and copies the result to vertices. After 600 frames the whole picture starts turning; Reset
 * restores the rotation and frame count without touching the points.
 */
using Qualetix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;



namespace DemoScreensinc
{
    class clsDemoScreenMondriaan
    {

        #region - struct PX2
        //##########################################################
        #region - PX2
        //##########################################################
        public struct PX2
        {
            /// <summary>
            /// Scales sine and cosine so each coordinate stays within ±1.3 before rotation.
            /// </summary>
            private const float XYMULTIPLIER = 1.3f;

            public PX2(float a, float b, float c, float d)
            {
                this.arg1 = a;
                this.arg2 = b;
                this.speed1 = c;
                this.speed2 = d;
            }
            public float arg1, arg2;
            public float speed1, speed2;

            /// <summary>
            /// The phases grow without bound; sine and cosine keep the point in range regardless.
            /// </summary>
            public void NextStep()
            {
                arg1 += speed1;
                arg2 += speed2;
            }

            /// <summary>
            /// X follows arg1 and Y follows arg2 independently, so differing speeds trace a
            /// Lissajous-style path. For example, arg1 = π/2 and arg2 = 0 give (1.3, 1.3) before
            /// rotation.
            /// </summary>
            public Vector2 GetPoint(float rotation)
            {
                float x=(float)Math.Sin(arg1) * XYMULTIPLIER;
                float y=(float)Math.Cos(arg2) * XYMULTIPLIER;
                Vector2 vec = new Vector2(x, y);
                vec=vec.Vector2Rotate(rotation);
                return vec; 
            } 
            
        }
        #endregion

        #endregion

        /// <summary>
        /// SPEED caps each phase step and is also the per-frame rotation increment. POINTSIZE is
        /// the square's side, in the same units as the ±1.3 range.
        /// </summary>
        const float SPEED = 0.01f;
        const float POINTSIZE = 0.02f;

        private float rotation;
        private int framespassed;

        public VertexPositionColor[] vertices;
        public List<VertexPositionColor> lstVertices=new List<VertexPositionColor>() ; 
         
        public VertexDeclaration vertexdeclaration = VertexPositionColor.VertexDeclaration;

        List<PX2> lstPunten = new List<PX2>();

        Color POINTCOL = new Color(192, 192, 192, 255);
        Color LINECOL = new Color(128, 128, 128, 255);

        public clsDemoScreenMondriaan()
        {
            Random r = new Random();

            // Start phases are drawn from [0, 100) and speeds from [0, SPEED), using a new Random
            // for each instance.
            for (int i = 0; i < 10; i++)
            {
                float r1 = (float)(r.NextDouble() * 100);
                float r2 = (float)(r.NextDouble() * 100);
                float s1 = (float)r.NextDouble() * SPEED;
                float s2 = (float)r.NextDouble() * SPEED;
                lstPunten.Add(new PX2(r1, r2,s1,s2));
            }
        }

        public void Reset()
        {
            this.rotation = 0;
            this.framespassed = 0;
        }

        
        /// <summary>
        /// Emits two triangles, (lb, lt, rt) and (lb, rt, rb), for a rectangle at depth z, with
        /// each corner turned about Z by rotation.
        /// </summary>
        private void DrawRect(float x, float y, float w, float h, float z, Color c)
        { 
            Vector3 lb = new Vector3(x, y, z);
            Vector3 rb = new Vector3(x + w, y, z);
            Vector3 lt = new Vector3(x, y + h, z);
            Vector3 rt = new Vector3(x + w, y + h, z);
            lb = lb.Vector3RotateZ(rotation);
            rb = rb.Vector3RotateZ(rotation);
            lt = lt.Vector3RotateZ(rotation);
            rt = rt.Vector3RotateZ(rotation);
            lstVertices.Add(new VertexPositionColor(lb, c));
            lstVertices.Add(new VertexPositionColor(lt, c));
            lstVertices.Add(new VertexPositionColor(rt, c));
            lstVertices.Add(new VertexPositionColor(lb, c));
            lstVertices.Add(new VertexPositionColor(rt, c));
            lstVertices.Add(new VertexPositionColor(rb, c));

        }

        public void DrawPoint(PX2 p)
        {
            Vector2 v=p.GetPoint(-rotation);
            // Squares use z = -4.0 and lines -4.001, so the two layers never share a depth.
            DrawRect(v.X, v.Y, POINTSIZE, POINTSIZE, -4.0f, POINTCOL);
        }

        public void Draw2Lines(PX2 p1, PX2 p2)
        {
            Vector2 v1 = p1.GetPoint(-rotation);
            Vector2 v2 = p2.GetPoint(-rotation);
            {
                // The horizontal bar sits at v1's height and runs from the smaller X to the
                // larger, widened by POINTSIZE so it covers both squares. For example, X values of
                // 0.5 and 0.2 give x = 0.2 and w = 0.52 - 0.2 = 0.32.
                float x = Math.Min(v1.X, v2.X);
                float y = v1.Y;
                float w = Math.Max(v1.X + POINTSIZE, v2.X +POINTSIZE) - x; 
                float h = POINTSIZE;
                
                DrawRect(x, y, w, h, -4.001f, LINECOL);
            }
            {
                // The vertical bar sits at v2's X and spans both Y values. With the horizontal bar
                // it forms an L-shaped elbow meeting near (v2.X, v1.Y).
                float x = v2.X;
                float y = Math.Min(v1.Y, v2.Y);
                float w = POINTSIZE;
                float h = Math.Max(v1.Y + POINTSIZE, v2.Y + POINTSIZE) - y;

                DrawRect(x, y, w, h, -4.001f, LINECOL);
            }
        }

        public void CalcWhole()
        {
            // PX2 is a struct, so each element is copied, stepped and written back; stepping a
            // foreach variable would leave the list unchanged.
            for (int i = 0; i < lstPunten.Count; i++)
            {
                PX2 p = lstPunten[i];
                p.NextStep();
                lstPunten[i] = p;
            }

            // A fresh list each call means vertices hold only this frame's geometry: 10 squares
            // plus 20 bars make 30 rectangles, or 180 vertices.
            lstVertices = new List<VertexPositionColor>();

            foreach (PX2 p in lstPunten)
            {
                DrawPoint(p);
            }

            for (int i = 0, num = lstPunten.Count; i < num; i++)
            {
                // i % num equals i here; (i + 1) % num wraps the last point back to the first,
                // closing the loop.
                PX2 p1 = lstPunten[i % num];
                PX2 p2 = lstPunten[(i + 1) % num];
                Draw2Lines(p1, p2);
            }
            vertices=lstVertices.ToArray();

            framespassed++;
            // Rotation stays 0 for the first 600 calls, then grows by SPEED on each call.
            if (framespassed > 600)
            {
                rotation += SPEED;
            }
        }
          
    }
}
