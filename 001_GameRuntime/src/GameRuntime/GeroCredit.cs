/*
 * Finds, by scanning Service.activeObjects, the object running the "【項目】BACK" script, then turns
 * confirm presses counted by GeroSelecter into a collision hit on it. The search repeats each
 * frame until a match is found. Presses made in the meantime stay in pressCount and fire in the
 * first frame after the match.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Script;

namespace GameRuntime
{
    public class GeroCredit : GeroSelecter
    {
        CharacterState menu = null;
        //----------------------------------------
        public GeroCredit()
            : base()
        {
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            int backIdx = GetScriptIdx("【項目】BACK");
            if (menu == null)
            {
                foreach (CharacterState state in Service.activeObjects)
                {
                    if (backIdx == state.CurrentScriptIdx)
                    {
                        menu = state;
                        break;
                    }
                }
            }
            else
            {
                if (0 < this.pressCount)
                {
                    if (menu.CollCmd != null)
                    {
                        // The flag is set only when a collision command exists, but the press is
                        // cleared either way.
                        menu.isHitCollision = true;
                    }
                    //もう使わないので消しとく
                    this.pressCount = 0;
                }
            }
        }
    }
}
