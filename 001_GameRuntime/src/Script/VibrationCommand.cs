/*
 * Script command that starts a gamepad rumble through Engine.Vibration: Initialize reads a
 * duration and optional left and right motor strengths, and Update passes them on, erases the
 * command and runs the EffectCommand transition.
 */
using System;

namespace Script
{
    using System.Globalization;

    using Xna = Microsoft.Xna.Framework;

    public class VibrationCommand : EffectCommand
    {
        private float time;

        private float leftMoter;
        private float rightMoter;

        public VibrationCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
            leftMoter = 1;
            rightMoter = 1;
        }

        protected override void Initialize()
        {
            base.Initialize();
            try
            {
                // Fields 2 to 4 are duration, left and right; with only a left value, such as 0.5
                // then 0.3, right stays 1.
                time = float.Parse(initCommand[2], CultureInfo.InvariantCulture);
                if (initCommand.Length >= 4)
                {
                    leftMoter = float.Parse(initCommand[3], CultureInfo.InvariantCulture);
                    rightMoter = initCommand.Length >= 5 ? float.Parse(initCommand[4], CultureInfo.InvariantCulture) : 1;
                }
                else
                {
                    leftMoter = 1;
                    rightMoter = 1;
                }
            }
            catch (Exception e)
            {
                ShowScriptError();
                Console.WriteLine(e);
                // Any parse failure falls back to zero duration at full strength, and the zero
                // transition time makes the base Update remove the effect at once.
                time = 0f;
                leftMoter = 1;
                rightMoter = 1;
                TransitionOnTime=TimeSpan.Zero;
            }
        }

        public override void Update(Xna.GameTime gameTime)
        {
            Engine.Vibration(time,leftMoter,rightMoter);
            Erase();
            base.Update(gameTime);
        }
    }
}
