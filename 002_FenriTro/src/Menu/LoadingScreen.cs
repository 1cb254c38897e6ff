/*
 * Shows a loading screen and waits for the controlling player to sign in and press A before
 * leaving the menu. Each Update looks up the signed-in gamer for the controller chosen in
 * mainMenu.identifyControler, opening the sign-in guide while none is signed in. Once a gamer is
 * signed in, it stores the gamertag, sets a language flag on the computer screen, and on a fresh A
 * press plays a sound and, if bLoadingComplete is true, switches out of menu mode into the pause
 * menu. Render draws the computer screen's render target with a pulsing loading or loaded image on
 * top.
 */
namespace FenriTro.Menu
{
    #region usings

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.GamerServices;
    using System.Globalization;

    #endregion usings

    public class LoadingScreen
    {

        #region declarations

        
        public PlayerIndex controllingPlayer;

        private Microsoft.Xna.Framework.Graphics.SpriteFont spriteFont;
        private SpriteBatch spriteBatch;

        public Texture2D texLoadingScreen;
        public Texture2D texLoadingButton;
        public Texture2D texLoaded;

        /// <summary>
        /// Alpha of the overlay image; Render moves it by textAlphaDelta each call so it pulses
        /// between about 0.8 and 1.0.
        /// </summary>
        private float textAlpha = 0.7f;
        private float textAlphaDelta;

        private MainMenu mainMenu;
        /// <summary>
        /// Decides whether an A press leaves the menu and which overlay image Render draws.
        /// </summary>
        public bool bLoadingComplete;

        public bool controlerIdentified = false;

        #endregion declarations

        #region constructor

        public LoadingScreen(MainMenu mainMenu)
        {
            this.mainMenu = mainMenu;
            spriteFont = mainMenu.menuFontTitle;
            spriteBatch = mainMenu.spriteBatch;

            texLoadingScreen = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/Loading Screen/loading screen 1");
            texLoadingButton = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/Loading Screen/loading");
            texLoaded = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/Loading Screen/loaded");
        }

        #endregion constructor

        #region update

        public void Update()
        {
            /// 1. check for button a
            checkButtonA();
        }

        /// <summary>
        ///  listens for the A button to proceed through the menu and select the player
        /// </summary>
        private void checkButtonA()
        {
            // Gamer.SignedInGamers returns null for a controller with no signed-in gamer.
            SignedInGamer gamer = Gamer.SignedInGamers[mainMenu.identifyControler.controllingPlayer];

            // Skipping while the guide is visible keeps the sign-in prompt from being reopened on
            // every frame it stays open.
            if (!Guide.IsVisible)
            {
                    // If there is not a valid signed-in gamer associated with this controller,
                    // then the corresponding player has not joined the game.
                    if (gamer == null)
                    {
                        // If the player has not yet joined and has pressed a button,
                        // prompt them to sign in.
                        Guide.ShowSignIn(1, false);
                    }
            }


            if (gamer != null)
            {
                            // Determine a language they are playing
                            string currentCulture = System.Globalization.CultureInfo.CurrentUICulture.ToString();
                            // Any of these UI cultures sets asianLanguage to true; nothing here
                            // sets it back to false.
                            if (
                                currentCulture == "zh-CN" ||
                                currentCulture == "zh-SG" ||
                                currentCulture == "zh-HK" ||
                                currentCulture == "zh-TW" ||
                                currentCulture == "ja-JP" ||
                                currentCulture == "ko-KR" ||
                                currentCulture == "ru-RU" ||
                                currentCulture == "pl-PL")
                {
                    mainMenu.escapeEngine.computerScreen.asianLanguage = true;
                }

                // Set their player name
                mainMenu.escapeEngine.playerName = gamer.Gamertag;

                // Released last frame and pressed now, so holding A counts as a single press.
                if (
                   mainMenu.escapeEngine.lastGamepadState.Buttons.A == ButtonState.Released &&
                   mainMenu.escapeEngine.currentGamepadState.Buttons.A == ButtonState.Pressed
                  )
                {
                    mainMenu.menuSelectionActivate.Play();


                    // Before loading completes, A only plays the selection sound.
                    if (bLoadingComplete == true)
                    {
                        mainMenu.escapeEngine.bMenuMode = false;

                        mainMenu.currentMenuMode = MainMenu.menuModeEnum.Pause;
                    }
                


                }

            



            }

        }

        #endregion update

        #region draw

        public void Render()
        {

            this.spriteBatch.GraphicsDevice.Clear(Color.Black);

            this.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            Color drawColor = new Color(1, 1, 1, textAlpha);

            // From the starting 0.7 the delta becomes +0.005, so alpha climbs until it passes
            // 0.99, then steps down by 0.005 until it drops below 0.8, and repeats; the speed
            // follows the frame rate.
            if (textAlpha < 0.8f)
            {
                textAlphaDelta = 0.005f;
            }

            if (textAlpha > 0.99f)
            {
                textAlphaDelta = -0.005f;
            }
            textAlpha += textAlphaDelta;

            // The render target is stretched to a fixed 1280x720 rectangle whatever its own size.
            spriteBatch.Draw(mainMenu.escapeEngine.computerScreen.ScreenRenderTarget, new Rectangle(0, 0, 1280, 720), Color.White);


            if (bLoadingComplete == false)
            {
                spriteBatch.Draw(texLoadingButton, new Vector2(384, 232), drawColor);
            }
            else
            {
                spriteBatch.Draw(texLoaded, new Vector2(600, 400), drawColor);
            }

            this.spriteBatch.End();
        }

        #endregion draw
    }
}
