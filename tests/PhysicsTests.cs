/*
 * Runs the physics library on its own, without the game. Each test builds a private Space through
 * NewSpace, adds floors or boxes, advances it a fixed number of steps with Step and checks
 * positions, velocities, contact events, path following or character flags. No test shares a space
 * with another, so order between tests does not matter here.
 */
using System.Collections.Generic;
using BEPUphysics;
using BEPUphysics.Collidables;
using BEPUphysics.Collidables.Events;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.MathExtensions;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using BEPUphysics.Paths;
using BEPUphysics.Paths.PathFollowing;
using BEPUphysicsDemos.AlternateMovement.Character;
using Microsoft.Xna.Framework;
using Xunit;

namespace FenriTro.Tests
{
    public class PhysicsTests
    {
        /// <summary>
        /// Each Update advances one fixed step of 1/30 s, so 30 steps are one simulated second; the
        /// step counts and speed thresholds in the tests below rely on both this duration and the
        /// strong downward gravity.
        /// </summary>
        static Space NewSpace()
        {
            Space space = new Space();
            space.ForceUpdater.Gravity = new Vector3(0, -29.81f, 0);
            space.TimeStepSettings.TimeStepDuration = 1 / 30f;
            return space;
        }

        /// <summary>
        /// A 100 by 100 square at height y made of triangles (0,1,2) and (0,2,3), which share the
        /// diagonal from corner 0 to corner 2; the identity transform leaves the vertices where
        /// they are.
        /// </summary>
        static StaticMesh Floor(float y)
        {
            return new StaticMesh(new[] { new Vector3(-50, y, -50), new Vector3(50, y, -50), new Vector3(50, y, 50), new Vector3(-50, y, 50) },
                new[] { 0, 1, 2, 0, 2, 3 }, new AffineTransform(Vector3.Zero));
        }

        static void Step(Space space, int steps)
        {
            for (int i = 0; i < steps; i++)
                space.Update();
        }

        /// <summary>
        /// After 120 steps, or four simulated seconds, each falling body should be at rest. The
        /// body over the flat box should rest exactly 5 higher than the one on the mesh, because
        /// the box's top is at y = 5 and the floor's at 0. The box gets no mass argument, and the
        /// last assertion checks that it did not move. The third argument of each Equal is the
        /// number of decimal places compared.
        /// </summary>
        [Fact]
        public void ABodyComesToRestOnAMeshAndOnAFlatBox()
        {
            Space space = NewSpace();
            space.Add(Floor(0));
            Entity onMesh = new Entity(new Vector3(0, 30, 0), Vector3.One, 1);
            Box ground = new Box(new Vector3(20, 5, 0), 10, 0, 10);
            Entity onBox = new Entity(new Vector3(20, 30, 0), Vector3.One, 1);
            space.Add(onMesh);
            space.Add(ground);
            space.Add(onBox);
            Step(space, 120);
            Assert.Equal(1f, onMesh.Position.Y, 1);
            Assert.Equal(6f, onBox.Position.Y, 1);
            Assert.Equal(0f, onMesh.LinearVelocity.Y, 1);
            Assert.Equal(new Vector3(20, 5, 0), ground.Position);
        }

        /// <summary>
        /// With gravity off, the body starts at the origin and each phase sends it toward one box
        /// 10 units away: the solid box along +X, the trigger along +Z and the ignored box along
        /// -X. The trigger's pair with the body is NoSolver, so contact is reported but not
        /// resolved. The ignored box's group is paired with the body's group as NoBroadPhase, so
        /// the two are never tested.
        /// </summary>
        [Fact]
        public void ContactEventsFireOncePerTouchNoSolverPassesThroughAndNoBroadPhaseIsNeverTested()
        {
            Space space = NewSpace();
            space.ForceUpdater.Gravity = Vector3.Zero;
            Entity body = new Entity(Vector3.Zero, Vector3.One, 1);
            Box solid = new Box(new Vector3(10, 0, 0), 2, 2, 2);
            Box trigger = new Box(new Vector3(0, 0, 10), 2, 2, 2);
            Box ignored = new Box(new Vector3(-10, 0, 0), 2, 2, 2);
            foreach (Entity box in new[] { body, solid, trigger, ignored })
                space.Add(box);
            CollisionRules.AddRule(body, trigger, CollisionRule.NoSolver);
            CollisionGroup bodies = new CollisionGroup(), ghosts = new CollisionGroup();
            body.CollisionInformation.CollisionRules.Group = bodies;
            ignored.CollisionInformation.CollisionRules.Group = ghosts;
            CollisionRules.CollisionGroupRules.Add(new CollisionGroupPair(ghosts, bodies), CollisionRule.NoBroadPhase);

            var hits = new List<string>();
            // The same handler is attached to all four collidables. When the body's event fires it
            // records "body:" plus the other entity's tag; otherwise it records the sender's own
            // tag. One touch between the body and a box therefore yields one entry from each side.
            InitialCollisionDetectedEventHandler<EntityCollidable> record = (sender, other, pair) =>
                hits.Add(sender == body.CollisionInformation ? "body:" + ((EntityCollidable)other).Entity.Tag : (string)sender.Entity.Tag);
            solid.Tag = "solid";
            trigger.Tag = "trigger";
            ignored.Tag = "ignored";
            foreach (Entity box in new[] { body, solid, trigger, ignored })
                box.CollisionInformation.Events.InitialCollisionDetected += record;

            // At 30 units per second for 20 steps the body would travel 20 units, but the solid
            // box's near face at x = 9 stops it. Only one pair of entries may appear, even though
            // contact lasts several steps.
            body.LinearVelocity = new Vector3(30, 0, 0);
            Step(space, 20);
            Assert.True(body.Position.X < 9f);
            Assert.Equal(new[] { "body:solid", "solid" }, hits);

            hits.Clear();
            body.Position = Vector3.Zero;
            // NoSolver lets the body pass through: 15 units per second over 60 steps is 30 units,
            // well past the trigger at z = 10, and the touch is still reported exactly once from
            // each side.
            body.LinearVelocity = new Vector3(0, 0, 15);
            Step(space, 60);
            Assert.True(body.Position.Z > 20f);
            Assert.Equal(new[] { "body:trigger", "trigger" }, hits);

            hits.Clear();
            body.Position = Vector3.Zero;
            // The body travels 20 units through the ignored box's position with no entries at all,
            // because the broad phase never pairs the two.
            body.LinearVelocity = new Vector3(-30, 0, 0);
            Step(space, 20);
            Assert.True(body.Position.X < -15f);
            Assert.Empty(hits);

            // The body is first parked clear above the solid box for two steps, then placed into
            // overlap at y = 1.99. This checks that a placed body, and not only a moving one,
            // raises the initial event once from each side.
            body.Position = new Vector3(10, 3, 0);
            body.LinearVelocity = Vector3.Zero;
            Step(space, 2);
            body.Position = new Vector3(10, 1.99f, 0);
            Step(space, 3);
            Assert.Equal(new[] { "body:solid", "solid" }, hits);
        }

        [Fact]
        public void AMoverFollowsAMirroredPath()
        {
            Space space = NewSpace();
            LinearInterpolationCurve3D curve = new LinearInterpolationCurve3D();
            // Mirror reflects the curve at both ends, so it repeats with period 4 over keys at 0
            // and 2. Time 2.5 reflects to 1.5 and gives 7.5 along X. Time 4.5 is one period past
            // 0.5 and gives 2.5, and -0.5 reflects to 0.5.
            curve.PreLoop = CurveEndpointBehavior.Mirror;
            curve.PostLoop = CurveEndpointBehavior.Mirror;
            curve.ControlPoints.Add(0, Vector3.Zero);
            curve.ControlPoints.Add(2, new Vector3(10, 0, 0));
            Assert.Equal(new Vector3(7.5f, 0, 0), curve.Evaluate(2.5));
            Assert.Equal(new Vector3(2.5f, 0, 0), curve.Evaluate(4.5));
            Assert.Equal(new Vector3(2.5f, 0, 0), curve.Evaluate(-0.5));

            // The platform gets no mass argument, and the mover drives it toward TargetPosition.
            // Setting the target before each Update and checking right after requires the platform
            // to reach the target within that one step, to 1e-3. Over 90 steps it goes out to x =
            // 10 at time 2 and back to x = 5 at time 3.
            Box platform = new Box(Vector3.Zero, 10, 0, 10);
            EntityMover mover = new EntityMover(platform);
            space.Add(mover);
            space.Add(platform);
            double time = 0;
            for (int i = 0; i < 90; i++)
            {
                time += 1 / 30.0;
                mover.TargetPosition = curve.Evaluate(time);
                space.Update();
                Assert.True(Vector3.Distance(curve.Evaluate(time), platform.Position) < 1e-3f);
            }
        }

        [Fact]
        public void ACharacterFlagsInjuryThenDeathAsItFallsFasterAndJumpsOnlyFromSupport()
        {
            Space space = NewSpace();
            // Registers one extra worker thread with an empty initializer, so this test's updates
            // run with more than one thread.
            space.ThreadManager.AddThread(delegate { }, null);
            space.Add(Floor(0));
            CharacterController character = new CharacterController();
            space.Add(character);
            character.Activate();
            character.Body.Position = new Vector3(0, 10, 0);
            Step(space, 30);
            Assert.True(character.SupportFinder.HasSupport);
            Assert.False(character.fallingInjury);
            // After one step in the air the second Jump must not add a full JumpSpeed, so the
            // character jumps only while it has support.
            character.Jump();
            Step(space, 1);
            Assert.True(character.Body.LinearVelocity.Y > 0);
            character.Jump();
            Assert.True(character.Body.LinearVelocity.Y < character.JumpSpeed);

            character.Body.Position = new Vector3(0, 500, 0);
            character.Body.LinearVelocity = Vector3.Zero;
            // Starting from rest at height 500, downward speed grows by about 0.99 per step, so
            // this loop exits on the first step where it reaches InjuryFallSpeed. The injury flag
            // is only expected one step after that, and the death flag only after 30 more.
            while (-character.Body.LinearVelocity.Y < character.InjuryFallSpeed)
            {
                Assert.False(character.fallingInjury);
                Step(space, 1);
            }
            Step(space, 1);
            Assert.True(character.fallingInjury);
            Assert.False(character.fallingDeath);
            Step(space, 30);
            Assert.True(character.fallingDeath);
        }
    }
}
