/*
 * Chase camera. setDesiredPosition and reverseCamera180 compute goal values. Update eases the
 * current position 5% and the target 10% of the way toward those goals on each call.
 */
using System;
using Microsoft.Xna.Framework;

namespace FenriTro.Viewer
{
    /// <summary>
    /// A simple implementation of a camera.
    /// </summary>
    public class basicCamera
    {
        public Vector3 desiredCameraPosition = new Vector3(0, 260, 160);
        public Vector3 desiredCameraTarget;

        public Vector3 currentCameraPosition;
        public Vector3 currentCameraTarget;

        public void setDesiredPosition(Vector3 cameraTarget)
        {
            desiredCameraTarget = cameraTarget;
            desiredCameraTarget.Y += 80;
            // The result keeps the camera's current bearing around the target at 200 units out and
            // 170 units above the target. If the target is at (0,0,0) and the camera sits on +X,
            // the goal becomes (200, 170, 0).
            float angle = this.getAngle(currentCameraPosition, desiredCameraTarget) - ((float)Math.PI / 2);
            desiredCameraPosition = new Vector3(
                cameraTarget.X - (float)Math.Sin(angle) * 200,
                desiredCameraTarget.Y + 90,
                cameraTarget.Z - (float)-(Math.Cos(angle)) * 200);
        }

        public void reverseCamera180()
        {
                // Adding π/2 instead places the goal 200 units out on the opposite side of the
                // current target, at a fixed height of 150. The desired target itself is left
                // unchanged.
                float angle = this.getAngle(currentCameraPosition, currentCameraTarget) + ((float)Math.PI / 2);
                desiredCameraPosition = new Vector3(
                    currentCameraTarget.X - (float)Math.Sin(angle) * 200,
                    150,
                    currentCameraTarget.Z - (float)-(Math.Cos(angle)) * 200);
        }

        public void Update(GameTime gameTime)
        {
            currentCameraPosition = Vector3.Lerp(currentCameraPosition, desiredCameraPosition, 0.05f);
            currentCameraTarget = Vector3.Lerp(currentCameraTarget, desiredCameraTarget, 0.1f);
        }

        private float getAngle(Vector3 v1, Vector3 v2)
        {
            Vector3 delta = v1 - v2;

            // When the camera is straight above the target, 0 is returned, which puts the goal on
            // the target's +X side.
            if (delta.X == 0 && delta.Z == 0)
            {
                return 0f;
            }

            return (float)Math.Atan2(delta.Z, delta.X);
        }
    }
}
