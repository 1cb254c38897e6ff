/*
 * Drives the main menu one frame at a time on the shared game thread. Each Frame hands the engine
 * a pad state through the fixture, which shifts the old one into the previous slot, and then calls
 * MainMenu.Update. Most tests jump straight to a screen by setting currentMenuMode and marking the
 * controller as identified. They send an empty frame before a button, so the previous state holds
 * no button when it is pressed. One test plugs in an SDL virtual controller and runs the platform
 * loop, so input takes the engine's real path. Tests put back the engine flags they change,
 * because every test uses the same engine.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using FenriTro.Menu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace FenriTro.Tests
{
    [Collection("game")]
    public class MenuTests
    {
        readonly GameFixture game;

        public MenuTests(GameFixture game)
        {
            this.game = game;
        }

        MainMenu Menu
        {
            get { return game.Engine.mainMenu; }
        }

        /// <summary>
        /// Each call also moves game time 33 ms ahead, through Pad.
        /// </summary>
        void Frame(Buttons buttons = 0, float leftY = 0)
        {
            game.Pad(GameFixture.State(buttons, 0, leftY));
            Menu.Update();
        }

        /// <summary>
        /// Eight empty frames, about 267 ms of game time with nothing held, so that the next move
        /// counts. A second DPadDown three frames after the first does not move the highlight.
        /// </summary>
        void Wait()
        {
            for (int i = 0; i < 8; i++)
                Frame();
        }

        /// <summary>
        /// Taken from the same SDL library the game's platform uses, so the virtual pad appears to
        /// the engine like a real one.
        /// </summary>
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
        [DllImport("libSDL2-2.0.so.0")] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [Fact]
        public void PressStartMakesThatPadTheControllingPad()
        {
            game.Do(() =>
            {
                Menu.identifyControler.controlerIdentified = false;
                // Type 1 is SDL's game-controller type, with 6 axes and 15 buttons; button 6 in
                // SDL's button order is Start.
                IntPtr pad = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
                // One run of the platform loop lets the engine see the new device. With no button
                // pressed yet, the pad must stay unidentified.
                game.RunLoopOnce();
                Menu.Update();
                Assert.False(Menu.identifyControler.controlerIdentified);
                SDL_JoystickSetVirtualButton(pad, 6, 1);
                game.RunLoopOnce();
                Menu.Update();
                // Start is released again before the check: identification is expected after a
                // full press and release, with the new pad as PlayerIndex.One.
                SDL_JoystickSetVirtualButton(pad, 6, 0);
                game.RunLoopOnce();
                Assert.True(Menu.identifyControler.controlerIdentified);
                Assert.Equal(PlayerIndex.One, Menu.identifyControler.controllingPlayer);
            });
        }

        [Fact]
        public void MainMenuHighlightMovesAndWrapsAndAOpensTheChosenScreen()
        {
            game.Do(() =>
            {
                FieldInfo selection = typeof(MainMenu).GetField("selectionIndex", BindingFlags.NonPublic | BindingFlags.Instance);
                Menu.identifyControler.controlerIdentified = true;
                Menu.currentMenuMode = MainMenu.menuModeEnum.MainMenuNavigation;
                // The main menu has three entries, 0 to 2. Traced: Down moves 0 to 1; a quick
                // second Down is ignored; after Wait, Up gives 0; another Up wraps to 2. The left
                // stick at -1 then moves down from 2 and wraps to 0.
                selection.SetValue(Menu, 0);
                Wait();
                Frame(Buttons.DPadDown);
                Assert.Equal(1, selection.GetValue(Menu));
                Frame(Buttons.DPadDown);
                Frame();
                Frame(Buttons.DPadDown);
                Assert.Equal(1, selection.GetValue(Menu));
                Wait();
                Frame(Buttons.DPadUp);
                Frame();
                Wait();
                Frame(Buttons.DPadUp);
                Assert.Equal(2, selection.GetValue(Menu));
                Wait();
                Frame(0, -1f);
                Assert.Equal(0, selection.GetValue(Menu));

                // A on entry 0 opens the level select, 1 opens About, and 2 chooses Exit.
                Frame(Buttons.A);
                Assert.Equal(MainMenu.menuModeEnum.LevelSelectionMode, Menu.currentMenuMode);
                Menu.currentMenuMode = MainMenu.menuModeEnum.MainMenuNavigation;
                selection.SetValue(Menu, 1);
                Frame();
                Frame(Buttons.A);
                Assert.Equal(MainMenu.menuModeEnum.About, Menu.currentMenuMode);

                Menu.currentMenuMode = MainMenu.menuModeEnum.MainMenuNavigation;
                selection.SetValue(Menu, 2);
                Frame();
                Frame(Buttons.A);
                Assert.Equal(MainMenu.menuModeEnum.Exit, Menu.currentMenuMode);
                // Exit is expected to set MonoGame's private flag that ends the game. Clearing it,
                // and the draw suppression set with it, keeps the shared engine running for the
                // other tests.
                FieldInfo exiting = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.True((bool)exiting.GetValue(game.Engine));
                exiting.SetValue(game.Engine, false);
                typeof(Game).GetField("_suppressDraw", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game.Engine, false);
            });
        }

        [Fact]
        public void AboutScreenGoesBackOnB()
        {
            game.Do(() =>
            {
                Menu.identifyControler.controlerIdentified = true;
                Menu.currentMenuMode = MainMenu.menuModeEnum.About;
                Frame();
                Frame(Buttons.B);
                Assert.Equal(MainMenu.menuModeEnum.MainMenuNavigation, Menu.currentMenuMode);
            });
        }

        [Fact]
        public void LevelSelectGoesBackOnBAndLoadsLevelOneBehindTheLoadingScreenOnA()
        {
            game.Do(() =>
            {
                Menu.identifyControler.controlerIdentified = true;
                Menu.currentMenuMode = MainMenu.menuModeEnum.LevelSelectionMode;
                Frame();
                Frame(Buttons.B);
                Assert.Equal(MainMenu.menuModeEnum.MainMenuNavigation, Menu.currentMenuMode);
                // Level 1's entry in the array is expected to be true here.
                Assert.True(Menu.levelSelectScreen.levelsLockedArray[0]);

                Menu.currentMenuMode = MainMenu.menuModeEnum.LevelSelectionMode;
                Frame();
                Frame(Buttons.A);
                Assert.Equal(MainMenu.menuModeEnum.Loading, Menu.currentMenuMode);
                // The level loads on another thread that needs the work queued by RunLoopOnce. The
                // 60-second limit stops the loop from spinning forever if loading never finishes.
                DateTime deadline = DateTime.Now.AddSeconds(60);
                do
                    game.RunLoopOnce();
                while (!Menu.loadingScreen.bLoadingComplete && DateTime.Now < deadline);
                Assert.True(Menu.loadingScreen.bLoadingComplete);
                Assert.NotNull(game.Engine.currentLevel);
                // A loaded Level 1 is expected to hold exactly one coin and one platform.
                Assert.Single(game.Engine.escapeCoins);
                Assert.Single(game.Engine.escapePlatforms);
            });
        }

        [Fact]
        public void LoadingScreenSignsThePlayerInAndAStartsPlayOnlyOnceLoaded()
        {
            game.Do(() =>
            {
                Menu.identifyControler.controlerIdentified = true;
                Menu.identifyControler.controllingPlayer = PlayerIndex.One;
                Menu.currentMenuMode = MainMenu.menuModeEnum.Loading;
                game.Engine.bMenuMode = true;
                // The current loading flag is saved, so the end of the test can put it back for
                // later tests.
                bool loaded = Menu.loadingScreen.bLoadingComplete;
                Menu.loadingScreen.bLoadingComplete = false;
                Frame();
                Frame();
                // Two frames on the loading screen are expected to sign in the player, taking the
                // name from the local profile.
                Assert.NotNull(Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[PlayerIndex.One]);
                Assert.Equal(Environment.UserName, game.Engine.playerName);
                // A does nothing while the level is still loading. Once it has loaded, A leaves
                // menu mode and sets the menu to Pause for the next time it opens.
                Frame(Buttons.A);
                Assert.True(game.Engine.bMenuMode);
                Menu.loadingScreen.bLoadingComplete = true;
                Frame();
                Frame(Buttons.A);
                Assert.False(game.Engine.bMenuMode);
                Assert.Equal(MainMenu.menuModeEnum.Pause, Menu.currentMenuMode);
                Menu.loadingScreen.bLoadingComplete = loaded;
                game.Engine.bMenuMode = true;
            });
        }

        [Fact]
        public void PauseScreenShouldersSetTheVolumeWithinItsBoundsAndABAndBackDoWhatTheySay()
        {
            game.Do(() =>
            {
                // A level must exist because Back on this screen restarts it.
                game.LoadLevel();
                Menu.identifyControler.controlerIdentified = true;
                Menu.currentMenuMode = MainMenu.menuModeEnum.Pause;
                game.Engine.bMenuMode = true;
                Menu.musicVolume = 0.8f;
                Frame();
                // At 0.8 the volume is already at its top, so RightShoulder leaves it there. With
                // steps of 0.1, eight LeftShoulder presses bring it to 0 and the last two stay
                // there. The next RightShoulder gives 0.1.
                Frame(Buttons.RightShoulder);
                Assert.Equal(0.8f, Menu.musicVolume);
                for (int i = 0; i < 10; i++)
                {
                    Frame(Buttons.LeftShoulder);
                    Frame();
                }
                Assert.Equal(0f, Menu.musicVolume);
                Frame(Buttons.RightShoulder);
                Assert.Equal(0.1f, Menu.musicVolume, 3);

                // B resumes play and leaves menu mode; A goes back to the main menu and stays in
                // menu mode.
                Frame(Buttons.B);
                Assert.False(game.Engine.bMenuMode);
                game.Engine.bMenuMode = true;
                Frame();
                Frame(Buttons.A);
                Assert.True(game.Engine.bMenuMode);
                Assert.Equal(MainMenu.menuModeEnum.MainMenuNavigation, Menu.currentMenuMode);

                Menu.currentMenuMode = MainMenu.menuModeEnum.Pause;
                game.Engine.playCountDown = 1000;
                game.Engine.character.CharacterController.Body.Position = new Vector3(0, 500, 0);
                Frame();
                // Back restarts the level: the countdown goes from 1000 back to 15000, and the
                // player moves from (0, 500, 0) to the start at (-420, 35, 345).
                Frame(Buttons.Back);
                Assert.False(game.Engine.bMenuMode);
                Assert.Equal(15000.0, game.Engine.playCountDown);
                Assert.Equal(new Vector3(-420, 35, 345), game.Engine.character.CharacterController.Body.Position);
                game.Engine.bMenuMode = true;
            });
        }
    }
}
