/*
 * Hands its name straight to DisplayNameAttribute, so anything that reads that attribute shows
 * this text.
 */
using System.ComponentModel;

namespace GameRuntime
{
    /// <summary>
    /// エディタに表示するプロパティ名
    /// </summary>
    public class PropertyDisplayNameAttribute : DisplayNameAttribute
    {
        public PropertyDisplayNameAttribute(string displayName)
            : base(displayName)
        {
        }
    }
}
