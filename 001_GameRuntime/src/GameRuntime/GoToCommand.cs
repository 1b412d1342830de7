/*
 * Declares a jump command. Running it points the character state's current script and command
 * indices at TargetObject, so execution continues there. Clone copies the target through its own
 * Clone.
 */
using System.ComponentModel;

namespace GameRuntime
{
    /// <summary>
    /// 分岐コマンド
    /// </summary>
    [TypeConverter(typeof(PropertyDisplayConverter))]
    public class GoToCommand : LogicCommand
    {
        /// <summary>
        /// 対象オブジェクト
        /// </summary>
        public CommandReference TargetObject { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GoToCommand()
        {
        }

        /// <summary>
        /// ステータス更新
        /// </summary>
        /// <param name="stat">ステータス</param>
        public override bool UpdateState(CharacterState stat)
        {
            // 動作を直接保存
            base.UpdateState(stat);

            // With no target the indices stay as they are and false is returned, after the base
            // update has already run.
            if (this.TargetObject == null) { return false; } // NOTE: 途中で終わってもThrowネタにしない

            stat.CurrentScriptIdx = this.TargetObject.ScriptIdx;
            stat.CurrentCmdIdx = this.TargetObject.CommandIdx;

            return true;
        }

        public override AbstractCommand Clone()
        {
            GoToCommand cmd = new GoToCommand();
            if (this.TargetObject != null)
            {
                cmd.TargetObject = this.TargetObject.Clone();
            }
            return cmd;
        }

        public override string ToString()
        {
            CommandName cmdType = CommandName.GOTO;
            // Prints the target after "@", or a placeholder when none is set.
            if (TargetObject == null)
            {
                return string.Format("{0:D3}：{1} - <対象未設定>", Order, cmdType.ToString());
            }
            else
            {
                return string.Format("{0:D3}：{1} @{2}", Order, cmdType.ToString(), TargetObject);
            }
        }
    }
}
