using System;
using System.Collections.Generic;
using Example;
using Microsoft.Xna.Framework;
using Screen.UI;
using Xunit;

namespace GameRuntime.Tests
{
    /// <summary>The rules the screens rest on: a panel's fade and a game screen's states, stepped one 60th of a second a frame.</summary>
    public class ScreenRuleTests
    {
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));

        [Fact]
        public void AClosingPanelTakesItsItemsOutWithIt()
        {
            Container panel = new Container { TransitionOnTime = TimeSpan.FromSeconds(0.5), TransitionOffTime = TimeSpan.FromSeconds(0.5) };
            Container item = new Container();
            panel.AddComponent(item);
            for (int i = 0; i < 40; i++) panel.Update(Frame, true);
            panel.Dispose();
            for (int i = 0; i < 40; i++) panel.Update(Frame, true);
            Assert.Equal(UIState.TransitionOff, item.State);
            Assert.Equal(0f, item.TransitionPosition);
        }

        [Fact]
        public void RetryResetsTheStageOnceThenPlayGoesOn()
        {
            ExampleInnerScreen screen = new ExampleInnerScreen { Flags = new List<int>(new int[500]) };
            screen.Flags[16] = 1;                       // GAME_RETRY
            screen.Update(Frame, false, false);         // reset, then paused
            screen.Update(Frame, false, false);         // GAME_PAUSE is clear: the pause ends
            screen.Update(Frame, false, false);
            Assert.Equal(1, screen.Flags[12]);          // DIRECT_DRAW: the game is active
        }
    }
}
