/*
 * Declares a pdaManager class that holds no state and whose parameterless constructor does
 * nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using FenriTro;


namespace FenriTro.InGamePDA
{
    public class pdaManager
    {
        public pdaManager()
        {
        }



    }


}
