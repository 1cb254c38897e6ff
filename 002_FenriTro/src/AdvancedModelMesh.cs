/*
 * Pairs one XNA model mesh with a bone transformation matrix and a world position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FenriTro
{
    public class AdvancedModelMesh
    {
        ModelMesh modelMesh;
        Matrix boneTransformation;
        Vector3 position;

        public AdvancedModelMesh()
        {
        
        }




    }
}
