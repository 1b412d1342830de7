using System.ComponentModel;

namespace GameRuntime
{
    /// <summary>
    /// プロパティ表示用のコンバーター
    /// </summary>
    public class PropertyDisplayConverter : TypeConverter
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PropertyDisplayConverter()
        {
        }
    }
}
