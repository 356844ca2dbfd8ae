using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Goblin_Stomp
{
    /// <summary>
    /// A popup message: select raises Accepted, cancel raises Cancelled, and either closes it.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        string message;
        bool includeUsageText;

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        /// <summary>
        /// Shows the accept/cancel prompt under the message.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, true)
        { }

        public MessageBoxScreen(string message, bool includeUsageText)
        {
            this.message = message;
            this.includeUsageText = includeUsageText;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // The controlling player may be null, and then any player can answer; the one who did
            // is handed on.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }

        /// <summary>
        /// Darkens the screens beneath, then draws the box with the message centred on it.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Texture2D buttons = ScreenManager.MBButtons;

            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The box leaves a margin around the text, and room below it for the prompt.
            const int hPad = 48;
            const int vPad = 32;
            int boxHeight = (int)textSize.Y + vPad * 2;
            if (includeUsageText)
                boxHeight += buttons.Height;

            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                          (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          boxHeight);

            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            spriteBatch.Draw(ScreenManager.MessageBoxPic, backgroundRectangle, color);
            spriteBatch.DrawString(font, message, textPosition, new Color(25, 14, 3, TransitionAlpha));

            if (includeUsageText)
            {
                Vector2 buttonsPosition = new Vector2((viewportSize.X - buttons.Width) / 2, textPosition.Y + textSize.Y);
                spriteBatch.Draw(buttons, buttonsPosition, color);
            }

            spriteBatch.End();
        }
    }
}
