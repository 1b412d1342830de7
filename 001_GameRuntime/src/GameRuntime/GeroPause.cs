/*
 * Drives the pause menu. Initialize collects the objects running the PAUSE, RETRY and TITLE item
 * scripts into menu, in that order. Update wraps the cursor over indices 0 to 2 and highlights the
 * current item. On a confirm press it writes a scene number to Service.VarTask[0] and the fade
 * value to VarTask[1]. Once a choice is made, isSelected latches, so later frames only run the
 * base input handling.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Script;

namespace GameRuntime
{
    public class GeroPause : GeroSelecter
    {
        List<CharacterState> menu;

        int pauseIdx = 0;
        int maxSelIdx = 2;

        bool isSelected = false;
                //----------------------------------------
        public GeroPause()
            : base()
        {
            menu = new List<CharacterState>();
            seSelect = "Select";
        }


        public override void Initialize(CharacterData data)
        {
            base.Initialize(data);
            CharacterState pause = null;
            CharacterState retry = null;
            CharacterState title = null;

            //各項目をみつけて保管しよう
            foreach (CharacterState state in Service.activeObjects)
            {
                if ((GetScriptIdx("【項目】PAUSE")) == state.CurrentScriptIdx)
                {
                    pauseIdx = menu.Count;
                    pause = state;
                }
                if ((GetScriptIdx("【項目】RETRY")) == state.CurrentScriptIdx)
                {
                    retry = state;
                }
                if ((GetScriptIdx("【項目】TITLE")) == state.CurrentScriptIdx)
                {
                    title = state;
                }
            }
            menu.Add(pause);
            menu.Add(retry);
            menu.Add(title);

            this.pressCount = 0;
        }


        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (isSelected)
                return;

            // Wraps the cursor moved by GeroSelecter: 3 becomes 0 and -1 becomes 2.
            if (selectedIdx > this.maxSelIdx)
                selectedIdx = 0;
            if (selectedIdx < 0)
                selectedIdx = this.maxSelIdx;

            //決定したのでシーン移動
            PlayerIndex idx;
            // GeroSelecter.Update also counts Escape as a confirm press in the same frame, so here
            // that press is cleared again and Escape works as a cancel.
            if (input.IsMenuSelect2(null, out idx) ||
                input.IsNewKeyPress(Keys.Escape, null, out idx))
            {
                //取り消しで戻す
                pressCount = 0;
            }
            if (selectedIdx < menu.Count && 0 < this.pressCount)
            {
                switch (selectedIdx)
                {
                    case 0:
                        Service.VarTask[0] = 2; //メインに移動
                        break;
                    case 1:
                        Service.VarTask[0] = 3; //メインに移動
                        break;
                    case 2:
                        Service.VarTask[0] = 4;
                        break;
                    default:
                        break;
                }
                Service.VarTask[1] = 100; //フェード開始
                isSelected = true;
                return;
            }

            //選択時は表示を変更しない
            if (0 < this.pressCount)
                return;
             //ゲームのフェードアウト時は表示を変更しない
            if (100 <= Service.VarTask[1])
                return;


            foreach (CharacterState state in menu)
            {
                state.CurColor = Color.White;
            }
            menu[selectedIdx].CurColor = Color.Yellow;
        }
    }
}
