using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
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
            object platform = Platform(game);
            platform.GetType().GetProperty("IsActive").SetValue(platform, true);
        }

        static object Platform(Game game)
        {
            return typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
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

        static MethodInfo GameMethod(string name)
        {
            return typeof(Game).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        static readonly MethodInfo DoUpdate = GameMethod("DoUpdate");
        static readonly MethodInfo DoDraw = GameMethod("DoDraw");

        /// <summary>The game time of one frame: one 60th of a second, however slow the machine.</summary>
        static readonly System.TimeSpan Step = System.TimeSpan.FromTicks(System.TimeSpan.TicksPerSecond / 60);
        static GameTime time = new GameTime();

        /// <summary>Starts a game as Game.Run does before its loop: initialized, then one Update with no game time.</summary>
        public static void Start(Game game)
        {
            OwnThread();
            GameMethod("DoInitialize").Invoke(game, null);
            DoUpdate.Invoke(game, new object[] { new GameTime() });
            RunUIThreadWork.Invoke(null, null);
        }

        /// <summary>
        /// One frame as Game.Run's loop runs it: the window's events, exactly one Update and one Draw of one 60th of a
        /// second, then the graphics work that other threads left for this one.
        /// </summary>
        public static void Frame(Game game)
        {
            OwnThread();
            object platform = Platform(game);
            platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(platform, null);
            Activate(game);
            time = new GameTime(time.TotalGameTime + Step, Step);
            DoUpdate.Invoke(game, new object[] { time });
            DoDraw.Invoke(game, new object[] { time });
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

        [DllImport("libX11.so.6")] static extern System.IntPtr XOpenDisplay(string name);
        [DllImport("libX11.so.6")] static extern int XSync(System.IntPtr display, bool discard);
        [DllImport("libX11.so.6")] static extern int XCloseDisplay(System.IntPtr display);
        [DllImport("libXtst.so.6")] static extern int XTestFakeMotionEvent(System.IntPtr display, int screen, int x, int y, ulong delay);
        [DllImport("libXtst.so.6")] static extern int XTestFakeButtonEvent(System.IntPtr display, uint button, bool isPress, ulong delay);

        /// <summary>
        /// Clicks the left button at a point of the game's window, on the X display as a player's mouse does: held for
        /// five frames, then let go for five more, so that the display's events reach the game within them.
        /// </summary>
        public static void Click(Game game, int x, int y)
        {
            System.IntPtr display = XOpenDisplay(null);
            Rectangle window = game.Window.ClientBounds;
            XTestFakeMotionEvent(display, -1, window.X + x, window.Y + y, 0);
            foreach (bool press in new[] { true, false })
            {
                XTestFakeButtonEvent(display, 1, press, 0);
                XSync(display, false);
                Frames(game, 5);
            }
            XCloseDisplay(display);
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
