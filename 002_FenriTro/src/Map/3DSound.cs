/*
 * Holds state for positional sound with the XNA Audio API: a manager with one listener, a
 * dictionary of sound effects and a static list of content asset paths, plus an emitter type
 * carrying a position and a loop flag.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace FenriTro.Map
{
    public class escape3DSoundManager
    {
        private List<escape3DSoundEmitter> soundEmitters;
        private static string[] soundNames = new string[] { "Audio/Sounds/communications", "Audio/Sounds/computer", "Audio/Sounds/alarm", "Audio/Sounds/long_whoosh_01", "Audio/Sounds/photon1", "Audio/Sounds/photon2" };
        /// <summary>
        /// Created by its field initializer, so each manager has a listener before the empty
        /// constructor runs.
        /// </summary>
        public AudioListener Listener = new AudioListener();
        public escape3DSoundManager()
        {
        }

        public Dictionary<string, SoundEffect> soundEffects = new Dictionary<string, SoundEffect>();
    }

    public class escape3DSoundEmitter
    {
        public bool loopSound;
        public Vector3 position;
        
        public escape3DSoundEmitter()
        {
        }
    }
}
