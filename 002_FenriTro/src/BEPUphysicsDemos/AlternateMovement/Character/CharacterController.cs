using BEPUphysics;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using Microsoft.Xna.Framework;

namespace BEPUphysicsDemos.AlternateMovement.Character
{
    /// <summary>
    /// An upright body that walks where MovementDirection points, jumps from what it stands on,
    /// and rides moving bodies under it. fallingInjury and fallingDeath are set once it falls
    /// faster than the two fall speeds; the game clears them when it lands.
    /// </summary>
    public class CharacterController : Updateable
    {
        public Cylinder Body;
        public Vector2 MovementDirection;
        public HorizontalMotionConstraint HorizontalMotionConstraint = new HorizontalMotionConstraint();
        public SupportFinder SupportFinder;
        public float JumpSpeed = 15f;
        // With gravity at -29.81, these are falls of about 20 and 42 units.
        public float InjuryFallSpeed = 35f;
        public float DeathFallSpeed = 50f;
        public bool fallingInjury;
        public bool fallingDeath;
        bool jumped;

        public CharacterController()
            : this(Vector3.Zero, 6f, 1.2f, 10f)
        {
        }

        public CharacterController(Vector3 position, float height, float radius, float mass)
        {
            Body = new Cylinder(position, height, radius, mass);
            SupportFinder = new SupportFinder(Body);
        }

        public override void Update(float dt)
        {
            if (-Body.LinearVelocity.Y > InjuryFallSpeed)
                fallingInjury = true;
            if (-Body.LinearVelocity.Y > DeathFallSpeed)
                fallingDeath = true;
            if (!SupportFinder.HasSupport)
                return;
            Entity support = SupportFinder.SupportEntity;
            Vector3 carried = support == null ? Vector3.Zero : support.LinearVelocity;
            Vector2 walk = MovementDirection * HorizontalMotionConstraint.Speed;
            Vector3 velocity = new Vector3(walk.X + carried.X, Body.LinearVelocity.Y, walk.Y + carried.Z);
            // Standing, the body moves up and down with its support; a jump this frame goes on.
            if (!jumped)
                velocity.Y = carried.Y;
            jumped = false;
            Body.LinearVelocity = velocity;
        }

        public void Jump()
        {
            if (SupportFinder.HasSupport)
            {
                Body.LinearVelocity.Y += JumpSpeed;
                jumped = true;
            }
        }

        public void Activate()
        {
            if (Space != null && Body.Space == null)
                Space.Add(Body);
        }

        public void Deactivate()
        {
            if (Body.Space != null)
                Body.Space.Remove(Body);
        }
    }

    public class HorizontalMotionConstraint
    {
        /// <summary>
        /// Walking speed in units per second.
        /// </summary>
        public float Speed = 8f;
    }

    /// <summary>
    /// Finds what the body stands on among the pairs of its last step: a contact that pushes it up
    /// and is solved (a NoSolver trigger holds nothing up).
    /// </summary>
    public class SupportFinder
    {
        readonly Entity body;

        public SupportFinder(Entity body)
        {
            this.body = body;
        }

        CollidablePairHandler Support
        {
            get
            {
                foreach (CollidablePairHandler pair in body.Contacts)
                {
                    Vector3 up = pair.CollidableA == body.CollisionInformation ? pair.Normal : -pair.Normal;
                    if (pair.Rule == CollisionRule.Normal && up.Y > 0.7f)
                        return pair;
                }
                return null;
            }
        }

        public bool HasSupport
        {
            get { return Support != null; }
        }

        /// <summary>
        /// The body stood on, or null when that is a mesh or nothing.
        /// </summary>
        public Entity SupportEntity
        {
            get
            {
                CollidablePairHandler pair = Support;
                if (pair == null)
                    return null;
                var other = (pair.CollidableA == body.CollisionInformation ? pair.CollidableB : pair.CollidableA) as EntityCollidable;
                return other == null ? null : other.Entity;
            }
        }
    }
}
