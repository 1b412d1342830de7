/*
 * Drives the title menu over five items collected from Service.activeObjects in the order
 * START_ARANGE, START, HOWTOPLAY, CREDIT and PURCHASE. Each frame it turns adjust and language
 * presses into a request code in GameTaskService.VarSystem[25] and wraps the cursor over 0 to 4.
 * On a confirm press it writes the scene for the chosen item to Service.VarTask[0] and the fade
 * value to VarTask[1]. Otherwise it paints the chosen item yellow and the rest white.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Script;

namespace GameRuntime
{
    public class GeroTitle : GeroSelecter
    {
        List<CharacterState> menu;

        int maxSelIdx = 4;
        int maxAdjustCount = 4;
        //----------------------------------------
        public GeroTitle()
            : base()
        {
            menu = new List<CharacterState>();
            seSelect = "Select";
        }

        public override void Initialize(CharacterData data)
        {
            base.Initialize(data);

            CharacterState startAr = null;
            CharacterState start = null;
            CharacterState howto = null;
            CharacterState credit = null;
            CharacterState purchase = null;

            //各項目をみつけて保管しよう
            foreach (CharacterState state in Service.activeObjects)
            {
                if ((GetScriptIdx("【項目】START_ARANGE")) == state.CurrentScriptIdx)
                {
                    startAr = state;
                }
                if ((GetScriptIdx("【項目】START")) == state.CurrentScriptIdx)
                {
                    start = state;
                }
                if ((GetScriptIdx("【項目】HOWTOPLAY")) == state.CurrentScriptIdx)
                {
                    howto = state;
                }
                if ((GetScriptIdx("【項目】CREDIT")) == state.CurrentScriptIdx)
                {
                    credit = state;
                }
                if ((GetScriptIdx("【項目】PURCHASE")) == state.CurrentScriptIdx)
                {
                    purchase = state;
                }
            }
            menu.Add(startAr);
            menu.Add(start);
            menu.Add(howto);
            menu.Add(credit);
            menu.Add(purchase);

            this.pressCount = 0;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Only the sign is read, and ajustCount is then zeroed, so each frame with an L or R
            // press writes one request.
            if (ajustCount > 0)
            {
                //画面効果1を実行
                GameTaskService.VarSystem[25] = 10;
            }
            else if (ajustCount < 0)
            {
                //画面効果2を実行
                GameTaskService.VarSystem[25] = 11;
            }

            ajustCount = 0;

            // This runs after the adjust check, so in a frame with both an adjust press and a
            // language press, the value left in VarSystem[25] is 12.
            if(lngCount > 0)
            {
                //言語変更を実行
                GameTaskService.VarSystem[25] = 12;
                lngCount = 0;
            }

            if (selectedIdx > this.maxSelIdx)
                selectedIdx = 0;
            if (selectedIdx < 0)
                selectedIdx = this.maxSelIdx;

            //決定したのでシーン移動
            if (selectedIdx < menu.Count && 0 < this.pressCount)
            {
                // pressCount is not cleared here, so this branch runs again on each later frame,
                // using whatever selectedIdx holds at that time.
                switch (selectedIdx)
                {
                    // Items 0 and 1 write the same value to VarTask[0]; only item 0 also sets
                    // VarSystem[15] to 1.
                    case 0: //配置した順に記入
                        GameTaskService.VarSystem[15] = 1;
                        Service.VarTask[0] = 1; //メインに移動
                        break;
                    case 1:
                        Service.VarTask[0] = 1; //メインに移動
                        break;
                    case 2:
                        Service.VarTask[0] = 3;
                        break;
                    case 3:
                        Service.VarTask[0] = 2;
                        break;
                    case 4:
                        Service.VarTask[0] = 4;
                        break;
                    default:
                        break;
                }
                Service.VarTask[1] = 100; //フェード開始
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
