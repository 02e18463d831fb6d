/*
 * Keeps one door at a time at an opening height from 0 (shut) to 1 (open) and moves it toward a
 * requested door and height. OpenOnlyDoor, EnterDoor and CloseDoor only set the request. Each
 * Update call then moves the real height by one step, so Update has to run every frame for
 * anything to move.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Qualetix;
using Galvaria;

namespace ModelTest
{
    internal class clsScreen1Doors
    {
        private const float DOORSPEED = 0.01f;

        public float doorheight;
        public int doorid;

        private float wanteddoorheight;
        private int wanteddoorid;


        /// <summary>
        /// Check welke deur open of bezig is met slot geven
        /// </summary>
        public bool DoorIsOpen(int checkdoorid)
        {
            return checkdoorid == doorid && doorheight != 0;
        }

        public bool DoorIsWanted(int checkdoorid)
        {
            // Reports the request, not the current state, so it is true as soon as a door is asked
            // for, even while another door is still closing.
            return checkdoorid == wanteddoorid && wanteddoorheight != 0;
        }


        public void OpenOnlyDoor(int newdoorid)
        {
            wanteddoorid = newdoorid;
            wanteddoorheight = 1;
        }

        public void CloseDoor()
        {
            wanteddoorheight = 0;
        }

        public void EnterDoor(int newdoorid)
        {
            if (newdoorid != wanteddoorid)
            {
                wanteddoorid = newdoorid;
                wanteddoorheight = 1;
            }
            else
            {
                // Asking for the same door again toggles the request, so 1 becomes 0 and 0 becomes
                // 1.
                wanteddoorheight = 1 - wanteddoorheight;
            }
        }


        public void Update()
        {
            // The old door has to reach height 0 before doorid changes, so the single tracked door
            // is swapped only while shut.
            if (wanteddoorid != doorid)
            {
                if (doorheight != 0)
                {
                    doorheight = Math.Max(0, doorheight - DOORSPEED);
                }
                else
                {
                    doorid = wanteddoorid;
                }
            } 
            else
            {
                // At 0.01 per call, opening from 0 to 1 takes 100 Update calls.
                if (wanteddoorheight > doorheight) doorheight = Math.Min(doorheight + DOORSPEED, wanteddoorheight);

                if (wanteddoorheight < doorheight) doorheight = Math.Max(doorheight - DOORSPEED, wanteddoorheight);
            }
        }

    }
}
