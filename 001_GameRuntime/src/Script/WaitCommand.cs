/*
 * Parses the wait in seconds from the third field into TransitionOnTime, with invariant culture so
 * "0.5" reads the same in every locale. A missing or unreadable field shows the script error and
 * gives a zero wait.
 */
using System;
using System.Globalization;

namespace Script
{
    /// <summary>
    /// 待ちコマンド
    /// WAIT,対象,秒数 : 対象の後続エフェクトを指定時間止める
    /// </summary>
    public class WaitCommand : EffectCommand
    {
        public WaitCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            try
            {
                TransitionOnTime = TimeSpan.FromSeconds(float.Parse(initCommand[2], CultureInfo.InvariantCulture));
            }
            catch (Exception e)
            {
                ShowScriptError();
                Console.WriteLine(e);
                TransitionOnTime = TimeSpan.Zero;
            }
        }
    }
}
