using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace SpriteSheetPipeline
{
    /// <summary>
    /// A sprite list: one sprite a line, "name width height". Lines starting with '#' are comments.
    /// </summary>
    [ContentImporter(".sprites", DisplayName = "Sprite List Importer", DefaultProcessor = "SpriteSheetProcessor")]
    public class SpriteListImporter : ContentImporter<string[]>
    {
        public override string[] Import(string filename, ContentImporterContext context)
        {
            return File.ReadAllLines(filename);
        }
    }

    /// <summary>The built sheet: one texture, each sprite's rectangle, and the index of each name.</summary>
    public class SpriteSheetContent
    {
        public Texture2DContent Texture = new Texture2DContent();
        public List<Rectangle> SpriteRectangles = new List<Rectangle>();
        public Dictionary<string, int> SpriteNames = new Dictionary<string, int>();
    }

    /// <summary>
    /// Lays the listed sprites out in rows on one blank (white) texture; the art is a placeholder.
    /// </summary>
    [ContentProcessor(DisplayName = "Sprite Sheet Processor")]
    public class SpriteSheetProcessor : ContentProcessor<string[], SpriteSheetContent>
    {
        const int MaxWidth = 2048;

        public override SpriteSheetContent Process(string[] input, ContentProcessorContext context)
        {
            SpriteSheetContent sheet = new SpriteSheetContent();
            int x = 0, y = 0, rowHeight = 0, width = 1;
            foreach (string line in input)
            {
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0 || f[0].StartsWith("#")) continue;
                int w = int.Parse(f[1]), h = int.Parse(f[2]);
                if (x + w > MaxWidth) { x = 0; y += rowHeight; rowHeight = 0; }
                sheet.SpriteNames.Add(f[0], sheet.SpriteRectangles.Count);
                sheet.SpriteRectangles.Add(new Rectangle(x, y, w, h));
                x += w;
                width = Math.Max(width, x);
                rowHeight = Math.Max(rowHeight, h);
            }
            PixelBitmapContent<Color> bitmap = new PixelBitmapContent<Color>(width, Math.Max(1, y + rowHeight));
            for (int py = 0; py < bitmap.Height; py++)
                for (int px = 0; px < bitmap.Width; px++)
                    bitmap.SetPixel(px, py, Color.White);
            sheet.Texture.Mipmaps.Add(bitmap);
            return sheet;
        }
    }

    /// <summary>Writes the texture, the rectangles and the names, in the order SpriteSheetReader reads them.</summary>
    [ContentTypeWriter]
    public class SpriteSheetWriter : ContentTypeWriter<SpriteSheetContent>
    {
        protected override void Write(ContentWriter output, SpriteSheetContent value)
        {
            output.WriteObject(value.Texture);
            output.WriteObject(value.SpriteRectangles);
            output.WriteObject(value.SpriteNames);
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "SpriteSheetReader, GameRuntime";
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "SpriteSheet, GameRuntime";
        }
    }
}
