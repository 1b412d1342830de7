/*
 * Holds an array of text strings that the content pipeline fills.
 */
namespace GameRuntime
{
    using Microsoft.Xna.Framework.Content;

    public class TextMessages 
    {
        [ContentSerializer]
        public string[] Text { get; set; }
    }
}
