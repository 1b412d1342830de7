/*
 * Two script effect commands that act on the command's Target. SwitchAnimeCommand reads an
 * animation name from the third token. On its first Update it assigns that name to the target,
 * then erases itself. RotateCommand parses a target angle in degrees and an optional duration in
 * seconds. It records the target's rotation before progress starts, then on each Update sets the
 * rotation by interpolating toward the target with the progress value advanced by base.Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Script
{
    /// <summary>
    /// スイッチアニメーションコマンドクラス
    /// <para>現在のアニメーションを引数に渡したアニメーションに切り替える</para>
    /// </summary>
    public class SwitchAnimeCommand : EffectCommand
    {
        private string animeName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="engine"></param>
        /// <param name="command"></param>
        public SwitchAnimeCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            this.animeName = string.Empty;
            try
            {
                // With fewer than three tokens the name stays empty, so Update assigns an empty
                // animation name.
                if (initCommand.Length >= 3)
                {
                    this.animeName = initCommand[2].Trim();
                }
            }
            catch (System.Exception ex)
            {
                ShowScriptError();
                Console.WriteLine(ex);
                this.animeName = string.Empty;
                this.TransitionOnTime = TimeSpan.Zero;
            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // The name is applied and the command erases itself within the same Update, so the
            // switch acts once.
            this.Target.AnimeName = this.animeName;
            this.Erase();
            base.Update(gameTime);
        }
    }

    /// <summary>
    /// 回転コマンドクラス
    /// </summary>
    public class RotateCommand : EffectCommand
    {
        private float trgRotation;
        private float orgRotation;

        public RotateCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            try
            {
                // InvariantCulture makes "1.5" parse with a dot whatever the system locale. For
                // example, "90" becomes about 1.5708 radians.
                this.trgRotation = MathHelper.ToRadians(float.Parse(initCommand[2], System.Globalization.CultureInfo.InvariantCulture));
                if (initCommand.Length >= 4)
                {
                    this.TransitionOnTime = TimeSpan.FromSeconds(float.Parse(initCommand[3], System.Globalization.CultureInfo.InvariantCulture));
                    // A zero duration presets progress to 1, so the first Lerp lands directly on
                    // the target angle.
                    if (this.TransitionOnTime == TimeSpan.Zero) this.localTransPos = 1f;
                }
                else
                {
                    // Without a duration token the rotation is instant, the same as an explicit
                    // zero.
                    this.TransitionOnTime = TimeSpan.Zero;
                    this.localTransPos = 1f;
                }
            }
            catch (System.Exception ex)
            {
                // A missing angle token or unparsable number ends here, with both angles reset to
                // 0 and no transition time.
                ShowScriptError();
                Console.WriteLine(ex);
                this.trgRotation = 0f;
                this.orgRotation = 0f;
                this.TransitionOnTime = TimeSpan.Zero;
            }
        }

        public override void Update(GameTime gameTime)
        {
            // The start angle is captured only while progress is exactly 0, so the interpolation
            // keeps one fixed origin after the transition begins.
            if (this.localTransPos == 0f) this.orgRotation = Target.Rotation;
            base.Update(gameTime);
            // For example, starting at 0 with a 90 degree target, progress 0.5 gives π/4.
            this.Target.Rotation = MathHelper.Lerp(this.orgRotation, this.trgRotation, this.localTransPos);
        }
    }
}
