using BEPUphysics.Entities;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Entities.Prefabs
{
    public class Box : Entity
    {
        public Box(Vector3 position, float width, float height, float length)
            : this(position, width, height, length, 0)
        {
        }

        public Box(Vector3 position, float width, float height, float length, float mass)
            : base(position, new Vector3(width, height, length) / 2, mass)
        {
        }
    }
}
