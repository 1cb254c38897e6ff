/*
 * Waits for any of the four gamepads to press Start, then records that pad in the public
 * controllingPlayer field and sets the public controlerIdentified flag. Render draws a background
 * that turns and grows a little each frame. Over it sits an image that fades in and gently pulses
 * in size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace FenriTro.Menu
{
    public class IdentifyController
    {
        SpriteFont spriteFont;
        SpriteBatch spriteBatch;
        MainMenu mainMenu;
        public PlayerIndex controllingPlayer;
        //screen used to identify which controller to use for in game purposes
        public bool controlerIdentified = false;
        bool askedForStorageDevice = false;

        Texture2D startScreenBackground;
        Texture2D pressStart;
        float textAlpha = 0.9f;
        float textAlphaDelta;
        float alphaFadeIn = 0.0f;
        float sizeSlowGrow = 1.4f;

        public IdentifyController(MainMenu mainMenu)
        {
            this.mainMenu = mainMenu;
            spriteFont = mainMenu.menuFontTitle;
            spriteBatch = mainMenu.spriteBatch;

            startScreenBackground = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/furycloud");
            pressStart = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/press start");
        }

        public void Update()
        {
            identifyController();
        }
        private void identifyController() //loop through all gamepad inputs to identify the player using the controller, this is the person to own all input in game
        {
            // All four pads are checked on every call and the loop does not stop at a match, so if
            // several hold Start, the highest index wins. Only the current state is read, so the
            // sound plays again on each Update while Start is held.
            for (PlayerIndex id = PlayerIndex.One; id <= PlayerIndex.Four; id++)
            {
                if (GamePad.GetState(id).Buttons.Start == ButtonState.Pressed)
                {
                    controllingPlayer = id;
                    controlerIdentified = true;
                    mainMenu.menuSelectionActivate.Play();
                }
            }
        }
        public void Render()
        {
            spriteBatch.GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            sizeSlowGrow += 0.0001f;
            // sizeSlowGrow serves as both the rotation in radians and the scale, and both rise by
            // 0.0001 per frame from 1.4.
            spriteBatch.Draw(startScreenBackground, new Vector2(640, 360), null, Color.White, sizeSlowGrow, new Vector2(512, 512), sizeSlowGrow, SpriteEffects.None, 0);

            alphaFadeIn += 0.01f;
            Color effectColor = new Color(1f, 1f, 1f, alphaFadeIn);
            // alphaFadeIn rises 0.01 per frame with no cap, so the image is fully opaque after
            // about 100 frames. textAlpha, which sets the image's scale, starts at 0.9 and climbs
            // in 0.0005 steps to just over 0.99, then swings between about 0.95 and 0.99.
            if (textAlpha < 0.95f)
            {
                textAlphaDelta = 0.0005f;
            }
            if (textAlpha > 0.99f)
            {
                textAlphaDelta = -0.0005f;
            }
            textAlpha += textAlphaDelta;
            spriteBatch.Draw(pressStart, new Vector2(640, 360), null, effectColor, 0f, new Vector2(256, 128), textAlpha, SpriteEffects.None, 0);
            spriteBatch.End();
        }
    }
}
