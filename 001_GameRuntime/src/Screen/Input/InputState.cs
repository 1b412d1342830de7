/*
 * Tracks the keyboard, four gamepads and the mouse as pairs of current and previous snapshots,
 * which Update refreshes. Every query compares those snapshots, so Update belongs once per frame,
 * before input is read; a second call in the same frame makes previous equal current and hides new
 * presses. The private Check helper applies a test to one given player or scans all four, and the
 * menu and action queries are key/button pairs built on it. Update also keeps the frame counter
 * for the skip input.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Screen.Input
{
    /// <summary>
    /// キーボード・ゲームパッド・マウスの入力状態
    /// </summary>
    public class InputState
    {
        /// <summary>
        /// Four slots, one for each PlayerIndex value from One to Four, so the (PlayerIndex)i casts
        /// stay in range.
        /// </summary>
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly KeyboardState[] LastKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        MouseState currentMouseState;
        MouseState lastMouseState;

        // スキップ入力を押し続けているフレーム数
        int skipHoldFrames = 0;

        /// <summary>
        /// 作成時の入力状態から始める（作成時に押されているキーは新しい押下にならない）
        /// </summary>
        public InputState()
        {
            // After this call the previous arrays still hold default, all-released states; only
            // the next Update moves the creation-time state into them.
            Update();
        }

        /// <summary>
        /// 入力状態の更新
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                // There is one keyboard, so every slot gets the same keyboard state. With no
                // controlling player, a key press is therefore reported as PlayerIndex.One, the
                // first slot scanned.
                CurrentKeyboardStates[i] = Keyboard.GetState();
                // Gamepads are read per player, so a button press is reported with that pad's own
                // index.
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
            // The mouse has a single current/previous pair and no player slot.
            lastMouseState = currentMouseState;
            currentMouseState = Mouse.GetState();

            PlayerIndex idx;
            // The counter grows by one on each Update while any player holds left Ctrl or the
            // right trigger, and it drops to 0 on release; holding for three frames gives 3.
            skipHoldFrames = (IsKeyPress(Keys.LeftControl, null, out idx) || IsButtonPress(Buttons.RightTrigger, null, out idx)) ? skipHoldFrames + 1 : 0;
        }

        /// <summary>
        /// 左クリックされた瞬間ならその位置を返す
        /// </summary>
        public bool IsClick(out int x, out int y)
        {
            x = currentMouseState.X;
            y = currentMouseState.Y;
            // x and y are set even when the result is false. The result is true only on the frame
            // the left button went from released to pressed.
            return currentMouseState.LeftButton == ButtonState.Pressed && lastMouseState.LeftButton == ButtonState.Released;
        }

        /// <summary>
        /// キーが押されているか
        /// </summary>
        public bool IsKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // A held test: true on every frame the key is down, unlike IsNewKeyPress.
            return Check(controllingPlayer, out playerIndex, i => CurrentKeyboardStates[i].IsKeyDown(key));
        }

        /// <summary>
        /// ボタンが押されているか
        /// </summary>
        public bool IsButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return Check(controllingPlayer, out playerIndex, i => CurrentGamePadStates[i].IsButtonDown(button));
        }

        /// <summary>
        /// キーが押された瞬間か
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return Check(controllingPlayer, out playerIndex, i => CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key));
        }

        /// <summary>
        /// ボタンが押された瞬間か
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return Check(controllingPlayer, out playerIndex, i => CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button));
        }

        // 指定プレイヤー、または全プレイヤーについて調べる
        bool Check(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex, Func<int, bool> pressed)
        {
            // With a given player, only that slot is tested, and that player is reported whether
            // or not the test passes.
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                return pressed((int)playerIndex);
            }
            // Otherwise slots are scanned from 0 to 3 and the first that passes wins; if none
            // does, One is reported along with false.
            for (int i = 0; i < MaxInputs; i++)
            {
                if (pressed(i))
                {
                    playerIndex = (PlayerIndex)i;
                    return true;
                }
            }
            playerIndex = PlayerIndex.One;
            return false;
        }

        bool IsNew(Keys key, Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Short-circuits: if the key test passes, the button is not checked. If both fail,
            // playerIndex comes from the button check.
            return IsNewKeyPress(key, controllingPlayer, out playerIndex) || IsNewButtonPress(button, controllingPlayer, out playerIndex);
        }

        bool IsNew(Keys key, Buttons button, PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNew(key, button, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// 決定 (Space/Enter, A/Start)
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNew(Keys.Space, Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNew(Keys.Enter, Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// 取り消し (BackSpace, B)
        /// </summary>
        public bool IsMenuSelect2(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // BackSpace and B also count for IsMenuCancel, so one press makes both return true on
            // that frame.
            return IsNew(Keys.Back, Buttons.B, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// キャンセル (Escape/BackSpace, B/Back)
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNew(Keys.Escape, Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNew(Keys.Back, Buttons.Back, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            // Each direction accepts the arrow key, the D-pad or the left stick, all as new
            // presses, so holding does not repeat.
            return IsNew(Keys.Up, Buttons.DPadUp, controllingPlayer) || IsNew(Keys.Up, Buttons.LeftThumbstickUp, controllingPlayer);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            return IsNew(Keys.Down, Buttons.DPadDown, controllingPlayer) || IsNew(Keys.Down, Buttons.LeftThumbstickDown, controllingPlayer);
        }

        public bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            return IsNew(Keys.Left, Buttons.DPadLeft, controllingPlayer) || IsNew(Keys.Left, Buttons.LeftThumbstickLeft, controllingPlayer);
        }

        public bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            return IsNew(Keys.Right, Buttons.DPadRight, controllingPlayer) || IsNew(Keys.Right, Buttons.LeftThumbstickRight, controllingPlayer);
        }

        /// <summary>
        /// ポーズ (Escape, Start/Back)
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            // Escape here also satisfies IsMenuCancel on the same press.
            return IsNew(Keys.Escape, Buttons.Start, controllingPlayer) || IsNew(Keys.Escape, Buttons.Back, controllingPlayer);
        }

        /// <summary>
        /// 画面サイズ調整 (LB / RB)
        /// </summary>
        public bool IsAdjustUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // The left shoulder is also the button for IsShowLogWindow.
            return IsNewButtonPress(Buttons.LeftShoulder, controllingPlayer, out playerIndex);
        }

        public bool IsAdjustDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.RightShoulder, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// 言語切り替え (Y)
        /// </summary>
        public bool IsLngChange(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // Y is also the button for IsConfigWindow.
            return IsNewButtonPress(Buttons.Y, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// デモモード終了 (決定・キャンセル・クリック)
        /// </summary>
        public bool IsDemoModeExit(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            int x, y;
            // The click test has no player, so any mouse click counts whatever controllingPlayer
            // is.
            return IsMenuSelect(controllingPlayer, out playerIndex) || IsMenuCancel(controllingPlayer, out playerIndex) || IsClick(out x, out y);
        }

        /// <summary>
        /// コンフィグ画面 (C, Y)
        /// </summary>
        public bool IsConfigWindow(PlayerIndex? controllingPlayer)
        {
            return IsNew(Keys.C, Buttons.Y, controllingPlayer);
        }

        /// <summary>
        /// テキストウィンドウ非表示 (H, X)
        /// </summary>
        public bool IsHideWindow(PlayerIndex? controllingPlayer)
        {
            return IsNew(Keys.H, Buttons.X, controllingPlayer);
        }

        /// <summary>
        /// ログ表示 (L, LB)
        /// </summary>
        public bool IsShowLogWindow(PlayerIndex? controllingPlayer)
        {
            return IsNew(Keys.L, Buttons.LeftShoulder, controllingPlayer);
        }

        /// <summary>
        /// スキップ (左Ctrl, RT を押し続ける)。押し続けたフレーム数を返す
        /// </summary>
        public bool IsSkipScript(PlayerIndex? controllingPlayer, out float holdTime)
        {
            // Reports the frame count as a float; the count covers all players, as built in
            // Update.
            holdTime = skipHoldFrames;
            return skipHoldFrames > 0;
        }
    }
}
