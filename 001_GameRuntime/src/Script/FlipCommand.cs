/*
 * Effect command that sets its target's SpriteEffect from the third script field and then erases
 * itself. "H" flips horizontally and "V" flips vertically. Any other value, or no field at all,
 * gives SpriteEffects.None, which clears an earlier flip.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace Script
{
    // テクスチャを反転を行うコマンド
    public class FlipCommand : EffectCommand
    {

        /// <summary>
        /// Chosen flip; it replaces the target's current effect rather than combining with it.
        /// </summary>
        SpriteEffects flip;     // フリップ

        //========================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>        
        /// <param name="command">コマンド文字列の配列</param>
        //========================================================================
        public FlipCommand(IEngine engine, String[] command) : base(engine,command) { }

        //========================================================================
        /// <summary>
        /// 初期化
        /// </summary>        
        //========================================================================
        protected override void Initialize()
        {
            base.Initialize();
            // Default set before parsing, so a missing or unknown field means no flip.
            flip = SpriteEffects.None;
            try
            {
                // The length check keeps a two-field line from indexing past the array; such a
                // line simply removes any flip.
                if (initCommand.Length >= 3)
                {
                    // The match is exact and case-sensitive after trimming, so "h" or "HV" fall
                    // through to default.
                    switch (initCommand[2].Trim())
                    {
                        case "H" :
                            flip = SpriteEffects.FlipHorizontally;
                            break;
                        case "V" :
                            flip = SpriteEffects.FlipVertically;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // With the length checked above, only an unexpected exception gets here; the
                // result is still no flip.
                ShowScriptError();
                Console.WriteLine(ex);

                this.flip = SpriteEffects.None;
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
            // Applied in a single Update with no transition, and then the command erases itself.
            this.Target.SpriteEffect = this.flip;
            this.Erase();
            base.Update(gameTime);            
        }
    }
}
