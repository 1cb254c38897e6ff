/*
 * Builds a box body from full width, height and length, halved into half extents. Its mass is 0,
 * so it is always kinematic.
 */
using BEPUphysics.Entities;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Entities.Prefabs
{
    public class Box : Entity
    {
        public Box(Vector3 position, float width, float height, float length)
            : base(position, new Vector3(width, height, length) / 2, 0)
        {
        }
    }
}
