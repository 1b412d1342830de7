/*
 * Base for commands that apply an effect to Target over TransitionOnTime: Initialize reads the
 * command name from the second field. Each Update adds elapsed time to a progress value that runs
 * from 0 to 1, and removes the command from Target once it reaches 1.
 */
using System;

namespace Script
{
    using Xna = Microsoft.Xna.Framework;

    public class EffectCommand:ScriptCommand
    {
        protected float localTransPos;

        public IEffectable Target { get; set; }

        public EffectCommand(IEngine engine, string[] command)
            : base(engine, command)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            localTransPos = 0;
            try
            {
                Name = initCommand[1];
            }
            catch (Exception e)
            {
                ShowScriptError();
                Console.WriteLine(e);
                Name = string.Empty;
            }
        }

        public override void Update(Xna.GameTime gameTime)
        {
            UpdateTransPos(gameTime.ElapsedGameTime);
            if (localTransPos >= 1)
            {
                Target.RemoveEffect(this);
            }
            base.Update(gameTime);
        }

        protected void UpdateTransPos(TimeSpan elapsedTime)
        {
            float scale;
            if (TransitionOnTime == TimeSpan.Zero)
            {
                scale = 1;
            }
            else
            {
                // Progress per frame is elapsed time over duration, so 16 ms of a 400 ms
                // transition adds 0.04 and removal comes after about 25 updates; a zero duration
                // jumps straight to 1.
                scale = (float)(elapsedTime.TotalMilliseconds / TransitionOnTime.TotalMilliseconds);
            }
            localTransPos += scale;
            if (localTransPos >= 1)
            {
                localTransPos = Xna.MathHelper.Clamp(localTransPos, 0, 1);
            }
        }
    }
}
