/*
 * Three interfaces with no members, so implementing any of them requires nothing.
 */
namespace BEPUphysics.Constraints
{
    public interface I3DImpulseConstraint
    {
    }

    public interface I3DImpulseConstraintWithError
    {
    }

    public interface I3DJacobianConstraint
    {
    }
}
