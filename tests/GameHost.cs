using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Goblin_Stomp.Tests
{
    /// <summary>
    /// Runs the real Game1 in its own run loop on a thread of its own. Tests hand it steps, which
    /// run between frames, after the ScreenManager's update.
    /// </summary>
    public sealed class GameHost : IDisposable
    {
        readonly ConcurrentQueue<Step> steps = new ConcurrentQueue<Step>();
        readonly Thread thread;
        readonly ManualResetEventSlim started = new ManualResetEventSlim();
        Exception runError;

        public Game1 Game;
        public ScreenManager Manager;
        public string StorageFolder;
        public bool Ended;

        class Step
        {
            public Func<bool> Done;
            public ManualResetEventSlim Finished = new ManualResetEventSlim();
            public Exception Error;
        }

        class Pump : GameComponent
        {
            readonly GameHost host;

            public Pump(GameHost host) : base(host.Game) { this.host = host; }

            public override void Update(GameTime gameTime)
            {
                Step step;
                if (!host.steps.TryPeek(out step))
                    return;
                try
                {
                    if (!step.Done())
                        return;
                }
                catch (Exception e)
                {
                    step.Error = e;
                }
                host.steps.TryDequeue(out step);
                step.Finished.Set();
            }
        }

        public GameHost()
        {
            StorageFolder = Path.Combine(Path.GetTempPath(), "gametests-" + Guid.NewGuid().ToString("N"));
            StorageDevice.RootFolder = StorageFolder;

            thread = new Thread(() =>
            {
                try
                {
                    Game = new Game1();
                    Manager = Game.Components.OfType<ScreenManager>().Single();
                    Game.Components.Add(new Pump(this));
                    started.Set();
                    Game.Run();
                }
                catch (Exception e)
                {
                    runError = e;
                }
                Ended = true;
                started.Set();
                foreach (Step step in steps)
                    step.Finished.Set();
            });
            thread.Start();
            started.Wait();
        }

        /// <summary>
        /// Runs the check once a frame until it answers true.
        /// </summary>
        public void Until(Func<bool> done, double seconds = 20)
        {
            Step step = new Step { Done = done };
            steps.Enqueue(step);
            if (!step.Finished.Wait(TimeSpan.FromSeconds(seconds)))
                throw new TimeoutException("the game never got there");
            if (runError != null)
                throw new Exception("the game stopped", runError);
            if (step.Error != null)
                throw new Exception("a step failed", step.Error);
        }

        public void Do(Action action)
        {
            Until(() => { action(); return true; });
        }

        public T Get<T>(Func<T> read)
        {
            T value = default(T);
            Do(() => value = read());
            return value;
        }

        public void Frames(int count)
        {
            Until(() => --count <= 0);
        }

        public GameScreen Top
        {
            get { return Manager.GetScreens().Last(); }
        }

        public T Screen<T>() where T : GameScreen
        {
            return Manager.GetScreens().OfType<T>().LastOrDefault();
        }

        /// <summary>
        /// Waits until a screen of that type is on top and fully on.
        /// </summary>
        public T WaitFor<T>(double seconds = 20) where T : GameScreen
        {
            Until(() => Top is T && Top.ScreenState == ScreenState.Active, seconds);
            return Get(() => (T)Top);
        }

        /// <summary>
        /// Hands the top screen one frame in which these keys went down, through InputState.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            Do(() => Top.HandleInput(Pressed(keys)));
        }

        public static InputState Pressed(params Keys[] keys)
        {
            InputState input = new InputState();
            for (int i = 0; i < InputState.MaxInputs; i++)
                input.CurrentKeyboardStates[i] = new KeyboardState(keys);
            return input;
        }

        public void Dispose()
        {
            if (!Ended)
            {
                Do(() => Game.Exit());
                thread.Join(TimeSpan.FromSeconds(10));
            }
            Game.Dispose();
            if (Directory.Exists(StorageFolder))
                Directory.Delete(StorageFolder, true);
        }
    }
}
