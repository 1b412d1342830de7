/*
 * Declares enums for the script layer: the stages of message display, and the transition stages of
 * a command numbered explicitly from 0.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Screen;
using Screen.Input;

namespace Script
{
    public enum MessageState
    {
        Active,
        Pause,
        NextPage,
        EndMessage,
        Erase,
    }

    /// <summary>
    /// コマンドの状態
    /// </summary>
    public enum CommandState
    {
        TransitionOn = 0,
        Active = 1,
        TransitionOff = 2,
    }
}
