/*
 * Declares an angular motor constraint acting on a single entity, exposed through the
 * three-dimensional impulse and impulse-with-error constraint interfaces.
 */
using BEPUphysics.Entities;
using BEPUphysics.EntityStateManagement;
using Microsoft.Xna.Framework;
namespace BEPUphysics.Constraints.SingleEntity
{
    public class SingleEntityAngularMotor : SingleEntityConstraint, I3DImpulseConstraintWithError, I3DImpulseConstraint
    {
        /// <summary>
        /// Readonly, so this reference can be assigned only during construction.
        /// </summary>
        private readonly EntityBufferedStates settings;
    }
}
