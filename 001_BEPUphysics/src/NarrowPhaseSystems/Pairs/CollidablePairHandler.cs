using BEPUphysics.Collidables;
using BEPUphysics.CollisionRuleManagement;
using Microsoft.Xna.Framework;

namespace BEPUphysics.NarrowPhaseSystems.Pairs
{
    /// <summary>
    /// A touching pair. A is always a dynamic body; the normal is the way A leaves B, and the depth
    /// is how far they overlapped when found (negative within the contact margin), or 0 once the
    /// solver has pushed them apart.
    /// </summary>
    public class CollidablePairHandler
    {
        public readonly Collidable CollidableA;
        public readonly Collidable CollidableB;
        public readonly CollisionRule Rule;
        public readonly Vector3 Normal;
        public float Depth;

        public CollidablePairHandler(Collidable a, Collidable b, CollisionRule rule, Vector3 normal, float depth)
        {
            CollidableA = a;
            CollidableB = b;
            Rule = rule;
            Normal = normal;
            Depth = depth;
        }
    }
}
