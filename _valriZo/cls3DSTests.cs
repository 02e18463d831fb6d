/*
 * Writes a readable text dump of mesh data taken from a list of parsed chunk nodes. For each node
 * with a direct 0x4100 child, it writes the node's stored object name, then looks up the vertex,
 * face, material, smoothing, mapping and matrix chunks below that node. Each chunk is passed to
 * its matching wrapper class, and the wrapper's counts and entries are written one line each. All
 * work runs in the constructor, so building the object performs the dump; the writer is not
 * flushed or closed here, which stays with the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework;

namespace _valriZo
{
    /// <summary>
    /// The class keeps no fields; the dump is written once, during construction.
    /// </summary>
    public class cls3DSTests
    {
        /// <summary>
        /// Writes a text dump of every node in chunktypes that has a direct 0x4100 child; other
        /// nodes are skipped.
        /// </summary>
        public cls3DSTests(List<cls3DSNode> chunktypes, StreamWriter writeFile)
        {
            foreach (cls3DSNode node in chunktypes)
            {
                // Only direct children are tested for 0x4100, while every later lookup searches
                // all depths below node.
                cls3DSNode n4100 = node.getChildbyChunkType(0x4100);
                // A node without this child writes nothing at all, not even its header line.
                if (n4100 != null)
                {
                    //Mesh
                    writeFile.WriteLine("-- Object found: " + node.sdata + " ------------------------------");

                    // The recursive search returns only the first match in depth-first order, so
                    // only one vertex list is written per object.
                    cls3DSNode n4110Vertices = node.getChildbyChunkTypeRecursive(_3DSConstants.OBJECT_VERTICES);
                    // Each section is skipped on its own when its chunk is absent, so a missing
                    // vertex list still lets faces and materials be written.
                    if (n4110Vertices != null)
                    {
                        cls3DSNode4110VertexList n4110 = new cls3DSNode4110VertexList(n4110Vertices);
                        writeFile.WriteLine("Vertexcount: " + n4110.vertexcount);
                        foreach (POINT3D p in n4110.vertices)
                        {
                            writeFile.WriteLine("* Vertex: " + p.ToString2());
                        }
                    }

                    // The parser stored this node's bytes as a 2-byte count plus 8 bytes per face,
                    // clipped at the chunk end; a count of 3 gives 26 bytes.
                    cls3DSNode n4120Faces = node.getChildbyChunkTypeRecursive(_3DSConstants.OBJECT_FACES);
                    if (n4120Faces != null)
                    {
                        cls3DSNode4120FaceList n4120 = new cls3DSNode4120FaceList(n4120Faces);
                        writeFile.WriteLine("Facecount: " + n4120.facecount);
                        foreach (FACEINDICES f in n4120.faces)
                        {
                            writeFile.WriteLine("* Face: " + f.ToString2());
                        }
                    }

                    // An object can assign several materials, so every 0x4130 chunk is written,
                    // not just the first.
                    foreach (cls3DSNode n4130n in node.getChildrenbyChunkTypeRecursive(0x4130))
                    {
                        cls3DSNode4130FaceMaterials n4130 = new cls3DSNode4130FaceMaterials(n4130n);
                        writeFile.WriteLine("Material: " + n4130.materialname);
                        foreach (long l in n4130.faceindices)
                        {
                            writeFile.WriteLine("* Faceindex: " + l);
                        }
                    }

                    // Only the first smoothing group chunk is written, unlike materials.
                    cls3DSNode n4150SmoothFaces = node.getChildbyChunkTypeRecursive(0x4150);
                    if (n4150SmoothFaces != null)
                    {
                        cls3DSNode4150FaceSmoothGroup n4150 = new cls3DSNode4150FaceSmoothGroup(n4150SmoothFaces);
                        writeFile.WriteLine("Smoothgroup Faces:" + n4150.facecount);
                        foreach (long l in n4150.facesmoothgroups)
                        {
                            writeFile.WriteLine("* Face Smoothgroup: " + l);
                        }
                    }

                    // The 0x4140 node found here is the one the parser stored as count header plus
                    // data.
                    cls3DSNode n4140Vertices = node.getChildbyChunkTypeRecursive(_3DSConstants.OBJECT_MAPPINGCOORDINATES);
                    // With a vertex count of 10, the parser stored 2 + 80 = 82 bytes here.
                    if (n4140Vertices != null)
                    {
                        cls3DSNode4140VertexMappingCoordinates n4140 = new cls3DSNode4140VertexMappingCoordinates(n4140Vertices);
                        writeFile.WriteLine("Vertexcount Texturemapping: " + n4140.vertexcount);
                        foreach (TEXTURECOORDINATE p in n4140.vertextexturecoordinates)
                        {
                            writeFile.WriteLine("* VertexTexture: " + p.ToString2());
                        }
                    }

                    // The mesh matrix is written last and only for the first match, with the three
                    // axes before the origin.
                    cls3DSNode n4160MeshMatrix = node.getChildbyChunkTypeRecursive(_3DSConstants.OBJECT_MESH_MATRIX);
                    if (n4160MeshMatrix != null)
                    {
                        cls3DSNode4160MeshMatrix n4160 = new cls3DSNode4160MeshMatrix(n4160MeshMatrix);
                        writeFile.WriteLine("Mesh matrix");
                        writeFile.WriteLine("* Xaxis: " + n4160.Xaxis.ToString());
                        writeFile.WriteLine("* Yaxis: " + n4160.Yaxis.ToString());
                        writeFile.WriteLine("* Zaxis: " + n4160.Zaxis.ToString());
                        writeFile.WriteLine("* Origin: " + n4160.Origin.ToString());
                    }

                }


            }
        }
    }
}
