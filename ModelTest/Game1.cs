/*
 * Hosts the demo: it sets up a resizable HiDef window, builds the camera, volume chooser, scroller
 * and two screens, and switches between them through screenID. Screen 0 is the options and loading
 * screen. There, Draw steps the loader collection and passes its progress to screen0. Update moves
 * on to screen 1 once start is pressed and every loader has run, applying the chosen display mode
 * and starting sound and music. Screen 1 updates the scene and the scroller's position, then draws
 * the scene with depth testing and the scroller over it without.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


using Qualetix;
using _valriZo;
using DemoScreensinc;
using Microsoft.Xna.Framework.Media;

using Galvaria;

namespace ModelTest
{
    public enum TotalCamMode
    {
        Free = 0,
        EnteringDoor = 1,
        InsideDoor = 2,
        BeginQuitAnimation = 3,
        QuitAnimation = 4,
        LeavingDoor = 5,
        LeftDoor = 6
    }
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        const bool MUSICPLAYATSTART = true;



        /// <summary>
        /// Kept after construction because Update uses it to toggle full screen and to apply the
        /// display mode chosen on screen 0.
        /// </summary>
        GraphicsDeviceManager graphics;

        SpriteBatch spriteBatch;        
        
        private SpriteFont sfVerdanaSmall;
        private SpriteFont sfVerdana;
        private SpriteFont sfVerdanaLarge;
        
        /// <summary>
        /// Recomputed in every Draw from the current back-buffer size against 16:9. Its background
        /// rectangle, border drawing and scale value are then used by the screens and the
        /// projection.
        /// </summary>
        private clsAspect aspect = new clsAspect();
        private clsFPSmeter fpsmeter = new clsFPSmeter();



        private int oriScrollWheelValue;
        private int newScrollWheelValue;
        /// <summary>
        /// Holds last frame's keys. Testing "down now and up before" makes F, Left, Right and M act
        /// once per press rather than on every frame the key is held.
        /// </summary>
        KeyboardState previousKeyboardState = Keyboard.GetState();

        private Texture2D t2dMain;
        private Texture2D t2dBackground;
      
        private Texture2D t2dPureWhite;
        private Color colBorder = new Color(128, 0, 0, 255);      

        private clsScroller scroller;
        private clsQuakeCam quakecam;
        /// <summary>
        /// Zero means the scene has not started yet. The first Update on screen 1 stores the game
        /// time here, so scroller time starts at zero.
        /// </summary>
        private double firstgametimeseconds = 0;
        private clsVolumeChooser volumechooser;
        /// <summary>
        /// 0 selects the options and loading screen and 1 the scene. Update and Draw compare exact
        /// values, and Left and Right move it by one per press.
        /// </summary>
        private long  screenID = 0;
     

        private clsScreen0 screen0;
        private clsScreen1 screen1;
        /// <summary>
        /// Holds only screen1's loader, registered in Initialize. Draw runs its steps while screen
        /// 0 is shown.
        /// </summary>
        private clsLoaderCollection loadercollection = new clsLoaderCollection();

        private Texture2D t2dMouse;
        /// <summary>
        /// Shared with screen0, which edits and saves it. This class only reads PlayMusic and
        /// DisplayMouse.
        /// </summary>
        private clsXMLOptions xmlOptions = new clsXMLOptions();

        public SoundEffect sefRespawn;

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public extern static uint MessageBox(IntPtr hWnd, String text, String caption, uint type);


        public Game1()
        {

            graphics = new GraphicsDeviceManager(this);
            // XNA's HiDef profile: the meshes use 32-bit index buffers.
            graphics.GraphicsProfile = GraphicsProfile.HiDef;

            // Only the starting size. The window can be resized, so Update and Draw read the
            // back-buffer size again each frame.
            graphics.PreferredBackBufferWidth = 400;
            graphics.PreferredBackBufferHeight = 600;

            Window.AllowUserResizing = true;
            Content.RootDirectory = "Content";

            Window.Title = "Torvelix's demo-player";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            MouseState mousestate = Mouse.GetState();

            this.oriScrollWheelValue = mousestate.ScrollWheelValue;

            volumechooser = new clsVolumeChooser();
            quakecam = new clsQuakeCam(this.Window, false);
            quakecam.mousemovespeed = 0.2f;
            scroller = new clsScroller(this.GraphicsDevice);

            screen0 = new clsScreen0(graphics.GraphicsDevice.Adapter.SupportedDisplayModes, this.xmlOptions);
            screen1 = new clsScreen1(this.quakecam, this.volumechooser);

            // Raises the camera 3 units on Y before turning it.
            quakecam.position = quakecam.position + new Vector3(0.0f, 3.0f, 0.0f);

            float degrees = 140.0f;
            // Degrees to radians: 2π · 140 / 360 ≈ 2.443 radians, passed to AddXrot.
            float radian = (2.0f * MathHelper.Pi) * degrees / 360.0f;

            quakecam.AddXrot(radian);


            // Registering the loader is what lets Draw step it while screen 0 is shown.
            loadercollection.AddLoader(screen1.loader);

            // XNA's base Initialize calls LoadContent, so the screens and volume chooser created
            // above exist before their LoadContent runs.
            base.Initialize();

        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(this.GraphicsDevice);


            // Each screen and the volume chooser load their own assets through the shared
            // ContentManager.
            screen0.LoadContent(this.Content, GraphicsDevice);
            screen1.LoadContent(this.Content, GraphicsDevice);
            volumechooser.LoadContent(this.Content, GraphicsDevice);

            // Load Content

            this.t2dMouse = Content.Load<Texture2D>("mouse");

            this.scroller.t2dFont = Content.Load<Texture2D>(@"scroller\een-font-van-atari");
            this.scroller.t2dDisplacement = Content.Load<Texture2D>(@"scroller\marksDisplacementMap2");
            this.scroller.effScroller = Content.Load<Effect>("effScroller");
            
       
            t2dMain = Content.Load<Texture2D>("cube256");
            t2dBackground = Content.Load<Texture2D>("floor1");
            t2dPureWhite = Content.Load<Texture2D>("purewhite");

            sfVerdanaSmall = Content.Load<SpriteFont>("smallfont");
            sfVerdana = Content.Load<SpriteFont>("basicfont");
            sfVerdanaLarge = Content.Load<SpriteFont>("largefont");               

            sefRespawn = Content.Load<SoundEffect>(@"sounds\Alien Wierdness");




        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            var height = this.GraphicsDevice.PresentationParameters.BackBufferHeight;

            // While the back buffer is 10 pixels high or less, input and screen updates are
            // skipped entirely, and only the base update runs.
            if (height <= 10)
            {
                base.Update(gameTime);
                return;
            }

            KeyboardState keyboardState = Keyboard.GetState();

            if (keyboardState.IsKeyDown(Keys.F) && previousKeyboardState.IsKeyUp(Keys.F))
            {
                graphics.ToggleFullScreen();
            }

            // Not edge-checked: Escape exits on any frame it is held down.
            if (keyboardState.IsKeyDown(Keys.Escape))
            {
                this.Exit();
            }


            if (keyboardState.IsKeyDown(Keys.Left) && previousKeyboardState.IsKeyUp(Keys.Left))
            {
                screenID--;
            }

            // The scene, screen 1, is only reached once every loader has run, as with start.
            if (keyboardState.IsKeyDown(Keys.Right) && previousKeyboardState.IsKeyUp(Keys.Right) && (screenID != 0 || screen1.loader.ExecutedAll()))
            {
                screenID++;
            }

            if (keyboardState.IsKeyDown(Keys.M) && previousKeyboardState.IsKeyUp(Keys.M))
            {
                quakecam.enabled = !quakecam.enabled;
                quakecam.ResetMousePos(this.Window);
            }


            // Saved only after every key check above, so each comparison sees the previous frame's
            // keys.
            previousKeyboardState = keyboardState;



            // The volume chooser is updated on every screen, not only on the scene.
            volumechooser.Update(gameTime,this.Window);

            if (screenID == 0)
            {
                screen0.Update(gameTime, this.GraphicsDevice);

                // pressedstart is set by screen0 on Enter or a start-button click. It also needs
                // every loader executed before the switch happens.
                if (screen0.pressedstart && screen1.loader.ExecutedAll())
                {
                    // Only the exact option text "true" enables the volume chooser.
                    volumechooser.enabled = (xmlOptions.PlayMusic == "true");
                    // A width of -1 is the "Windowed" row: the current window is kept and only the
                    // screen changes. A width of 0 or below -1 matches neither branch, so screenID
                    // stays 0.
                    if (screen0.chosenWH.Width == -1)
                    {
                        screenID = 1;
                        // play sound
                        sefRespawn.Play();
                        quakecam.enabled = true;
                        volumechooser.PlayMusicNow(screen1.sngMain);
                    }
                    // A real mode sets the back-buffer size and then switches to full screen, also
                    // when F already did. ApplyChanges applies the preferred size.
                    if(screen0.chosenWH.Width >= 1)
                    {
                        graphics.PreferredBackBufferWidth = screen0.chosenWH.Width;
                        graphics.PreferredBackBufferHeight = screen0.chosenWH.Height;
                        graphics.IsFullScreen = true;
                        graphics.ApplyChanges();
                        screenID = 1;
                        // play sound
                        sefRespawn.Play();
                        quakecam.enabled = true;
                        volumechooser.PlayMusicNow(screen1.sngMain);
                    }
                }
            }

            if (screenID == 1)
            {
                // Relies on zero meaning "not yet set". The value is stored once and never reset
                // here.
                if(firstgametimeseconds==0)
                {
                    firstgametimeseconds = gameTime.TotalGameTime.TotalSeconds;
                }

                double scrollertime = gameTime.TotalGameTime.TotalSeconds - firstgametimeseconds;

                // Example: at scrollertime 0, ypos = -1.5 and xpos = 0; at π/2 seconds, ypos = 0
                // and xpos ≈ 0.94. ypos swings between -3 and 0, while xpos keeps growing.
                scroller.ypos = ((float)Math.Sin(scrollertime)*1.5f + -1.5f);
                scroller.xpos = ((float)scrollertime*0.6f);
                screen1.Update(gameTime, this.Window);
            }
         


            // Reached on every screen, so the base class still updates its components.
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            // Runs before the size check, so the FPS meter counts every frame, including skipped
            // ones.
            this.fpsmeter.Process(gameTime);
        
            var width = this.GraphicsDevice.PresentationParameters.BackBufferWidth;
            var height = this.GraphicsDevice.PresentationParameters.BackBufferHeight;


            // Same size guard as Update; nothing is drawn apart from the clear.
            if (height <=10)
            {
                base.Draw(gameTime);
                return;
            }


            this.aspect.calc(
                new WH(width,height)
                ,
                new WH(16.0f,9.0f)
                );


            MouseState mousestate = Mouse.GetState();
            if(screenID == 0)
            {
                // The background gets its own batch, drawn before screen0 begins its own.
                spriteBatch.Begin();               
                spriteBatch.Draw(t2dBackground,aspect.recWholeBackground, Color.White);
                spriteBatch.End();

                // Each frame does one thing, depending on the collection's mode. In ShowProgress
                // mode it copies the progress and the next loader's name into screen0. In
                // SingleExecute mode it runs one loader step.
                if (!loadercollection.ExecutedAll())
                {
                    var mode = loadercollection.getMode();
                    if (mode == enmLoaderCollectionMode.elcm_ShowProgress)
                    {
                        this.screen0.fProgressPercent = loadercollection.GetProgress();
                        this.screen0.progresstitle = loadercollection.GetNameNextSingleExecute();
                    
                    }

                    if(mode == enmLoaderCollectionMode.elcm_SingleExecute)
                    {
                        loadercollection.SingleExecute();
                    }
                }
                else
                {
                    // Once all loaders are done, the bar shows full and the title is cleared.
                    this.screen0.fProgressPercent =100.0f;
                    this.screen0.progresstitle = "";
                }

                // screen0.Update reads this flag, so Enter and clicks on start work only after
                // loading finishes.
                this.screen0.showStartButton = loadercollection.ExecutedAll();
                this.screen0.Draw(gameTime, this.spriteBatch, this.GraphicsDevice);
            }


            if (screenID == 1)
            {
                var backBufferWidth = this.GraphicsDevice.PresentationParameters.BackBufferWidth;
                var backBufferHeight = this.GraphicsDevice.PresentationParameters.BackBufferHeight;
                // Example: a 1600×900 back buffer gives 1600 / 900 ≈ 1.778.
                float aspectRatio = backBufferWidth / (float)backBufferHeight;

               
         

                // Used only for the scroller. The 45-degree perspective with near plane 1 and far
                // plane 500 is multiplied by the aspect scale, so the scroller follows the same
                // scaling as the borders.
                var projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, aspectRatio, 1.0f, 500) * Matrix.CreateScale(aspect.scaleValue);

               
                                    

                this.GraphicsDevice.BlendState = BlendState.Opaque;

                DepthStencilState depthStencilState = new DepthStencilState();
                depthStencilState.DepthBufferEnable = true;
                // Second state with depth test and depth writes off. The scroller is drawn over
                // the scene whatever its depth, and it leaves the depth buffer unchanged.
                DepthStencilState depthStencilState2 = new DepthStencilState();
                depthStencilState2.DepthBufferEnable = false;
                depthStencilState2.DepthBufferWriteEnable = false;

                this.GraphicsDevice.DepthStencilState = depthStencilState;

                this.GraphicsDevice.BlendState = BlendState.AlphaBlend;

                screen1.Draw(gameTime, this.GraphicsDevice, this.spriteBatch, aspect);
                this.GraphicsDevice.DepthStencilState = depthStencilState2;
                this.GraphicsDevice.BlendState = BlendState.AlphaBlend;
                scroller.Render(this.GraphicsDevice, projection);
                // Depth testing is restored after the scroller.
                this.GraphicsDevice.DepthStencilState = depthStencilState;

                this.GraphicsDevice.BlendState = BlendState.AlphaBlend;
            }

            // Borders are drawn after the scene on any screen from 1 up, using the rectangles
            // computed by aspect.calc.
            if (screenID >= 1)
            {
                spriteBatch.Begin();
                this.aspect.drawborders(this.spriteBatch, this.t2dPureWhite, this.colBorder);
                spriteBatch.End();
            }

            // One batch for all overlays: FPS text, volume chooser and mouse cursor.
            spriteBatch.Begin();

            var displaylog = false;
            if (displaylog)
            {
                var rows = Log.sbLog.ToString().Split('\n');
                var count = rows.Count();
                int topline = this.Window.ClientBounds.Height;
                int skipy = sfVerdanaSmall.LineSpacing;
                topline -= skipy;
                for (int i = count - 1; i >= 0; i--)
                {
                    var row = rows[i];

                    if (topline >= -skipy)
                    {
                        this.spriteBatch.DrawString(sfVerdanaSmall, row, new Vector2(12, topline), new Color(255, 255, 255, 255));
                    }
                    topline -= skipy;
                }
            }

            var fpsinfo = "FPS: " + fpsmeter.getValue();
            var fpswidth = sfVerdanaSmall.MeasureString(fpsinfo).X;
            {
                // Right-aligned with a 12 px margin. Example: width 800 and text 60 px wide give x
                // = 800 - 12 - 60 = 728.
                spriteBatch.DrawString(sfVerdanaSmall, fpsinfo, new Vector2(width -12 -fpswidth, 12), new Color(255, 255, 255, 255));
            }

            // The last argument tells the volume chooser whether the options screen is showing.
            this.volumechooser.Draw(gameTime, this.GraphicsDevice, this.spriteBatch,this.aspect,(screenID == 0));


            // The drawn cursor appears on screen 0 or when the option is "graphical", but never
            // while the camera has mouse control.
            if(screenID == 0 || xmlOptions.DisplayMouse == "graphical")
            {
                if (!quakecam.enabled)
                {
                    this.spriteBatch.Draw(this.t2dMouse, new Vector2(mousestate.X, mousestate.Y), Color.White);
                }
            }

            // With the "default" option, the system cursor is made visible from screen 1 on.
            if(screenID >= 1 && xmlOptions.DisplayMouse == "default")
            {
                IsMouseVisible = true;
            }


            spriteBatch.End();


            base.Draw(gameTime);



        }
    }
}
