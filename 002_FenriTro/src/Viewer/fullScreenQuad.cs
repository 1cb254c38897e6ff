/*
 * Builds a two-triangle quad once and draws it with any effect, running each pass of the effect's
 * current technique. Corners sit at -1..1 in x and y with z 0, so the quad fills the viewport when
 * the vertex shader outputs positions as they are. The v coordinate is flipped so the top edge
 * samples v 0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace FenriTro.Viewer
{
    public class fullScreenQuad
    {
        GraphicsDevice device;
        VertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;

        public fullScreenQuad(GraphicsDevice device)
        {
            // build quadVertices using vertex with position and texture coordinate x and y
             // Vertex order: 0 bottom-left, 1 top-left, 2 bottom-right, 3 top-right.
             CustomVertex1[] quadVertices = new CustomVertex1[4]
             {
                new CustomVertex1(new Vector3(-1, -1, 0), new Vector2(0, 1)),
                new CustomVertex1(new Vector3(-1, 1, 0), new Vector2(0, 0)),
                new CustomVertex1(new Vector3(1,  -1, 0), new Vector2(1, 1)),
                new CustomVertex1(new Vector3(1, 1,  0), new Vector2(1, 0))
             };
            // Create the vertex buffer using the array that stores our two triangles' vertex data
       vertexBuffer = new VertexBuffer(device, CustomVertex1.VertexDeclaration, 4, BufferUsage.WriteOnly);
      vertexBuffer.SetData(quadVertices);

      // Two triangles that share vertices 1 and 2: (0,1,2) is the lower-left half and (2,1,3) the
      // upper-right half.
      short[] ib = new short[6];

      ib[0] = 0;
      ib[1] = 1;
      ib[2] = 2;

      ib[3] = 2;
      ib[4] = 1;
      ib[5] = 3;

      indexBuffer = new IndexBuffer(device, IndexElementSize.SixteenBits, 6, BufferUsage.None);
      indexBuffer.SetData(ib);

      this.device = device;

    }
    /// <summary>
    /// Binds the index and vertex buffers, then issues one draw per pass.
    /// </summary>
    public void Draw(Effect effect)
    {
      device.Indices = indexBuffer;
      device.SetVertexBuffer(vertexBuffer);
      foreach (EffectPass pass in effect.CurrentTechnique.Passes)
      {
         pass.Apply();
         // Base vertex 0, minimum index 0, four vertices, starting at index 0, two triangles.
         device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
      }
    }

    public struct CustomVertex1 : IVertexType
    {
        public Vector3 vertexPosition;
        public Vector2 vertexTextureCoordinate;

        public CustomVertex1(Vector3 pos, Vector2 texCoordinate)
        {
            vertexPosition = pos;
            vertexTextureCoordinate = texCoordinate;
        }
        /// <summary>
        /// Texture coordinates start at byte 12, right after the three floats of the position,
        /// giving a 20-byte vertex.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(new VertexElement[] {
        new VertexElement( 0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0 ),
        new VertexElement( sizeof(float) * 3, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0 ) });

        VertexDeclaration IVertexType.VertexDeclaration { get { return VertexDeclaration; } }
    }

    }
}
