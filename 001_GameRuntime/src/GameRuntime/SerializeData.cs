using System.Collections.Generic;

namespace GameRuntime
{
    /// <summary>
    /// シリアライズ用データ
    /// </summary>
    public struct SerializeData
    {
        /// <summary>
        /// key=value形式の文字列リスト
        /// </summary>
        public List<string> Strings;
    }
}
