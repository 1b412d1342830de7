/*
 * Waits as a popup for a select input from any of the four players. It records that player as
 * ControllingPlayer, plays the SELECT sound and exits, fading its text in and out over 300 ms.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Screen.Input;

namespace Screen
{
    /// <summary>
    /// 「PRESS START」画面
    /// 決定かスタートを押したプレイヤーを ControllingPlayer にして閉じる (Exited で通知)
    /// </summary>
    public class PressStartScreen : GameScreen
    {
        public PressStartScreen()
        {
            this.IsPopup = true;
            this.TransitionOnTime = TimeSpan.FromMilliseconds(300);
            this.TransitionOffTime = TimeSpan.FromMilliseconds(300);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            if (input.IsMenuSelect(null, out playerIndex))
            {
                GameRuntime.AudioManager.PlaySE("SELECT");
                ControllingPlayer = playerIndex;
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            const string text = "PRESS START";
            // Centres the text on x = 640, half of the 1280-wide back buffer that ExampleGame
            // requests, with its middle at y = 560.
            Vector2 pos = new Vector2(640, 560) - font.MeasureString(text) / 2;
            sb.Begin();
            // Fades with the transition: position 0 draws full white, 0.5 draws it at half
            // strength and 1 draws nothing.
            sb.DrawString(font, text, pos, Color.White * (1f - TransitionPosition));
            sb.End();
        }
    }
}
