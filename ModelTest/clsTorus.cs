/*
 * Builds a closed ring mesh by sweeping the segment from p1 to p2 around the Y axis in a number of
 * equal angle steps. Each step yields a quad between the segment at the current angle and at the
 * next. Tess splits that quad into a 4 by 4 vertex grid and appends vertices and triangle indices
 * to shared lists, while vertexnr tracks where the next patch's vertices begin. After all steps,
 * the lists become the arrays and GPU buffers that Render draws with the assigned effect and
 * texture, and TORUSPART picks the texture rectangle each step uses.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace ModelTest
{
    public struct TORUSPART
    {
        public bool visible;
        public string name;
        public float x;
        public float y;
        public float width;
        public float height;

        /// <summary>
        /// The default part covers the whole texture, 0..1 in both u and v.
        /// </summary>
        public static TORUSPART Default()
        {
            return new TORUSPART(true, "", 0, 0, 1, 1);
        }

        public TORUSPART(bool newvisible, string newname, float newx, float newy, float newwidth, float newheight)
        {
            visible = newvisible;
            name = newname;
            x = newx;
            y = newy;
            width = newwidth;
            height = newheight;
        }
    }

    class clsTorus
    {
        public VertexBuffer myVertexBuffer;
        public IndexBuffer myIndexBuffer;
        public VertexPositionNormalTexture[] vertices;
        public int[] indices;
        int vertexnr = 0;
        public Effect eff;
        public Texture2D texture;

        public void Render(GraphicsDevice device, Matrix world)
        {

            // Only world and texture are set here; view, projection and any other parameters keep
            // whatever values were last set on eff.
            eff.Parameters["xWorld"].SetValue(world);
            eff.Parameters["xTexture"].SetValue(texture);

            eff.CurrentTechnique = eff.Techniques["Technique1"];

            foreach (EffectPass pass in eff.CurrentTechnique.Passes)
            {
                pass.Apply();


                device.Indices = myIndexBuffer;
                device.SetVertexBuffer(myVertexBuffer);
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertices.Length, 0, indices.Length / 3);
            }
        }

        List<VertexPositionNormalTexture> lstVertices = new List<VertexPositionNormalTexture>();
        List<int> lstIndices = new List<int>();

        void Tess(Vector3 o1, Vector3 o2, Vector3 o3, Vector3 o4, int subdiv, Vector3 normal, byte texturerotation, TORUSPART part)
        {

            // ro is the last grid index, so j/ro and i/ro run from 0 to 1; with subdiv 4, ro is 3
            // and the steps are 0, 1/3, 2/3 and 1.
            float ro = subdiv - 1;

            for (int i = 0; i < subdiv; i++)
            {

                for (int j = 0; j < subdiv; j++)
                {

                    float xt = j;
                    float yt = i;

                    // This is bilinear: lp1 moves along the o1–o2 edge, lp2 along the o3–o4 edge,
                    // and p between them, with j walking along the edges and i across them.
                    Vector3 lp1 = clsExtensions.Lerp(o1, o2, xt / ro); //lerp(float) o1 - o2
                    Vector3 lp2 = clsExtensions.Lerp(o3, o4, xt / ro); //lerp(float) o3 - o4
                    Vector3 p = clsExtensions.Lerp(lp1, lp2, yt / ro); //lerp(float) lp1 - lp2

                    // uv is placed inside the part's rectangle; j=ro reaches part.x+part.width.
                    Vector2 uv = new Vector2(part.x + part.width * (j / ro), part.y + part.height * (i / ro));

                    // Mode 1 turns (u,v) into (v,1-u) and mode 2 into (1-v,u), a quarter turn each
                    // way, and any other value keeps uv; e.g. (0.25,0) becomes (0,0.75) in mode 1.
                    if (texturerotation == 1)
                    {
                        uv = new Vector2(uv.Y, 1.0f - uv.X);
                    }
                    if (texturerotation == 2)
                    {
                        uv = new Vector2(1.0f - uv.Y, uv.X);
                    }

                    VertexPositionNormalTexture single = new VertexPositionNormalTexture(p, normal, uv);
                    lstVertices.Add(single);
                }


            }

            for (int i = 0; i < subdiv - 1; i++)
            {

                for (int j = 0; j < subdiv - 1; j++)
                {
                    // Vertices were added row by row, so grid point (i,j) sits at vertexnr + j +
                    // i*subdiv and v is the point one row further. With subdiv 4 and vertexnr 0,
                    // cell (0,0) gives triangles (0,1,4) and (1,5,4).
                    int p = vertexnr + j + i * subdiv;
                    int v = vertexnr + j   + (i + 1) * subdiv;

                    lstIndices.Add(p);
                    lstIndices.Add(p + 1);
                    lstIndices.Add(v);

                    lstIndices.Add(p + 1);
                    lstIndices.Add(v + 1);
                    lstIndices.Add(v);
                    
                }

            }

            // Advancing the base lets the next patch index its own vertices; with subdiv 4, each
            // call adds 16 vertices and 18 triangles.
            vertexnr += subdiv * subdiv;
        }

        /// <param name="edges">Amount of edges (poly around)</param>
        public clsTorus(GraphicsDevice device, Vector3 p1, Vector3 p2, long edges, List<TORUSPART> lstParts, byte texturerotation)
        {
            
            Vector3 normal = new Vector3(1, 0, 0);
            
            vertexnr = 0;

            for (int edgecount = 0; edgecount < edges; edgecount++)
            {

                // Angles are in radians; with edges 8, slice 1 spans π/4 to π/2, and the last
                // slice ends at 2π, closing the ring onto the first.
                float pxrot = MathHelper.TwoPi * edgecount / edges;
                float nxrot = MathHelper.TwoPi * (edgecount+1.0f) / edges;

                Vector3 i1 = Vector3RotateY(p1, pxrot);
                Vector3 i2 = Vector3RotateY(p2, pxrot);

                Vector3 o1 = Vector3RotateY(p1, nxrot);
                Vector3 o2 = Vector3RotateY(p2, nxrot);

                // When lstParts is given it is indexed by slice number, so it must hold at least
                // edges entries; otherwise every slice uses the whole texture.
                TORUSPART part = TORUSPART.Default();
                //texture parts
                if (lstParts != null)
                {
                    part = lstParts[edgecount];
                }

                // The face normal comes from the slice's profile edge and its sweep edge. It is
                // not normalized, so its length grows with slice size, and all vertices of the
                // slice share it, giving flat shading per slice.
                normal = Vector3.Cross(i2-i1, o1-i1);

                
                // The first Tess edge is i1–i2 and the second o1–o2, so j runs along the profile
                // and i runs around the ring.
                Tess(i1, i2, o1, o2, 4, normal, texturerotation, part);
                
            }
            

            vertices = lstVertices.ToArray();
            indices = lstIndices.ToArray();

            myVertexBuffer = new VertexBuffer(device, VertexPositionNormalTexture.VertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
            myVertexBuffer.SetData<VertexPositionNormalTexture>(vertices);
            myIndexBuffer = new IndexBuffer(device, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.WriteOnly);
            myIndexBuffer.SetData<int>(indices);

        }

        /// <summary>
        /// Uses the same formula as the Vector3RotateY extension in clsExtensions.
        /// </summary>
        Vector3 Vector3RotateY(Vector3 from, float rot)
        {
            double dx = from.X;
            double dz = from.Z;
            float ux = (float)(dx * Math.Cos(rot) + dz * Math.Sin(rot));
            float uz = (float)(-dx * Math.Sin(rot) + dz * Math.Cos(rot));
            return new Vector3(ux, from.Y, uz);
        }

    }
}
