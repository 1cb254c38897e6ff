/*
 * Shows the about screen. The constructor loads its textures and borrows the main menu's sprite
 * batch and fonts. Update watches for a fresh B press and hands control back to main menu
 * navigation. Render draws a slowly turning background with a full-screen overlay on each call.
 * The screen keeps no input state of its own and relies on the engine holding the previous and
 * current gamepad states one frame apart.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using FenriTro.Save;

namespace FenriTro.Menu
{
    public class AboutScreen
    {
        SpriteFont spriteFontTitle;
        SpriteFont spriteFont;
        SpriteBatch spriteBatch;
        MainMenu mainMenu;

        Texture2D tex2D_imageOfMe;
        Texture2D tex2D_about1;
        Texture2D startScreenBackground;

        string[] about;
        string[] credits;

        float textAlpha = 0.9f;
        float textAlphaDelta;
        float sizeSlowGrow = 1.4f;

        public AboutScreen(MainMenu mainMenu)
        {
            this.mainMenu = mainMenu;
            spriteBatch = mainMenu.spriteBatch;
            spriteFont = mainMenu.menuFont;
            spriteFontTitle = mainMenu.menuFontTitle;
            tex2D_imageOfMe = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/About/me on my birthday");
            tex2D_about1 = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/About/about 1");
            startScreenBackground = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/furycloud");

            about = new string[2];

            about[0] = "Me On my Birthday -->";
            about[1] = " ";

            credits = new string[1];

            credits[0] = "http://www.game-author.example";
        }

        public void Update()
        {
            checkButtonB();
        }

        private void checkButtonB()
        {
            // A press counts only on the frame B goes from released to pressed, so holding B plays
            // the sound and switches mode once, not on every frame.
            if (mainMenu.escapeEngine.lastGamepadState.Buttons.B == ButtonState.Released && mainMenu.escapeEngine.currentGamepadState.Buttons.B == ButtonState.Pressed)
            {
                mainMenu.menuSelectionActivate.Play();
                mainMenu.currentMenuMode = MainMenu.menuModeEnum.MainMenuNavigation;
            }
        }
        public void Render()
        {
            mainMenu.escapeEngine.GraphicsDevice.Clear(Color.OrangeRed);
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            Color effectColor = new Color(1f, 1f, 1f, textAlpha);
            if (textAlpha < 0.9f)
            {
                textAlphaDelta = 0.01f;
            }
            if (textAlpha > 0.99f)
            {
                textAlphaDelta = -0.01f;
            }
            textAlpha += textAlphaDelta;

            sizeSlowGrow += 0.0001f;
            // The rotation is sizeSlowGrow*5 radians, so it grows 0.0005 radians per frame while
            // the scale stays at 1.4. The origin (512,512) is pinned at (640,360), the centre of
            // the 1280x720 area the overlay fills, so the background spins about the screen
            // centre.
            spriteBatch.Draw(startScreenBackground, new Vector2(640, 360), null, Color.White, sizeSlowGrow*5, new Vector2(512, 512), 1.4f, SpriteEffects.None, 0);
            spriteBatch.Draw(tex2D_about1, new Rectangle(0, 0, 1280, 720), new Color(1f, 1f, 1f, 1.0f));

            spriteBatch.End();
        }
    }
}
