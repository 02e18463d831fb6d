/*
 * Builds 3DS files byte by byte and checks how cls3DSParser turns them into a chunk tree, and how
 * cls3DSObjectNodeToFlatObject turns an object node into scaled vertices and indices. Chunk writes
 * a 2-byte type and a 4-byte length that counts its own 6-byte header, then the joined body. Data,
 * Floats and Faces make the bodies, and TriangleFile nests them as 4D4D, 3D3D, object 4000 and
 * mesh 4100. Parse feeds a byte array to a parser through a BinaryReader. Only the empty-object
 * test needs the game thread, for its graphics device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using _valriZo;
using Xunit;

namespace ModelTest.Tests
{
    /// <summary>
    /// _valriZo: the 3DS parser and the mesh that clsScreen1 builds from it.
    /// </summary>
    public class ValrizoTests
    {
        static byte[] Chunk(ushort type, params byte[][] body)
        {
            byte[] inner = body.SelectMany(b => b).ToArray();
            // The length includes the 6-byte header, so an empty body gives 6.
            return BitConverter.GetBytes(type).Concat(BitConverter.GetBytes(6 + inner.Length)).Concat(inner).ToArray();
        }

        static byte[] Data(ushort count, params float[] values)
        {
            // A ushort count followed by the floats; the count is per vertex, not per float.
            return BitConverter.GetBytes(count).Concat(values.SelectMany(BitConverter.GetBytes)).ToArray();
        }

        static byte[] Floats(params float[] values)
        {
            return values.SelectMany(BitConverter.GetBytes).ToArray();
        }

        static byte[] Faces(params ushort[] abc)
        {
            // The face count comes first, then A, B, C and a zero flags word for each face, 8
            // bytes per face.
            var list = new List<ushort> { (ushort)(abc.Length / 3) };
            for (int i = 0; i < abc.Length; i += 3) list.AddRange(new ushort[] { abc[i], abc[i + 1], abc[i + 2], 0 });
            return list.SelectMany(BitConverter.GetBytes).ToArray();
        }

        /// <summary>
        /// One object "Tri": a triangle 20 wide and 10 high, its mapping and a mesh matrix whose
        /// origin is (10, 0, 0).
        /// </summary>
        static byte[] TriangleFile(bool withMatrix = true)
        {
            // Vertices (10,0,0), (30,0,0) and (10,10,0); one face 0,1,2 with material Mat covering
            // face 0; texture coordinates (0,0), (1,0) and (0,1).
            var mesh = new List<byte[]>
            {
                Chunk(0x4110, Data(3, 10, 0, 0, 30, 0, 0, 10, 10, 0)),
                Chunk(0x4120, Faces(0, 1, 2), Chunk(0x4130, Encoding.ASCII.GetBytes("Mat\0"), BitConverter.GetBytes((ushort)1), BitConverter.GetBytes((ushort)0))),
                Chunk(0x4140, Data(3, 0, 0, 1, 0, 0, 1)),
            };
            // Identity rotation followed by the origin (10,0,0).
            if (withMatrix) mesh.Add(Chunk(0x4160, Floats(1, 0, 0, 0, 1, 0, 0, 0, 1, 10, 0, 0)));
            byte[] obj = Chunk(0x4000, Encoding.ASCII.GetBytes("Tri\0"), Chunk(0x4100, mesh.ToArray()));
            return Chunk(0x4D4D, Chunk(0x3D3D, obj));
        }

        static cls3DSParser Parse(byte[] file)
        {
            var parser = new cls3DSParser();
            parser.Parse(new BinaryReader(new MemoryStream(file)));
            return parser;
        }

        [Fact]
        public void A3DSFileBecomesAFlatMeshScaledToFive()
        {
            cls3DSParser parser = Parse(TriangleFile());
            // Exactly one object chunk is expected, named Tri, with a mesh child.
            cls3DSNode mesh = parser.mainnode.getChildrenbyChunkTypeRecursive(0x4000).Single();
            Assert.Equal("Tri", mesh.sdata);
            Assert.NotNull(mesh.getChildbyChunkType(0x4100));

            var flat = new cls3DSObjectNodeToFlatObject(mesh);

            Assert.Equal(new[] { 0, 1, 2 }, flat.indices4);
            // Stored as A, C, B; shifted by the origin (10,0,0); largest side 20 becomes 5.
            Assert.Equal(new Vector3(0, 0, 0), flat.vertices4[0].Position);
            // Worked through: C (10,10,0) minus the origin is (0,10,0), and the longest side, 20,
            // scales by 5/20 = 0.25, giving (0,2.5,0). B (30,0,0) becomes (20,0,0), then (5,0,0).
            Assert.Equal(new Vector3(0, 2.5f, 0), flat.vertices4[1].Position);
            Assert.Equal(new Vector3(5, 0, 0), flat.vertices4[2].Position);
            // Vertex C's texture coordinate (0,1) moves to index 1 along with it.
            Assert.Equal(new Vector2(0, 1), flat.vertices4[1].TextureCoordinate);
            // A flat triangle gives one shared normal, perpendicular to X.
            Assert.Equal(flat.vertices4[0].Normal, flat.vertices4[2].Normal);
            Assert.Equal(0f, Vector3.Dot(flat.vertices4[0].Normal, Vector3.UnitX));
        }

        [Fact]
        public void WithoutAMeshMatrixTheMeshIsNotShifted()
        {
            cls3DSNode mesh = Parse(TriangleFile(false)).mainnode.getChildrenbyChunkTypeRecursive(0x4000).Single();
            var flat = new cls3DSObjectNodeToFlatObject(mesh);
            // Without the shift, A stays at (10,0,0) and scales by 0.25 to (2.5,0,0).
            Assert.Equal(new Vector3(2.5f, 0, 0), flat.vertices4[0].Position);

            // Going from 5 to 10 doubles each position: A becomes (5,0,0), and B goes from
            // (7.5,0,0) to (15,0,0).
            flat.RescaleToMaxSize(10);
            Assert.Equal(new Vector3(5f, 0, 0), flat.vertices4[0].Position);
            Assert.Equal(new Vector3(15f, 0, 0), flat.vertices4[2].Position);
        }

        [Fact]
        public void ObjectsWithoutVerticesOrFacesStayEmpty()
        {
            // A camera object holds only its 4700 chunk; the Pts object has one vertex but no face
            // list.
            byte[] camera = Chunk(0x4000, Encoding.ASCII.GetBytes("Cam\0"), Chunk(0x4700, Floats(1, 2, 3, 4, 5, 6, 0, 45)));
            byte[] noFaces = Chunk(0x4000, Encoding.ASCII.GetBytes("Pts\0"), Chunk(0x4100, Chunk(0x4110, Data(1, 1, 2, 3))));
            GameThread.WithGame(game =>
            {
                foreach (cls3DSNode node in Parse(Chunk(0x4D4D, Chunk(0x3D3D, camera, noFaces))).mainnode.getChildrenbyChunkTypeRecursive(0x4000))
                {
                    var flat = new cls3DSObjectNodeToFlatObject(node);
                    flat.RescaleToMaxSize(5);
                    Assert.Empty(flat.vertices4);
                    Assert.Empty(flat.indices4);
                    // With nothing to upload, no vertex buffer is made; the call still takes the
                    // game's graphics device.
                    flat.GenerateBuffers(game.GraphicsDevice);
                    Assert.Null(flat.myVertexBuffer4);
                }
            });
        }

        [Fact]
        public void ParserReadsFoldersSpecialFoldersAndAtoms()
        {
            cls3DSParser parser = Parse(TriangleFile());
            // mainnode is a root holding the file's top chunk as its only child.
            cls3DSNode main = parser.mainnode.children.Single();
            Assert.Equal(0x4D4D, main.chunktype);
            cls3DSNode faces = main.getChildbyChunkTypeRecursive(0x4120);
            // Count plus one face of four words; the material chunk after it is a child.
            Assert.Equal(2 + 8, faces.getByteDataLength());
            Assert.Equal(0x4130, faces.children.Single().chunktype);
            // Point array: a 2-byte count plus 3 vertices of 12 bytes each; mapping: the count
            // plus 3 pairs of 8 bytes each.
            Assert.Equal(2 + 3 * 12, main.getChildbyChunkTypeRecursive(0x4110).getByteDataLength());
            Assert.Equal(2 + 3 * 8, main.getChildbyChunkTypeRecursive(0x4140).getByteDataLength());
            // Each kind of chunk gets its own prefix in the debug text; known chunks carry their
            // name from the table, and an object carries its name as the value.
            Assert.Contains("> 4D4D (name:3D)", parser.sbDebug.ToString());
            Assert.Contains("} 4120 ", parser.sbDebug.ToString());
            Assert.Contains("# 4110 (name:POINT_ARRAY)", parser.sbDebug.ToString());
            Assert.Contains("(value:Tri)", parser.sbDebug.ToString());

            // A light chunk holds a 12-byte position and then a child chunk.
            byte[] light = Chunk(0x4D4D, Chunk(0x4600, Floats(1, 2, 3), Chunk(0x4610, new byte[4])));
            cls3DSNode lightNode = Parse(light).mainnode.getChildbyChunkTypeRecursive(0x4600);
            Assert.Equal(12, lightNode.getByteDataLength());
            Assert.Single(lightNode.children);
        }

        [Fact]
        public void ParserRejectsShortFilesAndWrongMainChunksAndClipsLongChildren()
        {
            // Three bytes cannot hold the 6-byte header.
            cls3DSParser tooShort = Parse(new byte[] { 0x4D, 0x4D, 0 });
            Assert.Contains("less than 6", tooShort.sbDebug.ToString());
            Assert.Empty(tooShort.mainnode.children);

            // A file whose top chunk is not 4D4D is rejected and leaves the tree empty.
            cls3DSParser wrong = Parse(Chunk(0x3D3D, new byte[4]));
            Assert.Contains("Invalid main chunk", wrong.sbDebug.ToString());
            Assert.Empty(wrong.mainnode.children);

            // The vertex list says 100 bytes but the file ends after 8 of them.
            byte[] clipped = Chunk(0x4D4D, BitConverter.GetBytes((ushort)0x4110), BitConverter.GetBytes(100), new byte[8]);
            cls3DSNode vertices = Parse(clipped).mainnode.getChildbyChunkTypeRecursive(0x4110);
            // The data length is cut to the 8 bytes actually present.
            Assert.Equal(8, vertices.getByteDataLength());
        }

        [Fact]
        public void MeshReportListsTheObjectsData()
        {
            cls3DSParser parser = Parse(TriangleFile());
            var text = new MemoryStream();
            // Disposing the writer flushes the report into the stream; MemoryStream.ToArray still
            // works after the stream is closed.
            using (var writer = new StreamWriter(text))
            {
                // The constructor writes the whole report for the given objects.
                new cls3DSTests(parser.mainnode.getChildrenbyChunkTypeRecursive(0x4000), writer);
            }
            string report = Encoding.UTF8.GetString(text.ToArray());

            Assert.Contains("-- Object found: Tri", report);
            Assert.Contains("Vertexcount: 3", report);
            Assert.Contains("Facecount: 1", report);
            Assert.Contains("Material: Mat", report);
            Assert.Contains("Vertexcount Texturemapping: 3", report);
            Assert.Contains("* Origin: ", report);
        }

        [Fact]
        public void ChunkNamesComeFromTheTable()
        {
            Assert.Equal("POINT_ARRAY", cls3DSChunkToString.ConvertToName(0x4110));
            Assert.Equal("3D", cls3DSChunkToString.ConvertToName(0x4D4D));
            // A chunk type not in the table maps to a question mark.
            Assert.Equal("?", cls3DSChunkToString.ConvertToName(0x7777));
        }
    }
}
