/*
 * Menu dialog built on MenuScreen. The constructor stores the message, the items, the anchor and
 * the start index. LoadContent builds an optional message label and a ListPanel sized to the
 * visible rows. When an entry is chosen, the base reports it before the list is disposed and the
 * screen exits.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Screen.UI;
using Screen.Input;

namespace Screen
{
    /// <summary>
    /// 選択ダイアログ (メッセージと選択肢の一覧)
    /// 選ぶと Selected を通知して閉じる
    /// </summary>
    public class SelectDialog : MenuScreen
    {
        private string message;
        private List<string> items;
        private Vector2 position;
        private int selectedIdx;
        private int viewSize;
        private Label messageLabel;

        /// <summary>
        /// 一度に見せる選択肢の数
        /// </summary>
        public int ViewSize { set { viewSize = value; } }

        public SelectDialog(List<string> items, Vector2 position, int selectedIdx)
            : this(null, items, position, selectedIdx)
        {
        }

        /// <param name="message">選択肢の上に出すメッセージ</param>
        /// <param name="items">選択肢</param>
        /// <param name="position">ダイアログの上辺の中央</param>
        /// <param name="selectedIdx">最初に選ばれている選択肢</param>
        public SelectDialog(string message, List<string> items, Vector2 position, int selectedIdx)
        {
            this.message = message;
            this.items = items;
            this.position = position;
            this.selectedIdx = selectedIdx;
            // Defaults to showing every item. The ViewSize setter takes effect only if it is used
            // before LoadContent, which reads the value to size the panel.
            this.viewSize = items.Count;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            SpriteFont font = ScreenManager.Font;
            // The list is 400 px wide, centred on position.X, and 30 px tall per visible row plus
            // 32; three rows give a height of 122.
            Rectangle bounds = new Rectangle((int)position.X - 200, (int)position.Y, 400, 30 * viewSize + 32);
            if (!string.IsNullOrEmpty(message))
            {
                // The message sits 40 px above the list, in a 30 px high strip of the same width.
                messageLabel = new Label(message, font, new Rectangle(bounds.X, bounds.Y - 40, bounds.Width, 30), UIAlignment.TopLeft, transmsec, Vector2.Zero);
            }
            this.menuList = new ListPanel(bounds, Color.White, backColor, transmsec, transmsec, new Vector2(0f, -50f), ExpandType.TopToButtom);
            this.menuList.ListViewSize = viewSize;
            for (int i = 0; i < items.Count; ++i)
            {
                this.menuList.AddComponent(new ListEntry(items[i], font, new Rectangle(16, 16, 100, 30), UIAlignment.TopLeft, Vector2.Zero, Color.White, Color.Black, transmsec, transmsec, new Vector2(0f, -30f * i)));
            }
            // 最初の選択位置まで送る (表示範囲も合わせて動く)
            for (int i = 0; i < selectedIdx && i < items.Count - 1; i++)
            {
                // The cap at Count - 1 keeps an out-of-range start on the last item: selectedIdx 5
                // with 3 items gives two NextItem calls.
                this.menuList.NextItem();
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (messageLabel != null)
            {
                // The label is not part of the menu list, so it is updated here on its own.
                messageLabel.Update(gameTime, true);
            }
        }

        /// <summary>
        /// 選んだら通知して閉じる
        /// </summary>
        protected internal override void OnSelectEntry(SelectEntryEventArgs selectIdx)
        {
            // The base call comes first, so the choice is reported before the list is disposed and
            // the screen starts to exit.
            base.OnSelectEntry(selectIdx);
            this.menuList.Dispose();
            ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            if (messageLabel != null)
            {
                SpriteBatch sb = ScreenManager.SpriteBatch;
                // The label is drawn in its own batch before base.Draw, so the list draws over it.
                sb.Begin();
                messageLabel.Draw(sb);
                sb.End();
            }
            base.Draw(gameTime);
        }
    }
}
