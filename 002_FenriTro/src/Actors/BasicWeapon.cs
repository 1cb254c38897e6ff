using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BEPUphysics;
using BEPUphysics.Entities;
using CpuSkinningDataTypes;

using FenriTro.Actors;

namespace FenriTro.Actors
{
    /// <summary>
    /// Tracks one weapon's rounds and state; orders act only when currentWeaponState is Ready or
    /// Empty.
    /// </summary>
    public class BasicWeapon
    {
        //------------------------------
        // Public Variables Beneath -v-

        /// <summary>
        /// A reference to the EscapeEngine.
        /// </summary>
        public EscapeEngine escapeEngine;

        /// <summary>
        /// The SkinnedModel used for this BasicWeapon.
        /// </summary>
        public CpuSkinnedModel mySkinnedModel;

        /// <summary>
        /// The AnimationClips used for this BasicWeapon.
        /// </summary>
        public AnimationClip myAnimationClips;

        /// <summary>
        /// The AnimationPlayer used for this BasicWeapon.
        /// </summary>
        public AnimationPlayer myAnimationPlayer;

        /// <summary>
        /// The fullMagazineSize indicates how many rounds can be in the BasicWeapon at a time.
        /// </summary>
        public int fullMagazineSize;

        /// <summary>
        /// The currentMagazineSize indicates how many rounds are currently in the BasicWeapon.
        /// </summary>
        public int currentMagazineSize;

        /// <summary>
        /// The currentWeaponState indicates what state the BasicWeapon is currently in.
        /// </summary>
        public WeaponState currentWeaponState;

        /// <summary>
        /// The time_RequiredToReload indicates how much time is needed for reloading the BasicWeapon. 
        /// </summary>
        public double time_RequiredToReload;

        /// <summary>
        /// The time_BetweenShots indiacates how much time has to pass before the BasicWeapon may fire again.
        /// </summary>
        public double time_BetweenShots;


        /// <summary>
        /// No member is 0, so a new BasicWeapon matches no case and ignores orders until
        /// currentWeaponState is set.
        /// </summary>
        public enum WeaponState
        {
            Ready   = 1,
            Empty   = 2, 
            Reloading = 3, 
            Wait    = 5
        }


        public void Update(double elapsedTime)
        {


        
        }


        public void Order_ReloadWeapon()
        {
            // Reloading and Wait ignore the order, so a reload can only start from Empty or Ready.
            switch(currentWeaponState)
            {
                case WeaponState.Empty:
                    ReloadWeapon();
                    break;

                case WeaponState.Ready:
                    ReloadWeapon();
                    break;

                case WeaponState.Reloading:
                    break;

                case WeaponState.Wait:
                    break;
            }
        }

        void ReloadWeapon()
        {
            // Refills to the full count whatever was left, e.g. 3 of 12 becomes 12, and makes the
            // weapon Ready again.
            currentMagazineSize = fullMagazineSize;
            currentWeaponState = WeaponState.Ready;
        }


        public void Order_FireWeapon()
        {
            switch(currentWeaponState)
            {
                // An empty weapon does not fire; the order only moves it to Wait.
                case WeaponState.Empty:
                    currentWeaponState = WeaponState.Wait;
                    break;

                case WeaponState.Ready:
                    FireWeapon();
                    break;

                case WeaponState.Reloading:
                    break;

                case WeaponState.Wait:
                    break;
            }
        }

        void FireWeapon()
        {
            // A count of zero or below marks the weapon Empty instead of firing.
            if(currentMagazineSize < 1)
                currentWeaponState = WeaponState.Empty;
            else           
            {
                FireProjectile();
                currentMagazineSize--;
                // Wait makes later fire and reload orders do nothing.
                currentWeaponState = WeaponState.Wait;
            }
        }

        void FireProjectile()
        {
            myAnimationPlayer.StartClip(mySkinnedModel.SkinningData.AnimationClips["fire"]);

            // The shot starts at the camera position and follows the direction the camera faces.
            Ray fireRay = new Ray(escapeEngine.Camera.Position, escapeEngine.Camera.WorldMatrix.Forward);
            BEPUphysics.RayCastResult raycastResult;
            escapeEngine.space.RayCast(fireRay, out raycastResult);
        }

    }
}
