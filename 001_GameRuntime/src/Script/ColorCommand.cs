/*
 * Effect command that blends its target's colour from the colour it has when the effect starts to
 * the colour given in the script, over an optional time. Initialize parses fields 2 to 5 as red,
 * green, blue and alpha, and field 6 as seconds. Update captures the start colour on the first
 * step, lets the base class advance localTransPos, then sets the target to the blend at that
 * position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Globalization;

namespace Script
{
    // カラー変更を行うコマンド
    public class ColorCommand : EffectCommand
    {
        /// <summary>
        /// Goal colour read from the script fields.
        /// </summary>
        Color trgColor;     // 目標カラー
        /// <summary>
        /// Start colour, captured from Target.Color while localTransPos is still 0.
        /// </summary>
        Color orgColor;     // 現在カラー

        //========================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>        
        /// <param name="command">コマンド文字列の配列</param>
        //========================================================================
        public ColorCommand(IEngine engine, String[] command) : base(engine,command) {}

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
                // InvariantCulture makes "0.5" parse the same under any system locale. A missing
                // field throws IndexOutOfRangeException and non-numeric text throws
                // FormatException; both land in the catch below.
                float r = Single.Parse(initCommand[2], CultureInfo.InvariantCulture);
                float g = Single.Parse(initCommand[3], CultureInfo.InvariantCulture);
                float b = Single.Parse(initCommand[4], CultureInfo.InvariantCulture);
                float a = Single.Parse(initCommand[5], CultureInfo.InvariantCulture);
                // The float constructor takes channels from 0 to 1, so the values 1, 0, 0, 1 give
                // opaque red, not near-black as 255-style values would suggest.
                this.trgColor =
                       new Color(r, g, b, a);

                // Seven or more fields means a duration was given; with fewer, the change is
                // instant.
                if (initCommand.Length >= 7)
                {
                    this.TransitionOnTime = TimeSpan.FromSeconds(Single.Parse(initCommand[6], CultureInfo.InvariantCulture));
                    if (this.TransitionOnTime == TimeSpan.Zero)
                    {
                        // A zero duration sets the position to 1 straight away, so the first
                        // Update lands exactly on the goal colour.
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
                // On bad input both ends become white, so the blend gives white at any position.
                ShowScriptError();
                Console.WriteLine(ex);

                this.trgColor = Color.White;
                this.orgColor = Color.White;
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
            // Capturing at position 0 reads the start colour when the effect first runs, not when
            // the line is parsed, so changes made by earlier effects are kept.
            if (localTransPos == 0)
            {
                this.orgColor = this.Target.Color;
            }
            base.Update(gameTime);
            // Example: from white to black at localTransPos 0.25, each colour channel comes out
            // near 191.
            this.Target.Color = Color.Lerp(orgColor, trgColor, localTransPos);
        }
    }
}
