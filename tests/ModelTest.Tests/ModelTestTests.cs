/*
 * Checks the options file, the start menu, the door state machine, the camera's door animation and
 * the start position. Options tests run inside a fresh temporary folder that InTempFolder makes
 * current, because clsXMLOptions reads and writes options.xml by a relative path. The menu test
 * needs a real graphics device and the built content, so it runs through GameThread.WithGame.
 * Doors, camera and start position are built and driven by hand with no game. The current
 * directory is shared by the whole process, so these tests rely on the assembly-wide setting that
 * turns test parallelization off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Galvaria;
using Qualetix;
using Xunit;

namespace ModelTest.Tests
{
    /// <summary>
    /// ModelTest: options, menu, doors, the camera's door animation and the start position.
    /// </summary>
    public class ModelTestTests
    {
        /// <summary>
        /// Music on, mouse shown as default and a last display of 800 by 600; the test expects each
        /// value back as the same string.
        /// </summary>
        const string Options = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<options><playmusic>true</playmusic><displaymouse>default</displaymouse><lastdisplay><width>800</width><height>600</height></lastdisplay></options>";

        static void InTempFolder(Action body)
        {
            // Saved so the process's working directory can be put back once the body has run.
            string old = Directory.GetCurrentDirectory();
            // A new GUID per call gives each run its own empty folder, so no earlier options.xml
            // can be read by mistake.
            string folder = Path.Combine(Path.GetTempPath(), "options-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            try
            {
                Directory.SetCurrentDirectory(folder);
                body();
            }
            finally
            {
                // Restored before the delete so the folder being removed is no longer the working
                // directory; the finally block does this even when an assertion in the body fails.
                Directory.SetCurrentDirectory(old);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void OptionsAreReadChangedAndWrittenBack()
        {
            InTempFolder(() =>
            {
                File.WriteAllText("options.xml", Options);
                var options = new clsXMLOptions();
                Assert.Equal("true", options.PlayMusic);
                Assert.Equal("default", options.DisplayMouse);
                Assert.Equal("800", options.LastDisplayWidth);
                Assert.Equal("600", options.LastDisplayHeight);

                // -1 by -1 is how the display list writes its windowed entry, so these values
                // select windowed mode.
                options.PlayMusic = "false";
                options.DisplayMouse = "none";
                options.LastDisplayWidth = "-1";
                options.LastDisplayHeight = "-1";
                options.WriteIt();

                // A second instance re-reads the file, proving that WriteIt stored the changes
                // rather than only changing fields in memory.
                var again = new clsXMLOptions();
                Assert.Equal("false", again.PlayMusic);
                Assert.Equal("none", again.DisplayMouse);
                Assert.Equal("-1", again.LastDisplayWidth);
                Assert.Equal("-1", again.LastDisplayHeight);

                File.Delete("options.xml");
                // With no file, construction throws instead of falling back to defaults.
                Assert.Throws<FileNotFoundException>(() => new clsXMLOptions());
            });
        }

        [Fact]
        public void MenuFallsBackToTheLastModeAndLaysOutItsRows()
        {
            GameThread.WithGame(game =>
            {
                var device = game.GraphicsDevice;
                // Read from options.xml in the output folder, which WithGame makes current; that
                // file leads the screen to the windowed entry, whose width is -1.
                var options = new clsXMLOptions();
                DisplayModeCollection modes = device.Adapter.SupportedDisplayModes;

                var windowed = new clsScreen0(modes, options);
                Assert.Equal(-1, windowed.chosenWH.Width);

                // No adapter mode is 12345 wide, so the screen falls back to the last mode of the
                // list that clsDisplayModes builds from the same modes. The change is only in
                // memory and is undone right after.
                options.LastDisplayWidth = "12345";
                var unknown = new clsScreen0(modes, options);
                var all = new clsDisplayModes();
                all.Addit(modes);
                Assert.Equal(all.GetLastDisplayMode(), unknown.chosenWH);
                options.LastDisplayWidth = "-1";

                // The rows are inspected after one Draw, so their names and positions are those of
                // a drawn frame.
                windowed.LoadContent(game.Content, device);
                windowed.Draw(new GameTime(), new SpriteBatch(device), device);
                // Five fixed rows plus one per display mode; the list begins with the windowed
                // entry, which is why row 5, the first mode row, has width -1.
                Assert.Equal(5 + all.screenmodes.Count, windowed.rows.Count);
                Assert.Equal("music", windowed.rows[2].name);
                Assert.Equal("display mouse", windowed.rows[3].name);
                Assert.Equal("displaymode", windowed.rows[5].name);
                Assert.Equal(-1, windowed.rows[5].wh.Width);
                // Rows stack with no gaps: each row starts at the y where the one above it ends.
                for (int i = 1; i < windowed.rows.Count; i++)
                {
                    Assert.Equal(windowed.rows[i - 1].toy, windowed.rows[i].fromy);
                }

                // No click and no Enter: nothing is chosen.
                windowed.Update(new GameTime(), device);
                // PlayMusic still holds the value read from the file, since no row was activated.
                Assert.False(windowed.pressedstart);
                Assert.Equal("true", options.PlayMusic);
            });
        }

        [Fact]
        public void DoorsOpenOneAtATimeAndCloseAgain()
        {
            // One Update makes door 2 current and wanted but not yet open; the next one opens it,
            // and 120 more take its height to the full 1.
            var doors = new clsScreen1Doors();
            doors.OpenOnlyDoor(2);
            doors.Update();
            Assert.Equal(2, doors.doorid);
            Assert.False(doors.DoorIsOpen(2));
            Assert.True(doors.DoorIsWanted(2));
            doors.Update();
            Assert.True(doors.DoorIsOpen(2));
            for (int i = 0; i < 120; i++) doors.Update();
            Assert.Equal(1f, doors.doorheight);

            // Switching lowers door 2 first and only then raises door 3.
            doors.OpenOnlyDoor(3);
            // After 50 updates door 2 is still on its way down and door 3 has not started; by 110
            // updates door 3 is the current door.
            for (int i = 0; i < 50; i++) doors.Update();
            Assert.True(doors.DoorIsOpen(2));
            Assert.False(doors.DoorIsOpen(3));
            for (int i = 0; i < 60; i++) doors.Update();
            Assert.Equal(3, doors.doorid);
            for (int i = 0; i < 120; i++) doors.Update();
            Assert.Equal(1f, doors.doorheight);

            // CloseDoor clears the wish at once; the door itself needs further updates to come
            // down.
            doors.CloseDoor();
            Assert.False(doors.DoorIsWanted(3));
            for (int i = 0; i < 120; i++) doors.Update();
            Assert.False(doors.DoorIsOpen(3));

            // EnterDoor toggles: the first call wants door 3, and a second call on the same door
            // drops the wish.
            doors.EnterDoor(3);
            Assert.True(doors.DoorIsWanted(3));
            doors.EnterDoor(3);
            Assert.False(doors.DoorIsWanted(3));
        }

        [Fact]
        public void CameraEntersADoorStaysInsideThenQuitsAndLeaves()
        {
            var quakecam = new clsQuakeCam();
            var totalcam = new clsTotalCam(quakecam);
            // A wall line from (0,0) to (10,0); the camera goes inside at its midpoint (5,0), with
            // the line's second coordinate mapped to Z.
            var door = new Line(0, 0, 10, 0, "red", LineMode.wall, "door0");

            totalcam.StartAnim(door, 5);
            Assert.Equal(TotalCamMode.EnteringDoor, totalcam.special_animating);
            // Entering takes exactly 200 updates: after 199 the mode is unchanged, and the 200th
            // switches to InsideDoor.
            for (int i = 0; i < 199; i++) totalcam.Update(null);
            Assert.Equal(TotalCamMode.EnteringDoor, totalcam.special_animating);
            totalcam.Update(null);
            Assert.Equal(TotalCamMode.InsideDoor, totalcam.special_animating);
            // Inside, the camera sits at the midpoint (5, _, 0) at height 4 and stays in this mode
            // on further updates.
            Assert.Equal(new Vector3(5, 4, 0), totalcam.CalcPosition());
            totalcam.Update(null);
            Assert.Equal(TotalCamMode.InsideDoor, totalcam.special_animating);

            // What Space does inside the door.
            totalcam.special_animating = TotalCamMode.BeginQuitAnimation;
            // The quit runs in stages: one update turns BeginQuitAnimation into QuitAnimation,
            // five more start LeavingDoor and 50 more reach LeftDoor.
            totalcam.Update(null);
            Assert.Equal(TotalCamMode.QuitAnimation, totalcam.special_animating);
            for (int i = 0; i < 5; i++) totalcam.Update(null);
            Assert.Equal(TotalCamMode.LeavingDoor, totalcam.special_animating);
            for (int i = 0; i < 50; i++) totalcam.Update(null);
            Assert.Equal(TotalCamMode.LeftDoor, totalcam.special_animating);

            // Back at the quake cam, placed 8 units out in front of the door.
            Assert.Equal(quakecam.position, totalcam.CalcPosition());
            Assert.Equal(4f, quakecam.position.Y);
            // Distance is measured in the XZ plane from the door midpoint (5,0), to four decimal
            // places.
            Assert.Equal(8f, Vector2.Distance(new Vector2(quakecam.position.X, quakecam.position.Z), new Vector2(5, 0)), 4);
        }

        [Fact]
        public void StartPositionIsTheCentreOfTheStartPatchOnTheFloor()
        {
            // No game or device is needed to compute the start position.
            var screen1 = new clsScreen1(new clsQuakeCam(), new clsVolumeChooser());
            Vector3 start = screen1.GenerateStartPos();

            // Reference point at radius 42.5 on the negative X axis, turned by 1.5/20 of a full
            // turn (27 degrees).
            Vector3 middle = new Vector3(-42.5f, 0, 0).Vector3RotateY(MathHelper.TwoPi * 1.5f / 20);
            Assert.Equal(0f, start.Y);
            Assert.Equal(Math.Atan2(middle.Z, middle.X), Math.Atan2(start.Z, start.X), 4);
            // The start has the same direction as the reference point, lies on the floor, and is
            // between 41 and 42.5 from the origin.
            Assert.InRange(start.Length(), 41f, 42.5f);

            // A ring of four parts spanning from (-50,0,0) to (-35,0,0), with the second part
            // named Hidden.
            var ring = new clsTorusBump(null, new Vector3(-50, 0, 0), new Vector3(-35, 0, 0), 4, new List<TORUSBUMPPART>
            {
                TORUSBUMPPART.Default(), new TORUSBUMPPART(false, "Hidden", 0, 0, 1, 1), TORUSBUMPPART.Default(), TORUSBUMPPART.Default(),
            }, false);
            TORUSBUMPRESULTPART hidden = ring.GetResultPartByName("Hidden");
            // The second of four parts begins a quarter turn round: index 1 × 2π/4 = π/2, applied
            // to the outer point (-50,0,0).
            Assert.Equal(new Vector3(-50, 0, 0).Vector3RotateY(MathHelper.PiOver2), hidden.p1);
            // An unknown name gives a result whose name is null, rather than an exception.
            Assert.Null(ring.GetResultPartByName("Missing").name);
            // This ring has no vertex array.
            Assert.Null(ring.vertices);
        }
    }
}
