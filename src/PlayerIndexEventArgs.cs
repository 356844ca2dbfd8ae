using System;
using Microsoft.Xna.Framework;

namespace Goblin_Stomp
{
    /// <summary>
    /// Event arguments that carry the player who acted, e.g. who chose a menu entry.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex { get; private set; }
    }
}
