/*
 * Drives the camera either freely through clsQuakeCam or through a scripted door sequence.
 * StartAnim leaves Free mode, and Update then steps a state machine: EnteringDoor (200 frames),
 * InsideDoor until Space, BeginQuitAnimation for one call, QuitAnimation for quitframecount calls,
 * LeavingDoor up to frame 250, then LeftDoor. The returned position and look-at are weighted sums
 * of the quake camera and three fixed points. The fader weights come from special_frame through
 * trapezoid curves, and at any frame they add up to 1.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Qualetix;
using Galvaria;

namespace ModelTest
{
    class clsTotalCam
    {
        private clsQuakeCam cqcQuakeCam;

        // 0: normal
        // 1: entering door     (f -2..50   50..150   150..200   200..250  )
        // 2: insidedoor
        // 3: begin quit anim
        // 4: quitanim          (end on space)
        // 5: leaving door
        // 6: left door
        public TotalCamMode special_animating = TotalCamMode.Free;
        /// <summary>
        /// Is not reset by StartAnim. It relies on starting at 0, which the field default and the
        /// LeftDoor transition provide.
        /// </summary>
        private int special_frame;
        private int quittingframesleft;

        private Vector3 special_pos1;
        private Vector3 special_pos2;
        private Vector3 special_pos3;
        private Vector3 special_lookat;
        Random rnd = new Random();

        /// <summary>
        /// Free mode never recomputes the faders, so they start as pure quake camera.
        /// </summary>
        private float fader_quakecam = 1;
        private float fader_pos1;
        private float fader_pos2;
        private float fader_pos3;

        public clsTotalCam(clsQuakeCam lqc)
        {
            this.cqcQuakeCam = lqc;
        }

        public void StartAnim(Line l, int quitframecount)
        {
            // Takes the line's midpoint in the XZ plane (the line's Y becomes world Z) at height
            // 4. dir is the unit perpendicular to the line.
            Vector3 d = new Vector3((l.X1 + l.X2) / 2, 4, (l.Y1 + l.Y2) / 2);
            Vector3 dir = new Vector3(l.X2 - l.X1, 0, l.Y2 - l.Y1);
            dir.Normalize();
            dir = dir.Vector3RotateY(MathHelper.PiOver2);

            quittingframesleft = quitframecount;

            // Approach point 12 units out, then the midpoint, then a final point 8 units out.
            // special_lookat faces back toward the line.
            special_pos1 = d + dir * 12;
            special_pos2 = d;
            special_pos3 = d + dir*8;
            special_lookat = -(dir * 1);
            special_animating = TotalCamMode.EnteringDoor;
            Log.AppendLine("TotalCam: EnteringDoor");
        }

        private float fadercalc(float startup, float endup, float startdown, float enddown, float pos)
        {
            // Trapezoid weight that is 0 before startup, rises linearly to 1 at endup, holds 1
            // until startdown and falls to 0 at enddown. For example, fadercalc(0, 50, 150, 200,
            // 25) = 0.5.
            if (pos <= startup) return 0;
            if (pos <= endup) return (pos - startup) / (endup - startup);
            if (pos <= startdown) return 1;
            if (pos <= enddown) return (1 - (pos - startdown) / (enddown - startdown));
            return 0;
        }

        public void Update(GameWindow win)
        {
            const int entertimeinframes = 200;

            if (special_animating == TotalCamMode.Free)
            {
                cqcQuakeCam.Update(win);
            }

            if (special_animating == TotalCamMode.EnteringDoor)
            {
                special_frame++;
                if (special_frame == entertimeinframes)
                {
                    special_animating = TotalCamMode.InsideDoor;
                    Log.AppendLine("TotalCam: InsideDoor");
                }
                // At frame 1 the quake camera weight is 0.98 and pos1 is 0.02. Frames 50–150 rest
                // at pos1, and 150–200 blend into pos2.
                fader_quakecam = fadercalc(-2f, -1f, +0, 50, special_frame);
                fader_pos1 = fadercalc(0, 50, 150, 200, special_frame);
                fader_pos2 = fadercalc(150, 200, 200, 250, special_frame);
                fader_pos3 = fadercalc(200, 250, 10000, 10001, special_frame);
                return;
            }

            if (special_animating == TotalCamMode.InsideDoor)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.Space))
                {
                    special_animating = TotalCamMode.BeginQuitAnimation;
                    Log.AppendLine("TotalCam: QuitAnimation");
                    // Only the hidden quake camera is moved here. At frame 200 the weights still
                    // put the view fully at special_pos2.
                    cqcQuakeCam.position = special_pos3;
                    

                }
                return;
            }

            if (special_animating == TotalCamMode.BeginQuitAnimation)
            {
                special_animating = TotalCamMode.QuitAnimation;
                return;
            }

            if (special_animating == TotalCamMode.QuitAnimation)
            {
                quittingframesleft--;
                if (quittingframesleft <= 0)
                {
                    special_animating = TotalCamMode.LeavingDoor;
                    Log.AppendLine("TotalCam: LeavingDoor");
                    cqcQuakeCam.position = special_pos3;
                    
                }
                return;
            }

            if (special_animating == TotalCamMode.LeavingDoor)
            {
                special_frame++;
                // special_frame carries on from 200, so frames 201–250 fade pos2 out and pos3 in.
                if (special_frame == entertimeinframes + 50)
                {
                    Log.AppendLine("TotalCam: LeftDoor");
                    special_animating = TotalCamMode.LeftDoor;
                    // Resetting the frame before the fader calls gives the quake camera weight 1
                    // and the others 0. Because the quake camera was moved to special_pos3, the
                    // view does not jump.
                    special_frame = 0;
                }
                fader_quakecam = fadercalc(-2f, -1f, +0, 50, special_frame);
                fader_pos1 = fadercalc(0, 50, 150, 200, special_frame);
                fader_pos2 = fadercalc(150, 200, 200, 250, special_frame);
                fader_pos3 = fadercalc(200, 250, 10000000, 10000001, special_frame);
                return;
            }
        }

        public Vector3 CalcLookatPos()
        {
            // Blends the two look-at directions linearly without renormalizing.
            return cqcQuakeCam.lookat * fader_quakecam + special_lookat * fader_pos1 + special_lookat * fader_pos2 + cqcQuakeCam.lookat * fader_pos3;
        }
        public Vector3 CalcPosition()
        {
            return cqcQuakeCam.position * fader_quakecam + special_pos1 * fader_pos1 + special_pos2 * fader_pos2 + special_pos3 * fader_pos3;
        }
    }
}
