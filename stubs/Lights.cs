// Stand-in for the deferred renderer's lights: they keep what they are given and cast nothing.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Lights
{
    public class LightManager
    {
        public readonly List<Light> Lights = new List<Light>();

        public LightManager(ContentManager content)
        {
        }

        public void AddLight(Light light)
        {
            Lights.Add(light);
        }

        public void DrawShadowMaps(GraphicsDevice device, List<Model> models, Vector3 cameraPosition)
        {
        }
    }

    public abstract class Light
    {
        protected Vector3 position;
        protected Vector4 color;
        protected float intensity;

        protected Light(Vector3 position, Vector4 color, float intensity)
        {
            this.position = position;
            this.color = color;
            this.intensity = intensity;
        }

        public void setPosition(Vector3 position)
        {
            this.position = position;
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
        Vector3 direction;

        public SpotLight(GraphicsDevice device, Vector3 position, Vector3 direction, Vector4 color, float intensity,
            bool castShadows, int shadowMapResolution, Texture2D cookie)
            : base(position, color, intensity)
        {
            this.direction = direction;
        }

        public void setDirection(Vector3 direction)
        {
            this.direction = direction;
        }
    }

    public class PointLight : Light
    {
        float radius;

        public PointLight(GraphicsDevice device, Vector3 position, float radius, Vector4 color, float intensity,
            bool castShadows, int shadowMapResolution)
            : base(position, color, intensity)
        {
            this.radius = radius;
        }
    }
}
