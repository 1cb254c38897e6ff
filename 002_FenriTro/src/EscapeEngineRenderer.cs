/*
 * Draws each frame through a deferred renderer, putting scene geometry into its G-buffer and then
 * lighting it. The constructor creates the deferred renderer and light manager at the preferred
 * back buffer size, and loads the coin, respawn indicator and platform models with their texture
 * maps. Render sets the camera position that the distance culling reads, builds shadow maps for
 * the generic model list, and then draws between StartGBuffer and FinalizeGBuffer. Each
 * specialised draw sends one mesh part's index and vertex buffers, a world matrix and textures to
 * DrawTriangleListForGBUFFER. ReadLights and ReadSpotLights turn space-separated text files into
 * lights held by the light manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using TheCansinDeferredRenderer;

namespace FenriTro
{
    public class EscapeEngineRenderer
    {
        EscapeEngine escapeEngine;
        GraphicsDeviceManager graphics;
        public DeferredRenderer deferredRenderer;
        public Lights.LightManager lightManager;

        /// <summary>
        /// Colour render target the size of the preferred back buffer, with a 24-bit depth buffer
        /// and no mipmaps.
        /// </summary>
        RenderTarget2D Scene;

        /// <summary>
        /// Render overwrites this first. DrawCoins, DrawPlatforms and MakeActiveModelList cull
        /// against it, so calling them outside Render uses the last frame's camera, or the origin
        /// before the first frame.
        /// </summary>
        public Vector3 cameraPosition;
        public BoundingFrustum viewFrustum;
        /// <summary>
        /// Starts empty. Render sends these models both to the shadow map pass and to the G-buffer.
        /// </summary>
        public List<Model> models;//Items to draw on G-BUFFER

        // The Coin Model
        public Model coinModel;
        Texture2D coinTexDiffuse;
        Texture2D coinTexNormal;
        Texture2D coinSpecular;
        Texture2D coinAmbient;
        /// <summary>
        /// Radians. DrawCoins recomputes it from play time. DrawRespawnIndicator runs before
        /// DrawCoins in Render, so it reads the previous frame's value.
        /// </summary>
        float coinRotation;

        // Respawn Position Indicator
        public Model respawnIndicatorModel;
        Texture2D respawnIndicatorTexDiffuse;
        Texture2D respawnIndicatorTexNormal;
        Texture2D respawnIndicatorTexSpecular;
        Texture2D respawnIndicatorTexAmbient;

        // The Platform Model
        public Model platformModel;
        Texture2D platformTexDiffuse;
        Texture2D platformTexNormal;
        Texture2D platformTexSpecular;

        /// <summary>
        /// Rebuilt from scratch by each MakeActiveModelList call.
        /// </summary>
        public List<ModelMesh> ActiveModelMeshList = new List<ModelMesh>();

        public EscapeEngineRenderer(EscapeEngine escapeEngine)
        {
            this.escapeEngine = escapeEngine;
            graphics = escapeEngine.graphics;

            // The G-buffer is sized from the preferred back buffer, so it matches the resolution
            // set on the graphics manager when this renderer is built.
            deferredRenderer = new DeferredRenderer(graphics.GraphicsDevice, escapeEngine.Content,
                graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight);

            Scene = new RenderTarget2D(graphics.GraphicsDevice, graphics.PreferredBackBufferWidth,
                graphics.PreferredBackBufferHeight, false, SurfaceFormat.Color, DepthFormat.Depth24);
            lightManager = new Lights.LightManager(escapeEngine.Content);
            
            models = new List<Model>();

            // Load Coin stuff
            coinModel = escapeEngine.Content.Load<Model>("Levels/LevelGraphics/coin2");
            coinTexDiffuse = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/coin2diffuse");
            coinTexNormal = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/coin2diffusenormal");
            coinSpecular = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/coin1specular");
            coinAmbient = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/coin1ambient");

            // Load respawn indicator
            respawnIndicatorModel = escapeEngine.Content.Load<Model>("Levels/LevelGraphics/respawnindicator");
            respawnIndicatorTexDiffuse = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/respawn");
            respawnIndicatorTexNormal = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/respawnnormal");
            respawnIndicatorTexSpecular = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/respawnspecular");
            respawnIndicatorTexAmbient = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/respawnambient");




            // Load the Platform Model
            platformModel = escapeEngine.Content.Load<Model>("Levels/LevelGraphics/platform10x10");
            platformTexDiffuse = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/metalFloor2");
            platformTexNormal = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/metalFloor2normal");
            // The platform has no ambient map, so its draw call passes three textures.
            platformTexSpecular = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/metalFloor2bump");
        }

        public void Update()
        {
        }

        /// <summary>
        /// Keeps only meshes near the camera and inside the view frustum. Each mesh's bounding
        /// sphere keeps its radius, but its center is replaced by the absolute translation of the
        /// mesh's parent bone before the frustum test.
        /// </summary>
        private void MakeActiveModelList(List<Model> Models, Matrix view, Matrix projection)
        {
            ActiveModelMeshList.Clear();
            viewFrustum = new BoundingFrustum(view * projection);
            foreach (Model m in Models)
            {
                // CopyAbsoluteBoneTransformsTo needs an array at least Bones.Count long. It fills
                // each entry with that bone combined with all its parents, so the translations are
                // in model space rather than relative to each parent.
                Matrix[] boneData = new Matrix[m.Bones.Count];
                m.CopyAbsoluteBoneTransformsTo(boneData);
                foreach (ModelMesh modelMesh in m.Meshes)
                {
                    //first, transform the bounding sphere to the appropriate position
                    //by extracting the translation compenent of the matrix
                    Vector3 sphereWorldTranslation = boneData[modelMesh.ParentBone.Index].Translation;
                    // Cheap distance test before the frustum test. For example, a mesh bone at
                    // (0,0,200) with the camera at the origin is 200 units away and is skipped.
                    if (Vector3.Distance(sphereWorldTranslation, cameraPosition) < 150)
                    {
                        BoundingSphere boundingSphere = modelMesh.BoundingSphere;
                        boundingSphere.Center = sphereWorldTranslation;
                        if (viewFrustum.Intersects(boundingSphere))
                        {
                            ActiveModelMeshList.Add(modelMesh);
                        }
                    }
                }
            }
        }

        private void SortActiveMeshList()
        {
        }

        /// <summary>
        /// The order matters. Shadow maps come first, geometry is drawn only between StartGBuffer
        /// and FinalizeGBuffer, and the light map and final image both read the finished G-buffer.
        /// </summary>
        public void Render(GameTime gameTime, Matrix view, Matrix projection, Vector3 cameraPosition)
        {
            this.cameraPosition = cameraPosition;

            graphics.GraphicsDevice.Clear(Color.Green);

            // Only the models list goes into the shadow maps, so the coins, platforms, respawn
            // indicator and enemies drawn below cast no shadows from this call.
            lightManager.DrawShadowMaps(graphics.GraphicsDevice, models, cameraPosition);

            deferredRenderer.StartGBuffer(escapeEngine.GraphicsDevice, view, projection, cameraPosition);

            deferredRenderer.DrawDeferredModels(escapeEngine.GraphicsDevice, view, models);

            DrawRespawnIndicator(view);
            DrawPlatforms(view);
            DrawCoins(view);
            DrawEnemies(view);

            foreach (BEPUphysics.Entities.Entity e in escapeEngine.space.Entities)
            {
            }

            deferredRenderer.DrawComputerScreens(escapeEngine.GraphicsDevice, view);
            deferredRenderer.FinalizeGBuffer(escapeEngine.GraphicsDevice);
            // Lights every light in the light manager against the G-buffer contents, using the
            // same view, projection and camera as the geometry pass.
            deferredRenderer.MakeLightMap(escapeEngine.GraphicsDevice, lightManager, view, projection, cameraPosition);
            deferredRenderer.MakeFinal(escapeEngine.GraphicsDevice, null);
        }

        /// <summary>
        /// Draws each uncollected coin within 100 units of the camera. Every coin shares one spin
        /// angle driven by play time.
        /// </summary>
        public void DrawCoins(Matrix view)
        {
            // For example, 1000 ms of play time gives 10 radians. The angle keeps growing and is
            // never wrapped; the rotation matrix handles values of any size.
            coinRotation = (float)escapeEngine.playTimeInMilliseconds * .01f;
            if (coinModel == null)
            {
            }
            else
            {
                foreach (EscapeEngine.EscapeTimeCoin coin in escapeEngine.escapeCoins)
                {
                    if (coin.collected == false)
                    {
                        if (Vector3.Distance(cameraPosition, coin.position) < 100)
                        {
                            // Scale, then spin about the Y axis, then translate: each coin turns
                            // in place around its own center before it is moved to its position.
                            Matrix coinWorldTransform =
                                Matrix.CreateScale(1) *
                                Matrix.CreateRotationY(coinRotation) *
                                Matrix.CreateTranslation(coin.position);

                            // Only the first part of the first mesh is drawn, so any other meshes
                            // or parts in the coin model never reach the G-buffer.
                            var meshPart = coinModel.Meshes[0].MeshParts[0];

                            deferredRenderer.DrawTriangleListForGBUFFER(escapeEngine.GraphicsDevice,
                                meshPart.IndexBuffer, meshPart.VertexBuffer, 0, meshPart.NumVertices, 0,
                                meshPart.PrimitiveCount, coinWorldTransform, view,
                                coinTexDiffuse, coinTexNormal, coinSpecular);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Spins at half the coin rate and sits 5 units below the engine's respawn position. This
        /// overload also receives the ambient map.
        /// </summary>
        public void DrawRespawnIndicator(Matrix view)
        {
            if (respawnIndicatorModel == null)
            {
            }
            else
            {
                    Matrix indicatorWorldTransform = Matrix.CreateScale(1) * Matrix.CreateRotationY(coinRotation * .5f) *
                        Matrix.CreateTranslation(escapeEngine.respawnPosition + new Vector3(0,-5,0));

                    var meshPart = respawnIndicatorModel.Meshes[0].MeshParts[0];

                    deferredRenderer.DrawTriangleListForGBUFFER(escapeEngine.GraphicsDevice,
                                meshPart.IndexBuffer, meshPart.VertexBuffer, 0, meshPart.NumVertices, 0,
                                meshPart.PrimitiveCount, indicatorWorldTransform, view,
                                respawnIndicatorTexDiffuse, respawnIndicatorTexNormal, respawnIndicatorTexSpecular, respawnIndicatorTexAmbient);
            }
        }

        /// <summary>
        /// Uses the physics entity's world transform directly, so the drawn platform follows the
        /// simulated motion and rotation. Platforms farther than 150 units from the camera are
        /// skipped.
        /// </summary>
        public void DrawPlatforms(Matrix view)
        {
            if (platformModel == null)
            {
            }
            else
            {
                foreach (EscapeEngine.EscapeMovingPlatform platform in escapeEngine.escapePlatforms)
                {

                    if (Vector3.Distance(cameraPosition, platform.mover.Entity.Position) < 150)
                    {


                        Matrix platformWorldTransform = platform.mover.Entity.WorldTransform;

                        var meshPart = platformModel.Meshes[0].MeshParts[0];

                        deferredRenderer.DrawTriangleListForGBUFFER(escapeEngine.GraphicsDevice,
                            meshPart.IndexBuffer, meshPart.VertexBuffer, 0, meshPart.NumVertices, 0,
                            meshPart.PrimitiveCount, platformWorldTransform, view,
                            platformTexDiffuse, platformTexNormal, platformTexSpecular);
                    }
                }
            }
        }

        /// <summary>
        /// Draws every actor with no distance culling. Each skinned part gets the animation
        /// player's current skin transforms before its buffers are submitted.
        /// </summary>
        public void DrawEnemies(Matrix view)
        {
            foreach (Actors.BasicActor a in escapeEngine.actorManager.Actors)
            {
                foreach (CpuSkinningDataTypes.CpuSkinnedModelPart part in a.myActorType.skinnedModel.Parts)
                {
                    part.SetBones(a.animationPlayer.SkinTransforms);
                    // Direction is a yaw in radians about Y; the actor is turned in place and then
                    // moved to its Position.
                    Matrix worldTransformation = Matrix.CreateScale(1) * Matrix.CreateRotationY(a.Direction) *
                        Matrix.CreateTranslation(a.Position);

                    deferredRenderer.DrawTriangleListForGBUFFER(escapeEngine.GraphicsDevice,
                        part.indexBuffer, part.vertexBuffer, 0, part.vertexCount, 0,
                        part.triangleCount, worldTransformation, view,
                        a.myActorType.texDiffuse, a.myActorType.texNormal, a.myActorType.texSpecularMap);
                    
                }
            }

        }

        /// <summary>
        /// Uses a world matrix supplied by the caller. It does not call SetBones, so each part is
        /// drawn with whatever bone transforms were last applied to it.
        /// </summary>
        public void DrawTumblingEnemy(Matrix world, Matrix view, Actors.BasicActor a)
        {
            foreach (CpuSkinningDataTypes.CpuSkinnedModelPart part in a.myActorType.skinnedModel.Parts)
            {
                deferredRenderer.DrawTriangleListForGBUFFER(escapeEngine.GraphicsDevice,
                    part.indexBuffer, part.vertexBuffer, 0, part.vertexCount, 0,
                    part.triangleCount, world, view,
                    a.myActorType.texDiffuse, a.myActorType.texNormal, a.myActorType.texSpecularMap);
            }
        }

        private void Debug()
        {
            // Point sampling with opaque blending draws the light map's raw texels without
            // filtering or alpha.
            escapeEngine.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, SamplerState.PointClamp, null, null);

            int widthOverFour = 256; 
            int heightOverFour = 144;

            // Stretches the light map over a fixed 1280x720 rectangle, whatever the back buffer
            // size.
            escapeEngine.spriteBatch.Draw(deferredRenderer.LightMap, new Rectangle(0, 0, 1280, 720), Color.White);

            escapeEngine.spriteBatch.End();
        }






        /// <summary>
        /// Adds one shadowless-flag spotlight at Vector3.Zero with a zero direction, white colour
        /// and the loaded cookie texture. It returns the light so the caller can position it.
        /// </summary>
        public Lights.SpotLight AddFlashLight()
        {
            Texture2D cookie = escapeEngine.Content.Load<Texture2D>("fleshlight");
            Lights.SpotLight theLight = new Lights.SpotLight(graphics.GraphicsDevice, Vector3.Zero,
                Vector3.Zero, Vector4.One, 1,
                false, 256, cookie);
            lightManager.AddLight(theLight);

            return theLight;
        }

        /// <summary>
        /// Each non-comment line holds space-separated values. Fields 0 to 2 are the position and 3
        /// to 5 an RGB colour from 0 to 255. Fields 6, 7 and 8 are the lat, aim and lon angles in
        /// degrees.
        /// </summary>
        public void ReadSpotLights(string filePath)
        {
            Texture2D cookie = escapeEngine.Content.Load<Texture2D>("SpotCookie");

            string line;
            using System.IO.StreamReader lightFile = new System.IO.StreamReader(filePath);
            while ((line = lightFile.ReadLine()) != null)
            {
                // A non-blank line must be at least two characters long, because Substring(0, 2)
                // needs two characters.
                if (line != "")
                {
                    if (line.Substring(0, 2) != "//")//if this is commented out, skip it
                    {
                        // Fields must be separated by single spaces. A double space makes an empty
                        // field that Convert.ToSingle rejects, and fewer than nine fields make the
                        // args indexing throw.
                        string[] args = line.Split(' ');
                        // Converting from Degrees to radians
                        float lat = MathHelper.ToRadians(floatParse(args[6]));
                        float lon = MathHelper.ToRadians(floatParse(args[8]));
                        // The aim angle is negated before it is used.
                        float aim = -MathHelper.ToRadians(floatParse(args[7]));


                        // Builds a direction from the three angles. For example, lat, lon and aim
                        // all 0 give (-(0-0), -(0+1), -0) = (0,-1,0), pointing straight down.
                        Vector3 coneDirection = new Vector3(
                            -(float)(Math.Cos(aim)*Math.Sin(lon)*Math.Sin(lat) - Math.Sin(aim)*Math.Cos(lat)),
                            -(float)(Math.Sin(aim)*Math.Sin(lon)*Math.Sin(lat) + Math.Cos(aim)*Math.Cos(lat)),
                            -(float)(Math.Cos(lon)*Math.Sin(lat)));

                        lightManager.AddLight(new Lights.SpotLight(graphics.GraphicsDevice,
                            new Vector3(floatParse(args[0]), floatParse(args[2]), -floatParse(args[1])),
                            coneDirection,
                            new Vector4(floatParse(args[3]) / 255, floatParse(args[4]) / 255, floatParse(args[5]) / 255, 1),
                            1,
                            false, 128, cookie)); // Default 256//--faster...
                    }
                }
            }
        }

        /// <summary>
        /// Same line format as the spotlight file, but only the first six fields are read, and
        /// every point light gets the fixed value 100.
        /// </summary>
        public void ReadLights(string filePath)
        {
            string line;
            using System.IO.StreamReader lightFile = new System.IO.StreamReader(filePath);
            while ((line = lightFile.ReadLine()) != null)
            {
                if (line != "")
                {
                    if (line.Substring(0, 2) != "//")//if this is commented out, skip it
                    {
                        string[] args = line.Split(' ');
                    
                        lightManager.AddLight(new Lights.PointLight(escapeEngine.GraphicsDevice,
                            new Vector3(floatParse(args[0]), floatParse(args[2]), -floatParse(args[1])), 100,
                            new Vector4(floatParse(args[3])/255, floatParse(args[4])/255, floatParse(args[5])/255, 1),
                            1,
                            false,  128)); // Default 256//--faster...
                    }
                }
            }
        }

        /// <summary>
        /// Invariant culture means "1.5" always parses with a dot as the decimal separator,
        /// whatever the machine's locale. Malformed text throws FormatException.
        /// </summary>
        private float floatParse(string inputString)
        {
            return Convert.ToSingle(inputString, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
