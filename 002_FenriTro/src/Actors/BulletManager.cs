/*
 * Each Update moves every bullet along its velocity, scaled by the frame's milliseconds and
 * Bullet.speed, then tests it against the actor manager's actors. A bullet is dropped when it hits
 * or once it is farther than Bullet.range from where it started, and its own particle system goes
 * with it. Particle systems, added here or tied to bullets, age by the same milliseconds and are
 * dropped once past their lifetime. Both lists are walked backwards so that removals don't shift
 * entries that are still to be visited.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FenriTro.Actors
{
    /// <summary>
    /// Moves the shots in flight, lets them hit actors, and ages the particle systems.
    /// </summary>
    public class BulletManager
    {
        EscapeEngine escapeEngine;
        public List<Bullet> Bullets = new List<Bullet>();
        public List<EscapeParticleSystem> EscapeParticleSystems = new List<EscapeParticleSystem>();

        public BulletManager(EscapeEngine escapeEngine)
        {
            this.escapeEngine = escapeEngine;
        }

        public void AddBullet(Bullet bullet)
        {
            Bullets.Add(bullet);
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // With a velocity of length 1 and a 16 ms frame, a shot moves 16 units per frame, so
            // it passes the 1500-unit range after about 94 frames.
            for (int i = Bullets.Count - 1; i >= 0; i--)
            {
                Bullet bullet = Bullets[i];
                bullet.position += bullet.velocity * elapsed * Bullet.speed;
                BasicActor hit = null;
                // Every actor within hitRadius except the shooter is checked. The last one in list
                // order is the one hit, and it loses energyDrain once.
                foreach (BasicActor actor in escapeEngine.actorManager.Actors)
                    if (actor != bullet.actorSource && Vector3.Distance(actor.Position, bullet.position) < Bullet.hitRadius)
                        hit = actor;
                if (hit != null)
                    hit.Health -= bullet.energyDrain;
                if (hit != null || Vector3.Distance(bullet.position, bullet.startPosition) > Bullet.range)
                {
                    Bullets.RemoveAt(i);
                    // The bullet's particle system is removed along with the bullet, even if its
                    // lifetime has not run out.
                    if (bullet.myParticleSystem != null)
                        EscapeParticleSystems.Remove(bullet.myParticleSystem);
                }
            }
            for (int i = EscapeParticleSystems.Count - 1; i >= 0; i--)
            {
                // age and lifeTime are both in milliseconds. A pill pickup burst of 500 therefore
                // lasts about 31 frames at 16 ms each.
                EscapeParticleSystems[i].age += elapsed;
                if (EscapeParticleSystems[i].age > EscapeParticleSystems[i].lifeTime)
                    EscapeParticleSystems.RemoveAt(i);
            }
        }

        public void pSystem_AddPillPickUp(Vector3 position)
        {
            EscapeParticleSystems.Add(new EscapeParticleSystem(escapeEngine, position, 500));
        }

        public void pSystem_AddTeleport(Vector3 position)
        {
            EscapeParticleSystems.Add(new EscapeParticleSystem(escapeEngine, position, 1000));
        }
    }

    /// <summary>
    /// A shot: it flies from its start along its velocity (per millisecond, times speed).
    /// </summary>
    public class Bullet
    {
        public const float speed = 1f;
        public const float range = 1500f;
        public const float hitRadius = 50f;

        public Vector3 velocity;
        public Vector3 startPosition;
        public Vector3 position;
        public BasicActor actorSource;
        public int energyDrain;
        public EscapeParticleSystem myParticleSystem;
        public Microsoft.Xna.Framework.Graphics.Texture2D texture_ShockWave;
        public Microsoft.Xna.Framework.Graphics.Texture2D texture_Burst;
        public Microsoft.Xna.Framework.Graphics.Texture2D texture_Trail;
        public Microsoft.Xna.Framework.Graphics.Texture2D texture_Bullet;

        public Bullet(EscapeEngine escapeEngine, Vector3 velocity, Vector3 startPosition)
        {
            this.velocity = velocity;
            this.startPosition = startPosition;
            // Range is measured from startPosition, so a new shot starts at distance zero.
            position = startPosition;
        }
    }

    /// <summary>
    /// A burst of particles, kept for its lifetime in milliseconds.
    /// </summary>
    public class EscapeParticleSystem
    {
        public double age;
        public double lifeTime;

        /// <summary>
        /// Without a given lifetime a system lasts 2000 ms. Its age starts at zero.
        /// </summary>
        public EscapeParticleSystem(EscapeEngine escapeEngine, Vector3 position)
            : this(escapeEngine, position, 2000)
        {
        }

        public EscapeParticleSystem(EscapeEngine escapeEngine, Vector3 position, double lifeTime)
        {
            this.lifeTime = lifeTime;
        }
    }
}
