/*
 * Defines a motion command that overwrites a character state's move, acceleration, rotation and
 * rotational acceleration, each with an optional random spread. Each of the six values has its own
 * inherit flag. While a flag is set, the state's current value is left alone; when it is cleared,
 * UpdateState writes the configured value plus a random offset. The command is displayed through
 * PropertyDisplayConverter, grouped into move, acceleration and rotation categories.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;

namespace GameRuntime
{
    /// <summary>
    /// 動きコマンド
    /// </summary>
    [TypeConverter(typeof(PropertyDisplayConverter))]
    public class KineticCommand : AbstractCommand
    {
        /// <summary>
        /// 有効フレーム数
        /// </summary>
        public override int ActiveFrameNum
        {
            // The frame count is fixed at 0 and the setter discards what it is given, so the copy
            // in Clone has no effect.
            get { return 0; }
            set { }
        }

        #region 移動
        [Description("有効にすると移動値の影響を継承する。その場合、移動値の設定は無視される")]
        [Category("移動")]
        [PropertyDisplayName("移動継承フラグ(X)")]
        public bool MoveXInherit { get; set; }

        [PropertyDisplayName("移動継承フラグ(Y)")]
        [Description("有効にすると移動値の影響を継承する。その場合、移動値の設定は無視される")]
        [Category("移動")]
        public bool MoveYInherit { get; set; }

        [Description("X軸移動量")]
        [Category("移動")]
        [PropertyDisplayName("X移動")]
        public float MoveX { get; set; }

        [PropertyDisplayName("Y移動")]
        [Description("Y軸移動量")]
        [Category("移動")]
        public float MoveY { get; set; }

        [PropertyDisplayName("X移動(乱数)")]
        [Description("X軸移動量の±乱数幅")]
        [Category("移動")]
        public float RandMoveX { get; set; }

        [Category("移動")]
        [PropertyDisplayName("Y移動(乱数)")]
        [Description("Y軸移動量の±乱数幅")]
        public float RandMoveY { get; set; }
        #endregion

        #region 加速度
        [Category("加速度")]
        [PropertyDisplayName("加速度継承フラグX")]
        [Description("有効にすると加速度影響を継承する。その場合、加速度値の設定は無視される")]
        public bool AccelXInherit { get; set; }

        [PropertyDisplayName("加速度継承フラグY")]
        [Category("加速度")]
        [Description("有効にすると加速度影響を継承する。その場合、加速度値の設定は無視される")]
        public bool AccelYInherit { get; set; }

        [Description("X加速度量")]
        [Category("加速度")]
        [PropertyDisplayName("X加速度")]
        public float AccelX { get; set; }

        [Description("Y加速度量")]
        [PropertyDisplayName("Y加速度")]
        [Category("加速度")]
        public float AccelY { get; set; }

        [Description("X加速度量の±乱数幅")]
        [Category("加速度")]
        [PropertyDisplayName("X加速度(乱数)")]
        public float RandAccelX { get; set; }

        [Category("加速度")]
        [Description("Y加速度量の±乱数幅")]
        [PropertyDisplayName("Y加速度(乱数)")]
        public float RandAccelY { get; set; }
        #endregion

        #region 回転
        [Category("回転")]
        [PropertyDisplayName("回転継承フラグ")]
        [Description("有効にすると回転値の影響を継承する。その場合、回転値の設定は無視される")]
        public bool RotateInherit { get; set; }

        [Description("有効にすると回転値の影響を継承する。その場合、回転値の設定は無視される")]
        [Category("回転")]
        [PropertyDisplayName("回転加速度継承フラグ")]
        public bool RotateAccInherit { get; set; }

        [Category("回転")]
        [Description("回転量")]
        [PropertyDisplayName("回転量")]
        public float Rotation { get; set; }

        [Category("回転")]
        [PropertyDisplayName("回転(乱数)")]
        [Description("回転(乱数)")]
        public float RotationRand { get; set; }

        [Category("回転")]
        [Description("回転（加速度)")]
        [PropertyDisplayName("回転(加速度)")]
        public float RotationAcc { get; set; }

        [Description("回転（加速度)（乱数幅）")]
        [Category("回転")]
        [PropertyDisplayName("回転(加速度)（乱数幅）")]
        public float RotationAccRand { get; set; }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public KineticCommand()
        {
            // Every inherit flag starts true, so a freshly made command leaves the state untouched
            // until a flag is cleared.
            MoveXInherit = true;
            MoveYInherit = true;
            AccelXInherit = true;
            AccelYInherit = true;
            RotateInherit = true;
            RotateAccInherit = true;
        }

        /// <summary>
        /// 乱数幅を整数化する
        /// </summary>
        /// <param name="width"></param>
        /// <returns></returns>
        private static int ToRandRange(float width)
        {
            // Turns a float spread into whole ten-thousandths, e.g. 0.25 becomes 2500 and -0.25
            // also becomes 2500. The cast truncates, so a spread below 0.0001 becomes 0 and adds
            // no randomness.
            return (int)Math.Abs(width * 10000);
        }

        /// <summary>
        /// 状態の更新
        /// </summary>
        /// <param name="stat"></param>
        /// <returns></returns>
        public override bool UpdateState(CharacterState stat)
        {
            base.UpdateState(stat);
            float randValue = 0f;
            int range = 0;

            //移動
            if (!MoveXInherit)
            {
                range = ToRandRange(RandMoveX);
                // The integer offset lies between -range and range and is scaled back down by
                // 10000. With RandMoveX = 0.25 and MoveX = 2, the X move ends up near 2 ± 0.25.
                randValue = rand.Next(-range, range) / 10000f;
                // A new Vector2 is built because only X is replaced; Y is carried over from the
                // state as it is now.
                stat.Move = new Vector2(MoveX + randValue, stat.Move.Y);
            }
            if (!MoveYInherit)
            {
                range = ToRandRange(RandMoveY);
                randValue = rand.Next(-range, range) / 10000f;
                // Runs after the X step, so stat.Move.X already holds any new X value when Y is
                // written.
                stat.Move = new Vector2(stat.Move.X, MoveY + randValue);
            }

            //加速度
            if (!AccelXInherit)
            {
                range = ToRandRange(RandAccelX);
                randValue = rand.Next(-range, range) / 10000f;
                stat.MoveAcc = new Vector2(AccelX + randValue, stat.MoveAcc.Y);
            }
            if (!AccelYInherit)
            {
                range = ToRandRange(RandAccelY);
                randValue = rand.Next(-range, range) / 10000f;
                // Keeps whatever X acceleration the previous step left in place.
                stat.MoveAcc = new Vector2(stat.MoveAcc.X, AccelY + randValue);
            }

            //回転
            if (!RotateInherit)
            {
                range = ToRandRange(RotationRand);
                randValue = rand.Next(-range, range) / 10000f;
                // Rotation and its spread are in degrees; the offset is added before converting,
                // so a spread of 10 means ±10 degrees, not ±10 radians.
                stat.Rotation = MathHelper.ToRadians(Rotation + randValue);
            }
            if (!RotateAccInherit)
            {
                range = ToRandRange(RotationAccRand);
                randValue = rand.Next(-range, range) / 10000f;
                // Converted to radians like Rotation, with the spread also in degrees.
                stat.RotationAcc = MathHelper.ToRadians(RotationAcc + randValue);
            }
            // The result is true on every path, whatever the flags are.
            return true;
        }

        /// <summary>
        /// 複製
        /// </summary>
        /// <returns></returns>
        public override AbstractCommand Clone()
        {
            // Copies each configurable property onto a new instance, flags included, so a cleared
            // flag stays cleared in the copy.
            KineticCommand command = new KineticCommand();
            command.AccelX = AccelX;
            command.AccelXInherit = AccelXInherit;
            command.AccelY = AccelY;
            command.AccelYInherit = AccelYInherit;
            command.ActiveFrameNum = ActiveFrameNum;
            command.MoveX = MoveX;
            command.MoveXInherit = MoveXInherit;
            command.MoveY = MoveY;
            command.MoveYInherit = MoveYInherit;
            command.RandAccelX = RandAccelX;
            command.RandAccelY = RandAccelY;
            command.RandMoveX = RandMoveX;
            command.RandMoveY = RandMoveY;
            command.RotateAccInherit = RotateAccInherit;
            command.RotateInherit = RotateInherit;
            command.Rotation = Rotation;
            command.RotationAcc = RotationAcc;
            command.RotationAccRand = RotationAccRand;
            command.RotationRand = RotationRand;
            return command;
        }

        /// <summary>
        /// 表示文字列
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            CommandName name = CommandName.動き;
            // Order is padded to three digits, e.g. an Order of 7 shows as "007：動き".
            return string.Format("{0:D3}：{1}", Order, name.ToString());
        }
    }
}
