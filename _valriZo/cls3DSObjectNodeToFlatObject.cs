/*
 * Turns one 3DS object node into a flat triangle list that XNA can draw. The constructor finds the
 * vertex and face chunks and the optional mapping-coordinate and mesh-matrix chunks beneath the
 * node. It emits three fresh vertices per face, each with a per-face normal, and scales the result
 * so its largest extent is 5 units. RescaleToMaxSize can then change that size. GenerateBuffers
 * copies the arrays into GPU buffers, so it belongs after any rescaling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace _valriZo
{
    public class cls3DSObjectNodeToFlatObject
    {
        /// <summary>
        /// Stays null until GenerateBuffers runs on a non-empty mesh, as does the index buffer.
        /// </summary>
        public VertexBuffer myVertexBuffer4;
        public IndexBuffer myIndexBuffer4;
        /// <summary>
        /// Starts empty so that RescaleToMaxSize and GenerateBuffers see zero length when the
        /// constructor returns early.
        /// </summary>
        public VertexPositionNormalTexture[] vertices4 = new VertexPositionNormalTexture[0];
        public int[] indices4 = new int[0];
        Random random = new Random();

        public cls3DSObjectNodeToFlatObject(cls3DSNode node4000)
        {
            Vector3 originforgetall = new Vector3(0, 0, 0);
            var OBJECT_VERTICES = node4000.getChildbyChunkTypeRecursive(_3DSConstants.OBJECT_VERTICES);
            // Without vertices or faces there is no mesh to build, so the constructor returns
            // early and vertices4 and indices4 stay empty.
            if (OBJECT_VERTICES == null)
            {
                return;
            }
            var OBJECT_FACES = node4000.getChildbyChunkTypeRecursive(_3DSConstants.OBJECT_FACES);
            if (OBJECT_FACES == null)
            {
                return;
            }
            cls3DSNode4110VertexList vertexlist = new cls3DSNode4110VertexList(OBJECT_VERTICES);
            cls3DSNode4120FaceList FaceList = new cls3DSNode4120FaceList(OBJECT_FACES);
            var vertextexturecoordinateslist = node4000.getChildbyChunkTypeRecursive(_3DSConstants.OBJECT_MAPPINGCOORDINATES);
            cls3DSNode4140VertexMappingCoordinates VertexCoordinateslist = null;
            if (vertextexturecoordinateslist != null)
            {
                VertexCoordinateslist = new cls3DSNode4140VertexMappingCoordinates(vertextexturecoordinateslist);
            }
            // Without a mesh matrix chunk the origin stays at zero, and positions pass through
            // unshifted.
            var OBJECT_MESH_MATRIX = node4000.getChildbyChunkTypeRecursive(_3DSConstants.OBJECT_MESH_MATRIX);
            if (OBJECT_MESH_MATRIX != null)
            {
                cls3DSNode4160MeshMatrix meshmatrix = new cls3DSNode4160MeshMatrix(OBJECT_MESH_MATRIX);
                originforgetall = meshmatrix.Origin;
            }

            // Faces share no vertices: each face appends three new vertices and the next three
            // consecutive indices, so two faces give six vertices and indices 0 to 5.
            List<VertexPositionNormalTexture> tmpvertices = new List<VertexPositionNormalTexture>();
            List<int> tmpindices = new List<int>();
            int indexcount = 0;

            foreach (var facesindices in FaceList.faces)
            {
                Vector3 A = vertexlist.vertices[(int)facesindices.indexA].Vector3();
                Vector3 B = vertexlist.vertices[(int)facesindices.indexB].Vector3();
                Vector3 C = vertexlist.vertices[(int)facesindices.indexC].Vector3();

                // Each corner is shifted so its position is measured from the mesh origin before
                // scaling.
                A = A - originforgetall;
                B = B - originforgetall;
                C = C - originforgetall;

                Vector2 uvtexture = new Vector2((float)random.NextDouble(), (float)random.NextDouble());

                Vector2 uvtextureA = new Vector2(0,0);
                Vector2 uvtextureB = new Vector2(0,0);
                Vector2 uvtextureC = new Vector2(0, 0);
                
                // Mapping coordinates use the same per-vertex index as positions; without that
                // chunk every corner gets (0,0).
                if (VertexCoordinateslist != null)
                {
                    uvtextureA = VertexCoordinateslist.vertextexturecoordinates[(int)facesindices.indexA].Vector2();
                    uvtextureB = VertexCoordinateslist.vertextexturecoordinates[(int)facesindices.indexB].Vector2();
                    uvtextureC = VertexCoordinateslist.vertextexturecoordinates[(int)facesindices.indexC].Vector2();
                }

                // One flat normal is shared by all three corners. It is not normalized, so its
                // length is twice the triangle's area, and the operand order decides which side it
                // faces.
                Vector3 normal = Vector3.Cross((C - A), (B - A));

                VertexPositionNormalTexture v1 = new VertexPositionNormalTexture(A , normal, uvtextureA);
                VertexPositionNormalTexture v3 = new VertexPositionNormalTexture(C , normal, uvtextureC);

                VertexPositionNormalTexture v2 = new VertexPositionNormalTexture(B , normal, uvtextureB);

                tmpvertices.Add(v1);
                tmpvertices.Add(v3);
                tmpvertices.Add(v2);    // change order of vertexes for clockwise rotation
                tmpindices.Add(indexcount);
                indexcount++;
                tmpindices.Add(indexcount);
                indexcount++;
                tmpindices.Add(indexcount);
                indexcount++;
            }

            // Calculate size of model, probe all points in mesh to get size and scale values
            if (vertexlist.vertexcount > 0)
            {
                // Bounds come from the raw vertex list before the origin shift, which leaves the
                // extents unchanged, and they include every listed vertex, even one that no face
                // uses. Example: extents of 20, 8 and 4 give a maxsizexyz of 20 and a factor of
                // 5/20 = 0.25.
                var initvertex = vertexlist.vertices[0];
                float minX = initvertex.x, maxX = initvertex.x, minY = initvertex.y, maxY = initvertex.y, minZ = initvertex.z, maxZ = initvertex.z;
                foreach (var v in vertexlist.vertices)
                {
                    minX = Math.Min(minX, v.x);
                    maxX = Math.Max(maxX, v.x);
                    minY = Math.Min(minY, v.y);
                    maxY = Math.Max(maxY, v.y);
                    minZ = Math.Min(minZ, v.z);
                    maxZ = Math.Max(maxZ, v.z);
                }
                float xsize = maxX - minX;
                float ysize = maxY - minY;
                float zsize = maxZ - minZ;
                float maxsizexyz = Math.Max(xsize, Math.Max(ysize, zsize));

                const float wantedxyz = 5;
                for (int i = 0; i < tmpvertices.Count; i++)
                {
                    var tmpvector = tmpvertices[i];
                    // Scaling is about the coordinate origin, not the box centre, so a box that
                    // lies off the origin also moves toward it or away from it.
                    tmpvector.Position = tmpvector.Position * (wantedxyz / maxsizexyz);
                    tmpvertices[i] = tmpvector;
                }
            }

            vertices4 = tmpvertices.ToArray();
            indices4 = tmpindices.ToArray();
        }

        /// <summary>
        /// Recomputes the bounding box from the current positions and scales them so the largest
        /// extent becomes wantedxyz. For example, a current extent of 5 with wantedxyz 10 doubles
        /// every position. Normals and texture coordinates stay unchanged, and buffers that were
        /// already generated keep their old data.
        /// </summary>
        public void RescaleToMaxSize(float wantedxyz)
        {
            if (vertices4.Count() <= 0) return;
            var initvertex = vertices4[0];
            float minX = initvertex.Position.X, maxX = initvertex.Position.X, minY = initvertex.Position.Y, maxY = initvertex.Position.Y, minZ = initvertex.Position.Z, maxZ = initvertex.Position.Z;
            foreach (var v in vertices4)
            {
                minX = Math.Min(minX, v.Position.X);
                maxX = Math.Max(maxX, v.Position.X);
                minY = Math.Min(minY, v.Position.Y);
                maxY = Math.Max(maxY, v.Position.Y);
                minZ = Math.Min(minZ, v.Position.Z);
                maxZ = Math.Max(maxZ, v.Position.Z);
            }
            float xsize = maxX - minX;
            float ysize = maxY - minY;
            float zsize = maxZ - minZ;
            float maxsizexyz = Math.Max(xsize, Math.Max(ysize, zsize));

            for (int i = 0; i < vertices4.Count(); i++)
            {
                // VertexPositionNormalTexture is a struct, so the element is copied, changed and
                // written back; changing the copy alone would leave the array as it was.
                var tmpvector = vertices4[i];

                tmpvector.Position = tmpvector.Position * (wantedxyz / maxsizexyz);
                vertices4[i] = tmpvector;
            }
        }

        public void GenerateBuffers(GraphicsDevice device)
        {
            // An empty mesh gets no buffers.
            if (vertices4.Length <= 0) return;
            myVertexBuffer4 = new VertexBuffer(device, VertexPositionNormalTexture.VertexDeclaration, vertices4.Length, BufferUsage.WriteOnly);
            myVertexBuffer4.SetData(vertices4);
            // Thirty-two-bit indices match the int array and allow more than 65,535 vertices.
            myIndexBuffer4 = new IndexBuffer(device, IndexElementSize.ThirtyTwoBits, indices4.Length, BufferUsage.WriteOnly);
            myIndexBuffer4.SetData(indices4);
        }
    }


}
