/*
 * Steers a BasicActor through a small state machine. BasicActor.Update calls Update each frame
 * before it moves the actor. In Idle the brain looks for the hero within sight range. Pursuing
 * turns the body toward its target and switches to Attacking inside attack range, and Attacking
 * falls back to Pursuing beyond it. The brain only changes the body's Direction; it sets no speed
 * and fires nothing.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FenriTro.Actors
{
    public class EscapeEngineRobotAI
    {

        public EscapeEngine escapeEngine;

        public BasicActor myBody;
        public BasicActor target;

        public float distanceToTarget;
        /// <summary>
        /// sightRange bounds both finding the hero and keeping up a pursuit, and attackRange
        /// decides between Pursuing and Attacking, both in world units.
        /// </summary>
        public int sightRange=1500;
        public int attackRange= 1000;
        Vector3 v;

        public enum mindModeEnum
        {
            Idle,
            Pursuing,
            Attacking,
            Fleeing,
            Dead
        };

        public bool bEnemy = false; //is this ai controlled actor on our side or the enemies side

        public mindModeEnum mindMode = mindModeEnum.Idle;



        public EscapeEngineRobotAI(EscapeEngine escapeEngine, BasicActor myBody)
        {
            this.escapeEngine = escapeEngine;
            this.myBody = myBody;
        }

        

        /// <summary>
        /// Does nothing once the body's Health is below 1. distanceToTarget is refreshed only while
        /// a target is set, and Idle assigns the target before moving to Pursuing.
        /// </summary>
        public void Update()
        {
            if (myBody.Health < 1)
            {
                return;
            }

            if (target != null)
            {
                distanceToTarget = Vector3.Distance(myBody.Position, target.Position);
            }


            

            switch (mindMode)
            {
                case mindModeEnum.Idle:
                    lookForTarget();
                    break;

                case mindModeEnum.Pursuing:
                    followTarget();
                    break;

                case mindModeEnum.Attacking:
                    attackTarget();
                    break;

                case mindModeEnum.Fleeing:
                    fleeTarget();
                    break;

                case mindModeEnum.Dead:
                    break;

                default:
                    break;
            }



        }

        /// <summary>
        /// Only a friendly brain, with bEnemy false, searches, and only for an actor named hero in
        /// any letter case within sightRange. The loop does not stop at a match, so the last such
        /// actor in the list wins.
        /// </summary>
        private void lookForTarget()
        {
            foreach (BasicActor b in escapeEngine.actorManager.Actors)
            {
                //dead simple look for player first!
                if (!bEnemy)
                {
                    if (b.Name.ToLower() == "hero")
                    {
                        if (Vector3.Distance(myBody.Position, b.Position) < sightRange)
                        {
                            target = b;
                            mindMode = mindModeEnum.Pursuing;
                        }


                    }
                }

            }
        }

        private void followTarget()
        {
            if (distanceToTarget > sightRange)
            {
                //gave up!
                mindMode = mindModeEnum.Idle;

            }
            else
            {

                faceTarget();

                if (distanceToTarget > attackRange)
                {
                    //keep following
                    mindMode = mindModeEnum.Pursuing;

                }
                else
                {
                    //within range ready to attack
                    mindMode = mindModeEnum.Attacking;
                }

            }
        }

        private void attackTarget()
        {
            if (distanceToTarget > attackRange)
            {
                mindMode = mindModeEnum.Pursuing;
            }
            else
            {
                // A dead target keeps the brain in Attacking without turning the body.
                if (target.Health < 1)
                {
                    return;
                }

                faceTarget();
            }
        }

        private void fleeTarget()
        {
            faceTarget();

            //turns around
            myBody.Direction -= 3.14159f;
        }

        /// <summary>
        /// Sets Direction = -(getAngle + 1.57), the negation of findAutoTargetAngle's bearing.
        /// Example: body at the origin and target at (0,0,-100) give getAngle π/2, so Direction ≈
        /// -3.14, which Update turns into motion along -Z toward the target when speed is negative.
        /// </summary>
        private void faceTarget()
        {
            //face the target
            myBody.Direction = -myBody.getAngle(myBody.Position, target.Position) - 1.57f;
        }

    }

}
