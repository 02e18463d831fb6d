/*
 * Builds a sphere mesh from the cube's 12 face triangles: their corners are projected onto the
 * unit sphere, and each triangle is recursively split into four with its midpoints pushed back
 * onto the sphere. pass writes every triangle corner into fullVertexList. shrinkList then merges
 * exactly equal positions into uniqueVertexList and writes one index per corner into
 * uniqueIndexList. Only the first uniqueVertexCount and uniqueIndexCount entries hold data; the
 * arrays keep their full capacity.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DemoScreensinc
{
    class clsGenerateBall
    {
        /// <summary>
        /// The number of corners written by pass so far; shrinkList reads this many entries.
        /// </summary>
        int fullVertexCount = 0;
        public int uniqueVertexCount = 0;
        public int uniqueIndexCount = 0;

        /// <summary>
        /// Sized by the constructor from steps: 12 triangles, each split into 4^steps, three
        /// entries each; steps=3 gives 12*4^3*3 = 2304 entries.
        /// </summary>
        Vector3[] fullVertexList;
        /// <summary>
        /// Sized to the full corner count, which covers the case where no positions repeat.
        /// </summary>
        public Vector3[] uniqueVertexList;
        public int[] uniqueIndexList;

        /// <summary>
        /// These are the cube corners. pass normalizes each one to length 1; for example, (1,1,1)
        /// becomes about (0.577, 0.577, 0.577).
        /// </summary>
        Vector3 topLeftFront = new Vector3(-1, 1, -1);
        Vector3 bottomLeftFront = new Vector3(-1, -1, -1);
        Vector3 topRightFront = new Vector3(1, 1, -1);
        Vector3 bottomRightFront = new Vector3(1, -1, -1);

        Vector3 topLeftBack = new Vector3(-1, 1, 1);
        Vector3 topRightBack = new Vector3(1, 1, 1);
        Vector3 bottomLeftBack = new Vector3(-1, -1, 1);
        Vector3 bottomRightBack = new Vector3(1, -1, 1);

        public clsGenerateBall(int steps)
        {
            int capacity = 12 * 3 * (int)Math.Pow(4, steps);
            fullVertexList = new Vector3[capacity];
            uniqueVertexList = new Vector3[capacity];
            uniqueIndexList = new int[capacity];
            // Each pair of calls covers one cube face, so twelve triangles are passed in all.
            pass(topLeftFront, bottomLeftFront, topRightFront, steps);
            pass(bottomLeftFront, bottomRightFront, topRightFront, steps);

            pass(topLeftBack, topRightBack, bottomLeftBack, steps);
            pass(bottomLeftBack, topRightBack, bottomRightBack, steps);


            pass(topLeftFront, topRightBack, topLeftBack, steps);
            pass(topLeftFront, topRightFront, topRightBack, steps);

            pass(bottomLeftFront, bottomLeftBack, bottomRightBack, steps);
            pass(bottomLeftFront, bottomRightBack, bottomRightFront, steps);

            pass(topLeftFront, bottomLeftBack, bottomLeftFront, steps);
            pass(topLeftBack, bottomLeftBack, topLeftFront, steps);

            pass(topRightFront, bottomRightFront, bottomRightBack, steps);
            pass(topRightBack, topRightFront, bottomRightBack, steps);

            shrinkList();
        }



        /// <summary>
        /// Walks the corners three at a time, so each triangle keeps its corner order in the index
        /// list. Matching uses exact Vector3 equality, so only bit-identical positions merge.
        /// </summary>
        private void shrinkList()
        {
            uniqueVertexCount = 0;
            uniqueIndexCount = 0;
            for (int i = 0; i < fullVertexCount; i += 3)
            {
                int id1 = GetUniqueVertexID(fullVertexList[i]);
                int id2 = GetUniqueVertexID(fullVertexList[i+1]);
                int id3 = GetUniqueVertexID(fullVertexList[i+2]);
                uniqueIndexList[uniqueIndexCount] = id1;
                uniqueIndexCount++;
                uniqueIndexList[uniqueIndexCount] = id2;
                uniqueIndexCount++;
                uniqueIndexList[uniqueIndexCount] = id3;
                uniqueIndexCount++;
            }
        }

        /// <summary>
        /// Returns the first slot holding an equal vector; otherwise it appends v and returns the
        /// new slot.
        /// </summary>
        private int GetUniqueVertexID(Vector3 v)
        {
            for (int i = 0; i < uniqueVertexCount; i++)
            {
                if (uniqueVertexList[i] == v) return i;
            }
            uniqueVertexList[uniqueVertexCount] = v;
            uniqueVertexCount++;
            return uniqueVertexCount - 1;
        }

        /// <summary>
        /// Normalizes the corners on every call, so callers may pass raw cube corners. At steps 0
        /// the triangle is stored in the given corner order. Otherwise the call recurses into four
        /// children with steps - 1, for 4^steps stored triangles per top-level call. All four
        /// children keep the parent's winding.
        /// </summary>
        private void pass(Vector3 p1, Vector3 p2, Vector3 p3, int steps)
        {
            p1.Normalize();
            p2.Normalize();
            p3.Normalize();
            if (steps == 0)
            {
                fullVertexList[fullVertexCount] = p1;
                fullVertexCount++;
                fullVertexList[fullVertexCount] = p2;
                fullVertexCount++;
                fullVertexList[fullVertexCount] = p3;
                fullVertexCount++;
            }
            else
            {
                // (a + b) / 2 gives the same bits in either order, so a shared edge's midpoint
                // matches in both triangles.
                Vector3 p1p2 = (p1 + p2) / 2;
                Vector3 p1p3 = (p1 + p3) / 2;
                Vector3 p2p3 = (p2 + p3) / 2;
                p1p2.Normalize();
                p1p3.Normalize();
                p2p3.Normalize();
                pass(p1, p1p2, p1p3, steps - 1);
                pass(p1p3, p2p3, p3, steps - 1);
                pass(p1p2, p2, p2p3, steps - 1);
                pass(p1p2, p2p3, p1p3, steps - 1);
            }
        }
    }
}
