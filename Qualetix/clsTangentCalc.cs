using System;
using Microsoft.Xna.Framework;
namespace Qualetix
{
    /// <summary>
    /// Estimates a triangle's tangent direction in world space from its texture layout;
    /// resulttangent stays zero when the triangle is skipped.
    /// </summary>
    public class clsTangentCalc
    {
        public clsTangentCalc(Vector3 p1, Vector2 tex1, Vector3 p2, Vector2 tex2, Vector3 p3, Vector2 tex3)
        {
            // Lowest and highest position of vertex
            float minpos = Math.Min(tex1.Y, Math.Min(tex2.Y, tex3.Y));
            float maxpos = Math.Max(tex1.Y, Math.Max(tex2.Y, tex3.Y));

            byte lowest = 0;
            byte highest = 0;
            // Find the vertex
            if (minpos == tex1.Y) lowest = 1;
            if (minpos == tex2.Y) lowest = 2;
            if (minpos == tex3.Y) lowest = 3;


            if (maxpos == tex1.Y) highest = 1;
            if (maxpos == tex2.Y) highest = 2;
            if (maxpos == tex3.Y) highest = 3;

            // No found vertex: skip
            if (lowest == 0) return;
            if (highest == 0) return;

            // Same vertex: skip
            if (lowest == highest) return;

            // Make a line between the lowest an the highest position, and watch wether the middle position is left or right
            // 1 2 ; 1 3 ; 2 1 ; 2 3 ; 3 1; 3 2
            if ((lowest == 1)&&(highest == 2)) CalcTangent(p1, tex1, p2, tex2, p3, tex3);
            if ((lowest == 1) && (highest == 3)) CalcTangent(p1, tex1, p3, tex3, p2, tex2);
            if ((lowest == 2) && (highest == 1)) CalcTangent(p2, tex2, p1, tex1, p3, tex3);
            if ((lowest == 2) && (highest == 3)) CalcTangent(p2, tex2, p3, tex3, p1, tex1);
            if ((lowest == 3) && (highest == 1)) CalcTangent(p3, tex3, p1, tex1, p2, tex2);
            if ((lowest == 3) && (highest == 2)) CalcTangent(p3, tex3, p2, tex2, p1, tex1);

        }

        private void CalcTangent(Vector3 pUp, Vector2 texUp, Vector3 pLower, Vector2 texLower, Vector3 pMiddle, Vector2 texMiddle)
        {

            // Percentage how far the middle is
            float prclineis = (texMiddle.Y - texUp.Y) / (texLower.Y - texUp.Y);
            // Position of line at middle
            Vector3 linepositionhere = Vector3.Lerp(pUp, pLower, prclineis);

            // Texture coordinate of line at middle
            Vector2 linetexhere = Vector2.Lerp(texUp, texLower, prclineis);

            // The sign is chosen so the result always points from smaller to larger U across the
            // triangle.
            if (linetexhere.X >= texMiddle.X)
            {
                // Make it into world vectors:
                resulttangent = linepositionhere - pMiddle;
            }
            else
            {
                resulttangent = pMiddle - linepositionhere;
            }
            
        }


        public Vector3 resulttangent;
    }
}
