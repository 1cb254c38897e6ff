using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using FenriTro;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenriTro.Tests
{
    /// <summary>
    /// One game for all tests, made and driven on its own thread, since the graphics device
    /// belongs to the thread that made it.
    /// </summary>
    public class GameFixture : IDisposable
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        public EscapeEngine Engine;
        public TimeSpan Clock;

        public GameFixture()
        {
            Thread thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            thread.Start();
            Do(() =>
            {
                Engine = new EscapeEngine();
                Engine.RunOneFrame();
                Clock = Engine.gameTime.TotalGameTime;
            });
        }

        /// <summary>
        /// One pass of the platform's run loop: window and pad events, a game tick, then the work
        /// that other threads queued for this one (a level loading on its own thread needs it).
        /// </summary>
        public void RunLoopOnce()
        {
            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Engine);
            platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(platform, null);
            Engine.RunOneFrame();
            typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        public void Do(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw new Exception("on the game thread", error);
        }

        /// <summary>
        /// Gives the engine this frame's pad state (last frame's becomes the previous one) and a
        /// 33 ms game time, as its Update does.
        /// </summary>
        public void Pad(GamePadState pad)
        {
            Engine.lastGamepadState = Engine.currentGamepadState;
            Engine.currentGamepadState = pad;
            Clock += TimeSpan.FromTicks(333333);
            Engine.gameTime = new GameTime(Clock, TimeSpan.FromTicks(333333));
        }

        public static GamePadState State(Buttons buttons = 0, float leftX = 0, float leftY = 0, float leftTrigger = 0)
        {
            return new GamePadState(new GamePadThumbSticks(new Vector2(leftX, leftY), Vector2.Zero),
                new GamePadTriggers(leftTrigger, 0), new GamePadButtons(buttons), new GamePadDPad(
                    (buttons & Buttons.DPadUp) != 0 ? ButtonState.Pressed : ButtonState.Released,
                    (buttons & Buttons.DPadDown) != 0 ? ButtonState.Pressed : ButtonState.Released,
                    ButtonState.Released, ButtonState.Released));
        }

        /// <summary>
        /// One frame of play, through the engine's own UpdateGame.
        /// </summary>
        public void Play(GamePadState pad)
        {
            Pad(pad);
            typeof(EscapeEngine).GetMethod("UpdateGame", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Engine, null);
        }

        /// <summary>
        /// Loads Level 1 once (later calls reset it), as the level select's loading thread does.
        /// </summary>
        public void LoadLevel()
        {
            // The player always comes through the level select, which reads the unlock save.
            Engine.mainMenu.levelSelectScreen.UpdateUnlockList();
            Engine.Load_Level1(ref Engine.currentLevel);
            Engine.bMenuMode = false;
        }

        public void Dispose()
        {
            work.CompleteAdding();
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
