extern alias Psm;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

namespace GameRuntime.Tests
{
    public class PsmTests
    {
        /// <summary>Kept to the process' end: a collected game would take the display connection down with it.</summary>
        static Psm::XnaGame.Game1 game;

        [Fact]
        public void TheLogoIsDrawnFirstThenTheLoadPlaysStoryInJapanese()
        {
            // Started from 003's own build output, as the README starts it: PlayStation Mobile lays the application's
            // files under Application/, its title location, and starts from the folder above.
            string bin = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../003_XnaGame/bin"));
            Directory.SetCurrentDirectory(bin);
            typeof(TitleContainer).GetProperty("Location", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Path.Combine(bin, "Application"));
            GameHarness.OwnThread();
            game = new Psm::XnaGame.Game1();
            GameHarness.Start(game);
            GameHarness.Frame(game);                  // the logo
            Assert.Empty(game.Components.OfType<GamePlayer>());
            GameHarness.Frame(game);                  // then the load
            GamePlayer player = game.Components.OfType<GamePlayer>().Single();
            GameHarness.Frames(game, 3);
            Assert.True(GameTaskService.IsJapanase);
            Assert.DoesNotContain("ENG_STORY", player.SystemTask.Animations.Keys);
            Assert.Same(player.SystemTask.Animations["STORY"], player.SystemTask.activeObjects.First().Data);
        }
    }
}
