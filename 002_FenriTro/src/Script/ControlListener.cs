/*
 * Defines ControlListener, whose Update receives a previous and a current gamepad state and does
 * nothing with them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BEPUphysics;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.EntityStateManagement;
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.MathExtensions;

using EasyStorage;
using TheCansinDeferredRenderer;
using System.Collections.Concurrent;

namespace FenriTro.Script
{
    #region <<< CONTROL GAMEOBJECT CLASS >>>
    public class ControlListener
    {
        /// <summary>
        /// The body is empty, so a call changes no state whatever states are passed.
        /// </summary>
        public void Update(GamePadState previousGamePadState, GamePadState currentGamePadState)
        {
            
        }
    }
    #endregion
}
