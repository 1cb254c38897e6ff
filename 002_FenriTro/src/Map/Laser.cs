/*
 * Runs a laser hazard for one mesh and world matrix. Update is fed the play time each frame and
 * switches the laser on and off on a repeating cycle that starts once startTime is reached.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FenriTro.Map
{
    public class Laser
    {
        public ModelMesh myMesh;
        public Matrix world;
        public int startTime;
        public int onTime;
        public int offTime;
        public string name;
        public double lastActivation;

        public bool bLaserActive = false;
        public bool bDisabled = false;

        public Laser(ModelMesh myMesh, Matrix world)
        {
            this.myMesh = myMesh;
            this.world = world;
            // Drops the first five characters of the mesh name. Substring throws if the name is
            // shorter than five characters.
            name = myMesh.Name.Substring(5);
        }

        public void Update(double playTime)
        {
            if (playTime < startTime) // Not had past the start time yet for this laser.
            {
                lastActivation = playTime;
            }
            else
            {
                // Example with startTime 1000, onTime 500 and offTime 300: lastActivation last
                // tracks 999, so the laser stays off until 1800. It then turns on, goes off after
                // 2300 and comes back at 2600.
                if (playTime > lastActivation + onTime)
                {
                    bLaserActive = false;
                }
                if (playTime > lastActivation + onTime + offTime)
                {
                    bLaserActive = true;
                    lastActivation = playTime;
                }
            }
        }

        public void CheckForCollision()
        {

        }

    }
}
