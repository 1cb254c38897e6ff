using System;
using System.Collections.Generic;
using BEPUphysics.Collidables;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.Entities;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using Microsoft.Xna.Framework;

namespace BEPUphysics
{
    /// <summary>
    /// Anything that can be added to a space.
    /// </summary>
    public interface ISpaceObject
    {
        Space Space { get; set; }
    }

    /// <summary>
    /// An object the space calls at the start of every step, before bodies move.
    /// </summary>
    public abstract class Updateable : ISpaceObject
    {
        public Space Space { get; set; }

        public abstract void Update(float dt);
    }

    public class TimeStepSettings
    {
        public float TimeStepDuration = 1f / 60f;
    }

    public class ForceUpdater
    {
        public Vector3 Gravity;
    }

    public class SolverSettings
    {
        /// <summary>
        /// How many times the contacts of one substep are pushed apart; more passes settle stacked
        /// contacts better.
        /// </summary>
        public int IterationLimit = 4;
    }

    /// <summary>
    /// Holds the bodies, meshes and updateables, and advances them one time step per Update.
    /// Bodies are axis-aligned boxes that never rotate.
    /// </summary>
    public class Space
    {
        /// <summary>
        /// Bodies closer than this still count as touching, so a resting body keeps its contact
        /// from step to step.
        /// </summary>
        public const float ContactMargin = 0.05f;
        // Substeps keep a dynamic body from moving more than this in one, so it cannot pass
        // through a thin floor; at MaxSubsteps that holds up to 240 units a second at 30 steps a
        // second, and a faster body moves farther.
        const float MaxSubstepTravel = 0.5f;
        const int MaxSubsteps = 16;

        public TimeStepSettings TimeStepSettings = new TimeStepSettings();
        public ForceUpdater ForceUpdater = new ForceUpdater();
        public SolverSettings Solver = new SolverSettings();
        public ThreadManager ThreadManager = new ThreadManager();

        readonly List<Entity> entities = new List<Entity>();
        readonly List<StaticMesh> meshes = new List<StaticMesh>();
        readonly List<Updateable> updateables = new List<Updateable>();
        HashSet<(Collidable, Collidable)> touching = new HashSet<(Collidable, Collidable)>();

        public IList<Entity> Entities
        {
            get { return entities; }
        }

        public void Add(ISpaceObject spaceObject)
        {
            spaceObject.Space = this;
            if (spaceObject is Entity)
                entities.Add((Entity)spaceObject);
            else if (spaceObject is StaticMesh)
                meshes.Add((StaticMesh)spaceObject);
            else if (spaceObject is Updateable)
                updateables.Add((Updateable)spaceObject);
        }

        public void Remove(ISpaceObject spaceObject)
        {
            if (spaceObject is Entity)
                entities.Remove((Entity)spaceObject);
            spaceObject.Space = null;
        }

        public void Update()
        {
            float dt = TimeStepSettings.TimeStepDuration;
            foreach (Updateable updateable in updateables.ToArray())
                updateable.Update(dt);

            Entity[] bodies = entities.ToArray();
            float fastest = 0;
            foreach (Entity e in bodies)
            {
                e.contacts.Clear();
                if (e.IsDynamic)
                {
                    e.LinearVelocity += ForceUpdater.Gravity * dt;
                    fastest = Math.Max(fastest, e.LinearVelocity.Length() * dt);
                }
            }
            int substeps = Math.Min(MaxSubsteps, Math.Max(1, (int)Math.Ceiling(fastest / MaxSubstepTravel)));
            float subDt = dt / substeps;
            for (int s = 0; s < substeps; s++)
            {
                ThreadManager.ForLoop(bodies.Length, i => bodies[i].Position += bodies[i].LinearVelocity * subDt);
                Collide(bodies, s == substeps - 1);
            }
        }

        void Collide(Entity[] bodies, bool lastSubstep)
        {
            var found = new Dictionary<(Collidable, Collidable), CollidablePairHandler>();
            for (int iteration = 0; iteration < Math.Max(1, Solver.IterationLimit); iteration++)
            {
                List<CollidablePairHandler>[] perBody = new List<CollidablePairHandler>[bodies.Length];
                ThreadManager.ForLoop(bodies.Length, i => perBody[i] = FindContacts(bodies, i));
                bool pushed = false;
                for (int i = 0; i < bodies.Length; i++)
                {
                    if (perBody[i] == null)
                        continue;
                    foreach (CollidablePairHandler pair in perBody[i])
                    {
                        // The first pass sees every touching pair; later passes only refine pushes.
                        if (iteration == 0)
                            found[(pair.CollidableA, pair.CollidableB)] = pair;
                        if (pair.Rule == CollisionRule.Normal && pair.Depth > 0)
                        {
                            Resolve(pair);
                            pushed = true;
                        }
                    }
                }
                if (!pushed)
                    break;
            }

            var previous = touching;
            touching = new HashSet<(Collidable, Collidable)>(found.Keys);
            foreach (var entry in found)
            {
                if (lastSubstep)
                {
                    Entity a = ((EntityCollidable)entry.Value.CollidableA).Entity;
                    a.contacts.Add(entry.Value);
                    var b = entry.Value.CollidableB as EntityCollidable;
                    if (b != null)
                        b.Entity.contacts.Add(entry.Value);
                }
                if (!previous.Contains(entry.Key))
                {
                    entry.Value.CollidableA.OnInitialCollision(entry.Value.CollidableB, entry.Value);
                    entry.Value.CollidableB.OnInitialCollision(entry.Value.CollidableA, entry.Value);
                }
            }
        }

        /// <summary>
        /// Contacts of one dynamic body with the meshes, with kinematic bodies and with the dynamic
        /// bodies after it in the list, so that each pair is found once.
        /// </summary>
        List<CollidablePairHandler> FindContacts(Entity[] bodies, int index)
        {
            Entity body = bodies[index];
            if (!body.IsDynamic)
                return null;
            var contacts = new List<CollidablePairHandler>();
            BoundingBox box = body.BoundingBox;
            foreach (StaticMesh mesh in meshes)
            {
                CollisionRule rule = CollisionRules.GetRule(body.CollisionInformation, mesh);
                if (rule == CollisionRule.NoBroadPhase)
                    continue;
                Vector3 normal;
                float depth;
                if (mesh.Collide(box, out normal, out depth))
                    contacts.Add(new CollidablePairHandler(body.CollisionInformation, mesh, rule, normal, depth));
            }
            for (int j = 0; j < bodies.Length; j++)
            {
                Entity other = bodies[j];
                if (j == index || (other.IsDynamic && j < index))
                    continue;
                CollisionRule rule = CollisionRules.GetRule(body.CollisionInformation, other.CollisionInformation);
                if (rule == CollisionRule.NoBroadPhase)
                    continue;
                Vector3 normal;
                float depth;
                if (BoxBox(box, other.BoundingBox, out normal, out depth))
                    contacts.Add(new CollidablePairHandler(body.CollisionInformation, other.CollisionInformation, rule, normal, depth));
            }
            return contacts;
        }

        /// <summary>
        /// The normal points from b towards a: the way a must move to leave b. The depth is how far
        /// it must move, negative while the boxes are apart.
        /// </summary>
        static bool BoxBox(BoundingBox a, BoundingBox b, out Vector3 normal, out float depth)
        {
            normal = Vector3.Zero;
            depth = float.MaxValue;
            Vector3 aCenter = (a.Min + a.Max) / 2, bCenter = (b.Min + b.Max) / 2;
            for (int axis = 0; axis < 3; axis++)
            {
                // For a flat box inside a body this is more than the width they share.
                float overlap = Get(a.Max - a.Min + b.Max - b.Min, axis) / 2 - Math.Abs(Get(aCenter - bCenter, axis));
                if (overlap <= -ContactMargin)
                    return false;
                // A wide flat box overlaps a small one fully on its long axes, so the shallowest
                // axis is the one to push along.
                if (overlap < depth)
                {
                    depth = overlap;
                    normal = Vector3.Zero;
                    Set(ref normal, axis, Get(aCenter, axis) >= Get(bCenter, axis) ? 1 : -1);
                }
            }
            return true;
        }

        static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.X : axis == 1 ? v.Y : v.Z;
        }

        static void Set(ref Vector3 v, int axis, float value)
        {
            if (axis == 0) v.X = value; else if (axis == 1) v.Y = value; else v.Z = value;
        }

        static void Resolve(CollidablePairHandler pair)
        {
            Entity a = ((EntityCollidable)pair.CollidableA).Entity;
            var bCollidable = pair.CollidableB as EntityCollidable;
            Entity b = bCollidable == null ? null : bCollidable.Entity;
            Vector3 otherVelocity = b == null ? Vector3.Zero : b.LinearVelocity;
            if (b != null && b.IsDynamic)
            {
                a.Position += pair.Normal * pair.Depth / 2;
                b.Position -= pair.Normal * pair.Depth / 2;
                Vector3 relative = a.LinearVelocity - b.LinearVelocity;
                float closing = Vector3.Dot(relative, pair.Normal);
                if (closing < 0)
                {
                    a.LinearVelocity -= pair.Normal * closing / 2;
                    b.LinearVelocity += pair.Normal * closing / 2;
                }
            }
            else
            {
                a.Position += pair.Normal * pair.Depth;
                float closing = Vector3.Dot(a.LinearVelocity - otherVelocity, pair.Normal);
                if (closing < 0)
                    a.LinearVelocity -= pair.Normal * closing;
            }
            pair.Depth = 0;
        }

        /// <summary>
        /// Returns true when the ray hits a mesh or a body.
        /// </summary>
        public bool RayCast(Ray ray, out RayCastResult result)
        {
            result = new RayCastResult();
            foreach (StaticMesh mesh in meshes)
                if (mesh.RayCast(ray))
                    return true;
            foreach (Entity e in entities)
                if (ray.Intersects(e.BoundingBox).HasValue)
                    return true;
            return false;
        }
    }
}
