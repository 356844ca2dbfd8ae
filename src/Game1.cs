using Microsoft.Xna.Framework;

namespace Goblin_Stomp
{
    /// <summary>
    /// The game itself: a 1280x720 back buffer and the ScreenManager, which starts on the logo.
    /// The screens do the rest.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            Content.RootDirectory = "Content";

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            // No controlling player: the menus that follow take any pad.
            screenManager.AddScreen(new LogoScreen(screenManager), null);
        }

        /// <summary>
        /// Clears the back buffer; the screens draw over it.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }
    }
}
