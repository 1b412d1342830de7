/*
 * Runs the title screen as a small state machine over the shared script engine, which plays the
 * title script behind the menu. The first active Update pushes a press-start screen. When that
 * screen exits, the menu is enabled and takes input, and a menu choice either opens another screen
 * (with this one left in the selected state) or hands the engine to a new ScriptScreen running
 * another script. Update, HandleInput and Draw each branch on the state field. The static members
 * let other code open a return-to-title dialog and listen for the return through a static event.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Screen.Input;
using Screen;
using Screen.UI;
using GameRuntime;

namespace Script.Screen
{
    /// <summary>
    /// タイトル画面
    /// </summary>
    public class ScriptTitleScreen : ScriptScreen
    {
        #region プロパティ
        /// <summary>
        /// BackToTitle reads this static to add its dialog, so it has to be assigned before that
        /// method is called.
        /// </summary>
        public static ScreenManager SCREEN_MANAGER;
        #endregion

        #region フィールド
        private ListPanel titleMenuPanel;
        /// <summary>
        /// This field selects what Update, HandleInput and Draw do, and the menu event handlers
        /// change it.
        /// </summary>
        private TitleScreenState state;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Starting in PRESS_START makes the first active Update push the press-start screen.
        /// </summary>
        public ScriptTitleScreen(ScriptEngine engine)
            : this(engine, TitleScreenState.PRESS_START)
        {
        }

        public ScriptTitleScreen(ScriptEngine engine, TitleScreenState state)
        {
            // The screen fades in over half a second and leaves with no fade-out.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
            this.engine = engine;
            this.state = state;
        }

        public override void LoadContent()
        {
            Game game = ScreenManager.Game;
            // An existing ContentManager is kept, so a new one is only made the first time content
            // loads.
            if (Content == null)
            {
                Content = new ContentManager(game.Services);
                Content.RootDirectory = "Content";
            }
            // The menu is built before the engine loads the title script with this screen as its
            // host, so the panel exists before any engine callback.
            InitTitleMenu();
            engine.Initialize(this, "Script/SCR_TITLE");
        }
        #endregion

        #region タイトルメニュー
        /// <summary>
        /// タイトルメニューの初期化
        /// </summary>
        private void InitTitleMenu()
        {
            // ListViewSize is set to seven, which matches the seven entries added below.
            titleMenuPanel = new ListPanel(new Rectangle(128, 360, 500, 235), 100, new Vector2(0f, 50f), ExpandType.TopLeftToButtomRight);
            titleMenuPanel.ListViewSize = 7;
            // メニュー項目の作成
            ListEntry entry_01 = new ListEntry(MessageTable.Get("Title.StartGame"), ScreenManager.Font, new Rectangle(16, 16, 1000, 30), UIAlignment.TopLeft, Vector2.Zero, Color.White, Color.Black, 0, 0, Vector2.Zero);
            ListEntry entry_02 = new ListEntry(MessageTable.Get("Title.StartGame2"), ScreenManager.Font, new Rectangle(16, 16, 1000, 30), UIAlignment.TopLeft, Vector2.Zero, Color.White, Color.Black, 0, 0, Vector2.Zero);
            ListEntry entry_03 = new ListEntry(MessageTable.Get("Title.StartGame3"), ScreenManager.Font, new Rectangle(16, 16, 1000, 30), UIAlignment.TopLeft, Vector2.Zero, Color.White, Color.Black, 0, 0, Vector2.Zero);
            ListEntry entry_04 = new ListEntry(MessageTable.Get("Title.StartGame4"), ScreenManager.Font, new Rectangle(16, 16, 1000, 30), UIAlignment.TopLeft, Vector2.Zero, Color.White, Color.Black, 0, 0, Vector2.Zero);
            ListEntry entry_05 = new ListEntry(MessageTable.Get("Title.Config"), ScreenManager.Font, new Rectangle(16, 16, 1000, 30), UIAlignment.TopLeft, Vector2.Zero, Color.White, Color.Black, 0, 0, Vector2.Zero);
            ListEntry entry_06 = new ListEntry(MessageTable.Get("Title.Credit"), ScreenManager.Font, new Rectangle(16, 16, 1000, 30), UIAlignment.TopLeft, Vector2.Zero, Color.White, Color.Black, 0, 0, Vector2.Zero);
            ListEntry entry_07 = new ListEntry(MessageTable.Get("Title.ExitGame"), ScreenManager.Font, new Rectangle(16, 16, 1000, 30), UIAlignment.TopLeft, Vector2.Zero, Color.White, Color.Black, 0, 0, Vector2.Zero);
            // コマンド項目
            // ゲームを始める
            entry_01.Selected += new EventHandler<SelectEntryEventArgs>(GameStartSelected);
            // ゲームを始める2
            entry_02.Selected += new EventHandler<SelectEntryEventArgs>(GameStartSelected2);
            // ゲームを始める3
            entry_03.Selected += new EventHandler<SelectEntryEventArgs>(GameStartSelected3);
            // ゲームを始める4
            entry_04.Selected += new EventHandler<SelectEntryEventArgs>(GameStartSelected4);
            // オプション
            entry_05.Selected += new EventHandler<SelectEntryEventArgs>(OptionSelected);
            // クレジット
            entry_06.Selected += new EventHandler<SelectEntryEventArgs>(CreditSelected);
            //ゲームを終了する
            entry_07.Selected += new EventHandler<SelectEntryEventArgs>(ExitGameSelected);
            // The order of AddComponent calls sets the order NextItem and PrevItem move through
            // and which handler goes with each position.
            titleMenuPanel.AddComponent(entry_01);
            titleMenuPanel.AddComponent(entry_02);
            titleMenuPanel.AddComponent(entry_03);
            titleMenuPanel.AddComponent(entry_04);
            titleMenuPanel.AddComponent(entry_05);
            titleMenuPanel.AddComponent(entry_06);
            titleMenuPanel.AddComponent(entry_07);
            titleMenuPanel.IsFrameEnable = false;
        }

        #endregion

        #region Update
        /// <summary>
        /// このスクリーンが更新される際にトリガーされる
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The state moves to PRESS_START_WAIT in the same step, so the press-start screen is
            // pushed once and not again on later frames.
            if (ScreenState == ScreenState.Active && state == TitleScreenState.PRESS_START)
            {
                var newScreen = new PressStartScreen();
                // When the press-start screen exits, StartButtonPressed switches this screen to
                // MENU_SELECT.
                newScreen.Exited += StartButtonPressed;
                ScreenManager.AddScreen(newScreen, null);
                state = TitleScreenState.PRESS_START_WAIT;
            }

            // While waiting for start, and after a choice that keeps this screen, control falls to
            // the default branch, so the script keeps running. The menu panel only updates in
            // MENU_SELECT.
            switch (this.state)
            {
                case TitleScreenState.MENU_SELECT:
                    titleMenuPanel.Update(gameTime, true);
                    // false is passed for coveredByOtherScreen whatever the real value is, so the
                    // base update is not told this screen is covered.
                    base.Update(gameTime, otherScreenHasFocus, false);

                    break;
                case TitleScreenState.MENU_SELECTED:
                default:
                    // 通常だったらここは書いて無いが、このゲームには特殊処理的な物がある。
                    try
                    {
                        // Exceptions from the base update are caught here and only their stack
                        // trace is printed, so this branch does not throw out of Update.
                        base.Update(gameTime, otherScreenHasFocus, false);
                    }
                    catch (Exception Stack)
                    {
                        Console.WriteLine(Stack.StackTrace);
                    }

                    // GAME_START only breaks, so after a game start neither the base update nor
                    // the panel runs.
                    goto case TitleScreenState.GAME_START;

                case TitleScreenState.GAME_START:

                    break;
            }
        }
        #endregion

        #region HandleInput
        /// <summary>
        /// ユーザー入力に従う
        /// </summary>
        public override void HandleInput(InputState input)
        {

            // Without a controlling player, input is read for player one.
            PlayerIndex controllingPlayer = ControllingPlayer != null ? ControllingPlayer.Value : PlayerIndex.One;
            PlayerIndex playerIdx = PlayerIndex.One;
            // Menu input is only handled in MENU_SELECT. Each branch returns, so one action is
            // taken per frame, checked in the order down, up, select, cancel.
            if (this.state == TitleScreenState.MENU_SELECT)
            {
                if (input.IsMenuDown(controllingPlayer))
                {
                    GameRuntime.AudioManager.PlaySE("MOVE");

                    titleMenuPanel.NextItem();
                    return;
                }
                if (input.IsMenuUp(controllingPlayer))
                {
                    GameRuntime.AudioManager.PlaySE("MOVE");

                    titleMenuPanel.PrevItem();
                    return;
                }
                if (input.IsMenuSelect(controllingPlayer, out playerIdx))
                {
                    // The panel acts on its current entry, and the Selected handlers attached in
                    // InitTitleMenu respond to the choice.
                    titleMenuPanel.OnSelectListEntry();
                    return;
                }
                if (input.IsMenuCancel(controllingPlayer, out playerIdx))
                {
                    GameRuntime.AudioManager.PlaySE("CANCEL");

                    // Cancel goes back to the press-start state instead of leaving the screen.
                    this.ReturnToTitle();
                    return;
                }
            }
        }
        #endregion

        #region Draw
        /// <summary>
        /// このスクリーンがユーザー・インターフェースの一部をどのようにレンダリングするかを制御
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The engine's innerDraw runs before spriteBatch.Begin, outside the batch used for the
            // rest of the frame.
            ScreenManager.Game.GraphicsDevice.Clear(Color.Black);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            engine.innerDraw(gameTime);

            spriteBatch.Begin();
            switch (this.state)
            {
                // Every state draws the engine. Only MENU_SELECT also draws the menu, after the
                // engine, so the menu appears on top.
                case TitleScreenState.MENU_SELECT:
                    engine.Draw(spriteBatch, gameTime);
                    titleMenuPanel.Draw(spriteBatch);
                    break;

                case TitleScreenState.GAME_START:
                    engine.Draw(spriteBatch, gameTime);
                    break;

                case TitleScreenState.MENU_SELECTED:
                default:
                    engine.Draw(spriteBatch, gameTime);
                    break;
            }
            spriteBatch.End();
        }
        #endregion

        #region メニューのイベント
        /// <summary>
        /// タイトルシーンのスタートボタンが押下されました
        /// </summary>
        private void StartButtonPressed(object sender, PlayerIndexEventArgs evt)
        {
            // Player listeners are notified before the menu becomes active and a storage selection
            // is requested.
            OnChangePlayer(evt);
            state = TitleScreenState.MENU_SELECT;
            GameRuntime.StrageManager.StrageSelectRequest();
        }

        /// <summary>
        /// ゲームを始めるが押下
        /// </summary>
        private void GameStartSelected(object sender, SelectEntryEventArgs evt)
        {
            GameRuntime.AudioManager.PlaySE("SELECT");
            // The new screen gets the same engine, which exits its title script first. This screen
            // then exits, the new one is added and its exit is routed back through SubMenueExited.
            ScriptScreen newScreen = new ScriptScreen("Script/SCR_GAME", engine);
            engine.Exit();
            ExitScreen();
            ScreenManager.AddScreen(newScreen, ControllingPlayer);
            newScreen.Exited += SubMenueExited;
            // GAME_START stops the base update from running this screen's script any further.
            state = TitleScreenState.GAME_START;
        }

        /// <summary>
        /// ゲームを始めるが押下
        /// </summary>
        private void GameStartSelected2(object sender, SelectEntryEventArgs evt)
        {
            GameRuntime.AudioManager.PlaySE("SELECT");
            // Same sequence as GameStartSelected with the second game script.
            ScriptScreen newScreen = new ScriptScreen("Script/SCR_GAME2", engine);
            engine.Exit();
            ExitScreen();
            ScreenManager.AddScreen(newScreen, ControllingPlayer);
            newScreen.Exited += SubMenueExited;
            state = TitleScreenState.GAME_START;
        }

        /// <summary>
        /// ゲームを始めるが押下
        /// </summary>
        private void GameStartSelected3(object sender, SelectEntryEventArgs evt)
        {
            GameRuntime.AudioManager.PlaySE("SELECT");
            // Same sequence as GameStartSelected with the third game script.
            ScriptScreen newScreen = new ScriptScreen("Script/SCR_GAME3", engine);
            engine.Exit();
            ExitScreen();
            ScreenManager.AddScreen(newScreen, ControllingPlayer);
            newScreen.Exited += SubMenueExited;
            state = TitleScreenState.GAME_START;
        }

        /// <summary>
        /// ゲームを始めるが押下
        /// </summary>
        private void GameStartSelected4(object sender, SelectEntryEventArgs evt)
        {
            GameRuntime.AudioManager.PlaySE("SELECT");
            // Same sequence as GameStartSelected with the fourth game script.
            ScriptScreen newScreen = new ScriptScreen("Script/SCR_GAME4", engine);
            engine.Exit();
            ExitScreen();
            ScreenManager.AddScreen(newScreen, ControllingPlayer);
            newScreen.Exited += SubMenueExited;
            state = TitleScreenState.GAME_START;
        }

        /// <summary>
        /// オプションが押下
        /// </summary>
        private void OptionSelected(object sender, SelectEntryEventArgs evt)
        {
            // The config screen is created from the current save data. This screen and the engine
            // stay as they are, and MENU_SELECTED keeps the script updating while the menu panel
            // stops.
            var newScreen = ScriptEngineConfigScreen.ViewScriptEngineConfigScreen(GameRuntime.StrageManager.SaveData);
            newScreen.Exited += SubMenueExited;
            state = TitleScreenState.MENU_SELECTED;
        }

        /// <summary>
        /// 制作クレジットが押下
        /// </summary>
        private void CreditSelected(object sender, SelectEntryEventArgs evt)
        {
            GameRuntime.AudioManager.PlaySE("SELECT");
            // The title script is exited before the credit screen takes the shared engine. Demo
            // mode is switched on for the credit screen before it is added.
            engine.Exit();

            ScriptScreen newScreen = new ScriptScreen("Script/SCR_CREDIT", engine);
            newScreen.EnableDemoMode = true;
            ExitScreen();
            ScreenManager.AddScreen(newScreen, ControllingPlayer);
            newScreen.Exited += SubMenueExited;
            state = TitleScreenState.MENU_SELECTED;
        }

        /// <summary>
        /// ゲームを終了するが押下
        /// </summary>
        private void ExitGameSelected(object sender, SelectEntryEventArgs evt)
        {
            // ExitGame returns the screen it opens, so its exit can also be routed back to the
            // title.
            var newScreen = ScreenManager.ExitGame();
            newScreen.Exited += SubMenueExited;
            state = TitleScreenState.MENU_SELECTED;
        }

        /// <summary>
        /// Any sub screen's exit raises the static return-to-title event with the exiting player
        /// and then saves storage.
        /// </summary>
        private void SubMenueExited(object sender, PlayerIndexEventArgs evt)
        {
            OnBackToTitle(evt);
            GameRuntime.StrageManager.SaveStrage();
        }

        /// <summary>
        /// メニューに戻る
        /// </summary>
        private void ReturnToTitle()
        {
            // The state is set before the press-start screen is added, which stops Update from
            // pushing a second one.
            state = TitleScreenState.PRESS_START_WAIT;
            GameScreen newScreen = new PressStartScreen();
            newScreen.Exited += StartButtonPressed;
            ScreenManager.AddScreen(newScreen, null);
        }


        #endregion

        #region メニューに戻る確認ダイアログ
        /// <summary>
        /// Index 0 of the dialog is Yes and index 1 is No, which is the order BackToTitleSelected
        /// switches on. The dialog is returned so the caller can attach its own handlers.
        /// </summary>
        public static GameScreen BackToTitle()
        {
            GameRuntime.AudioManager.PlaySE("SELECT");
            List<string> dialogMenu = new List<string>();
            dialogMenu.Add(GameRuntime.MessageTable.Get("Dialog.Yes"));
            dialogMenu.Add(GameRuntime.MessageTable.Get("Dialog.No"));
            SelectDialog dialog = new SelectDialog(GameRuntime.MessageTable.Get("Dialog.ReturnTitle"), dialogMenu, new Vector2(640f, 340f), 1);
            dialog.Selected += BackToTitleSelected;
            SCREEN_MANAGER.AddScreen(dialog, SCREEN_MANAGER.ControllingPlayer);
            return dialog;
        }

        public static void BackToTitleSelected(object sender, SelectEntryEventArgs evt)
        {
            // Yes raises the return-to-title event with no player. No only plays the cancel sound,
            // and any other index does nothing.
            switch (evt.SelectedIndex)
            {
                case 0:
                    GameRuntime.AudioManager.PlaySE("SELECT");
                    OnBackToTitle(null);
                    break;
                case 1:
                    GameRuntime.AudioManager.PlaySE("CANCEL");
                    break;
            }
        }
        #endregion

        #region 他スクリーンへのイベント
        /// <summary>
        /// A Player Index Event、コントローラー制御クラスに呼ばれるイベント
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> ChangePlayer;
        /// <summary>
        /// The event is raised only when it has subscribers, with this screen as sender.
        /// </summary>
        protected internal virtual void OnChangePlayer(PlayerIndexEventArgs playerIdx)
        {
            if (ChangePlayer != null)
            {
                ChangePlayer(this, playerIdx);
            }
        }
        /// <summary>
        /// A Player Index Event、コントローラー制御クラスに呼ばれるイベント
        /// </summary>
        public static event EventHandler<PlayerIndexEventArgs> BackToTitleEvt;
        /// <summary>
        /// The event is static, so every subscriber hears it no matter which screen raises it, and
        /// the sender is always null.
        /// </summary>
        protected internal static void OnBackToTitle(PlayerIndexEventArgs playerIdx)
        {
            if (BackToTitleEvt != null)
            {
                BackToTitleEvt(null, playerIdx);
            }
        }
        #endregion
    }
}
