/*
 * Describes a sprite's textures as name-to-content-path pairs and its animations by name, in a
 * form the XNA content pipeline serializes. Textures is excluded from serialization and only
 * exists after Initialize. Initialize loads every listed texture through the given ContentManager,
 * initializes each AnimationScript with the ScriptManager, and numbers each animation's
 * ScriptParts by position. Anything reading Textures or a part's FrameIndex has to wait until
 * Initialize has run.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameRuntime
{
    // スプライトスクリプトクラス
    public class SpriteScript
    {
        /// <summary>
        /// Stays null until Initialize fills it; the content serializer neither writes nor reads
        /// it.
        /// </summary>
        [ContentSerializerIgnore]
        // テクスチャ群
        public Dictionary<string, Texture2D> Textures { get; private set; }
        [ContentSerializer]
        // テクスチャ情報(コンテンツ名,ファイルパス)
        public Dictionary<string, string> TexContentPath { get; set; }

        [ContentSerializer]
        // アニメーション群
        public Dictionary<string, AnimationScript> Animations { get; set; }

        //========================================================================
        /// <summary>
        /// 初期化
        /// </summary>
        //========================================================================
        public SpriteScript()
        {
            this.TexContentPath = new Dictionary<string, string>();
            this.Animations = new Dictionary<string, AnimationScript>();
        }

        //========================================================================
        /// <summary>
        /// 初期化(実行時)
        /// </summary>
        /// <param name="contentManager">コンテンツマネージャー</param>
        /// <param name="manager">スプライトスクリプトマネージャー</param> 
        //========================================================================
        public void Initialize(ContentManager contentManager, ScriptManager manager)
        {
            this.Textures = new Dictionary<string, Texture2D>();
            foreach (string key in this.TexContentPath.Keys)
            {
                // Keys come from a dictionary, so Add cannot meet a duplicate here. A missing
                // asset makes Load throw and leaves Textures partly filled.
                this.Textures.Add(key, contentManager.Load<Texture2D>(this.TexContentPath[key]));
            }
            foreach (string key in this.Animations.Keys)
            {                    
                this.Animations[key].Initialize(manager);
                for (int i = 0; i < this.Animations[key].ScriptParts.Count; i++)
                {
                    // FrameIndex becomes the part's list position, so the third part gets 2 and
                    // indices always match the order of ScriptParts.
                    this.Animations[key].ScriptParts[i].FrameIndex = i;
                }
            }                
        }
    }
}
