/*
 * Drives a desktop Game1 through its menus and game modes with keys, mouse clicks and timed
 * frames, and checks scenes, scores and view sizes. DesktopFixture starts one game for the whole
 * collection and steps it until a GamePlayer component exists. It then records the scenes the
 * system task shows up to the title, and every DesktopTests instance reuses that one game. Each
 * test's constructor sends the back-to-title request and waits Settle frames, so every test begins
 * on the title. The tests that change the view size or the language put them back themselves, and
 * the constructor resets trial mode.
 */
extern alias Desktop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameRuntime.Tests
{
    /// <summary>002's Game1, started once and loaded (its loading runs on a thread while frames go on).</summary>
    public class DesktopFixture : IDisposable
    {
        public Desktop::XnaGame.Game1 Game { get; private set; }
        public GamePlayer Player { get; private set; }

        /// <summary>The scenes that the system task played from the start until the title, in order.</summary>
        public List<string> StartScenes { get; private set; }

        public DesktopFixture()
        {
            // Game1 lists Content/Script/ from the working folder, as when started from its own folder.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            GameHarness.OwnThread();
            Game = new Desktop::XnaGame.Game1();
            GameHarness.Start(Game);
            // GamePlayer only shows up among the components once loading has added it. If none
            // appears within 1000 frames, Player stays null and the next loop throws on
            // Player.SystemTask.
            for (int i = 0; i < 1000 && Player == null; i++)
            {
                GameHarness.Frame(Game);
                Player = Game.Components.OfType<GamePlayer>().FirstOrDefault();
            }
            StartScenes = new List<string>();
            // Stops once the last recorded scene ends with SCR_TITLE, so both SCR_TITLE and
            // ENG_SCR_TITLE count. The ?? "" covers the empty list, where LastOrDefault gives
            // null. The 1000-frame cap ends the loop even if the title never comes.
            for (int i = 0; i < 1000 && !(StartScenes.LastOrDefault() ?? "").EndsWith("SCR_TITLE"); i++)
            {
                GameHarness.Frame(Game);
                string scene = Scene(Player.SystemTask);
                // A scene is added only when it differs from the last entry, so a scene lasting
                // many frames is recorded once. A scene that returns after a different one is
                // recorded again.
                if (scene != null && scene != StartScenes.LastOrDefault()) StartScenes.Add(scene);
            }
        }

        /// <summary>The scene a task plays: the data of its first object.</summary>
        public static string Scene(GameTaskService task)
        {
            CharacterState first = task.activeObjects.FirstOrDefault();
            // Finds the animation key whose value equals the first active object's Data, for
            // example "ENG_STORY". First throws if no animation matches.
            return first == null ? null : task.Animations.First(a => a.Value == first.Data).Key;
        }

        /// <summary>The game is left to the process' end, as its window and sound device are.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// xUnit builds DesktopFixture once for every class in this collection and hands the same
    /// instance to each test class constructor.
    /// </summary>
    [CollectionDefinition("Desktop")]
    public class DesktopCollection : ICollectionFixture<DesktopFixture> { }

    [Collection("Desktop")]
    public class DesktopTests
    {
        readonly DesktopFixture fixture;
        readonly Desktop::XnaGame.Game1 game;
        readonly GamePlayer player;

        /// <summary>
        /// xUnit makes a new DesktopTests for each test, so this runs before every test.
        /// </summary>
        public DesktopTests(DesktopFixture fixture)
        {
            this.fixture = fixture;
            game = fixture.Game;
            player = fixture.Player;
            // Set again for every test because TrialModeFromTheGuideIsShownOnTheTitle turns it
            // off.
            Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = true;
            // Back to the title, as the pause menu's "to title" does.
            GameTaskService.VarSystem[25] = (int)SYS_INTERRUPT.REQ_GAME_EXIT;
            GameHarness.Frames(game, Settle);
        }

        /// <summary>Frames for a new scene to make its objects and start its Gero class.</summary>
        const int Settle = 30;

        /// <summary>
        /// "" in Japanese and "ENG_" otherwise, so the title scene is SCR_TITLE or ENG_SCR_TITLE.
        /// </summary>
        static string Prefix { get { return GameTaskService.IsJapanase ? "" : "ENG_"; } }

        static string Scene(GameTaskService task)
        {
            return DesktopFixture.Scene(task);
        }

        /// <summary>
        /// By default a key press is followed by Settle frames, enough for a new scene to start.
        /// Menu moves pass 1 instead.
        /// </summary>
        void Press(Keys key, int framesAfter = Settle)
        {
            GameHarness.Press(game, key);
            GameHarness.Frames(game, framesAfter);
        }

        /// <summary>Runs the game on for the given seconds in one-second steps.</summary>
        void Seconds(int seconds)
        {
            // Time is fed straight to player.Update as one-second GameTime steps rather than as 60
            // frames each. Seconds(62) is therefore 62 updates of one second each, followed by 2
            // real frames.
            GameHarness.Activate(game);
            for (int i = 0; i < seconds; i++)
            {
                player.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1)));
            }
            GameHarness.Frames(game, 2);
        }

        void ChooseOnTitle(int entry)
        {
            // Entry 0 is chosen by Enter alone. The tests use 0 for the arrange game, 1 for the
            // main game, 2 for how-to-play and 3 for credits.
            for (int i = 0; i < entry; i++) Press(Keys.Down, 1);
            Press(Keys.Enter);
        }

        [Fact]
        public void StartLoadsEveryScenePlaysStoryAndReachesTheTitle()
        {
            // Both the Japanese and the ENG_ story are loaded, whatever the current language.
            Assert.Contains("STORY", player.SystemTask.Animations.Keys);
            Assert.Contains("ENG_STORY", player.SystemTask.Animations.Keys);
            // Exactly two scenes were seen from start-up: the story, then the title.
            Assert.Equal(new[] { Prefix + "STORY", Prefix + "SCR_TITLE" }, fixture.StartScenes);
        }

        [Fact]
        public void TitleStartPlaysTheMainGameUntilTimeUpAndResultKeepsTheBestScore()
        {
            ChooseOnTitle(1);
            Assert.True(player.GameTaskMain.IsPlaying);
            Assert.False(player.SystemTask.IsPlaying);
            Assert.IsType<GeroNeko>(player.GameTaskMain.GameState);
            Assert.Equal(Prefix + "GAME_01", Scene(player.GameTaskMain));
            // Objects are told apart by the name of their current script. First throws if the
            // scene has no such object.
            CharacterState neko = player.GameTaskMain.activeObjects.First(s => s.Data.Scripts[s.CurrentScriptIdx].Name == "GERONEKO");
            CharacterState prey = player.GameTaskMain.activeObjects.First(s => s.Data.Scripts[s.CurrentScriptIdx].Name.StartsWith("Upet"));
            GameHarness.Frames(game, 3);
            // Placing the prey on the cat and calling CheckCollision forces a catch. The 40 frames
            // that follow let the score rise to at least 10.
            prey.Position = neko.Position;
            prey.CheckCollision(neko);
            GameHarness.Frames(game, 40);
            int score = GameTaskService.VarSystem[3];
            Assert.True(score >= 10);
            // The best score is set one below the current score, so the result screen must raise
            // it to exactly score.
            GameTaskService.VarSystem[4] = score - 1;
            Seconds(62);
            Assert.Equal(Prefix + "RESULT", Scene(player.GameTaskMain));
            GameHarness.Frames(game, 3);
            Assert.Equal(score, GameTaskService.VarSystem[4]);
            Press(Keys.Enter);                        // any key: back to the title
            Assert.Equal(Prefix + "SCR_TITLE", Scene(player.SystemTask));
            Assert.True(player.SystemTask.IsPlaying);
        }

        [Fact]
        public void ArrowsMoveThePlayerUntilAHazardHitsIt()
        {
            ChooseOnTitle(1);
            // Arrow keys move GERONEKO directly: one Right press must increase its X.
            CharacterState neko = player.GameTaskMain.activeObjects.First(s => s.Data.Scripts[s.CurrentScriptIdx].Name == "GERONEKO");
            float x = neko.Position.X;
            GameHarness.Press(game, Keys.Right);
            Assert.True(neko.Position.X > x);
            CharacterState hole = player.GameTaskMain.activeObjects.First(s => s.Data.Scripts[s.CurrentScriptIdx].Name == "ENEMY3");
            // Once GERONEKO is placed on ENEMY3 and 3 frames run, a Right press no longer moves
            // it.
            neko.Position = hole.Position;
            GameHarness.Frames(game, 3);
            Vector2 caught = neko.Position;
            GameHarness.Press(game, Keys.Right);
            Assert.Equal(caught, neko.Position);
        }

        [Fact]
        public void ArrangeModeLevelsUpThenTimesUpIntoBothBonusGamesThenResult()
        {
            ChooseOnTitle(0);
            // After 16 seconds of arrange play, VarTask[18] holds 1.
            Seconds(16);
            Assert.Equal(1, player.GameTaskMain.VarTask[18]);
            GameTaskService.VarSystem[25] = (int)SYS_INTERRUPT.REQ_GAME_EXIT;
            GameHarness.Frames(game, Settle);
            ChooseOnTitle(0);                            // a second arrange game starts at level 0
            Assert.IsType<GeroNekoArange01>(player.GameTaskMain.GameState);
            Assert.Equal(0, player.GameTaskMain.VarTask[18]);
            // 66 seconds run the arrange game's clock out, and 130 frames cover the TIME UP
            // display before the first bonus game.
            Seconds(66);
            GameHarness.Frames(game, 130);               // TIME UP is shown, then the bonus game
            Assert.IsType<GeroNekoBonusGame>(player.GameTaskMain.GameState);
            int score = GameTaskService.VarSystem[3];
            // DROP is set to 30 so the score must rise by exactly 30 when GERONEKO is placed on
            // ENEMY2.
            player.GameTaskMain.VarTask[(int)BonusVar.DROP] = 30;
            CharacterState neko = player.GameTaskMain.activeObjects.First(s => s.Data.Scripts[s.CurrentScriptIdx].Name == "GERONEKO");
            neko.Position = player.GameTaskMain.activeObjects.First(s => s.Data.Scripts[s.CurrentScriptIdx].Name == "ENEMY2").Position;
            GameHarness.Frames(game, 3);                 // caught: MISSED, and the drop bonus is scored
            Seconds(4);
            Assert.Equal(score + 30, GameTaskService.VarSystem[3]);
            GameHarness.Frames(game, 130);
            GeroNekoBonusGame2 bonus2 = Assert.IsType<GeroNekoBonusGame2>(player.GameTaskMain.GameState);
            neko = player.GameTaskMain.activeObjects.First(s => s.Data.Scripts[s.CurrentScriptIdx].Name == "GERONEKO");
            GameHarness.Press(game, Keys.Left);
            // Left mirrors the cat's sprite, and Right clears the mirroring.
            Assert.Equal(Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally, neko.SpriteEffects);
            GameHarness.Press(game, Keys.Right);
            Assert.Equal(Microsoft.Xna.Framework.Graphics.SpriteEffects.None, neko.SpriteEffects);
            score = GameTaskService.VarSystem[3];
            // A fresh Upet03 prey is added from the second bonus game's own data, so one catch can
            // be measured: it must add 10.
            CharacterState prey = player.GameTaskMain.AddObject(bonus2.Data, bonus2.GetScriptIdx("Upet03"), 0);
            GameHarness.Frames(game, 2);
            prey.Position = neko.Position;
            GameHarness.Frames(game, 40);                // any of the five prey is caught
            Assert.Equal(score + 10, GameTaskService.VarSystem[3]);
            Seconds(52);
            GameHarness.Frames(game, 130);
            Assert.Equal(Prefix + "RESULT", Scene(player.GameTaskMain));
        }

        [Fact]
        public void PauseResumesRetriesOrGoesBackToTitle()
        {
            ChooseOnTitle(1);
            // Resuming must keep this same GameState instance, while retrying must replace it with
            // a new GeroNeko.
            GameState first = player.GameTaskMain.GameState;
            Press(Keys.Escape);
            Assert.True(player.SystemTask.IsPlaying);
            Assert.False(player.GameTaskMain.IsPlaying);
            Assert.Equal(Prefix + "PAUSE", Scene(player.SystemTask));
            Press(Keys.Enter);                        // back to the game
            Assert.True(player.GameTaskMain.IsPlaying);
            Assert.Same(first, player.GameTaskMain.GameState);
            Press(Keys.Escape);
            Press(Keys.Down, 1);
            Press(Keys.Enter);                        // retry
            Assert.True(player.GameTaskMain.IsPlaying);
            Assert.NotSame(first, player.GameTaskMain.GameState);
            Assert.IsType<GeroNeko>(player.GameTaskMain.GameState);
            Press(Keys.Escape);
            Press(Keys.Up, 1);
            Press(Keys.Enter);                        // to title
            Assert.True(player.SystemTask.IsPlaying);
            Assert.Equal(Prefix + "SCR_TITLE", Scene(player.SystemTask));
        }

        [Fact]
        public void CreditHowToPlayAndPurchaseLeadBackToTheTitle()
        {
            ChooseOnTitle(3);
            Assert.Equal(Prefix + "CREDIT", Scene(player.SystemTask));
            Press(Keys.Enter);
            Assert.Equal(Prefix + "SCR_TITLE", Scene(player.SystemTask));
            ChooseOnTitle(2);
            Assert.Equal(Prefix + "HOWTOPLAY", Scene(player.SystemTask));
            Press(Keys.Enter);
            Assert.Equal(Prefix + "SCR_TITLE", Scene(player.SystemTask));
            // After credits and how-to-play, one Up from the title cursor lands on PURCHASE.
            // Choosing it leaves the title showing and the game task stopped.
            Press(Keys.Up);                              // wraps to PURCHASE
            Press(Keys.Enter);
            Assert.Equal(Prefix + "SCR_TITLE", Scene(player.SystemTask));
            Assert.False(player.GameTaskMain.IsPlaying);
        }

        [Fact]
        public void ShouldersResizeTheViewAndTheLanguageKeyRestartsBothTasks()
        {
            // R gives 90% of 1280x720, centred: 1280*0.9 = 1152 with (1280-1152)/2 = 64, and
            // 720*0.9 = 648 with (720-648)/2 = 36. L restores the full 1280x720.
            Press(Keys.R);
            Assert.Equal(new Rectangle(64, 36, 1152, 648), player.DRAW_REGION);
            Press(Keys.L);
            Assert.Equal(new Rectangle(0, 0, 1280, 720), player.DRAW_REGION);
            bool japanese = GameTaskService.IsJapanase;
            // Y flips the language and restarts the title. Prefix is read again, so the expected
            // scene follows the new language.
            Press(Keys.Y);
            Assert.NotEqual(japanese, GameTaskService.IsJapanase);
            Assert.Equal(Prefix + "SCR_TITLE", Scene(player.SystemTask));
            ChooseOnTitle(1);                            // the game task restarts in the new language too
            Assert.Equal(Prefix + "GAME_01", Scene(player.GameTaskMain));
            // Back to the title before the second Y, which puts the language back for later tests.
            GameTaskService.VarSystem[25] = (int)SYS_INTERRUPT.REQ_GAME_EXIT;
            GameHarness.Frames(game, Settle);
            Press(Keys.Y);
            Assert.Equal(japanese, GameTaskService.IsJapanase);
        }

        [Fact]
        public void TrialModeFromTheGuideIsShownOnTheTitle()
        {
            GameHarness.Frames(game, 10);
            // VarSystem[20] holds 1 while trial mode is simulated. After trial mode is turned off
            // and the title restarts, it holds 0 and TRIAL_LABEL is gone.
            Assert.Equal(1, GameTaskService.VarSystem[20]);
            Assert.Contains(player.SystemTask.activeObjects, s => s.Data.Scripts[s.CurrentScriptIdx].Name == "TRIAL_LABEL");
            Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = false;
            GameTaskService.VarSystem[25] = (int)SYS_INTERRUPT.REQ_GAME_EXIT;
            GameHarness.Frames(game, 10);
            Assert.Equal(0, GameTaskService.VarSystem[20]);
            Assert.DoesNotContain(player.SystemTask.activeObjects, s => s.Data.Scripts[s.CurrentScriptIdx].Name == "TRIAL_LABEL");
        }

        [Fact]
        public void LowResolutionRequestTogglesTheSmallView()
        {
            // isSD is private, so it is read by reflection. If the field is renamed, GetField
            // returns null and GetValue throws.
            var isSD = typeof(GamePlayer).GetField("isSD", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            bool before = (bool)isSD.GetValue(player);
            // Each REQ_SWITCH_SD request flips isSD, so sending it twice restores the starting
            // value.
            GameTaskService.VarSystem[25] = (int)SYS_INTERRUPT.REQ_SWITCH_SD;
            GameHarness.Frames(game, 2);
            Assert.NotEqual(before, (bool)isSD.GetValue(player));
            GameTaskService.VarSystem[25] = (int)SYS_INTERRUPT.REQ_SWITCH_SD;
            GameHarness.Frames(game, 2);
            Assert.Equal(before, (bool)isSD.GetValue(player));
        }

        [Fact]
        public void ReturnHeldOnCreditsStaysThere()
        {
            for (int i = 0; i < 3; i++) Press(Keys.Down, 1);
            // Enter stays held for Settle frames on the credit entry. Both checks confirm the held
            // key opens credits without also triggering their Back.
            GameHarness.Hold(Keys.Enter, () => GameHarness.Frames(game, Settle));
            Assert.Equal(Prefix + "CREDIT", Scene(player.SystemTask));
            GameHarness.Frames(game, Settle);
            Assert.Equal(Prefix + "CREDIT", Scene(player.SystemTask));
        }

        /// <summary>Clicks Credit's "Back" where the system screen (960x544, stretched into DRAW_REGION) draws it.</summary>
        void ClickCreditBack()
        {
            ChooseOnTitle(3);
            Assert.Equal(Prefix + "CREDIT", Scene(player.SystemTask));
            CharacterState back = player.SystemTask.activeObjects.First(s => s.Data.Scripts[s.CurrentScriptIdx].Name == "【項目】BACK");
            Rectangle region = player.DRAW_REGION;
            // Maps the point 10 past Back's corner from 960x544 screen space into DRAW_REGION,
            // multiplying before dividing. With Back at X 100 in the smaller view: 64 +
            // 110*1152/960 = 64 + 132 = 196. In the full view: 110*1280/960 = 140800/960, which
            // truncates to 146.
            GameHarness.Click(game, region.X + ((int)back.Position.X + 10) * region.Width / 960, region.Y + ((int)back.Position.Y + 10) * region.Height / 544);
            GameHarness.Frames(game, Settle);
            Assert.Equal(Prefix + "SCR_TITLE", Scene(player.SystemTask));
        }

        [Fact]
        public void ClickWhereCreditDrawsBackRunsItsReactionAlsoInTheSmallerView()
        {
            ClickCreditBack();
            Press(Keys.R);
            // The finally block restores the full view even if the second click fails, so later
            // tests keep the 1280x720 region.
            try
            {
                ClickCreditBack();
            }
            finally
            {
                Press(Keys.L);
            }
        }

        [Fact]
        public void EscapeOnTheTitleRequestsTheSystemExit()
        {
            // The title's task is run by hand so the request can be read before GamePlayer ends the game with it.
            bool asked = false;
            GameHarness.Hold(Keys.Escape, () =>
            {
                // Up to 10 one-frame updates of the system task alone, checking the interrupt slot
                // after each one.
                for (int i = 0; i < 10 && !asked; i++)
                {
                    player.SystemTask.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0)));
                    asked = GameTaskService.VarSystem[25] == (int)SYS_INTERRUPT.REQ_SYSTEM_EXIT;
                }
            });
            // Escape also confirmed the title's entry (GeroSelecter counts it): let that play out, then go back to the
            // title, so the next test starts clean.
            GameTaskService.VarSystem[25] = 0;
            // The assertion waits until after these resets, so a failure still leaves the game
            // back on the title.
            GameHarness.Frames(game, Settle);
            GameTaskService.VarSystem[25] = (int)SYS_INTERRUPT.REQ_GAME_EXIT;
            GameHarness.Frames(game, Settle);
            Assert.True(asked);
        }
    }
}
