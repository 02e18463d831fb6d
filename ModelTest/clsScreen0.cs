/*
 * Options and loading screen. The constructor takes the saved display size, or the last available
 * mode if the saved one isn't supported. Draw shows the progress bar and a centred list of rows
 * (title, music, mouse option, then one row per display mode), rebuilding rows with each row's
 * vertical band every frame. Update hit-tests clicks against the rows from the last Draw, so
 * clicks do nothing before the first Draw. Enter or the start button sets pressedstart and saves
 * the options; Game1 then reads pressedstart and chosenWH.
 */
using Qualetix;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Galvaria;

namespace ModelTest
{
    class clsScreen0
    {
        private clsDisplayModes displaymodes = new clsDisplayModes();
        public SpriteFont sfBig;

        private Texture2D t2dYellowBall;
        private Texture2D t2dStartButton;
        private Texture2D t2dLoaderBar;
        private Texture2D t2dPureWhite;
        /// <summary>
        /// Width -1 stands for the windowed entry; any other size comes from a display-mode row or
        /// from the saved options.
        /// </summary>
        public screenWH chosenWH;
        private clsXMLOptions xmlOptions;
        /// <summary>
        /// Rebuilt in every Draw, and read by the next Update for click hit-testing.
        /// </summary>
        public List<disprow> rows = new List<disprow>();
        private MouseState lastmousestate = Mouse.GetState();
        private KeyboardState prevkeyboardstate = Keyboard.GetState();
        public bool pressedstart;
        public bool showStartButton;

        /// <summary>
        /// Progress from 0 to 100. Game1 overwrites it each frame while screen 0 is shown.
        /// </summary>
        public float fProgressPercent = 10;
        public string progresstitle = "";
        /// <summary>
        /// One clickable text row: Y from fromy inclusive to toy exclusive. name says what a click
        /// does; wh is only meaningful for display-mode rows.
        /// </summary>
        public struct disprow
        {
            public screenWH wh;
            public float fromy;
            public float toy;
            public string name;
            public disprow(screenWH newwh, float newfromy, float newtoy, string newname)
            {
                this.wh = newwh;
                this.fromy = newfromy;
                this.toy = newtoy;
                this.name = newname;
            }
        }

        /// <summary>
        /// key becomes the row name that Update acts on; value is the text drawn. An empty key
        /// marks a row that does nothing when clicked.
        /// </summary>
        private struct keyvalue
        {
            public string key;
            public string value;
            public keyvalue(string key, string value)
            {
                this.key = key;
                this.value = value;
            }
        }

        public clsScreen0(DisplayModeCollection dmc, clsXMLOptions xmlOptions)
        {
            displaymodes.Addit(dmc);
            // Convert.ToInt32 turns a null string into 0 and throws FormatException on text that
            // isn't a number.
            this.chosenWH.Width = Convert.ToInt32(xmlOptions.LastDisplayWidth);
            this.chosenWH.Height = Convert.ToInt32(xmlOptions.LastDisplayHeight);
            // A saved size that isn't among the display modes is replaced by GetLastDisplayMode's
            // result, and the fallback is logged.
            if (!displaymodes.HasDisplayMode(chosenWH.Width, chosenWH.Height))
            {
                Log.AppendLine("displaymode not found!");
                chosenWH = displaymodes.GetLastDisplayMode();
            }

            this.xmlOptions = xmlOptions;
         
        }

        public void LoadContent(ContentManager Content, GraphicsDevice device)
        {
            this.sfBig = Content.Load<SpriteFont>("basicfont");
            this.t2dYellowBall = Content.Load<Texture2D>("yellow ball 15x15");
            this.t2dStartButton = Content.Load<Texture2D>("screen0 start button");
            this.t2dLoaderBar = Content.Load<Texture2D>("loaderbar");
            this.t2dPureWhite = Content.Load<Texture2D>("purewhite");       
            
        }

        public void Update(GameTime gameTime, GraphicsDevice device)
        {  
            var width = device.PresentationParameters.BackBufferWidth;
            var height = device.PresentationParameters.BackBufferHeight;
            MouseState mousestate = Mouse.GetState();
            KeyboardState keyboardstate = Keyboard.GetState();

            // Fires on release: Enter was down last frame and is up now. The other keys in Game1
            // act on the press instead.
            bool keyenter = (keyboardstate.IsKeyUp(Keys.Enter) && prevkeyboardstate.IsKeyDown(Keys.Enter));
            prevkeyboardstate = keyboardstate;

            if(keyenter && showStartButton)
            {
                pressedstart = true;
                // The options are saved at the moment start is chosen, so the row choices made on
                // this screen persist.
                xmlOptions.WriteIt();
                return;
            }

            // Acts on the frame the left button goes down.
            if (mousestate.LeftButton == ButtonState.Pressed && lastmousestate.LeftButton == ButtonState.Released)
            {
                // The button sits in the bottom-right corner, matching where Draw places it.
                int buttonleft = width - t2dStartButton.Width;
                int buttontop = height - t2dStartButton.Height;
                Rectangle recButton = new Rectangle(buttonleft, buttontop, buttonleft + t2dStartButton.Width, buttontop + t2dStartButton.Height);
                if (recButton.Contains(mousestate.X, mousestate.Y) && showStartButton)
                {
                    pressedstart = true;
                    xmlOptions.WriteIt();
                    return;
                }

                foreach(var row in rows)
                {
                    // Only Y is tested, so a click anywhere across a row's band selects it.
                    if(
                        mousestate.Y >= row.fromy
                        && 
                        mousestate.Y < row.toy
                    )
                    {
                        if(row.name == "displaymode")
                        {
                            chosenWH = row.wh;
                            // Stored as text in the options, as the constructor's Convert.ToInt32
                            // expects.
                            xmlOptions.LastDisplayWidth = "" + row.wh.Width;
                            xmlOptions.LastDisplayHeight = "" + row.wh.Height;
                        }

                        if(row.name == "display mouse")
                        {
                            // Cycles default → graphical → none → default. Any other value becomes
                            // "default".
                            if (xmlOptions.DisplayMouse == "default")
                            {
                                xmlOptions.DisplayMouse = "graphical";
                            }
                            else if (xmlOptions.DisplayMouse == "graphical")
                            {
                                xmlOptions.DisplayMouse = "none";
                            }else
                            {
                                xmlOptions.DisplayMouse = "default";
                            }                                                     
                        }

                        if (row.name == "music")
                        {
                            // Toggles between "true" and "false". Any other value becomes "true".
                            if(xmlOptions.PlayMusic == "true")
                            {
                                xmlOptions.PlayMusic = "false";
                            }else
                            {
                                xmlOptions.PlayMusic = "true";
                            }
                        }
                    }
                }


            }

            lastmousestate = mousestate;
        }


        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, GraphicsDevice device)
        {
            var width = device.PresentationParameters.BackBufferWidth;
            var height = device.PresentationParameters.BackBufferHeight;
            MouseState mousestate = Mouse.GetState();

            
            spriteBatch.Begin();
            // Bar centred horizontally, 24 px from the top.
            int loaderbarleft = (width - t2dLoaderBar.Width) / 2;
            int loaderbartop = 24;
            spriteBatch.Draw(t2dLoaderBar, new Vector2(loaderbarleft, loaderbartop), Color.White);

            // The fill is inset 13 px on each side. Example: a 326 px bar at 50% gives (326 - 26)
            // · 0.5 = 150 px of yellow, 20 px tall.
            int percentwidth = (int)((t2dLoaderBar.Width - 26f) * fProgressPercent / 100f);
            spriteBatch.Draw(t2dPureWhite, new Rectangle(
                loaderbarleft + 13
                ,
                loaderbartop + 13
                ,
                percentwidth,
                20
            ), Color.Yellow);

            int loaderbarleft_sub = (int)((width - sfBig.MeasureString(progresstitle).X) / 2.0f);
            spriteBatch.DrawString(sfBig, progresstitle, new Vector2(loaderbarleft_sub, loaderbartop + 13), new Color(255, 0, 0));

            // Row height is the measured height of a single space in the font.
            float stepy = sfBig.MeasureString(" ").Y;

           var firstkeyvalues = new List<keyvalue>()
                {
                    new keyvalue("", "Torvelix's demo-player"),
                    new keyvalue("", ""),
                    new keyvalue("music", "Music: "+xmlOptions.PlayMusic),
                    new keyvalue("display mouse", "Display mouse: "+xmlOptions.DisplayMouse),
                    new keyvalue("", ""),
                };

            // Centres all rows as one block. If they do not fit, y goes negative and the top
            // rows fall off screen.
            var all = displaymodes.screenmodes.Count + firstkeyvalues.Count;
            // Example: height 600, stepy 20 and 10 display modes give all = 15 and y = (600 - 300)
            // / 2 = 150.
            float y = (height - all * (stepy)) / 2.0f;

            rows = new List<disprow>();

            foreach (keyvalue kv in firstkeyvalues)
            {
                float x = (width - sfBig.MeasureString(kv.value).X) / 2.0f;       
                // Every row is drawn twice: a black copy offset 2 px down and right, then the
                // coloured text on top.
                spriteBatch.DrawString(sfBig, kv.value, new Vector2(x + 2, y + 2), new Color(0, 0, 0, 255));
                Color textcolor = new Color(255, 255, 0, 255);
                // The hovered row is drawn white, using the same Y band that Update hit-tests.
                if (mousestate.Y >= y && mousestate.Y < y + stepy)
                {
                    textcolor = Color.White;
                }
                spriteBatch.DrawString(sfBig, kv.value, new Vector2(x, y), textcolor);
                // Header rows get a zero size; only their name matters to Update.
                rows.Add(new disprow(new screenWH( 0, 0), y, y + stepy, kv.key));
                y += stepy;
            }

            foreach (screenWH wh in displaymodes.screenmodes)
            {
                screenWH smallwh = wh.makeSmallAsPossible();

                string value = "(" + wh.Width + " x " + wh.Height + ") " + smallwh.Width + "/" + smallwh.Height;
                if(wh.Width == -1)
                {
                    // The -1 width entry is labelled "Windowed" instead of showing its size.
                    value = "Windowed";
                }
                float x = (width - sfBig.MeasureString(value).X) / 2.0f;
                // border
                spriteBatch.DrawString(sfBig, value, new Vector2(x + 2, y + 2), new Color(0, 0, 0, 255));
                Color textcolor = new Color(255, 255, 0, 255);
                if (mousestate.Y >= y && mousestate.Y < y + stepy)
                {
                    textcolor = Color.White;
                }
                spriteBatch.DrawString(sfBig, value, new Vector2(x, y), textcolor);

                if(chosenWH.Width == wh.Width && chosenWH.Height == wh.Height)
                {
                    // A ball 20 px left of the text marks the currently chosen mode, tinted like
                    // the text.
                    spriteBatch.Draw(t2dYellowBall, new Vector2(x-20, y + 2), textcolor);
                }
                rows.Add(new disprow(wh, y, y + stepy, "displaymode"));
                y += stepy;
            }

            if (showStartButton)
            {
                // Drawn only after loading completes, at the same rectangle corner that Update
                // tests.
                spriteBatch.Draw(t2dStartButton, new Vector2(width - t2dStartButton.Width, height - t2dStartButton.Height), Color.White);
            }

            spriteBatch.End();
        }
    }
}
