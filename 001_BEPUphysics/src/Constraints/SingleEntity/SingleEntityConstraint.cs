/*
 * An abstract class with no members; deriving from it adds only the type.
 */
namespace BEPUphysics.Constraints.SingleEntity
{
    public abstract class SingleEntityConstraint
    {
    }
}
