/*
 * Holds the assets and numbers shared by every actor of one kind: stats, skinned models with their
 * animation clips, textures, the normal-mapping effect and bullet textures.
 * BasicActor.setActorType copies the starting health from it and builds animation players from its
 * models. Firing, movement and rendering then read it on each call.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

using CpuSkinningDataTypes;

namespace FenriTro.Actors
{
    public class ActorType
    {

        public string Name;

        public bool bAdvancedRender = false;

        public Texture2D texDiffuse = null;
        public Texture2D texNormal = null;
        public Texture2D texBumpMap = null;
        public Texture2D texLightMap = null;
        public Texture2D texSpecularMap = null;

        public Texture2D extraTexDiffuse = null;
        public Texture2D extraTexNormal = null;

        public Effect normalMapingEffect = null;

        public stats Stats;

        public Texture2D attackTexture = null;

        /// <summary>
        /// Health that each shot costs the firing actor.
        /// </summary>
        public int attackHealthDrain = 2;

        public CpuSkinnedModel skinnedModel = null;
        public List<AnimationClip> animationClips = null;

        public Texture2D texture_Bullet;
        public Texture2D texture_BulletTrail;
        public Texture2D texture_BulletShock;
        public Texture2D texture_BulletBurst;

        public bool extraModel = false;
        public CpuSkinnedModel extraSkinnedModel = null;
        public List<AnimationClip> extraAnimationClips = null;
        
        



        /// <summary>
        /// BasicActor uses these fields as follows: health becomes the starting Health, maxSpeed
        /// caps forward speed, attackSpeed is the minimum number of milliseconds between shots of
        /// one weapon, and attackStrength becomes each bullet's energyDrain.
        /// </summary>
        public struct stats
        {
            public int health;
            public float maxSpeed;
            public int attackSpeed;
            public int maxAttackRange;
            public int attackStrength;
            
        }
    }
}
