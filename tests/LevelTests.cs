/*
 * Tests that run level code on the shared game thread through GameFixture.Do: high-score saving
 * and reloading, the commands of level script files, and spawning an enemy. Most of them first
 * load Level 1 through the fixture. Then they write small script files to the temp folder, run
 * each one alone in the level's script manager, and check the engine state that results. All tests
 * share one engine, so values set here, such as menu mode, play time and unlock flags, are still
 * in place for the next test. The "game" collection runs them one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FenriTro.Actors;
using FenriTro.Highscore;
using FenriTro.Map;
using FenriTro.Menu;
using FenriTro.Script;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace FenriTro.Tests
{
    [Collection("game")]
    public class LevelTests
    {
        readonly GameFixture game;

        public LevelTests(GameFixture game)
        {
            this.game = game;
        }

        EscapeEngine Engine
        {
            get { return game.Engine; }
        }

        [Fact]
        public void HighScoresKeepARunsTimeInOrderAndSurviveAReload()
        {
            game.Do(() =>
            {
                // Deleting the file first means the reload below holds only the entries
                // EscapeHighscore2 starts with plus the two saves made here.
                using (var store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
                    if (store.FileExists("highscores.dat"))
                        store.DeleteFile("highscores.dat");
                // Made with no file present; it is expected to start with ten entries, since the
                // count is still 10 after two saves.
                EscapeHighscore2 scores = new EscapeHighscore2(Engine, "highscores.dat");
                // The test expects a countdown of 100000 to be stored as a score of 100 (Score[1]
                // below).
                Engine.playCountDown = 100000;
                Engine.playerName = "Middle";
                scores.SaveHighScore();
                Engine.playCountDown = 0;
                Engine.playerName = "Last";
                // A score of 0 is expected at index 2, ahead of the 0 already at index 3, so a new
                // score goes before an equal older one.
                scores.SaveHighScore();

                // A second object built from the same file name, so the checks cover what was
                // written to storage and not the first object's lists.
                EscapeHighscore2 reloaded = new EscapeHighscore2(Engine, "highscores.dat");
                Assert.Equal(10, reloaded.data.Count);
                Assert.Equal(new[] { 289.742f, 100f, 0f, 0f }, reloaded.data.Score[0..4]);
                Assert.Equal("Middle", reloaded.data.PlayerName[1]);
                Assert.Equal("Last", reloaded.data.PlayerName[2]);
            });
        }

        EscapeEngineScript Script(params string[] lines)
        {
            // A fresh Guid in each file name keeps scripts from different calls and runs apart.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllLines(path, lines);
            EscapeEngineScript script = Engine.currentLevel.scriptManager.AddScript(path, EscapeEngineScript.scriptStartType.Immediate);
            // The same position the test below expects for the level's own first script.
            script.position = new Vector3(-420, 35, 345);
            return script;
        }

        void Run(EscapeEngineScript script)
        {
            // Clearing the list leaves this script as the only one the manager updates, and drops
            // any earlier one, including the level's own scripts. Each call to Run is exactly one
            // manager Update.
            Engine.currentLevel.scriptManager.scriptList.Clear();
            Engine.currentLevel.scriptManager.scriptList.Add(script);
            Engine.currentLevel.scriptManager.Update();
        }

        [Fact]
        public void TheEventsFileStartsItsScriptsAndAPauseBlocksUntilItsTimeHasPassed()
        {
            game.Do(() =>
            {
                game.LoadLevel();
                // The level's first script is expected to start active as soon as the level loads.
                EscapeEngineScript welcome = Engine.currentLevel.scriptManager.scriptList[0];
                Assert.True(welcome.bScriptActive);
                Assert.Equal(new Vector3(-420, 35, 345), welcome.position);

                // The lines are a comment, a 1000 ms pause, "end level", a command the manager
                // does not know, and "show credits".
                EscapeEngineScript script = Script("// waits, then ends the level", "pause script>1000", "end level", "no such command", "show credits");
                Engine.bMenuMode = false;
                // The pause starts at 5000 ms. At 6000 exactly 1000 ms have passed and it still
                // blocks; at 6001 it lets "end level" run, which enters menu mode on the level
                // select.
                Engine.playTimeInMilliseconds = 5000;
                Run(script);
                Engine.playTimeInMilliseconds = 6000;
                Run(script);
                Assert.False(Engine.bMenuMode);
                Engine.playTimeInMilliseconds = 6001;
                Run(script);
                Assert.True(Engine.bMenuMode);
                Assert.Equal(MainMenu.menuModeEnum.LevelSelectionMode, Engine.mainMenu.currentMenuMode);
                // A fourth Update is expected to leave the script unfinished and never reach "show
                // credits", which would switch the menu to About, as the next test shows.
                Run(script);
                Assert.False(script.bScriptFinished);
                Assert.Equal(MainMenu.menuModeEnum.LevelSelectionMode, Engine.mainMenu.currentMenuMode);

                // Two commands with no pause between them both run in one Update, and this script
                // is not held back by the one above, because Run replaced it.
                EscapeEngineScript unblocked = Script("rotate player>1", "rotate player>2");
                Run(unblocked);
                Assert.True(unblocked.bScriptFinished);
            });
        }

        [Fact]
        public void ScriptCommandsWorkOnDoorsForceFieldsEnemiesUnlocksCreditsAndThePlayer()
        {
            game.Do(() =>
            {
                game.LoadLevel();
                BasicLevel level = Engine.currentLevel;
                // The door, its pad and the laser all use the name the script's commands refer to.
                var door = new escapeEngineLargeTwoPieceVerticleDoor(Engine, Matrix.Identity, "Gate");
                level.doors.Add(door);
                var pad = new doorPad { Name = "Gate" };
                level.doorPads.Add(pad);
                var mesh = new ModelMesh(Engine.GraphicsDevice, new List<ModelMeshPart>()) { Name = "laserGate" };
                // The field's mesh is named "laserGate", and the script asks for "gate" and
                // "Gate", so the test expects the lookup to find it by those words.
                var field = new Laser(mesh, Matrix.Identity);
                level.forcefields.Add(field);
                Engine.mainMenu.levelSelectScreen.UpdateUnlockList();
                // Set to false first, so the assert below shows that "unlock level>4" sets it to
                // true, both on the screen and in its save data.
                Engine.mainMenu.levelSelectScreen.levelsLockedArray[4] = false;
                // The spawned enemy is expected at this index, just after the actors that already
                // exist.
                int actors = Engine.actorManager.Actors.Count;

                Run(Script("open door>Gate", "toggle force field>gate", "spawn enemy>Robot2", "unlock level>4", "rotate player>2"));
                Assert.True(door.bDoorOpen);
                Assert.True(pad.Open);
                Assert.True(field.bDisabled);
                Assert.Equal(actors + 1, Engine.actorManager.Actors.Count);
                Assert.Equal("Robot2", Engine.actorManager.Actors[actors].myActorType.Name);
                Assert.True(Engine.mainMenu.levelSelectScreen.levelsLockedArray[4]);
                Assert.True(Engine.mainMenu.levelSelectScreen.saveGameData.levelsLockedArray[4]);
                Assert.Equal(2f, Engine.playerActor.Direction);

                // "close door" shuts the door but leaves its pad open. "toggle" followed by "drop"
                // leaves the field disabled. "show credits" enters menu mode on the About screen.
                Run(Script("close door>Gate", "toggle force field>Gate", "drop force field>Gate", "show credits"));
                Assert.False(door.bDoorOpen);
                Assert.True(field.bDisabled);
                Assert.True(pad.Open);
                Assert.True(Engine.bMenuMode);
                Assert.Equal(MainMenu.menuModeEnum.About, Engine.mainMenu.currentMenuMode);
            });
        }

        [Fact]
        public void ASpawnedEnemyHasItsTypeBrainAndARunningAnimation()
        {
            game.Do(() =>
            {
                game.LoadLevel();
                // The type is asked for in lowercase and expected to match the type named
                // "Alien1".
                Engine.currentLevel.SpawnEnemy("alien1", new Vector3(10, 0, 20));
                BasicActor enemy = Engine.actorManager.Actors[Engine.actorManager.Actors.Count - 1];
                Assert.Equal("Alien1", enemy.myActorType.Name);
                Assert.Equal(new Vector3(10, 0, 20), enemy.Position);
                Assert.NotNull(enemy.myBrain);
                // Pad gives the engine a 33 ms game-time step, so this one actor update advances
                // the walk animation past zero.
                game.Pad(GameFixture.State());
                Engine.actorManager.updateActors(Engine.gameTime);
                Assert.Same(enemy.myActorType.skinnedModel.SkinningData.AnimationClips["Walk"], enemy.animationPlayer.CurrentClip);
                Assert.True(enemy.animationPlayer.CurrentTime > TimeSpan.Zero);
                Assert.Equal(EscapeEngineRobotAI.mindModeEnum.Pursuing, enemy.myBrain.mindMode);
            });
        }
    }
}
