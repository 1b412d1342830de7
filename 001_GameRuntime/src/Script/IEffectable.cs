using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Script
{
    /// <summary>
    /// エフェクトをかける対象を示すインターフェイス
    /// </summary>
    public interface IEffectable
    {
        /// <summary>
        /// エフェクトコマンドリスト
        /// </summary>
        List<EffectCommand> EffectCommands { get; set; }

        /// <summary>
        /// 描画名
        /// </summary>
        string DrawName { get; set; }

        /// <summary>
        /// アニメ名
        /// </summary>
        string AnimeName { get; set; }
        
        #region FrameParam
        /// <summary>
        /// 現在のフレームインデックス
        /// </summary>
        int FrameIndex { get; set; }
        /// <summary>
        /// 座標
        /// </summary>
        Vector2 Position { get; set; }
        /// <summary>
        /// スケール
        /// </summary>
        float Scale { get; set; }
        /// <summary>
        /// 回転
        /// </summary>
        float Rotation { get; set; }
        /// <summary>
        /// カラー
        /// </summary>
        Color Color { get; set; }
        /// <summary>
        /// 反転
        /// </summary>
        SpriteEffects SpriteEffect { get; set; }
        #endregion

        #region 状態時間
        /// <summary>
        /// 開始時効果時間
        /// </summary>
        TimeSpan TransOnTime { get; set; }
        /// <summary>
        /// 終了時効果時間
        /// </summary>
        TimeSpan TransOffTime { get; set; }
        #endregion

        /// <summary>
        /// 描画順序
        /// </summary>
        int DrawOrder { get; set; }

        /// <summary>
        /// エフェクトコマンドを追加する
        /// </summary>
        /// <param name="effect"></param>
        void AddEffect(EffectCommand effect);

        /// <summary>
        /// エフェクトコマンドを削除する
        /// </summary>
        /// <param name="effect"></param>
        void RemoveEffect(EffectCommand effect);
    }
}
