/*
 * Pause menu screen for scripts, built on MenuScreen. The constructor subscribes MenuSelected to
 * the inherited Selected event. LoadContent then builds three localized entries and a ListPanel
 * sized to hold them. The selected index is mapped by the constants to resume, return to title or
 * exit the game. Opening it through ViewPauseMenuScreen requires the static SCREEN_MANAGER to be
 * assigned first. Draw dims the screens behind according to the transition position.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Screen;
using Screen.UI;
using Screen.Input;
using GameRuntime;

namespace Script.Screen
{
    /// <summary>
    /// スクリプト用ポーズ画面
    /// </summary>
    public class ScriptPauseMenuScreen : global::Screen.MenuScreen
    {
        /// <summary>
        /// These values must match the order in which LoadContent adds the entries: resume first,
        /// title second, exit third.
        /// </summary>
        private const int MENU_RETURN_GAME = 0;
        private const int MENU_RETURN_TITLE = 1;
        private const int MENU_EXIT_GAME = 2;


        /// <summary>
        /// Static and set outside this class. ViewPauseMenuScreen uses it without a null check.
        /// </summary>
        public static ScreenManager SCREEN_MANAGER;

        List<ListEntry> menuEntry;

        /// <summary>
        /// 初期化
        /// </summary>
        public ScriptPauseMenuScreen()
        {
            this.menuEntry = new List<ListEntry>();
            this.Selected += new EventHandler<SelectEntryEventArgs>(MenuSelected);
        }

        /// <summary>
        /// ロード
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            //メニュー項目
            this.menuEntry.Add(new ListEntry(MessageTable.Get("Pause.ReturnGame"), ScreenManager.Font, new Rectangle(16, 16, 100, 30), UIAlignment.TopLeft, Vector2.Zero, Color.White, Color.Black, transmsec, transmsec, new Vector2(0f, 0f)));
            this.menuEntry.Add(new ListEntry(MessageTable.Get("Pause.ReturnTitle"), ScreenManager.Font, new Rectangle(16, 16, 100, 30), UIAlignment.TopLeft, Vector2.Zero, Color.White, Color.Black, transmsec, transmsec, new Vector2(0f, -30f)));
            this.menuEntry.Add(new ListEntry(MessageTable.Get("Pause.ExitGame"), ScreenManager.Font, new Rectangle(16, 16, 100, 30), UIAlignment.TopLeft, Vector2.Zero, Color.White, Color.Black, transmsec, transmsec, new Vector2(0f, -60f)));

            // The height is 30 per entry plus 32, so three entries give 122. An x of 440 with
            // width 400 centres the panel on a 1280-wide screen.
            this.menuList = new ListPanel(new Rectangle(440, 275, 400, 30 * this.menuEntry.Count + 32), Color.White, new Color(0f,0f,0f,0.7f), transmsec, transmsec, new Vector2(0f, -50f), ExpandType.TopToButtom);
            this.menuList.ListViewSize = this.menuEntry.Count;
            for (int i = 0; i < this.menuEntry.Count; ++i)
            {
                this.menuList.AddComponent(this.menuEntry[i]);
            }
        }

        /// <summary>
        /// メニュー選択イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evt"></param>
        private void MenuSelected(object sender, SelectEntryEventArgs evt)
        {
            switch (evt.SelectedIndex)
            {
                // Resuming plays the cancel sound and closes the pause screen.
                case MENU_RETURN_GAME: AudioManager.PlaySE("CANCEL");
                    this.menuList.Dispose();
                    Exit();
                    break;
                // Returning to the title is delegated entirely to the title screen's static
                // helper.
                case MENU_RETURN_TITLE: ScriptTitleScreen.BackToTitle();
                    break;
                case MENU_EXIT_GAME: this.ScreenManager.ExitGame();
                    break;
            }
        }
        
        /// <summary>
        /// 戻る
        /// </summary>
        private void Exit()
        {
            this.menuList.Dispose();
            ExitScreen();
        }

        /// <summary>
        /// 画面描画
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;
            // The fade alpha is 0.5 when fully shown (TransitionPosition 0), 0 at the transition
            // midpoint, and negative beyond that.
            ScreenManager.FadeBackBufferToBlack((1 - TransitionPosition) - 0.5f);

            sb.Begin();
            if (this.menuList != null)
            {
                this.menuList.Draw(sb);
            }
            sb.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// ポーズ画面表示
        /// </summary>
        public static GameScreen ViewPauseMenuScreen()
        {
            // The screen is added for the manager's ControllingPlayer and returned to the caller.
            GameScreen screen = new ScriptPauseMenuScreen();
            SCREEN_MANAGER.AddScreen(screen, SCREEN_MANAGER.ControllingPlayer);
            return screen;
        }
    }
}
