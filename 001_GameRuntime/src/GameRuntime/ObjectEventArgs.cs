/*
 * Event data carrying the string identifier and the position of one game object.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameRuntime
{
    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(string objId, Vector2 pos)
        {
            ID = objId;
            Position = pos;
        }
        public string ID { get; set; }

        public Vector2 Position { get; set; }
    }
}
