/*
 * An interface with no members, so implementing it requires nothing of a type.
 */
namespace BEPUphysics.BroadPhaseSystems
{
    public interface IBoundingBoxOwner
    {
    }
}
