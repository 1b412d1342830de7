using System;

namespace Screen.Input
{
    /// <summary>
    /// 選択イベントの引数クラス
    /// </summary>
    public class SelectEntryEventArgs : EventArgs
    {
        /// <summary>
        /// 選択インデックス番号を取得する
        /// </summary>
        public int SelectedIndex { get { return index; } }

        /// <summary>
        /// インスタンスコンストラクタ
        /// </summary>
        public SelectEntryEventArgs(int index)
        {
            // Stores the index chosen by the player; SelectedIndex is read-only after
            // construction.
            this.index = index;
        }

        // 選択したインデックス番号
        int index;
    }
}
