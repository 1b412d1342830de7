using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameRuntime;

namespace Script
{
    /// <summary>
    /// フキダシの状態
    /// </summary>
    public enum FukidashiStat
    {
        /// <summary>
        /// None is 0, so default(FukidashiStat) means no speech bubble.
        /// </summary>
        None=0,
        Left=1,
        Right=2
    }

    /// <summary>
    /// エンジンのインターフェイス
    /// アニメスクリプトのマネージャインターフェースに毛を生やしたもの
    /// </summary>
    public interface IEngine
    {
        /// <summary>
        /// テキストウィンドウを表示するかどうか
        /// </summary>
        bool IsShowTextWindowByCommand { get; set; }
        /// <summary>
        /// ノベルテキストを表示するかどうか
        /// </summary>
        bool IsShowNovelTextByCommand { get; set; }
        /// <summary>
        /// テキストの流れを一時停止するかどうか
        /// </summary>
        bool IsTextWait { get; set; }
        /// <summary>
        /// フラグリスト
        /// </summary>
        List<int> Flags { get; set; }
        /// <summary>
        /// プレイヤーのスプライト
        /// </summary>
        SpriteSheet Sprite { get; set; }
        /// <summary>
        /// メッセージのスピード
        /// </summary>
        int MessageSpeed { get; set; }
        /// <summary>
        /// 現在のメッセージ
        /// </summary>
        StringBuilder CurMessage { get; set; }
        /// <summary>
        /// 現在のノベルテキスト
        /// </summary>
        StringBuilder CurNovelMessage { get; set; }
        /// <summary>
        /// フキダシの状態
        /// </summary>
        FukidashiStat FukidashiStat { get; set; }
        /// <summary>
        /// 与えられているテクスチャーリスト
        /// </summary>
        Dictionary<string, Texture2D> Textures { get; set; }
        /// <summary>
        /// アニメーションコマンド
        /// </summary>
        Dictionary<string, ScriptManager> Animations { get; set; }
        /// <summary>
        /// フォントリスト
        /// </summary>
        SpriteFont Font { get; set; }
        /// <summary>
        /// レンダーターゲット
        /// </summary>
        RenderTarget2D RenderTarget { get; set; }
        /// <summary>
        /// スクリプトのエラー文字配列
        /// </summary>
        StringBuilder ScriptErrorMsg { get; set; }
        /// <summary>
        /// スクリプトのトレースが有効かどうか
        /// </summary>
        bool TraceEnable { get; set; }

        /// <summary>
        /// スクリプトにイベントを与えるメソッド
        /// </summary>
        event EventHandler<AnimationEventArgs> ScriptEventFire;
        
        /// <summary>
        /// ログを記録するメソッド
        /// </summary>
        /// <param name="msg"></param>
        void MessageLogged(string msg);
        
        /// <summary>
        /// エフェクト終了まで待つ
        /// </summary>
        void WaitEffectEnd();
        /// <summary>
        /// 次の読み込みを止める
        /// </summary>
        void StopNextRead();
        /// <summary>
        /// 読み込みを再開する
        /// </summary>
        void ResumeNextRead();
        /// <summary>
        /// ラベルのところにジャンプする
        /// </summary>
        /// <param name="label"></param>
        void Goto(string label);
        /// <summary>
        /// 終了する
        /// </summary>
        void Exit();
        /// <summary>
        /// リストの分岐チェック
        /// </summary>
        /// <param name="branchMessage"></param>
        void DoBranch(List<string> branchMessage);
        /// <summary>
        /// 条件分岐用コマンドを実行する
        /// </summary>
        void DoIfTrue();
        /// <summary>
        /// 条件分岐用コマンドを実行する
        /// </summary>
        void DoIfFalse();
        /// <summary>
        /// Bgm再生
        /// </summary>
        /// <param name="key"></param>
        void PlayBgm(string key);
        /// <summary>
        /// Se再生
        /// </summary>
        /// <param name="key"></param>
        void PlaySe(string key);
        /// <summary>
        /// スクリプトコマンドを削除する
        /// </summary>
        /// <param name="command"></param>
        void RemoveCommand(ScriptCommand command);

        /// <summary>
        /// スクリプト読み込み命令
        /// </summary>
        /// <param name="scriptName"></param>
        void Load(string scriptName, string isUnload);
        /// <summary>
        /// 現在のスクリプトに割り込んで、フレームを追加する。
        /// </summary>
        void AddInnerScreen(string scrClassName, string param);

        /// <summary>
        /// バイブレーション
        /// </summary>
        void Vibration(float time, float left, float right);


        /// <summary>
        /// スクリプトイベントを発火する
        /// </summary>
        /// <param name="value"></param>
        void scriptEventFire(string value);

        /// <summary>
        /// 現在のコマンドをクリア
        /// </summary>
        void ClearCommand();
    }
}
