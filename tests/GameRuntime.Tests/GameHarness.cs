using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameRuntime.Tests
{
    /// <summary>Steps a game frame by frame and presses keys on its keyboard, as a player would.</summary>
    static class GameHarness
    {
        static List<Keys> PressedKeys
        {
            get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        /// <summary>
        /// Under Xvfb no window manager gives the window focus, and another test process' window can take it; a game
        /// only takes input and updates its player while active.
        /// </summary>
        public static void Activate(Game game)
        {
            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            platform.GetType().GetProperty("IsActive").SetValue(platform, true);
        }

        static readonly MethodInfo RunUIThreadWork = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);

        static readonly FieldInfo UIThreadId = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetField("_mainThreadId", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Makes the calling thread MonoGame's UI thread. The test runner may run one game's tests on another thread
        /// than the last game's; graphics work from that thread would otherwise wait for the old one forever.
        /// </summary>
        public static void OwnThread()
        {
            UIThreadId.SetValue(null, System.Environment.CurrentManagedThreadId);
        }

        /// <summary>One frame, with the graphics work that other threads left for this one, as Game.Run does.</summary>
        public static void Frame(Game game)
        {
            OwnThread();
            Activate(game);
            game.RunOneFrame();
            RunUIThreadWork.Invoke(null, null);
        }

        public static void Frames(Game game, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame(game);
            }
        }

        /// <summary>Holds a key down while the action runs.</summary>
        public static void Hold(Keys key, System.Action action)
        {
            PressedKeys.Add(key);
            try { action(); }
            finally { PressedKeys.Remove(key); }
        }

        /// <summary>Holds the keys down for one frame, then lets them go for another.</summary>
        public static void Press(Game game, params Keys[] keys)
        {
            PressedKeys.AddRange(keys);
            Frame(game);
            foreach (Keys key in keys) PressedKeys.Remove(key);
            Frame(game);
        }
    }
}
