/*
 * Holds the data for one collectible map item: names and text to display, a linked script, its
 * model with diffuse and normal textures, a world position and a collected flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using FenriTro.Script;

using BEPUphysics;
using BEPUphysics.Collidables;

namespace FenriTro.Map
{
    public class CriticalItem
    {
        public string systemName;
        public string displayName;
        public string displayInformation;
        public EscapeEngineScript activationScript;
        public Model myModel;
        public Texture2D tex_DiffuseMap;
        public Texture2D tex_NormalMap;
        public Vector3 position;
        /// <summary>
        /// Every new item starts uncollected.
        /// </summary>
        public bool bCollected = false;
    }
}
