/*
 * Resolves one move of a player against a set of wall segments. clsCollideWhole.Calc refreshes the
 * shared clsLinesCol, which holds the player position and the move line at index 0. It asks
 * clsCollide2Wall whether the move runs into the side of any wall, and only if none does, asks
 * clsCollide2Point whether the player is within radius of a wall end. Each hit is appended to the
 * shared list as a LineMode.collision line: either a slide line along the wall, or a chord of a
 * path bent around a wall end. clsCollideLastProcess then reads all collision lines in a frame
 * aligned with the move and picks one to return. Line is a struct, so every transform works on a
 * copy and must be written back to take effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvaria
{
    /// <summary>
    /// Result of one collision pass: line is the chosen collision line in world coordinates or
    /// null, foundcollision tells whether any collision line existed, and setpaused is true only
    /// when one line was picked out of several lying to the same side.
    /// </summary>
    public struct LastProcessReturn
    {
        public Line? line;

        public bool foundcollision;

        public bool setpaused;

        public LastProcessReturn(Line? newline, bool newfoundcollision, bool newsetpaused)
        {
            this.line = newline;
            this.foundcollision = newfoundcollision;
            this.setpaused = newsetpaused;
        }
    }

    public enum CalcMode
    {
        JustPaint, 

        CalcCollision
    }

    public enum DrawResult
    {
        None, 

        Collision
    }

    /// <summary>
    /// Runs the whole collision pipeline; lcLines must be assigned before Calc is called, since
    /// Calc uses it without a null check.
    /// </summary>
    public class clsCollideWhole
    {
        public clsLinesCol lcLines;

        /// <summary>
        /// Sub-step segments of the last wall-end slide found by Calc, or null when there was none;
        /// these segments are not added to lcLines, only their start-to-end chord is.
        /// </summary>
        public Line[] collpointresults;

        /// <summary>
        /// Wall end that produced collpointresults; reset to (0,0) on every Calc.
        /// </summary>
        public MyFPoint collpointcenter = new MyFPoint(0f, 0f);

        private clsCollide2Wall c2wCollide = new clsCollide2Wall();

        private clsCollide2Point c2pCollide = new clsCollide2Point();

        private clsCollideLastProcess clpCollide = new clsCollideLastProcess();

        /// <summary>
        /// Walls whose side the move ran into during the latest Calc; cleared at the start of each
        /// call.
        /// </summary>
        public List<Line> lstCollidedLines = new List<Line>();

        public clsCollideWhole()
        {
        }

        /// <summary>
        /// Takes the intended move vector and the player position, rebuilds the collision lines
        /// from scratch, then returns the LastProcess verdict. Walls are read from index 1 onward
        /// because index 0 holds the move line.
        /// </summary>
        public LastProcessReturn Calc(float vectorX, float vectorY, float playerx, float playery)
        {
            // Drops the previous call's collision lines so they are neither tested as walls nor
            // counted by LastProcess; walls and the move line keep their order.
            this.lcLines.LinesRemoveCollisiondata();
            this.lcLines.SetPlayer(playerx, playery);
            this.lcLines.SetMoveDestination(playerx, playery, vectorX, vectorY);
            this.c2wCollide.lines = this.lcLines;
            this.c2pCollide.lines = this.lcLines;
            this.clpCollide.lines = this.lcLines;
            // Rotation that turns the move vector onto positive Y: for a move of (3,4) it maps
            // (3,4) to (0,5), so in that frame X is the sideways offset from the move.
            this.clpCollide.rotation = (float)(-Math.Atan2(vectorX, vectorY));
            this.lstCollidedLines.Clear();
            // Count is taken before the loops, so collision lines appended to lstLines during them
            // are never themselves tested as walls.
            int count = this.lcLines.lstLines.Count;
            for (int i = 1; i < count; i++)
            {
                Line wallLine = this.lcLines.lstLines[i];
                // Each wall gets its own frame: origin at its first point and a rotation chosen so
                // the wall runs along positive Y.
                this.c2wCollide.SetCenter(wallLine.X1, wallLine.Y1);
                this.c2wCollide.rotation = (float)(-Math.Atan2(wallLine.CalcDX(), wallLine.CalcDY()));
                DrawResult drawResult = this.c2wCollide.TestCollidingToWall(wallLine);
                if (drawResult == DrawResult.Collision)
                {
                    this.lstCollidedLines.Add(wallLine);
                }
            }
            // Wall ends are only checked when no wall side was hit, so a side hit takes precedence
            // over any end.
            this.collpointresults = null;
            this.collpointcenter = new MyFPoint(0f, 0f);
            if (this.lstCollidedLines.Count == 0)
            {
                for (int j = 1; j < count; j++)
                {
                    Line line = this.lcLines.lstLines[j];
                    // Both ends of every wall are tested; if several ends lie within radius, each
                    // adds its own purple chord, while collpointcenter and collpointresults keep
                    // only the last one.
                    DrawResult endResult = this.c2pCollide.TestCollidingToWallEnds(line.GetPoint1());
                    if (endResult == DrawResult.Collision)
                    {
                        this.c2pCollide.SetCenter(line.GetPoint1().X, line.GetPoint1().Y);
                        // CalcColliding returns null only when its lines field is null, and that
                        // field was assigned above, so five segments are expected here.
                        Line[] cornerLines1 = this.c2pCollide.CalcColliding();
                        if (cornerLines1 != null)
                        {
                            this.collpointcenter = line.GetPoint1();
                            this.collpointresults = cornerLines1;
                            int cornerCount1 = cornerLines1.Count<Line>();
                            MyFPoint startPoint1 = cornerLines1[0].GetPoint1();
                            MyFPoint endPoint1 = cornerLines1[cornerCount1 - 1].GetPoint2();
                            // The five sub-steps are collapsed into one collision line from the
                            // first segment's start to the last segment's end, which is what
                            // LastProcess sees.
                            this.lcLines.lstLines.Add(new Line(startPoint1, endPoint1, "purple", LineMode.collision, null));
                        }
                    }
                    endResult = this.c2pCollide.TestCollidingToWallEnds(line.GetPoint2());
                    if (endResult == DrawResult.Collision)
                    {
                        this.c2pCollide.SetCenter(line.GetPoint2().X, line.GetPoint2().Y);
                        Line[] cornerLines2 = this.c2pCollide.CalcColliding();
                        if (cornerLines2 != null)
                        {
                            this.collpointcenter = line.GetPoint2();
                            this.collpointresults = cornerLines2;
                            int cornerCount2 = cornerLines2.Count<Line>();
                            MyFPoint startPoint2 = cornerLines2[0].GetPoint1();
                            MyFPoint endPoint2 = cornerLines2[cornerCount2 - 1].GetPoint2();
                            this.lcLines.lstLines.Add(new Line(startPoint2, endPoint2, "purple", LineMode.collision, null));
                        }
                    }
                }
            }
            return this.clpCollide.LastProcess();
        }
    }

    /// <summary>
    /// Picks the final answer from all collision lines. It works in a frame centred on the player
    /// and rotated so the move points along positive Y; Calc sets lines and rotation before calling
    /// LastProcess.
    /// </summary>
    internal class clsCollideLastProcess
    {
        public clsLinesCol lines;

        private string message;

        public float rotation;

        /// <summary>
        /// Appends each line's ToString2 followed by a newline; empty input gives an empty string.
        /// </summary>
        public string Lijnen2String(Line[] inp)
        {
            string str = "";
            foreach (Line line in inp)
            {
                str = string.Concat(str, line.ToString2(), "\n");
            }
            return str;
        }

        /// <summary>
        /// Returns the line whose Unitize-d direction has the smallest X component, the earliest
        /// line winning ties, or null for empty input; the loop starting at 0 just compares inp[0]
        /// with itself.
        /// </summary>
        public Line? MostLeft(Line[] inp)
        {
            Line? result;
            if (inp.Count<Line>() != 0)
            {
                Line best = inp[0];
                for (int i = 0; i < inp.Length; i++)
                {
                    Line line = inp[i];
                    MyFPoint direction = line.CalcD();
                    direction.Unitize();
                    MyFPoint bestDirection = best.CalcD();
                    bestDirection.Unitize();
                    if (direction.X < bestDirection.X)
                    {
                        best = line;
                    }
                }
                result = best;
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Mirror of MostLeft using the largest X component instead, with the same tie and
        /// empty-input rules.
        /// </summary>
        public Line? MostRight(Line[] inp)
        {
            Line? result;
            if (inp.Count<Line>() != 0)
            {
                Line best = inp[0];
                for (int i = 0; i < inp.Length; i++)
                {
                    Line line = inp[i];
                    MyFPoint direction = line.CalcD();
                    direction.Unitize();
                    MyFPoint bestDirection = best.CalcD();
                    bestDirection.Unitize();
                    if (direction.X > bestDirection.X)
                    {
                        best = line;
                    }
                }
                result = best;
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// The outcome depends on how many collision lines exist. None gives (null, false, false).
        /// Exactly one is returned in world coordinates with setpaused false. Several are sorted by
        /// the sign of their X extent in the move frame.
        /// </summary>
        public LastProcessReturn LastProcess()
        {
            this.message = "LastProcess()";
            if (this.lines == null)
            {
                return new LastProcessReturn(null, false, false);
            }
            IEnumerable<Line> collisionQuery =
                from line in this.lines.lstLines
                where line.Linemode == LineMode.collision
                select line;
            // The query runs twice into two arrays; since Line is a struct, transforming
            // localLines leaves originalLines in world coordinates for the single-line return.
            Line[] originalLines = collisionQuery.ToArray<Line>();
            Line[] localLines = collisionQuery.ToArray<Line>();
            for (int i = 0; i < localLines.Count<Line>(); i++)
            {
                Line local = localLines[i];
                // Translate before rotating so the lines turn about the player rather than the
                // world origin.
                local.Add(-this.lines.playerX, -this.lines.playerY);
                local.Rotate(this.rotation);
                localLines[i] = local;
            }
            if (localLines.Count<Line>() == 0)
            {
                this.message = "LastProcess()\nNo collision.";
                return new LastProcessReturn(null, false, false);
            }
            if (localLines.Count<Line>() == 1)
            {
                this.message = "LastProcess()\nOne collision.";
                return new LastProcessReturn(originalLines[0], true, false);
            }
            bool hasLeft = false;
            bool hasRight = false;
            // A line counts as left when its X extent in the move frame is negative and as right
            // otherwise, so a line with zero X extent counts as right.
            for (int j = 0; j < localLines.Length; j++)
            {
                Line line = localLines[j];
                if (line.CalcDX() < 0f)
                {
                    hasLeft = true;
                }
                if (line.CalcDX() >= 0f)
                {
                    hasRight = true;
                }
            }
            // Lines pulling to both sides give no single line to follow, so a collision is
            // reported without one.
            if (hasLeft && hasRight)
            {
                this.message = "LastProcess()\nLeft and right -> Fuik";
                return new LastProcessReturn(null, true, false);
            }
            if (hasLeft)
            {
                // localLines holds at least two lines at this point, so MostLeft returns a value.
                Line leftLine = this.MostLeft(localLines).Value;
                this.message = string.Concat(new string[] { "LastProcess()\nMulti left\n?", leftLine.ToString2(), "\n", this.Lijnen2String(localLines) });
                // Undo the frame in reverse order, rotating back and then translating, so the
                // returned line is in world coordinates.
                leftLine.Rotate(-this.rotation);
                leftLine.Add(this.lines.playerX, this.lines.playerY);
                return new LastProcessReturn(leftLine, true, true);
            }
            if (!hasRight)
            {
                this.message = "LastProcess()\nUnknown";
                return new LastProcessReturn(null, true, false);
            }
            // Reached when every line has zero or positive X extent.
            Line rightLine = this.MostRight(localLines).Value;
            this.message = string.Concat(new string[] { "LastProcess()\nMulti right\n?", rightLine.ToString2(), "\n", this.Lijnen2String(localLines) });
            rightLine.Rotate(-this.rotation);
            rightLine.Add(this.lines.playerX, this.lines.playerY);
            return new LastProcessReturn(rightLine, true, true);
        }
    }

    /// <summary>
    /// Tests whether the move line at index 0 of lines runs into the side of one wall; SetCenter
    /// and rotation must first be set to that wall's frame.
    /// </summary>
    internal class clsCollide2Wall
    {
        public clsLinesCol lines;

        public float cX;

        public float cY;

        public float rotation;

        public void SetCenter(float newx, float newy)
        {
            this.cX = newx;
            this.cY = newy;
        }

        /// <summary>
        /// Copies of the move line and the wall are moved into the wall frame, where the wall lies
        /// on the Y axis and the move start's X is its signed distance from the wall's line. A hit
        /// needs that distance within playerradius, the start's Y inside the wall's Y range, and X
        /// changing toward the wall.
        /// </summary>
        public DrawResult TestCollidingToWall(Line lijn)
        {
            if (this.lines != null)
            {
                Line moveLine = this.lines.lstLines[0];
                List<Line> testLines = new List<Line>();
                testLines.Add(moveLine);
                testLines.Add(lijn);
                // The loop sees two lines: the first pass only stores the transformed move line,
                // and the second tests the wall against it.
                Line? first = null;
                bool passedFirst = false;
                foreach (Line line in testLines)
                {
                    Line transformed = line;
                    transformed.Add(-this.cX, -this.cY);
                    transformed.Rotate(this.rotation);
                    if (!first.HasValue)
                    {
                        first = transformed;
                    }
                    if (passedFirst)
                    {
                        Line firstLine = first.Value;
                        // Example: wall (0,0)-(0,10) gives rotation 0; a move (1.5,4)-(-1,7) with
                        // radius 2 has |1.5| ≤ 2, Y 4 within 0..10, and X falling from a positive
                        // start, so it collides.
                        bool withinRadius = Math.Abs(firstLine.X1) <= this.lines.playerradius;
                        if (transformed.YIsBetween(firstLine.Y1))
                        {
                            if (withinRadius)
                            {
                                bool movingToward = false;
                                // A start exactly on the wall's line (X1 = 0) never counts as
                                // moving toward it.
                                if (firstLine.X1 < 0f && firstLine.X2 > firstLine.X1)
                                {
                                    movingToward = true;
                                }
                                if (firstLine.X1 > 0f && firstLine.X2 < firstLine.X1)
                                {
                                    movingToward = true;
                                }
                                if (!movingToward)
                                {
                                    return DrawResult.None;
                                }
                                // Removing the sideways part leaves only the motion along the
                                // wall: in the example the slide line becomes (1.5,4)-(1.5,7).
                                firstLine.X2 = firstLine.X1;
                                firstLine.Rotate(-this.rotation);
                                firstLine.Add(this.cX, this.cY);
                                firstLine.Linemode = LineMode.collision;
                                firstLine.Color = "white";
                                // Appended to the shared list where LastProcess finds it.
                                this.lines.lstLines.Add(firstLine);
                                return DrawResult.Collision;
                            }
                        }
                    }
                    passedFirst = true;
                }
            }
            return DrawResult.None;
        }
    }

    /// <summary>
    /// Line is a value type: assignments, list reads and foreach variables are copies, so changes
    /// must be stored back, as SetMoveDestination does.
    /// </summary>
    public struct Line
    {
        public float X1;

        public float Y1;

        public float X2;

        public float Y2;

        public object Tag;

        public LineMode Linemode;

        public string Color;

        public Line(float nX1, float nY1, float nX2, float nY2, string nColor, LineMode nLinemode, object nTag = null)
        {
            this.X1 = nX1;
            this.Y1 = nY1;
            this.X2 = nX2;
            this.Y2 = nY2;
            this.Color = nColor;
            this.Linemode = nLinemode;
            this.Tag = nTag;
        }

        public Line(MyFPoint p1, MyFPoint p2, string nColor, LineMode nLinemode, object nTag = null)
        {
            this.X1 = p1.X;
            this.Y1 = p1.Y;
            this.X2 = p2.X;
            this.Y2 = p2.Y;
            this.Color = nColor;
            this.Linemode = nLinemode;
            this.Tag = nTag;
        }

        /// <summary>
        /// Keeps the first point and rescales the direction through Unitize and then
        /// Multiply(newsize), moving the second point to match.
        /// </summary>
        public void SetDeltaSize(float newsize)
        {
            MyFPoint delta = this.CalcD();
            delta.Unitize();
            delta.Multiply(newsize);
            this.SetD(delta);
        }

        public void SetD(MyFPoint delta)
        {
            this.X2 = this.X1 + delta.X;
            this.Y2 = this.Y1 + delta.Y;
        }

        public MyFPoint CalcD()
        {
            return new MyFPoint(this.X2 - this.X1, this.Y2 - this.Y1);
        }

        public float CalcDX()
        {
            return this.X2 - this.X1;
        }

        public float CalcDY()
        {
            return this.Y2 - this.Y1;
        }

        public void Add(float addX, float addY)
        {
            this.X1 += addX;
            this.Y1 += addY;
            this.X2 += addX;
            this.Y2 += addY;
        }

        public MyFPoint GetPoint1()
        {
            return new MyFPoint(this.X1, this.Y1);
        }

        public MyFPoint GetPoint2()
        {
            return new MyFPoint(this.X2, this.Y2);
        }

        /// <summary>
        /// Rotates both points about the origin, so callers translate to the pivot first. The new
        /// values go into locals so each formula reads the original coordinates. With r =
        /// -atan2(dx, dy), direction (3,4) lands on (0,5).
        /// </summary>
        public void Rotate(float rotation)
        {
            float newX1 = (float)(Math.Cos(rotation) * this.X1 + Math.Sin(rotation) * this.Y1);
            float newY1 = (float)(-Math.Sin(rotation) * this.X1 + Math.Cos(rotation) * this.Y1);
            float newX2 = (float)(Math.Cos(rotation) * this.X2 + Math.Sin(rotation) * this.Y2);
            float newY2 = (float)(-Math.Sin(rotation) * this.X2 + Math.Cos(rotation) * this.Y2);
            this.X1 = newX1;
            this.Y1 = newY1;
            this.X2 = newX2;
            this.Y2 = newY2;
        }

        public void Multiply(float mul)
        {
            this.X1 *= mul;
            this.Y1 *= mul;
            this.X2 *= mul;
            this.Y2 *= mul;
        }

        /// <summary>
        /// Inclusive range test that does not depend on which end is lower: with Y1 = 5 and Y2 = 0
        /// it accepts 0 and 5 but not 5.1.
        /// </summary>
        public bool YIsBetween(float YCheck)
        {
            float minY = Math.Min(this.Y1, this.Y2);
            float maxY = Math.Max(this.Y1, this.Y2);
            return (YCheck < minY ? false : YCheck <= maxY);
        }

        /// <summary>
        /// Format is {X1, Y1, X2, Y2} (dx, dy).
        /// </summary>
        public string ToString2()
        {
            return string.Concat(new object[] { "{", this.X1, ", ", this.Y1, ", ", this.X2, ", ", this.Y2, "} (", this.CalcDX(), ", ", this.CalcDY(), ")" });
        }
    }

    /// <summary>
    /// Collision lines are discarded and rebuilt on every Calc; the other modes persist.
    /// </summary>
    public enum LineMode
    {
        wall = 0, 

        movedestination = 1, 

        collision = 2
    }

    /// <summary>
    /// Shared geometry store that all collider classes point to. Index 0 of lstLines must stay the
    /// move line, since the collision code reads it by position and Calc treats indices from 1 as
    /// walls.
    /// </summary>
    public class clsLinesCol
    {
        public List<Line> lstLines = new List<Line>();

        public float movedestVectorX = 1f;

        public float movedestVectorY;

        public float playerX;

        public float playerY;

        /// <summary>
        /// Distance within which a wall side or wall end counts as touched.
        /// </summary>
        public float playerradius = 2f;

        public clsLinesCol()
        {
            this.lstLines.Add(new Line(0f, 0f, 5f, 0f, "black", LineMode.movedestination, null));
        }

        public void SetPlayer(float newx, float newy)
        {
            this.playerX = newx;
            this.playerY = newy;
        }

        /// <summary>
        /// Updates only the first movedestination line, by copy and write-back: (X, Y) becomes the
        /// start and the end is the start plus the vector.
        /// </summary>
        public void SetMoveDestination(float X, float Y, float vectorX, float vectorY)
        {
            this.movedestVectorX = vectorX;
            this.movedestVectorY = vectorY;
            for (int i = 0; i < this.lstLines.Count; i++)
            {
                if (this.lstLines[i].Linemode == LineMode.movedestination)
                {
                    Line line = this.lstLines[i];
                    line.X1 = X;
                    line.Y1 = Y;
                    line.X2 = X + vectorX;
                    line.Y2 = Y + vectorY;
                    this.lstLines[i] = line;
                    return;
                }
            }
        }

        /// <summary>
        /// Builds a new list rather than removing in place, so an earlier reference to lstLines
        /// keeps the old list; the remaining lines keep their order.
        /// </summary>
        public void LinesRemoveCollisiondata()
        {
            this.lstLines = new List<Line>(
                from s in this.lstLines
                where s.Linemode != LineMode.collision
                select s);
        }

        /// <summary>
        /// Shallow copy: Line values are copied, while Tag objects are shared.
        /// </summary>
        public List<Line> Clone()
        {
            List<Line> copy = new List<Line>();
            copy.AddRange(this.lstLines);
            return copy;
        }
    }

    /// <summary>
    /// Handles wall ends: TestCollidingToWallEnds checks proximity, and after SetCenter at that
    /// end, CalcColliding bends the move around it.
    /// </summary>
    internal class clsCollide2Point
    {
        public clsLinesCol lines;

        public float cX;

        public float cY;

        public float rotation;

        public void SetCenter(float newx, float newy)
        {
            this.cX = newx;
            this.cY = newy;
        }

        /// <summary>
        /// One sub-step around the end at (cX, cY). When GetCosAngle between the step and the
        /// direction to that end is negative, the step is returned unchanged. Otherwise the frame
        /// puts the end-to-player direction on positive Y, and Y2 = Y1 drops the radial part.
        /// Example: end (0,0), player (0,2), step (1,-1) gives angle 0 and end point (1,2).
        /// </summary>
        private MyFPoint MoveLine(MyFPoint _playerpos, MyFPoint _playermovement)
        {
            Line line = new Line(_playerpos, _playerpos + _playermovement, "black", LineMode.movedestination, null);
            MyFPoint movement = line.CalcD();
            Line toCenter = line;
            toCenter.X2 = this.cX;
            toCenter.Y2 = this.cY;
            MyFPoint centerDelta = toCenter.CalcD();
            if (movement.GetCosAngle(centerDelta) < 0f)
            {
                return line.GetPoint2();
            }
            float angle = (float)(-Math.Atan2(line.X1 - this.cX, line.Y1 - this.cY));
            line.Add(-this.cX, -this.cY);
            line.Rotate(angle);
            line.Y2 = line.Y1;
            line.Rotate(-angle);
            line.Add(this.cX, this.cY);
            return line.GetPoint2();
        }

        /// <summary>
        /// Splits the move into five steps of one fifth each, feeding each end point into the next
        /// MoveLine call; segments alternate white and red by index, and the result is null when
        /// lines is null.
        /// </summary>
        public Line[] CalcColliding()
        {
            Line[] result;
            if (this.lines == null)
            {
                result = null;
            }
            else
            {
                Line moveLine = this.lines.lstLines[0];
                MyFPoint position = this.lines.lstLines[0].GetPoint1();
                MyFPoint step = moveLine.CalcD();
                step.Multiply(0.2f);
                Line[] segments = new Line[5];
                for (int i = 0; i < 5; i++)
                {
                    string color = "white";
                    if (i % 2 == 1)
                    {
                        color = "red";
                    }
                    MyFPoint previous = position;
                    position = this.MoveLine(position, step);
                    segments[i] = new Line(previous, position, color, LineMode.collision, null);
                }
                result = segments;
            }
            return result;
        }

        /// <summary>
        /// Collision when the player position is no farther than playerradius from the point,
        /// measured with MyFPoint.Distance.
        /// </summary>
        public DrawResult TestCollidingToWallEnds(MyFPoint point)
        {
            if (this.lines != null)
            {
                MyFPoint playerPos = new MyFPoint(this.lines.playerX, this.lines.playerY);
                if (playerPos.Distance(point) <= this.lines.playerradius)
                {
                    return DrawResult.Collision;
                }
            }
            return DrawResult.None;
        }
    }
}
