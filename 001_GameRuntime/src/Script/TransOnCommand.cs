/*
 * Effect command that sets how long its target takes to appear. Initialize reads the third token
 * of initCommand as seconds. Update writes that time to Target.TransOnTime, or zero when no time
 * was given, then erases itself.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// TransOn command for PRILEDEX/e
/// 対象オブジェクトの透過時の表示開始時間を決める。
/// id::transOn,time
/// </summary>
namespace Script
{
    public class TransOnCommand : EffectCommand
    {
        /// <summary>
        /// 再生位置
        /// </summary>
        float transOnTime;

        /// <summary>
        /// 再生位置を設定したかどうか
        /// </summary>
        bool isSetTransOnTime = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public TransOnCommand(IEngine engine, string[] command)
            : base(engine, command) 
        {
        }

        /// <summary>
        /// Initialize for command state
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            try
            {
                if (initCommand.Length >= 3)
                {
                    isSetTransOnTime = true;
                    // Parsed with the invariant culture, so "2.5" means 2.5 seconds whatever the
                    // system locale. The flag is already set by this point, so a bad number still
                    // reaches Update as 0 seconds.
                    transOnTime = float.Parse(initCommand[2], System.Globalization.CultureInfo.InvariantCulture);

                    this.TransitionOnTime = TimeSpan.FromSeconds(transOnTime);
                }
            }
            catch (Exception e)
            {
                ShowScriptError();
                Console.WriteLine(e);
                transOnTime = 0;
                this.TransitionOnTime = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Update for command state
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // A missing token and an unreadable one both end as TimeSpan.Zero.
            if (isSetTransOnTime == true)
            {
                this.Target.TransOnTime = TimeSpan.FromSeconds(transOnTime);
            }
            else
            {
                this.Target.TransOnTime = TimeSpan.Zero; //デフォルト
            }

            Erase();
            base.Update(gameTime);
        }
    }
}
