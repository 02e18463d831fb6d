/*
 * Plays a timed sequence of seven shattering text images behind a door, drawn over a Mondriaan
 * mesh. Init loads the sparkle texture and builds one timed entry per image at six-second steps.
 * Update advances a frame clock and each entry's shattered object only while the door is open, and
 * resets the clock, positions and mesh when it closes. Render turns the clock into seconds and
 * asks each entry how visible it is and whether it should explode. Init must run before Update or
 * Render.
 */
namespace DemoScreensinc
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Content;
    using Qualetix;

    public class clsDemoScreen3 : IDemo
    {
        /// <summary>
        /// Entries kept in the order Init adds them, which is also the order Render draws them.
        /// </summary>
        List<ShatteredTiming> lstShatteredTimings = new List<ShatteredTiming>();

        clsDemoScreenBase dsbScreenBase = new clsDemoScreenBase();

        private SpriteBatch spriteBatch;
        /// <summary>
        /// Counts Update calls while the door is open; set back to 0 when it closes so the sequence
        /// restarts.
        /// </summary>
        int framespassed = 0;

        clsDemoScreenMondriaan mondriaan = new clsDemoScreenMondriaan();

        private Texture2D t2dFonkeltje32x32;
        private Effect effColored;

        float getTimePos()
        {
            // Turns frames into seconds at 60 updates per second, e.g. 360 frames give 6.0, the
            // start of the second image.
            return (framespassed / 60f);
        }

        void AddNewShattered(float starttime, string imagefilename, ContentManager Content, GraphicsDevice device, bool infinite = false)
        {
            clsScreenShattered tmpshattered = new clsScreenShattered();
            Texture2D t2d = Content.Load<Texture2D>("demoscreen3\\" + imagefilename);
            // Rewrites the loaded texture in place so its black pixels become transparent before
            // the shattered object receives it.
            t2d.t2dBlackAndWhite2TransparentAndWhite();
            tmpshattered.LoadContent(Content, device, t2dFonkeltje32x32, t2d, 100, 100);

            // Both branches pass the start time plus offsets of 2, 4, 6 and 10 seconds; infinite
            // adds 1000 to the last three, so an entry starting at 38 gets 1042, 1044 and 1048
            // instead of 42, 44 and 48.
            if (infinite)
            {
                lstShatteredTimings.Add(new ShatteredTiming(tmpshattered, new Vector2(200, 120), starttime, starttime + 2, starttime + 1000 + 4, starttime + 1000 + 6, starttime + 1000 + 10));
            }
            else
            {
                lstShatteredTimings.Add(new ShatteredTiming(tmpshattered, new Vector2(200, 120), starttime, starttime + 2, starttime + 4, starttime + 6, starttime + 10));
            }
        }

        public void Init(Vector3 pos1, Vector3 pos2, ContentManager Content, GraphicsDevice device)
        {
            this.dsbScreenBase.Init(pos1, pos2, Content);

            this.effColored = Content.Load<Effect>("effColored");
            spriteBatch = new SpriteBatch(device);

            // Must be loaded before the AddNewShattered calls, which hand it to every shattered
            // object.
            t2dFonkeltje32x32 = Content.Load<Texture2D>("demoscreen3\\fonkeltje32x32");

            // Starts are six seconds apart and each entry spans ten seconds, so neighbouring
            // entries overlap by four seconds; only the last is infinite.
            AddNewShattered(2, "thanksforwatching", Content, device);
            AddNewShattered(8, "outline 2012", Content, device);
            AddNewShattered(14, "coding", Content, device);
            AddNewShattered(20, "junglah", Content, device);
            AddNewShattered(26, "music", Content, device);
            AddNewShattered(32, "thematch", Content, device);

            AddNewShattered(38, "byebye", Content, device, true);
        }

        public void Update(bool doorisopen)
        {
            // While the door is closed nothing animates, and the clock, all shattered positions
            // and the mesh are reset on every such call, so reopening starts again from time 0.
            if(doorisopen)
            {
                foreach (ShatteredTiming timing in lstShatteredTimings)
                {
                    timing.shatterobj.Update();
                }
                framespassed += 1;
            }
            else
            {
                foreach (ShatteredTiming timing in lstShatteredTimings)
                {
                    timing.shatterobj.InitPositions();
                }
                this.framespassed = 0;
                this.mondriaan.Reset();
            }
        }

        public void FadeOut(int fadeoutticks)
        {
        }

        public void Render(GraphicsDevice device, clsAspect aspect, Matrix projection, Matrix view, bool doorisopen, clsVolumeChooser volumechooser)
        {
            // Nothing is drawn while the door is closed, matching Update, which resets everything
            // then.
            if (!doorisopen)
            {
                return;
            }

            mondriaan.CalcWhole();

            effColored.Parameters["xProjection"].SetValue(projection);
            effColored.Parameters["xView"].SetValue(view);
            // Scales the mesh by 4 and lifts it 4 units before placing it with the door's world
            // matrix; the product order applies the scale first.
            effColored.Parameters["xWorld"].SetValue(Matrix.CreateScale(4.0f) * Matrix.CreateTranslation(0, 4, 0) * dsbScreenBase.mtxDoorWorld);

            effColored.CurrentTechnique = effColored.Techniques["Technique1"];
            foreach (EffectPass pass in effColored.CurrentTechnique.Passes)
            {
                pass.Apply();
                // Skips a mesh with no vertices; the triangle count is the vertex count divided by
                // three, e.g. 36 vertices draw 12 triangles.
                if (mondriaan.vertices != null && mondriaan.vertices.Length > 0)
                {
                    device.DrawUserPrimitives(PrimitiveType.TriangleList, mondriaan.vertices, 0, mondriaan.vertices.Length / 3);
                }
            }

            foreach (ShatteredTiming timing in lstShatteredTimings)
            {
                timing.shatterobj.Draw(device, spriteBatch, aspect.recAspectedBackground, timing.getVisibility(getTimePos()));

                // The explosion step runs here in Render, after drawing, once per frame for each
                // entry whose timing says so.
                if (timing.mustexplode(getTimePos()))
                {
                    timing.shatterobj.UpdateExplosion(timing.explosioncenter);
                }
            }
        }
    }
}
