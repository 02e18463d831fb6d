/*
 * Drives Galvaria's collision code with small, hand-built wall sets and checks the
 * LastProcessReturn it gives back. clsCollideWhole.Calc takes a direction, then a position, just
 * as the tests pass it. clsCollideLastProcess.LastProcess is also run on its own with lines
 * already marked as collisions. Each test builds a fresh world, so nothing carries over between
 * tests. Within the first test, several calls share one world, and the later asserts check that
 * each call clears what the earlier ones left.
 */
using System;
using System.Linq;
using Galvaria;
using Xunit;

namespace ModelTest.Tests
{
    /// <summary>
    /// Galvaria: walking into walls through clsCollideWhole, as clsQuakeCam.Update uses it.
    /// </summary>
    public class CollisionTests
    {
        static clsCollideWhole World(params Line[] walls)
        {
            // The walls go into one clsLinesCol, and the new clsCollideWhole gets it as lcLines.
            var lines = new clsLinesCol();
            lines.lstLines.AddRange(walls);
            return new clsCollideWhole { lcLines = lines };
        }

        static Line Wall(float x1, float y1, float x2, float y2)
        {
            return new Line(x1, y1, x2, y2, "red", LineMode.wall);
        }

        [Fact]
        public void WalkingIntoAWallIsStoppedOrSlidAlongItAndAFreeMovePasses()
        {
            // A wall along y = 0 from x = -10 to x = 10; the moves below start 1.5 above it.
            var whole = World(Wall(-10, 0, 10, 0));

            // Moving straight down: the returned line ends back at the start (0, 1.5), so the move
            // is stopped, and exactly one wall is recorded as hit.
            LastProcessReturn straight = whole.Calc(0, -1, 0, 1.5f);
            Assert.True(straight.foundcollision);
            Assert.Equal(0f, straight.line.Value.X2, 4);
            Assert.Equal(1.5f, straight.line.Value.Y2, 4);
            Assert.Single(whole.lstCollidedLines);

            // d is the component of a unit vector at 45 degrees, moving down and right. The result
            // keeps x = d but y = 1.5, so only the part along the wall remains.
            float d = (float)Math.Sqrt(0.5);
            LastProcessReturn diagonal = whole.Calc(d, -d, 0, 1.5f);
            Assert.True(diagonal.foundcollision);
            Assert.Equal(d, diagonal.line.Value.X2, 4);
            Assert.Equal(1.5f, diagonal.line.Value.Y2, 4);

            // From 5 above, the same downward move is free, and this call empties the list of hit
            // walls.
            LastProcessReturn free = whole.Calc(0, -1, 0, 5f);
            Assert.False(free.foundcollision);
            Assert.Null(free.line);
            Assert.Empty(whole.lstCollidedLines);
            // The slide lines of earlier calls are gone again.
            Assert.DoesNotContain(whole.lcLines.lstLines, l => l.Linemode == LineMode.collision);
        }

        [Fact]
        public void MovesAwayFromAWallOrBesideItsSpanAreNotStopped()
        {
            var whole = World(Wall(-10, 0, 10, 0));
            // Moving up, moving sideways parallel to the wall, and moving down at x = 15 (past the
            // wall's end at 10) all pass.
            Assert.False(whole.Calc(0, 1, 0, 1.5f).foundcollision);
            Assert.False(whole.Calc(1, 0, 0, 1.5f).foundcollision);
            Assert.False(whole.Calc(0, -1, 15, 1.5f).foundcollision);
        }

        [Fact]
        public void AWallEndBendsTheMoveAroundTheCorner()
        {
            var whole = World(Wall(-10, 0, 10, 0));
            var corner = new MyFPoint(10, 0);
            // The start is right of the wall's end and 0.5 above its line, moving left straight at
            // the end point.
            var start = new MyFPoint(11.5f, 0.5f);

            LastProcessReturn bent = whole.Calc(-1, 0, start.X, start.Y);

            Assert.True(bent.foundcollision);
            Assert.Empty(whole.lstCollidedLines);
            Assert.Equal(5, whole.collpointresults.Length);
            Assert.Equal(corner.X, whole.collpointcenter.X);
            MyFPoint end = bent.line.Value.GetPoint2();
            // The end must lie up and to the left of the start, and no nearer the corner than the
            // start, within 0.001.
            Assert.True(end.Y > start.Y);
            Assert.True(end.X < start.X);
            Assert.True(end.Distance(corner) >= start.Distance(corner) - 0.001f);
        }

        [Fact]
        public void AnInnerCornerHitOnBothSidesStopsTheMove()
        {
            // Two walls crossing at the origin; the diagonal move from (1, 1) towards the origin
            // hits both, so no move line is returned.
            var whole = World(Wall(-10, 0, 10, 0), Wall(0, -10, 0, 10));
            float d = (float)Math.Sqrt(0.5);

            LastProcessReturn trapped = whole.Calc(-d, -d, 1, 1);

            Assert.True(trapped.foundcollision);
            Assert.Null(trapped.line);
            Assert.Equal(2, whole.lstCollidedLines.Count);
        }

        static LastProcessReturn LastProcess(params Line[] collisions)
        {
            var lines = new clsLinesCol();
            // Line is a value type (its results come back through .Value), so the lambda sets
            // Linemode on its own copy and returns that copy to be added.
            lines.lstLines.AddRange(collisions.Select(l => { l.Linemode = LineMode.collision; return l; }));
            lines.SetPlayer(1, 1);
            return new clsCollideLastProcess { lines = lines, rotation = 0 }.LastProcess();
        }

        [Fact]
        public void LastProcessPicksTheOuterLineWhenAllPointOneWay()
        {
            // Both lines leave the player at (1, 1) towards the left. The one reaching further
            // out, to (-1, 1.5), is returned, and setpaused is set.
            LastProcessReturn left = LastProcess(new Line(1, 1, 0, 2, "", LineMode.wall), new Line(1, 1, -1, 1.5f, "", LineMode.wall));
            Assert.True(left.setpaused);
            Assert.Equal(-1f, left.line.Value.X2, 4);
            Assert.Equal(1.5f, left.line.Value.Y2, 4);

            // To the right, the line reaching x = 3 is returned over the one ending at x = 2.
            LastProcessReturn right = LastProcess(new Line(1, 1, 2, 2, "", LineMode.wall), new Line(1, 1, 3, 1.5f, "", LineMode.wall));
            Assert.True(right.setpaused);
            Assert.Equal(3f, right.line.Value.X2, 4);

            // With no collision lines nothing is found; a single line counts as a collision but
            // does not pause.
            LastProcessReturn none = LastProcess();
            Assert.False(none.foundcollision);

            LastProcessReturn one = LastProcess(new Line(1, 1, 0, 2, "", LineMode.wall));
            Assert.True(one.foundcollision);
            Assert.False(one.setpaused);
        }

        [Fact]
        public void TheMoveLineStaysFirstAndCollisionLinesAreRemoved()
        {
            var lines = new clsLinesCol();
            lines.lstLines.Add(new Line(0, 0, 1, 1, "white", LineMode.collision));
            lines.lstLines.Add(Wall(0, 0, 5, 0));
            // After SetMoveDestination(2, 3, 1, -1) and the removal of collision data, the white
            // collision line is gone. The move line sits first, holding the second argument as X2
            // and the first as Y2.
            lines.SetMoveDestination(2, 3, 1, -1);
            lines.LinesRemoveCollisiondata();

            Assert.Equal(2, lines.lstLines.Count);
            Assert.Equal(LineMode.movedestination, lines.lstLines[0].Linemode);
            Assert.Equal(3f, lines.lstLines[0].X2);
            Assert.Equal(2f, lines.lstLines[0].Y2);
        }
    }
}
