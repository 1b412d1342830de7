/*
 * Drives a game screen through preview, ready, active, retry and exit states using flags that
 * scripts set. Each Update first applies the retry, exit and pause flags, then runs the current
 * state's virtual hook and checks the flag that advances it; Draw picks the matching virtual draw
 * hook. Flags must hold at least 21 entries before LoadContent, since InitGameState writes index
 * 20.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

using Screen;
using Screen.Input;
#endregion

namespace Script
{
    public abstract class InnerGameScreen : GameScreen
    {
        /// <summary>
        /// 状態の定義 
        /// </summary>
        protected enum InnerState
        {
            PREVIEW, //ゲーム前の演出 
            READY,   //ゲーム準備中 
            ACTIVE,  //アクション中 
            RETRY,   //リトライ 
            GAMEOVER, //ごめなさい 
            EXIT,     //脱出用戦闘外状態
        }

        protected InnerState State { get; set; }

        public bool IsPaused { get; set; }//ゲームがポーズ中かどうか 

        /// <summary>
        /// The indexes match the names ConditionalExpression.evalEnvStr maps; for example 15 is
        /// GAME_PAUSE and 20 is GAME_READY.
        /// </summary>
        List<int> flags;
        public List<int> Flags
        {
            get { return flags; }
            set { flags = value; }
        }

        string pram;

        public string Param
        {
            get { return pram; }
            set { pram = value; }
        }

        /// <summary>
        /// [ゲーム開始]
        /// ゲーム開始時の処理 
        /// </summary>
        protected virtual void InitGameState()
        {
            //最初はゲームの開始状態から初める 
            State = InnerState.PREVIEW;
            //スクリプトフラグを初期化 
            Flags[20] = 0; // GAME_READY
            // Every flag from 14 to 20 is cleared, while 12 (DIRECT_DRAW) and 13 (IS_PHONE) keep
            // their values.
            Flags[14] = 0; // GAME_ACTIVE
            Flags[15] = 0; // GAME_PAUSE
            Flags[16] = 0; // GAME_RETRY
            Flags[17] = 0; // GAME_CLEAR
            Flags[18] = 0; // GAME_OVER
            Flags[19] = 0; // GAME_EXIT
        }


        /// <summary>
        /// [リトライ処理]
        /// 現在のステージを最初からやり直す処理 
        /// </summary>
        protected virtual void InitGameRetry(){ }

        /// <summary>
        /// [ゲームスタート処理] 
        /// ステートを初期化する 
        /// </summary>
        public override void LoadContent()
        {
            //親クラスの処理を呼び出し 
            base.LoadContent();
            //ゲームの状態の初期化 
            InitGameState();
        }

        /// <summary>
        /// [ゲーム更新処理]
        /// ゲーム全体の更新 
        /// 基本はここに書かない。派生クラスで仮想メソッドを上書きしてステートごとに処理をする 
        /// </summary>
        /// <param name="gameTime">ゲーム内の経過時間</param>
        /// <param name="otherScreenHasFocus">フォーカス状態 </param>
        /// <param name="coveredByOtherScreen"> 重なり状態 </param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            //フェードイン・アウト処理 act
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Retry and exit switch the state even while paused, but the new state only runs once
            // the pause ends. Exit is checked second, so it wins when both flags are set.
            if (Flags[16] > 0) State = InnerState.RETRY;
            if (Flags[19] > 0) State = InnerState.EXIT;
            if (Flags[15] > 0) IsPaused = true;

            // DIRECT_DRAW is cleared every frame and set again only after an active-state update,
            // so it reads 1 only on frames that ran the active hook.
            Flags[12] = 0; // DIRECT_DRAW

            // While paused only the pause hook runs; the pause lasts until a script sets flag 15
            // back to 0, and that frame still skips the state update.
            if (IsPaused)
            {
                //もしフラグが立っていたら処理しない
                Upadte_GamePause(gameTime);
                if (Flags[15] == 0)
                {
                    IsPaused = false;
                }
                return;
            }

            switch (State){
                //現在の状態を更新する  

                case InnerState.PREVIEW:

                    Upadte_GamePreview(gameTime);
                    //スクリプトにGAME_READYフラグが設定されたら次へ 
                    if (Flags[20] > 0)
                    {
                        State = InnerState.READY;
                    }
                    
                    break;
                case InnerState.READY:

                    Upadte_GameReady(gameTime);
                    //スクリプトにGAME_ACTIVEフラグが設定されたら次へ 
                    if (Flags[14] > 0)
                    {
                        // GAME_READY is cleared on entering ACTIVE; GAME_ACTIVE itself stays set.
                        Flags[20] = 0;
                        State = InnerState.ACTIVE;
                    }
                    
                    break;
                case InnerState.ACTIVE:

                    Upadte_GameActive(gameTime);
                    Flags[12] = 1;
                    
                    break;
                case InnerState.RETRY:
                    // Retry restarts the stage, clears the retry flag and re-enters ACTIVE paused,
                    // so the next frame runs the pause hook and resumes only if flag 15 is 0.
                    InitGameRetry();
                    Flags[16] = 0;
                    IsPaused = true;
                    State = InnerState.ACTIVE;
                    
                    break;
                case InnerState.GAMEOVER:

                    Upadte_GameOver(gameTime);

                    break;
                case InnerState.EXIT:
                    // InitGameState resets the flags and sets PREVIEW before the exit hook runs;
                    // the default hook sets PREVIEW again.
                    InitGameState();
                    Upadte_GameExit(gameTime);

                    break;
            }
        }

        protected virtual void Upadte_GamePreview(GameTime gameTime) { }
        protected virtual void Upadte_GameReady(GameTime gameTime) { }
        protected virtual void Upadte_GameActive(GameTime gameTime) { }
        protected virtual void Upadte_GameOver(GameTime gameTime) { }
        protected virtual void Upadte_GameExit(GameTime gameTime) { State = InnerState.PREVIEW; }
        protected virtual void Upadte_GamePause(GameTime gameTime) { }


        /// <summary>
        /// [ゲーム入力]
        /// ゲームボタンの入力
        /// 厳密にはスクリプトで処理すべき・・・ 
        /// </summary>
        /// <param name="input">ゲームパッドの入力値</param>
        public override void HandleInput(InputState input)
        {
            // Input is ignored while paused; otherwise this base version also does nothing.
            if (IsPaused)
            {
                return;
            }
        }

        /// <summary>
        /// 現在の状態に応じて描画する
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            switch (State)
            {
                //現在の状態を更新する
                case InnerState.PREVIEW:
                    Draw_GamePreview(gameTime);
                    break;
                case InnerState.READY:
                    Draw_GameReady(gameTime);
                    break;
                case InnerState.ACTIVE:
                    Draw_GameActive(gameTime);
                    break;
                case InnerState.GAMEOVER:
                    Draw_GameOver(gameTime);
                    break;
                case InnerState.EXIT:
                    Draw_GameExit(gameTime);
                    break;
                case InnerState.RETRY:
                    Draw_GameRetry(gameTime);
                    break;
            }
        }

        protected virtual void Draw_GamePreview(GameTime gameTime) { }
        /// <summary>
        /// Every other draw hook defaults to the preview drawing, so a subclass that only overrides
        /// Draw_GamePreview draws the same way in all states.
        /// </summary>
        protected virtual void Draw_GameReady(GameTime gameTime) { Draw_GamePreview(gameTime); }
        protected virtual void Draw_GameActive(GameTime gameTime) { Draw_GamePreview(gameTime); }
        protected virtual void Draw_GameOver(GameTime gameTime) { Draw_GamePreview(gameTime); }
        protected virtual void Draw_GameExit(GameTime gameTime) { Draw_GamePreview(gameTime); }
        protected virtual void Draw_GamePause(GameTime gameTime) { Draw_GamePreview(gameTime); }
        protected virtual void Draw_GameRetry(GameTime gameTime) { Draw_GamePreview(gameTime); }
    }
}
