/*
 * Turns a list of particle positions and normals into one GPU vertex buffer and one index buffer
 * inside the constructor. It first fills plain arrays in a single pass over the list, then uploads
 * them. The stored counts are what a caller needs to issue the draw call.
 */
using Qualetix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;

namespace DemoScreensinc
{
    /// <summary>
    /// Builds four vertices per particle, all at the particle's own position and differing only in
    /// UV, so a shader must expand them into quads.
    /// </summary>
    public class clsDemoScreenParticles
    {
        public VertexBuffer myVertexBuffer;
        public IndexBuffer myIndexBuffer;

        /// <summary>
        /// Four vertices and six indices per particle, so 10 particles give 40 and 60; both counts
        /// are set even when the buffers stay null.
        /// </summary>
        public int vertexcount;
        public int indexcount;


        public clsDemoScreenParticles(GraphicsDevice device, List<v3PositionNormal> lstParticles)
        {
            int iNumParticles = lstParticles.Count;
            VertexPositionNormalTexture[] lstV = new VertexPositionNormalTexture[iNumParticles * 4];
            // Two triangles per particle: corners 0,2,1 and 1,2,3.
            int[] lstI = new int[iNumParticles * 6];
            // iPos is the first vertex of the current particle and steps by 4; iiPos is the next
            // free index slot and steps by 6 per particle. For example, the third particle (iPos
            // 8) writes 8, 10, 9, 9, 10, 11 into slots 12 to 17.
            int iPos = 0;
            int iiPos = 0;
            foreach (v3PositionNormal v3pos in lstParticles)
            {
                VertexPositionNormalTexture v1 = new VertexPositionNormalTexture(v3pos.position, v3pos.normal, new Vector2(0, 0));
                VertexPositionNormalTexture v2 = new VertexPositionNormalTexture(v3pos.position, v3pos.normal, new Vector2(1, 0));
                VertexPositionNormalTexture v3 = new VertexPositionNormalTexture(v3pos.position, v3pos.normal, new Vector2(0, 1));
                VertexPositionNormalTexture v4 = new VertexPositionNormalTexture(v3pos.position, v3pos.normal, new Vector2(1, 1));
                lstV[iPos] = v1;
                lstV[iPos + 1] = v2;
                lstV[iPos + 2] = v3;
                lstV[iPos + 3] = v4;
                lstI[iiPos] = iPos;
                iiPos++;
                lstI[iiPos] = iPos + 2;
                iiPos++;
                lstI[iiPos] = iPos + 1;
                iiPos++;
                lstI[iiPos] = iPos + 1;
                iiPos++;
                lstI[iiPos] = iPos + 2;
                iiPos++;
                lstI[iiPos] = iPos + 3;
                iiPos++;
                iPos += 4;
            }
             
            // An empty list leaves both buffers null, because zero-sized buffers cannot be
            // created; callers must check the counts before drawing.
            if (lstI.Length > 0 && lstV.Length > 0)
            {
                myVertexBuffer = new VertexBuffer(device, VertexPositionNormalTexture.VertexDeclaration, lstV.Length, BufferUsage.WriteOnly);
                myVertexBuffer.SetData(lstV);
                // Thirty-two-bit indices let vertex numbers pass 65535, which happens beyond 16383
                // particles.
                myIndexBuffer = new IndexBuffer(device, IndexElementSize.ThirtyTwoBits, lstI.Length, BufferUsage.WriteOnly);
                myIndexBuffer.SetData(lstI);
            }

            vertexcount = lstV.Length;
            indexcount = lstI.Length;
        }
    }
}
