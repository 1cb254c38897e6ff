using Microsoft.Xna.Framework;

namespace BEPUphysics.MathExtensions
{
    /// <summary>
    /// A placement in the world; meshes here are only moved, never turned or scaled.
    /// </summary>
    public struct AffineTransform
    {
        public Vector3 Translation;

        public AffineTransform(Vector3 translation)
        {
            Translation = translation;
        }
    }
}
