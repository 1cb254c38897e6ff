/*
 * Shows the pause overlay and handles gamepad input while it is up, working through the owning
 * MainMenu and its escapeEngine. The constructor borrows the menu's sprite batch and font and
 * loads all six textures through the engine's content manager, so the menu and engine must already
 * be set up. Update compares the engine's last and current gamepad states, so each action fires
 * once per press rather than on every frame a button is held. Render draws the engine's
 * computer-screen render target as a backdrop, then the paused title, a half-size help image and
 * three button prompts.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FenriTro.Menu
{
    public class PauseScreen
    {
        SpriteFont spriteFont;
        SpriteBatch spriteBatch;
        MainMenu mainMenu;
        public PlayerIndex controllingPlayer;
        public Texture2D texPauseScreen;
        public Texture2D texPauseA;
        public Texture2D texPauseB;
        public Texture2D texPauseBACK;
        public Texture2D texPaused;
        public Texture2D texControlhelp;

        public bool bLoadingComplete;
        public bool controlerIdentified = false;
        /// <summary>
        /// Starts at 0.5, below the 0.7 floor, so the first Render sets a rising delta; textAlpha
        /// starts at 0 and rises the same way.
        /// </summary>
        private float bgAlpha = 0.5f;
        private float textAlpha;
        private float textAlphaDelta;
        private float bgAlphaDelta;

        public PauseScreen(MainMenu mainMenu)
        {
            this.mainMenu = mainMenu;
            this.spriteFont = mainMenu.menuFontTitle;
            this.spriteBatch = mainMenu.spriteBatch;
            this.texPauseScreen = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/Pause Screen/pause hex 1");
            this.texPauseA = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/Pause Screen/pauseA");
            this.texPauseB = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/Pause Screen/pauseB");
            this.texPauseBACK = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/Pause Screen/pauseBACK");
            this.texPaused = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/Pause Screen/paused");
            this.texControlhelp = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/helpscreen1");
        }

        /// <summary>
        /// All four checks run on every call, in this order, and their returns skip none of the
        /// others; if A and B are both newly pressed on one frame, A sets bMenuMode true and B then
        /// sets it false, so B wins.
        /// </summary>
        public void Update()
        {

            this.CheckBumpers();
            checkButtonA();
            checkButtonB();
            checkButtonBack();
        }
        /// <summary>
        /// Volume moves in 0.1 steps, one step per new press, and is clamped to 0 at the bottom and
        /// 0.8 at the top; for example, 0.75 plus 0.1 gives 0.85, which is cut back to 0.8.
        /// </summary>
        private void CheckBumpers()
        {
            if (mainMenu.escapeEngine.lastGamepadState.Buttons.LeftShoulder == ButtonState.Released &&
                mainMenu.escapeEngine.currentGamepadState.Buttons.LeftShoulder == ButtonState.Pressed)
            {
                mainMenu.musicVolume -= 0.1f;

                if (mainMenu.musicVolume < 0.0f)
                    mainMenu.musicVolume = 0.0f;
            }

            if (mainMenu.escapeEngine.lastGamepadState.Buttons.RightShoulder == ButtonState.Released &&
                mainMenu.escapeEngine.currentGamepadState.Buttons.RightShoulder == ButtonState.Pressed)
            {
                mainMenu.musicVolume += 0.1f;

                if (mainMenu.musicVolume > 0.8f)
                    mainMenu.musicVolume = 0.8f;
            }
        }
        private void checkButtonA()
        {
            if (mainMenu.escapeEngine.lastGamepadState.Buttons.A == ButtonState.Released &&
                mainMenu.escapeEngine.currentGamepadState.Buttons.A == ButtonState.Pressed)
            {
                mainMenu.menuSelectionActivate.Play();

                mainMenu.currentMenuMode = MainMenu.menuModeEnum.MainMenuNavigation;
                mainMenu.escapeEngine.bMenuMode = true;

                return;
            }
        }

        private void checkButtonB()
        {
            if (mainMenu.escapeEngine.lastGamepadState.Buttons.B == ButtonState.Released &&
                mainMenu.escapeEngine.currentGamepadState.Buttons.B == ButtonState.Pressed)
            {
                mainMenu.menuSelectionActivate.Play();
                mainMenu.escapeEngine.bMenuMode = false;

                return;
            }
        }
        private void checkButtonBack()
        {
            if (mainMenu.escapeEngine.lastGamepadState.Buttons.Back == ButtonState.Released &&
                mainMenu.escapeEngine.currentGamepadState.Buttons.Back == ButtonState.Pressed)
            {
                mainMenu.menuSelectionActivate.Play();
                // Unlike B, which only clears bMenuMode, Back also calls the engine's
                // Reset_Level1.
                mainMenu.escapeEngine.bMenuMode = false;
                mainMenu.escapeEngine.Reset_Level1();

                return;
            }
        }

        public void Render()
        {
            // The clear comes before the batch begins because additive blending adds each sprite
            // onto what is already there, so without a black base the backdrop would build on the
            // previous frame.
            this.spriteBatch.GraphicsDevice.Clear(Color.Black);
            this.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive);

            Color bg_color = Color.DarkOrange;
            bg_color.A = (byte)(255.0f * bgAlpha);
            bg_color.R = (byte)(255.0f * bgAlpha);
            bg_color.G = (byte)(255.0f * bgAlpha);
            bg_color.B = (byte)(0.0f * bgAlpha);

            // The delta turns positive below 0.7 and negative above 0.99 and is left unchanged in
            // between, so the value climbs to just over 0.99, then falls to just under 0.7, moving
            // 0.005 per Render call; from 0.5 the first climb takes about 100 calls.
            if (bgAlpha < 0.7f)
                bgAlphaDelta = 0.005f;
            if (bgAlpha > 0.99f)
                bgAlphaDelta = -0.005f;

            bgAlpha += bgAlphaDelta;

            Color text_color = Color.DarkOrange;
            text_color.A = (byte)(255.0f * textAlpha);
            text_color.R = (byte)(255.0f * textAlpha);
            text_color.G = (byte)(140.0f * textAlpha);
            text_color.B = (byte)(0.0f * textAlpha);

            // Same bounce as bgAlpha, but starting from 0, so the first climb to above 0.99 takes
            // about 200 calls.
            if (textAlpha < 0.7f)
                textAlphaDelta = 0.005f;
            if (textAlpha > 0.99f)
                textAlphaDelta = -0.005f;

            textAlpha += textAlphaDelta;

            spriteBatch.Draw(mainMenu.escapeEngine.computerScreen.ScreenRenderTarget, new Rectangle(0, 0, 1280, 720), Color.White);
            spriteBatch.Draw(this.texPaused, new Vector2(75, 75), Color.White);
            // The 1280x720 source region is drawn at scale 0.5, so the help image covers 640x360
            // pixels starting at (550, 50).
            this.spriteBatch.Draw(texControlhelp, new Vector2(550, 50), new Rectangle(0, 0, 1280, 720), Color.White, 0.0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0.0f);
            // The prompts step 50 right and 70 down each, from (500, 400) to (600, 540).
            this.spriteBatch.Draw(this.texPauseB, new Vector2(500, 400), Color.White);
            this.spriteBatch.Draw(this.texPauseA, new Vector2(550, 470), Color.White); 
            this.spriteBatch.Draw(this.texPauseBACK, new Vector2(600, 540), Color.White);

            this.spriteBatch.End();
        }
    }
}
