/*
 * Drives one gamepad rumble for a set time. The constructor stores the player, the motor strengths
 * and the duration. Each Update subtracts the elapsed game time and sends the vibration again
 * until the time runs out, then zeroes both motors and clears IsActive so that later updates do
 * nothing.
 */
namespace GameRuntime
{
    using System;

    using Xna = Microsoft.Xna.Framework;
    using XnaInput = Microsoft.Xna.Framework.Input;
    
    public class VibrationTask
    {
        private Xna.PlayerIndex playerIndex;

        private TimeSpan time;

        private float left;

        private float right;

        public bool IsActive { get; set; }

        /// <summary>
        /// Converts milliseconds to seconds at full strength on both motors, so 250 gives 0.25 s.
        /// </summary>
        public VibrationTask(Xna.PlayerIndex playerIndex, int msec)
            : this(playerIndex, msec / 1000f, 1f, 1f)
        {
        }

        public VibrationTask(Xna.PlayerIndex playerIndex, float sec, float left,float right)
        {
            this.playerIndex = playerIndex;
            this.left = left;
            this.right = right;
            this.time = TimeSpan.FromSeconds(sec);
            this.IsActive = true;
        }

        public void Update(Xna.GameTime gameTime)
        {
            if (!IsActive)
            {
                return;
            }
            time -= gameTime.ElapsedGameTime;
            if (time < TimeSpan.Zero)
            {
                XnaInput.GamePad.SetVibration(playerIndex,0,0);
                IsActive = false;
            }
            else
            {
                XnaInput.GamePad.SetVibration(playerIndex, left, right);
            }
        }
    }
}
