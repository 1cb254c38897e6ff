using BEPUphysics.Collidables;
using Microsoft.Xna.Framework;

namespace BEPUphysics
{
    /// <summary>
    /// Where a ray hit, the surface normal there, how far along the ray (in units of the ray's
    /// direction length) and what was hit.
    /// </summary>
    public struct RayCastResult
    {
        public Vector3 Location;
        public Vector3 Normal;
        public float Distance;
        public Collidable HitObject;

        public RayCastResult(Vector3 location, Vector3 normal, float distance, Collidable hitObject)
        {
            Location = location;
            Normal = normal;
            Distance = distance;
            HitObject = hitObject;
        }
    }
}
