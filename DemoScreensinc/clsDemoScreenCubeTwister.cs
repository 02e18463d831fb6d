/*
 * Generates a twisted surface patch as an indexed triangle list. A grid of sample points is
 * spanned by two edge vectors from a start corner, rotated, and then twisted about Y by an angle
 * proportional to each point's height. Interior samples become vertices whose tangent and normal
 * come from differences with their neighbours, and an index list stitches them into cells. The
 * constructor does all the work; callers read vertices, indices and vertexdeclaration afterwards.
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
    class clsDemoScreenCubeTwister
    {
        public List<VertexPositionNormalTextureTangent> lstVertices = new List<VertexPositionNormalTextureTangent>();
        public List<int> lstIndices = new List<int>();

        public VertexPositionNormalTextureTangent[] vertices;
        public int[] indices;

        public VertexDeclaration vertexdeclaration = VertexPositionNormalTextureTangent.VertexDeclaration;

        public clsDemoScreenCubeTwister(Vector3 start, Vector3 posdx, Vector3 posdy, Matrix rotation, float twist=1.0f)
        {
            // With xstart 80 there are samples = 20 points per side, cells = 17 and vertexrow =
            // 18. Only the inner 18 by 18 points become vertices; the outer ring exists so every
            // vertex has a neighbour on each side.
            int xstart = 80;
            int samples = 100 - xstart;
            int cells = samples - 3;
            int vertexrow = samples - 2;

            Vector3[,] v3box = new Vector3[samples, samples];
            for (int jj = 0; jj < samples; jj++)
            {
                for (int ii = 0; ii < samples; ii++)
                {
                    // Index 1 maps to 0 and index 18 to 17/17 = 1, so the vertices span exactly
                    // start to start + posdx + posdy. The ring samples sit just outside: ii = 0
                    // gives -1/17 and ii = 19 gives 18/17.
                    float fii = (float)(ii - 1) / cells;
                    float fjj = (float)(jj - 1) / cells;
                    Vector3 pos = start + posdx * fii + posdy * fjj;

                    // Rotation comes before the twist, so the twist angle uses the rotated height.
                    // For example, Y = 2 with twist 1 gives an angle of 2.
                    pos = Vector3.Transform(pos, rotation);

                    //twist pos.Y 1 time, by rotating pos.x and pos.z
                    pos = pos.Vector3RotateY(pos.Y * twist );

                    v3box[ii, jj] = pos;
                }
            }
            //heightmap
            for (int yy = 0; yy < vertexrow; yy++)
            {
                for (int xx = 0; xx < vertexrow; xx++)
                {
                    // Texture coordinates run from 0 at xx = 0 to 17/17 = 1 at xx = 17.
                    float xx2 = ((float)xx) / cells;
                    float yy2 = ((float)yy) / cells;
                    Vector3 v = v3box[xx + 1, yy + 1];
                    // These are central differences: v2 spans the left and right neighbours and v3
                    // the neighbours below and above, giving two directions across the surface.
                    Vector3 v2 = v3box[xx + 2, yy + 1] - v3box[xx, yy + 1];
                    Vector3 v3 = v3box[xx + 1, yy + 2] - v3box[xx + 1, yy];
                    v2.Normalize();
                    v3.Normalize();
                    // The normal is the cross of the two unit tangents, so its length is the sine
                    // of the angle between them. v2 is also stored as the vertex tangent.
                    Vector3 v4 = Vector3.Cross(v2, v3);
                    lstVertices.Add(new VertexPositionNormalTextureTangent(v, v4, new Vector2(xx2, yy2), v2));

                }
            }
                //indexmap
                for (int yy = 0; yy < cells; yy++)
                {

                    for (int xx = 0; xx < cells; xx++)
                    {
                        // Two triangles per cell over a 17 by 17 cell range of the 18-wide vertex
                        // grid; row stride is vertexrow.
                        lstIndices.Add(xx + yy * vertexrow);
                        lstIndices.Add(xx + yy * vertexrow + 1);
                        lstIndices.Add(xx + yy * vertexrow + vertexrow);
                        lstIndices.Add(xx + yy * vertexrow + 1);
                        lstIndices.Add(xx + yy * vertexrow + 1 + vertexrow);
                        lstIndices.Add(xx + yy * vertexrow + vertexrow);
                    }
                }
            
            // ToArray copies, so later changes to the lists do not reach vertices or indices.
            vertices = lstVertices.ToArray();
            indices = lstIndices.ToArray();
        }
    }
}
