/*
 * Flattens a model's geometry into one vertex array and one triangle index list.
 * GetVerticesAndIndicesFromModel gets each mesh's absolute bone transform and passes it to
 * AddMesh. AddMesh appends that mesh's transformed positions and its indices, shifted to point
 * into the combined vertex list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BEPUphysics.DataStructures
{
    public static class TriangleMesh
    {
        /// <summary>
        /// Every mesh part's positions, placed by its mesh's absolute bone transform, and its
        /// triangle list indices into the combined vertex array.
        /// </summary>
        public static void GetVerticesAndIndicesFromModel(Model model, out Vector3[] vertices, out int[] indices)
        {
            var vertexList = new List<Vector3>();
            var indexList = new List<int>();
            Matrix[] bones = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(bones);
            foreach (ModelMesh mesh in model.Meshes)
                AddMesh(mesh, bones[mesh.ParentBone.Index], vertexList, indexList);
            vertices = vertexList.ToArray();
            indices = indexList.ToArray();
        }

        /// <summary>
        /// Adds one mesh's parts, placed by transform, to the vertex and index lists.
        /// </summary>
        public static void AddMesh(ModelMesh mesh, Matrix transform, List<Vector3> vertexList, List<int> indexList)
        {
            foreach (ModelMeshPart part in mesh.MeshParts)
            {
                VertexDeclaration declaration = part.VertexBuffer.VertexDeclaration;
                // If no element is marked Position, the offset stays 0. If several are, the last
                // one wins.
                int positionOffset = 0;
                foreach (VertexElement element in declaration.GetVertexElements())
                    if (element.VertexElementUsage == VertexElementUsage.Position)
                        positionOffset = element.Offset;
                Vector3[] positions = new Vector3[part.NumVertices];
                // Reads one position per vertex by starting at the part's first vertex plus the
                // position offset and stepping by the vertex stride.
                part.VertexBuffer.GetData(part.VertexOffset * declaration.VertexStride + positionOffset, positions, 0,
                    part.NumVertices, declaration.VertexStride);
                // Indices are rebased past the vertices already added. For example, with 100
                // vertices stored, part index 5 becomes 105.
                int baseVertex = vertexList.Count;
                foreach (Vector3 position in positions)
                    vertexList.Add(Vector3.Transform(position, transform));

                // Assumes a triangle list, with three indices per primitive.
                int indexCount = part.PrimitiveCount * 3;
                if (part.IndexBuffer.IndexElementSize == IndexElementSize.SixteenBits)
                {
                    ushort[] partIndices = new ushort[indexCount];
                    // StartIndex counts indices, so the byte offset is StartIndex times 2 for
                    // 16-bit indices.
                    part.IndexBuffer.GetData(part.StartIndex * 2, partIndices, 0, indexCount);
                    foreach (ushort index in partIndices)
                        indexList.Add(baseVertex + index);
                }
                else
                {
                    int[] partIndices = new int[indexCount];
                    // Here each index is 4 bytes, so the byte offset is StartIndex times 4.
                    part.IndexBuffer.GetData(part.StartIndex * 4, partIndices, 0, indexCount);
                    foreach (int index in partIndices)
                        indexList.Add(baseVertex + index);
                }
            }
        }
    }
}
