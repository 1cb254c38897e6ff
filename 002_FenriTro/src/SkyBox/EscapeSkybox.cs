/*
 * Draws a skybox model that stays centred on the camera. The constructor fixes a 45° projection
 * with the viewport's aspect ratio and depth range 1 to 6000, and an identity world matrix.
 * RenderSkybox does nothing until loadSkyboxModel has loaded a model. It then draws every mesh
 * using the caller's view with translation removed, and sets the device's depth and sampler states
 * back afterwards.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace FenriTro.SkyBox
{
    public class EscapeSkybox
    {
        EscapeEngine escapeEngine;
        public Model skyboxModel;
        Matrix view;
        Matrix world ;
        Matrix projection;
        public EscapeSkybox(EscapeEngine escapeEngine)
        {
            this.escapeEngine = escapeEngine;

            view =  Matrix.CreateLookAt(Vector3.Zero, Vector3.UnitX, Vector3.Up);
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, escapeEngine.GraphicsDevice.Viewport.AspectRatio, 1, 6000);
            world = Matrix.CreateScale(1);
        }
        public void loadSkyboxModel(string skyboxpath)
        {
            skyboxModel = escapeEngine.Content.Load<Model>(skyboxpath);
        }
        public void RenderSkybox(Matrix inputView)
        {
            // Nothing is drawn before a model has been loaded.
            if (skyboxModel == null)
            {
                return;
            }

               // With depth testing and writing off, the skybox leaves the depth buffer untouched,
               // so geometry drawn after it covers it.
               escapeEngine.GraphicsDevice.DepthStencilState = DepthStencilState.None;
               escapeEngine.GraphicsDevice.SamplerStates[0] = SamplerState.LinearClamp;
               Matrix[] transforms = new Matrix[skyboxModel.Bones.Count];
               skyboxModel.CopyAbsoluteBoneTransformsTo(transforms);

               view = inputView;// center the skybox model every time
               // M41–M43 hold the translation in XNA matrices. Zeroing them keeps only rotation,
               // so the box never moves away from the camera.
               view.M41 = 0;
               view.M42 = 0;
               view.M43 = 0;
               foreach (ModelMesh mesh in skyboxModel.Meshes)
               {
                  // The foreach casts each effect to BasicEffect, so every mesh in the model must
                  // use BasicEffect.
                  foreach (BasicEffect effect in mesh.Effects)
                  {
                    effect.AmbientLightColor = Vector3.One;
                     effect.View = view;
                     effect.Projection = projection;
                     effect.World = transforms[mesh.ParentBone.Index] * world;

                  }
                  mesh.Draw();
               }
            // Sets fixed states rather than the ones in use before the call.
            escapeEngine.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            escapeEngine.GraphicsDevice.SamplerStates[0] = SamplerState.AnisotropicWrap;
        }
    }
}
