using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

// One game at a time: MonoGame runs a single Game per process.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Goblin_Stomp.Tests
{
    /// <summary>
    /// Runs the real Game1 in its own run loop on a thread of its own. Tests hand it steps, which
    /// run between frames, after the ScreenManager's update.
    /// </summary>
    public sealed class GameHost : IDisposable
    {
        readonly ConcurrentQueue<Step> steps = new ConcurrentQueue<Step>();
        readonly ManualResetEventSlim started = new ManualResetEventSlim();
        readonly ManualResetEventSlim ended = new ManualResetEventSlim();

        /// <summary>
        /// MonoGame keeps to the thread that made the first game, so every game runs on this one.
        /// </summary>
        static readonly BlockingCollection<Action> GameThread = StartGameThread();
        static readonly List<Game1> Spent = new List<Game1>();

        static BlockingCollection<Action> StartGameThread()
        {
            BlockingCollection<Action> jobs = new BlockingCollection<Action>();
            Thread thread = new Thread(() => { foreach (Action job in jobs.GetConsumingEnumerable()) job(); });
            thread.IsBackground = true;
            thread.Start();
            return jobs;
        }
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

            GameThread.Add(() =>
            {
                try
                {
                    Game = new Game1();
                    Manager = Game.Components.OfType<ScreenManager>().Single();
                    Game.Components.Add(new Pump(this));
                    started.Set();
                    Game.Run();
                    // A spent game stays referenced: disposing it would shut the audio down for
                    // the next one, and its platform's finalizer would quit SDL under it.
                    Spent.Add(Game);
                }
                catch (Exception e)
                {
                    runError = e;
                }
                Ended = true;
                started.Set();
                ended.Set();
                foreach (Step step in steps)
                    step.Finished.Set();
            });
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

        /// <summary>
        /// Waits for the run loop to end, as it does when the game exits.
        /// </summary>
        public bool WaitForEnd(double seconds = 10)
        {
            return ended.Wait(TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// Reads a field the class keeps to itself, e.g. a screen's goblins.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public void Dispose()
        {
            if (!Ended)
            {
                Do(() => Game.Exit());
                WaitForEnd();
            }
            if (Directory.Exists(StorageFolder))
                Directory.Delete(StorageFolder, true);
        }
    }
}
