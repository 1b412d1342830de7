/*
 * Game-wide tuning numbers for this game mode: screen size 1280 by 720, star and upet distances,
 * layer depths, a 50-second game limit, spawn intervals, item caps and a level-up volume.
 */
using Microsoft.Xna.Framework;

namespace GameRuntime
{
    /// <summary>
    /// ゲーム定数クラス
    /// </summary>
    public static class GeroNekoConstBonus2
    {
        /// <summary>
        /// 1280:720
        /// </summary>
        public static int Width = 1280;
        /// <summary>
        /// These are static but neither const nor readonly, so any code may reassign them at
        /// runtime and every later reader sees the new value.
        /// </summary>
        public static int Height = 720;

        // 星の距離
        public static int StarDistance = 1000;

        // 星位置
        public static int StarDistance2 = 0;

        // うっぺ距離
        public static int UpetDistance = 100;

        public static int UpetDistance2 = 700;

        public static int LayerDepthUpet = 400;

        public static int LayerDepthAry = 450;

        public static int LayerDepthGeroNeko = 1000;

        // ゲームの時間
        public static int GameLimitSec = 50;

        public static int NextSporn = 300;

        public static int NextSpornAry = 600;

        // ちくわの最大個数
        public static int MaxChikuwaAmount = 30;

        // 有明の最大個数
        public static int MaxAryAmount = 10;

        public static float LevelUpVolume = 0.1f;
    }
}
