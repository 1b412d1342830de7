/*
 * Two reference types used by script commands. CommandReference keeps a live script and command
 * pair alongside two stored indices. The public ScriptIdx and CommandIdx getters compute indices
 * from the live objects. Their setters only store raw numbers into scrIdx and cmdIdx, so a loaded
 * reference must have Initialize called with its CharacterData before the objects are usable.
 * VariableReference reads and writes one int in one of three stores chosen by VariableType: the
 * static GameTaskService.VarSystem, the state's service VarTask, or the state's own VarStat.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;

namespace GameRuntime
{
    /// <summary>
    /// コマンド参照クラス
    /// </summary>
    [TypeConverter(typeof(PropertyDisplayConverter))]
    public class CommandReference
    {
        /// <summary>
        /// The live target script is XmlIgnore, so only the numeric indices reach the serialized
        /// form.
        /// </summary>
        [XmlIgnore]
        public CharacterScript trgScript;

        /// <summary>
        /// Holds whatever the ScriptIdx setter received; Initialize reads it, and the ScriptIdx
        /// getter never does.
        /// </summary>
        [XmlIgnore]
        public int scrIdx;

        [XmlIgnore]
        public AbstractCommand trgCmd;

        [XmlIgnore]
        public int cmdIdx;

        [XmlIgnore]
        public string TargetName
        {
            get
            {
                if (this.trgScript == null) return "設定なし";
                return this.trgScript.Name;
            }
        }

        /// <summary>
        /// The getter reports the live script's Order, not scrIdx, so writing a value and reading
        /// it back can give different numbers until Initialize has run.
        /// </summary>
        public int ScriptIdx
        {
            get
            {
                if (this.trgScript == null) return 0;

                // A negative Order is treated as a script that no longer belongs to the data. The
                // reference drops it and reports 0 from then on.
                if (this.trgScript.Order < 0)
                {
                    this.trgScript = null;
                    return 0;
                }
                return this.trgScript.Order;
            }
            set
            {
                this.scrIdx = value;
            }
        }

        public int CommandIdx
        {
            get
            {
                // The index is found by searching the script's command list on every read, so it
                // follows reordering. A missing script or command gives 0.
                if (this.trgCmd == null || this.trgScript == null) return 0;
                int idx = this.trgScript.Commands.IndexOf(this.trgCmd);

                // If the command was removed from its script, both halves of the reference are
                // cleared together. The pair never points at a script without a command.
                if (idx < 0)
                {
                    this.trgScript = null;
                    this.trgCmd = null;
                    return 0;
                }
                return idx;
            }
            set
            {
                this.cmdIdx = value;
            }
        }

        public CommandReference()
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="data"></param>
        public void Initialize(CharacterData data)
        {
            // Stored indices are resolved against the supplied data here. The null check only
            // covers a null entry in Scripts, not an index outside its range.
            this.trgScript = data.Scripts[this.scrIdx];
            if (this.trgScript == null) return;
            this.trgCmd = this.trgScript.Commands[this.cmdIdx];
        }

        /// <summary>
        /// 文字列取得
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // With no command, CommandIdx always returns 0 here, so an unset reference shows as
            // "設定なし:0".
            if (this.trgCmd == null)
            {
                return string.Format("{0}:{1}", this.TargetName, this.CommandIdx);
            }
            else if (this.trgCmd is CommentCommand)
            {// コメント専用表示
                // A comment command shows its plain text after the script name, instead of its
                // divider-style ToString.
                return string.Format("{0}:{1}", this.TargetName, ((CommentCommand)this.trgCmd).Comment);
            }
            return string.Format("{0}:{1}", this.TargetName, this.trgCmd.ToString());
        }

        /// <summary>
        /// クローン生成
        /// </summary>
        /// <returns></returns>
        public CommandReference Clone()
        {
            // The copy is shallow: the clone shares the same script and command objects and copies
            // both stored indices.
            CommandReference av = new CommandReference();
            av.trgScript = this.trgScript;
            av.scrIdx = this.scrIdx;
            av.trgCmd = this.trgCmd;
            av.cmdIdx = this.cmdIdx;
            return av;
        }
    }

    /// <summary>
    /// 変数参照クラス
    /// </summary>
    [TypeConverter(typeof(PropertyDisplayConverter))]
    public class VariableReference
    {
        /// <summary>
        /// 変数インデックス
        /// </summary>
        public int VarIdx { get; set; }

        public VariableType VariableType { get; set; }

        public VariableReference()
        {
        }

        /// <summary>
        /// 値設定
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(CharacterState stat, int value)
        {
            // A VariableType outside the three handled cases writes nothing.
            switch (this.VariableType)
            {
                case VariableType.システム:
                    GameTaskService.VarSystem[VarIdx] = value;
                    break;
                case VariableType.タスク:
                    stat.Service.VarTask[VarIdx] = value;
                    break;
                case VariableType.ｽｸﾘﾌﾟﾄ:
                    stat.VarStat[VarIdx] = value;
                    break;
            }
        }

        /// <summary>
        /// 値取得
        /// </summary>
        /// <param name="stat"></param>
        /// <returns></returns>
        public int GetValue(CharacterState stat)
        {
            switch (this.VariableType)
            {
                case VariableType.システム:
                    return GameTaskService.VarSystem[VarIdx];
                case VariableType.タスク:
                    return stat.Service.VarTask[VarIdx];
                case VariableType.ｽｸﾘﾌﾟﾄ:
                    return stat.VarStat[VarIdx];
            }
            // Any VariableType not matched above reads as 0.
            return 0;
        }

        /// <summary>
        /// 文字列取得
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // For example, type タスク with VarIdx 3 gives "タスク:3".
            return string.Format("{0}:{1}", this.VariableType.ToString(), VarIdx);
        }

        /// <summary>
        /// クローン生成
        /// </summary>
        /// <returns></returns>
        public VariableReference Clone()
        {
            VariableReference av = new VariableReference();
            av.VarIdx = this.VarIdx;
            av.VariableType = this.VariableType;
            return av;
        }
    }
}
