/*
 * Holds a character's name, image content name and list of CharacterScript objects, serialized
 * through XmlSerializer with each list item typed as CharacterScript. After loading, Initialize
 * walks every command of every script. For the command types that carry CommandReference objects,
 * it turns their stored indices into direct references to a script and a command in this same
 * character's Scripts list. Initialize must run after Scripts is fully populated, because indices
 * are resolved against the list as it stands at that moment.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GameRuntime
{
    /// <summary>
    /// キャラクターデータクラス
    /// </summary>
    public class CharacterData
    {
        /// <summary>
        /// キャラクター名
        /// </summary>
        public string CharactorName { set; get; }

        /// <summary>
        /// コンテンツ名
        /// </summary>
        public string ImgContentName { set; get; }

        /// <summary>
        /// 実行にコマンドを格納するリスト
        /// </summary>
        [XmlArrayItem(Type = typeof(CharacterScript))]
        public List<CharacterScript> Scripts { get; set; }

        /// <summary>
        /// 初期化
        /// </summary>
        public CharacterData()
        {
            // Placeholder defaults for a character created in code; XmlSerializer calls this
            // parameterless constructor before assigning the properties it reads.
            this.CharactorName = "キャラクター名";
            this.ImgContentName = "ImgContentName";
            // Starting with an empty list lets Initialize run without a null check; with no
            // scripts its loops do nothing.
            this.Scripts = new List<CharacterScript>();
        }

        /// <summary>
        /// 初期化(実行時)
        /// </summary>
        public void Initialize()
        {
            // Lookups go by position, so reordering or removing scripts or commands after the
            // indices were stored changes what each index points to.
            foreach (CharacterScript cs in this.Scripts)
            {
                foreach (AbstractCommand cmd in cs.Commands)
                {
                    // A CollisionCommand holds two references, GoToObject and TargetObject, and
                    // each is resolved only when it is not null.
                    if (cmd is CollisionCommand)
                    {
                        CommandReference cr = ((CollisionCommand)cmd).GoToObject;
                        if (cr != null)
                        {
                            // trgScript comes from index scrIdx and trgCmd from command cmdIdx of
                            // the script at ScriptIdx. For example, scrIdx 1, ScriptIdx 1 and
                            // cmdIdx 3 give Scripts[1] and its fourth command. An index outside
                            // either list throws ArgumentOutOfRangeException and stops the whole
                            // pass.
                            cr.trgScript = this.Scripts[cr.scrIdx];
                            cr.trgCmd = this.Scripts[cr.ScriptIdx].Commands[cr.cmdIdx];
                        }
                        cr = ((CollisionCommand)cmd).TargetObject;
                        if (cr != null)
                        {
                            cr.trgScript = this.Scripts[cr.scrIdx];
                            cr.trgCmd = this.Scripts[cr.ScriptIdx].Commands[cr.cmdIdx];
                        }
                    }
                    // These are separate if statements, not else-if, so a command matching more
                    // than one type would have each matching reference resolved.
                    if (cmd is ObjectCommand)
                    {
                        CommandReference cr = ((ObjectCommand)cmd).TargetObject;
                        if (cr != null)
                        {
                            cr.trgScript = this.Scripts[cr.scrIdx];
                            cr.trgCmd = this.Scripts[cr.ScriptIdx].Commands[cr.cmdIdx];
                        }
                    }
                    if (cmd is VariableBranchCommand)
                    {
                        CommandReference cr = ((VariableBranchCommand)cmd).TargetObject;
                        if (cr != null)
                        {
                            cr.trgScript = this.Scripts[cr.scrIdx];
                            cr.trgCmd = this.Scripts[cr.ScriptIdx].Commands[cr.cmdIdx];
                        }
                    }
                    if (cmd is GoToCommand)
                    {
                        CommandReference cr = ((GoToCommand)cmd).TargetObject;
                        if (cr != null)
                        {
                            cr.trgScript = this.Scripts[cr.scrIdx];
                            cr.trgCmd = this.Scripts[cr.ScriptIdx].Commands[cr.cmdIdx];
                        }
                    }
                }
            }
        }
    }
}
