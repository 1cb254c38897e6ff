/*
 * Links a body to the collision system. The space finds the body's contacts through this
 * collidable, and when a pair first touches it calls OnInitialCollision, which raises Events with
 * this collidable as the sender.
 */
using BEPUphysics.Collidables.Events;
using BEPUphysics.Entities;
using BEPUphysics.NarrowPhaseSystems.Pairs;

namespace BEPUphysics.Collidables.MobileCollidables
{
    public class EntityCollidable : Collidable
    {
        public readonly Entity Entity;
        public readonly ContactEventManager<EntityCollidable> Events = new ContactEventManager<EntityCollidable>();

        public EntityCollidable(Entity entity)
        {
            Entity = entity;
        }

        internal override void OnInitialCollision(Collidable other, CollidablePairHandler pair)
        {
            Events.OnInitialCollisionDetected(this, other, pair);
        }
    }
}
