using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ModelTest;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ModelTest.Tests
{
    /// <summary>
    /// MonoGame's OpenGL context belongs to the thread that made the window, so every test that
    /// touches a game runs its body on this one thread.
    /// </summary>
    static class GameThread
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        static GameThread()
        {
            var thread = new Thread(() => { foreach (Action a in queue.GetConsumingEnumerable()) a(); });
            thread.IsBackground = true;
            thread.Start();
        }

        public static void Run(Action body)
        {
            var done = new TaskCompletionSource<bool>();
            queue.Add(() =>
            {
                try { body(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            });
            done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Starts Game1 from the test output folder (which holds the built content and
        /// options.xml), runs its first frame and hands it to the body.
        /// </summary>
        public static void WithGame(Action<Game1> body)
        {
            Run(() =>
            {
                Directory.SetCurrentDirectory(AppContext.BaseDirectory);
                using (var game = new Game1())
                {
                    game.RunOneFrame();
                    body(game);
                }
            });
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static void SetField(object owner, string name, object value)
        {
            owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(owner, value);
        }
    }
}
