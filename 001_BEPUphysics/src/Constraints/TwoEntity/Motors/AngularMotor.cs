/*
 * Declares an angular motor between two entities; besides the impulse interfaces, it also exposes
 * Jacobians through I3DJacobianConstraint.
 */
using BEPUphysics.EntityStateManagement;
using BEPUphysics.Entities;
using Microsoft.Xna.Framework;
namespace BEPUphysics.Constraints.TwoEntity.Motors
{
    public class AngularMotor : Motor, I3DImpulseConstraintWithError, I3DImpulseConstraint, I3DJacobianConstraint
    {
        /// <summary>
        /// Readonly, so this reference is fixed once construction finishes.
        /// </summary>
        private readonly EntityBufferedStates settings;
    }
}
