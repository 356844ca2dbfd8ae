using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Goblin_Stomp
{
    /// <summary>
    /// A popup that shows one page at a time, centred on the screen: left and right turn the page,
    /// cancel closes it. Used for How to Play and the credits.
    /// </summary>
    class ScrollScreen : GameScreen
    {
        Texture2D[] pages;
        int page;

        public ScrollScreen(Texture2D[] pages)
        {
            this.pages = pages;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Turning stops at the first and the last page.
            if (input.IsEntryLeft(ControllingPlayer) && page > 0)
                page--;

            if (input.IsEntryRight(ControllingPlayer) && page < pages.Length - 1)
                page++;

            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Texture2D picture = pages[page];
            Vector2 position = new Vector2((viewport.Width - picture.Width) / 2, (viewport.Height - picture.Height) / 2);

            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            spriteBatch.Draw(picture, position, new Color(255, 255, 255, TransitionAlpha));

            spriteBatch.End();
        }
    }
}
