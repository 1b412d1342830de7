/*
 * Base class for popup menu screens built around a ListPanel. A subclass must create menuList in
 * LoadContent, because Update and HandleInput use it without a null check. HandleInput turns
 * controller input into list actions. Cancel or pause closes the menu, up and down move the
 * selection with a sound, and select raises the Selected event with the list's current index,
 * which subclasses subscribe to.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Screen.UI;
using Screen.Input;
using GameRuntime;

namespace Screen
{
    /// <summary>
    /// メニュー画面系の基底クラス
    /// </summary>
    public class MenuScreen : GameScreen
    {
        /// <summary>
        /// メニューリスト
        /// </summary>
        protected ListPanel menuList;

        /// <summary>
        /// 選択時イベント
        /// </summary>
        public event EventHandler<SelectEntryEventArgs> Selected;

        /// <summary>
        /// メニュー選択内部処理イベント
        /// </summary>
        protected internal virtual void OnSelectEntry(SelectEntryEventArgs selectIdx)
        {
            // The raised event always carries menuList.SelectionIdx read at this moment, not the
            // argument passed in.
            if (this.Selected != null)
                this.Selected(this, new SelectEntryEventArgs(this.menuList.SelectionIdx));
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the 150 ms is already in place
        /// when the constructor copies it into both transition times. Changing it later does not
        /// alter those times.
        /// </summary>
        protected int transmsec = 150;

        protected Color backColor = new Color(0f, 0.2f, 0.7f, 0.7f);

        public MenuScreen()
        {
            // Both transition times are fixed at construction from transmsec, so opening and
            // closing each take 150 ms.
            this.IsPopup = true;
            this.TransitionOnTime = TimeSpan.FromMilliseconds(transmsec);
            this.TransitionOffTime = TimeSpan.FromMilliseconds(transmsec);
        }

        /// <summary>
        /// ロード
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            AudioManager.PlaySE("OPEN");
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            this.menuList.Update(gameTime, true);
        }

        /// <summary>
        /// 入力制御
        /// </summary>
        /// <param name="input"></param>
        public override void HandleInput(InputState input)
        {
            // Input is ignored unless the list is Active, for example while it is still expanding
            // or collapsing.
            if(this.menuList.State != UIState.Active) return;
            PlayerIndex p;
            if (input != null)
            {
                // Only the first matching action is handled per call, so cancel or pause outranks
                // movement and selection in the same frame.
                if (input.IsMenuCancel(ControllingPlayer, out p) ||
                    input.IsPauseGame(ControllingPlayer))
                {
                    AudioManager.PlaySE("CANCEL");
                    // The list is disposed before the screen begins its exit transition.
                    this.menuList.Dispose();
                    ExitScreen();
                }
                else if (input.IsMenuDown(ControllingPlayer))
                {
                    AudioManager.PlaySE("MOVE");
                    this.menuList.NextItem();
                }
                else if (input.IsMenuUp(ControllingPlayer))
                {
                    AudioManager.PlaySE("MOVE");
                    this.menuList.PrevItem();
                }
                else if (input.IsMenuSelect(ControllingPlayer, out p))
                {
                    OnSelectEntry(new SelectEntryEventArgs(this.menuList.SelectionIdx));
                }
            }
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = this.ScreenManager.SpriteBatch;
            sb.Begin();
            if (menuList != null)
            {
                this.menuList.Draw(sb);
            }
            sb.End();
            
            // The list is drawn in its own Begin/End pair before base drawing.
            base.Draw(gameTime);
        }
    }
}
