/*
 * Plays the real game through the shared GameFixture of the "game" collection. Each test runs its
 * body inside game.Do, reloads the level with Start, then feeds one gamepad state per frame
 * through Play and checks the engine's fields. The engine is shared across tests, so meshes added
 * by one test stay in the space for later ones. Test positions are therefore kept apart, and the
 * floor is added only once.
 */
using System;
using BEPUphysics.Collidables;
using BEPUphysics.Collidables.Events;
using BEPUphysics.Entities;
using BEPUphysics.MathExtensions;
using FenriTro.Menu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace FenriTro.Tests
{
    [Collection("game")]
    public class PlayTests
    {
        readonly GameFixture game;
        /// <summary>
        /// Static because the test framework creates a new PlayTests for every test; the null check
        /// in Start adds this floor to the space only the first time.
        /// </summary>
        static StaticMesh floor;

        public PlayTests(GameFixture game)
        {
            this.game = game;
        }

        EscapeEngine Engine
        {
            get { return game.Engine; }
        }

        Entity Body
        {
            get { return Engine.character.CharacterController.Body; }
        }

        /// <summary>
        /// A horizontal rectangle at height y over x0..x1 and z0..z1, split into two triangles that
        /// share the diagonal from corner 0 to corner 2.
        /// </summary>
        static StaticMesh Quad(float x0, float x1, float y, float z0, float z1)
        {
            return new StaticMesh(new[] { new Vector3(x0, y, z0), new Vector3(x1, y, z0), new Vector3(x1, y, z1), new Vector3(x0, y, z1) },
                new[] { 0, 1, 2, 0, 2, 3 }, new AffineTransform(Vector3.Zero));
        }

        /// <summary>
        /// Level 1 from the start, with a floor at y = 20 under the spawn point, since the level's
        /// art is a blank placeholder; the player lands on it.
        /// </summary>
        void Start()
        {
            game.LoadLevel();
            if (floor == null)
            {
                floor = Quad(-500, -340, 20, 250, 450);
                Engine.space.Add(floor);
            }
            // 45 idle frames let the player fall onto the floor and settle, so every test begins
            // with the character supported.
            for (int i = 0; i < 45; i++)
                game.Play(GameFixture.State());
            Assert.True(Engine.character.CharacterController.SupportFinder.HasSupport);
        }

        /// <summary>
        /// Sends the same state on each of the given frames, so a button passed here is held for
        /// all of them. To press a button again, a frame without it must come between the two
        /// presses.
        /// </summary>
        void Play(int frames, Buttons buttons = 0, float leftY = 0, float leftTrigger = 0)
        {
            for (int i = 0; i < frames; i++)
                game.Play(GameFixture.State(buttons, 0, leftY, leftTrigger));
        }

        [Fact]
        public void StickWalksAJumpsAndTheTriggerSprintsWithinItsBudget()
        {
            game.Do(() =>
            {
                Start();
                Vector3 before = Body.Position;
                // Ten frames of stick input must carry the body over 4 units toward -Z while its
                // height stays within one decimal place.
                Play(10, 0, 1f);
                Assert.True(before.Z - Body.Position.Z > 4f);
                Assert.Equal(before.Y, Body.Position.Y, 1);

                // The idle frame before A makes it a fresh press; three frames later the body must
                // be over 1 unit higher, and 30 idle frames let it land again.
                Play(1);
                Play(1, Buttons.A);
                Play(3);
                Assert.True(Body.Position.Y > before.Y + 1f);
                Play(30);

                // With the trigger held the horizontal speed is 25.5. After 64 held frames it has
                // fallen back to 17.5, and it stays 17.5 on release, so sprinting ends when its
                // budget runs out.
                Play(2, 0, 1f, 1f);
                Assert.Equal(25.5f, Engine.character.CharacterController.HorizontalMotionConstraint.Speed);
                Play(62, 0, 1f, 1f);
                Assert.Equal(17.5f, Engine.character.CharacterController.HorizontalMotionConstraint.Speed);
                Play(1);
                Assert.Equal(17.5f, Engine.character.CharacterController.HorizontalMotionConstraint.Speed);
            });
        }

        [Fact]
        public void XSetsACheckpointOnlyWithSupportYTogglesTheFlashlightAndBothShouldersRespawn()
        {
            game.Do(() =>
            {
                Start();
                Play(1, Buttons.X);
                // A press of X while supported stores the body position raised by 3 as
                // respawnPosition.
                Vector3 checkpoint = Body.Position + new Vector3(0, 3, 0);
                Assert.Equal(checkpoint, Engine.respawnPosition);

                // Lifted 10 units and moved away, the body has no support, so this second X must
                // leave the stored checkpoint unchanged.
                Body.Position += new Vector3(0, 10, -20);
                Play(1);
                Play(1, Buttons.X);
                Assert.Equal(checkpoint, Engine.respawnPosition);

                // Y flips the flashlight between lit and unlit, and a second press after an idle
                // frame flips it back; only whether the intensity is above zero is compared.
                float light = Engine.flashLight.getIntensity();
                Play(1, Buttons.Y);
                Assert.NotEqual(light > 0, Engine.flashLight.getIntensity() > 0);
                Play(1);
                Play(1, Buttons.Y);
                Assert.Equal(light > 0, Engine.flashLight.getIntensity() > 0);

                // Holding both shoulders for two frames moves the body back to the checkpoint's X
                // and Z; its height is not checked.
                Body.Position = new Vector3(-400, 40, 400);
                Play(2, Buttons.LeftShoulder | Buttons.RightShoulder);
                Assert.Equal(checkpoint.X, Body.Position.X);
                Assert.Equal(checkpoint.Z, Body.Position.Z);
                Play(1);
            });
        }

        [Fact]
        public void StartBoxRunsTheClockAndEndBoxStopsItAndSavesTheHighScore()
        {
            game.Do(() =>
            {
                Start();
                // The countdown holds still at the spawn point and starts falling once the body is
                // moved to (-390, 15, 300).
                double countdown = Engine.playCountDown;
                Play(2);
                Assert.Equal(countdown, Engine.playCountDown);

                Body.Position = new Vector3(-390, 15, 300);
                Play(2);
                Assert.True(Engine.playCountDown < countdown);

                // The countdown is raised high before the body enters the end region at (-450, 50,
                // 300). After that frame it stays frozen. The first high-score entry then holds
                // the player's name and the frozen value truncated to an integer and divided by
                // 1000; for example, 998966.7 becomes 998.966.
                Engine.playCountDown = 999000;
                Body.Position = new Vector3(-450, 50, 300);
                Play(1);
                double stopped = Engine.playCountDown;
                Play(3);
                Assert.Equal(stopped, Engine.playCountDown);
                Assert.Equal(Engine.playerName, Engine.escapeHighscore.data.PlayerName[0]);
                Assert.Equal((int)stopped / 1000f, Engine.escapeHighscore.data.Score[0]);
            });
        }

        [Fact]
        public void ACoinAddsItsValueOnce()
        {
            game.Do(() =>
            {
                Start();
                EscapeEngine.EscapeTimeCoin coin = Engine.escapeCoins[0];
                double countdown = Engine.playCountDown;
                // Placed 2.5 below the coin, the body touches it in one frame. The coin is marked
                // collected and its value is added once; a second placement adds nothing more.
                Body.Position = coin.position - new Vector3(0, 2.5f, 0);
                Play(1);
                Assert.True(coin.collected);
                Assert.Equal(countdown + coin.value, Engine.playCountDown);
                Body.Position = coin.position - new Vector3(0, 2.5f, 0);
                Play(1);
                Assert.Equal(countdown + coin.value, Engine.playCountDown);
            });
        }

        [Fact]
        public void LavaSendsThePlayerBackToTheCheckpoint()
        {
            game.Do(() =>
            {
                Start();
                // It stays in the space, away from where the other tests play.
                StaticMesh lava = Quad(-700, -600, 20, 300, 400);
                // The lava mesh is wired to the engine's own lava handler, and the body is placed
                // 3 above it. Two frames later it must be at the respawn position's X and Z.
                lava.Events.InitialCollisionDetected += new InitialCollisionDetectedEventHandler<StaticMesh>(Engine.LavaCollisionDetected);
                Engine.space.Add(lava);
                Body.Position = new Vector3(-650, 23f, 350);
                Play(2);
                Assert.Equal(Engine.respawnPosition.X, Body.Position.X);
                Assert.Equal(Engine.respawnPosition.Z, Body.Position.Z);
            });
        }

        [Fact]
        public void AMovingPlatformCarriesTheCharacterStandingOnIt()
        {
            game.Do(() =>
            {
                Start();
                Entity platform = Engine.escapePlatforms[0].mover.Entity;
                // The body is placed 3.02 above the platform's centre and given one frame to land.
                // After 90 frames the platform has moved over 1 unit along Z. The body must have
                // moved the same distance, to whole units, and kept its height above the platform
                // to one decimal place.
                Body.Position = platform.Position + new Vector3(0, 3.02f, 0);
                Play(1);
                Vector3 platformStart = platform.Position, bodyStart = Body.Position;
                Play(90);
                float moved = platform.Position.Z - platformStart.Z;
                Assert.True(Math.Abs(moved) > 1f);
                Assert.Equal(moved, Body.Position.Z - bodyStart.Z, 0);
                Assert.Equal(bodyStart.Y - platformStart.Y, Body.Position.Y - platform.Position.Y, 1);
                Assert.True(Engine.character.CharacterController.SupportFinder.HasSupport);
            });
        }

        [Fact]
        public void StartOrALostPadOpensThePauseScreen()
        {
            game.Do(() =>
            {
                Start();
                // With the mode preset to Pause, a Start press must switch to menu mode and leave
                // the mode at Pause.
                Engine.mainMenu.currentMenuMode = MainMenu.menuModeEnum.Pause;
                Play(1, Buttons.Start);
                Assert.True(Engine.bMenuMode);
                Assert.Equal(MainMenu.menuModeEnum.Pause, Engine.mainMenu.currentMenuMode);

                Engine.bMenuMode = false;
                Engine.mainMenu.currentMenuMode = MainMenu.menuModeEnum.MainMenuNavigation;
                // A default GamePadState reports a disconnected pad, which must open the menu and
                // switch the mode from MainMenuNavigation to Pause.
                game.Play(new GamePadState());
                Assert.True(Engine.bMenuMode);
                Assert.Equal(MainMenu.menuModeEnum.Pause, Engine.mainMenu.currentMenuMode);
            });
        }
    }
}
