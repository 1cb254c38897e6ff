/*
 * Runs the 3×3 level-selection grid shown while the main menu is in LevelSelectionMode. Each
 * Update first tries to pull the unlock flags from the save data, then reads the directional pad
 * to move a cursor and B or A to leave the screen or start loading. On A the menu switches to
 * Loading and a background thread loads the level, reporting completion through
 * mainMenu.loadingScreen.bLoadingComplete. Gamepad states, sounds, the sprite batch and fonts all
 * come from the owning MainMenu, and every cursor move shares one 250 ms throttle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Threading;
using FenriTro.Save;
namespace FenriTro.Menu
{
    public class LevelSelectScreen
    {
        private SpriteFont spriteFontTitle;
        private SpriteFont spriteFont;
        private SpriteBatch spriteBatch;
        private MainMenu mainMenu;
        /// <summary>
        /// Cursor position: SelectionX is the column and SelectionY the row, both starting at 0 and
        /// kept in 0..2 by the move methods.
        /// </summary>
        private int SelectionX, SelectionY;

        // texture to show what level a user has currently selected
        private Texture2D tex_LevelSelectionBox;
        private Texture2D tex_LevelLocked;
        private Texture2D tex_Background;

        /// <summary>
        /// Save helper whose Setup is called by MainMenu.LoadMenu right after this screen is built,
        /// so it is ready before the first Update.
        /// </summary>
        public SaveUnlockData saveUnlockData = new SaveUnlockData();
        /// <summary>
        /// Stays null until a read returns data, and that null is what makes UpdateUnlockList keep
        /// retrying.
        /// </summary>
        public SaveGameData saveGameData;
        /// <summary>
        /// One flag per grid cell, indexed SelectionX + SelectionY * 3, so column 1 of row 2 is
        /// index 7. It is copied in from the save on the first successful read and copied back out
        /// before saving.
        /// </summary>
        public bool[] levelsLockedArray = new bool[9];
        /// <summary>
        /// Written on the UI thread just before the loading thread starts; that thread reads it to
        /// choose what to load.
        /// </summary>
        string sThreadLevelName;
        /// <summary>
        /// Copies the sprite batch and fonts out of mainMenu, so the menu must already have loaded
        /// them. MainMenu.LoadMenu loads its fonts before it constructs this screen.
        /// </summary>
        public LevelSelectScreen(MainMenu mainMenu)
        {
            this.mainMenu = mainMenu;
            spriteBatch = mainMenu.spriteBatch;
            spriteFont = mainMenu.menuFont;
            spriteFontTitle = mainMenu.menuFontTitle;
            tex_LevelSelectionBox = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/Level Selection/level box 2");
            tex_LevelLocked = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/Level Selection/level box locked");
            tex_Background = mainMenu.escapeEngine.Content.Load<Texture2D>("Menu/Level Selection/levelselection");            
        }

        /// <summary>
        /// Game time in milliseconds of the last accepted move. Starting at 0 means no move is
        /// accepted before 250 ms of total game time.
        /// </summary>
        double lastStrategicMove=0;

        // Holds the current alpha for fade in fade out effect on text
        float textAlpha = 0.0f;

        // Changes the amount the text alpha adjusts per frame
        float textAlphaDelta;

        /// <summary>
        /// Background pulse level. It starts at 0, so the background first fades up from black
        /// before settling into its pulse.
        /// </summary>
        float bgAlpha = 0.0f;

        /// <summary>
        /// Per-frame step for bgAlpha, set to +0.005 or -0.005 in Render.
        /// </summary>
        float bgAlphaDelta;
        /// <summary>
        /// The unlock list is read before any input is handled. A is checked after B, so if both
        /// are newly pressed in one frame the mode ends up as Loading.
        /// </summary>
        public void Update()
        {
            UpdateUnlockList();
            checkDPad();
            checkButtonB();
            checkButtonA();
        }
        /// <summary>
        /// Reads the save only while saveGameData is null. If ReadGameData returns null, nothing is
        /// copied and the read runs again on the next Update. Once it succeeds, later calls do
        /// nothing.
        /// </summary>
        public void UpdateUnlockList()
        {

            if(saveGameData == null)
            {
                saveGameData = saveUnlockData.ReadGameData(mainMenu.escapeEngine.mainMenu.identifyControler.controllingPlayer);
                if (saveGameData != null)
                {
                    // Copies exactly nine entries, so the saved array must hold at least nine.
                    for (int i = 0; i < 9; i++)
                    {
                        this.levelsLockedArray[i] = saveGameData.levelsLockedArray[i];
                    }
                }
            }
  
            
        }
        /// <summary>
        /// Dereferences saveGameData, so it needs an earlier successful read in UpdateUnlockList.
        /// It copies the nine local flags into the save object, then writes it for the controlling
        /// player.
        /// </summary>
        public void SaveLevelUnlockData()
        {
            for (int i = 0; i < 9; i++)
            {
                saveGameData.levelsLockedArray[i] = this.levelsLockedArray[i];
            }
            saveUnlockData.SaveGameData(saveGameData,mainMenu.escapeEngine.mainMenu.identifyControler.controllingPlayer);
            
        }
        /// <summary>
        /// Acts only on the frame where X goes from released to pressed, so holding the button
        /// saves once.
        /// </summary>
        private void checkButtonX()
        {
            if (mainMenu.escapeEngine.lastGamepadState.Buttons.X == ButtonState.Released && mainMenu.escapeEngine.currentGamepadState.Buttons.X == ButtonState.Pressed)
            {
                mainMenu.menuSelectionActivate.Play();
                SaveLevelUnlockData();
            }
        }
        /// <summary>
        /// Sets the flag for the cell under the cursor. For example, cursor (2,1) sets index 2 +
        /// 1*3 = 5.
        /// </summary>
        private void checkButtonY()
        {
            if (mainMenu.escapeEngine.lastGamepadState.Buttons.Y == ButtonState.Released && mainMenu.escapeEngine.currentGamepadState.Buttons.Y == ButtonState.Pressed)
            {
                mainMenu.menuSelectionActivate.Play();
                levelsLockedArray[SelectionX + (SelectionY * 3)] = true;
            }
        }
        /// <summary>
        /// On a fresh B press it returns to main navigation. MainMenu.Update then stops calling
        /// this screen.
        /// </summary>
        private void checkButtonB()
        {
            if (mainMenu.escapeEngine.lastGamepadState.Buttons.B == ButtonState.Released && mainMenu.escapeEngine.currentGamepadState.Buttons.B == ButtonState.Pressed)
            {
                mainMenu.menuSelectionActivate.Play();
                mainMenu.currentMenuMode = MainMenu.menuModeEnum.MainMenuNavigation;
            }
        }
        /// <summary>
        /// The mode is set to Loading before the thread starts, so from the next frame MainMenu
        /// routes Update and Render to the loading screen while the load runs.
        /// </summary>
        private void checkButtonA()
        {
            if (mainMenu.escapeEngine.lastGamepadState.Buttons.A == ButtonState.Released && mainMenu.escapeEngine.currentGamepadState.Buttons.A == ButtonState.Pressed)
            {
                mainMenu.menuSelectionActivate.Play();
                mainMenu.currentMenuMode = MainMenu.menuModeEnum.Loading;
                sThreadLevelName = "Level1";
                Thread lvlThread = new Thread(new ThreadStart(StartLevelLoadingThread));
                lvlThread.Start();
            }
        }
        /// <summary>
        /// Runs on the worker thread. It clears the completion flag, loads the named level into the
        /// engine's currentLevel field (passed by ref so the engine's own field is assigned), then
        /// sets the flag. Names whose case has no loading call pass straight through to setting the
        /// flag.
        /// </summary>
        public void StartLevelLoadingThread()
        {
            mainMenu.loadingScreen.bLoadingComplete = false;
            // Lower-casing makes the match case-insensitive, so "Level1" hits the "level1" case.
            switch (sThreadLevelName.ToLower())
            {
                case "level1":
                    mainMenu.escapeEngine.Load_Level1(ref mainMenu.escapeEngine.currentLevel);
                    break;
                case "level2":
                    break;
                case "level3":
                    break;
                case "level4":
                    break;
                case "level5":
                    break;
                case "level6":
                    break;
                case "level7":
                    break;
                case "level8":
                    break;
                case "level9":
                    break;
                case "level10":
                    break;
                case "level11":
                    break;
                
                default:
                    break;
            }
            mainMenu.loadingScreen.bLoadingComplete = true;

        }
        /// <summary>
        /// Returns false if less than 250 ms has passed since the last accepted move. Otherwise it
        /// records the time, plays the sound and returns true. For example, with the last move at
        /// 1000 ms, a call at 1200 is refused and one at 1250 is accepted. An accepted call
        /// restarts the window even if the move then hits the grid edge.
        /// </summary>
        private bool checkStrategicMoveTimer()
        {
            if (mainMenu.escapeEngine.gameTime.TotalGameTime.TotalMilliseconds < (lastStrategicMove + 250))
                return false;
            else
            {
                lastStrategicMove = mainMenu.escapeEngine.gameTime.TotalGameTime.TotalMilliseconds;
                mainMenu.menuSelectionActivate.Play();
                return true;
            }
        }
        /// <summary>
        /// Moving left from column 0 wraps to column 2 of the row above, so (0,1) becomes (2,0). At
        /// (0,0) the cursor stays put.
        /// </summary>
        private void moveLeft()
        {
            if (!checkStrategicMoveTimer())
                return;

            SelectionX--;
            if (SelectionX < 0)
            {
                SelectionX = 0;
                if (SelectionY > 0)
                {
                    SelectionY -= 1;
                    SelectionX = 2;
                }
                   
            }
        }
        /// <summary>
        /// Moving right from column 2 wraps to column 0 of the next row, so (2,0) becomes (0,1). At
        /// (2,2) the cursor stays put.
        /// </summary>
        private void moveRight()
        {
            if (!checkStrategicMoveTimer())
                return;
            SelectionX++;
            if (SelectionX > 2)
            {
                SelectionX = 2;
                if (SelectionY < 2)
                {
                    SelectionY++;
                    SelectionX = 0;
                }
            }
        }
        /// <summary>
        /// Vertical moves clamp at row 0 and do not wrap.
        /// </summary>
        private void moveUp()
        {
            if (!checkStrategicMoveTimer())
                return;
            SelectionY--;
            if (SelectionY < 0)
            {
                SelectionY = 0;
            }

        }
        /// <summary>
        /// Clamps at row 2.
        /// </summary>
        private void moveDown()
        {
            if (!checkStrategicMoveTimer())
                return;
            SelectionY++;
            if (SelectionY > 2)
            {
                SelectionY = 2;
            }
        }
        /// <summary>
        /// Any non-zero stick deflection counts, since there is no dead zone. While held, moves
        /// repeat once per 250 ms window. Positive Y on the stick is up.
        /// </summary>
        private void checkThumbSticks()
        {
            if (mainMenu.escapeEngine.currentGamepadState.ThumbSticks.Left.X < 0.0f)
            {
                moveLeft();
            }
            if (mainMenu.escapeEngine.currentGamepadState.ThumbSticks.Left.X > 0.0f)
            {
                moveRight();
            }
            if (mainMenu.escapeEngine.currentGamepadState.ThumbSticks.Left.Y < 0.0f)
            {
                moveDown();
            }
            if (mainMenu.escapeEngine.currentGamepadState.ThumbSticks.Left.Y > 0.0f)
            {
                moveUp();
            }
        }
        /// <summary>
        /// Each direction fires only on the released-to-pressed edge, and it still passes through
        /// the throttle. A tap within 250 ms of the previous move is dropped.
        /// </summary>
        private void checkDPad()
        {
            if (mainMenu.escapeEngine.lastGamepadState.DPad.Left == ButtonState.Released && mainMenu.escapeEngine.currentGamepadState.DPad.Left == ButtonState.Pressed)
            {
                moveLeft(); 
            }
            if (mainMenu.escapeEngine.lastGamepadState.DPad.Right == ButtonState.Released && mainMenu.escapeEngine.currentGamepadState.DPad.Right == ButtonState.Pressed)
            {
                moveRight(); 
            }
            if (mainMenu.escapeEngine.lastGamepadState.DPad.Up == ButtonState.Released && mainMenu.escapeEngine.currentGamepadState.DPad.Up == ButtonState.Pressed)
            { 
                moveUp();
            }
            if (mainMenu.escapeEngine.lastGamepadState.DPad.Down == ButtonState.Released && mainMenu.escapeEngine.currentGamepadState.DPad.Down== ButtonState.Pressed)
            {
                moveDown();
            }
        }
        /// <summary>
        /// Each call advances both pulses one frame. textAlpha steps by 0.01, rising until it
        /// passes 0.99 and then falling until it drops below 0.5. bgAlpha does the same by 0.005
        /// between 0.6 and 0.9.
        /// </summary>
        public void Render()
        {
            spriteBatch.GraphicsDevice.Clear(Color.Black);

            Color sbColor = Color.DarkOrange;
            // Each colour channel is scaled by the same factor as alpha, giving premultiplied
            // colour for AlphaBlend. At 0.5 this gives A 127, R 127, G 70, B 0.
            sbColor.A = (byte)(255 * textAlpha);
            sbColor.R = (byte)(255 * textAlpha);
            sbColor.G = (byte)((140) * textAlpha);
            sbColor.B = (byte)((0) * textAlpha);

            if (textAlpha < 0.5f)
                textAlphaDelta = .01f;
            if (textAlpha > 0.99f)
                textAlphaDelta = -.01f;

            textAlpha += textAlphaDelta;

            Color bgColor = Color.White;
            // At bgAlpha 0.6 every channel becomes 153, so the texture is drawn dimmed and partly
            // transparent.
            bgColor.A = (byte)(255 * bgAlpha);
            bgColor.R = (byte)(255 * bgAlpha);
            bgColor.G = (byte)(255 * bgAlpha);
            bgColor.B = (byte)(255 * bgAlpha);

            if (bgAlpha < 0.6f)
                bgAlphaDelta = .005f;
            if (bgAlpha > 0.9f)
                bgAlphaDelta = -.005f;

            bgAlpha += bgAlphaDelta;


            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            // The computer-screen render target is drawn first, so the pulsing background is
            // blended over it.
            spriteBatch.Draw(mainMenu.escapeEngine.computerScreen.ScreenRenderTarget, new Rectangle(0, 0, 1280, 720), Color.White);
            spriteBatch.Draw(tex_Background, new Rectangle(0, 0, 1280, 720), bgColor);//draw menu background
            
            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            spriteBatch.End();
        }
    }
}
