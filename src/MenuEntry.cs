using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Goblin_Stomp
{
    /// <summary>
    /// One line of a MenuScreen: a text, and the Selected event raised when it is chosen.
    /// </summary>
    class MenuEntry
    {
        public string Text;

        public event EventHandler<PlayerIndexEventArgs> Selected;

        public MenuEntry(string text)
        {
            Text = text;
        }

        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        /// <summary>
        /// Draws the text centred on position, fading with the screen's transition.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected)
        {
            SpriteFont font = screen.ScreenManager.Font;
            Color color = isSelected ? new Color(120, 20, 10, screen.TransitionAlpha)
                                     : new Color(25, 14, 3, screen.TransitionAlpha);
            Vector2 origin = font.MeasureString(Text) / 2;

            screen.ScreenManager.SpriteBatch.DrawString(font, Text, position, color, 0, origin, 1f, SpriteEffects.None, 0);
        }

        public virtual int GetHeight(MenuScreen screen)
        {
            return screen.ScreenManager.Font.LineSpacing;
        }
    }
}
