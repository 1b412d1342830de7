using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Globalization;

namespace Script
{
    public class FontCommand : DrawCommand
    {

        #region コンストラクタ
        public FontCommand(IEngine engine, String[] command) : base(engine, command) { }
        #endregion

        #region プライベート変数
        String repName;
        #endregion

        #region メソッド
        /// <summary>
        /// 更新処理
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // とりあえず{}の文字列を整数型で置き換える簡易実装
            repName = DrawName;
            if (repName.Contains("{") && repName.Contains("}"))
            {
                // 「{」と「}」の中身に１より大きい数値がある場合
                int sInd = repName.IndexOf('{');
                int eInd = repName.IndexOf('}');
                // When } comes before {, the text is shown unchanged.
                if (sInd < eInd)
                {
                    try
                    {
                        String target = repName.Substring(sInd, (eInd - sInd) + 1);
                        String targetN = target.Replace("{", "").Replace("}", "");
                        int val = Engine.Flags[int.Parse(targetN + "", CultureInfo.InvariantCulture)];
                        repName = repName.Replace(target, val + "");
                    }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="sb">スプライトバッチに渡す、描画情報をまとめたインスタンス変数</param>
        public override void Draw(SpriteBatch sb)
        {
            SpriteFont sprite = Engine.Font;
            // Origin at half the measured size, so Position is the text's centre and rotation and
            // scale turn around it. Alpha fades with the transition, and the color's own alpha is
            // kept, applied once to the color taken as opaque.
            Vector2 scenter = sprite.MeasureString(repName) / 2f;
            float a = (1.0f - TransitionPosition) * ((float)Color.A / 255.0f);
            sb.DrawString(sprite, repName, Position, new Color(Color.R, Color.G, Color.B) * a, Rotation, scenter, Scale, SpriteEffect, 0.0f);
        }

        /// <summary>
        /// デバック用情報をまとめて文字列化する
        /// </summary>
        public override String ToString()
        {
            return String.Format("FONT:[{0}], Tex:[{1}], Pos:[{2},{3}], Order:{4}, Scale:{5}, Rotate:{6}, Color:{7}, Sprite:{8}, {9}:{10}", Name, DrawName, Position.X, Position.Y, Order, Scale, Rotation, Color, SpriteEffect, State, TransitionPosition);
        }
        #endregion
    }
}
