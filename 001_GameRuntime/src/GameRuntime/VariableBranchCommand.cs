/*
 * Declares a command that reads Variable1 from the character state, sets it to or adds a second
 * operand, and writes the result back. The result is then compared with ConditionsValue, and when
 * the comparison holds, the state's script and command indices jump to TargetObject. The second
 * operand is Variable2 when UseVariable is set, otherwise CalcValue plus a random offset. Example:
 * Variable1 = 5, CalcValue = 3, Add and MoreThan 7 store 8 and jump.
 */
using System.ComponentModel;

namespace GameRuntime
{
    /// <summary>
    /// 変数操作コマンド
    /// </summary>
    [TypeConverter(typeof(PropertyDisplayConverter))]
    public class VariableBranchCommand : LogicCommand
    {
        /// <summary>
        /// 設定値
        /// </summary>
        public VariableReference Variable1 { get; set; }
        /// <summary>
        /// 設定値
        /// </summary>
        public VariableReference Variable2 { get; set; }
        /// <summary>
        /// 設定値を変数で指定するか
        /// </summary>
        public bool UseVariable { get; set; }
        /// <summary>
        /// 設定値の固定値指定
        /// </summary>
        public int CalcValue { get; set; }
        /// <summary>
        /// 設定値のランダム値幅（+-のランダム幅）
        /// </summary>
        public int CalcValueRand { get; set; }
        /// <summary>
        /// 演算タイプ
        /// </summary>
        public VariableOperationType OperationType { get; set; }
        /// <summary>
        /// 判定値
        /// </summary>
        public int ConditionsValue { get; set; }
        /// <summary>
        /// 演算判定タイプ
        /// </summary>
        public VariableEvalType EvalType { get; set; }
        /// <summary>
        /// 移動先参照
        /// </summary>
        public CommandReference TargetObject { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VariableBranchCommand()
        {
            // Both references exist from construction, so UpdateState and Clone use them without
            // null checks.
            this.Variable1 = new VariableReference();
            this.Variable2 = new VariableReference();
        }

        /// <summary>
        /// ステータス更新
        /// </summary>
        /// <param name="stat">ステータス</param>
        public override bool UpdateState(CharacterState stat)
        {
            // After the base update, a random offset is drawn with -|CalcValueRand| and
            // |CalcValueRand| + 1 as bounds, so -3 and 3 both give bounds -3 and 4. It is drawn
            // even when UseVariable leaves it unused.
            base.UpdateState(stat);
            // ランダム生成
            int randVal = rand.Next(-System.Math.Abs(CalcValueRand), System.Math.Abs(CalcValueRand) + 1);
            // 計算値決定
            int value1 = this.Variable1.GetValue(stat);
            int value2 = 0;             

            if (UseVariable)
            {
                value2 = this.Variable2.GetValue(stat);
            }
            else
            {
                value2 = CalcValue + randVal;
            }
            // 計算値
            switch (OperationType)
            {
                // An OperationType other than Set or Add leaves value1 as read, but it is still
                // written back.
                case VariableOperationType.Set:
                    value1 = value2;
                    break;
                case VariableOperationType.Add:
                    value1 += value2;
                    break;
            }
            this.Variable1.SetValue(stat, value1);
            // 分岐判定
            bool isConditional = false;
            switch (EvalType)
            {
                // None stops after the write with no branch; an EvalType not listed leaves the
                // condition false.
                case VariableEvalType.None: return true;
                case VariableEvalType.Equal: isConditional = (value1 == this.ConditionsValue); break;
                case VariableEvalType.MoreThan: isConditional = (value1 > this.ConditionsValue); break;
                case VariableEvalType.LessThan: isConditional = (value1 < this.ConditionsValue); break;
            }
            // 分岐
            if (isConditional)
            {
                // When the condition holds but no target is set, false is returned; the variable
                // has already been updated by then.
                if (TargetObject == null) { return false; } // NOTE: 途中で終わってもThrowネタにしない

                stat.CurrentScriptIdx = this.TargetObject.ScriptIdx;
                stat.CurrentCmdIdx = this.TargetObject.CommandIdx;
            }
            return true;
        }

        public override AbstractCommand Clone()
        {
            VariableBranchCommand cmd = new VariableBranchCommand();
            // Both references and the target are cloned, so the copy shares no reference object
            // with this command.
            cmd.Variable1 = this.Variable1.Clone();
            cmd.Variable2 = this.Variable2.Clone();
            cmd.UseVariable = this.UseVariable;
            cmd.CalcValue = this.CalcValue;
            cmd.CalcValueRand = this.CalcValueRand;
            cmd.OperationType = this.OperationType;
            cmd.ConditionsValue = this.ConditionsValue;
            cmd.EvalType = this.EvalType;
            if (this.TargetObject != null)
            {
                cmd.TargetObject = this.TargetObject.Clone();
            }
            return cmd;
        }

        public override string ToString()
        {
            CommandName cmdType = CommandName.分岐;
            if (TargetObject == null)
            { 
                return string.Format("{0:D3}：{1} - {2} <{3}> @<対象未設定>", Order, cmdType.ToString(), Variable1.ToString(), OperationType.ToString());
            }
            else
            {
                return string.Format("{0:D3}：{1} - {2} <{3}> @{4}", Order, cmdType.ToString(), Variable1.ToString(), OperationType.ToString(), TargetObject);
            }
        }
    }
}
