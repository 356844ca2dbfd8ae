/*
 * Builds the main menu and reacts to its entries. The constructor creates the entries and wires
 * their Selected handlers, and LoadContent fills the visible list, adding a purchase entry only in
 * trial mode. The handlers push help, score, credits or message screens, load the gameplay screen,
 * or ask the player to confirm exiting. After the marketplace has been opened, Update rebuilds the
 * list once the game is no longer in trial mode, so the purchase entry disappears.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Goblin_Stomp
{
    class MainMenuScreen : MenuScreen
    {
        public MainMenuScreen()
            : base("Main Menu")
        {
            playGameMenuEntry = new MenuEntry("Play Game");

            how2playMenuEntry = new MenuEntry("How to Play");

            highscoresentry = new MenuEntry("High Scores");

            creditsMenuEntry = new MenuEntry("Credits");

            propsMenuEntry = new MenuEntry("Props");

            exitMenuEntry = new MenuEntry("Exit");

            // Set when the marketplace is shown; Update uses it to rebuild the menu after a
            // purchase.
            MarketOpened=false;

            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            how2playMenuEntry.Selected += How2PlayEntrySelected;
            highscoresentry.Selected += HighScoresEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            propsMenuEntry.Selected += PropsEntrySelected;
            exitMenuEntry.Selected += OnCancel;
        }

        MenuEntry playGameMenuEntry;
        MenuEntry how2playMenuEntry;
        MenuEntry highscoresentry;
        MenuEntry creditsMenuEntry;
        MenuEntry propsMenuEntry;
        MenuEntry exitMenuEntry;
        bool MarketOpened;

        public override void LoadContent()
        {
            base.LoadContent();
            // The list is cleared first because Update may call LoadContent again, and the entries
            // would otherwise be added twice.
            MenuEntries.Clear();

            MenuEntries.Add(playGameMenuEntry);
            // The purchase entry is made fresh on each load, so it exists only while the game runs
            // in trial mode.
            if(Guide.IsTrialMode)
            {
                MenuEntry PurchaseGameMenuEntry;
                PurchaseGameMenuEntry = new MenuEntry("Purchase Full Game");
                PurchaseGameMenuEntry.Selected += FullGameEntrySelected;
                MenuEntries.Add(PurchaseGameMenuEntry);
            }
            MenuEntries.Add(how2playMenuEntry);
            MenuEntries.Add(highscoresentry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(exitMenuEntry);

            // The music keeps playing when the player returns from other screens; it is only
            // started if it has stopped.
            if(!ScreenManager.MMBackground.IsPlaying)
            {
                ScreenManager.MMBackground.Play();
            }
        }

        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,new GameplayScreen());

            // The menu cue is stopped and replaced by a fresh cue from the sound bank, since an
            // XNA cue that has been stopped cannot be played again.
            ScreenManager.MMBackground.Stop(AudioStopOptions.AsAuthored);
            ScreenManager.MMBackground=ScreenManager.soundBank.GetCue("Background Music");
        }

        void FullGameEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Opening the marketplace needs a gamer signed in to LIVE; a missing gamer and a
            // profile not signed in to LIVE get the same message.
            SignedInGamer gamer=Gamer.SignedInGamers[e.PlayerIndex];
            if(gamer==null)
                ScreenManager.AddScreen(new MessageBoxScreen("You must sign into LIVE\nto purchase.", false), e.PlayerIndex);
            else if(gamer.IsSignedInToLive)
            {
                Guide.ShowMarketplace(e.PlayerIndex);
                MarketOpened=true;
            }
            else
                ScreenManager.AddScreen(new MessageBoxScreen("You must sign into LIVE\nto purchase.", false), e.PlayerIndex);
        }

        void How2PlayEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Texture2D[] texs=ScreenManager.How2Play;
            ScreenManager.AddScreen(new ScrollScreen(texs), e.PlayerIndex);
        }

        void HighScoresEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HighScoreScreen(ref ScreenManager.Device, -1, ScreenManager.HighScoreScroll), e.PlayerIndex);
        }

        void PropsEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Texture2D[] texs=new Texture2D[1];
            texs[0]=ScreenManager.props;
            ScreenManager.AddScreen(new ScrollScreen(texs), e.PlayerIndex);
        }

        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // ScrollScreen takes an array of pages, so the single credits image is wrapped in a
            // one-element array.
            Texture2D[] texs=new Texture2D[1];
            texs[0]=ScreenManager.creditpic;
            ScreenManager.AddScreen(new ScrollScreen(texs), e.PlayerIndex);
        }

        /// <summary>
        /// Both the Exit entry and the cancel input reach this override, which asks for
        /// confirmation instead of leaving at once.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            const string message = "Are you sure you want \nto exit the game?";

            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Once a purchase ends trial mode, LoadContent rebuilds the list without the purchase
            // entry, and the flag is cleared so this runs only once.
            if(MarketOpened && !Guide.IsTrialMode)
            {
                LoadContent();
                MarketOpened=false;
            }

        }
    }
}
