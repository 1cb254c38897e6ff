/*
 * Tests two stand-alone pieces without the game fixture: the CPU skinning AnimationPlayer on a
 * two-bone skeleton, and SharedSaveDevice writing a file and reading it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CpuSkinningDataTypes;
using EasyStorage;
using Microsoft.Xna.Framework;
using Xunit;

namespace FenriTro.Tests
{
    public class ReplacementTests
    {
        /// <summary>
        /// Bone 1 is a child of bone 0, with a bind pose one unit up and an inverse bind pose that
        /// undoes it. Bone 1's skin transform therefore drops that unit from its world translation:
        /// world (5,1,0) gives skin (5,0,0).
        /// </summary>
        static SkinningData Skeleton(AnimationClip clip)
        {
            return new SkinningData
            {
                AnimationClips = new Dictionary<string, AnimationClip> { { "clip", clip } },
                BindPose = new List<Matrix> { Matrix.Identity, Matrix.CreateTranslation(0, 1, 0) },
                InverseBindPose = new List<Matrix> { Matrix.Identity, Matrix.CreateTranslation(0, -1, 0) },
                SkeletonHierarchy = new List<int> { -1, 0 },
                BoneIndices = new Dictionary<string, int> { { "root", 0 }, { "arm", 1 } }
            };
        }

        [Fact]
        public void ClipsAdvanceAndLoopAndAZeroLengthClipHoldsItsPose()
        {
            // Both keyframes move bone 0. At 0.25 s only the first applies, so bone 1 sits at its
            // bind height (0,1,0). At 0.75 s the second shifts the root by 5 along X. With the
            // second argument true, another 0.5 s wraps 1.25 back to 0.25 and the first keyframe
            // applies again.
            AnimationClip clip = new AnimationClip(TimeSpan.FromSeconds(1), new List<Keyframe>
            {
                new Keyframe(0, TimeSpan.Zero, Matrix.Identity),
                new Keyframe(0, TimeSpan.FromSeconds(0.5), Matrix.CreateTranslation(5, 0, 0)),
            });
            AnimationPlayer player = new AnimationPlayer(Skeleton(clip));
            player.StartClip(clip);
            player.Update(TimeSpan.FromSeconds(0.25), true, Matrix.Identity);
            Assert.Equal(new Vector3(0, 1, 0), player.WorldTransforms[1].Translation);
            player.Update(TimeSpan.FromSeconds(0.5), true, Matrix.Identity);
            Assert.Equal(TimeSpan.FromSeconds(0.75), player.CurrentTime);
            Assert.Equal(new Vector3(5, 1, 0), player.WorldTransforms[1].Translation);
            Assert.Equal(new Vector3(5, 0, 0), player.SkinTransforms[1].Translation);
            player.Update(TimeSpan.FromSeconds(0.5), true, Matrix.Identity);
            Assert.Equal(TimeSpan.FromSeconds(0.25), player.CurrentTime);
            Assert.Equal(new Vector3(0, 1, 0), player.WorldTransforms[1].Translation);

            // In a zero-length clip, a 3 s update keeps CurrentTime at zero and holds bone 1 at
            // its single keyframe's translation.
            AnimationClip still = new AnimationClip(TimeSpan.Zero, new List<Keyframe> { new Keyframe(1, TimeSpan.Zero, Matrix.CreateTranslation(0, 2, 0)) });
            player.StartClip(still);
            player.Update(TimeSpan.FromSeconds(3), true, Matrix.Identity);
            Assert.Equal(TimeSpan.Zero, player.CurrentTime);
            Assert.Equal(new Vector3(0, 2, 0), player.WorldTransforms[1].Translation);
        }

        [Fact]
        public void TheSaveDeviceWritesAndReadsBackPerContainer()
        {
            // The device is not ready until PromptForDevice. A fresh GUID in the container name
            // ensures no earlier run left a file behind.
            SharedSaveDevice device = new SharedSaveDevice();
            Assert.False(device.IsReady);
            device.PromptForDevice();
            Assert.True(device.IsReady);
            string container = "Tests" + Guid.NewGuid().ToString("N");
            Assert.False(device.FileExists(container, "data"));

            // SaveAsync completes on its own schedule, so SaveCompleted sets the event and the
            // test waits up to ten seconds for it. AutoFlush makes the writer push the text into
            // the stream as soon as Write returns.
            using (ManualResetEventSlim saved = new ManualResetEventSlim())
            {
                device.SaveCompleted += (sender, args) => saved.Set();
                device.SaveAsync(container, "data", stream => new StreamWriter(stream) { AutoFlush = true }.Write("kept"));
                Assert.True(saved.Wait(10000));
            }
            Assert.True(device.FileExists(container, "data"));
            // Files are kept per container, so the same file name under another container is not
            // found.
            Assert.False(device.FileExists(container + "x", "data"));
            string read = null;
            device.Load(container, "data", stream => read = new StreamReader(stream).ReadToEnd());
            Assert.Equal("kept", read);
        }
    }
}
