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
    /// <summary>
    /// Builds an indexed triangle mesh from a grid of points spanning start to start+posdx+posdy,
    /// rotated and then twisted about Y.
    /// </summary>
    class clsDemoScreenCubeTwister
    {
        public List<VertexPositionNormalTextureTangent> lstVertices = new List<VertexPositionNormalTextureTangent>();
        public List<int> lstIndices = new List<int>();

        public VertexPositionNormalTextureTangent[] vertices;
        public int[] indices;

        public VertexDeclaration vertexdeclaration = VertexPositionNormalTextureTangent.VertexDeclaration;

        public clsDemoScreenCubeTwister(Vector3 start, Vector3 posdx, Vector3 posdy, Matrix rotation, float twist=1.0f)
        {
            // A grid of 20 by 20 samples; the outer ring only serves as neighbours for the
            // normals, leaving 18 by 18 vertices.
            int xstart = 80;
            int boom = 100 - xstart;
            int rechte = boom - 3;
            int flenter = boom - 2;
            int rechte2 = boom - 3;

            Vector3[,] v3box = new Vector3[boom, boom];
            for (int jj = 0; jj < boom; jj++)
            {
                for (int ii = 0; ii < boom; ii++)
                {
                    // The offset of -1 keeps the inner samples 1..18 at parameters 0..17/17, so
                    // the visible sheet covers the full start-to-end span.
                    float fii = (float)(ii - 1) / (float)rechte;
                    float fjj = (float)(jj - 1) / (float)rechte;
                    Vector3 pos = start + posdx * fii + posdy * fjj;

                    pos = Vector3.Transform(pos, rotation);

                    //twist pos.Y 1 time, by rotating pos.x and pos.z
                    pos = pos.Vector3RotateY(pos.Y * twist );

                    v3box[ii, jj] = pos;
                }
            }
            //heightmap
            for (int yy = 0; yy < flenter; yy++)
            {
                for (int xx = 0; xx < flenter; xx++)
                {
                    float xx2 = ((float)xx) / rechte;
                    float yy2 = ((float)yy) / rechte;
                    // Central differences with the neighbours on both sides give the tangent and
                    // bitangent; their cross product is the normal.
                    Vector3 v = v3box[xx + 1, yy + 1];
                    Vector3 v2 = v3box[xx + 2, yy + 1] - v3box[xx, yy + 1];
                    Vector3 v3 = v3box[xx + 1, yy + 2] - v3box[xx + 1, yy];
                    v2.Normalize();
                    v3.Normalize();
                    Vector3 v4 = Vector3.Cross(v2, v3);
                    lstVertices.Add(new VertexPositionNormalTextureTangent(v, v4, new Vector2(xx2, yy2), v2));

                }
            }
                //indexmap
                for (int yy = 0; yy < rechte2; yy++)
                {

                    for (int xx = 0; xx < rechte2; xx++)
                    {
                        // Two triangles per cell over a 17 by 17 cell range of the 18-wide vertex
                        // grid; row stride is flenter.
                        lstIndices.Add(xx + yy * flenter);
                        lstIndices.Add(xx + yy * flenter + 1);
                        lstIndices.Add(xx + yy * flenter + flenter);
                        lstIndices.Add(xx + yy * flenter + 1);
                        lstIndices.Add(xx + yy * flenter + 1 + flenter);
                        lstIndices.Add(xx + yy * flenter + flenter);
                    }
                }
            
            vertices = lstVertices.ToArray();
            indices = lstIndices.ToArray();
        }
    }
}
