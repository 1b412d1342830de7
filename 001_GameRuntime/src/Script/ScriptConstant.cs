/*
 * Gathers the fixed names and numbers shared by the script system in one static class. These are
 * config keys in dotted form, script resource paths under the Script/ prefix, command and ENV
 * sub-command words, novel text markers, text window sizes, and flag slots. Each flag slot comes
 * as a pair: an int index into a table of FLAG_NUM_SIZE (500) entries, and a string key for the
 * same slot written between percent signs. The indices defined here run without gaps from 0 to 21.
 * The class holds no state and has no methods, so other code only reads these values by name.
 */
namespace Script
{
    /// <summary>
    /// Every member is a const, so C# copies each value into the code that uses it at build time. A
    /// changed value here reaches other assemblies only after they are rebuilt. The temporary flag
    /// span starts at FLAG_TMP_START (0) and covers FLAG_TMP_LENGTH (200) slots. That gives indices
    /// 0 through 199 (0 + 200 - 1), which is the first two fifths of the 500-entry table. The two
    /// text layout pairs differ only in their first value: 4 and 22, with 32 in both.
    /// </summary>
    public static class ScriptConstant
    {
        /// <summary>
        /// コンフィグ-メッセージ送り速度
        /// </summary>
        public const string KEY_CONF_MSG_SPEED = "conf.msg.speed";
        /// <summary>
        /// コンフィグ-BGM音量
        /// </summary>
        public const string KEY_CONF_BGM_VOL = "conf.bgm.volume";
        /// <summary>
        /// コンフィグ-SE音量
        /// </summary>
        public const string KEY_CONF_SE_VOL = "conf.se.volume";
        /// <summary>
        /// コンフィグ-バイブレーション
        /// </summary>
        public const string KEY_CONF_VIB_ENABLE = "conf.vibration.enable";

        /// <summary>スクリプト-最初に実行</summary>
        public const string SCR_CAUTION = "Script/SCR_CAUTION";
        /// <summary>スクリプト-タイトル</summary>
        public const string SCR_TITLE = "Script/SCR_TITLE";
        /// <summary>スクリプト-ゲーム画面</summary>
        public const string SCR_GAME = "Script/SCR_GAME";
        /// <summary>スクリプト-クレジット</summary>
        public const string SCR_CREDIT = "Script/SCR_CREDIT";

        /// <summary>ゲーム画面を1つ追加する</summary>
        public const string CMD_ADD_SCREEN = "ADD_SCREEN";
        /// <summary>コマンド-ノベルパート</summary>
        public const string CMD_NOVEL = "NOVEL";
        /// <summary>コマンド-メッセージを流す</summary>
        public const string CMD_MSG = "MSG";
        /// <summary>コマンド-条件に従って別のスクリプトを実行し、結果を残して戻ってくる</summary>
        public const string CMD_BRANCH = "BRANCH";
        /// <summary>コマンド-別のスクリプトに飛んで戻ってこない</summary>
        public const string CMD_SCRIPT = "SCRIPT";
        /// <summary>コマンド-条件に従って別のスクリプトを終了する</summary>
        public const string CMD_EXIT = "EXIT";
        /// <summary>コマンド-フラグを変更する</summary>
        public const string CMD_SET = "SET";
        /// <summary>コマンド-BGMを流す</summary>
        public const string CMD_BGM = "BGM";
        /// <summary>コマンド-音を止める</summary>
        public const string CMD_STOP = "STOP";
        /// <summary>コマンド-画像を読み込む</summary>
        public const string CMD_LOAD_IMG = "LOAD";
        /// <summary>コマンド-アニメーション画像を読み込む</summary>
        public const string CMD_LOAD_ANIME = "LOAD_ANIME";
        /// <summary>
        /// コマンド-ENVセットコマンド
        /// </summary>
        public const string CMD_ENV = "ENV";
        /// <summary>ENVコマンド-デモモード</summary>
        public const string CMD_ENV_DEMO = "DEMO";
        /// <summary>ENVコマンド-スクリプトのトレース</summary>
        public const string CMD_ENV_TRACE = "TRACE";
        /// <summary>ENVコマンド-メニュー</summary>
        public const string CMD_ENV_MENU = "MENU";
        /// <summary>ENVコマンド-ログビュー</summary>
        public const string CMD_ENV_LOGVIEW = "LOGVIEW";
        /// <summary>ENVコマンド-デバッグ引数</summary>
        public const string CMD_ENV_PRAM = "PRAM";
        /// <summary>コマンド-エフェクト-移動</summary>
        public const string CMD_EF_MOVE = "MOVE";
        /// <summary>コマンド-エフェクト-回転</summary>
        public const string CMD_EF_ROTATE = "ROTATE";
        /// <summary>コマンド-エフェクト-拡大縮小</summary>
        public const string CMD_EF_SCALE = "SCALE";
        /// <summary>コマンド-エフェクト-色変化</summary>
        public const string CMD_EF_COLOR = "COLOR";
        /// <summary>コマンド-エフェクト-SE再生</summary>
        public const string CMD_EF_SE = "SE";
        /// <summary>コマンド-エフェクト-待機</summary>
        public const string CMD_EF_WAIT = "WAIT";
        /// <summary>コマンド-エフェクト-反転</summary>
        public const string CMD_EF_FLIP = "FLIP";
        /// <summary>コマンド-エフェクト-画像差し替え</summary>
        public const string CMD_EF_CHANGE = "CHANGE";
        /// <summary>コマンド-エフェクト-振動</summary>
        public const string CMD_EF_VIB = "VIB";
        /// <summary>コマンド-エフェクト-透明度表示</summary>
        public const string CMD_EF_TRANSON = "TRANSON";
        /// <summary>コマンド-エフェクト-透明度非表示</summary>
        public const string CMD_EF_TRANSOFF = "TRANSOFF";
        /// <summary>コマンド-エフェクト-表示順序設定</summary>
        public const string CMD_EF_ORDER = "ORDER";
        /// <summary>コマンド-エフェクト-アニメーション画像表示ON/OFF</summary>
        public const string CMD_EF_SWITCH_ANIME = "ANI_SW";
        /// <summary>コマンド-エフェクト-アニメーション画像のインデックスを指定・固定する</summary>
        public const string CMD_EF_ANIME_IDX = "ANI_IDX";
        /// <summary>コマンド-エフェクト-ユーザー定義イベント</summary>
        public const string CMD_EF_EVENT = "EVENT";
        /// <summary>コマンド-アニメーション。スプライトシートを一定の秒間隔で自動書き換えする</summary>
        public const string CMD_ANIME = "ANIME";
        /// <summary>コマンド-画像。画像を表示・削除する</summary>
        public const string CMD_IMG = "IMG";
        /// <summary>コマンド-文字。文字を表示・削除する</summary>
        public const string CMD_FONT = "FONT";
        /// <summary>変数判定-変数が一致したら、一致したスクリプトを実行する</summary>
        public const string CMD_CNT_IF = "IF";
        /// <summary>変数判定-すべての条件に一致しないとき</summary>
        public const string CMD_CNT_ELSE = "ELSE";
        /// <summary>変数判定-IF/ELSEから抜ける</summary>
        public const string CMD_CNT_ENDIF = "ENDIF";
        /// <summary>命令列を指定のラベルまで飛ばす</summary>
        public const string CMD_CNT_GOTO = "GOTO";
        /// <summary>GOTO飛び先のラベル</summary>
        public const string CMD_CNT_LABEL = "#";

        /// <summary>ノベル-テキストを消去する。流したテキストはバックログに入る</summary>
        public const string TXT_WINDOW_CLEAR = "%CLEAR%";
        /// <summary>ノベル-立ち絵差し替え-左</summary>
        public const string TXT_WINDOW_LEFT = "%LEFT%";
        /// <summary>ノベル-立ち絵差し替え-右</summary>
        public const string TXT_WINDOW_RIGHT = "%RIGHT%";
        /// <summary>ノベル-該当行の最後に入れる文字列</summary>
        public const string TXT_END_CODE = "^^";
        /// <summary>ノベル-クリック待ちに入れる文字</summary>
        public const char TXT_PAUSE = '`';

        /// <summary>ノベル-行を決める文字数</summary>
        public const int TXT_WINDOW_COL_SIZE = 4;
        /// <summary>ノベル-段落分け指定時-イベント窓と会話窓の使う幅</summary>
        public const int TXT_WINDOW_ROW_SIZE = 32;
        /// <summary>ノベル-段落分け無指定時-表示幅</summary>
        public const int TXT_NOVEL_COL_SIZE = 22;
        /// <summary>ノベル-段落分け無指定時-行を決める文字数</summary>
        public const int TXT_NOVEL_ROW_SIZE = 32;

        /// <summary>セットコマンド。ランダムな値を生成して、引数で指定したフラグに代入する</summary>
        public const string SET_RAND = "RAND";

        /// <summary>フラグの総個数</summary>
        public const int FLAG_NUM_SIZE = 500;

        /// <summary>フラグ-開始地点</summary>
        public const int FLAG_TMP_START = 0;
        /// <summary>フラグ-長さ</summary>
        public const int FLAG_TMP_LENGTH = 200;

        /// <summary>フラグ-SYS-トライアルの大会かどうか</summary>
        public const int FLAG_IS_TRIAL_MODE = 0;
        /// <summary>フラグ-SYS-トライアルの大会かどうか-文字列</summary>
        public const string FLAG_IS_TRIAL_MODE_KEY = "%TRIAL%";

        /// <summary>
        /// Index 1 of the flag table, right after the trial-mode slot at 0. Its name and the
        /// CMD_BRANCH description both point to the result a branch leaves behind. Every flag index
        /// defined here is distinct. A new index that reused any value from 0 to 21 would make two
        /// names address one slot.
        /// </summary>
        public const int FLAG_BRANCH_RESULT = 1;
        /// <summary>
        /// String form of slot 1, using the same percent-sign delimiters as every other flag key
        /// here and as novel markers such as %CLEAR%. Only the shared naming ties it to
        /// FLAG_BRANCH_RESULT; nothing in the class links the two. A change to either one has to be
        /// made to both by hand.
        /// </summary>
        public const string FLAG_BRANCH_RESULT_KEY = "%RESULT%";

        /// <summary>
        /// フラグ-AボタンでYesLabel
        /// </summary>
        public const int FLAG_INPUT_A = 2;
        /// <summary>
        /// フラグ-AボタンでYesLabel-文字列
        /// </summary>
        public const string FLAG_INPUT_A_KEY = "%INPUT_A%";
        /// <summary>
        /// フラグ-BボタンでNoLabel
        /// </summary>
        public const int FLAG_INPUT_B = 3;
        /// <summary>
        /// フラグ-BボタンでNoLabel-文字列
        /// </summary>
        public const string FLAG_INPUT_B_KEY = "%INPUT_B%";
        /// <summary>
        /// フラグ-Xボタン
        /// </summary>
        public const int FLAG_INPUT_X = 4;
        /// <summary>
        /// フラグ-Xボタン
        /// </summary>
        public const string FLAG_INPUT_X_KEY = "%INPUT_X%";
        /// <summary>
        /// フラグ-Yボタン
        /// </summary>
        public const int FLAG_INPUT_Y = 5;
        /// <summary>
        /// フラグ-Yボタン
        /// </summary>
        public const string FLAG_INPUT_Y_KEY = "%INPUT_Y%";
        /// <summary>
        /// フラグ-上
        /// </summary>
        public const int FLAG_INPUT_UP = 6;
        /// <summary>
        /// フラグ-上
        /// </summary>
        public const string FLAG_INPUT_UP_KEY = "%INPUT_UP%";
        /// <summary>
        /// フラグ-下
        /// </summary>
        public const int FLAG_INPUT_DOWN = 7;
        /// <summary>
        /// フラグ-下
        /// </summary>
        public const string FLAG_INPUT_DOWN_KEY = "%INPUT_DOWN%";
        /// <summary>
        /// フラグ-左
        /// </summary>
        public const int FLAG_INPUT_LEFT = 8;
        /// <summary>
        /// フラグ-左
        /// </summary>
        public const string FLAG_INPUT_LEFT_KEY = "%INPUT_LEFT%";
        /// <summary>
        /// フラグ-右
        /// </summary>
        public const int FLAG_INPUT_RIGHT = 9;
        /// <summary>
        /// フラグ-右
        /// </summary>
        public const string FLAG_INPUT_RIGHT_KEY = "%INPUT_RIGHT%";
        /// <summary>
        /// フラグ-LB
        /// </summary>
        public const int FLAG_INPUT_LB = 10;
        /// <summary>
        /// フラグ-LB
        /// </summary>
        public const string FLAG_INPUT_LB_KEY = "%INPUT_LB%";
        /// <summary>
        /// フラグ-RB
        /// </summary>
        public const int FLAG_INPUT_RB = 11;
        /// <summary>
        /// フラグ-RB
        /// </summary>
        public const string FLAG_INPUT_RB_KEY = "%INPUT_RB%";

        /// <summary>
        /// フラグ-SYS-直接画面に書き込みを行うかどうか
        /// </summary>
        public const int FLAG_IS_DIRECT_DRAW = 12;
        /// <summary>
        /// フラグ-SYS-直接画面に書き込みを行うかどうか-文字
        /// </summary>
        public const string FLAG_IS_DIRECT_DRAW_KEY = "%DIRECT_DRAW%";

        /// <summary>
        /// フラグ-SYS-スマートフォン向けの処理をするかどうか
        /// </summary>
        public const int FLAG_IS_PHONE = 13;
        /// <summary>
        /// フラグ-SYS-スマートフォン向けの処理をするかどうか-文字
        /// </summary>
        public const string FLAG_IS_PHONE_KEY = "%IS_PHONE%";

        /// <summary>
        /// 演算子-ゲーム画面中か否か
        /// </summary>
        public const int FLAG_GAME_ACTIVE = 14;
        /// <summary>
        /// 演算子-ゲーム画面中か否か
        /// </summary>
        public const string FLAG_GAME_ACTIVE_KEY = "%GAME_ACTIVE%";

        /// <summary>
        /// 演算子-ゲーム-ポーズ画面中か否か
        /// </summary>
        public const int FLAG_GAME_PAUSE = 15;
        /// <summary>
        /// 演算子-ゲーム-ポーズ画面中か否か
        /// </summary>
        public const string FLAG_GAME_PAUSE_KEY = "%GAME_PAUSE%";

        /// <summary>
        /// 演算子-ゲーム-リトライか否か
        /// </summary>
        public const int FLAG_GAME_RETRY = 16;
        /// <summary>
        /// 演算子-ゲーム-リトライか否か
        /// </summary>
        public const string FLAG_GAME_RETRY_KEY = "%GAME_RETRY%";

        /// <summary>
        /// 演算子-ゲーム-クリア待機中か否か
        /// </summary>
        public const int FLAG_GAME_CLEAR = 17;
        /// <summary>
        /// 演算子-ゲーム-クリア待機中か否か
        /// </summary>
        public const string FLAG_GAME_CLEAR_KEY = "%GAME_CLEAR%";

        /// <summary>
        /// 演算子-ゲーム-ゲームオーバー待機中か否か
        /// </summary>
        public const int FLAG_GAME_OVER = 18;
        /// <summary>
        /// 演算子-ゲーム-ゲームオーバー待機中か否か
        /// </summary>
        public const string FLAG_GAME_OVER_KEY = "%GAME_OVER%";

        /// <summary>
        /// 演算子-ゲーム-ゲーム画面を抜けたか否か
        /// </summary>
        public const int FLAG_GAME_EXIT = 19;
        /// <summary>
        /// 演算子-ゲーム-ゲーム画面を抜けたか否か
        /// </summary>
        public const string FLAG_GAME_EXIT_KEY = "%GAME_EXIT%";


        /// <summary>
        /// 演算子-ゲーム-ゲームスタート待機か否か
        /// </summary>
        public const int FLAG_GAME_READY = 20;
        /// <summary>
        /// 演算子-ゲーム-ゲームスタート待機か否か
        /// </summary>
        public const string FLAG_GAME_READY_KEY = "%GAME_READY%";
        /// <summary>
        /// 演算子-入力-待機
        /// </summary>
        public const int FLAG_INPUT_WAIT = 21;
    }
}
