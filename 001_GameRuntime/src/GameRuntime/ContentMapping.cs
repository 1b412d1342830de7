/*
 * Describes one content-loading entry (a file path, a managed content name, a description and a
 * sort key) and orders entries by that key. CompareTo lets a list of these entries be sorted by
 * Order, and ToString gives each entry a short label.
 */
using System;
namespace GameRuntime
{
    /// <summary>
    /// Contentロードのマッピング
    /// </summary>
    public class ContentMapping : IComparable
    {
        /// <summary>
        /// ソート時の順番
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// コンテンツロードのパス
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Managed部でのコンテンツ名
        /// </summary>
        public string ContentName { get; set; }

        /// <summary>
        /// コンテンツの説明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public ContentMapping() { }

        /// <summary>
        /// IComparableの実装.XMLファイルのOrderへアクセスするのに使用
        /// </summary>
        public int CompareTo(object obj)
        {
            // A null argument ranks this entry after it, as IComparable expects.
            if (obj == null)
                return 1;

            if (!(obj is ContentMapping))
                return 1;

            // Ascending by Order: 2 against 5 gives -3, so the entry with Order 2 sorts first.
            return this.Order - ((ContentMapping)obj).Order;
        }

        public override string ToString()
        {
            // Order is padded to two digits: Order 3 with Description "Title" and ContentName
            // "title" gives "03:Title<title>".
            return string.Format("{0:D2}:{1}<{2}>", this.Order, this.Description, this.ContentName);
        }
    }
}
