/*
 * Declares the numeric codes shared across the runtime: cancel, collision, command, draw order,
 * safe area and interrupt kinds, plus index tables for system, task and status variables.
 * SystemVar, MouseVarTask and VarFrag take their values by casting members of VAR_IDX_SYSTEM,
 * VAR_IDX_TASK and SYS_INTERRUPT, so renumbering those base members silently moves the aliases
 * with them. Most enums carry explicit values, so inserting a member does not shift the others.
 */
namespace GameRuntime
{
    /// <summary>
    /// キャンセル種別
    /// </summary>
    public enum CancelType
    {
        None = 0,
        SelectTech = 1,
        SelectLevel = 2,
        LevelHight = 3,
        LevelLow = 4,
    }

    /// <summary>
    /// 判定種別
    /// </summary>
    public enum CollisionType
    {
        None = 0,
        Collision = 1,
        Hit = 2,
        /// <summary>
        /// The value 3 is the sum of Collision (1) and Hit (2), although this enum has no Flags
        /// attribute.
        /// </summary>
        HitAndCollision = 3,
        AttackHigh = 4,
        AttackMiddle = 5,
        AttackLow = 6,
        AttackGardBreak = 7,
        AttackThrow = 8,
    }

    /// <summary>
    /// 判定種別の表示名
    /// </summary>
    public enum CollisionTypeDisplayName
    {
        /// <summary>
        /// Each member has the same number as the CollisionType member in the same position, so
        /// casting an int or a CollisionType to this enum gives its display name, e.g. 4 becomes
        /// 攻撃_上段.
        /// </summary>
        なし = 0,
        ぶつかり = 1,
        やられ = 2,
        やられ_ぶつかり = 3,
        攻撃_上段 = 4,
        攻撃_中段 = 5,
        攻撃_下段 = 6,
        攻撃_ガード不可 = 7,
        攻撃_投げ = 8,
    }

    /// <summary>
    /// コマンド名
    /// </summary>
    public enum CommandName
    {
        ｲﾒｰｼﾞ = 0,
        ﾌｫﾝﾄ = 1,
        動き = 2,
        効果 = 3,
        OBJ = 4,
        判定 = 5,
        SE = 6,
        BGM = 7,
        分岐 = 8,
        GOTO = 9,
        ｺﾒﾝﾄ = 10,
        終了 = 11,
        拡張 = 12,
    }

    /// <summary>
    /// 描画順の種別
    /// </summary>
    public enum OrderType
    {
        奥 = 0,
        手前 = 1,
        指定 = 2,
    }

    /// <summary>
    /// セーフエリア
    /// </summary>
    public enum SAFE_AREA
    {
        FULL = 0,
        ACTION_SAFE = 1,
        TITLE_SAFE = 2,
    }

    /// <summary>
    /// システム割り込み要求
    /// </summary>
    public enum SYS_INTERRUPT
    {
        REQ_NONE = 0,
        REQ_GAME_LOAD = 1,
        REQ_GAME_PAUSE_START = 2,
        REQ_GAME_PAUSE_END = 3,
        REQ_GAME_RETRY = 4,
        REQ_GAME_EXIT = 5,
        REQ_SYSTEM_EXIT = 6,
        REQ_SWITCH_SD = 7,
        REQ_DATA_LOAD = 8,
        REQ_DATA_SAVE = 9,
        REQ_AJST_UP = 10,
        REQ_AJST_DOWN = 11,
        REQ_LNG_CHNG = 12,
    }

    /// <summary>
    /// 状態変数のインデックス
    /// </summary>
    public enum VAR_IDX_STAT
    {
        /// <summary>
        /// These indices start at 22 rather than 0, and their numbers also occur in VAR_IDX_TASK
        /// and VAR_IDX_SYSTEM, so the enum type alone tells which table an index belongs to.
        /// </summary>
        CHILD_COUNT = 22,
        ORDER = 23,
        POS_X = 24,
        POS_Y = 25,
    }

    /// <summary>
    /// システム変数のインデックス
    /// </summary>
    public enum VAR_IDX_SYSTEM
    {
        MEM_CUR_SCORE = 3,
        MEM_HIGH_SCORE = 4,
        INTERRUPT_TRIAL_FLG = 20,
        INTERRUPT_SEL_IDX = 21,
        INTERRUPT_ENTER_IDX = 22,
        INTERRUPT_CANCEL_IDX = 23,
        INTERRUPT_PRAM = 24,
        INTERRUPT = 25,
    }

    /// <summary>
    /// タスク変数のインデックス
    /// </summary>
    public enum VAR_IDX_TASK
    {
        PRESS_X = 13,
        PRESS_RB = 14,
        PRESS_LB = 15,
        OBJECT_COUNT = 16,
        PRESS_UP = 17,
        PRESS_DOWN = 18,
        PRESS_LEFT = 19,
        PRESS_RIGHT = 20,
        PRESS_OK = 21,
        PRESS_CANCEL = 22,
        PRESS_PAUSE = 23,
        MOUSE_X = 24,
        MOUSE_Y = 25,
    }

    /// <summary>
    /// 変数の評価種別
    /// </summary>
    public enum VariableEvalType
    {
        None = 0,
        Equal = 1,
        MoreThan = 2,
        LessThan = 3,
    }

    /// <summary>
    /// 変数の操作種別
    /// </summary>
    public enum VariableOperationType
    {
        None = 0,
        Set = 1,
        Add = 2,
    }

    /// <summary>
    /// 変数の種別
    /// </summary>
    public enum VariableType
    {
        システム = 0,
        タスク = 1,
        ｽｸﾘﾌﾟﾄ = 2,
    }

    /// <summary>
    /// システム変数のインデックス (VAR_IDX_SYSTEM と同じ位置)
    /// </summary>
    public enum SystemVar
    {
        /// <summary>
        /// Resolves to SCORE = 3, ISTRIAL = 20 and FRAG = 25.
        /// </summary>
        SCORE = (int)VAR_IDX_SYSTEM.MEM_CUR_SCORE,
        ISTRIAL = (int)VAR_IDX_SYSTEM.INTERRUPT_TRIAL_FLG,
        FRAG = (int)VAR_IDX_SYSTEM.INTERRUPT,
    }

    /// <summary>
    /// タスク変数のインデックス (VAR_IDX_TASK と同じ位置)
    /// </summary>
    public enum MouseVarTask
    {
        /// <summary>
        /// CUR_KEY_PUSH reuses the PRESS_PAUSE slot, index 23, and CHARCOUNT reuses OBJECT_COUNT,
        /// index 16.
        /// </summary>
        CHARCOUNT = (int)VAR_IDX_TASK.OBJECT_COUNT,
        CUR_KEY_PUSH = (int)VAR_IDX_TASK.PRESS_PAUSE,
        MOUSE_X = (int)VAR_IDX_TASK.MOUSE_X,
        MOUSE_Y = (int)VAR_IDX_TASK.MOUSE_Y,
    }

    /// <summary>
    /// ボーナスゲームのタスク変数のインデックス
    /// </summary>
    public enum BonusVar
    {
        /// <summary>
        /// A plain literal, not tied to any other index enum.
        /// </summary>
        DROP = 7,
    }

    /// <summary>
    /// ボーナスゲームからの割り込み要求 (SYS_INTERRUPT の値)
    /// </summary>
    public enum VarFrag
    {
        /// <summary>
        /// Resolves to CHANGESCENE = 2 and GAMEOVER = 7.
        /// </summary>
        CHANGESCENE = (int)SYS_INTERRUPT.REQ_GAME_PAUSE_START,
        GAMEOVER = (int)SYS_INTERRUPT.REQ_SWITCH_SD,
    }
}
