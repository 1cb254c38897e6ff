// Replacement for the CPU skinning library: skinned models whose vertices are posed on the CPU,
// their skeletons and clips, a player that runs the clips, and the content reader for the models.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CpuSkinningDataTypes
{
    public class CpuSkinnedModel
    {
        public List<CpuSkinnedModelPart> Parts = new List<CpuSkinnedModelPart>();
        public SkinningData SkinningData;
    }

    public struct SkinnedVertex
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;
        public byte[] BlendIndices;
        public Vector4 BlendWeights;
    }

    public class CpuSkinnedModelPart
    {
        public IndexBuffer indexBuffer;
        public DynamicVertexBuffer vertexBuffer;
        public int vertexCount;
        public int triangleCount;
        readonly SkinnedVertex[] vertices;
        readonly VertexPositionNormalTexture[] posed;

        public CpuSkinnedModelPart(GraphicsDevice device, SkinnedVertex[] vertices, int[] indices)
        {
            this.vertices = vertices;
            vertexCount = vertices.Length;
            triangleCount = indices.Length / 3;
            posed = new VertexPositionNormalTexture[vertices.Length];
            vertexBuffer = new DynamicVertexBuffer(device, VertexPositionNormalTexture.VertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
            indexBuffer = new IndexBuffer(device, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.WriteOnly);
            indexBuffer.SetData(indices);
            SetBones(null);
        }

        /// <summary>
        /// Poses every vertex by the weighted sum of its bones' skin transforms and uploads the
        /// result. Without bones the vertices keep their bind pose.
        /// </summary>
        public void SetBones(Matrix[] skinTransforms)
        {
            for (int i = 0; i < vertices.Length; i++)
            {
                SkinnedVertex v = vertices[i];
                Matrix skin = Matrix.Identity;
                if (skinTransforms != null)
                {
                    skin = new Matrix();
                    float[] weights = { v.BlendWeights.X, v.BlendWeights.Y, v.BlendWeights.Z, v.BlendWeights.W };
                    for (int b = 0; b < 4; b++)
                        if (weights[b] != 0)
                            skin += skinTransforms[v.BlendIndices[b]] * weights[b];
                }
                posed[i] = new VertexPositionNormalTexture(Vector3.Transform(v.Position, skin),
                    Vector3.TransformNormal(v.Normal, skin), v.TextureCoordinate);
            }
            vertexBuffer.SetData(posed);
        }

        public void Draw(GraphicsDevice device, Effect effect)
        {
            device.SetVertexBuffer(vertexBuffer);
            device.Indices = indexBuffer;
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, triangleCount);
            }
        }
    }

    public class Keyframe
    {
        public int Bone;
        public TimeSpan Time;
        public Matrix Transform;

        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }
    }

    /// <summary>
    /// Keyframes sorted by time; each sets one bone's transform relative to its parent.
    /// </summary>
    public class AnimationClip
    {
        public TimeSpan Duration;
        public List<Keyframe> Keyframes;

        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            Duration = duration;
            Keyframes = keyframes;
        }
    }

    public class SkinningData
    {
        public Dictionary<string, AnimationClip> AnimationClips;
        public List<Matrix> BindPose;
        public List<Matrix> InverseBindPose;
        /// <summary>
        /// Each bone's parent index, -1 for the root; a parent always comes before its children.
        /// </summary>
        public List<int> SkeletonHierarchy;
        public Dictionary<string, int> BoneIndices;
    }

    /// <summary>
    /// Plays one clip at a time, looping it, and keeps the bone, world and skin transforms of the
    /// current pose.
    /// </summary>
    public class AnimationPlayer
    {
        readonly SkinningData skinningData;
        public readonly Matrix[] BoneTransforms;
        public readonly Matrix[] WorldTransforms;
        public readonly Matrix[] SkinTransforms;
        public AnimationClip CurrentClip { get; private set; }
        public TimeSpan CurrentTime { get; private set; }
        int currentKeyframe;

        public AnimationPlayer(SkinningData skinningData)
        {
            this.skinningData = skinningData;
            int bones = skinningData.BindPose.Count;
            BoneTransforms = new Matrix[bones];
            WorldTransforms = new Matrix[bones];
            SkinTransforms = new Matrix[bones];
        }

        public void StartClip(AnimationClip clip)
        {
            CurrentClip = clip;
            CurrentTime = TimeSpan.Zero;
            currentKeyframe = 0;
            skinningData.BindPose.CopyTo(BoneTransforms, 0);
            UpdateWorldTransforms(Matrix.Identity);
            UpdateSkinTransforms();
        }

        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            UpdateBoneTransforms(time, relativeToCurrentTime);
            UpdateWorldTransforms(rootTransform);
            UpdateSkinTransforms();
        }

        void UpdateBoneTransforms(TimeSpan time, bool relativeToCurrentTime)
        {
            if (relativeToCurrentTime)
                time += CurrentTime;
            // This stub wraps absolute times past the clip's end and makes a zero-length clip hold
            // time zero. The XNA skinning sample's player instead throws
            // ArgumentOutOfRangeException for any time outside the clip, and wraps only relative
            // times.
            TimeSpan duration = CurrentClip.Duration;
            // A clip of no length holds its first pose.
            if (duration <= TimeSpan.Zero)
                time = TimeSpan.Zero;
            else
                while (time >= duration)
                    time -= duration;
            if (time < CurrentTime)
            {
                currentKeyframe = 0;
                skinningData.BindPose.CopyTo(BoneTransforms, 0);
            }
            CurrentTime = time;
            List<Keyframe> keyframes = CurrentClip.Keyframes;
            while (currentKeyframe < keyframes.Count && keyframes[currentKeyframe].Time <= CurrentTime)
            {
                BoneTransforms[keyframes[currentKeyframe].Bone] = keyframes[currentKeyframe].Transform;
                currentKeyframe++;
            }
        }

        void UpdateWorldTransforms(Matrix rootTransform)
        {
            for (int bone = 0; bone < WorldTransforms.Length; bone++)
            {
                int parent = skinningData.SkeletonHierarchy[bone];
                WorldTransforms[bone] = BoneTransforms[bone] * (parent < 0 ? rootTransform : WorldTransforms[parent]);
            }
        }

        void UpdateSkinTransforms()
        {
            for (int bone = 0; bone < SkinTransforms.Length; bone++)
                SkinTransforms[bone] = skinningData.InverseBindPose[bone] * WorldTransforms[bone];
        }
    }

    /// <summary>
    /// Reads a skinned model: the parts (vertices with position, normal, texture coordinate, four
    /// bone indices and weights; then 32-bit triangle indices), the bones (name, parent, bind pose,
    /// inverse bind pose), and the clips (name, duration in ticks, keyframes of bone, ticks and
    /// transform).
    /// </summary>
    public class CpuSkinnedModelReader : ContentTypeReader<CpuSkinnedModel>
    {
        protected override CpuSkinnedModel Read(ContentReader input, CpuSkinnedModel existingInstance)
        {
            var device = ((IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
            CpuSkinnedModel model = new CpuSkinnedModel();
            int partCount = input.ReadInt32();
            for (int p = 0; p < partCount; p++)
            {
                SkinnedVertex[] vertices = new SkinnedVertex[input.ReadInt32()];
                for (int i = 0; i < vertices.Length; i++)
                {
                    vertices[i].Position = input.ReadVector3();
                    vertices[i].Normal = input.ReadVector3();
                    vertices[i].TextureCoordinate = input.ReadVector2();
                    vertices[i].BlendIndices = input.ReadBytes(4);
                    vertices[i].BlendWeights = input.ReadVector4();
                }
                int[] indices = new int[input.ReadInt32()];
                for (int i = 0; i < indices.Length; i++)
                    indices[i] = input.ReadInt32();
                model.Parts.Add(new CpuSkinnedModelPart(device, vertices, indices));
            }

            SkinningData data = new SkinningData
            {
                AnimationClips = new Dictionary<string, AnimationClip>(),
                BindPose = new List<Matrix>(),
                InverseBindPose = new List<Matrix>(),
                SkeletonHierarchy = new List<int>(),
                BoneIndices = new Dictionary<string, int>()
            };
            int boneCount = input.ReadInt32();
            for (int b = 0; b < boneCount; b++)
            {
                data.BoneIndices[input.ReadString()] = b;
                data.SkeletonHierarchy.Add(input.ReadInt32());
                data.BindPose.Add(input.ReadMatrix());
                data.InverseBindPose.Add(input.ReadMatrix());
            }
            int clipCount = input.ReadInt32();
            for (int c = 0; c < clipCount; c++)
            {
                string name = input.ReadString();
                TimeSpan duration = TimeSpan.FromTicks(input.ReadInt64());
                var keyframes = new List<Keyframe>();
                int keyframeCount = input.ReadInt32();
                for (int k = 0; k < keyframeCount; k++)
                    keyframes.Add(new Keyframe(input.ReadInt32(), TimeSpan.FromTicks(input.ReadInt64()), input.ReadMatrix()));
                data.AnimationClips[name] = new AnimationClip(duration, keyframes);
            }
            model.SkinningData = data;
            return model;
        }
    }
}
