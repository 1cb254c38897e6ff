using BEPUphysics.Entities;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Entities.Prefabs
{
    /// <summary>
    /// An upright body for characters; it collides as the box around it and never tips over.
    /// </summary>
    public class Cylinder : Entity
    {
        public Cylinder(Vector3 position, float height, float radius, float mass)
            : base(position, new Vector3(radius, height / 2, radius), mass)
        {
        }
    }
}
