using Microsoft.Xna.Framework;
using System.ComponentModel;

namespace GameRuntime
{
    /// <summary>
    /// 条件コマンドの基底クラス
    /// </summary>
    [TypeConverter(typeof(PropertyDisplayConverter))]
    public abstract class LogicCommand : AbstractCommand
    {
        /// <summary>
        /// アクティブフレーム数
        /// </summary>
        public override int ActiveFrameNum { get { return 0; } set { return; } }
    }
}
