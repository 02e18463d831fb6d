/*
 * Builds a ring-shaped mesh by rotating the segment p1–p2 around the Y axis in edges steps, one
 * flat quad per step. Each visible quad is subdivided into a 4×4 vertex grid with position,
 * tangent and texture coordinates taken from its part's rectangle. Every step, visible or not,
 * also records its corners in lstResultParts. The lists then become arrays and, if requested, GPU
 * buffers. Render needs eff and the three textures assigned first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Qualetix;

namespace ModelTest
{
    class clsTorusBump
    {
        public VertexBuffer myVertexBuffer;
        public IndexBuffer myIndexBuffer;
        public VertexPositionNormalTextureTangent[] vertices;
        public int[] indices;
        /// <summary>
        /// Index of the first vertex of the next patch. Tess adds it to the grid-local indices so
        /// that all patches share one vertex list.
        /// </summary>
        private int vertexnr;
        public Effect eff;
        public Texture2D texture;
        public Texture2D texturebump;
        public Texture2D textureadd;
        public bool usebuffers;

        private List<VertexPositionNormalTextureTangent> lstVertices = new List<VertexPositionNormalTextureTangent>();
        private List<int> lstIndices = new List<int>();
        /// <summary>
        /// Holds one entry per edge, hidden ones included, so edge i corresponds to
        /// lstResultParts[i].
        /// </summary>
        public List<TORUSBUMPRESULTPART> lstResultParts = new List<TORUSBUMPRESULTPART>();

        /// <summary>
        /// Linear search that returns the first part with a matching name, or the type's default
        /// value when there is none.
        /// </summary>
        public TORUSBUMPRESULTPART GetResultPartByName(string searchname)
        {
            foreach (TORUSBUMPRESULTPART part in lstResultParts)
                if (part.name == searchname) return part;
            return default(TORUSBUMPRESULTPART);
        }

        public clsTorusBump(GraphicsDevice device, Vector3 p1, Vector3 p2, long edges, List<TORUSBUMPPART> lstParts, bool usebuffers)
        {
            Vector3 normal = new Vector3(1, 0, 0);
            vertexnr = 0;
            for (int i = 0; i < edges; ++i)
            {
                // With edges = 8, step 0 spans 0 to π/4 and step 7 ends at 2π, which closes the
                // ring onto step 0's start.
                float phi1 = MathHelper.TwoPi * i / edges;
                float phi2 = MathHelper.TwoPi * (i + 1f) / edges;
                Vector3 p1a = p1.Vector3RotateY(phi1);
                Vector3 p2a = p2.Vector3RotateY(phi1);
                Vector3 p1b = p1.Vector3RotateY(phi2);
                Vector3 p2b = p2.Vector3RotateY(phi2);
                Vector3 tangenta = p2a - p1a;
                Vector3 tangentb = p2b - p1b;

                TORUSBUMPPART part = TORUSBUMPPART.Default();
                // A supplied list is indexed by step, so it needs at least edges entries.
                if (lstParts != null) part = lstParts[i];

                // One flat normal per quad, from the segment direction crossed with the step
                // toward the next rotation. Swapping the operands would flip it.
                normal = Vector3.Cross(p2a - p1a, p1b - p1a);

                // Hidden parts add no vertices or indices, but they still get a result entry
                // below.
                if (part.visible)
                    Tess(
                        p1a, p2a,
                        p1b, p2b,
                        4, normal, tangenta, tangenta, tangentb, tangentb, part);

                lstResultParts.Add(new TORUSBUMPRESULTPART(part.name, p1a, p2a, p1b, p2b, normal, tangenta, tangentb));
            }

            // Without a device the vertex and index lists are filled, but vertices, indices and
            // buffers are left unassigned.
            if (device == null)
            {
                this.usebuffers = false;
                return;
            }

            this.usebuffers = usebuffers;
            vertices = lstVertices.ToArray();
            indices = lstIndices.ToArray();

            if (usebuffers)
            {
                // The indices are ints, hence the 32-bit index buffer.
                myVertexBuffer = new VertexBuffer(device, VertexPositionNormalTextureTangent.VertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
                myVertexBuffer.SetData(vertices);
                myIndexBuffer = new IndexBuffer(device, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.WriteOnly);
                myIndexBuffer.SetData(indices);
            }

        }

        /// <summary>
        /// The effect must expose xWorld, xTexture, xTexture2, xTexture3 and Technique1.
        /// </summary>
        public void Render(GraphicsDevice device, Matrix world)
        {
            eff.Parameters["xWorld"].SetValue(world);

            eff.Parameters["xTexture"].SetValue(texture);
            eff.Parameters["xTexture2"].SetValue(texturebump);
            eff.Parameters["xTexture3"].SetValue(textureadd);

            eff.CurrentTechnique = eff.Techniques["Technique1"];
            

            foreach (EffectPass pass in eff.CurrentTechnique.Passes)
            {
                pass.Apply();
                
                if (usebuffers)
                {
                    device.Indices = myIndexBuffer;
                    device.SetVertexBuffer(myVertexBuffer);
                    // Every three indices make one triangle.
                    device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertices.Length, 0, indices.Length / 3);
                }
                else
                    device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, vertices.Length, indices, 0, indices.Length / 3, VertexPositionNormalTextureTangent.VertexDeclaration);
            }
        }

        private void Tess(Vector3 pos1, Vector3 pos2, Vector3 pos3, Vector3 pos4, int subdiv,
            Vector3 normal, Vector3 tangent1, Vector3 tangent2, Vector3 tangent3, Vector3 tangent4, TORUSBUMPPART part)
        {
            // For subdiv 4 the interpolation factors are 0, 1/3, 2/3 and 1, so the grid's outer
            // vertices land exactly on the quad corners.
            float subdivm1 = subdiv - 1;
            for (int i = 0; i < subdiv; ++i)
                for (int j = 0; j < subdiv; ++j)
                {
                    float x = j;
                    float y = i;

                    // Bilinear blend: x runs along the segment at both rotations (pos1→pos2,
                    // pos3→pos4), and y runs between those two rows.
                    Vector3 a = pos1.Lerp(pos2, x / subdivm1);
                    Vector3 b = pos3.Lerp(pos4, x / subdivm1);
                    Vector3 c = a.Lerp(b, y / subdivm1);
                    // Maps the grid onto the part's texture rectangle. j = 3 gives u = part.x +
                    // part.width.
                    Vector2 texcoord = new Vector2(part.x + part.width * (j / subdivm1), part.y + part.height * (i / subdivm1));

                    Vector3 a2 = tangent1.Lerp(tangent2, x / subdivm1);
                    Vector3 b2 = tangent3.Lerp(tangent4, x / subdivm1);
                    Vector3 c2 = a2.Lerp(b2, y / subdivm1);

                    VertexPositionNormalTextureTangent vt = new VertexPositionNormalTextureTangent(c, normal, texcoord, c2);
                    lstVertices.Add(vt);
                }

            // Vertex (i, j) sits at vertexnr + j + i·subdiv. With subdiv 4 and vertexnr 0, the
            // cell i = 0, j = 0 gives triangles 0,1,4 and 1,5,4.
            for (int i = 0; i < subdiv - 1; ++i)
                for (int j = 0; j < subdiv - 1; ++j)
                {
                    int index1 = vertexnr + j + i * subdiv;
                    int index2 = vertexnr + j + (i + 1) * subdiv;
                    lstIndices.Add(index1);
                    lstIndices.Add(index1 + 1);
                    lstIndices.Add(index2);

                    lstIndices.Add(index1 + 1);
                    lstIndices.Add(index2 + 1);
                    lstIndices.Add(index2);
                }
            // A 4×4 grid advances the offset by 16.
            vertexnr += subdiv * subdiv;
        }
    }
}
