extern alias Psm;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace GameRuntime.Tests
{
    public class PsmTests
    {
        /// <summary>Kept to the process' end: a collected game would take the display connection down with it.</summary>
        static Psm::XnaGame.Game1 game;

        [Fact]
        public void LoadingOnTheFirstFramesPlaysStoryInJapanese()
        {
            // PlayStation Mobile lays the application's files under Application/ and starts from the folder above.
            string root = Path.Combine(Path.GetTempPath(), "psm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            Directory.CreateSymbolicLink(Path.Combine(root, "Application"), AppContext.BaseDirectory);
            string before = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(root);
            try
            {
                GameHarness.OwnThread();
                game = new Psm::XnaGame.Game1();
                GameHarness.Frames(game, 3);              // the logo, then the load
                GamePlayer player = game.Components.OfType<GamePlayer>().Single();
                GameHarness.Activate(game);
                GameHarness.Frames(game, 3);
                Assert.True(GameTaskService.IsJapanase);
                Assert.DoesNotContain("ENG_STORY", player.SystemTask.Animations.Keys);
                Assert.Same(player.SystemTask.Animations["STORY"], player.SystemTask.activeObjects.First().Data);
            }
            finally
            {
                Directory.SetCurrentDirectory(before);
            }
        }
    }
}
