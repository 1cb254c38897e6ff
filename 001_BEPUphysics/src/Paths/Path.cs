/*
 * A base for anything that gives a TValue for a time; each subclass decides how.
 */
namespace BEPUphysics.Paths
{
    public abstract class Path<TValue>
    {
        public abstract TValue Evaluate(double time);
    }
}
