/*
 * A script command that sets its target's DrawName from the third token of its command line and
 * then erases itself.
 */
using System;

namespace Script
{
    public class ChangeCommand : EffectCommand
    {
        private string drawName;

        public ChangeCommand(IEngine engine, string[] command)
            :base(engine,command) { }

        protected override void Initialize()
        {

            base.Initialize();
            drawName = string.Empty;
            try
            {
                // With fewer than three tokens drawName stays empty, so the target's DrawName is
                // cleared.
                if (initCommand.Length >= 3)
                {
                    drawName = initCommand[2].Trim();
                }
            }
            catch (Exception e)
            {
                ShowScriptError();
                Console.WriteLine(e);
                drawName = string.Empty;
                TransitionOnTime = TimeSpan.FromSeconds(0);
            }
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            // The name is applied before Erase and the base update run.
            Target.DrawName = drawName;
            Erase();
            base.Update(gameTime);
        }
    }
}
