/*
 * Prepares a transition effect on a CharacterState. UpdateState first records the character's
 * current position, rotation, scale and color as the effect's starting values and copies the four
 * inherit flags. For each channel whose flag is cleared, it then sets a target: the End value plus
 * a random offset within ± its matching Rand value. Last, it switches the effect on with its
 * transition position at zero. Clone and ToString serve the command list that holds these
 * commands.
 */
using System;

namespace GameRuntime
{
    [System.ComponentModel.TypeConverter(typeof(PropertyDisplayConverter))]
    public class EffectCommand : AbstractCommand
    {
        [PropertyDisplayName("移動継承フラグ"), System.ComponentModel.Description("有効にすると移動値の影響を継承する。その場合、移動値の設定は無視される"), System.ComponentModel.Category("移動")]
        public bool MoveInherit { get; set; }

        [System.ComponentModel.Description("X移動の開始位置"), PropertyDisplayName("X移動の終端位置"), System.ComponentModel.Category("移動")]
        public float EndX { get; set; }

        /// <summary>
        /// Half-width of the random offset added to EndX. It is read only when MoveInherit is
        /// false.
        /// </summary>
        [PropertyDisplayName("X移動の終端位置(乱数)"), System.ComponentModel.Description("X移動の開始位置(乱数)"), System.ComponentModel.Category("移動")]
        public float EndXRand { get; set; }

        [System.ComponentModel.Category("移動"), PropertyDisplayName("Y移動の終端位置"), System.ComponentModel.Description("Y移動の開始位置")]
        public float EndY { get; set; }

        [System.ComponentModel.Category("移動"), PropertyDisplayName("Y移動の終端位置(乱数)"), System.ComponentModel.Description("Y移動の開始位置(乱数)")]
        public float EndYRand { get; set; }

        [PropertyDisplayName("回転継承フラグ"), System.ComponentModel.Description("有効にすると回転値の影響を継承する。その場合、回転値の設定は無視される"), System.ComponentModel.Category("回転")]
        public bool RotateInherit { get; set; }

        [System.ComponentModel.Description("回転の終端位置"), PropertyDisplayName("回転の終端位置"), System.ComponentModel.Category("回転")]
        public float EndRotation { get; set; }

        [System.ComponentModel.Description("回転の終端位置(乱数)"), PropertyDisplayName("回転の終端位置(乱数)"), System.ComponentModel.Category("回転")]
        public float EndRotationRand { get; set; }

        [System.ComponentModel.Description("有効にするとスケール値の影響を継承する。その場合、スケール値の設定は無視される"), System.ComponentModel.Category("スケール"), PropertyDisplayName("スケール継承フラグ")]
        public bool ScaleInherit { get; set; }

        [System.ComponentModel.Category("スケール"), System.ComponentModel.Description("スケールの終端位置"), PropertyDisplayName("スケールの終端位置")]
        public float EndScale { get; set; }

        [System.ComponentModel.Category("スケール"), System.ComponentModel.Description("スケールの終端位置(乱数)"), PropertyDisplayName("スケールの終端位置(乱数)")]
        public float EndScaleRand { get; set; }

        [PropertyDisplayName("カラー継承フラグ"), System.ComponentModel.Description("有効にするとカラー値の影響を継承する。その場合、カラー値の設定は無視される"), System.ComponentModel.Category("カラー")]
        public bool ColorInherit { get; set; }

        [System.ComponentModel.Category("カラー"), System.ComponentModel.Description("カラーの終端位置"), PropertyDisplayName("カラーの終端位置")]
        public Microsoft.Xna.Framework.Color EndColor { get; set; }

        [PropertyDisplayName("カラーの終端位置(乱数)"), System.ComponentModel.Category("カラー"), System.ComponentModel.Description("カラーの終端位置(乱数)")]
        public Microsoft.Xna.Framework.Color EndColorRand { get; set; }

        public EffectCommand()
        {
            // Every channel starts as inherited, so a new command sets no targets until a flag is
            // cleared. Scale 1 and white are the neutral targets used once a flag is cleared.
            this.MoveInherit = true;
            this.RotateInherit = true;
            this.ScaleInherit = true;
            this.ColorInherit = true;
            this.EndScale = 1f;
            this.EndColor = Microsoft.Xna.Framework.Color.White;
        }


        public override bool UpdateState(CharacterState stat)
        {
            base.UpdateState(stat);
            // Copies this command's ActiveFrameNum onto the state as EffectFrame.
            stat.EffectFrame = base.ActiveFrameNum;

            float f1f = 0f, f2f = 0f;
            int n1f = 0, n2f = 0;
            //効果開始時の値を格納
            stat.OrgPotision = stat.Position;
            stat.OrgRotation = stat.Rotation;
            stat.OrgScale = stat.CurScale;
            stat.OrgColor = stat.CurColor;
            //移動値の継承フラグ
            stat.InheritMove = this.MoveInherit;
            stat.InheritRotation = this.RotateInherit;
            stat.InheritScale = this.ScaleInherit;
            stat.InheritColor = this.ColorInherit;

            if (!this.MoveInherit)
            {
                // The float range is scaled by 10000 so an integer random draw can be used, with
                // the cast truncating toward zero. For example, EndXRand 2.5 gives n1f = 25000,
                // and a draw of -12345 becomes an offset of -1.2345.
                n1f = (int)(this.EndXRand * 10000f);
                n2f = (int)(this.EndYRand * 10000f);
                f1f = rand.Next(-n1f, n1f) / 10000f;
                f2f = rand.Next(-n2f, n2f) / 10000f;
                stat.MoveTrg = new Microsoft.Xna.Framework.Vector2(this.EndX + f1f, this.EndY + f2f);
            }
            if (!this.RotateInherit)
            {
                n1f = (int)(this.EndRotationRand * 10000f);
                f1f = rand.Next(-n1f, n1f) / 10000f;
                //ラジアン値で軌跡角設定
                stat.RotationTrg = Microsoft.Xna.Framework.MathHelper.ToRadians(this.EndRotation + f1f);
            }
            if (!this.ScaleInherit)
            {
                n1f = (int)(this.EndScaleRand * 10000f);
                f1f = rand.Next(-n1f, n1f) / 10000f;
                stat.ScaleTrg = this.EndScale + f1f;
            }
            if (!this.ColorInherit)
            {
                int a, r, g, b;

                // Color offsets are drawn per channel straight in 0–255 units, with no scaling.
                // For example, EndColor.A 200 with EndColorRand.A 30 draws an alpha near the range
                // 170 to 230.
                a = this.EndColor.A + rand.Next(-EndColorRand.A, EndColorRand.A);
                r = this.EndColor.R + rand.Next(-EndColorRand.R, EndColorRand.R);
                g = this.EndColor.G + rand.Next(-EndColorRand.G, EndColorRand.G);
                b = this.EndColor.B + rand.Next(-EndColorRand.B, EndColorRand.B);

                stat.ColorTrg = new Microsoft.Xna.Framework.Color(r, g, b, a);
            }
            // Resetting EffectTransPos to 0 starts the transition again from its beginning, even
            // when an earlier effect was still in progress.
            stat.EnableEffect = true;
            stat.EffectTransPos = 0;
            return true;
        }


        #region ICloneable メンバ
        /// <summary>
        /// Copies ActiveFrameNum and all fourteen properties declared in this class into a fresh
        /// instance. Color is a struct, so the color values are copied, not shared.
        /// </summary>
        public override AbstractCommand Clone()
        {
            var ret = new EffectCommand();
            ret.ActiveFrameNum = this.ActiveFrameNum;
            ret.ColorInherit = this.ColorInherit;
            ret.EndColor = this.EndColor;
            ret.EndColorRand = this.EndColorRand;
            ret.EndRotation = this.EndRotation;
            ret.EndRotationRand = this.EndRotationRand;
            ret.EndScale = this.EndScale;
            ret.EndScaleRand = this.EndScaleRand;
            ret.EndX = this.EndX;
            ret.EndXRand = this.EndXRand;
            ret.EndY = this.EndY;
            ret.EndYRand = this.EndYRand;
            ret.MoveInherit = this.MoveInherit;
            ret.RotateInherit = this.RotateInherit;
            ret.ScaleInherit = this.ScaleInherit;
            return ret;
        }
        #endregion


        public override string ToString()
        {
            CommandName t = CommandName.効果;
            // For example, Order 7 and ActiveFrameNum 30 give "007：効果 【30】".
            return string.Format("{0:D3}：{1} 【{2}】", Order, t.ToString(), ActiveFrameNum);
        }
    }

}
