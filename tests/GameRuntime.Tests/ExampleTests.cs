/*
 * Drives the example game through its title, script, pause, config, credit and scenario screens by
 * pressing keys and stepping frames with GameHarness. Each test then checks the top screen, the
 * current message, the engine flags and the save data. One ExampleGame serves the whole collection
 * and each test's constructor returns it to the title. Flags, save data and event handlers
 * therefore carry from test to test, and a few private fields are read by reflection.
 */
using System;
using System.Linq;
using Example;
using Microsoft.Xna.Framework.Input;
using Screen;
using Script;
using Script.Screen;
using Xunit;

namespace GameRuntime.Tests
{
    /// <summary>The example game, started once for the whole collection (the message table is static).</summary>
    public class ExampleFixture : IDisposable
    {
        public ExampleGame Game { get; private set; }

        public ExampleFixture()
        {
            // The fixture's thread becomes MonoGame's UI thread before the game is constructed, so
            // graphics work from the constructor does not wait on another thread.
            GameHarness.OwnThread();
            Game = new ExampleGame();
            GameHarness.Start(Game);
        }

        /// <summary>The game is left to the process' end, as its window and sound device are.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Every class tagged Collection("Example") shares this one fixture, so xUnit runs their tests
    /// one after another on the same game.
    /// </summary>
    [CollectionDefinition("Example")]
    public class ExampleCollection : ICollectionFixture<ExampleFixture> { }

    [Collection("Example")]
    public class ExampleTests
    {
        readonly ExampleGame game;

        public ExampleTests(ExampleFixture fixture)
        {
            game = fixture.Game;
            // Each test starts from the title screen, with 40 frames for it to come in. Flags and
            // save data left by an earlier test are not reset.
            game.ShowTitle();
            GameHarness.Frames(game, 40);
        }

        /// <summary>
        /// The last screen in the manager's list is taken as the one on top.
        /// </summary>
        GameScreen Top { get { return game.ScreenManager.GetScreens().Last(); } }

        /// <summary>
        /// Press holds the key for one frame and releases it for another, then runs framesAfter
        /// more frames so the screens can react.
        /// </summary>
        void Press(Keys key, int framesAfter = 5)
        {
            GameHarness.Press(game, key);
            GameHarness.Frames(game, framesAfter);
        }

        /// <summary>Press start, then walk down the title menu to the given entry and choose it.</summary>
        void Choose(int entry, int framesAfter = 40)
        {
            // The 15 frames after start let the title menu come in before the Down presses walk
            // it.
            Press(Keys.Enter, 15);
            for (int i = 0; i < entry; i++) Press(Keys.Down);
            Press(Keys.Enter, framesAfter);
        }

        string Message { get { return game.Engine.CurMessage.ToString(); } }

        [Fact]
        public void TitleWaitsForStartThenItsLastEntryAsksBeforeExit()
        {
            Assert.IsType<PressStartScreen>(Top);
            // Entry 6 is the last title entry and opens a confirm dialog. Enter on its first
            // choice, No, removes the dialog without quitting.
            Choose(6);
            SelectDialog dialog = Assert.IsType<SelectDialog>(Top);
            Press(Keys.Enter, 20);   // "No" is chosen first
            Assert.False(game.ScreenManager.GetScreens().Contains(dialog));
        }

        [Fact]
        public void PressStartHandsThePlayerToTheScreensAndTheVibration()
        {
            VibrationManager vibration = game.Components.OfType<VibrationManager>().Single();
            // Clearing the controlling player on both lets the next keyboard press decide it, and
            // a keyboard press counts as player one.
            game.ScreenManager.ControllingPlayer = null;
            vibration.ControllingPlayer = null;
            Press(Keys.Enter, 15);
            Assert.Equal(Microsoft.Xna.Framework.PlayerIndex.One, game.ScreenManager.ControllingPlayer);
            Assert.Equal(Microsoft.Xna.Framework.PlayerIndex.One, vibration.ControllingPlayer);
        }

        [Fact]
        public void StartGamePlaysItsScriptBranchAndFlagsThenReturnsToTitle()
        {
            // Flag 250 rises by one per play and persists between tests, so its starting value is
            // read first and the check is made against that value plus one.
            int visits = game.Engine.Flags[250];
            Choose(0);
            Assert.IsType<ScriptScreen>(Top);
            GameHarness.Frames(game, 100);
            Assert.StartsWith("Hello. This is the first story.", Message);
            Press(Keys.Enter);
            // The second Enter pages out, and 150 frames let the script's effects run up to the
            // next message.
            Press(Keys.Enter, 150);              // page out, then the effects run
            Assert.Equal("Which way?", Message);
            Press(Keys.Enter, 30);
            Press(Keys.Down);
            // Down moved the choice to Right, and choosing it sets flag 1 to 1.
            Press(Keys.Enter, 60);               // branch: "Right"
            Assert.Equal(1, game.Engine.Flags[1]);
            Assert.Equal("You chose right.", Message);
            Press(Keys.Enter);
            Press(Keys.Enter, 30);
            Assert.Equal(visits + 1, game.Engine.Flags[250]);
            // Enter is pressed up to six times, 40 frames apart, until a title screen is back on
            // top.
            for (int i = 0; i < 6 && !(Top is ScriptTitleScreen || Top is PressStartScreen); i++) Press(Keys.Enter, 40);
            Assert.True(Top is ScriptTitleScreen || Top is PressStartScreen);
            // After the return to the title, the save data holds flag 250 under the key "250".
            Assert.Equal((visits + 1).ToString(), StrageManager.SaveData.GetValue("250"));
        }

        [Fact]
        public void LogViewAndHiddenTextWindowHoldTheScriptUntilClosed()
        {
            Choose(0);
            GameHarness.Frames(game, 30);
            // While the log is open, the Enter presses do not move the script on, so the first
            // message stays.
            Press(Keys.L);
            Press(Keys.Enter);
            Press(Keys.Enter, 30);
            Assert.StartsWith("Hello.", Message);        // the log holds the script
            Press(Keys.L);
            // H hides the text window. As with the log, input does not advance the script until H
            // is pressed again.
            Press(Keys.H);
            Assert.True(IsTextHidden);
            Press(Keys.Enter);
            Press(Keys.Enter, 30);
            Assert.StartsWith("Hello.", Message);        // so does the hidden text window
            Press(Keys.H);
            Assert.False(IsTextHidden);
            Press(Keys.Enter);
            Press(Keys.Enter, 150);
            Assert.Equal("Which way?", Message);
        }

        bool IsTextHidden
        {
            // The engine's private isHideText field is read by reflection, so renaming that field
            // breaks this property at run time.
            get { return (bool)typeof(ScriptEngine).GetField("isHideText", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(game.Engine); }
        }

        [Fact]
        public void PauseMenuReturnsToGameOrToTitle()
        {
            Choose(0);
            GameHarness.Frames(game, 30);
            // Escape opens the pause menu, and its first entry goes back to the script screen.
            Press(Keys.Escape, 20);
            Assert.IsType<ScriptPauseMenuScreen>(Top);
            Press(Keys.Enter, 20);                       // return to game
            Assert.IsType<ScriptScreen>(Top);
            Press(Keys.Escape, 20);
            Press(Keys.Down);
            // The second entry asks first. Up moves the dialog off its first choice, No, and Enter
            // returns to the title.
            Press(Keys.Enter, 20);                       // return to title: asks first
            Assert.IsType<SelectDialog>(Top);
            Press(Keys.Up);
            Press(Keys.Enter, 40);
            Assert.True(Top is ScriptTitleScreen || Top is PressStartScreen);
        }

        [Fact]
        public void ConfigKeepsTheChosenBgmVolume()
        {
            // The volume is read at the start because earlier runs may have saved another value.
            // One step changes it by 10.
            int volume = int.Parse(StrageManager.SaveData.GetValue("conf.bgm.volume"));
            Choose(4);
            Assert.IsType<ScriptEngineConfigScreen>(Top);
            Press(Keys.Down);
            Press(Keys.Enter, 20);                       // BGM volume: one step down
            Press(Keys.Up);
            Press(Keys.Enter, 20);
            Assert.Equal((volume - 10).ToString(), StrageManager.SaveData.GetValue("conf.bgm.volume"));
            // The second round raises the volume back, so the saved value ends as the test found
            // it.
            Press(Keys.Enter, 20);                       // and back up
            Press(Keys.Down);
            Press(Keys.Enter, 20);
            Assert.Equal(volume.ToString(), StrageManager.SaveData.GetValue("conf.bgm.volume"));
        }

        [Fact]
        public void CreditPlaysInDemoModeAndAnyKeyLeavesIt()
        {
            // Entry 5 plays the credit in demo mode, and 90 frames bring up its last message. Any
            // key then leaves for the title.
            Choose(5);
            GameHarness.Frames(game, 90);
            Assert.True(game.Engine.EnableDemoMode);
            Assert.Equal("Press a key to go back.", Message);
            Press(Keys.Enter, 60);
            Assert.True(Top is ScriptTitleScreen || Top is PressStartScreen);
        }

        [Fact]
        public void ScriptRulesSetIfElseGotoAndMessageBlocks()
        {
            // Test/Rules is pushed straight onto the screen manager. Flag 101 traced: 6 minus 2 is
            // 4, times 3 is 12, and the decrement leaves 11.
            ScriptScreen screen = new ScriptScreen("Test/Rules", game.Engine);
            game.ScreenManager.AddScreen(screen, null);
            GameHarness.Frames(game, 60);
            Assert.Equal(11, game.Engine.Flags[101]);    // 6 -= 2, *= 3, --
            Assert.Equal(2, game.Engine.Flags[102]);     // != 11 is false: ELSE
            Assert.Equal(3, game.Engine.Flags[103]);     // >= 11 is true: ELSE skipped
            Assert.Equal(0, game.Engine.Flags[104]);     // jumped over
            // A line inside a MSG block is shown as text even when it reads as a command. The
            // engine then waits, and only the Enter that follows sets flag 105 to 5.
            Assert.Equal("EXIT,in the message", Message); // the MSG block took the line as text
            Assert.True(game.Engine.Processing);
            Assert.Equal(0, game.Engine.Flags[105]);
            Press(Keys.Enter, 20);
            Assert.Equal(5, game.Engine.Flags[105]);
        }
    

        [Fact]
        public void SaveDataIsStoredAndReadBackByANewRun()
        {
            StrageManager.SaveData.SetValue("499", "7");
            Assert.True(StrageManager.SaveStrage());
            // A fresh SaveData over the example's name and file stands for the next run reading
            // back what was stored. Key 499 is then reset to 0 and saved.
            SaveData nextRun = new SaveData("Example", "example.sav");
            Assert.True(nextRun.Load());
            Assert.Equal("7", nextRun.GetValue("499"));
            Assert.Equal(StrageManager.SaveData.GetValue("conf.bgm.volume"), nextRun.GetValue("conf.bgm.volume"));
            StrageManager.SaveData.SetValue("499", "0");
            StrageManager.SaveStrage();
        }

        [Fact]
        public void ScenarioSelectPlaysTheChosenSample()
        {
            // The scenario list is added directly, and Down then Enter starts the second sample.
            game.ScreenManager.AddScreen(new ScenarioSelectScreen(game.Engine), null);
            GameHarness.Frames(game, 20);
            Press(Keys.Down);
            Press(Keys.Enter, 90);
            Assert.IsType<ScriptScreen>(Top);
            Assert.Equal("Sample scenario 2.", Message);
        }

        [Fact]
        public void EffectsScriptFiresItsEventAndVibratesThenGoesOnToAddScreen()
        {
            string fired = null;
            ScriptAddScreenEventArgs added = null;
            EventHandler<AnimationEventArgs> onEvent = (s, e) => fired = e.ID;
            EventHandler<ScriptAddScreenEventArgs> onAdd = (s, e) => added = e;
            game.Engine.ScriptEventFire += onEvent;
            game.Engine.ScreenAdded += onAdd;
            try
            {
                VibrationManager vibration = game.Components.OfType<VibrationManager>().Single();
                // The vibration manager's private task list is read by reflection, so the test can
                // see a VIB task start and finish.
                System.Collections.IList tasks = (System.Collections.IList)typeof(VibrationManager)
                    .GetField("vibrationTask", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(vibration);
                // Entry 1 opens the effects script with no frames after the press. Frames are then
                // stepped one by one, for at most 60, until the vibration task appears.
                Choose(1, 0);
                for (int i = 0; i < 60 && tasks.Count == 0; i++) GameHarness.Frame(game);
                Assert.Single(tasks);                    // VIB, 0.5 s
                // 60 frames are one second, longer than the half-second vibration.
                GameHarness.Frames(game, 60);
                Assert.Empty(tasks);
                Assert.Equal("example", fired);
                Assert.Equal("Effects played.", Message);
                Press(Keys.Enter);
                Press(Keys.Enter, 40);                   // SCRIPT: on to SCR_GAME3
                Assert.Equal("Loop done.", Message);
                // Flag 100 counts the loop passes of SCR_GAME3, three here.
                Assert.Equal(3, game.Engine.Flags[100]);
                Press(Keys.Enter);
                Press(Keys.Enter, 5);
                // No screen is built here. The event args carry only the class name and the
                // parameter given in the script.
                Assert.Equal("Example.ExampleInnerScreen", added.ScreenClassName);
                Assert.Equal("param", added.Param);
            }
            finally
            {
                // The handlers come off in finally because the engine outlives this test.
                game.Engine.ScriptEventFire -= onEvent;
                game.Engine.ScreenAdded -= onAdd;
            }
        }

        [Fact]
        public void DebugManagerLoadsItsFontAndWhiteTexture()
        {
            // The font and the 1-pixel white texture are there right after Add. The component and
            // the service it registered are then taken out, so another DebugManager can be added
            // later.
            GameRuntime.Debug.DebugManager debug = new GameRuntime.Debug.DebugManager(game);
            game.Components.Add(debug);
            Assert.NotNull(debug.DebugFont);
            Assert.Equal(1, debug.WhiteTexture.Width);
            game.Components.Remove(debug);
            game.Services.RemoveService(typeof(GameRuntime.Debug.DebugManager));
        }

        [Fact]
        public void TaskEngineDrawsAndMovesAnImageFromCode()
        {
            // A TaskEngine over the top screen runs commands built in code. LOAD names a texture,
            // IMG places it at (100,100), MOVE sends it to (300,200) over 0.5 s, and COLOR gives
            // it half alpha.
            TaskEngine task = new TaskEngine(Top, game.Content);
            task.AddCommand(task.ParseScriptCmd("LOAD,chara,Texture/chara"));
            ScriptCommand img = task.ParseScriptCmd("IMG,hero,chara,100,100");
            task.AddCommand(img);
            task.AddCommand(task.ParseScriptCmd("MOVE,hero,300,200,0.5"));
            task.AddCommand(task.ParseScriptCmd("COLOR,hero,1,1,1,0.5"));
            // 40 updates of 1/60 s make about 0.67 s, past the 0.5 s move, so the image ends
            // exactly at its target.
            for (int i = 0; i < 40; i++)
            {
                task.Update(new Microsoft.Xna.Framework.GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0)));
            }
            Assert.Equal(new Microsoft.Xna.Framework.Vector2(300, 200), ((Script.DrawCommand)img).Position);
            // Two images with the same Order compare as 0, as does an image with itself.
            Assert.Equal(0, img.CompareTo(task.ParseScriptCmd("IMG,other,chara,0,0")));   // one Order: equal
            Assert.Equal(0, img.CompareTo(img));
            // The draw goes to a 400x300 target cleared to grey 128. At (300,200) white at half
            // alpha blends to 128 × 0.5 + 255 × 0.5 ≈ 192, and the range allows for rounding.
            Microsoft.Xna.Framework.Graphics.RenderTarget2D target = new Microsoft.Xna.Framework.Graphics.RenderTarget2D(game.GraphicsDevice, 400, 300);
            game.GraphicsDevice.SetRenderTarget(target);
            game.GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(128, 128, 128));
            game.ScreenManager.SpriteBatch.Begin();
            task.Draw(game.ScreenManager.SpriteBatch, null);
            game.ScreenManager.SpriteBatch.End();
            game.GraphicsDevice.SetRenderTarget(null);
            Microsoft.Xna.Framework.Color[] pixel = new Microsoft.Xna.Framework.Color[1];
            target.GetData(0, new Microsoft.Xna.Framework.Rectangle(300, 200, 1, 1), pixel, 0, 1);
            Assert.InRange(pixel[0].R, 186, 198);                        // white at half alpha over grey 128: 192
        }

        [Fact]
        public void NovelPausesAtItsMarkerWhenSkippedKeepsItsPageAndHoldsTheScriptsEnd()
        {
            game.ScreenManager.AddScreen(new ScriptScreen("Test/Novel", game.Engine), null);
            GameHarness.Frames(game, 5);
            // Enter while the page types out skips only up to the pause marker, so the text ends
            // in "Hello there".
            Press(Keys.Enter);                                          // skip: the page runs up to the marker
            Assert.EndsWith("Hello there", game.Engine.CurNovelMessage.ToString());
            Press(Keys.Enter);                                          // on from the marker
            Press(Keys.Enter);                                          // skip: the page fills to 22 lines
            // A page filled by a skip holds 22 line breaks.
            Assert.Equal(22, game.Engine.CurNovelMessage.ToString().Count(c => c == '\n'));
            Press(Keys.Enter);
            Press(Keys.Enter);                                          // the last page, read out
            Assert.IsType<ScriptScreen>(Top);
            // On the last page, read out to L30, the screen stays until one more Enter leaves it.
            Assert.EndsWith("L30\r\n", game.Engine.CurNovelMessage.ToString());
            Press(Keys.Enter, 40);
            Assert.IsNotType<ScriptScreen>(Top);
        }
    }
}
