/*
 * Buffers coloured vertices in a private list; AddVertex lifts each 2D position onto the z = 0
 * plane as a VertexPositionColor.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameRuntime
{
    /// <summary>
    /// 頂点を二つずつ線分としてためる (当たり判定の枠表示用)
    /// </summary>
    public class PrimitiveBatch
    {
        List<VertexPositionColor> vertices = new List<VertexPositionColor>();

        public void AddVertex(Vector2 position, Color color)
        {
            vertices.Add(new VertexPositionColor(new Vector3(position, 0), color));
        }
    }
}
