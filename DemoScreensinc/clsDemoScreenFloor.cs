/*
 * Builds a flat rectangle at height y, spanning xleft to xright and zfar to zclose, as four
 * vertices and two triangles whose texture coordinates cover 0 to 1 once. The data is kept both as
 * lists and as arrays. The arrays are copies taken at the end of the constructor, so later changes
 * to the lists do not reach them.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Qualetix;

namespace DemoScreensinc
{
    class clsDemoScreenFloor
    {
        public List<VertexPositionNormalTextureTangent> lstVertices = new List<VertexPositionNormalTextureTangent>();
        public VertexPositionNormalTextureTangent[] vertices;

        public List<int> lstIndices = new List<int>();
        public int[] indices;

        public VertexDeclaration vertexdeclaration = VertexPositionNormalTextureTangent.VertexDeclaration;

        public clsDemoScreenFloor(float y, float xleft, float xright, float zfar, float zclose)
        {
            Vector3 tlf = new Vector3(xleft, y, zfar);
            Vector3 trf = new Vector3(xright, y, zfar);
            Vector3 blf = new Vector3(xleft, y, zclose);
            Vector3 brf = new Vector3(xright, y, zclose);

            // Computes the cross of (near-left minus far-left) and (far-right minus far-left). For
            // example, xleft=-1, xright=1, zfar=-1 and zclose=1 give cross((0,0,2),(2,0,0)) =
            // (0,4,0), pointing up. Neither the normal nor the tangent is normalized, so their
            // lengths scale with the rectangle's size.
            Vector3 normalplane = (Vector3.Cross(blf - tlf, trf - tlf));

            // The tangent runs along the far edge, the direction in which the texture's U grows
            // from tc1 to tc2.
            Vector3 tangent = trf - tlf;

            Vector2 tc1 = new Vector2(0, 0);
            Vector2 tc2 = new Vector2(1, 0);
            Vector2 tc3 = new Vector2(0, 1);
            Vector2 tc4 = new Vector2(1, 1);

            lstVertices.Add(new VertexPositionNormalTextureTangent(tlf, normalplane, tc1, tangent));
            lstVertices.Add(new VertexPositionNormalTextureTangent(trf, normalplane, tc2, tangent));
            lstVertices.Add(new VertexPositionNormalTextureTangent(blf, normalplane, tc3, tangent));
            lstVertices.Add(new VertexPositionNormalTextureTangent(brf, normalplane, tc4, tangent));

            // Triangles (0,1,2) and (1,3,2) share the diagonal from the far-right corner to the
            // near-left corner.
            lstIndices.Add(0);
            lstIndices.Add(1);
            lstIndices.Add(2);
            lstIndices.Add(1);
            lstIndices.Add(3);
            lstIndices.Add(2);

            vertices = lstVertices.ToArray();
            indices = lstIndices.ToArray();
        }
    }
}
