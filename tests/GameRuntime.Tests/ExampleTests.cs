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
            Game = new ExampleGame();
            Game.RunOneFrame();
            GameHarness.Activate(Game);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Example")]
    public class ExampleCollection : ICollectionFixture<ExampleFixture> { }

    [Collection("Example")]
    public class ExampleTests
    {
        readonly ExampleGame game;

        public ExampleTests(ExampleFixture fixture)
        {
            game = fixture.Game;
            game.ShowTitle();
            GameHarness.Frames(game, 40);
        }

        GameScreen Top { get { return game.ScreenManager.GetScreens().Last(); } }

        void Press(Keys key, int framesAfter = 5)
        {
            GameHarness.Press(game, key);
            GameHarness.Frames(game, framesAfter);
        }

        /// <summary>Press start, then walk down the title menu to the given entry and choose it.</summary>
        void Choose(int entry)
        {
            Press(Keys.Enter, 15);
            for (int i = 0; i < entry; i++) Press(Keys.Down);
            Press(Keys.Enter, 40);
        }

        string Message { get { return game.Engine.CurMessage.ToString(); } }

        [Fact]
        public void TitleWaitsForStartThenItsLastEntryAsksBeforeExit()
        {
            Assert.IsType<PressStartScreen>(Top);
            Choose(6);
            SelectDialog dialog = Assert.IsType<SelectDialog>(Top);
            Press(Keys.Enter, 20);   // "No" is chosen first
            Assert.False(game.ScreenManager.GetScreens().Contains(dialog));
        }

        [Fact]
        public void StartGamePlaysItsScriptBranchAndFlagsThenReturnsToTitle()
        {
            int visits = game.Engine.Flags[250];
            Choose(0);
            Assert.IsType<ScriptScreen>(Top);
            GameHarness.Frames(game, 30);
            Assert.StartsWith("Hello. This is the first story.", Message);
            Press(Keys.Enter);
            Press(Keys.Enter, 150);              // page out, then the effects run
            Assert.Equal("Which way?", Message);
            Press(Keys.Enter, 30);
            Press(Keys.Down);
            Press(Keys.Enter, 30);               // branch: "Right"
            Assert.Equal(1, game.Engine.Flags[1]);
            Assert.Equal("You chose right.", Message);
            Press(Keys.Enter);
            Press(Keys.Enter, 30);
            Assert.Equal(visits + 1, game.Engine.Flags[250]);
            for (int i = 0; i < 6 && !(Top is ScriptTitleScreen || Top is PressStartScreen); i++) Press(Keys.Enter, 40);
            Assert.True(Top is ScriptTitleScreen || Top is PressStartScreen);
            Assert.Equal((visits + 1).ToString(), StrageManager.SaveData.GetValue("250"));
        }

        [Fact]
        public void LogViewStopsTheScriptAndHideKeepsIt()
        {
            Choose(0);
            GameHarness.Frames(game, 30);
            Press(Keys.L);
            Press(Keys.Enter);
            Press(Keys.Enter, 30);
            Assert.StartsWith("Hello.", Message);        // the log holds the script
            Press(Keys.L);
            Press(Keys.H);
            Press(Keys.H);
            Press(Keys.Enter);
            Press(Keys.Enter, 150);
            Assert.Equal("Which way?", Message);
        }

        [Fact]
        public void PauseMenuReturnsToGameOrToTitle()
        {
            Choose(0);
            GameHarness.Frames(game, 30);
            Press(Keys.Escape, 20);
            Assert.IsType<ScriptPauseMenuScreen>(Top);
            Press(Keys.Enter, 20);                       // return to game
            Assert.IsType<ScriptScreen>(Top);
            Press(Keys.Escape, 20);
            Press(Keys.Down);
            Press(Keys.Enter, 20);                       // return to title: asks first
            Assert.IsType<SelectDialog>(Top);
            Press(Keys.Up);
            Press(Keys.Enter, 40);
            Assert.True(Top is ScriptTitleScreen || Top is PressStartScreen);
        }

        [Fact]
        public void ConfigKeepsTheChosenBgmVolume()
        {
            Choose(4);
            Assert.IsType<ScriptEngineConfigScreen>(Top);
            Press(Keys.Down);
            Press(Keys.Enter, 20);                       // BGM volume, now 80
            Press(Keys.Up);
            Press(Keys.Enter, 20);
            Assert.Equal("70", StrageManager.SaveData.GetValue("conf.bgm.volume"));
            Press(Keys.Enter, 20);
            Press(Keys.Down);
            Press(Keys.Enter, 20);
            Assert.Equal("80", StrageManager.SaveData.GetValue("conf.bgm.volume"));
        }

        [Fact]
        public void CreditPlaysInDemoModeAndAnyKeyLeavesIt()
        {
            Choose(5);
            GameHarness.Frames(game, 30);
            Assert.True(game.Engine.EnableDemoMode);
            Assert.Equal("Press a key to go back.", Message);
            Press(Keys.Enter, 60);
            Assert.True(Top is ScriptTitleScreen || Top is PressStartScreen);
        }

        [Fact]
        public void ScriptRulesSetIfElseGotoAndMessageBlocks()
        {
            ScriptScreen screen = new ScriptScreen("Test/Rules", game.Engine);
            game.ScreenManager.AddScreen(screen, null);
            GameHarness.Frames(game, 60);
            Assert.Equal(11, game.Engine.Flags[101]);    // 6 -= 2, *= 3, --
            Assert.Equal(2, game.Engine.Flags[102]);     // != 11 is false: ELSE
            Assert.Equal(3, game.Engine.Flags[103]);     // >= 11 is true: ELSE skipped
            Assert.Equal(0, game.Engine.Flags[104]);     // jumped over
            Assert.Equal("EXIT,in the message", Message); // the MSG block took the line as text
            Assert.True(game.Engine.Processing);
            Assert.Equal(0, game.Engine.Flags[105]);
            Press(Keys.Enter, 20);
            Assert.Equal(5, game.Engine.Flags[105]);
        }
    }
}
