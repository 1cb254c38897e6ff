using System.Collections.Generic;
using BEPUphysics.Collidables;
using BEPUphysics.Entities;

namespace BEPUphysics.CollisionRuleManagement
{
    public enum CollisionRule
    {
        /// <summary>Contacts are found, reported and pushed apart.</summary>
        Normal,
        /// <summary>Contacts are found and reported, but nothing is pushed.</summary>
        NoSolver,
        /// <summary>The pair is never tested.</summary>
        NoBroadPhase
    }

    public class CollisionGroup
    {
    }

    /// <summary>
    /// Two groups in either order.
    /// </summary>
    public struct CollisionGroupPair
    {
        public readonly CollisionGroup A;
        public readonly CollisionGroup B;

        public CollisionGroupPair(CollisionGroup a, CollisionGroup b)
        {
            A = a;
            B = b;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is CollisionGroupPair))
                return false;
            CollisionGroupPair other = (CollisionGroupPair)obj;
            return (A == other.A && B == other.B) || (A == other.B && B == other.A);
        }

        public override int GetHashCode()
        {
            return (A == null ? 0 : A.GetHashCode()) ^ (B == null ? 0 : B.GetHashCode());
        }
    }

    /// <summary>
    /// A collidable's group and the rules set for it with particular others. A rule set between two
    /// collidables wins over the rule of their groups; with neither, the rule is Normal.
    /// </summary>
    public class CollisionRules
    {
        public static Dictionary<CollisionGroupPair, CollisionRule> CollisionGroupRules = new Dictionary<CollisionGroupPair, CollisionRule>();

        public CollisionGroup Group;
        readonly Dictionary<CollisionRules, CollisionRule> specific = new Dictionary<CollisionRules, CollisionRule>();

        public static void AddRule(Entity entityA, Entity entityB, CollisionRule rule)
        {
            CollisionRules a = entityA.CollisionInformation.CollisionRules, b = entityB.CollisionInformation.CollisionRules;
            lock (a.specific) a.specific[b] = rule;
            lock (b.specific) b.specific[a] = rule;
        }

        public static CollisionRule GetRule(Collidable a, Collidable b)
        {
            CollisionRule rule;
            lock (a.CollisionRules.specific)
                if (a.CollisionRules.specific.TryGetValue(b.CollisionRules, out rule))
                    return rule;
            if (a.CollisionRules.Group != null && b.CollisionRules.Group != null)
                lock (CollisionGroupRules)
                    if (CollisionGroupRules.TryGetValue(new CollisionGroupPair(a.CollisionRules.Group, b.CollisionRules.Group), out rule))
                        return rule;
            return CollisionRule.Normal;
        }
    }
}
