/*
 * Keeps the screen it paused so that screen's sounds can be cut on quitting. Resume and a cancel
 * press both exit this menu, while Quit stacks a confirmation box whose Accepted event leads to
 * the loading screen. Draw dims what lies beneath, centres the pause picture, then lets the menu
 * draw its entries on top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Goblin_Stomp
{
    /// <summary>
    /// The pause menu, a popup over the paused screen: resume, or quit to the main menu after a
    /// confirmation.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        GameScreen pausedScreen;

        public PauseMenuScreen(GameScreen screen)
            : base("Paused")
        {
            pausedScreen = screen;

            IsPopup = true;

            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            // The event-handler form of OnCancel, so Resume does the same as a cancel press:
            // ExitScreen, fading off over the half second set in MenuScreen.
            resumeGameMenuEntry.Selected += OnCancel;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "Are you sure you want to quit this game?";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            // Stacked with this menu's controlling player, so the box reads input from the same
            // player.
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        /// <summary>
        /// The round's sounds are cut before the loading screen takes everything off.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            pausedScreen.CutSounds();
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Texture2D picture = ScreenManager.PauseMI;
            Vector2 position = new Vector2((viewport.Width - picture.Width) / 2, (viewport.Height - picture.Height) / 2);

            // At full alpha this darkens by 255 * 2 / 3 = 170 in integer math.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(picture, position, new Color(255, 255, 255, TransitionAlpha));
            spriteBatch.End();

            // Called after End, since base.Draw begins its own batch. Drawn last, the entries and
            // moustache land above the picture.
            base.Draw(gameTime);
        }
    }
}
