/*
 * A script command that reads an integer from the third token of its command and, when updated,
 * applies it as the target's DrawOrder before erasing itself.
 */
using System;
using System.Runtime.CompilerServices;

namespace Script
{
    public class OrderCommand : EffectCommand
    {
        private int order;

        public OrderCommand(IEngine engine,string[] command) : base(engine, command) { }

        protected override void Initialize()
        {

            base.Initialize();
            try
            {
                // Parsed with the invariant culture; a missing or non-numeric token reports a
                // script error and falls back to order 0 with no transition time.
                order = int.Parse(initCommand[2],System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                ShowScriptError();
                Console.WriteLine(e);
                order = 0;
                TransitionOnTime = TimeSpan.FromSeconds(0);
            }
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            Target.DrawOrder = order;
            Erase();
            base.Update(gameTime);
        }
    }
}
