/*
 * Checks the DemoScreensinc parts that can be tested without a window: ShatteredTiming's fades and
 * explosion, the clamping lerp, the bouncing shape's path, and the vertex data of the Mondriaan,
 * cube-face, floor and particle meshes. It also checks the list sizes of the ball generator. The
 * last test also needs a graphics device, which it gets from GameThread.WithGame, to run the
 * texture helpers of both extension classes. Each test builds its own objects, and the expected
 * values are worked out from the constructor arguments.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DemoScreensinc;
using Xunit;

namespace ModelTest.Tests
{
    /// <summary>
    /// DemoScreensinc: timings, lerps, the bouncing shapes and the demo meshes.
    /// </summary>
    public class DemoScreensincTests
    {
        [Fact]
        public void ShatteredTimingFadesInHoldsFadesOutAndExplodesFromItsStart()
        {
            // With times 2, 4, 6, 8 and 12, the shape is hidden at 1. At 3 it is halfway through
            // the fade-in from 2 to 4, and at 7 it is fully shown. At 10 it is halfway through the
            // fade-out from 8 to 12, and at 12 it is gone. It explodes from 6 onwards, however
            // late.
            var timing = new ShatteredTiming(null, Vector2.Zero, 2, 4, 6, 8, 12);
            Assert.Equal(0f, timing.getVisibility(1));
            Assert.Equal(0.5f, timing.getVisibility(3));
            Assert.Equal(1f, timing.getVisibility(7));
            Assert.Equal(0.5f, timing.getVisibility(10));
            Assert.Equal(0f, timing.getVisibility(12));
            Assert.False(timing.mustexplode(5.9f));
            Assert.True(timing.mustexplode(6));
            Assert.True(timing.mustexplode(100));
        }

        [Fact]
        public void LerpClampsOutsideItsRange()
        {
            // Between 0 and 10, t = 2.5 is a quarter of the way, so it gives a quarter of 0..100,
            // which is 25. Values of t below or above the range give the end values.
            Assert.Equal(25f, clsLerpBetter.DoLerp(0, 10, 0, 100, 2.5f));
            Assert.Equal(0f, clsLerpBetter.DoLerp(0, 10, 0, 100, -1));
            Assert.Equal(100f, clsLerpBetter.DoLerp(0, 10, 0, 100, 11));
            // clsDemoScreen1's cube faces drop from 20 to 0 between 23 and 29 seconds.
            Assert.Equal(10f, clsLerpBetter.DoLerp(23, 29, 20, 0, 26));
        }

        [Fact]
        public void BouncingShapeAppearsAtItsStartAndMovesLeftInArcs()
        {
            // From time 2 the shape starts at x = 32 and moves left 4 per second, reaching 30
            // after half a second and 27 after 1.25 seconds. It stays at z = 5 and is 10 high at
            // 2.5.
            var shape = new BallAndParticles(null, null, 2, 1, 5, 4);
            Assert.False(shape.IsVisible(1.9f));
            Assert.True(shape.IsVisible(2));
            Assert.Equal(new Vector3(32, 0, 5), shape.getPosition(2));
            Assert.Equal(new Vector3(30, 10, 5), shape.getPosition(2.5f));
            Assert.Equal(32 - 1.25f * 4, shape.getPosition(3.25f).X);

            float rotx = shape.rotx;
            // Each Update adds rotxspeed to rotx.
            shape.Update();
            Assert.Equal(rotx + shape.rotxspeed, shape.rotx);
        }

        [Fact]
        public void MondriaanBuildsAPointAndTwoBarsPerPointEveryFrame()
        {
            var mondriaan = new clsDemoScreenMondriaan();
            // CalcWhole fills 180 vertices: six each for ten points at z = -4, then six each for
            // twenty bars at z = -4.001, just behind them. Every vertex lies within x = ±1.33, and
            // the first one is light grey.
            mondriaan.CalcWhole();

            Assert.Equal(10 * 6 + 10 * 2 * 6, mondriaan.vertices.Length);
            Assert.All(mondriaan.vertices.Take(60), v => Assert.Equal(-4f, v.Position.Z));
            Assert.All(mondriaan.vertices.Skip(60), v => Assert.Equal(-4.001f, v.Position.Z));
            Assert.All(mondriaan.vertices, v => Assert.InRange(v.Position.X, -1.33f, 1.33f));
            Assert.Equal(new Color(192, 192, 192, 255), mondriaan.vertices[0].Color);
        }

        [Fact]
        public void CubeFaceIsAnEighteenByEighteenGridSpanningItsEdges()
        {
            // The face starts at corner (-1, -1, -1) and is spanned by edges (2, 0, 0) and (0, 2,
            // 0). That gives 18 × 18 vertices and 17 × 17 cells of six indices each, running from
            // the start corner to (1, 1, -1). Vertex 5 faces +Z with its tangent along +X.
            var face = new clsDemoScreenCubeTwister(new Vector3(-1, -1, -1), new Vector3(2, 0, 0), new Vector3(0, 2, 0), Matrix.Identity, 0);

            Assert.Equal(18 * 18, face.vertices.Length);
            Assert.Equal(17 * 17 * 6, face.indices.Length);
            Assert.Equal(18 * 18 - 1, face.indices.Max());
            Assert.Equal(new Vector3(-1, -1, -1), face.vertices[0].Position);
            Assert.Equal(new Vector3(1, 1, -1), face.vertices[18 * 18 - 1].Position);
            Assert.Equal(1f, face.vertices[5].Normal.Z, 4);
            Assert.Equal(1f, face.vertices[5].Tangent.X, 4);

            // With the last argument 1, the far corner keeps height 1 and distance √2 from the Y
            // axis, as a turn about Y would leave it. Its x is no longer 1.
            var twisted = new clsDemoScreenCubeTwister(new Vector3(-1, -1, -1), new Vector3(2, 0, 0), new Vector3(0, 2, 0), Matrix.Identity, 1);
            Vector3 corner = twisted.vertices[18 * 18 - 1].Position;
            Assert.Equal(1f, corner.Y, 4);
            Assert.Equal(2f, corner.X * corner.X + corner.Z * corner.Z, 4);
            Assert.NotEqual(1f, corner.X, 2);
        }

        [Fact]
        public void FloorIsOneQuadWithATangentAlongU()
        {
            // One quad at height -4, with vertex 3 at (30, -4, 0) and texture coordinate (1, 1).
            // Neither the tangent nor the normal is unit length: the tangent is 60 long and the
            // normal 3600, but they are perpendicular.
            var floor = new clsDemoScreenFloor(-4, -30, 30, -60, 0);

            Assert.Equal(new[] { 0, 1, 2, 1, 3, 2 }, floor.indices);
            Assert.All(floor.vertices, v => Assert.Equal(-4f, v.Position.Y));
            Assert.Equal(new Vector3(30, -4, 0), floor.vertices[3].Position);
            Assert.Equal(new Vector3(60, 0, 0), floor.vertices[0].Tangent);
            // Up, towards the light above the floor.
            Assert.Equal(new Vector3(0, 3600, 0), floor.vertices[0].Normal);
            Assert.Equal(0f, Vector3.Dot(floor.vertices[0].Normal, floor.vertices[0].Tangent));
            Assert.Equal(new Vector2(1, 1), floor.vertices[3].TextureCoordinate);
        }

        [Fact]
        public void AroundShapeScattersParticlesInsideItsTriangle()
        {
            // A unit right triangle in the z = 0 plane, with every corner's normal along +Z.
            var corners = new[] { Vector3.Zero, Vector3.UnitX, Vector3.UnitY }
                .Select(p => new Qualetix.VertexPositionNormalTextureTangent(p, Vector3.UnitZ, Vector2.Zero, Vector3.UnitX)).ToArray();
            var shape = new clsAroundShape(corners, new[] { 0, 1, 2 });

            Assert.Equal(500, shape.lstParticles.Count);
            // Points of a 15-step grid strictly before the far edge x + y = 1.
            Assert.All(shape.lstParticles, p => Assert.InRange(p.position.X + p.position.Y, 0f, 14f / 15 + 1e-5f));
            // At least one particle lies in the half of the triangle nearest the origin, so the
            // particles are not all bunched at the far edge.
            Assert.Contains(shape.lstParticles, p => p.position.X + p.position.Y < 0.5f);
            Assert.All(shape.lstParticles, p => Assert.Equal(Vector3.UnitZ, p.normal));
        }

        [Fact]
        public void BallOfSixStepsFitsItsLists()
        {
            var ball = new clsGenerateBall(6);
            // 12 × 4096 × 3 indices, where 4096 is 4 to the 6th for the six steps. The largest
            // index still points at an existing vertex.
            Assert.Equal(12 * 4096 * 3, ball.uniqueIndexCount);
            Assert.InRange(ball.uniqueIndexList.Max(), 0, ball.uniqueVertexCount - 1);
        }

        [Fact]
        public void TextureHelpersFlipRotateAndConvert()
        {
            GameThread.WithGame(game =>
            {
                var device = game.GraphicsDevice;
                var texture = new Texture2D(device, 2, 2);
                // Red values 10, 20 on the top row and 30, 40 below: FlipX swaps within each row,
                // and Rotate180 reverses all four.
                texture.SetData(new[] { new Color(10, 0, 0), new Color(20, 0, 0), new Color(30, 0, 0), new Color(40, 0, 0) });
                var pixels = new Color[4];

                DemoScreensinc.clsExtensions.FlipX(texture).GetData(pixels);
                Assert.Equal(new byte[] { 20, 10, 40, 30 }, pixels.Select(c => c.R));
                DemoScreensinc.clsExtensions.Rotate180(texture).GetData(pixels);
                Assert.Equal(new byte[] { 40, 30, 20, 10 }, pixels.Select(c => c.R));
                ModelTest.clsExtensions.FlipX(texture).GetData(pixels);
                Assert.Equal(new byte[] { 20, 10, 40, 30 }, pixels.Select(c => c.R));

                // Heights rise 10 to the right and 20 downwards, and wrap at the edges; flat ground
                // points straight up, and slopes past the clamp keep the up channel at 128.
                var heights = new[] { new byte[] { 10, 20, 30, 40 }, new byte[] { 50, 50, 50, 50 }, new byte[] { 200, 0, 200, 0 } };
                var expected = new[]
                {
                    new[] { new Color(118, 148, 253), new Color(138, 148, 253), new Color(118, 108, 253), new Color(138, 108, 253) },
                    new[] { new Color(128, 128, 255), new Color(128, 128, 255), new Color(128, 128, 255), new Color(128, 128, 255) },
                    new[] { new Color(255, 128, 128), new Color(0, 128, 128), new Color(255, 128, 128), new Color(0, 128, 128) },
                };
                // Each height case must give the same colours from both classes'
                // ConvertHeightmapToBumpmap.
                for (int i = 0; i < heights.Length; i++)
                {
                    texture.SetData(heights[i].Select(r => new Color(r, 0, 0)).ToArray());
                    DemoScreensinc.clsExtensions.ConvertHeightmapToBumpmap(texture, 2).GetData(pixels);
                    Assert.Equal(expected[i], pixels);
                    ModelTest.clsExtensions.ConvertHeightmapToBumpmap(texture, 2).GetData(pixels);
                    Assert.Equal(expected[i], pixels);
                }

                // Each pixel's red value r becomes (r, r, r, r): black turns fully transparent,
                // 128 gives half-transparent grey, and pure red becomes opaque white, just as
                // white stays white.
                texture.SetData(new[] { Color.Black, Color.White, new Color(128, 0, 0), Color.Red });
                texture.t2dBlackAndWhite2TransparentAndWhite();
                texture.GetData(pixels);
                Assert.Equal(new[] { new Color(0, 0, 0, 0), Color.White, new Color(128, 128, 128, 128), Color.White }, pixels);
            });
        }
    }
}
