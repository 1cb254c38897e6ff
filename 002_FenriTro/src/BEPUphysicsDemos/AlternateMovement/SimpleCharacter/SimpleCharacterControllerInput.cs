using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using BEPUphysics;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.Entities;


namespace BEPUphysicsDemos.AlternateMovement.SimpleCharacter
{
    /// <summary>
    /// Maps player input to a simple character controller.
    /// </summary>
    public class SimpleCharacterControllerInput
    {
        /// <summary>
        /// Starts true so the constructor's Deactivate call takes effect. Deactivate does nothing
        /// when this is already false.
        /// </summary>
        public bool IsActive = true;
        public Vector3 CameraOffset = new Vector3(0, 0.7f, 0);

        /// <summary>
        /// Demo's camera.
        /// </summary>
        public Camera Camera;


        /// <summary>
        /// Character involved in the demo.
        /// </summary>
        public SimpleCharacterController CharacterController;

        /// <summary>
        /// Space owning the character.
        /// </summary>
        public Space Space;

        public SimpleCharacterControllerInput(Space owningSpace, Camera CameraToUse)
        {
            CharacterController = new SimpleCharacterController(Vector3.Zero, 2f, .8f, 1, 20);
            Space = owningSpace;
            Space.Add(CharacterController);

            Camera = CameraToUse;

            // The character is in the space but starts inactive, leaving the camera on its own
            // movement controls.
            Deactivate();
        }

        /// <summary>
        /// Puts the character into the simulation.
        /// </summary>
        public void Activate()
        {
            if (!IsActive)
            {
                IsActive = true;
                Camera.UseMovementControls = false;
                CharacterController.Activate();
                // Moved to the camera after activation so play starts where the free camera was.
                CharacterController.Body.Position = Camera.Position;
            }
        }


        /// <summary>
        /// Takes the character away from the simulation.
        /// </summary>
        public void Deactivate()
        {
            if (IsActive)
            {
                IsActive = false;
                Camera.UseMovementControls = true;
                CharacterController.Deactivate();
            }
        }


        /// <summary>
        /// Updates the movement of the character and moves the camera to the top of the character.
        /// </summary>
        /// <param name="dt">Time since the last frame.</param>
        /// <param name="previousGamePadInput">Previous frame's gamepad input.</param>
        /// <param name="gamePadInput">Current frame's gamepad input.</param>
        public void Update(float dt, KeyboardState previousKeyboardInput, KeyboardState keyboardInput, GamePadState previousGamePadInput, GamePadState gamePadInput)
        {
            if (IsActive)
            {
                // The interpolated state keeps the camera smooth between physics steps. The offset
                // raises it 0.7 above the body position.
                Camera.Position = CharacterController.Body.BufferedStates.InterpolatedStates.Position + CameraOffset;

                Vector2 totalMovement = new Vector2();

                Vector3 forward = Camera.WorldMatrix.Forward;
                // Flattened so looking up or down doesn't tilt or shorten forward movement.
                // Normalize then restores unit length.
                forward.Y = 0;
                forward.Normalize();
                Vector3 right = Camera.WorldMatrix.Right;
                totalMovement += gamePadInput.ThumbSticks.Left.Y * new Vector2(forward.X, forward.Z);
                totalMovement += gamePadInput.ThumbSticks.Left.X * new Vector2(right.X, right.Z);
                // Normalizing drops stick magnitude: a half push (0.5, 0) gives the same direction
                // of length 1 as a full push.
                CharacterController.MovementDirection = totalMovement == Vector2.Zero ? Vector2.Zero : Vector2.Normalize(totalMovement);

                // Jumps once per press, on the frame A goes down.
                if (previousGamePadInput.IsButtonUp(Buttons.A) && gamePadInput.IsButtonDown(Buttons.A))
                    CharacterController.Jump();

            }
        }
    }

}
