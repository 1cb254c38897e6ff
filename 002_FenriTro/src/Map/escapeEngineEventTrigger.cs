/*
 * Marks a world position with a script. Activate sets that script's active flag and does nothing
 * else. The engine passed to the constructor is not kept.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace FenriTro.Map
{
    public class escapeEngineEventTrigger
    {
        public Vector3 Position;
        public Script.EscapeEngineScript refMyScript;

        public escapeEngineEventTrigger(EscapeEngine escapeEngine, Vector3 Position, Script.EscapeEngineScript myScript)
        {
            this.Position = Position;
            this.refMyScript = myScript;
        }

        public void Activate()
        {
            // Nothing here clears the flag, so repeated activations just keep it set.
            refMyScript.bScriptActive = true;
        }

    }
}
