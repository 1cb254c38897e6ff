/*
 * An abstract class with no members; deriving from it adds only the type.
 */
namespace BEPUphysics.Constraints.TwoEntity.Motors
{
    public abstract class Motor
    {
    }
}
