using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameRuntime
{
    /// <summary>
    /// 頂点を二つずつ線分として描く (当たり判定の枠表示用)
    /// </summary>
    public class PrimitiveBatch
    {
        GraphicsDevice device;
        BasicEffect effect;
        List<VertexPositionColor> vertices = new List<VertexPositionColor>();

        public PrimitiveBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
            effect = new BasicEffect(graphicsDevice);
            effect.VertexColorEnabled = true;
        }

        public void AddVertex(Vector2 position, Color color)
        {
            vertices.Add(new VertexPositionColor(new Vector3(position, 0), color));
        }

        /// <summary>
        /// ためた線分を画面座標で描画する
        /// </summary>
        public void End()
        {
            if (vertices.Count >= 2)
            {
                Viewport vp = device.Viewport;
                effect.Projection = Matrix.CreateOrthographicOffCenter(0, vp.Width, vp.Height, 0, 0, 1);
                effect.CurrentTechnique.Passes[0].Apply();
                device.DrawUserPrimitives(PrimitiveType.LineList, vertices.ToArray(), 0, vertices.Count / 2);
            }
            vertices.Clear();
        }
    }
}
