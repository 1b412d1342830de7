using System;
using GameRuntime;
using Xunit;

namespace GameRuntime.Tests
{
    public class CharacterScriptTests
    {
        static readonly TimeSpan Frame = new TimeSpan(CharacterState.ElapsedTick);

        static CharacterState Load()
        {
            CharacterData data = GamePlayer.LoadCharactorScriptFile("Data/Steps.xml");
            data.Initialize();
            return new CharacterState(data);
        }

        [Fact]
        public void WaitFramesThenGoToThenLoop()
        {
            CharacterState state = Load();

            state.Update(Frame, Frame);
            Assert.Equal("a", state.DrawCmd.Name);
            // 3 frames of wait before the GoTo runs
            state.Update(Frame, Frame);
            state.Update(Frame, Frame);
            Assert.Equal(0, state.CurrentScriptIdx);
            state.Update(Frame, Frame);
            Assert.Equal(1, state.CurrentScriptIdx);
            Assert.Equal(1, state.CurrentCmdIdx);

            state.Update(Frame, Frame);
            Assert.Equal("b", state.DrawCmd.Name);
            // the looping script comes back to its head
            state.Update(Frame, Frame);
            Assert.Equal(1, state.CurrentCmdIdx);
            Assert.False(state.IsDisposing);
        }

        [Fact]
        public void ScriptWithoutLoopEndsByDisposing()
        {
            CharacterState state = Load();
            state.CurrentScriptIdx = 2;

            state.Update(Frame, Frame);
            Assert.False(state.IsDisposing);
            state.Update(Frame, Frame);
            Assert.True(state.IsDisposing);
        }
    }
}
