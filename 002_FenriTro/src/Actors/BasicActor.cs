/*
 * Simulates and draws one actor in the world. setActorType binds the actor to a shared ActorType,
 * and it must be called before Update, Render or firing, because they all read that type's stats,
 * models and clips. Each frame Update runs the optional AI brain first, then either plays the
 * death sequence or decays speed, moves the actor along Direction and picks an animation clip.
 * Firing spawns a bullet at an arm bone taken from the animation player's current pose, and each
 * shot costs the shooter health. The Render methods push skin transforms into each model part and
 * draw it with the type's normal-mapping effect.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using CpuSkinningDataTypes;

namespace FenriTro.Actors
{
    public class BasicActor
    {
        public EscapeEngine escapeEngine;
        public ActorType myActorType;
        public AnimationPlayer animationPlayer;
        public AnimationPlayer extraAnimationPlayer;

        public EscapeEngineRobotAI myBrain = null;

        public string Name;
        public bool aiControlled = false;

        /// <summary>
        /// Replaced by the type's health in setActorType. Any value below 1 counts as dead, both
        /// here and in the AI, and each shot lowers it.
        /// </summary>
        public int Health = 100;
        public Vector3 Position;
        public Vector3 physicsForce;
        public bool autoTargetingEnabled = true;
        public bool bTouchingGround = true;
        /// <summary>
        /// Negative values move the actor forward, the same way its bullets fly, and only that side
        /// is capped at the type's maxSpeed. Update decays the value toward zero each frame.
        /// </summary>
        public float currentSpeed = 0f;
        public float maxSpeed = 5f;
        /// <summary>
        /// Yaw in radians about the Y axis. Movement, bullet velocity, arm positions and the render
        /// world matrix all read it.
        /// </summary>
        public float Direction;
        public Vector3 destination;
        /// <summary>
        /// When true, Update leaves the idle/run clip choice alone and does not snap small speeds
        /// to zero.
        /// </summary>
        public bool bAnimationOveride = false;
        public bool UpdateAnimation = true;

        private SoundEffect soundPrimaryWeapon;
        private SoundEffect soundFootStep;

        //used to control firing rate in milliseconds
        private double primaryWeaponFiredLast;
        /// <summary>
        /// Playtime in ms of the last shot of each weapon. Both start at 0, so a weapon's first
        /// shot is allowed once playtime passes attackSpeed.
        /// </summary>
        private double secondaryWeaponFiredLast;
        /// <summary>
        /// Scratch value reused by findAutoTargetAngle.
        /// </summary>
        private float tmpTargetingAngle;

        /// <summary>
        /// Playtime in ms at which death was first noticed; 0 means death has not been handled yet.
        /// </summary>
        private double timeOfDeath = 0;

        /// <summary>
        /// Loads the weapon and footstep sounds through the engine's content manager. The actor has
        /// no type after this.
        /// </summary>
        public BasicActor(EscapeEngine escapeEngine)
        {
            this.escapeEngine = escapeEngine;
            soundPrimaryWeapon = escapeEngine.Content.Load<SoundEffect>("Audio/Sounds/photon1");
            soundFootStep = escapeEngine.Content.Load<SoundEffect>("characters/Hero/Sounds/Footstep_Concrete_05");
        }

        /// <summary>
        /// Needs a skinned model and at least one animation clip, because clip 0 is started as the
        /// first clip. The extra model gets its own player only when extraModel is set, so
        /// otherwise extraAnimationPlayer stays null.
        /// </summary>
        public void setActorType(ActorType myActorType)
        {
            this.myActorType = myActorType;
            Health = myActorType.Stats.health;
            animationPlayer = new AnimationPlayer(this.myActorType.skinnedModel.SkinningData);
            animationPlayer.StartClip(this.myActorType.animationClips[0]);
            
            if (this.myActorType.extraModel)
            {
                extraAnimationPlayer = new AnimationPlayer(this.myActorType.extraSkinnedModel.SkinningData);
                extraAnimationPlayer.StartClip(this.myActorType.extraAnimationClips[0]);
            }
            
        }

        public void FirePrimaryWeapon()
        {
            if (PrimaryWeaponReadyToFire())
            {
                primaryWeaponFiredLast = escapeEngine.playTimeInMilliseconds;

                // With vDistance -2 the velocity works out to (2·sin Direction, 0, 2·cos
                // Direction), so Direction 0 gives (0,0,2). Update moves with the same formula and
                // a negative speed, so bullets leave in the direction the actor walks.
                float vDistance = -2f;
                Vector3 v = new Vector3();

                v.X = (float)Math.Sin(-Direction) * vDistance;
                v.Z = (float)-Math.Cos(-Direction) * vDistance;
                v.Y = 0;

                // Spawns at the right arm bone in world space. The particle system below is placed
                // at the bullet's startPosition.
                Bullet b = new Bullet(escapeEngine, v, getActorsRightArmPosition());
                b.actorSource = this;
                b.energyDrain = myActorType.Stats.attackStrength;

                b.texture_ShockWave = myActorType.texture_BulletShock;
                b.texture_Burst = myActorType.texture_BulletBurst;
                b.texture_Trail = myActorType.texture_BulletTrail;
                b.texture_Bullet = myActorType.texture_Bullet;

                b.myParticleSystem = new EscapeParticleSystem(escapeEngine, b.startPosition);
                escapeEngine.bulletManager.EscapeParticleSystems.Add(b.myParticleSystem);

                escapeEngine.bulletManager.AddBullet(b);

                // Each shot costs the shooter attackHealthDrain health, 2 by default. Firing alone
                // can therefore bring Health below 1 and start the death sequence in Update.
                Health -= myActorType.attackHealthDrain;

                // Only shots by the player actor add a vibration event.
                if (this == escapeEngine.playerActor)
                {
                    escapeEngine.vibrator.AddVibrationEvent(0f, 1f, 100);
                }

                soundPrimaryWeapon.Play();


            }
        }

        /// <summary>
        /// Works like FirePrimaryWeapon but fires from the left arm and uses its own cooldown
        /// timer. It reads the same attackSpeed and plays the same sound as the primary weapon.
        /// </summary>
        public void FireSecondaryWeapon()
        {
            if (SecondaryWeaponReadyToFire())
            {
                secondaryWeaponFiredLast = escapeEngine.playTimeInMilliseconds;

                float vDistance = -2f;
                Vector3 v = new Vector3();

                v.X = (float)Math.Sin(-Direction) * vDistance;
                v.Z = (float)-Math.Cos(-Direction) * vDistance;
                v.Y = 0;

                Bullet b = new Bullet(escapeEngine, v, getActorsLeftArmPosition());
                b.actorSource = this;
                b.energyDrain = myActorType.Stats.attackStrength;

                b.texture_ShockWave = myActorType.texture_BulletShock;
                b.texture_Burst = myActorType.texture_BulletBurst;
                b.texture_Trail = myActorType.texture_BulletTrail;
                b.texture_Bullet = myActorType.texture_Bullet;

                b.myParticleSystem = new EscapeParticleSystem(escapeEngine, b.startPosition);
                escapeEngine.bulletManager.EscapeParticleSystems.Add(b.myParticleSystem);

                escapeEngine.bulletManager.AddBullet(b);

                Health -= myActorType.attackHealthDrain;

                if (this == escapeEngine.playerActor)
                {
                    escapeEngine.vibrator.AddVibrationEvent(0f, 1f, 100);
                }

                soundPrimaryWeapon.Play();


            }
        }

        /// <summary>
        /// The test is strictly greater. With attackSpeed 500 and a shot at 1000 ms, the weapon is
        /// ready at any time after 1500 ms, but not at exactly 1500.
        /// </summary>
        public bool PrimaryWeaponReadyToFire()
        {
            if (primaryWeaponFiredLast + myActorType.Stats.attackSpeed < escapeEngine.playTimeInMilliseconds)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool SecondaryWeaponReadyToFire()
        {
            if (secondaryWeaponFiredLast + myActorType.Stats.attackSpeed < escapeEngine.playTimeInMilliseconds)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the Direction that faces the first other actor, in list order, that is within
        /// 1500 units and within 0.6 rad of the actor's current facing. If no actor qualifies, it
        /// returns the current Direction unchanged. Angles are compared as raw radians without
        /// wrapping.
        /// </summary>
        public float findAutoTargetAngle()
        {
            foreach (BasicActor a in escapeEngine.actorManager.Actors)
            {
                if (a != this)
                {
                    //very simple distance check
                    if (Vector3.Distance(Position, a.Position) < 1500)
                    {
                        // This is faceTarget's bearing negated, so it compares against -Direction
                        // and its negation is the Direction that faces the target.
                        tmpTargetingAngle = getAngle(this.Position, a.Position) + 1.57f;

                        // Example: self at the origin and the other actor at (0,0,-100). getAngle
                        // gives π/2 and tmpTargetingAngle ≈ 3.14, so any Direction between about
                        // -3.74 and -2.54 matches and -3.14 is returned.
                        if (tmpTargetingAngle < -Direction + 0.6f & tmpTargetingAngle > -Direction - 0.6f)
                            return -tmpTargetingAngle;

                    }
                }
            
            }

            return Direction;
        }

        /// <summary>
        /// The order matters: the bone offset is scaled by 0.04, turned by Direction and then moved
        /// to Position. This matches the world matrix that Render(view, projection) uses, so the
        /// point lands on the drawn arm, and the product's translation row is that world point.
        /// </summary>
        public Vector3 getActorsLeftArmPosition()
        {
            Matrix LeftArm;

            LeftArm = Matrix.CreateTranslation(getBonePosition("leftarm2")) *
                              Matrix.CreateScale(0.04f) *
                              Matrix.CreateRotationY(Direction) *
                              Matrix.CreateTranslation(Position);

            return new Vector3(LeftArm.M41, LeftArm.M42, LeftArm.M43);
        }

        public Vector3 getActorsRightArmPosition()
        {
            Matrix RightArm;

            RightArm = Matrix.CreateTranslation(getBonePosition("rightarm2")) *
                              Matrix.CreateScale(0.04f) *
                              Matrix.CreateRotationY(Direction) *
                              Matrix.CreateTranslation(Position);

            return new Vector3(RightArm.M41, RightArm.M42, RightArm.M43);
        }

        /// <summary>
        /// Reads the translation row of the bone's transform from the animation player. The result
        /// follows the pose of the last animation update and has none of the actor's own scale,
        /// rotation or position applied. A bone with that name must exist in the model's index
        /// table.
        /// </summary>
        public Vector3 getBonePosition(string boneName)
        {

            //get the bone index in the actor model
            int boneIndex = myActorType.skinnedModel.SkinningData.BoneIndices[boneName];

            return new Vector3(animationPlayer.WorldTransforms[boneIndex].M41, animationPlayer.WorldTransforms[boneIndex].M42, animationPlayer.WorldTransforms[boneIndex].M43);
 
        }

        public void Update(GameTime gameTime)
        {

            // The brain runs first, so a Direction it sets is used by this frame's movement.
            if (myBrain != null)
            {
                myBrain.Update();
            }

            //what to do if and when the actor is dead
            if (Health < 1)
            {
                // Starts the die clip only on the first frame Health is found below 1.
                if (timeOfDeath == 0)
                {
                    timeOfDeath = escapeEngine.playTimeInMilliseconds;

                    animationPlayer.StartClip(myActorType.skinnedModel.SkinningData.AnimationClips["die"]);
                    if (myActorType.extraModel)
                    {
                        extraAnimationPlayer.StartClip(myActorType.extraSkinnedModel.SkinningData.AnimationClips["die"]);
                    }
                }

                //time of death plus time it takes to play death clip
                if (timeOfDeath + 950 < escapeEngine.playTimeInMilliseconds)
                {
                    // The clip check makes the switch to the dead clip happen only once, and
                    // UpdateAnimation is cleared at that moment.
                    if (animationPlayer.CurrentClip != myActorType.skinnedModel.SkinningData.AnimationClips["dead"])
                    {
                        UpdateAnimation = false; //stop updating animation
                        animationPlayer.StartClip(myActorType.skinnedModel.SkinningData.AnimationClips["dead"]);
                        if (myActorType.extraModel)
                        {
                            extraAnimationPlayer.StartClip(myActorType.extraSkinnedModel.SkinningData.AnimationClips["dead"]);
                        }
                    }
                }

            }
            else  //actor is still alive
            {
                // Decays speed toward zero by 0.015 per ms, e.g. 0.24 in a 16 ms frame. The two
                // checks run in turn, so a speed smaller than one step that crosses zero in the
                // first check is pushed back by the second: -0.1 becomes 0.14, then -0.1 again.
                // Such small speeds reach zero only through the idle snap further down.
                if (currentSpeed < 0)
                {
                    currentSpeed = currentSpeed + (0.015f * (float)(gameTime.ElapsedGameTime.TotalMilliseconds));
                }

                if (currentSpeed > 0)
                {
                    currentSpeed = currentSpeed - (0.015f * (float)(gameTime.ElapsedGameTime.TotalMilliseconds));
                }

                // Only the negative, forward side is capped at the type's maxSpeed; a positive
                // speed has no cap here.
                if ((-currentSpeed) > myActorType.Stats.maxSpeed)
                {
                    currentSpeed = -myActorType.Stats.maxSpeed;
                }

                Vector3 v = new Vector3();

                // Displacement is speed × elapsed ms × 0.08 along the facing. For example,
                // Direction 0, speed -5 and a 16 ms frame give v.Z = 6.4 and v.X = 0. Height is
                // left unchanged.
                v.X = (float)Math.Sin(-Direction) * currentSpeed * (float)(gameTime.ElapsedGameTime.TotalMilliseconds) * 0.08f;
                v.Z = (float)-Math.Cos(-Direction) * currentSpeed * (float)(gameTime.ElapsedGameTime.TotalMilliseconds) * 0.08f;
                v.Y = 0;


                Position.X += v.X;
                Position.Z += v.Z;


                
                
                
                // Actors whose type is named Alien1 always play their Walk clip whatever their
                // speed, and they skip the idle snap below.
                if (myActorType.Name == "Alien1")
                {
                    if (animationPlayer.CurrentClip != myActorType.skinnedModel.SkinningData.AnimationClips["Walk"])
                    {
                        animationPlayer.StartClip(myActorType.skinnedModel.SkinningData.AnimationClips["Walk"]);
                        if (myActorType.extraModel)
                        {
                            extraAnimationPlayer.StartClip(myActorType.extraSkinnedModel.SkinningData.AnimationClips["Walk"]);
                        }
                    }
                }
                else
                {

                    if (!bAnimationOveride)
                    {

                        // Speeds within ±0.4 are snapped to 0 and show the idle clip; any other
                        // speed shows the run clip. The clip comparisons make StartClip run only
                        // when the clip changes, not on every frame.
                        if (currentSpeed > -0.4f & currentSpeed < 0.4f)
                        {
                            currentSpeed = 0;

                            if (animationPlayer.CurrentClip != myActorType.skinnedModel.SkinningData.AnimationClips["idle"])
                            {

                                animationPlayer.StartClip(myActorType.skinnedModel.SkinningData.AnimationClips["idle"]);
                                if (myActorType.extraModel)
                                {
                                    extraAnimationPlayer.StartClip(myActorType.extraSkinnedModel.SkinningData.AnimationClips["idle"]);
                                }

                            }

                        }
                        else
                        {

                            if (animationPlayer.CurrentClip != myActorType.skinnedModel.SkinningData.AnimationClips["run"])
                            {
                                animationPlayer.StartClip(myActorType.skinnedModel.SkinningData.AnimationClips["run"]);
                                if (myActorType.extraModel)
                                {
                                    extraAnimationPlayer.StartClip(myActorType.extraSkinnedModel.SkinningData.AnimationClips["run"]);
                                }
                            }


                        }

                    }
                    
                    
                    if (animationPlayer.CurrentClip != myActorType.skinnedModel.SkinningData.AnimationClips["walk"])
                    {
                    }

                }


                

            }




        }

        /// <summary>
        /// Draws with a world matrix supplied by the caller instead of the actor's own transform.
        /// Bones are set on every part, but a part is drawn only when the type uses advanced
        /// rendering. The effect is shared by the type, so all of its parameters are set again
        /// right before each draw.
        /// </summary>
        public void Render(Matrix world, Matrix view, Matrix projection)
        {
            foreach (CpuSkinnedModelPart thisPart in myActorType.skinnedModel.Parts)
            {

                //setup bone transitions
                thisPart.SetBones(animationPlayer.SkinTransforms);

                //advances sub-mesh rendering
                if (myActorType.bAdvancedRender)
                {

                    var effect = myActorType.normalMapingEffect;
                    // Normals are transformed by the inverse-transpose of the world matrix so they
                    // stay perpendicular to surfaces under scaling.
                    var worldInverseTransposeMatrix = Matrix.Transpose(Matrix.Invert(world));
                    var worldViewProjecionMatrix = world * view * projection;

                    effect.CurrentTechnique = effect.Techniques["NormalMappingDirectionalLighting"];

                    // The light map is set only when present. Here the bump map goes to
                    // colorBumpTexture, while the other Render overload sets bumpMapTexture.
                    if (myActorType.texLightMap != null)
                    {
                        effect.Parameters["lightMapTexture"].SetValue(myActorType.texLightMap);
                    }

                    effect.Parameters["normalMapTexture"].SetValue(myActorType.texNormal);
                    effect.Parameters["colorMapTexture"].SetValue(myActorType.texDiffuse);
                    effect.Parameters["colorBumpTexture"].SetValue(myActorType.texBumpMap);
                    effect.Parameters["worldMatrix"].SetValue(world);
                    effect.Parameters["worldInverseTransposeMatrix"].SetValue(worldInverseTransposeMatrix);
                    effect.Parameters["worldViewProjectionMatrix"].SetValue(worldViewProjecionMatrix);
                    effect.Parameters["cameraPos"].SetValue(escapeEngine.chaseCam.Position);
                    // The current level applies its own settings to the same effect after the
                    // actor's values and before the part is drawn.
                    escapeEngine.currentLevel.updateEffect(effect);

                    thisPart.Draw(escapeEngine.GraphicsDevice, effect);
                }
                
                

            }


        }

        /// <summary>
        /// Draws the main model at the actor's own position and facing.
        /// </summary>
        public void Render(Matrix view, Matrix projection)
        {
            foreach (CpuSkinnedModelPart thisPart in myActorType.skinnedModel.Parts)
            {

                //setup bone transitions
                thisPart.SetBones(animationPlayer.SkinTransforms);

                //advances sub-mesh rendering
                if (myActorType.bAdvancedRender)
                {

                    var effect = myActorType.normalMapingEffect;
                    // The main model is drawn at 0.04 scale, as getActors*ArmPosition assumes.
                    var worldMatrix = Matrix.CreateScale(0.04f) * Matrix.CreateRotationY(Direction) * Matrix.CreateTranslation(Position);
                    var worldInverseTransposeMatrix = Matrix.Transpose(Matrix.Invert(worldMatrix));
                    var worldViewProjecionMatrix = worldMatrix * view * projection;

                    effect.CurrentTechnique = effect.Techniques["NormalMappingDirectionalLighting"];
                    effect.Parameters["normalMapTexture"].SetValue(myActorType.texNormal);
                    effect.Parameters["colorMapTexture"].SetValue(myActorType.texDiffuse);

                    if (myActorType.texBumpMap != null)
                    {
                        effect.Parameters["bumpMapTexture"].SetValue(myActorType.texBumpMap);
                    }
                    
                    effect.Parameters["worldMatrix"].SetValue(worldMatrix);
                    effect.Parameters["worldInverseTransposeMatrix"].SetValue(worldInverseTransposeMatrix);
                    effect.Parameters["worldViewProjectionMatrix"].SetValue(worldViewProjecionMatrix);
                    effect.Parameters["cameraPos"].SetValue(escapeEngine.chaseCam.Position);
                    escapeEngine.currentLevel.updateEffect(effect);

                    thisPart.Draw(escapeEngine.GraphicsDevice, effect);
                }



            }


        }

        /// <summary>
        /// Draws the second model at scale 1, not 0.04, using the extra textures and the extra
        /// animation player's skin transforms. It needs extraModel to have been true when
        /// setActorType ran, since the extra player exists only then.
        /// </summary>
        public void RenderExtraModel(Matrix view, Matrix projection)
        {
            foreach (CpuSkinnedModelPart thisPart in myActorType.extraSkinnedModel.Parts)
            {

                //setup bone transitions
                thisPart.SetBones(extraAnimationPlayer.SkinTransforms);

                //advances sub-mesh rendering
                if (myActorType.bAdvancedRender)
                {

                    var effect = myActorType.normalMapingEffect;
                    var worldMatrix = Matrix.CreateScale(1f) * Matrix.CreateRotationY(Direction) * Matrix.CreateTranslation(Position);
                    var worldInverseTransposeMatrix = Matrix.Transpose(Matrix.Invert(worldMatrix));
                    var worldViewProjecionMatrix = worldMatrix * view * projection;

                    effect.CurrentTechnique = effect.Techniques["NormalMappingDirectionalLighting"];
                    effect.Parameters["normalMapTexture"].SetValue(myActorType.extraTexNormal);
                    effect.Parameters["colorMapTexture"].SetValue(myActorType.extraTexDiffuse);
                    effect.Parameters["worldMatrix"].SetValue(worldMatrix);
                    effect.Parameters["worldInverseTransposeMatrix"].SetValue(worldInverseTransposeMatrix);
                    effect.Parameters["worldViewProjectionMatrix"].SetValue(worldViewProjecionMatrix);
                    effect.Parameters["cameraPos"].SetValue(escapeEngine.chaseCam.Position);
                    escapeEngine.currentLevel.updateEffect(effect);

                    thisPart.Draw(escapeEngine.GraphicsDevice, effect);
                }



            }


        }

        public void setDestination(Vector3 location)
        {
            destination = location;
        }

        /// <summary>
        /// Returns atan2 of the XZ difference v1 - v2, the bearing from v2 back to v1 in radians,
        /// ignoring Y; coincident points return 0. Example: v1 at the origin and v2 at (0,0,-100)
        /// give d = (0,0,100) and π/2.
        /// </summary>
        public float getAngle(Vector3 v1, Vector3 v2)
        {

            Vector3 d = v1 - v2;

            if (d.X == 0 && d.Z == 0)
            {
                return 0;
            }
            else
            {
                return (float)Math.Atan2(d.Z, d.X);
            }


        }
    
    }
}
