/*
 * Runtime form of the sprite sheet built at content time. SpriteSheetReader fills the three public
 * fields in the order the build-time SpriteSheetWriter writes them, and SourceRectangle turns a
 * sprite name into its rectangle on the shared texture.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// 一枚のテクスチャに並べたスプライトを名前で引くシート
/// </summary>
public class SpriteSheet
{
    public Texture2D texture;
    public List<Rectangle> spriteRectangles;
    public Dictionary<string, int> spriteNames;

    /// <summary>
    /// スプライトを並べたテクスチャ
    /// </summary>
    public Texture2D Texture
    {
        get { return texture; }
    }

    /// <summary>
    /// 名前からスプライトの切り出し位置を返す
    /// </summary>
    public Rectangle SourceRectangle(string spriteName)
    {
        // The map gives the list index: a name mapped to 2 returns spriteRectangles[2], and an
        // unknown name throws KeyNotFoundException.
        return spriteRectangles[spriteNames[spriteName]];
    }
}

/// <summary>
/// コンテンツからスプライトシートを読み込む
/// (テクスチャ、切り出し位置の一覧、名前と番号の対応の順に並ぶ)
/// </summary>
public class SpriteSheetReader : ContentTypeReader<SpriteSheet>
{
    protected override SpriteSheet Read(ContentReader input, SpriteSheet existingInstance)
    {
        SpriteSheet sheet = new SpriteSheet();
        sheet.texture = input.ReadObject<Texture2D>();
        sheet.spriteRectangles = input.ReadObject<List<Rectangle>>();
        sheet.spriteNames = input.ReadObject<Dictionary<string, int>>();
        return sheet;
    }
}
