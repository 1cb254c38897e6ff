/*
 * Door state for a two-piece door. OpenDoor and CloseDoor set a target open fraction of 1 or 0.
 * The large vertical subclass's UpdateDoor steps the current fraction toward that target and
 * clamps it to the range 0 to 1. doorPad holds a vertex list and triangles of three integer
 * indices.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace FenriTro.Map
{
    public class escapeEngineTwoPieceDoor
    {
        public Vector3 top_OpenPosition;
        public Vector3 top_ClosedPosition;
        public Vector3 top_CurrentPosition;

        public Vector3 bottom_OpenPosition;
        public Vector3 bottom_ClosedPositon;
        public Vector3 bottom_CurrentPosition;

        public float percentageOpenCurrent;
        public float percentageOpenDesired;
        /// <summary>
        /// A fraction per millisecond, so a full open or close takes 1000 ms at this value.
        /// </summary>
        public float moveSpeed = 0.001f;

        public bool bDoorOpen;

        public void OpenDoor()
        {
            percentageOpenDesired = 1.0f;
            bDoorOpen = true;
        }

        public void CloseDoor()
        {
            percentageOpenDesired = 0.0f;
            bDoorOpen = false;
        }

    }

    public class escapeEngineLargeTwoPieceVerticleDoor : escapeEngineTwoPieceDoor
    {
        public Matrix worldMatrix;
        public string name;
        SoundEffect doorOpening;
        EscapeEngine escapeEngine;

        public escapeEngineLargeTwoPieceVerticleDoor(EscapeEngine escapeEngine, Matrix world, string name)
        {
            this.escapeEngine = escapeEngine;
            this.name = name;
            worldMatrix = world;
            // The sound is loaded once per door. UpdateDoor never plays it, so callers must call
            // Play_DoorOpeningSound themselves.
            doorOpening = escapeEngine.Content.Load<SoundEffect>("Audio/Sounds/long_whoosh_01");
        }

        public void Play_DoorOpeningSound()
        {
            doorOpening.Play();
        }


        public void UpdateDoor(double elapsedGameTimeInMilliseconds)
        {
            // Exact comparisons hold because OpenDoor and CloseDoor set exactly 1.0 and 0.0. Any
            // other desired value leaves the fraction unmoved apart from the clamps.
            if (percentageOpenDesired == 1.0f)
            {
                percentageOpenCurrent += moveSpeed * (float)elapsedGameTimeInMilliseconds;
            }
            else if (percentageOpenDesired == 0f)
            {
                percentageOpenCurrent -= moveSpeed * (float)elapsedGameTimeInMilliseconds;
            }
            // Example with a 16 ms frame while opening from 0.99: the step is 0.016, giving 1.006,
            // which the next check clamps to 1.0.
            if (percentageOpenCurrent < 0f)
            {
                percentageOpenCurrent = 0f;
            }

            if (percentageOpenCurrent > 1.0f)
            {
                percentageOpenCurrent = 1.0f;
            }
        }
    }


    public class doorPad
    {
        public string Name;
        public int vertexCount;
        public int indexCount;

        public bool Open;

        public List<Vector3> verticies;

        public List<Triangle> triangles;

        public doorPad()
        {
            verticies = new List<Vector3>();
            triangles = new List<Triangle>();
        }


        public class Triangle
        {
            /// <summary>
            /// Three integer indices. Nothing here checks them against verticies.
            /// </summary>
            public int i1;
            public int i2;
            public int i3;

            public Triangle(int i1, int i2, int i3)
            {
                this.i1 = i1;
                this.i2 = i2;
                this.i3 = i3;
            }
        }

    }
}
