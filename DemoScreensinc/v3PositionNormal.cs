/*
 * Pairs a particle position with its normal direction; the constructor stores both as given,
 * without normalizing.
 */
using Microsoft.Xna.Framework;

namespace DemoScreensinc
{
    public struct v3PositionNormal
    {
        public Vector3 position;
        public Vector3 normal;

        public v3PositionNormal(Vector3 _pos, Vector3 _normal)
        {
            position = _pos;
            normal = _normal;
        }
    }
}
