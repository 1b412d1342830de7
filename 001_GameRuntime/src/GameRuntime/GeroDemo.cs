/*
 * Lets a confirm press on the demo screen trigger the collision of the first active object running
 * the "DEMO" or "CLICK" script. Initialize stores that object in menu. On any counted press,
 * Update sets isHitCollision on each stored object that has a collision command, then clears
 * pressCount so the press acts once.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Script;

namespace GameRuntime
{
    public class GeroDemo : GeroSelecter
    {
        List<CharacterState> menu;
        //----------------------------------------
        public GeroDemo()
            : base()
        {
            menu = new List<CharacterState>();
        }

        public override void Initialize(CharacterData data)
        {
            base.Initialize(data);
            CharacterState demo = null;

            //各項目をみつけて保管しよう
            foreach (CharacterState state in Service.activeObjects)
            {
                // Both names are tested on each object in list order, and the loop stops at the
                // first object that matches either one.
                if ((GetScriptIdx("DEMO")) == state.CurrentScriptIdx)
                {
                    demo = state;
                    break;
                }
                if ((GetScriptIdx("CLICK")) == state.CurrentScriptIdx)
                {
                    demo = state;
                    break;
                }
            }
            menu.Add(demo);

            this.pressCount = 0;
        }


        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (0 < this.pressCount)
            {
                //クリックならOK
                foreach (CharacterState state in menu)
                {
                    if (state.CollCmd != null)
                    {
                        state.isHitCollision = true;
                    }
                }
                //もう使わないので消しとく
                this.pressCount = 0;
            }
        }
    }
}
