/*
 * Holds one named character script: an ordered command list, a loop flag and a sort Order. The
 * command types are declared so XmlSerializer can read and write the list polymorphically.
 * AddCommand and removeCommand set and clear each command's parent link to its script. Clone
 * builds a new script from each command's own Clone. GeroConst holds shared tuning numbers for the
 * GeroNeko scene.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace GameRuntime
{
    /// <summary>
    /// キャラクター単体のスクリプト
    /// </summary>
    [XmlRoot(IsNullable = false)]
    public class CharacterScript : IComparable
    {
        /// <summary>
        /// 名称
        /// </summary>
        [XmlElement(IsNullable = false)]
        public String Name { get; set; }

        /// <summary>
        /// ループするフラグ
        /// </summary>
        public bool IsLoop { get; set; }

        /// <summary>
        /// 命令セット
        /// </summary>
        [XmlArrayItem(Type = typeof(GoToCommand))]
        [XmlArrayItem(Type = typeof(EndCommand))]
        [XmlArrayItem(Type = typeof(AbstractCommand))]
        [XmlArrayItem(Type = typeof(CommentCommand))]
        [XmlArrayItem(Type = typeof(KineticCommand))]
        [XmlArrayItem(Type = typeof(EffectCommand))]
        [XmlArrayItem(Type = typeof(LogicCommand))]
        [XmlArrayItem(Type = typeof(SoundCommand))]
        [XmlArrayItem(Type = typeof(ExtCommand))]
        [XmlArrayItem(Type = typeof(BGMCommand))]
        [XmlArrayItem(Type = typeof(ObjectCommand))]
        [XmlArrayItem(Type = typeof(CollisionCommand))]
        [XmlArrayItem(Type = typeof(DrawCommand))]
        [XmlArrayItem(Type = typeof(ImageCommand))]
        [XmlArrayItem(Type = typeof(FontCommand))]
        [XmlArrayItem(Type = typeof(VariableBranchCommand))]
        public List<AbstractCommand> Commands { get; private set; }

        /// <summary>
        /// Sort key read by CompareTo; Clone does not copy it, so a copy starts at zero.
        /// </summary>
        public int Order { get; set; }

        public CharacterScript()
        {
            // Both constructors end here, so Commands is never null after construction, including
            // on the parameterless path XmlSerializer uses.
            this.Commands = new List<AbstractCommand>();
        }

        public CharacterScript(String name, bool isCyclic)
            : this()
        {
            this.Name = name;
            this.IsLoop = isCyclic;
        }

        #region IComparable メンバー

        /// <summary>
        /// A null or non-script argument returns 1, so this script compares as greater. Otherwise
        /// the result is the Order difference: Orders 5 and 2 give 3, so this script sorts after
        /// the other. Each call also writes both Orders and their difference to the console.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (!(obj is CharacterScript)) return 1;

            Console.WriteLine("{0} : {1} : {2}", this.Order, ((CharacterScript)obj).Order, this.Order - ((CharacterScript)obj).Order);

            return this.Order - ((CharacterScript)obj).Order;
        }

        #endregion

        public void AddCommand(AbstractCommand cmd)
        {
            cmd.parent = this;
            this.Commands.Add(cmd);
        }

        /// <summary>
        /// The List indexer throws ArgumentOutOfRangeException for a bad idx before anything
        /// changes. The command's parent and Order are cleared so it keeps no link to this script.
        /// </summary>
        public void removeCommand(int idx)
        {
            AbstractCommand cmd = this.Commands[idx];
            cmd.parent = null;
            cmd.Order = 0;
            this.Commands.RemoveAt(idx);
        }


        public CharacterScript Clone()
        {
            CharacterScript script = new CharacterScript();
            script.IsLoop = this.IsLoop;
            script.Name = "Copy of - " + this.Name;
            foreach (AbstractCommand cmd in this.Commands)
            {
                script.Commands.Add(cmd.Clone());
            }
            return script;
        }

        public override string ToString()
        {
            return string.Format("{0} [{1}]", Name, Commands.Count);
        }

    }

    /// <summary>
    /// Mutable static settings: the screen size used for centering and clamping, orbit radius
    /// ranges for CyclonStar and Upet, draw orders, round length in seconds, milliseconds between
    /// Upet spawns, and caps on star and Upet counts.
    /// </summary>
    public static class GeroConst
    {
        public static int Width = 1280;
        public static int Height = 720;
        public static int StarDistance = 1000;
        public static int StarDistance2 = 0;
        public static int UpetDistance = 100;
        public static int UpetDistance2 = 700;
        public static int LayerDepthUpet = 400;
        public static int LayerDepthGeroNeko = 1000;
        public static int GameLimitSec = 60;
        public static int NextSporn = 1000;
        public static int StarAmount = 60;
        public static int UpetAmount = 60;
    }
}
