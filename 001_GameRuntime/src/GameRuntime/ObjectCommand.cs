/*
 * Declares a command that spawns a new character object as a child CharacterState sharing the
 * parent's data. The child starts at the script and command that TargetObject names. Its draw
 * order, position and optional parent sync come from this command's fields, with a random jitter
 * added to the offset. The child is linked into the parent's ChildStatList and into the parent's
 * GameTaskService through AddObject. CollisionCommand reuses this logic through inheritance.
 */
using System.ComponentModel;
using Microsoft.Xna.Framework;

namespace GameRuntime
{
    /// <summary>
    /// オブジェクト発生コマンド
    /// </summary>
    [TypeConverter(typeof(PropertyDisplayConverter))]
    public class ObjectCommand : LogicCommand
    {
        /// <summary>
        /// X位置
        /// </summary>
        [CategoryAttribute("位置"), PropertyDisplayName("X位置"), DescriptionAttribute("発生オフセット位置（X）")]
        public int OffsetX { get; set; }

        /// <summary>
        /// Y位置
        /// </summary>
        [CategoryAttribute("位置"), PropertyDisplayName("Y位置"), DescriptionAttribute("発生オフセット位置（Y）")]
        public int OffsetY { get; set; }

        /// <summary>
        /// X位置
        /// </summary>
        [CategoryAttribute("位置"), PropertyDisplayName("X位置乱数"), DescriptionAttribute("発生オフセット位置（X）")]
        public int OffsetXRand { get; set; }

        /// <summary>
        /// Y位置
        /// </summary>
        [CategoryAttribute("位置"), PropertyDisplayName("Y位置（乱数幅）"), DescriptionAttribute("発生オフセット位置（Y）")]
        public int OffsetYRand { get; set; }
        /// <summary>
        /// 親オブジェクトに同期するか
        /// </summary>
        public bool IsParentSync { get; set; }

        /// <summary>
        /// スクリーン位置か
        /// </summary>
        public bool IsScreenPos { get; set; }

        /// <summary>
        /// オフセット位置
        /// </summary>
        public Vector2 OffsePose { get { return new Vector2(OffsetX, OffsetY); } }

        /// <summary>
        /// 対象オブジェクト
        /// </summary>
        [CategoryAttribute("その他"), PropertyDisplayName("発生オブジェクト"), DescriptionAttribute("発生オブジェクト情報")]
        public CommandReference TargetObject { get; set; }

        /// <summary>
        /// オーダー種別
        /// </summary>
        public OrderType OrderType { get; set; }

        /// <summary>
        /// オーダー値
        /// </summary>
        public int SelectOrder { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ObjectCommand()
        {
        }

        /// <summary>
        /// ステータス更新
        /// </summary>
        /// <param name="stat">ステータス</param>
        public override bool UpdateState(CharacterState stat)
        {
            // The base update runs before the target check, so it happens even when nothing is
            // spawned. With no target, nothing is created and false is returned.
            base.UpdateState(stat);
            
            if (this.TargetObject == null) 
            { 
                return false; 
            }
            GameTaskService service = stat.Service;

            // The child reuses the parent's Data and keeps a link back to the parent through
            // ParentStat.
            CharacterState newStat = new CharacterState(stat.Data);
            newStat.CurrentScriptIdx = this.TargetObject.ScriptIdx;
            newStat.CurrentCmdIdx = this.TargetObject.CommandIdx;
            newStat.IsParentSync = this.IsParentSync;
            newStat.ParentStat = stat;

            // 新規インスタンスのOrderの設定
            switch (this.OrderType)
            {
                // Order is relative to the parent's: with a parent order of 50, 奥 gives 40 and 手前
                // gives 60. 指定 ignores the parent and uses SelectOrder. Any other OrderType leaves
                // the order set by the CharacterState constructor.
                case OrderType.奥: newStat.Order = stat.Order - 10; break;
                case OrderType.手前: newStat.Order = stat.Order + 10; break;
                case OrderType.指定: newStat.Order = this.SelectOrder; break;
            }

            // 位置乱数
            int rndx=0, rndy=0;
            // The jitter uses -OffsetXRand and OffsetXRand as bounds, so a width of 0 gives equal
            // bounds of 0. The same values feed both the position and ParentOffsetPos.
            rndx = rand.Next(-OffsetXRand, OffsetXRand);
            rndy = rand.Next(-OffsetYRand, OffsetYRand);

            // 親子関係
            if (this.IsParentSync)
            {
                // With parent sync, the offset is stored separately in ParentOffsetPos. The
                // starting position is the offset itself for screen positions, or the parent's
                // position otherwise.
                if (this.IsScreenPos)
                {
                    newStat.Position = new Vector2(OffsetX + rndx, OffsetY + rndy);
                }
                else 
                {
                    newStat.Position = stat.Position;
                }
                newStat.ParentOffsetPos = new Vector2(OffsetX + rndx, OffsetY + rndy);
            }
            else
            {
                // Without sync the offset is applied once, either as a screen position or added to
                // the parent's position. Example: a parent at (100,50) with offsets (10,-5) and no
                // jitter gives (110,45).
                if (this.IsScreenPos)
                {
                    newStat.Position = new Vector2(OffsetX + rndx, OffsetY + rndy);
                }
                else
                {
                    newStat.Position = stat.Position + new Vector2(OffsetX + rndx, OffsetY + rndy);
                }
            }
            // The child joins the parent's child list before being handed to the service.
            stat.ChildStatList.Add(newStat);
            service.AddObject(newStat);
            return true;
        }

        public override AbstractCommand Clone()
        {
            // Copies every field, and clones TargetObject so the copy does not share it.
            ObjectCommand cmd = new ObjectCommand();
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

        public override string ToString()
        {
            CommandName cmdType = CommandName.OBJ;
            if (this.TargetObject == null)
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
