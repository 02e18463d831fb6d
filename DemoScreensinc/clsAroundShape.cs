/*
 * Scatters 500 particles over an indexed triangle mesh. Each particle picks a random triangle,
 * then a random cell of a triangular grid inside it, and interpolates its position and normal from
 * the three corners. TupleIntIntInt carries the grid coordinates and the divisor from
 * RandomPositionTriangle back to the constructor. One Random instance serves both steps.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Qualetix;

namespace DemoScreensinc
{
    public struct TupleIntIntInt
    {
        public int Item1;
        public int Item2;
        public int Item3;

        public TupleIntIntInt(int i1, int i2, int i3)
        {
            Item1 = i1;
            Item2 = i2;
            Item3 = i3;
        }
    }

    public class clsAroundShape
    {
        Random random = new Random();
        // the accuracy of the interpolation. use a number higher than 1.
        private int accuracy = 15;

        public List<v3PositionNormal> lstParticles = new List<v3PositionNormal>();

        /// <summary>
        /// indices must hold whole triangles, in groups of three, that point into shapeVertices.
        /// Triangles are chosen uniformly by number rather than by area, so a small triangle gets
        /// as many particles on average as a large one. An empty index array makes Next(0) return
        /// 0, and reading indices[0] then throws.
        /// </summary>
        public clsAroundShape(VertexPositionNormalTextureTangent[] shapeVertices, int[] indices)
        {
            int maxtriangles = indices.Length / 3;
            for (int i = 0; i < 500; i++)
            {
                int curtriangle = random.Next(maxtriangles);
                if (curtriangle >= maxtriangles) curtriangle = 0;
                int triangleindex1 = indices[curtriangle * 3];
                int triangleindex2 = indices[curtriangle * 3 + 1];
                int triangleindex3 = indices[curtriangle * 3 + 2];
                Vector3 triangleposition1 = shapeVertices[triangleindex1].Position;
                Vector3 triangleposition2 = shapeVertices[triangleindex2].Position;
                Vector3 triangleposition3 = shapeVertices[triangleindex3].Position;
                Vector3 trianglenormal1 = shapeVertices[triangleindex1].Normal;
                Vector3 trianglenormal2 = shapeVertices[triangleindex2].Normal;
                Vector3 trianglenormal3 = shapeVertices[triangleindex3].Normal;

                TupleIntIntInt randomposition = RandomPositionTriangle();

                float pos1 = randomposition.Item1;
                float pos2 = randomposition.Item2;
                float divid = randomposition.Item3;

                // pos1 and pos2 are grid steps from corner 1 toward corners 2 and 3. For example,
                // (5, 1, 15) lands a third of the way toward corner 2 and a fifteenth of the way
                // toward corner 3.
                Vector3 particle = triangleposition1
                    + (triangleposition2 - triangleposition1) * pos1 / divid
                    + (triangleposition3 - triangleposition1) * pos2 / divid;

                // Normals are blended with the same weights and then normalized, since a blend of
                // unit vectors is generally shorter than one.
                Vector3 particlenormal = trianglenormal1
                    + (trianglenormal2 - trianglenormal1) * pos1 / divid
                    + (trianglenormal3 - trianglenormal1) * pos2 / divid;

                particlenormal.Normalize();

                lstParticles.Add(new v3PositionNormal(particle, particlenormal));
            }
        }

        private TupleIntIntInt RandomPositionTriangle()
        {
            int sum = 0;
            for (int i = 0; i <= accuracy; i++)
                sum += i;
            // Next(sum) gives 0..119, one of the 120 cells.
            int pos = random.Next(sum);
            int secondvalue = 0;
            // Rows hold 15, 14, ..., 1 cells; e.g. pos 20 falls in the second row, giving (5, 1,
            // 15).
            for (int i = accuracy; i >= 1; i--)
            {
                // In row r the column stays below accuracy - r, so column + row is at most
                // accuracy - 1. The two weights in the constructor therefore add up to less than
                // 1, which keeps every point inside its triangle, off the edge between corners 2
                // and 3.
                if (pos < i)
                {
                    return new TupleIntIntInt(pos, secondvalue, accuracy);
                }
                pos -= i;
                secondvalue++;
            }
            return new TupleIntIntInt(0, 0, accuracy);
        }
    }
}
