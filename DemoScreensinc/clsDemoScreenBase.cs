/*
 * Builds a door's placement from two floor points: their midpoint is the door centre, the
 * normalized vector between them runs along the opening, and that vector rotated a quarter turn
 * about Y by Vector3RotateY gives the facing. Init fills every field, so it must run before any of
 * them is read.
 */
using Qualetix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using System;

namespace DemoScreensinc
{
    public class clsDemoScreenBase
    {
        public Vector3 v3PointDoor1;
        public Vector3 v3PointDoor2;
        public Vector3 v3PointInsideDoor;
        public Vector3 v3DirectionDoor;
        public Vector3 v3DirectionDoorHaaks;
        public Vector3 v3Up;

        public Matrix mtxDoorWorld;

        public void Init(Vector3 pos1, Vector3 pos2, ContentManager Content)
        {
            // The two points must differ, since the direction between them is normalized.
            v3PointDoor1 = pos1;
            v3PointDoor2 = pos2; 
            v3PointInsideDoor = (v3PointDoor1 + v3PointDoor2) / 2.0f;

            v3DirectionDoor = v3PointDoor2 - v3PointDoor1;

            v3DirectionDoor.Normalize();
            v3DirectionDoorHaaks = v3DirectionDoor.Vector3RotateY(-MathHelper.PiOver2);
            v3DirectionDoorHaaks.Normalize();

            v3Up = Vector3.Up;

            // The quarter-turned direction is the world matrix's forward vector, so the door model
            // faces across the opening rather than along it.
            Matrix.CreateWorld(ref v3PointInsideDoor, ref v3DirectionDoorHaaks, ref v3Up, out mtxDoorWorld);
        }

    }
}
