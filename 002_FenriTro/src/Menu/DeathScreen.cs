/*
 * Shows the death screen with pulsing prompts and sets the engine's bMenuMode flag from the A and
 * B buttons: false on A and true on B. Both buttons use the same edge test against the engine's
 * previous and current gamepad state, so each press acts once. Both checks run on every Update,
 * and B is checked second, so pressing both on one frame leaves bMenuMode true. Render reuses the
 * main menu's sprite batch and title font.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace FenriTro.Menu
{
    public class DeathScreen
    {
        SpriteFont spriteFont;
        SpriteBatch spriteBatch;
        MainMenu mainMenu;
        public PlayerIndex controllingPlayer;
        public bool controlerIdentified = false;
        public Texture2D texPauseScreen;
        public bool bLoadingComplete;

        float textAlpha = 0.0f;
        float textAlphaDelta = 0.0f;
        float bgAlpha = 0.5f;
        float bgAlphaDelta = 0.0f;

        public DeathScreen(MainMenu mainMenu)
        {
            this.mainMenu = mainMenu;
            spriteFont = mainMenu.menuFontTitle;
            spriteBatch = mainMenu.spriteBatch;
            texPauseScreen = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/Death Screen/death screen 1");
        }

        public void Update()
        {
            checkButtonA();
            checkButtonB();
        }

        private void checkButtonA()
        {
            if (mainMenu.escapeEngine.lastGamepadState.Buttons.A == ButtonState.Released && mainMenu.escapeEngine.currentGamepadState.Buttons.A == ButtonState.Pressed)
            {
                mainMenu.menuSelectionActivate.Play();
                mainMenu.escapeEngine.bMenuMode = false;
            }
        }
        private void checkButtonB() //returns to the main menu
        {
            if (mainMenu.escapeEngine.lastGamepadState.Buttons.B == ButtonState.Released && mainMenu.escapeEngine.currentGamepadState.Buttons.B == ButtonState.Pressed)
            {
                mainMenu.menuSelectionActivate.Play();
                mainMenu.escapeEngine.bMenuMode = true;
            }
        }
        public void Render()
        {
            mainMenu.escapeEngine.GraphicsDevice.Clear(Color.Black);
            // Additive blending adds each sprite's colour onto what is already drawn, so the
            // fading text brightens over the image instead of covering it.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive);

            Color bgColor = Color.DarkOrange;
            bgColor.A = (byte)(255 * bgAlpha);
            bgColor.R = (byte)(255 * bgAlpha);
            bgColor.G = (byte)(255 * bgAlpha);
            bgColor.B = (byte)(0 * bgAlpha);
            if (bgAlpha < 0.7f)
            {
                bgAlphaDelta = 0.005f;
            }
            if (bgAlpha > 0.99f)
            {
                bgAlphaDelta = -0.005f;
            }
            bgAlpha += bgAlphaDelta;

            Color effectColor = Color.DarkOrange;
            // Every channel, alpha included, is scaled by textAlpha, so at 0.7 the text colour
            // comes out near (178, 89, 0, 178).
            effectColor.A = (byte)(255 * textAlpha);
            effectColor.R = (byte)(255 * textAlpha);
            effectColor.G = (byte)(128 * textAlpha);
            effectColor.B = (byte)(0 * textAlpha);
            // textAlpha starts at 0 with a delta of 0.005, so it takes about 199 frames to pass
            // 0.99. From then it falls to just under 0.7 and rises again, pulsing between roughly
            // 0.7 and 1.0 without going back to 0.
            if (textAlpha < 0.7f)
            {
                textAlphaDelta = 0.005f;
            }
            if (textAlpha > 0.99f)
            {
                textAlphaDelta = -0.005f;
            }
            textAlpha += textAlphaDelta;

            spriteBatch.Draw(texPauseScreen, new Rectangle(0, 0, 1280, 720), Color.White);
            spriteBatch.DrawString(spriteFont, "You're Dead!", new Vector2(350, 200), effectColor);
            spriteBatch.DrawString(spriteFont, "Press A to Respawn", new Vector2(100, 550), effectColor);
            spriteBatch.DrawString(spriteFont, "Press B to Exit Game", new Vector2(100, 600), effectColor);
            spriteBatch.End();
        }
    }
}
