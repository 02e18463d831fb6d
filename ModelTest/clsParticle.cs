/*
 * Builds a textured unit quad once: four corners at ±1 on X and Y with z = 0, uploaded into vertex
 * and index buffers in the constructor. Render then draws it through the assigned effect at a
 * given position. Callers must set eff and texture before Render; the effect needs xWorld, xPos
 * and xTexture parameters and a technique named Technique1.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Qualetix;
using _valriZo;

namespace ModelTest
{
    class clsParticle
    {
        /// <summary>
        /// Lists used only to stage vertices and indices before they are copied to the arrays and
        /// buffers.
        /// </summary>
        private List<VertexPositionTexture> lstVertices = new List<VertexPositionTexture>();
        private List<int> lstIndices = new List<int>();

        public VertexBuffer myVertexBuffer;
        public IndexBuffer myIndexBuffer;
        public VertexPositionTexture[] vertices;
        public int[] indices;
        public Effect eff;
        public Texture2D texture;


        public bool usebuffers;
        public void Render(GraphicsDevice device, Vector3 pos)
        {
            eff.Parameters["xWorld"].SetValue(Matrix.Identity);
            eff.Parameters["xPos"].SetValue(pos);
            eff.Parameters["xTexture"].SetValue(texture);
            

            eff.CurrentTechnique = eff.Techniques["Technique1"];

            foreach (EffectPass pass in eff.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.Indices = myIndexBuffer;
                device.SetVertexBuffer(myVertexBuffer);
                // Both buffers are bound inside each pass. With 4 vertices and 6 indices this
                // draws 6 / 3 = 2 triangles.
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertices.Length, 0, indices.Length / 3);
            }
        }

        public clsParticle(GraphicsDevice device)
        {
            float image_width = 256.0f;
            float image_height = 256.0f;
            float u1 = (0.5f / image_width);  //correct the texture mapping but make sure that no textures from adjacent sprites in the texture atlas will also show in the sprite.
            // Half-texel inset for a 256 px texture: u1 = 0.5 / 256 ≈ 0.00195 and u2 = 255.5 / 256
            // ≈ 0.99805, so the edges sample the centres of the outer texels.
            float u2 = (255.5f / image_width);
            float v1 = (0.5f / image_height);
            float v2 = (255.5f / image_height);

            //Setup the vertices
            VertexPositionTexture vertLeftBottom = new VertexPositionTexture(new Vector3(-1f, -1f, 0f), new Vector2(u1, v2));
            VertexPositionTexture vertRightBottom = new VertexPositionTexture(new Vector3(1f, -1f, 0f), new Vector2(u2, v2));
            VertexPositionTexture vertLeftTop = new VertexPositionTexture(new Vector3(-1f, 1f, 0f), new Vector2(u1, v1));
            VertexPositionTexture vertRightTop = new VertexPositionTexture(new Vector3(1f, 1f, 0f), new Vector2(u2, v1));

            lstVertices.Add(vertLeftBottom);
            lstVertices.Add(vertRightBottom);
            lstVertices.Add(vertLeftTop);
            lstVertices.Add(vertRightTop);

            //Setup the indices
            lstIndices.Add(0);
            lstIndices.Add(1);
            lstIndices.Add(2);
            lstIndices.Add(1);
            lstIndices.Add(3);
            lstIndices.Add(2);

                    
            vertices = lstVertices.ToArray();
            indices = lstIndices.ToArray();


           myVertexBuffer = new VertexBuffer(device, VertexPositionTexture.VertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
            myVertexBuffer.SetData<VertexPositionTexture>(vertices);

            // XNA allows 32-bit indices only in the HiDef profile, which Game1 selects.
            myIndexBuffer = new IndexBuffer(device, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.WriteOnly);
            myIndexBuffer.SetData<int>(indices);

        }
    }
}
