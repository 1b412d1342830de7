/*
 * Defines a script effect that moves its Target, linearly over TransitionOnTime, from where it
 * stands when the move starts to a position read from the command. The base class's localTransPos
 * serves as the 0-to-1 progress for the interpolation.
 */
using System;
using System.Globalization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Script
{
    /// <summary>
    /// 移動コマンドクラス
    /// </summary>
    public class MoveCommand : EffectCommand
    {
        /// <summary>
        /// 座標(目的値)
        /// </summary>
        private Vector2 trgPos;
        /// <summary>
        /// 座標(開始値)
        /// </summary>
        private Vector2 orgPos;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="engine">エンジンオブジェクト</param>
        /// <param name="command">コマンド配列</param>
        public MoveCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            try
            {
                // 座標
                trgPos = new Vector2(
                    (float)ConditionalExpression.expand(initCommand[2], Engine.Flags),
                    (float)ConditionalExpression.expand(initCommand[3], Engine.Flags));

                // 変化時間
                if (initCommand.Length >= 5)
                {
                    // The optional fifth element is seconds parsed with the invariant culture, so
                    // "1.5" means 1.5 s under any locale. A zero duration, like a missing one,
                    // sets progress to 1, so the first Update places the target at its
                    // destination.
                    TransitionOnTime = TimeSpan.FromSeconds(float.Parse(initCommand[4], CultureInfo.InvariantCulture));
                    if (TransitionOnTime == TimeSpan.Zero)
                    {
                        localTransPos = 1.0f;
                    }
                }
                else
                {
                    TransitionOnTime = TimeSpan.Zero;
                    localTransPos = 1.0f;
                }
            }
            catch (Exception ex)
            {
                // Any failure here, such as an unparsable number, reports a script error and falls
                // back to the origin with no duration.
                ShowScriptError();
                Console.WriteLine(ex);
                this.trgPos = Vector2.Zero;
                this.orgPos = Vector2.Zero;
                this.TransitionOnTime = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <param name="gameTime">ゲーム時間情報</param>
        public override void Update(GameTime gameTime)
        {
            // The start point is captured only while progress is still 0, so it is wherever the
            // target stands when movement begins. With progress preset to 1 it is never captured,
            // but Lerp at 1 returns trgPos regardless.
            if (localTransPos == 0.0f)
            {
                orgPos = Target.Position;
            }
            base.Update(gameTime);

            // Example: moving from (0,0) to (100,40), progress 0.5 places the target at (50,20).
            Target.Position = Vector2.Lerp(orgPos, trgPos, localTransPos);
        }
    }
}
