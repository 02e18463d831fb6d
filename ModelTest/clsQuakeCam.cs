/*
 * Implements a first-person mouse-and-keyboard camera. Each Update turns the mouse's offset from
 * the window centre into yaw and pitch, rebuilds the look, level-walk and sideways vectors, and
 * re-centres the pointer so the next frame again measures a fresh offset. W, A, S and D movement
 * stays in the XZ plane and is passed through a line-collision solver before it is applied to
 * position. Update does nothing until enabled is true.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Galvaria;

namespace ModelTest
{
    class clsQuakeCam
    {

        //point the camera is located
        public Vector3 position = new Vector3(0, 0, 0);
        //mouse 
        int mx;
        int my;
        //point the camera is looking at
        public Vector3 lookat;
        public Vector3 lookatNotDownOrUp;
        public Vector3 sideways;

        /// <summary>
        /// dx is the accumulated yaw and dy the pitch, both in radians and kept between frames.
        /// </summary>
        float dx;
        float dy;

        public bool enabled = false;

         /// <summary>
         /// A 100 pixel mouse offset turns the view by 0.2 radians; mousemovespeed is the distance
         /// moved per Update.
         /// </summary>
         public float mouserotspeed = 0.002f;
         public float mousemovespeed = 0.4f;

         MouseState ms = Mouse.GetState();

         KeyboardState previousKeyboardState = Keyboard.GetState();

        //collisions
        public Galvaria.clsLinesCol lcLines;

        public clsQuakeCam()
        {
            Init();
        }
        public clsQuakeCam(GameWindow win, bool enabled)
        {
            this.enabled = enabled;
            Init();
        }

        /// <summary>
        /// Both constructors run this, which sets up the collision lines with one wall line and a
        /// player radius of 4.
        /// </summary>
        void Init()
        {
            Log.AppendLine("clsQuakeCam()");

            //create collision class
            lcLines = new clsLinesCol();

            lcLines.lstLines.Add(new Line(-10, 0, 10, 0, "red", LineMode.wall, "hidden line"));
            lcLines.playerradius = 4;
        }

        /// <summary>
        /// Adds straight to yaw, so code can turn the camera without mouse input; it takes effect
        /// on the next Update.
        /// </summary>
        public void AddXrot(float n)
        {
            dx += n;
        }

        public Galvaria.clsCollideWhole ccwWhole = new Galvaria.clsCollideWhole();

        /// <summary>
        /// The centre is measured in client coordinates; when the camera is disabled, the pointer
        /// is left alone.
        /// </summary>
        public void ResetMousePos(GameWindow win)
        {
            int x = win.ClientBounds.Width / 2;
            int y = win.ClientBounds.Height / 2;
            if (enabled)
            {
                Mouse.SetPosition(x, y);
            }
        }
        bool isfirsttime = true;
        public void Update(GameWindow win)
        {
            if (!enabled) { return; }
            // Centring the pointer before the first read keeps its starting place, which may be
            // far from centre, from being taken as one large turn.
            if (isfirsttime)
            {
                //reset mouse position. otherwize, crazy camera
                this.ResetMousePos(win);
                isfirsttime = false;
            }
            MouseState mouseState = Mouse.GetState();
            KeyboardState keyboardState = Keyboard.GetState();
            
            


            int cx = win.ClientBounds.Width / 2;
            int cy = win.ClientBounds.Height / 2;

            // Moving the mouse right raises dx; moving it down lowers dy.
            dx += (mouseState.X - cx) * mouserotspeed;
            dy -= (mouseState.Y - cy) * mouserotspeed;
            

            //limit looking up and down
            float mindy = -1.5393804f;
            // The limit is just under π/2 (about 1.5708), so look never reaches straight up or
            // straight down.
            float maxdy = 1.5393804f;
            if (dy < mindy) { dy = mindy; }
            if (dy > maxdy) { dy = maxdy; }

            //control camera
            Vector3 look = new Vector3(0, 0, -1);

            

            //rotate vector 3 to one axis
            look = look.Vector3RotateX(-dy);
            // Pitch is applied first, then yaw; at dx=π/2 and dy=0, look becomes (1,0,0).
            look = look.Vector3RotateY(-dx);
         
            //roteer rondom y as,
            lookat = look;


            

            //rotate vector 3 to one axis
            Vector3 walk = new Vector3(0, 0, -1);
            // The walk direction ignores pitch, so looking up or down never moves the camera
            // vertically.
            walk = walk.Vector3RotateY(-dx);
            lookatNotDownOrUp = walk;

            Vector3 side = new Vector3(1, 0, 0);
            // At dx=0 sideways is (1,0,0) against forward (0,0,-1); at dx=π/2 it becomes (0,0,1).
            side = side.Vector3RotateY(-dx);
            sideways = side;
            

            // Re-centring after the read makes the next frame's offset a per-frame delta.
            ResetMousePos(win);


            float camadjustspeed = mousemovespeed;
            

             if (keyboardState.IsKeyDown(Keys.LeftShift) || keyboardState.IsKeyDown(Keys.RightShift))
             {
                 // Either Shift key quadruples the speed.
                 camadjustspeed *= 4.0f;
             }



            Vector3 movedir = new Vector3();

            if (keyboardState.IsKeyDown(Keys.W))
            {
                movedir += lookatNotDownOrUp * camadjustspeed;
            }
            if (keyboardState.IsKeyDown(Keys.S))
            {
                movedir -= lookatNotDownOrUp * camadjustspeed;
            }
            if (keyboardState.IsKeyDown(Keys.A))
            {
                movedir -= sideways * camadjustspeed;
            }
            if (keyboardState.IsKeyDown(Keys.D))
            {
                 movedir += sideways * camadjustspeed;
            }
            

            // The summed keys are normalized and then rescaled, so diagonals are no faster: W+D at
            // speed 0.4 sums to length about 0.566 and is cut back to 0.4, while W+S cancel to
            // zero and skip movement.
            if (movedir.Length() != 0)
            {
                movedir.Normalize();
                movedir *= camadjustspeed;
                if (lcLines == null)
                {
                    Log.AppendLine("Error: no lcLines");
                }
                // The solver works in 2D, with world X and Z passed as its x and y. On a hit with
                // a returned line, position jumps to that line's X2 and Y2, with Y2 going into Z.
                // The Y of position is never changed here.
                ccwWhole.lcLines = lcLines;

                LastProcessReturn best = ccwWhole.Calc(movedir.X, movedir.Z, position.X, position.Z);
                if (best.foundcollision)
                {


                    if (best.line != null)
                    {
                        position.X = best.line.Value.X2;
                        position.Z = best.line.Value.Y2;
                    }

                }
                else
                {
                    //normal move
                    position += movedir;
                }
            }

            previousKeyboardState = keyboardState;
        }
    }
}
