/*
 * Traces a spiral from (0,1,0) over a ball: the tilt about X sweeps half a turn while the turn
 * about Y makes mttiterations full turns. The line is then thinned so that each kept point lies
 * more than 0.1 from the previously kept one. Each kept point gets a normal pointing back through
 * the origin.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DemoScreensinc
{
    public class clsAroundBall2
    {
        public List<v3PositionNormal> lstParticles = new List<v3PositionNormal>();

        public clsAroundBall2()
        {
            List<Vector3> lstParticlesLine = new List<Vector3>();
            int maxiterations = 400;
            int mttiterations = 4;
            // j runs from 0 to 400 inclusive, which gives 401 samples; at j = 400 the tilt is π
            // and the Y turn is 8π.
            for (int j = 0; j <= maxiterations; j++)
            {
                Vector3 basis = new Vector3(0, 1, 0);

                Vector3 basisturnedleft = basis.Vector3RotateX((j) * MathHelper.Pi / maxiterations);
                Vector3 basisturneddownaround = basisturnedleft.Vector3RotateY((j) * MathHelper.Pi * 2 * mttiterations / maxiterations);
                lstParticlesLine.Add(basisturneddownaround);
            }
            // Spacing is measured from the last kept point rather than the previous sample.
            // Starting at zero means the first sample is kept unless it lies within 0.1 of the
            // origin.
            Vector3 oldposition = Vector3.Zero;
            foreach (Vector3 position in lstParticlesLine)
            {
                Vector3 difference = position-oldposition;
                if (difference.Length() > 0.1f)
                {
                    lstParticles.Add(new v3PositionNormal(position, -position));
                    oldposition = position;
                }
            }
        }
    }
}
