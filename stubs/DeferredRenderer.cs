// Stand-in for the deferred renderer: it takes every call the game makes and draws nothing.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TheCansinDeferredRenderer
{
    public class DeferredRenderer
    {
        public Texture2D TEX2Dcomputerscreen2;
        public Texture2D TEX2Dcomputerscreen3;
        public Texture2D LightMap;

        public DeferredRenderer(GraphicsDevice device, ContentManager content, int width, int height)
        {
        }

        public void StartGBuffer(GraphicsDevice device, Matrix view, Matrix projection, Vector3 cameraPosition)
        {
        }

        public void DrawDeferredModels(GraphicsDevice device, Matrix view, List<Model> models)
        {
        }

        public void DrawTriangleListForGBUFFER(GraphicsDevice device, IndexBuffer indexBuffer, VertexBuffer vertexBuffer,
            int baseVertex, int numVertices, int startIndex, int primitiveCount, Matrix world, Matrix view,
            Texture2D diffuse, Texture2D normal, Texture2D specular)
        {
        }

        public void DrawTriangleListForGBUFFER(GraphicsDevice device, IndexBuffer indexBuffer, VertexBuffer vertexBuffer,
            int baseVertex, int numVertices, int startIndex, int primitiveCount, Matrix world, Matrix view,
            Texture2D diffuse, Texture2D normal, Texture2D specular, Texture2D ambient)
        {
        }

        public void DrawComputerScreens(GraphicsDevice device, Matrix view)
        {
        }

        public void FinalizeGBuffer(GraphicsDevice device)
        {
        }

        public void MakeLightMap(GraphicsDevice device, Lights.LightManager lightManager, Matrix view, Matrix projection, Vector3 cameraPosition)
        {
        }

        public void MakeFinal(GraphicsDevice device, RenderTarget2D output)
        {
        }
    }
}
