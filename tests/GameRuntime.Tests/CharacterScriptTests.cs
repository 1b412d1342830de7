/*
 * Checks the character script interpreter by loading scripts from the XML data, stepping a
 * CharacterState one fixed frame at a time and reading its script and command indices, variables,
 * children and disposal. Tests that register the state with a GameTaskService also see how it
 * spawns objects and ends a scene. The last test drives a ScriptManager animation built by hand.
 */
using System;
using System.Linq;
using GameRuntime;
using Xunit;

namespace GameRuntime.Tests
{
    public class CharacterScriptTests
    {
        /// <summary>
        /// One frame is CharacterState.ElapsedTick ticks, passed to Update as both time arguments,
        /// so each call is worth one frame of script time.
        /// </summary>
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

            // The first update draws image a. The next two wait, so the script index stays 0, and
            // the fourth update's GoTo moves to script 1 at command 1.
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
            // Script 2 has no loop: the first update runs its command, and the second finds the
            // script ended and marks the state disposing.
            state.CurrentScriptIdx = 2;

            state.Update(Frame, Frame);
            Assert.False(state.IsDisposing);
            state.Update(Frame, Frame);
            Assert.True(state.IsDisposing);
        }
    
        /// <summary>
        /// Unlike Load, this registers the state with the given service, so spawned children and
        /// scene changes land there. It also starts the state at the named script found by
        /// GetScriptIdx.
        /// </summary>
        static CharacterState Rules(GameTaskService service, string script)
        {
            CharacterData data = GamePlayer.LoadCharactorScriptFile("Data/Rules.xml");
            data.Initialize();
            CharacterState state = new CharacterState(data);
            state.CurrentScriptIdx = state.GetScriptIdx(script);
            service.AddObject(state);
            return state;
        }

        [Fact]
        public void VariableBranchSetsAddsComparesAndJumps()
        {
            // OPS trace: var0 is set to 5, then 3 is added to reach 8, and the equal test jumps to
            // JUMPED. There var1 becomes 2, the 2 > 2 test fails so the script stays, and 2 < 3
            // then jumps to LESS.
            CharacterState state = Rules(new GameTaskService(), "OPS");
            state.Update(Frame, Frame);
            Assert.Equal(5, state.VarStat[0]);
            state.Update(Frame, Frame);
            Assert.Equal(8, state.VarStat[0]);
            Assert.Equal(state.GetScriptIdx("JUMPED"), state.CurrentScriptIdx);   // 8 == 8
            state.Update(Frame, Frame);
            Assert.Equal(2, state.VarStat[1]);
            Assert.Equal(state.GetScriptIdx("JUMPED"), state.CurrentScriptIdx);   // 2 > 2 does not hold
            state.Update(Frame, Frame);
            Assert.Equal(state.GetScriptIdx("LESS"), state.CurrentScriptIdx);     // 2 < 3
        }

        [Fact]
        public void ObjectCommandPlacesChildrenBehindInFrontOrAtAnOrder()
        {
            GameTaskService service = new GameTaskService();
            CharacterState parent = Rules(service, "PARENT");
            // Three updates create three children with orders 90, 110 and 50, behind the parent,
            // in front of it and at an explicit order. Each child is also in the service's active
            // objects.
            for (int i = 0; i < 3; i++) parent.Update(Frame, Frame);
            Assert.Equal(new[] { 90, 110, 50 }, parent.ChildStatList.Select(c => c.Order));
            Assert.All(parent.ChildStatList, c => Assert.Contains(c, service.activeObjects));
        }

        [Fact]
        public void CollisionReactionJumpsAndSpawnsThenEndChangesTheScene()
        {
            GameTaskService service = new GameTaskService();
            CharacterState state = Rules(service, "TOUCH");
            state.Update(Frame, Frame);
            // A touch at (20,20) misses and one at (5,5) hits. The next update reacts by jumping
            // to GONE and spawning a child, so the service then holds the state and that child.
            state.CheckCollision(20, 20);
            Assert.False(state.isHitCollision);
            state.CheckCollision(5, 5);
            state.Update(Frame, Frame);
            Assert.Equal(state.GetScriptIdx("GONE"), state.CurrentScriptIdx);
            Assert.Equal(2, service.activeObjects.Count);                         // the spawned child
            // Two more updates end the script. The scene name then ends in NEXT and no active
            // object is left.
            state.Update(Frame, Frame);
            state.Update(Frame, Frame);
            Assert.EndsWith("NEXT", service.NextSceneName);
            Assert.Empty(service.activeObjects);
        }

        [Fact]
        public void CommandsLeftUnsetAreSkipped()
        {
            GameTaskService service = new GameTaskService();
            CharacterState state = Rules(service, "UNSET");
            // Three updates pass a BGM command with no name and an Ext command naming an unknown
            // class. Neither adds an object, so the state is the only active one.
            for (int i = 0; i < 3; i++) state.Update(Frame, Frame);   // BGM with no name, Ext with an unknown class
            Assert.Single(service.activeObjects);
            state.CheckCollision(5, 5);
            // After the hit, the go-to with no target leaves the script index as it was and only
            // moves the command index on to 4.
            state.Update(Frame, Frame);                                 // a go-to with no target moves nowhere
            Assert.Equal(state.GetScriptIdx("UNSET"), state.CurrentScriptIdx);
            Assert.Equal(4, state.CurrentCmdIdx);
        }

        [Fact]
        public void AnEnglishSceneThatEmptiesWithNoNextSceneKeepsItsTaskPlaying()
        {
            // IsJapanase is static, so this setting carries into every later test in the process.
            GameTaskService.IsJapanase = false;
            GameTaskService service = new GameTaskService();
            Rules(service, "LESS");
            // Three service updates end the LESS script and then the scene. With no next scene
            // name, the objects are cleared but the service keeps playing.
            for (int i = 0; i < 3; i++) service.Update(new Microsoft.Xna.Framework.GameTime(Frame, Frame));   // its script ends, then the scene
            Assert.Empty(service.activeObjects);
            Assert.True(service.IsPlaying);
        }

        [Fact]
        public void AnimationShowsItsFirstPartForItsIntervalAndStopsOnAFinalEvent()
        {
            AnimationScript once = new AnimationScript("ONCE", false);
            once.ScriptParts.Add(new ScriptImage("a", 100, Microsoft.Xna.Framework.Vector2.Zero));
            once.ScriptParts.Add(new ScriptEvent("done"));
            // Parts built by hand get no frame number, so the event part is set to frame 1 here.
            once.ScriptParts[1].FrameIndex = 1;                          // as SpriteScript numbers its parts
            SpriteScript sprite = new SpriteScript();
            sprite.Animations.Add("ONCE", once);
            ScriptManager manager = new ScriptManager(sprite);
            int fired = 0;
            manager.AnimeNotice += (s, e) => fired++;
            manager.FrameName = "ONCE";
            manager.Update(Frame, Frame);
            // After the first update part 0 is still shown, since it holds for its 100 ms
            // interval.
            Assert.Equal(0, manager.FrameIndex);                         // part 0 waits its 100 ms
            // Six more frames move past part 0 onto the final event, which fires AnimeNotice once
            // and leaves the non-looping manager inactive.
            for (int i = 0; i < 6; i++) manager.Update(Frame, Frame);
            Assert.Equal(1, fired);
            Assert.False(manager.IsActive);
        }
    }
}
