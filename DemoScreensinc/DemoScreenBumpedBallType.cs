/*
 * Names the shapes a bumped ball can be built as.
 */
using Qualetix;

namespace DemoScreensinc
{
    public enum DemoScreenBumpedBallType
    {
        Ball,
        Hourglass,
        Toll,
        Drop,
        RoundedCube,
        Ton,
        Walnut
    }
}
