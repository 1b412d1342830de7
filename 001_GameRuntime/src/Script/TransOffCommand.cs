/*
 * Decides how long the target's transparent display takes to end. Initialize parses the optional
 * seconds field with invariant culture, and the first Update copies that span onto the target
 * before erasing the command.
 */
using System;
using System.Globalization;

namespace Script
{
    /// <summary>
    /// TransOff command
    /// 対象オブジェクトの透過時の表示終了時間を決める。
    /// TRANSOFF,対象,秒数 (秒数省略時は0)
    /// </summary>
    public class TransOffCommand : EffectCommand
    {
        private TimeSpan transOffTime;

        public TransOffCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            transOffTime = TimeSpan.Zero;
            try
            {
                // With only two fields the time stays zero and no error is shown. When the seconds
                // field fails to parse, the error is shown and transOffTime stays zero, because
                // the throw comes before the assignment.
                if (initCommand.Length >= 3)
                {
                    transOffTime = TimeSpan.FromSeconds(float.Parse(initCommand[2], CultureInfo.InvariantCulture));
                    this.TransitionOnTime = transOffTime;
                }
            }
            catch (Exception e)
            {
                ShowScriptError();
                Console.WriteLine(e);
                this.TransitionOnTime = TimeSpan.Zero;
            }
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            this.Target.TransOffTime = transOffTime;
            Erase();
            base.Update(gameTime);
        }
    }
}
