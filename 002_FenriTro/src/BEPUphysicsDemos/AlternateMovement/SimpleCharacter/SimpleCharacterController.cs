using Microsoft.Xna.Framework;

namespace BEPUphysicsDemos.AlternateMovement.SimpleCharacter
{
    /// <summary>
    /// The simple controller walks and jumps as the full one does; the support height is the
    /// body's own reach to the ground here.
    /// </summary>
    public class SimpleCharacterController : Character.CharacterController
    {
        public SimpleCharacterController(Vector3 position, float height, float radius, float supportHeight, float mass)
            : base(position, height, radius, mass)
        {
        }
    }
}
