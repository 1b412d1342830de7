/*
 * Base menu state that turns new key presses and menu inputs into counters for subclasses to read
 * each frame. Up and Down move selectedIdx by one with no bounds, L and R change ajustCount, Y
 * sets lngCount, and any confirm key adds to pressCount. Every change except a confirm plays the
 * seSelect sound. Subclasses call base.Update first, then wrap selectedIdx and clear the counters
 * they have used.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Screen.Input;

namespace GameRuntime
{
    public class GeroSelecter : GameState
    {
        public int selectedIdx = 0;
        public int pressCount = 0;
        public int ajustCount = 0;
        public int lngCount = 0;

        public InputState input = new InputState();

        public String seSelect = "";

        public GeroSelecter()
            : base()
        {
        }

        public override void Initialize(CharacterData data)
        {
            base.Initialize(data);

            // Initialize resets all four counters and copies them into Service.VarTask slots 22,
            // 21, 15, 14 and 13, so each of these slots starts at 0.
            this.selectedIdx = 0;
            this.pressCount = 0;
            this.ajustCount = 0;
            this.lngCount = 0;

            //ここはタスクを無視してそのまま参照する
            Service.VarTask[22] = this.selectedIdx;
            Service.VarTask[21] = this.pressCount;
            Service.VarTask[15] = this.ajustCount;
            Service.VarTask[14] = this.ajustCount;
            Service.VarTask[13] = this.lngCount;
        }

        public override void Update(GameTime gameTime)
        {
            input.Update();

            PlayerIndex idx;
            if (input.IsNewKeyPress(Keys.Up, null, out idx) ||
                input.IsMenuUp(null))
            {
                selectedIdx--;
                AudioManager.PlaySE(seSelect);
            }
            if (input.IsNewKeyPress(Keys.Down, null, out idx) ||
                input.IsMenuDown(null))
            {
                selectedIdx++;
                AudioManager.PlaySE(seSelect);
            }

            if (input.IsNewKeyPress(Keys.L, null, out idx) ||
                input.IsAdjustUp(null))
            {
                ajustCount--;
                AudioManager.PlaySE(seSelect);
            }

            if (input.IsNewKeyPress(Keys.R, null, out idx) ||
                input.IsAdjustDown(null))
            {
                ajustCount++;
                AudioManager.PlaySE(seSelect);
            }

            // lngCount is zeroed every frame, so it is 1 only in a frame with a new language
            // press. ajustCount and pressCount instead keep adding until a subclass clears them.
            lngCount = 0;
            if (input.IsNewKeyPress(Keys.Y, null, out idx) ||
                input.IsLngChange(null))
            {
                lngCount++;
                AudioManager.PlaySE(seSelect);
            }

            if (input.IsNewKeyPress(Keys.Space, null, out idx) ||
                input.IsNewKeyPress(Keys.Enter, null, out idx) ||
                input.IsNewKeyPress(Keys.X, null, out idx) ||
                input.IsMenuSelect(null, out idx) ||
                input.IsNewKeyPress(Keys.Escape, null, out idx))
            {
                pressCount++;
            }
        }

        public override void DrawEx(SpriteBatch sb)
        {
        }

    }
}
