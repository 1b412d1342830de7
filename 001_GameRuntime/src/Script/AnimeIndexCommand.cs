/*
 * Sets a target's animation frame from a script: Initialize parses the index, and Update writes it
 * to Target.FrameIndex, erases the command, then runs the base transition.
 */
using System;

namespace Script
{
    using System.Globalization;

    using Xna = Microsoft.Xna.Framework;

    public class AnimeIndexCommand : EffectCommand
    {
        private int index;

        public AnimeIndexCommand(IEngine engine, string[] command) : base(engine, command)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            try
            {
                index = int.Parse(initCommand[2], CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                ShowScriptError();
                Console.WriteLine(e);
                // On a bad or missing field, frame 0 is used, and the zero transition time makes
                // the base Update remove the effect on its first call.
                index = 0;
                TransitionOnTime = TimeSpan.Zero;
            }
        }

        public override void Update(Xna.GameTime gameTime)
        {
            Target.FrameIndex = index;
            Erase();
            base.Update(gameTime);
        }
    }
}
