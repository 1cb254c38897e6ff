using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.NarrowPhaseSystems.Pairs;

namespace BEPUphysics.Collidables
{
    /// <summary>
    /// Something bodies can touch: it carries collision rules and raises its own events.
    /// </summary>
    public abstract class Collidable
    {
        public readonly CollisionRules CollisionRules = new CollisionRules();

        internal abstract void OnInitialCollision(Collidable other, CollidablePairHandler pair);
    }
}
