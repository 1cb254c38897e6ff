using BEPUphysics.NarrowPhaseSystems.Pairs;

namespace BEPUphysics.Collidables.Events
{
    /// <summary>
    /// Raised once when a pair starts touching, and again only after the two have parted.
    /// </summary>
    public delegate void InitialCollisionDetectedEventHandler<T>(T sender, Collidable other, CollidablePairHandler pair);

    public class ContactEventManager<T> where T : Collidable
    {
        public event InitialCollisionDetectedEventHandler<T> InitialCollisionDetected;

        internal void OnInitialCollisionDetected(T sender, Collidable other, CollidablePairHandler pair)
        {
            if (InitialCollisionDetected != null)
                InitialCollisionDetected(sender, other, pair);
        }
    }
}
