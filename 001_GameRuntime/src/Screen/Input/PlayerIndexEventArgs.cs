/*
 * Event arguments that carry one controller index, fixed at construction and exposed read-only.
 */
using System;
using Microsoft.Xna.Framework;
using Screen;
namespace Screen.Input
{
    /// <summary>
    /// Player情報をもったイベントの引数。
    /// </summary>
    public class PlayerIndexEventArgs : EventArgs
    {
        private PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        /// <summary>
        /// Read-only, so handlers cannot change which player the event reports.
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return this.playerIndex; }
        }
    }
}
