using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BEPUphysicsDemos
{
    /// <summary>
    /// A first-person camera turned by yaw and pitch; the right stick looks around, and the left
    /// stick flies it while UseMovementControls is set.
    /// </summary>
    public class Camera
    {
        public Vector3 Position;
        public float Speed;
        public float Yaw;
        public float Pitch;
        public bool UseMovementControls = true;
        public Matrix ProjectionMatrix;
        /// <summary>
        /// Radians per second at full stick.
        /// </summary>
        public float LookSpeed = 2f;

        public Camera(Vector3 position, float speed, float pitch, float yaw, Matrix projectionMatrix)
        {
            Position = position;
            Speed = speed;
            Pitch = pitch;
            Yaw = yaw;
            ProjectionMatrix = projectionMatrix;
        }

        public Matrix WorldMatrix
        {
            get { return Matrix.CreateFromYawPitchRoll(Yaw, Pitch, 0) * Matrix.CreateTranslation(Position); }
        }

        public Matrix ViewMatrix
        {
            get { return Matrix.Invert(WorldMatrix); }
        }

        public void Update(float dt, KeyboardState keyboardInput, GamePadState gamePadInput)
        {
            Yaw -= gamePadInput.ThumbSticks.Right.X * LookSpeed * dt;
            Pitch += gamePadInput.ThumbSticks.Right.Y * LookSpeed * dt;
            if (UseMovementControls)
            {
                Matrix world = WorldMatrix;
                Position += (world.Forward * gamePadInput.ThumbSticks.Left.Y + world.Right * gamePadInput.ThumbSticks.Left.X) * Speed * dt;
            }
        }
    }
}
