/*
 * Holds fixed triangles moved into world space and tests them against a dynamic body's
 * axis-aligned box and against rays. The space calls Collide with the body's box, and the deepest
 * overlap found becomes that pair's contact normal and depth. Collide first rejects the whole mesh
 * by its bounds. It then runs TriangleBox on each triangle, in coordinates centred on the box.
 * RayCast only answers whether anything is hit.
 */
using System;
using BEPUphysics.Collidables.Events;
using BEPUphysics.MathExtensions;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Collidables
{
    /// <summary>
    /// Fixed triangles. Both sides of a triangle are solid; a triangle of no area touches nothing.
    /// </summary>
    public class StaticMesh : Collidable, ISpaceObject
    {
        public readonly ContactEventManager<StaticMesh> Events = new ContactEventManager<StaticMesh>();
        readonly Vector3[] vertices;
        readonly int[] indices;
        readonly BoundingBox bounds;

        public StaticMesh(Vector3[] vertices, int[] indices, AffineTransform worldTransform)
        {
            // Only the translation is applied, so vertices are copied and shifted, never turned or
            // scaled.
            this.vertices = new Vector3[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
                this.vertices[i] = vertices[i] + worldTransform.Translation;
            this.indices = indices;
            // With no vertices the bounds are a default box, and the index loops then find no
            // triangles to test.
            bounds = this.vertices.Length > 0 ? BoundingBox.CreateFromPoints(this.vertices) : new BoundingBox();
        }

        public Space Space { get; set; }

        internal override void OnInitialCollision(Collidable other, CollidablePairHandler pair)
        {
            Events.OnInitialCollisionDetected(this, other, pair);
        }

        /// <summary>
        /// The deepest overlap of the box with any triangle, by separating axes: the normal is the
        /// shortest way out for the box.
        /// </summary>
        internal bool Collide(BoundingBox box, out Vector3 normal, out float depth)
        {
            normal = Vector3.Zero;
            depth = float.MinValue;
            Vector3 margin = new Vector3(Space.ContactMargin);
            // Rejects the mesh when its bounds, widened by the contact margin, miss the box on any
            // axis.
            if (bounds.Max.X + margin.X < box.Min.X || bounds.Min.X - margin.X > box.Max.X ||
                bounds.Max.Y + margin.Y < box.Min.Y || bounds.Min.Y - margin.Y > box.Max.Y ||
                bounds.Max.Z + margin.Z < box.Min.Z || bounds.Min.Z - margin.Z > box.Max.Z)
                return false;
            // Shifting the triangles by the box centre makes the box symmetric, so its extent
            // along any axis is given by half alone.
            Vector3 center = (box.Min + box.Max) / 2, half = (box.Max - box.Min) / 2;
            // The t + 2 check drops a trailing index group of fewer than three.
            for (int t = 0; t + 2 < indices.Length; t += 3)
            {
                Vector3 triangleNormal;
                float triangleDepth;
                // Depth starts at float.MinValue, so the first touching triangle always replaces
                // it. If no triangle touches, Collide returns false.
                if (TriangleBox(vertices[indices[t]] - center, vertices[indices[t + 1]] - center, vertices[indices[t + 2]] - center,
                    half, out triangleNormal, out triangleDepth) && triangleDepth > depth)
                {
                    depth = triangleDepth;
                    normal = triangleNormal;
                }
            }
            return depth > float.MinValue;
        }

        static readonly Vector3[] boxAxes = { Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ };

        static bool TriangleBox(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 half, out Vector3 normal, out float depth)
        {
            normal = Vector3.Zero;
            depth = float.MaxValue;
            Vector3 faceNormal = Vector3.Cross(v1 - v0, v2 - v0);
            if (faceNormal.LengthSquared() < 1e-12f)
                return false;
            Vector3[] edges = { v1 - v0, v2 - v1, v0 - v2 };
            // Thirteen candidate axes: the face normal, the three box axes, and each box axis
            // crossed with each of the three edges.
            Vector3[] axes = new Vector3[13];
            axes[0] = faceNormal;
            for (int i = 0; i < 3; i++)
            {
                axes[1 + i] = boxAxes[i];
                for (int j = 0; j < 3; j++)
                    axes[4 + i * 3 + j] = Vector3.Cross(boxAxes[i], edges[j]);
            }
            foreach (Vector3 raw in axes)
            {
                // A cross product is near zero when an edge is parallel to a box axis; such an
                // axis cannot be normalized and is skipped.
                if (raw.LengthSquared() < 1e-10f)
                    continue;
                Vector3 axis = Vector3.Normalize(raw);
                float p0 = Vector3.Dot(v0, axis), p1 = Vector3.Dot(v1, axis), p2 = Vector3.Dot(v2, axis);
                float min = Math.Min(p0, Math.Min(p1, p2)), max = Math.Max(p0, Math.Max(p1, p2));
                float radius = half.X * Math.Abs(axis.X) + half.Y * Math.Abs(axis.Y) + half.Z * Math.Abs(axis.Z);
                // The box leaves by moving against the axis (radius - min) or along it (max + radius).
                float backward = radius - min, forward = max + radius;
                // For example, with half.X = 1 and triangle projections on +X from 0.8 to 2,
                // backward = 0.2 and forward = 3. The depth is then 0.2 and the normal is -X.
                float axisDepth = Math.Min(backward, forward);
                // A depth between -ContactMargin and 0 still counts, so a triangle that is just
                // apart keeps its contact.
                if (axisDepth <= -Space.ContactMargin)
                    return false;
                if (axisDepth < depth)
                {
                    depth = axisDepth;
                    normal = backward < forward ? -axis : axis;
                }
            }
            return true;
        }

        /// <summary>
        /// Tests each triangle with barycentric u and v. The first triangle hit returns true, with
        /// no distance.
        /// </summary>
        internal bool RayCast(Ray ray)
        {
            for (int t = 0; t + 2 < indices.Length; t += 3)
            {
                Vector3 a = vertices[indices[t]], b = vertices[indices[t + 1]], c = vertices[indices[t + 2]];
                Vector3 ab = b - a, ac = c - a;
                Vector3 p = Vector3.Cross(ray.Direction, ac);
                float determinant = Vector3.Dot(ab, p);
                // A near-zero determinant means the ray is parallel to the triangle's plane, so
                // that triangle is skipped.
                if (Math.Abs(determinant) < 1e-9f)
                    continue;
                Vector3 s = ray.Position - a;
                float u = Vector3.Dot(s, p) / determinant;
                Vector3 q = Vector3.Cross(s, ab);
                float v = Vector3.Dot(ray.Direction, q) / determinant;
                // The last term is the distance along the ray; requiring it to be at least 0
                // ignores hits behind the ray's start.
                if (u >= 0 && v >= 0 && u + v <= 1 && Vector3.Dot(ac, q) / determinant >= 0)
                    return true;
            }
            return false;
        }
    }
}
