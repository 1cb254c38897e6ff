/*
 * Draws a run time as a row of digit images. The constructor loads twelve glyph textures. DrawTime
 * converts milliseconds to a two-decimal seconds string and maps each character to a glyph, placed
 * left to right from x = 400 along the top edge. DrawTime opens and closes its own SpriteBatch
 * batch, so it has to be called while no other batch is begun.
 */
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FenriTro;
using Microsoft.Xna.Framework;

namespace FenriTro.Menu
{
    public class EscapeClock
    {
        EscapeEngine escapeEngine;
        /// <summary>
        /// Slots 0 to 9 hold the digit glyphs, slot 10 holds the decimal-point glyph and slot 11 a
        /// blank. DrawTime never uses slot 11.
        /// </summary>
        public Texture2D[] fontNumbers = new Texture2D[12];

        public EscapeClock(EscapeEngine escapeEngine)
        {
            this.escapeEngine = escapeEngine;

            fontNumbers[0] = escapeEngine.Content.Load<Texture2D>("HUD/Font/0");
            fontNumbers[1] = escapeEngine.Content.Load<Texture2D>("HUD/Font/1");
            fontNumbers[2] = escapeEngine.Content.Load<Texture2D>("HUD/Font/2");
            fontNumbers[3] = escapeEngine.Content.Load<Texture2D>("HUD/Font/3");
            fontNumbers[4] = escapeEngine.Content.Load<Texture2D>("HUD/Font/4");
            fontNumbers[5] = escapeEngine.Content.Load<Texture2D>("HUD/Font/5");
            fontNumbers[6] = escapeEngine.Content.Load<Texture2D>("HUD/Font/6");
            fontNumbers[7] = escapeEngine.Content.Load<Texture2D>("HUD/Font/7");
            fontNumbers[8] = escapeEngine.Content.Load<Texture2D>("HUD/Font/8");
            fontNumbers[9] = escapeEngine.Content.Load<Texture2D>("HUD/Font/9");
            fontNumbers[10] = escapeEngine.Content.Load<Texture2D>("HUD/Font/dotdot");
            fontNumbers[11] = escapeEngine.Content.Load<Texture2D>("HUD/Font/blank");

        }

        public void DrawTime(double t)
        {
            // Clamping means no minus sign is produced, and a negative time shows as "0.00".
            if (t < 0)
                t = 0;
            
            string strForDisplay;

            // Seconds with two decimals, for example 12345 ms becomes "12.35" (5 glyphs). The
            // invariant culture keeps '.' as the separator whatever the machine's locale.
            strForDisplay = ((float)(t/1000)).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            // Slots are 96 pixels apart while each glyph is drawn 97 wide, so neighbours overlap
            // by one pixel. For "12.35" the x positions are 400, 496, 592, 688 and 784.
            int rectWidth = 96;
            int count = 0;
            int startPosition = 400;
            // SpriteBatch.Begin with no arguments uses the default alpha blending.
            escapeEngine.spriteBatch.Begin();
            foreach (char val in strForDisplay)
            {
                switch (val)
                {
                    
                    case '0':
                        DrawNumberImage(new Vector2(startPosition + (count * rectWidth), 0), fontNumbers[0]);
                        break;
                    case '1':
                        DrawNumberImage(new Vector2(startPosition + (count * rectWidth), 0), fontNumbers[1]);
                        break;
                    case '2':
                        DrawNumberImage(new Vector2(startPosition + (count * rectWidth), 0), fontNumbers[2]);
                        break;
                    case '3':
                        DrawNumberImage(new Vector2(startPosition + (count * rectWidth), 0), fontNumbers[3]);
                        break;
                    case '4':
                        DrawNumberImage(new Vector2(startPosition + (count * rectWidth), 0), fontNumbers[4]);
                        break;
                    case '5':
                        DrawNumberImage(new Vector2(startPosition + (count * rectWidth), 0), fontNumbers[5]);
                        break;
                    case '6':
                        DrawNumberImage(new Vector2(startPosition + (count * rectWidth), 0), fontNumbers[6]);
                        break;
                    case '7':
                        DrawNumberImage(new Vector2(startPosition + (count * rectWidth), 0), fontNumbers[7]);
                        break;
                    case '8':
                        DrawNumberImage(new Vector2(startPosition + (count * rectWidth), 0), fontNumbers[8]);
                        break;
                    case '9':
                        DrawNumberImage(new Vector2(startPosition + (count * rectWidth), 0), fontNumbers[9]);
                        break;
                    case '.':
                        DrawNumberImage(new Vector2(startPosition + (count * rectWidth), 0), fontNumbers[10]);
                        break;
                    // An unmatched character draws nothing, but count still advances, so it leaves
                    // an empty 96-pixel gap.
                    default:
                        break;
                }
                
                
                count++;
            }
            escapeEngine.spriteBatch.End();

        }

        private void DrawNumberImage(Vector2 position, Texture2D image)
        {
            // Each glyph is scaled into a 97×128 rectangle whatever the texture size, and tinted
            // white at 0.8 alpha.
            escapeEngine.spriteBatch.Draw(image,
                    new Rectangle((int)(position.X), (int)(position.Y), 97, 128), 
                    new Color(1, 1, 1, 0.8f));
        } 
    }
}
