/*
 * Integration tests that start the real Game1 inside GameThread.WithGame, step it with
 * RunOneFrame, and read its private fields through Field. The helpers keep the order the game
 * needs. RunLoader runs frames until clsLoaderCollection reports every step done; StartScene then
 * sets screen0's start flag and runs scene frames. CountPixels reads back whatever the last
 * drawing left in the back buffer. Keys are injected by putting them in MonoGame's private
 * keyboard list for one frame. The tests cover the menu, the switch to screen 1, the started scene
 * and its scroller, the packed effects, and the demo screen behind a door.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DemoScreensinc;
using Qualetix;
using Xunit;
using static ModelTest.Tests.GameThread;

namespace ModelTest.Tests
{
    /// <summary>
    /// The jobs that need the window: they start Game1 as Program.Main does and run its frames.
    /// </summary>
    public class GameJobTests
    {
        /// <summary>
        /// Runs frames until the loader has run every step (one step every second frame).
        /// </summary>
        static void RunLoader(Game1 game)
        {
            var loader = Field<clsLoaderCollection>(game, "loadercollection");
            // The loop is capped at 30 frames, so a loader that never finishes fails the assert
            // below instead of hanging the test.
            for (int frame = 0; frame < 30 && !loader.ExecutedAll(); frame++)
            {
                game.RunOneFrame();
            }
            Assert.True(loader.ExecutedAll());
        }

        /// <summary>
        /// Presses start the way Enter does and runs frames of the scene.
        /// </summary>
        static void StartScene(Game1 game, int frames)
        {
            Field<clsScreen0>(game, "screen0").pressedstart = true;
            for (int frame = 0; frame < frames; frame++)
            {
                game.RunOneFrame();
            }
        }

        static int CountPixels(Game1 game, Func<Color, bool> match)
        {
            var pp = game.GraphicsDevice.PresentationParameters;
            // One Color for each back-buffer pixel, width times height, filled from the device and
            // then counted.
            var pixels = new Color[pp.BackBufferWidth * pp.BackBufferHeight];
            game.GraphicsDevice.GetBackBufferData(pixels);
            return pixels.Count(match);
        }

        [Fact]
        public void GameStartsToItsMenuAndTheLoaderRunsItsSteps()
        {
            WithGame(game =>
            {
                // Before any frame has run, the title is set, the start button is hidden and the
                // progress title reads "Loading songs".
                var screen0 = Field<clsScreen0>(game, "screen0");
                Assert.Equal("Torvelix's demo-player", game.Window.Title);
                Assert.False(screen0.showStartButton);
                Assert.Equal("Loading songs", screen0.progresstitle);

                RunLoader(game);
                // One more frame after the loader's last step, then the menu shows its start
                // button at 100 percent, and screenID is still 0.
                game.RunOneFrame();

                Assert.True(screen0.showStartButton);
                Assert.Equal(100f, screen0.fProgressPercent);
                Assert.Equal(-1, screen0.chosenWH.Width);
                Assert.Equal(0L, Field<long>(game, "screenID"));
            });
        }

        /// <summary>
        /// Holds a key for one frame, the way SDL's key events fill MonoGame's key list.
        /// </summary>
        static void PressForOneFrame(Game1 game, Keys key)
        {
            // Reaches the private static Keyboard._keys list through reflection. The finally block
            // removes the key even if the frame throws, so it never stays held. The extra frame
            // then runs with the key released.
            var keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            keys.Add(key);
            try { game.RunOneFrame(); }
            finally { keys.Remove(key); }
            game.RunOneFrame();
        }

        [Fact]
        public void RightArrowReachesTheSceneOnlyOnceLoaded()
        {
            WithGame(game =>
            {
                // Before loading, Right leaves the game on screen 0; once the loader is done,
                // Right moves it to screen 1.
                PressForOneFrame(game, Keys.Right);
                Assert.Equal(0L, Field<long>(game, "screenID"));

                RunLoader(game);
                PressForOneFrame(game, Keys.Right);
                Assert.Equal(1L, Field<long>(game, "screenID"));
            });
        }

        [Fact]
        public void StartRunsTheSceneAndDrawsIt()
        {
            WithGame(game =>
            {
                RunLoader(game);
                StartScene(game, 5);

                // After five frames past start, screen 1 is active, its 3DS and particle objects
                // exist, and quakecam is enabled.
                Assert.Equal(1L, Field<long>(game, "screenID"));
                var screen1 = Field<clsScreen1>(game, "screen1");
                Assert.NotNull(Field<object>(screen1, "object3DSObject"));
                Assert.NotNull(Field<object>(screen1, "objectParticle"));
                Assert.True(Field<clsQuakeCam>(game, "quakecam").enabled);
            });
        }

        [Fact]
        public void SceneDrawsGameScroller()
        {
            WithGame(game =>
            {
                RunLoader(game);
                // Three frames after start, the back buffer is read and must hold more than 5000
                // pure white pixels.
                StartScene(game, 3);

                // The scroller's font placeholder is plain white; nothing else in the scene is.
                Assert.True(CountPixels(game, c => c == Color.White) > 5000);
            });
        }

        [Fact]
        public void PackedEffectsLoadWithTheirParametersAndTechnique()
        {
            WithGame(game =>
            {
                // Each effect is loaded through the content manager. Every listed name must come
                // back as a parameter, Technique1 must exist, and xWorld must read as a matrix.
                var expected = new (string name, string[] parameters)[]
                {
                    ("effTextureLightning", new[] { "xWorld", "xView", "xProjection", "xTexture", "xLightPos", "xLightPosMulView", "lightmode" }),
                    ("effTextureLightningBumpAdd", new[] { "xWorld", "xView", "xProjection", "xTexture", "xTexture2", "xTexture3", "xLightPos", "xLightPosMulView", "lightmode" }),
                    ("effTextureWervelwind", new[] { "xWorld", "xView", "xProjection", "xTexture", "xTransparent" }),
                    ("effParticle", new[] { "xWorld", "xView", "xProjection", "xTexture", "xPos" }),
                    ("effParticleGroupNormalAdd", new[] { "xWorld", "xView", "xProjection", "xTexture", "xParticleSize", "xParticleAddNormalValue", "xParticleMul" }),
                    ("effColored", new[] { "xWorld", "xView", "xProjection" }),
                    ("effScroller", new[] { "xWorld", "xView", "xProjection", "xTexture", "xScrollText", "xDisplacement", "moveleft" }),
                };
                foreach (var (name, parameters) in expected)
                {
                    Effect effect = game.Content.Load<Effect>(name);
                    Assert.NotNull(effect.Techniques["Technique1"]);
                    foreach (string parameter in parameters)
                    {
                        Assert.True(effect.Parameters[parameter] != null, name + "." + parameter);
                    }
                    Assert.Equal(EffectParameterClass.Matrix, effect.Parameters["xWorld"].ParameterClass);
                }
            });
        }

        [Fact]
        public void DemoScreenBehindDoorsTwoToFourDrawsItsRectangleWhileOpen()
        {
            WithGame(game =>
            {
                var device = game.GraphicsDevice;
                var demo = new clsDemoScreen();
                // Door 2 of the outer wall, as clsScreen1.genwallsOuter places it.
                Vector3 p1 = new Vector3(-50, 0, 0).Vector3RotateY(MathHelper.TwoPi * 11 / 20f);
                Vector3 p2 = new Vector3(-50, 0, 0).Vector3RotateY(MathHelper.TwoPi * 12 / 20f);
                demo.Init(p1, p2, game.Content, device);

                Vector3 middle = (p1 + p2) / 2 + new Vector3(0, 1, 0);
                // The camera sits at 0.8 of the door's raised middle, nearer the origin, and looks
                // out at the door.
                Matrix view = Matrix.CreateLookAt(middle * 0.8f, middle, Vector3.Up);
                Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1, 1, 500);
                // Clears to black, renders the demo screen with the door open or shut, and counts
                // pixels whose red or green is above 100.
                Func<bool, int> colouredPixels = open =>
                {
                    device.Clear(Color.Black);
                    demo.Render(device, new clsAspect(), projection, view, open, null);
                    return CountPixels(game, c => c.R > 100 || c.G > 100);
                };

                // With the door shut, nothing coloured is drawn; with it open, more than 1000 such
                // pixels appear.
                Assert.Equal(0, colouredPixels(false));
                Assert.True(colouredPixels(true) > 1000);
            });
        }
    }
}
