/*
 * Holds one named animation as a content-serialized list of script parts plus a loop flag.
 * Initialize must run after loading so that each part, in list order, can bind to the
 * ScriptManager's resources before use.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
namespace GameRuntime
{
    public class AnimationScript
    {

        [ContentSerializer]
        public List<ScriptPart> ScriptParts { get; private set; }

        [ContentSerializer]
        public string Alias { get; private set; }

        [ContentSerializer]
        public bool IsLoop { get; set; }

        private AnimationScript() { }

        public AnimationScript(string alias, bool isCyclic)
            : this()
        {
            ScriptParts = new List<ScriptPart>();
            Alias = alias;
            IsLoop = isCyclic;
        }

        public void Initialize(ScriptManager manager)
        {
            foreach (var parts in ScriptParts)
            {
                parts.Initialize(manager);
            }
        }

    }
}
