/*
 * Declares a command that, when run, only records itself as the character's current collision
 * command. The recorded command is later acted on through Reaction, which can jump the script to
 * GoToObject, spawn an object through the inherited ObjectCommand logic, or do both. The hit area
 * is kept as four integers, and CollisionRect presents them as one Rectangle for XML serialization
 * and copying. Clone produces an independent copy that includes the inherited spawn settings.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace GameRuntime
{
    /// <summary>
    /// 判定コマンド
    /// </summary>
    [TypeConverter(typeof(PropertyDisplayConverter))]
    public class CollisionCommand : ObjectCommand
    {
        /// <summary>
        /// 判定エリア
        /// </summary>
        [XmlIgnore]
        public int RectX { get; set; }
        [XmlIgnore]
        public int RectY { get; set; }
        [XmlIgnore]
        public int RectWidth { get; set; }
        [XmlIgnore]
        public int RectHeight { get; set; }
        /// <summary>
        /// The four XmlIgnore integers are the real storage, and CollisionRect is what gets
        /// serialized. The getter rebuilds a Rectangle from them on every read, and the setter
        /// splits the incoming value back into them, so both views always agree.
        /// </summary>
        public Rectangle CollisionRect { get {
            rect = new Rectangle(RectX, RectY, RectWidth, RectHeight);
            return rect;
        } set {
            rect = value;
            RectX = rect.X;
            RectY = rect.Y;
            RectWidth = rect.Width;
            RectHeight = rect.Height; }
        }

        /// <summary>
        /// GoTo有効フラグ
        /// </summary>
        [CategoryAttribute("その他"), PropertyDisplayName("スクリプト移動有効フラグ")]
        public bool IsGoTo { get; set; }

        /// <summary>
        /// オブジェクト発生有効フラグ
        /// </summary>
        [CategoryAttribute("その他"), PropertyDisplayName("オブジェクト発生有効フラグ")]
        public bool IsObject { get; set; }

        /// <summary>
        /// 対象オブジェクト
        /// </summary>
        [CategoryAttribute("その他"), PropertyDisplayName("移動先オブジェクト"), DescriptionAttribute("移動先オブジェクト情報")]
        public CommandReference GoToObject { get; set; }

        /// <summary>
        /// Holds only the last Rectangle built or assigned through CollisionRect; no other member
        /// reads it.
        /// </summary>
        private Rectangle rect = new Rectangle();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CollisionCommand()
        {
        }

        /// <summary>
        /// ステータス更新
        /// </summary>
        /// <param name="stat">ステータス</param>
        public override bool UpdateState(CharacterState stat)
        {
            // コマンドを保存
            stat.CollCmd = this;

            // Storing the command cannot fail, so success is always reported.
            return true;
        }

        public override AbstractCommand Clone()
        {
            CollisionCommand cmd = new CollisionCommand();
            // Copying through CollisionRect passes all four area values at once.
            cmd.CollisionRect = this.CollisionRect;
            cmd.IsGoTo = this.IsGoTo;
            cmd.IsObject = this.IsObject;
            if (this.GoToObject != null)
            {
                cmd.GoToObject = this.GoToObject.Clone();
            }
            // The remaining lines repeat ObjectCommand's copy, so the clone spawns the same object
            // when IsObject is set.
            cmd.OffsetX = this.OffsetX;
            cmd.OffsetY = this.OffsetY;
            cmd.OffsetXRand = this.OffsetXRand;
            cmd.OffsetYRand = this.OffsetYRand;
            cmd.OrderType = this.OrderType;
            cmd.SelectOrder = this.SelectOrder;
            cmd.IsParentSync = this.IsParentSync;
            cmd.IsScreenPos = this.IsScreenPos;
            if (this.TargetObject != null)
            {
                cmd.TargetObject = this.TargetObject.Clone();
            }
            return cmd;
        }

        /// <summary>
        /// 当たり判定処理
        /// </summary>
        /// <param name="collision">判定エリア</param>
        public bool CheckCollision(Rectangle collision)
        {
            return false;
        }

        /// <summary>
        /// 反対対応処理
        /// </summary>
        /// <param name="stat">状態</param>
        public void Reaction(CharacterState stat)
        {
            // GO TO動作
            // A go-to with no target set moves nowhere.
            if (this.IsGoTo && this.GoToObject != null)
            {
                // The jump is applied to the state before any spawn below. The spawned child still
                // takes its own indices from TargetObject, while the parent continues from the
                // go-to target.
                stat.CurrentScriptIdx = this.GoToObject.ScriptIdx;
                stat.CurrentCmdIdx = this.GoToObject.CommandIdx;
            }
            if (this.IsObject)
            {
                // Calls ObjectCommand.UpdateState, which spawns a child from TargetObject. With no
                // TargetObject it spawns nothing and returns false, and that result is ignored
                // here.
                base.UpdateState(stat);
            }
        }

        public override string ToString()
        {
            CommandName cmdType = CommandName.判定;
            // Builds a summary of the form "OBJ => @... / GOTO => <対象未設定> / ". It lists the spawn
            // target and then the go-to target, with a placeholder for each one that is unset.
            string otherInfo = "";
            if (TargetObject != null)
            { 
                otherInfo += string.Format("OBJ => @{0}] / ", TargetObject); 
            }
            else 
            {
                otherInfo += "OBJ => <対象未設定> / ";
            }
            if (GoToObject != null) 
            { 
                otherInfo += string.Format("GOTO => @{0} / ", GoToObject); 
            }
            else
            {
                otherInfo += "GOTO => <対象未設定> / ";
            }
            return string.Format("{0:D3}：{1} - {2}", Order, cmdType.ToString(), otherInfo);
        }

    }
}
