/*
 * Ties a character controller to a camera. While active, each Update puts the camera at the
 * character's interpolated position. It turns the left stick, taken relative to where the camera
 * faces, into the walking direction, and a press of A into a jump. Activate and Deactivate hand
 * the camera between this and its own free movement, and they add or remove the character's body.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using BEPUphysics;

namespace BEPUphysicsDemos.AlternateMovement.Character
{
    /// <summary>
    /// Maps player input to a character controller and keeps the camera on the character.
    /// </summary>
    public class CharacterControllerInput
    {
        /// <summary>
        /// Starts true so the constructor's Deactivate call takes effect.
        /// </summary>
        public bool IsActive = true;
        public float StandingCameraOffset = 0.7f;
        /// <summary>
        /// Kept for a crouch; no control crouches.
        /// </summary>
        public float CrouchingCameraOffset = 0.4f;
        public bool UseCameraSmoothing;
        public Camera Camera;
        public CharacterController CharacterController;
        public Space Space;

        /// <summary>
        /// The controller joins the space at once. Deactivate then leaves its body out of the space
        /// and the camera flying freely until Activate is called.
        /// </summary>
        public CharacterControllerInput(Space owningSpace, Camera cameraToUse)
        {
            CharacterController = new CharacterController();
            Space = owningSpace;
            Space.Add(CharacterController);
            Camera = cameraToUse;
            Deactivate();
        }

        public void Activate()
        {
            if (!IsActive)
            {
                IsActive = true;
                Camera.UseMovementControls = false;
                CharacterController.Activate();
                // The body is placed after it joins the space, at the free camera's position, so
                // play resumes where the camera was.
                CharacterController.Body.Position = Camera.Position;
            }
        }

        public void Deactivate()
        {
            if (IsActive)
            {
                IsActive = false;
                Camera.UseMovementControls = true;
                CharacterController.Deactivate();
            }
        }

        public void Update(float dt, KeyboardState previousKeyboardInput, KeyboardState keyboardInput, GamePadState previousGamePadInput, GamePadState gamePadInput)
        {
            if (!IsActive)
                return;
            Vector3 eye = CharacterController.Body.BufferedStates.InterpolatedStates.Position + new Vector3(0, StandingCameraOffset, 0);
            // Smoothing eases the height only, so steps and landings don't jolt the view.
            if (UseCameraSmoothing)
                eye.Y = Camera.Position.Y + (eye.Y - Camera.Position.Y) * Math.Min(1f, dt * 10f);
            // With smoothing and dt of 0.016, the eye closes 16% of the height gap each frame.
            // From dt of 0.1 upward it snaps straight to the target.
            Camera.Position = eye;

            Vector3 forward = Camera.WorldMatrix.Forward;
            // Flattening the facing keeps pitch from slowing the walk. Right needs no flattening
            // because the camera never rolls.
            forward.Y = 0;
            forward.Normalize();
            Vector3 right = Camera.WorldMatrix.Right;
            Vector2 totalMovement = gamePadInput.ThumbSticks.Left.Y * new Vector2(forward.X, forward.Z) +
                gamePadInput.ThumbSticks.Left.X * new Vector2(right.X, right.Z);
            // Normalizing makes any stick tilt walk at full speed. A zero total stays zero, since
            // it cannot be normalized.
            CharacterController.MovementDirection = totalMovement == Vector2.Zero ? Vector2.Zero : Vector2.Normalize(totalMovement);
            // Jumps only on the frame A goes down, not while it is held.
            if (previousGamePadInput.IsButtonUp(Buttons.A) && gamePadInput.IsButtonDown(Buttons.A))
                CharacterController.Jump();
        }
    }
}
