using BEPUphysics.Entities;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Paths.PathFollowing
{
    /// <summary>
    /// Each step sets its kinematic entity's velocity so that the entity reaches the target
    /// position by the end of that step.
    /// </summary>
    public class EntityMover : Updateable
    {
        public Entity Entity;
        public Vector3 TargetPosition;

        public EntityMover(Entity entity)
        {
            Entity = entity;
            TargetPosition = entity.Position;
        }

        public override void Update(float dt)
        {
            Entity.LinearVelocity = (TargetPosition - Entity.Position) / dt;
        }
    }
}
