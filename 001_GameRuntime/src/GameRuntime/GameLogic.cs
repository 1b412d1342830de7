/*
 * Three script logic commands with their editor copy and display behaviour. CommentCommand only
 * carries text and shows it as a divider line. EndCommand, when run, either rewinds a looping
 * script to command 0 or marks the state as disposing, and can also request a scene change that
 * removes the state from its service. ExtCommand creates a new CharacterState by reflection from a
 * type name, initializes it either from the running state's data or from a named entry in the
 * service's Animations, and registers it with the service. Each Clone builds a fresh instance and
 * copies that command's editable properties.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace GameRuntime
{
    /// <summary>
    /// コメントコマンド
    /// </summary>
    [TypeConverter(typeof(PropertyDisplayConverter))]
    public class CommentCommand : LogicCommand
    {
        /// <summary>
        /// コメント
        /// </summary>
        [PropertyDisplayName("コメント文字列")]
        [System.ComponentModel.Description("コメント文字列")]
        [System.ComponentModel.Category("コメント")]
        public string Comment { get; set; }

        public CommentCommand()
        {
        }

        /// <summary>
        /// クローン生成
        /// </summary>
        /// <returns></returns>
        public override AbstractCommand Clone()
        {
            CommentCommand av = new CommentCommand();
            av.Comment = this.Comment;
            return av;
        }

        /// <summary>
        /// 文字列取得
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // D3 pads Order to three digits: Order 7 with Comment "Boss" gives "007：【Boss】"
            // followed by the fixed rule of equals signs.
            return string.Format("{0:D3}：【{1}】=================================================", Order, Comment);
        }
    }

    /// <summary>
    /// タスク切り替え＆スクリプト終了コマンド
    /// </summary>
    [TypeConverter(typeof(PropertyDisplayConverter))]
    public class EndCommand : LogicCommand
    {
        /// <summary>
        /// Backing value for ActiveFrameNum. The constructor sets it to 1.
        /// </summary>
        private int disposingFrame;

        /// <summary>
        /// コマンド実行
        /// </summary>
        /// <param name="stat"></param>
        /// <returns></returns>
        public override bool UpdateState(CharacterState stat)
        {
            base.UpdateState(stat);

            // The current script is looked up by the state's script index so its IsLoop flag can
            // decide the outcome.
            CharacterScript scr = stat.Data.Scripts[stat.CurrentScriptIdx];

            // A looping script restarts from command 0; a non-looping one only flags the state as
            // disposing.
            if (scr.IsLoop)
            {
                stat.CurrentCmdIdx = 0;
            }
            else
            {
                stat.IsDisposing = true;
            }

            // The scene switch runs after the loop or dispose step whichever branch was taken. It
            // sets the service's next scene and flag, then removes this state from the service.
            if (!string.IsNullOrEmpty(this.TargetTaskName))
            {
                stat.Service.NextSceneName = this.TargetTaskName;
                stat.Service.nextFlg = true;
                stat.Service.RemoveObject(stat);
            }
            // Every path reports true.
            return true;
        }

        /// <summary>
        /// アクティブフレーム数
        /// <para> アクティブフレームはスクリプトが消えるまでの時間となるのでそういう設計にしておく </para>
        /// </summary>
        public override int ActiveFrameNum
        {
            get
            {
                return this.disposingFrame;
            }
            set
            {
                this.disposingFrame = value;
            }
        }

        /// <summary>
        /// ターゲットタスク名
        /// </summary>
        public string TargetTaskName { get; set; }

        public EndCommand()
        {
            this.ActiveFrameNum = 1;
            this.TargetTaskName = string.Empty;
        }

        /// <summary>
        /// クローン生成
        /// </summary>
        /// <returns></returns>
        public override AbstractCommand Clone()
        {
            EndCommand av = new EndCommand();
            av.TargetTaskName = this.TargetTaskName;
            return av;
        }

        /// <summary>
        /// 文字列取得
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            CommandName cmn = CommandName.終了;
            return string.Format("{0:D3}：{1} @ {2}", Order, cmn.ToString(), TargetTaskName);
        }
    }

    /// <summary>
    /// 拡張コマンド
    /// </summary>
    [TypeConverter(typeof(PropertyDisplayConverter))]
    public class ExtCommand : LogicCommand
    {
        /// <summary>
        /// Resolved with Type.GetType and cast to CharacterState. The name must therefore resolve
        /// to a CharacterState subclass, assembly-qualified unless the type lives where
        /// Type.GetType looks by default, and the class needs a parameterless constructor for
        /// Activator.
        /// </summary>
        public string ExtClassName { get; set; }

        /// <summary>
        /// InitDataで初期化するデータの名前
        /// </summary>
        public string ScriptDataName { get; set; }

        /// <summary>
        /// 初期化を行うデータのスクリプトIndex
        /// </summary>
        public int ScriptIdx { get; set; }

        public ExtCommand()
        {
            this.ExtClassName = string.Empty;
            this.ScriptDataName = string.Empty;
        }

        /// <summary>
        /// コマンド実行
        /// </summary>
        /// <param name="stat"></param>
        /// <returns></returns>
        public override bool UpdateState(CharacterState stat)
        {
            base.UpdateState(stat);
            // An empty class name spawns nothing and reports false.
            if (string.IsNullOrEmpty(ExtClassName)) return false;

            GameTaskService service = stat.Service;

            // タイプ取得
            Type type = Type.GetType(ExtClassName);
            // A class that cannot be found spawns nothing either.
            if (type == null) return false;

            // タイプからインスタンス生成
            CharacterState character = (CharacterState)Activator.CreateInstance(type);
            // The spawned state shares the spawner's service. Its starting script is ScriptIdx,
            // not the spawner's current script.
            character.Service = stat.Service;
            character.CurrentScriptIdx = ScriptIdx;

            // スクリプトデータから初期化を行う場合
            if (string.IsNullOrEmpty(ScriptDataName))
            {
                // 通常はこちらを使う
                character.Initialize(stat.Data);
            }
            else
            {
                // 先出しスクリプトの変数を扱いたい場合はこちらを使う
                character.Initialize(service.Animations[ScriptDataName]);
            }

            // The new state joins the service only after initialization has finished.
            service.AddObject(character);

            return true;
        }

        /// <summary>
        /// クローン生成
        /// </summary>
        /// <returns></returns>
        public override AbstractCommand Clone()
        {
            // All three configurable properties are copied. Order and the inherited settings are
            // not set here.
            ExtCommand av = new ExtCommand();
            av.ExtClassName = this.ExtClassName;
            av.ScriptDataName = this.ScriptDataName;
            av.ScriptIdx = this.ScriptIdx;
            return av;
        }

        /// <summary>
        /// 文字列取得
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            CommandName cmn = CommandName.拡張;
            // For example, Order 12 and class name "Foo" give "012：拡張 @ Foo".
            return string.Format("{0:D3}：{1} @ {2}", Order, cmn.ToString(), ExtClassName);
        }
    }
}
