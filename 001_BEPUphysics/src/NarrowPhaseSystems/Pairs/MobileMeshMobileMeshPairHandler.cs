/*
 * An abstract pair handler whose base gets no collidables, the Normal rule, a zero normal and zero
 * depth.
 */
namespace BEPUphysics.NarrowPhaseSystems.Pairs
{
    public abstract class MobileMeshMobileMeshPairHandler : CollidablePairHandler
    {
        protected MobileMeshMobileMeshPairHandler()
            : base(null, null, CollisionRuleManagement.CollisionRule.Normal, Microsoft.Xna.Framework.Vector3.Zero, 0)
        {
        }
    }
}
