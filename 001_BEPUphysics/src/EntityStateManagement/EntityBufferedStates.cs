using BEPUphysics.Entities;
using Microsoft.Xna.Framework;

namespace BEPUphysics.EntityStateManagement
{
    /// <summary>
    /// The space steps once per frame, so the interpolated state is the body's current state.
    /// </summary>
    public class EntityBufferedStates
    {
        public readonly InterpolatedStatesAccessor InterpolatedStates;

        public EntityBufferedStates(Entity entity)
        {
            InterpolatedStates = new InterpolatedStatesAccessor(entity);
        }

        public class InterpolatedStatesAccessor
        {
            readonly Entity entity;

            public InterpolatedStatesAccessor(Entity entity)
            {
                this.entity = entity;
            }

            public Vector3 Position
            {
                get { return entity.Position; }
            }
        }
    }
}
