using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace Qualetix
{
    /// <summary>
    /// Holds the user volume in the range 0..1, queued song starts, a fade-out, and the spectrum
    /// data of the playing song.
    /// </summary>
    public class clsVolumeChooser
    {

        private float volume = 1f;
        /// <summary>
        /// Start far in the past so the volume indicator stays hidden until a key changes the
        /// volume.
        /// </summary>
        private double starttime = -100;
        private List<SongWait> lstSongsToWait = new List<SongWait>();

        private Texture2D t2dVolume;
        private Texture2D t2dStripFilled;
        private Texture2D t2dStripEmpty;



        public bool enabled = true;
        private double lasttime = 0;

        public Dictionary<Song, clsFourrierReadWhole> dicSong2Fourier = new Dictionary<Song, clsFourrierReadWhole>();

        // Moment we start a fadeout
        private int fadeout_useticks = 0;
        // Ticks
        private int fadeout_tick = 0;
        // Activated ?
        private bool fadeout_active = false;

        /// <summary>
        /// The song being played by the mediaplayer
        /// </summary>
        public Song sngMediaPlayerPlaying;
        public clsFourrierReadWhole frwMediaPlayerPlaying;

        /// <summary>
        /// Reads every spectrum record of the file and stores it under the song; Dictionary.Add
        /// throws if the song was already loaded.
        /// </summary>
        public void LoadPrecalcFFT(Microsoft.Xna.Framework.Media.Song song, string filename)
        {
            System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Open);
            System.IO.BinaryReader r = new System.IO.BinaryReader(fs);
            clsFourrierReadWhole rr = new clsFourrierReadWhole(r);
            r.Close();

            this.dicSong2Fourier.Add(song, rr);

        }

        /// <summary>
        /// Writes a sibling file with extension ".1t15" holding, per record, the summed bins 1
        /// through 15 as a single range.
        /// </summary>
        public void ConvertSmallPrecalcFFT(Microsoft.Xna.Framework.Media.Song song, string filename)
        {
            System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Open);
            System.IO.BinaryReader r = new System.IO.BinaryReader(fs);
            clsFourrierReadWhole rr = new clsFourrierReadWhole(r);
            r.Close();

            System.IO.FileStream fs2 = new System.IO.FileStream(filename + ".1t15", System.IO.FileMode.Create);
            System.IO.BinaryWriter w = new System.IO.BinaryWriter(fs2);
            rr.SaveMergedRangeToFile(w, 1, 15);
            w.Close();
        }



        public clsFourrierReadWhole getCurrentFourrierReadWhole()
        {
            return this.frwMediaPlayerPlaying;
        }

        /// <summary>
        /// Volume 0.5 gives (1 - 0.5) * 5 = 2.5 halvings, about 0.177; volume 1 gives 1. The result
        /// is then scaled by the fade-out factor.
        /// </summary>
        private float getVolumeMultiplier()
        {
            // If no volume at all no sound
            if (this.volume == 0)
            {
                return 0f;
            }
            // Logaritmic volumes: devide by two (2 = 0.5) each step volume and make it 0.0->5.0
            float halvings = (1f - this.volume) * 5f;
            // Get the value;
            float loudness = (float)Math.Pow(0.5d, halvings);

            // Calculation the volume fadeout factor:
            // Normal volume
            float fadefactor = 1f;
            // If we fade out a song
            if (this.fadeout_active)
            {
                // Calculate proportions
                fadefactor = 1f - ((float)this.fadeout_tick / this.fadeout_useticks);
                // Clamp it: if (val < 0) then (val = 0)
                if (fadefactor < 0f)
                {
                    fadefactor = 0f;
                }
            }

            // Output of both values multiplied.
            return (loudness * fadefactor);



        }

        /// <summary>
        /// Starts a fadeout for the song
        /// </summary>
        /// <param name="useticks">Number of ticks to fade out</param>
        public void FadeOut(int useticks)
        {
            // Restarting a fade resets the tick count, so calling this again starts over at full
            // volume.
            this.fadeout_active = true;
            this.fadeout_tick = 0;
            this.fadeout_useticks = useticks;
        }


        /// <summary>
        /// Immediatly starts the song
        /// </summary>
        /// <param name="sng">Song to play or null to stop</param>
        public void PlayMusicNow(Song sng)
        {
            // A wait of 1 makes the song start on the next Update, since the count is decremented
            // before it is checked.
            lstSongsToWait.Add(new SongWait(sng, 1));
        }

        /// <summary>
        /// Starts a song after given ticks.
        /// </summary>
        /// <param name="sng">Song to play or null to stop</param>
        /// <param name="tickswait">Ticks to wait, minimally 1</param>
        public void PlayMusicTimed(Song sng, int tickswait)
        {
            lstSongsToWait.Add(new SongWait(sng, tickswait));
        }

        public void Update(GameTime gameTime, GameWindow Window)
        {
            lasttime = gameTime.TotalGameTime.TotalSeconds;

            KeyboardState ks = Keyboard.GetState();
            // Held keys change the volume by 0.01 every update, so a full sweep takes 100 updates;
            // each change shows the indicator again.
            if (ks.IsKeyDown(Keys.OemMinus))
            {
                this.volume -= 0.01f;
                if (this.volume < 0f)
                {
                    this.volume = 0f;
                }
                this.starttime = lasttime;
            }
            if (ks.IsKeyDown(Keys.OemPlus))
            {
                this.volume += 0.01f;
                if (this.volume > 1f)
                {
                    this.volume = 1f;
                }
                this.starttime = lasttime;
            }


            // Calculation for the sounds
            for (int i = 0; i < lstSongsToWait.Count; i++)
            {
                SongWait sw = lstSongsToWait[i];
                sw.tickswait -= 1;
                // Fires only when the count hits exactly 0, so each entry triggers once.
                if (sw.tickswait == 0)
                {
                    // When disabled the song is skipped, but the fade-out is still reset below.
                    if (this.enabled)
                    {
                        // Play a song
                        if (sw.sng != null)
                        {
                            MediaPlayer.Play(sw.sng);
                            MediaPlayer.IsRepeating = true;
                            this.sngMediaPlayerPlaying = sw.sng;
                            try
                            {
                                // A song without loaded spectrum data throws KeyNotFoundException
                                // here; the catch turns that into a null reader.
                                this.frwMediaPlayerPlaying = this.dicSong2Fourier[sw.sng];
                            }
                            catch
                            {
                                this.frwMediaPlayerPlaying = null;
                            }
                        }
                        else
                        {
                            // Stop the song
                            MediaPlayer.Stop();
                            this.sngMediaPlayerPlaying = null;
                            this.frwMediaPlayerPlaying = null;
                        }
                    }
                    // Reset fadeout: we played a new song
                    this.fadeout_active = false;
                    this.fadeout_tick = 0;
                    this.fadeout_useticks = 0;

                }
                // SongWait is a struct, so the decremented copy has to be written back to the
                // list.
                lstSongsToWait[i] = sw;
            }

            // Update Fadeout ticks, if active
            if (this.fadeout_active)
            {
                this.fadeout_tick++;

            }

            // Change the volume : the user could have changed the value
            MediaPlayer.Volume = this.getVolumeMultiplier();

        }

        public void Draw(GameTime gameTime, Microsoft.Xna.Framework.Graphics.GraphicsDevice device, SpriteBatch spriteBatch, clsAspect aspect, bool useFullWindow)
        {
            // We aint need to show the volume if nobody touches it
            if (lasttime - starttime > 3)
            {
                return;
            }

            float x, y;
            if (useFullWindow)
            {
                x = aspect.recWholeBackground.Left;
                y = aspect.recWholeBackground.Bottom;
            }
            else
            {
                x = aspect.recAspectedBackground.Left;
                y = aspect.recAspectedBackground.Bottom;
            }

            // Draw the volume strips
            x += 50;
            y -= t2dStripFilled.Height + 54;



            for (int i = 0 ; i < 10 ; i++)
            {
                // Dividing by 9.1 rather than 9 keeps strip 9 at about 0.989, so at volume 1 all
                // ten strips are filled and at 0 none are.
                float iscale = (i / 9.1f);
                if (iscale < volume)
                {
                    spriteBatch.Draw(t2dStripFilled, new Vector2(x + i * 25, y), Color.White);
                }
                else
                {
                    spriteBatch.Draw(t2dStripEmpty, new Vector2(x + i * 25, y), Color.White);
                }
            }


            // Draw the speaker image
            if (useFullWindow)
            {
                x = aspect.recWholeBackground.Left;
                y = aspect.recWholeBackground.Bottom;
            }
            else
            {
                x = aspect.recAspectedBackground.Left;
                y = aspect.recAspectedBackground.Bottom;
            }

            x += 22;
            // Places the speaker image 8 pixels above the strip row, measured from the same bottom
            // edge.
            y -= t2dStripFilled.Height + 54 + t2dVolume.Height + 8;

            spriteBatch.Draw(t2dVolume, new Vector2(x, y), Color.White);
        }

        public void LoadContent(Microsoft.Xna.Framework.Content.ContentManager Content, Microsoft.Xna.Framework.Graphics.GraphicsDevice device)
        {
            // Load sprites

            t2dVolume = Content.Load<Texture2D>("volume\\volume");
            t2dStripFilled = Content.Load<Texture2D>("volume\\volume strip filled");
            t2dStripEmpty = Content.Load<Texture2D>("volume\\volume strip empty");


        }

    }
}
