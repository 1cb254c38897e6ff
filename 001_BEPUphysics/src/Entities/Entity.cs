using System.Collections.Generic;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.EntityStateManagement;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Entities
{
    /// <summary>
    /// A body shaped as an axis-aligned box. With a mass it is dynamic: gravity pulls it and
    /// contacts push it. Without one it is kinematic and moves only by its own velocity.
    /// </summary>
    public class Entity : ISpaceObject
    {
        public Vector3 Position;
        public Vector3 LinearVelocity;
        public object Tag;
        public readonly float Mass;
        public readonly Vector3 HalfExtents;
        public EntityCollidable CollisionInformation;
        public EntityBufferedStates BufferedStates;
        internal readonly List<CollidablePairHandler> contacts = new List<CollidablePairHandler>();

        public Entity(Vector3 position, Vector3 halfExtents, float mass)
        {
            Position = position;
            HalfExtents = halfExtents;
            Mass = mass;
            CollisionInformation = new EntityCollidable(this);
            BufferedStates = new EntityBufferedStates(this);
        }

        public Space Space { get; set; }

        public bool IsDynamic
        {
            get { return Mass > 0; }
        }

        public Matrix WorldTransform
        {
            get { return Matrix.CreateTranslation(Position); }
        }

        public BoundingBox BoundingBox
        {
            get { return new BoundingBox(Position - HalfExtents, Position + HalfExtents); }
        }

        /// <summary>
        /// The pairs this body touched in the last step.
        /// </summary>
        public IList<CollidablePairHandler> Contacts
        {
            get { return contacts; }
        }
    }
}
