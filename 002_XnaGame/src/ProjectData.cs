/*
 * Holds the lists of character, sprite, font, sound effect and music entries that describe one
 * project, read from an XML file. LoadFile opens the file through TitleContainer and deserializes
 * it with XmlSerializer into a new instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using GameRuntime;
using Microsoft.Xna.Framework;

namespace XnaGame
{
    /// <summary>
    /// 各プロジェクトのデータ
    /// </summary>
    public class ProjectData
    {
        /// <summary>
        /// Each list is serialized as an XML array whose items are ContentMapping elements.
        /// </summary>
        [XmlArrayItem(Type = typeof(ContentMapping))]
        public List<ContentMapping> CharacterList { get; set; }
        [XmlArrayItem(Type = typeof(ContentMapping))]
        public List<ContentMapping> SpriteList { get; set; }
        [XmlArrayItem(Type = typeof(ContentMapping))]
        public List<ContentMapping> SpriteFont { get; set; }
        [XmlArrayItem(Type = typeof(ContentMapping))]
        public List<ContentMapping> SeList { get; set; }
        [XmlArrayItem(Type = typeof(ContentMapping))]
        public List<ContentMapping> BgmList { get; set; }

        /// <summary>
        /// 各プロジェクトのデータビルド
        /// </summary>
        public ProjectData() {
            // Every list starts empty, so a list the XML does not mention stays empty instead of
            // null, and callers can iterate it without a check.
            CharacterList = new List<ContentMapping>();
            SpriteList = new List<ContentMapping>();
            SpriteFont = new List<ContentMapping>();
            SeList = new List<ContentMapping>();
            BgmList = new List<ContentMapping>();
        }

        /// <summary>
        /// プロジェクトデータの読出(各プロジェクトの初期化)
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static ProjectData LoadFile(string fileName)
        {
            ProjectData prj = null;

            // The path is resolved by TitleContainer, and an open or parse failure is not caught
            // here, so it passes to the caller.
            using (Stream stream = TitleContainer.OpenStream(fileName))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ProjectData));
                prj = (ProjectData)serializer.Deserialize(stream);
            }

            return prj;
        }

    }
}
