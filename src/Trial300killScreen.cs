using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Goblin_Stomp
{
    /// <summary>
    /// The trial pitch shown at 300 kills. Once dismissed, a game that is still a trial sets off
    /// the trial bomb riding with the avatar, which ends the round.
    /// </summary>
    class Trial300killScreen : GameScreen
    {
        Mine trialMine;

        public Trial300killScreen(Mine TrialMine)
        {
            trialMine = TrialMine;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex) ||
                input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ExitScreen();

                if (Guide.IsTrialMode)
                    trialMine.trialdetonate = true;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Texture2D picture = ScreenManager.TrialPitch;
            Vector2 position = new Vector2((viewport.Width - picture.Width) / 2, (viewport.Height - picture.Height) / 2);

            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(picture, position, new Color(255, 255, 255, TransitionAlpha));
            spriteBatch.End();
        }
    }
}
