/*
 * Builds a GPU mesh for a sphere-like shape. It takes a subdivided sphere from clsGenerateBall,
 * reshapes each vertex according to the chosen DemoScreenBumpedBallType and gives it spherical
 * texture coordinates. It then accumulates face normals and tangents per vertex. clsAroundShape is
 * seeded with particles from this mesh before vertices along the texture seam are duplicated. The
 * final arrays are uploaded into the vertex and index buffers, and their lengths are recorded in
 * vertexcount and indexcount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Qualetix;

namespace DemoScreensinc
{
    public class clsDemoScreenBumpedBall
    {
        /// <summary>
        /// Left null when the mesh comes out empty; vertexcount and indexcount are set in either
        /// case.
        /// </summary>
        public VertexBuffer myVertexBuffer;
        public IndexBuffer myIndexBuffer;

        public int vertexcount;
        public int indexcount;

        public clsAroundShape aroundshape;

        /// <summary>
        /// Keeps Y and sets the horizontal radius to cos(π·(Y+1)/2): 1 at Y=-1, 0 at Y=0 and -1 at
        /// Y=1, so the upper half is mirrored through the axis. A point on the axis has zero
        /// horizontal length and is returned unchanged, avoiding a division by zero.
        /// </summary>
        private Vector3 adapt1(Vector3 inp)
        {
            float heightpercentage = (inp.Y + 1) / 2;
            float heightfactor = (float)Math.Cos(heightpercentage * Math.PI);
            float curlength = (float)Math.Sqrt(inp.X * inp.X + inp.Z * inp.Z);
            if (curlength == 0) return inp;
            return new Vector3(inp.X * heightfactor / curlength, inp.Y, inp.Z * heightfactor / curlength);
        }

        /// <summary>
        /// Sets the horizontal radius to sin²(π·(Y+1)/2), which is 0 at both poles and 1 at Y=0.
        /// For example, Y=0.5 gives sin²(3π/4) = 0.5.
        /// </summary>
        private Vector3 adapt2(Vector3 inp)
        {
            float heightpercentage = (inp.Y + 1) / 2;
            float heightfactor = (float)Math.Sin(heightpercentage * Math.PI);
            heightfactor = (float)Math.Pow(heightfactor, 2);
            float curlength = (float)Math.Sqrt(inp.X * inp.X + inp.Z * inp.Z);
            if (curlength == 0) return inp;
            return new Vector3(inp.X * heightfactor / curlength, inp.Y, inp.Z * heightfactor / curlength);
        }

        /// <summary>
        /// Sets the horizontal radius to sin(π/2·(Y+1)/2), which is 0 at Y=-1, about 0.71 at Y=0
        /// and 1 at Y=1, so the shape widens steadily toward the top.
        /// </summary>
        private Vector3 adapt3(Vector3 inp)
        {
            float heightpercentage = (inp.Y + 1) / 2;
            float heightfactor = (float)Math.Sin(heightpercentage * Math.PI * 0.5);
            float curlength = (float)Math.Sqrt(inp.X * inp.X + inp.Z * inp.Z);
            if (curlength == 0) return inp;
            return new Vector3(inp.X * heightfactor / curlength, inp.Y, inp.Z * heightfactor / curlength);
        }

        /// <summary>
        /// Replaces the horizontal length r with its square root, which pushes inner points
        /// outward; for example, r = 0.25 becomes 0.5. The zero case returns before any division.
        /// </summary>
        private Vector3 adapt4(Vector3 inp)
        {
            float curlength = (float)Math.Sqrt(inp.X * inp.X + inp.Z * inp.Z);
            float multip = (float)Math.Pow(curlength, 0.5);
            if (curlength == 0) return inp;
            return new Vector3(inp.X * multip / curlength, inp.Y, inp.Z * multip / curlength);
        }

        /// <summary>
        /// Works like adapt4 but with exponent 0.2; for example, r = 0.25 becomes about 0.76, so
        /// radii bunch even closer to 1.
        /// </summary>
        private Vector3 adapt5(Vector3 inp)
        {
            float curlength = (float)Math.Sqrt(inp.X * inp.X + inp.Z * inp.Z);
            float multip = (float)Math.Pow(curlength, 0.2f);
            if (curlength == 0) return inp;
            return new Vector3(inp.X * multip / curlength, inp.Y, inp.Z * multip / curlength);
        }

        public clsDemoScreenBumpedBall(GraphicsDevice device, DemoScreenBumpedBallType type = DemoScreenBumpedBallType.Ball)
        {
            VertexPositionNormalTextureTangent[] vertices = null;
            int[] indices = null;

            bool texturewrap = true;

            Vector3 nullvector = Vector3.Zero;

            // Uses three subdivision steps. The arrays of clsGenerateBall keep their full
            // capacity, so the loops below must use uniqueVertexCount and uniqueIndexCount rather
            // than the array lengths.
            clsGenerateBall gb = new clsGenerateBall(3);
            vertices = new VertexPositionNormalTextureTangent[gb.uniqueVertexCount];
            float cutting = 1;
            for (int i = 0; i < gb.uniqueVertexCount; i++)
            {
                // which position has the point reached?
                float angle = (float)Math.Atan2(gb.uniqueVertexList[i].X, gb.uniqueVertexList[i].Y) / 2 / MathHelper.Pi;
                // Atan2 returns a value from -π to π. Dividing by 2π and adding 0.5 turns it into
                // a U from 0 to 1 around the Z axis. Elevation maps Z from -1..1 to a V from 0 to
                // 1.
                angle += 0.5f;
                float elevation = gb.uniqueVertexList[i].Z / 2 + 0.5f;

                // Walnut scales the whole vertex by sin(π·U), which is 0 at U=0 and U=1 and 1 at
                // U=0.5, pulling the ball in to the centre along the seam. cutting is declared
                // outside the loop and only Walnut changes it, so for every other type it stays 1.
                if (type == DemoScreenBumpedBallType.Walnut)
                    cutting = (float)Math.Sin(angle * Math.PI);

                // At most one adapt method applies, chosen by type; Ball and Walnut apply none.
                Vector3 position = gb.uniqueVertexList[i] * cutting;
                if (type == DemoScreenBumpedBallType.Hourglass)
                    position = adapt1(position);
                if (type == DemoScreenBumpedBallType.Toll)
                    position = adapt2(position);
                if (type == DemoScreenBumpedBallType.Drop)
                    position = adapt3(position);
                if (type == DemoScreenBumpedBallType.RoundedCube)
                    position = adapt4(position);
                if (type == DemoScreenBumpedBallType.Ton)
                    position = adapt5(position);


                Vector2 texpos = new Vector2(angle, elevation);

                // Normal and tangent start at zero here and are filled in by the accumulation
                // passes below.
                vertices[i] = new VertexPositionNormalTextureTangent(position,
                    nullvector, texpos, nullvector);
            }

            indices = new int[gb.uniqueIndexCount];

            for (int i = 0; i < gb.uniqueIndexCount; i++)
            {
                indices[i] = gb.uniqueIndexList[i];
            }

            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i].Normal = Vector3.Zero;
                vertices[i].Tangent = Vector3.Zero;
            }

            // Each face normal, built from the cross product of two edges, is normalized and added
            // to all three corners. The final pass normalizes the sums, so each vertex normal is
            // an unweighted average of its faces' directions. The winding order of the indices
            // decides which way the normals point. A degenerate face has a zero cross product and
            // adds nothing.
            for (int i = 0; i < indices.Length; i += 3)
            {
                int ci1 = indices[i];
                int ci2 = indices[i + 1];
                int ci3 = indices[i + 2];

                Vector3 p1 = vertices[ci1].Position;
                Vector3 p2 = vertices[ci2].Position;
                Vector3 p3 = vertices[ci3].Position;
                Vector3 normal = Vector3.Cross(p2 - p1, p3 - p1);

                if (normal.Length() != 0) normal.Normalize();
                vertices[ci1].Normal += normal;
                vertices[ci2].Normal += normal;
                vertices[ci3].Normal += normal;
            }
            for (int i = 0; i < indices.Length; i += 3)
            {
                int ci1 = indices[i];
                int ci2 = indices[i + 1];
                int ci3 = indices[i + 2];

                Vector3 pos1 = vertices[ci1].Position;
                Vector3 pos2 = vertices[ci2].Position;
                Vector3 pos3 = vertices[ci3].Position;

                Vector2 tex1 = vertices[ci1].TextureCoordinate;
                Vector2 tex2 = vertices[ci2].TextureCoordinate;
                Vector2 tex3 = vertices[ci3].TextureCoordinate;

                // Runs the triangle's coordinates through clsTextureWrap before the tangent
                // calculation. The results are used only for that calculation and are not stored
                // in the vertices.
                if (texturewrap)
                {
                    clsTextureWrap wrap = new clsTextureWrap();
                    wrap.Process(tex1, tex2, tex3);

                    tex1 = wrap.tex1;
                    tex2 = wrap.tex2;
                    tex3 = wrap.tex3;
                }
                clsTangentCalc tg = new clsTangentCalc(pos1, tex1, pos2, tex2, pos3, tex3);
                Vector3 curtangent = tg.resulttangent;

                // A zero tangent is left unnormalized so that it adds nothing.
                if (curtangent.Length() != 0)
                    curtangent.Normalize();
                vertices[ci1].Tangent += curtangent;
                vertices[ci2].Tangent += curtangent;
                vertices[ci3].Tangent += curtangent;
            }

            // Normalizing the summed normals and tangents turns them into averaged directions; a
            // sum of zero stays zero.
            for (int i = 0; i < vertices.Length; i++)
            {
                if (vertices[i].Normal.Length() != 0)
                    vertices[i].Normal.Normalize();
                if (vertices[i].Tangent.Length() != 0)
                    vertices[i].Tangent.Normalize();
            }

            // Particles are placed at this point, before any seam vertices are split, so they
            // sample the shared-vertex mesh with smoothed normals.
            aroundshape = new clsAroundShape(vertices, indices);

            // For each face, every corner that clsTextureWrap reports as changed is copied with
            // its adjusted texture coordinate, and the face is pointed at that copy. Unchanged
            // corners keep the shared vertex. A vertex shared by several wrapped faces gets a
            // separate copy for each face.
            if (texturewrap)
            {
                List<VertexPositionNormalTextureTangent> lstNewVertices = new List<VertexPositionNormalTextureTangent>();
                //loop over each face. Check to see if each vert is wrapping.
                for (int i = 0; i < indices.Length; i += 3)
                {
                    int ci1 = indices[i];
                    int ci2 = indices[i + 1];
                    int ci3 = indices[i + 2];

                    Vector3 pos1 = vertices[ci1].Position;
                    Vector3 pos2 = vertices[ci2].Position;
                    Vector3 pos3 = vertices[ci3].Position;
                    Vector2 tex1 = vertices[ci1].TextureCoordinate;
                    Vector2 tex2 = vertices[ci2].TextureCoordinate;
                    Vector2 tex3 = vertices[ci3].TextureCoordinate;
                    Vector3 nor1 = vertices[ci1].Normal;
                    Vector3 nor2 = vertices[ci2].Normal;
                    Vector3 nor3 = vertices[ci3].Normal;
                    Vector3 tan1 = vertices[ci1].Tangent;
                    Vector3 tan2 = vertices[ci2].Tangent;
                    Vector3 tan3 = vertices[ci3].Tangent;

                    clsTextureWrap wrap = new clsTextureWrap();
                    wrap.Process(tex1, tex2, tex3);

                    if (wrap.changed1)
                    {
                        VertexPositionNormalTextureTangent newvertex =
                            new VertexPositionNormalTextureTangent(pos1, nor1, wrap.tex1, tan1);
                        // The copy's index assumes that the copies follow the original vertices in
                        // list order in the merged array. For example, with 100 originals and 2
                        // copies already queued, this copy gets index 102.
                        ci1 = vertices.Length + lstNewVertices.Count;
                        lstNewVertices.Add(newvertex);
                    }

                    if (wrap.changed2)
                    {
                        VertexPositionNormalTextureTangent newvertex =
                            new VertexPositionNormalTextureTangent(pos2, nor2, wrap.tex2, tan2);
                        ci2 = vertices.Length + lstNewVertices.Count;
                        lstNewVertices.Add(newvertex);
                    }

                    if (wrap.changed3)
                    {
                        VertexPositionNormalTextureTangent newvertex =
                            new VertexPositionNormalTextureTangent(pos3, nor3, wrap.tex3, tan3);
                        ci3 = vertices.Length + lstNewVertices.Count;
                        lstNewVertices.Add(newvertex);
                    }

                    // The indices are written back only after all three corners are handled,
                    // because ci1 to ci3 were read from these same slots.
                    indices[i] = ci1;
                    indices[i + 1] = ci2;
                    indices[i + 2] = ci3;
                }

                VertexPositionNormalTextureTangent[] newvertices = lstNewVertices.ToArray();
                vertices = VertexPositionNormalTextureTangent.Merge(vertices, newvertices);
            }

            // Buffers are created only for non-empty data. The 32-bit index size matches the int[]
            // passed to SetData.
            if (indices.Length > 0 && vertices.Length > 0)
            {
                myVertexBuffer = new VertexBuffer(
        device, VertexPositionNormalTextureTangent.VertexDeclaration,
        vertices.Length, BufferUsage.WriteOnly);
                myVertexBuffer.SetData(vertices);

                myIndexBuffer = new IndexBuffer(
                device, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.WriteOnly);
                myIndexBuffer.SetData(indices);
            }

            vertexcount = vertices.Length;
            indexcount = indices.Length;
        }
    }
}
