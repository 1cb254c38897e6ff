/*
 * Builds a fixed catalog of four actor types when constructed and holds the list of live actors
 * that the engine drives each frame. Each type's skinned model, named animation clips, weapon
 * effect textures, shading textures and effect are loaded through the engine's content manager.
 * Other code looks up a type by name, creates actors from it and registers them with addNewActor.
 * updateActors then advances each actor's logic and animation, and renderActors draws every actor
 * with the engine camera's view and projection matrices. Because all loading happens inside the
 * constructor, the engine's content manager must be usable before an ActorManager is created.
 */
namespace FenriTro.Actors {
  using System;
  using System.Collections.Generic;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;
  using FenriTro;
  using CpuSkinningDataTypes;

  /// <summary>
  /// This class contains all of the actors in the Escape Engine.
  /// </summary>
  public class ActorManager {
    /// <summary>
    /// Supplies the content manager at construction, and the camera and player actor at render
    /// time.
    /// </summary>
    public EscapeEngine escapeEngine;
    /// <summary>
    /// Live actors, updated and drawn in insertion order. It must not be added to or removed from
    /// while updateActors or renderActors is iterating it, since enumerating a List that changes
    /// throws.
    /// </summary>
    public List<BasicActor> Actors = new List<BasicActor>();
    /// <summary>
    /// Filled once in a fixed order: Hero, Byron, Alien1, Robot2. The order matters because
    /// getActorTypeByName falls back to index 0.
    /// </summary>
    public List<ActorType> actorTypes = new List<ActorType>();

    public ActorManager(EscapeEngine escapeEngine) {
      this.escapeEngine = escapeEngine;
      setupActorTypes();
    }

    /// <summary>
    /// Each type loads its model first because its clips are looked up by name in that model's
    /// skinning data. Every clip name here must exist in the corresponding asset, or the lookup
    /// fails and construction fails with it.
    /// </summary>
    void setupActorTypes() {

      ActorType Hero = new ActorType();
      Hero.Name = "Hero";
      Hero.skinnedModel = escapeEngine.Content.Load<CpuSkinnedModel>("characters/Hero/heroAnimated");
      Hero.animationClips = new List<AnimationClip>();
      // Clips are appended in a fixed order, so for Hero position 0 is idle, 1 run, 2 shootleft, 3
      // shootright, 4 takedamage, 5 die and 6 shootboth. Reordering these lines changes which clip
      // each position refers to.
      Hero.animationClips.Add(Hero.skinnedModel.SkinningData.AnimationClips["idle"]);
      Hero.animationClips.Add(Hero.skinnedModel.SkinningData.AnimationClips["run"]);
      Hero.animationClips.Add(Hero.skinnedModel.SkinningData.AnimationClips["shootleft"]);
      Hero.animationClips.Add(Hero.skinnedModel.SkinningData.AnimationClips["shootright"]);
      Hero.animationClips.Add(Hero.skinnedModel.SkinningData.AnimationClips["takedamage"]);
      Hero.animationClips.Add(Hero.skinnedModel.SkinningData.AnimationClips["die"]);
      Hero.animationClips.Add(Hero.skinnedModel.SkinningData.AnimationClips["shootboth"]);

      // Hero uses the plain plasma bullet textures, while the three other types share the enemy
      // variants loaded below.
      Hero.texture_Bullet = escapeEngine.Content.Load<Texture2D>("Weapons/plasma");
      Hero.texture_BulletTrail = escapeEngine.Content.Load<Texture2D>("Weapons/plasmaDust1");
      Hero.texture_BulletShock = escapeEngine.Content.Load<Texture2D>("Weapons/plasmaRing1");
      Hero.texture_BulletBurst = escapeEngine.Content.Load<Texture2D>("Weapons/plasmaBurst1");

      Hero.bAdvancedRender = true;
      Hero.texDiffuse = escapeEngine.Content.Load<Texture2D>("characters/Hero/HeroDiffuse");
      Hero.texNormal = escapeEngine.Content.Load<Texture2D>("characters/Hero/HeroDiffuseNormal");
      Hero.texSpecularMap = escapeEngine.Content.Load<Texture2D>("defaultSpecular");
      Hero.normalMapingEffect = escapeEngine.Content.Load<Effect>("characters/Hero/animatedheronormalmapper");


      // Hero is the only type with a non-zero attackHealthDrain; all three others set it to 0.
      Hero.attackHealthDrain = 2;

      Hero.Stats.attackStrength = 55;
      Hero.Stats.attackSpeed = 1000;
      // Hero's maxSpeed of 3.5 contrasts with 0.0 for every other type.
      Hero.Stats.maxSpeed = 3.5f;
      Hero.Stats.health = 50;

      actorTypes.Add(Hero);

      //Byron
      ActorType Byron = new ActorType();
      Byron.Name = "Byron";
      Byron.skinnedModel = escapeEngine.Content.Load<CpuSkinnedModel>("characters/Byron/ByronAnimated");
      Byron.animationClips = new List<AnimationClip>();
      // Byron gets a single idle clip, so only position 0 exists in its clip list.
      Byron.animationClips.Add(Byron.skinnedModel.SkinningData.AnimationClips["idle"]);

      Byron.texture_Bullet = escapeEngine.Content.Load<Texture2D>("Weapons/plasmaEnemy");
      Byron.texture_BulletTrail = escapeEngine.Content.Load<Texture2D>("Weapons/plasmaDustEnemy");
      Byron.texture_BulletShock = escapeEngine.Content.Load<Texture2D>("Weapons/OrangeRing");
      Byron.texture_BulletBurst = escapeEngine.Content.Load<Texture2D>("Weapons/plasmaBurstEnemy");

      Byron.bAdvancedRender = true;
      Byron.texDiffuse = escapeEngine.Content.Load<Texture2D>("characters/Byron/ByronDiffuse");
      Byron.texNormal = escapeEngine.Content.Load<Texture2D>("characters/Byron/ByronDiffuseNormal");
      // Byron supplies a light map where the other advanced-render types supply a specular map;
      // Alien1 additionally has a bump map.
      Byron.texLightMap = escapeEngine.Content.Load<Texture2D>("characters/Byron/ByronDiffuseAmbient");
      Byron.normalMapingEffect = escapeEngine.Content.Load<Effect>("characters/Byron/animatedbyronnormalmapper");


      Byron.attackHealthDrain = 0;
      Byron.Stats.attackStrength = 1;
      Byron.Stats.health = 100;
      Byron.Stats.maxSpeed = 0.0f;
      Byron.Stats.attackSpeed = 1000;

      actorTypes.Add(Byron);

      //Alien1
      ActorType Alien1 = new ActorType();
      Alien1.Name = "Alien1";
      Alien1.skinnedModel = escapeEngine.Content.Load<CpuSkinnedModel>("characters/Alien1/Alien1Test");
      Alien1.animationClips = new List<AnimationClip>();
      Alien1.animationClips.Add(Alien1.skinnedModel.SkinningData.AnimationClips["Walk"]);

      Alien1.texture_Bullet = escapeEngine.Content.Load<Texture2D>("Weapons/plasmaEnemy");
      Alien1.texture_BulletTrail = escapeEngine.Content.Load<Texture2D>("Weapons/plasmaDustEnemy");
      Alien1.texture_BulletShock = escapeEngine.Content.Load<Texture2D>("Weapons/OrangeRing");
      Alien1.texture_BulletBurst = escapeEngine.Content.Load<Texture2D>("Weapons/plasmaBurstEnemy");

      Alien1.bAdvancedRender = true;
      Alien1.texDiffuse = escapeEngine.Content.Load<Texture2D>("characters/Alien1/Alien1b");
      Alien1.texNormal = escapeEngine.Content.Load<Texture2D>("characters/Alien1/Alien1normal");
      Alien1.texBumpMap = escapeEngine.Content.Load<Texture2D>("characters/Alien1/Alien1bump");
      Alien1.texSpecularMap = escapeEngine.Content.Load<Texture2D>("defaultSpecular");
      Alien1.normalMapingEffect = escapeEngine.Content.Load<Effect>("characters/Alien1/normal_mapping");


      Alien1.attackHealthDrain = 0;
      Alien1.Stats.attackStrength = 1;
      Alien1.Stats.health = 100;
      Alien1.Stats.maxSpeed = 0.0f;
      Alien1.Stats.attackSpeed = 1000;

      actorTypes.Add(Alien1);


      //Robot2
      ActorType Robot2 = new ActorType();
      Robot2.Name = "Robot2";
      Robot2.skinnedModel = escapeEngine.Content.Load<CpuSkinnedModel>("characters/Robot 2/Robot2");
      Robot2.animationClips = new List<AnimationClip>();
      Robot2.animationClips.Add(Robot2.skinnedModel.SkinningData.AnimationClips["walk"]);

      Robot2.texture_Bullet = escapeEngine.Content.Load<Texture2D>("Weapons/plasmaEnemy");
      Robot2.texture_BulletTrail = escapeEngine.Content.Load<Texture2D>("Weapons/plasmaDustEnemy");
      Robot2.texture_BulletShock = escapeEngine.Content.Load<Texture2D>("Weapons/OrangeRing");
      Robot2.texture_BulletBurst = escapeEngine.Content.Load<Texture2D>("Weapons/plasmaBurstEnemy");

      Robot2.bAdvancedRender = true;
      Robot2.texDiffuse = escapeEngine.Content.Load<Texture2D>("characters/Robot 2/Robot2Diffuse");
      Robot2.texNormal = escapeEngine.Content.Load<Texture2D>("characters/Robot 2/Robot2Diffusenormal");
      Robot2.texSpecularMap = escapeEngine.Content.Load<Texture2D>("defaultSpecular");
      // Robot2 reuses the normal-mapping effect loaded from the Alien1 folder rather than one of
      // its own.
      Robot2.normalMapingEffect = escapeEngine.Content.Load<Effect>("characters/Alien1/normal_mapping");

      Robot2.attackHealthDrain = 0;
      Robot2.Stats.attackStrength = 1;
      Robot2.Stats.health = 100;
      Robot2.Stats.maxSpeed = 0.0f;
      Robot2.Stats.attackSpeed = 1000;

      actorTypes.Add(Robot2);
    }


    public void addNewActor(BasicActor actor) {
      Actors.Add(actor);
    }

    /// <summary>
    /// Compares lowercased names, so "byron" or "BYRON" returns the Byron type, and the first match
    /// wins. An unknown name returns actorTypes[0], the Hero type, instead of null, while a null
    /// name throws on the ToLower call.
    /// </summary>
    public ActorType getActorTypeByName(string name) {
      foreach (ActorType actorType in actorTypes) {
        if (name.ToLower() == actorType.Name.ToLower())
          return actorType;
      }

      return actorTypes[0];
    }


    public void ClearActors() {
      Actors.Clear();

    }

    /// <summary>
    /// Each actor handles its own Update before its animation player is advanced by the frame's
    /// elapsed time. Actors whose UpdateAnimation is false are not advanced.
    /// </summary>
    public void updateActors(GameTime gameTime) {
      foreach (BasicActor actor in this.Actors) {
        actor.Update(gameTime);
        if (actor.UpdateAnimation) {
          actor.animationPlayer.Update(gameTime.ElapsedGameTime, true, Matrix.Identity);
        }
      }
    }

    public void renderActorsDeferred(GameTime gameTime) {
      foreach (BasicActor actor in this.Actors) {
      }
    }

    /// <summary>
    /// The extra animation player is advanced here in the draw pass rather than in updateActors.
    /// This happens only for animated actors whose type has extraModel set, and only while the
    /// player actor's name equals the literal below. Every actor is then rendered whether or not it
    /// animates.
    /// </summary>
    public void renderActors(GameTime gameTime) {
      foreach (BasicActor actor in this.Actors) {
        if (actor.UpdateAnimation) {
          if (escapeEngine.playerActor.Name == "Edward Duplo") {
            if (actor.myActorType.extraModel) {
              actor.extraAnimationPlayer.Update(gameTime.ElapsedGameTime, true, Matrix.Identity);
            }
          }
        }
        actor.Render(escapeEngine.Camera.ViewMatrix, escapeEngine.Camera.ProjectionMatrix);
      }
    }
  }
}
