/*
 * Builds a fixed set of rotated copies of (0,1,0), arranged in rings around a ball, each paired
 * with a normal pointing back through the origin.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DemoScreensinc
{
    public class clsAroundBall1
    {
        public List<v3PositionNormal> lstParticles = new List<v3PositionNormal>();

        public clsAroundBall1()
        {
            int maxiterations = 10;
            int mttiterations = 20;
            // i starts at 1, so the zero tilt at the top is skipped, and it stops at a tilt of
            // 9π/10. That gives 9 rings of 20 points, or 180 particles.
            for (int i = 1; i < maxiterations; i++)
            {
                for (int j = 0; j < mttiterations; j++)
                {
                    Vector3 basis = new Vector3(0, 1, 0);

                    Vector3 basisturnedleft = basis.Vector3RotateX((i) * MathHelper.Pi / maxiterations);
                    Vector3 basisturneddownaround = basisturnedleft.Vector3RotateY((j) * MathHelper.Pi * 2 / mttiterations);

                    lstParticles.Add(new v3PositionNormal(basisturneddownaround, -basisturneddownaround));
                }
            }
        }
    }
}
