// Replacement for the chase camera sample's camera: it sits behind and above what it chases.
using Microsoft.Xna.Framework;

namespace ChaseCameraSample
{
    public class ChaseCamera
    {
        public Vector3 playerLookPosition;
        public Vector3 ChasePosition;
        public Vector3 ChaseDirection = Vector3.Forward;
        public Vector3 Up = Vector3.Up;
        public float Distance = 10f;
        public float Height = 5f;

        public Vector3 Position
        {
            get { return ChasePosition - ChaseDirection * Distance + Up * Height; }
        }
    }
}
