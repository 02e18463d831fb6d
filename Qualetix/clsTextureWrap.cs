/*
 * Adjusts the U coordinates of a triangle that crosses the left/right seam of a wrapping texture.
 * Process counts the vertices with U below 0.2 and above 0.8. When one side holds one vertex and
 * the other side two, 1 is added to each left vertex so the triangle spans the seam instead of the
 * whole texture. changed1 to changed3 mark which vertices moved.
 */
using Microsoft.Xna.Framework;
namespace Qualetix
{
    public class clsTextureWrap
    {
        private const float LEFTPART = 0.2f;
        private const float RIGHTPART = 0.8f;

        public Vector2 tex1;
        public Vector2 tex2;
        public Vector2 tex3;

        public bool changed1;
        public bool changed2;
        public bool changed3;

        public void Process(Vector2 _tex1, Vector2 _tex2, Vector2 _tex3)
        {

            // Left/right seen
            int left = 0;
            int right = 0;
            if (_tex1.X < LEFTPART) left++;
            if (_tex2.X < LEFTPART) left++;
            if (_tex3.X < LEFTPART) left++;

            if (_tex1.X > RIGHTPART) right++;
            if (_tex2.X > RIGHTPART) right++;
            if (_tex3.X > RIGHTPART) right++;

            tex1 = _tex1;
            tex2 = _tex2;
            tex3 = _tex3;

            changed1 = false;
            changed2 = false;
            changed3 = false;

            // Example: U values 0.9, 0.95 and 0.05 give left 1 and right 2, so the third U becomes
            // 1.05. A vertex in the middle band rules this out, because the two counts can then
            // total at most two.
            bool dozoom = (( (left == 1) && (right == 2) ) || ( (left == 2) && (right == 1) ));

            // Exactly 1 left and 2 right, OR vice versa ?
            if (dozoom)
            {
                if (tex1.X < LEFTPART) { tex1.X += 1; changed1 = true;}
                if (tex2.X < LEFTPART) { tex2.X += 1; changed2 = true;}
                if (tex3.X < LEFTPART) { tex3.X += 1; changed3 = true;}
            }


        }
    }
}
