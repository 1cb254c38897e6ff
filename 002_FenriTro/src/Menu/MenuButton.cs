/*
 * Pairs a menu entry's label with its screen position, as plain public fields.
 */
using Microsoft.Xna.Framework;

namespace FenriTro.Menu
{
    public class MenuButton
    {
        public string displayText;
        public Vector2 position;

        public MenuButton(string displayText, Vector2 position)
        {
            this.displayText = displayText;
            this.position = position;
        }
    }
}
