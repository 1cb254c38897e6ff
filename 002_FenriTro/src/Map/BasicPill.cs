/*
 * Holds a pill's position in 3D space and an integer health amount, plus an active flag that
 * starts true.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FenriTro.Map
{
    public class BasicPill
    {
        public Vector3 location;
        public int health;
        
        public bool active = true;

        public BasicPill(Vector3 location, int health)
        {
            this.location = location;
            this.health = health;
        }
    }
}
