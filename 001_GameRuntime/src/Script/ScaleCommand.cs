/*
 * Effect command that changes its target's uniform scale from its value when the effect starts to
 * the float in field 2, over the seconds in optional field 3. Update captures the start scale
 * while localTransPos is 0, lets the base class advance the position, and writes the linear blend
 * back to Target.Scale. Example: a goal of 2 over 0.5 seconds on a target at scale 1 gives 1.5 at
 * position 0.5.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Globalization;

namespace Script
{
    // スケール変更を行うコマンド
    public class ScaleCommand : EffectCommand
    {
        float trgScale;         // 目標スケール
        float orgScale;         // 現在スケール

        //========================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>        
        /// <param name="command">コマンド文字列の配列</param>
        //========================================================================
        public ScaleCommand(IEngine engine, String[] command) : base(engine,command) {}

        //========================================================================
        /// <summary>
        /// 初期化
        /// </summary>        
        //========================================================================
        protected override void Initialize()
        {
            base.Initialize();
            try
            {
                // InvariantCulture keeps "1.5" readable under any locale; bad or missing text
                // throws and goes to the catch.
                this.trgScale = Single.Parse(initCommand[2], CultureInfo.InvariantCulture);
                // Four or more fields supply a duration in seconds; without one, the change is
                // instant.
                if (initCommand.Length >= 4)
                {
                    this.TransitionOnTime = TimeSpan.FromSeconds(Single.Parse(initCommand[3], CultureInfo.InvariantCulture));
                    if (this.TransitionOnTime == TimeSpan.Zero)
                    {
                        // Zero seconds sets the position to 1, so the first Update writes the goal
                        // scale directly.
                        this.localTransPos = 1;
                    }
                }
                else
                {
                    this.TransitionOnTime = TimeSpan.Zero;
                    this.localTransPos = 1;
                }
            }
            catch (Exception ex)
            {
                ShowScriptError();
                Console.WriteLine(ex);

                // With both ends set to 1, every blend position gives scale 1, so a bad line
                // leaves the target at normal size.
                this.trgScale = 1;
                this.orgScale = 1;
                this.TransitionOnTime = TimeSpan.Zero;
            }
        }

        //========================================================================
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gameTime">現在のゲームタイム</param>
        //========================================================================
        public override void Update(GameTime gameTime)
        {
            // Read at position 0, so the start value reflects the target when the effect starts,
            // after any earlier effects.
            if (localTransPos == 0)
            {
                this.orgScale = this.Target.Scale;
            }
            base.Update(gameTime);
            // MathHelper.Lerp computes orgScale + (trgScale - orgScale) * localTransPos, for
            // example 1 + (2 - 1) * 0.5 = 1.5.
            this.Target.Scale = MathHelper.Lerp(orgScale, trgScale, localTransPos);
        }
    }
}
