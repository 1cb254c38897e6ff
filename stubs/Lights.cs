// Stand-in for the deferred renderer's lights: they cast nothing, and a light keeps only its
// intensity, which the game reads.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Lights
{
    public class LightManager
    {
        public LightManager(ContentManager content)
        {
        }

        public void AddLight(Light light)
        {
        }

        public void DrawShadowMaps(GraphicsDevice device, List<Model> models, Vector3 cameraPosition)
        {
        }
    }

    public abstract class Light
    {
        protected float intensity;

        protected Light(float intensity)
        {
            this.intensity = intensity;
        }

        public void setPosition(Vector3 position)
        {
        }

        public float getIntensity()
        {
            return intensity;
        }

        public void setIntensity(float intensity)
        {
            this.intensity = intensity;
        }
    }

    public class SpotLight : Light
    {
        public SpotLight(GraphicsDevice device, Vector3 position, Vector3 direction, Vector4 color, float intensity,
            bool castShadows, int shadowMapResolution, Texture2D cookie)
            : base(intensity)
        {
        }

        public void setDirection(Vector3 direction)
        {
        }
    }

    public class PointLight : Light
    {
        public PointLight(GraphicsDevice device, Vector3 position, float radius, Vector4 color, float intensity,
            bool castShadows, int shadowMapResolution)
            : base(intensity)
        {
        }
    }
}
