/*
 * Runs the front-end menu as a state machine. Update and Render first defer to controller
 * identification, then dispatch on currentMenuMode either to main navigation or to one of the
 * sub-screens this class owns. LoadMenu must run before the first Update or Render: it loads
 * fonts, sounds and textures, builds the three buttons and creates the sub-screens. Each
 * sub-screen is handed this object so it can reuse the sprite batch, fonts and sounds and change
 * currentMenuMode directly. Navigation moves a wrapping selection index with a 250 ms throttle,
 * and A acts on the selected button.
 */
#region Using Declarations
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FenriTro.Save;
#endregion
namespace FenriTro.Menu
{
    public class MainMenu
    {

        /// <summary>
        /// List order matters: index 0 is play, 1 about and 2 exit, matching the cases in
        /// checkButtonA.
        /// </summary>
        public List<MenuButton> menuButtons;
        /// <summary>
        /// Stays within 0..menuButtons.Count-1 through the wrap logic in increaseSelection and
        /// descreaseSelection.
        /// </summary>
        private int selectionIndex = 0;
        /// <summary>
        /// Minimum gap in milliseconds between two selection changes.
        /// </summary>
        private int selectionChangeRate = 250;
        /// <summary>
        /// Game time in milliseconds of the last accepted selection change.
        /// </summary>
        private double lastSelectionChange = 0;

        public EscapeEngine escapeEngine;

        public SpriteBatch spriteBatch;
        public SpriteFont menuFont;
        public SpriteFont menuFontSelected;
        public SpriteFont menuFontTitle;

        public SpriteFont comicFont;

        public SoundEffect menuSelectionChange;
        public SoundEffect menuSelectionActivate;
        public SoundEffect menuMusic, playMusic;
        /// <summary>
        /// Both instances are created looped in LoadMenu and kept here so their playback can be
        /// controlled later.
        /// </summary>
        public SoundEffectInstance menuMusicSoundEffectInstance;
        public SoundEffectInstance playMusicSoundEffectInstance;
        public float musicVolume = .8f;
        private Texture2D menuBackGround;
        private Texture2D menuSelectionIndicator;

        private Texture2D menuTitleArt;
        private Texture2D menuTextPlay, menuTextAbout, menuTextExit, menuTextBG;

        // Holds the current alpha for fade in fade out effect on the background
        float bgAlpha = .8f;

        // Holds the current alpha for fade in fade out effect on text
        float textAlpha = .6f;

        // Changes the amount the alpha adjusts per frame
        float bgAlphaDelta, textAlphaDelta;
        /// <summary>
        /// Update and Render dispatch on these modes. Options, Achievements and Exit have no
        /// handler in Update, and Render draws nothing for them.
        /// </summary>
        public enum menuModeEnum
        {
            MainMenuNavigation,
            LevelSelectionMode,
            Options,
            Achievements,
            About,
            Exit,
            Loading,
            Pause,
            Dead
        }
        /// <summary>
        /// Defaults to MainMenuNavigation, the first enum value. The sub-screens also assign it to
        /// move between screens.
        /// </summary>
        public menuModeEnum currentMenuMode;

        /// <summary>
        /// Until its controlerIdentified is true, Update and Render hand every frame to it and skip
        /// the menu.
        /// </summary>
        public IdentifyController identifyControler;

        public AboutScreen aboutScreen;
        public LevelSelectScreen levelSelectScreen;
        public LoadingScreen loadingScreen;
        public PauseScreen pauseScreen;
        public DeathScreen deathScreen;

        /// <summary>
        /// Stores only the engine and its sprite batch, so every other field stays null until
        /// LoadMenu runs.
        /// </summary>
        public MainMenu(EscapeEngine escapeEngine)
        {
            this.escapeEngine = escapeEngine;
            spriteBatch = escapeEngine.spriteBatch;
        }
        /// <summary>
        /// Order matters. The fonts and sounds are loaded before the sub-screens are constructed
        /// because LevelSelectScreen copies the fonts in its constructor.
        /// </summary>
        public void LoadMenu()
        {

            menuFont = escapeEngine.Content.Load<SpriteFont>("Menu/MenuFont");
            menuFontSelected = escapeEngine.Content.Load<SpriteFont>("Menu/MenuFontSelected");
            menuFontTitle = escapeEngine.Content.Load<SpriteFont>("Menu/MenuFontTitle");

            comicFont = escapeEngine.Content.Load<SpriteFont>("Fonts/comicfont2");

            menuButtons = new List<MenuButton>();
            // Positions are in the 1280×720 layout, with buttons 70 px apart vertically.
            menuButtons.Add(new MenuButton("play", new Vector2(785, 305)));
            menuButtons.Add(new MenuButton("about", new Vector2(785, 375)));
            menuButtons.Add(new MenuButton("exit", new Vector2(785, 445)));

            menuSelectionChange = escapeEngine.Content.Load<SoundEffect>("Audio/Menu Sounds/ScrollE");
            menuSelectionActivate = escapeEngine.Content.Load<SoundEffect>("Audio/Menu Sounds/WeirdMetalicSelectDelicate");

            menuMusic = escapeEngine.Content.Load<SoundEffect>(@"Audio/Sounds/menumusic1");
            menuMusicSoundEffectInstance = menuMusic.CreateInstance();
            menuMusicSoundEffectInstance.IsLooped = true;
            menuMusicSoundEffectInstance.Volume = .8f;
            menuMusicSoundEffectInstance.Play();

            playMusic = escapeEngine.Content.Load<SoundEffect>(@"Audio/Sounds/menumusic2");
            playMusicSoundEffectInstance = playMusic.CreateInstance();
            playMusicSoundEffectInstance.IsLooped = true;
            playMusicSoundEffectInstance.Volume = .8f;
            playMusicSoundEffectInstance.Play();

            menuBackGround = escapeEngine.Content.Load<Texture2D>("Menu/Main/menu hex 6");
            menuSelectionIndicator = escapeEngine.Content.Load<Texture2D>("Menu/Main/selection indicator");

            menuTitleArt = escapeEngine.Content.Load<Texture2D>("Menu/Main/Menuart 1");

            menuTextPlay = escapeEngine.Content.Load<Texture2D>("Menu/Main/play");
            menuTextAbout = escapeEngine.Content.Load<Texture2D>("Menu/Main/about");
            menuTextExit = escapeEngine.Content.Load<Texture2D>("Menu/Main/exit");
            menuTextBG = escapeEngine.Content.Load<Texture2D>("Menu/Main/buttonbg");

            // The controller identifier is created before the sub-screens, as it gates all later
            // menu updates.
            identifyControler = new IdentifyController(this);
            aboutScreen = new AboutScreen(this);
            levelSelectScreen = new LevelSelectScreen(this);
            // The level screen's save helper is set up with the engine right after that screen is
            // created.
            levelSelectScreen.saveUnlockData.Setup(escapeEngine);
            loadingScreen = new LoadingScreen(this);
            pauseScreen = new PauseScreen(this);
            deathScreen = new DeathScreen(this);
        }

        /// <summary>
        /// Acts only when more than 250 ms have passed since the last change. It wraps past the
        /// last button to the first, so with three buttons index 2 becomes 0.
        /// </summary>
        private void increaseSelection()
        {
            if (escapeEngine.gameTime.TotalGameTime.TotalMilliseconds > (lastSelectionChange + selectionChangeRate))
            {
                selectionIndex++;
                if (selectionIndex > menuButtons.Count - 1)
                {
                    selectionIndex = 0;
                }
                lastSelectionChange = escapeEngine.gameTime.TotalGameTime.TotalMilliseconds;
                menuSelectionChange.Play();
            }
        }
        /// <summary>
        /// Wraps before the first button to the last, so with three buttons index 0 becomes 2. It
        /// shares the 250 ms throttle with increaseSelection.
        /// </summary>
        private void descreaseSelection()
        {
            if (escapeEngine.gameTime.TotalGameTime.TotalMilliseconds > (lastSelectionChange + selectionChangeRate))
            {
                selectionIndex--;
                if (selectionIndex < 0)
                {
                    selectionIndex = menuButtons.Count - 1;
                }
                lastSelectionChange = escapeEngine.gameTime.TotalGameTime.TotalMilliseconds;
                menuSelectionChange.Play();
            }
        }
        /// <summary>
        /// Returns early each frame until the controller is identified, then runs only the handler
        /// for the current mode.
        /// </summary>
        public void Update()
        {
            if (identifyControler.controlerIdentified == false)
            {
                identifyControler.Update();
                return;
            }
            switch (currentMenuMode)
            {
                case menuModeEnum.MainMenuNavigation:
                    UpdateMainMenu();
                    break;
                case menuModeEnum.LevelSelectionMode:
                    levelSelectScreen.Update();
                    break;
                case menuModeEnum.Options:
                    break;
                case menuModeEnum.Achievements:
                    break;
                case menuModeEnum.About:
                    aboutScreen.Update();
                    break;
                case menuModeEnum.Exit:   
                    break;
                case menuModeEnum.Loading:
                    loadingScreen.Update();
                    break;
                case menuModeEnum.Pause:
                    pauseScreen.Update();
                    break;
                case menuModeEnum.Dead:
                    deathScreen.Update();
                    break;

                default:
                    break;

            }
        }

        /// <summary>
        /// The stick and the pad both go through the same throttled selection methods, and A is
        /// handled last in the frame.
        /// </summary>
        private void UpdateMainMenu()
        {
            // handle input from the thumbsticks
            checkThumbSticks();

            // handle input from the directionpad
            checkDPad();

            // handle input from the a button
            checkButtonA();
        }

        /// <summary>
        /// Stick up (positive Y) selects the previous button and stick down the next. Any non-zero
        /// deflection counts, so holding the stick repeats once per 250 ms.
        /// </summary>
        private void checkThumbSticks()
        {
            if (escapeEngine.currentGamepadState.ThumbSticks.Left.Y > 0.0f)
            {
                descreaseSelection();
            }
            if (escapeEngine.currentGamepadState.ThumbSticks.Left.Y < 0.0f)
            {
                increaseSelection();
            }
        }

        /// <summary>
        /// Edge-triggered on the released-to-pressed transition, and still subject to the 250 ms
        /// throttle.
        /// </summary>
        private void checkDPad()
        {
            if (escapeEngine.lastGamepadState.DPad.Up == ButtonState.Released && escapeEngine.currentGamepadState.DPad.Up == ButtonState.Pressed)
            {
                descreaseSelection();
            }
            if (escapeEngine.lastGamepadState.DPad.Down == ButtonState.Released && escapeEngine.currentGamepadState.DPad.Down == ButtonState.Pressed)
            {
                increaseSelection();
            }
        }

        /// <summary>
        /// Acts on a fresh A press. Play switches to level selection, about switches to the about
        /// screen, and exit sets Exit and then asks the engine to quit.
        /// </summary>
        private void checkButtonA()
        {
            if (escapeEngine.lastGamepadState.Buttons.A == ButtonState.Released && escapeEngine.currentGamepadState.Buttons.A == ButtonState.Pressed)
            {
                menuSelectionActivate.Play();
                switch (selectionIndex)
                {
                    case 0:
                        currentMenuMode = menuModeEnum.LevelSelectionMode;
                        break;
                    case 1:
                        currentMenuMode = menuModeEnum.About;
                        break;
                    case 2:
                        currentMenuMode = menuModeEnum.Exit;
                        escapeEngine.Quit();
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Mirrors Update: it draws the identification prompt until a controller is identified,
        /// then draws only the current mode's screen.
        /// </summary>
        public void Render()
        {
            if (identifyControler.controlerIdentified == false)
            {
                identifyControler.Render();
                return;
            }


            switch (currentMenuMode)
            {
                case menuModeEnum.MainMenuNavigation:
                    renderMenuBackground();
                    renderMenuButtons();
                    break;
                case menuModeEnum.LevelSelectionMode:
                    levelSelectScreen.Render();
                    break;
                case menuModeEnum.About:
                    aboutScreen.Render();
                    break;
                case menuModeEnum.Loading:
                    loadingScreen.Render();
                    break;
                case menuModeEnum.Pause:
                    pauseScreen.Render();
                    break;
                case menuModeEnum.Dead:
                     deathScreen.Render();
                    break;

                default:
                    break;

            }
        }
        /// <summary>
        /// Uses additive blending. bgAlpha pulses between 0.8 and 0.99 in steps of 0.0005 per
        /// frame, about 380 frames for each half-cycle. The colour channels are scaled with alpha,
        /// so at 0.8 each is 204.
        /// </summary>
        private void renderMenuBackground()
        {
            escapeEngine.GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive);

            Color HexColor = Color.White;
            HexColor.A = (byte)(255 * bgAlpha);
            HexColor.R = (byte)(255 * bgAlpha);
            HexColor.G = (byte)(255 * bgAlpha);
            HexColor.B = (byte)(255 * bgAlpha);

            if (bgAlpha <= .8f)
                bgAlphaDelta = .0005f;
            if (bgAlpha > .99f)
                bgAlphaDelta = -.0005f;

            bgAlpha += bgAlphaDelta;

            // The render target is drawn first, and the hex background and title art are added
            // over it with the same pulsing colour.
            spriteBatch.Draw(escapeEngine.computerScreen.ScreenRenderTarget, new Rectangle(0, 0, 1280, 720), Color.White);
            spriteBatch.Draw(menuBackGround, new Rectangle(0, 0, 1280, 720), HexColor);
            spriteBatch.Draw(menuTitleArt, new Rectangle(0, 0, 1280, 720), HexColor);
            spriteBatch.End();
        }

        /// <summary>
        /// textAlpha advances only inside the branch for the selected button. Exactly one index
        /// matches, so it steps once per frame, by 0.001 between 0.8 and 0.99.
        /// </summary>
        private void renderMenuButtons()
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            for (int i = 0; i < menuButtons.Count; i++)
            {
                if (selectionIndex == i)
                {
                    Color sbColor = Color.DarkOrange;
                    // Red and green follow textAlpha while blue stays at 0.
                    sbColor.A = (byte)(255 * textAlpha);
                    sbColor.R = (byte)(255 * textAlpha);
                    sbColor.G = (byte)(255 * textAlpha);
                    sbColor.B = (byte)((0) * textAlpha);

                    if (textAlpha < .8f)
                        textAlphaDelta = .001f;
                    if (textAlpha > .99f)
                        textAlphaDelta = -.001f;

                    textAlpha += textAlphaDelta;

                    // The pulsing backing is drawn before the button's own texture, so the texture
                    // sits on top at the same position.
                    spriteBatch.Draw(menuTextBG, menuButtons[i].position, sbColor);
                    renderButton(menuButtons[i], Color.White, menuFontSelected);
                }
                else
                {
                    renderButton(menuButtons[i], Color.White, menuFont);
                }
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Picks the texture by the button's displayText. Any text other than "play", "about" or
        /// "exit" draws nothing.
        /// </summary>
        private void renderButton(MenuButton button, Color textColor, SpriteFont font)
        {
            switch (button.displayText)
            {
                case "play":

                    spriteBatch.Draw(menuTextPlay, button.position, textColor);
                    break;
                case "about":

                    spriteBatch.Draw(menuTextAbout, button.position, textColor);
                    break;
                case "exit":

                    spriteBatch.Draw(menuTextExit, button.position, textColor);
                    break;
                default:
                    break;
            }
        }
    }
}
