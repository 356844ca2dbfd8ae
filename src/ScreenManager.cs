using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage; 

namespace Goblin_Stomp
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : Microsoft.Xna.Framework.DrawableGameComponent
    {
        
        SpriteBatch spriteBatch; 
        SpriteFont font;//for general use
        public SpriteFont plainfont;
        public Texture2D Moustache;
        Texture2D blankTexture;
        public Texture2D creditpic;
        public Texture2D[] How2Play;
        public Texture2D props;
        public Texture2D HighScoreScroll;
        public Texture2D SelectionArrow;
        public Texture2D EntryButtons;
        public Texture2D HSExitButton;
        public Texture2D HSResetButtons;
        public Texture2D MessageBoxPic;
        public Texture2D MBButtons;
        public Texture2D PauseMI;
        public Texture2D TrialPitch;

        AudioEngine audioEngine;//for the main menu screen
        public SoundBank soundBank;
        WaveBank waveBank;
        public Cue MMBackground;

        public StorageDevice Device;

        // A default SpriteBatch shared by all the screens. This saves
        // each screen having to bother creating their own local instance.
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        // A default font shared by all the screens. This saves
        // each screen having to bother loading their own local copy.
        public SpriteFont Font
        {
            get { return font; }
        }
       
        

        // A list of screens is kept in the array list
        List<GameScreen> screens = new List<GameScreen>();

        private bool isInitialized;
        InputState input = new InputState();



        // A list of screens to be updated is kept temporarily, because
        // the collection of screens may be modified during the update. Copying
        // the screen references here into a second array guards against any problems
        // should the original list be altered.
        List<GameScreen> screensToUpdate = new List<GameScreen>();



        private bool traceEnabled;
        #region Properties

        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// The ScreenManager constructor requires a Game instance. This is
        /// passed onto the GameScreen constructor, and presumably should be the
        /// same instance as that is initialized with. No graphical operations can
        /// be performed in the constructor, because the GraphicsDevice will not
        /// yet be initialized. The granddaddy of all graphical actions is the
        /// LoadContent() method.
        /// </summary>
        public ScreenManager(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
        }


        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            // base.Initialize runs LoadContent, which already loads every screen added so far. The
            // flag is set only afterwards so AddScreen does not load those screens a second time.
            base.Initialize();

            isInitialized = true;
        }

        #endregion

        #region Load & Unload Content

        protected override void LoadContent()
        {
            // Load content belonging to the screen manager.
            Microsoft.Xna.Framework.Content.ContentManager content = Game.Content;
            // Made here rather than in the constructor because it needs the GraphicsDevice.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = content.Load<SpriteFont>("Fancy Pants");
            plainfont = content.Load<SpriteFont>("Pericles");
            //mostly redundant font to use without the fancy pants
            blankTexture = content.Load<Texture2D>("blank");
            Moustache = content.Load<Texture2D>("Moustache");
            PauseMI = Game.Content.Load<Texture2D>("PauseMI");
            creditpic = content.Load<Texture2D>("Credits");
            MessageBoxPic = content.Load<Texture2D>("Message Box");
            MBButtons = content.Load<Texture2D>("MBButtons");
            // Ten pages: index 0 holds How2Play1 and index 9 holds How2Play10.
            How2Play = new Texture2D[10];
            How2Play[0] = content.Load<Texture2D>("How2Play1");
            How2Play[1] = content.Load<Texture2D>("How2Play2");
            How2Play[2] = content.Load<Texture2D>("How2Play3");
            How2Play[3] = content.Load<Texture2D>("How2Play4");
            How2Play[4] = content.Load<Texture2D>("How2Play5");
            How2Play[5] = content.Load<Texture2D>("How2Play6");
            How2Play[6] = content.Load<Texture2D>("How2Play7");
            How2Play[7] = content.Load<Texture2D>("How2Play8");
            How2Play[8] = content.Load<Texture2D>("How2Play9");
            How2Play[9] = content.Load<Texture2D>("How2Play10");

            props = content.Load<Texture2D>("Props");
            HighScoreScroll = content.Load<Texture2D>("Blank High Score Scroll");
            SelectionArrow = content.Load<Texture2D>("Selection Arrow");
            EntryButtons = content.Load<Texture2D>("Entry Buttons");
            HSExitButton = content.Load<Texture2D>("HS Exit");
            HSResetButtons = content.Load<Texture2D>("HS Reset");

            // The engine comes first because both banks are built on it. These paths are read from
            // the working directory, not through the content manager.
            audioEngine = new AudioEngine(@"Content\Audio\Goblin Stomp Sound.xgs");
            soundBank = new SoundBank(audioEngine, @"Content\Audio\MMScreen.xsb");
            waveBank = new WaveBank(audioEngine, @"Content\Audio\MMScreen.xwb");
            TrialPitch = content.Load<Texture2D>("Trial Pitch");

            // GetCue returns the cue without starting playback.
            MMBackground = soundBank.GetCue("Background Music");

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                // The shared assets above are loaded first so each screen's LoadContent can use
                // them.
                screen.LoadContent();
            }
        }


        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }


        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.
            input.Update();

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.

            screensToUpdate.Clear();

            // The list runs bottom to top. The loop below takes from the end, so the topmost
            // screen is updated first.
            foreach (GameScreen screen in screens)
            {
                screensToUpdate.Add(screen);
            }

            // An inactive game window counts as focus held elsewhere, so no screen receives input.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
          
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Only the first screen that is on or coming on gets input, and every screen below
                // it is told another has focus. A popup does not set the covered flag, so screens
                // beneath it are not told they are covered.
                if(screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if(!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }

                    //If this is an active non-popup, inform any subsequent
                    //screens that they are covered by it.
                    if(!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            // Print debug trace?
            if (traceEnabled)
                TraceScreens();
        }
        /// <summary>
        /// Prints a list of all the screens, for debugging.
        /// </summary>
        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);

            // Names come out bottom to top, in list order.
            System.Diagnostics.Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
        }

        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // List order draws the bottom screen first, so higher screens paint over it.
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }


        #endregion

        #region Public Methods


        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                // Before Initialize there is no device; LoadContent then loads this screen along
                // with the rest.
                screen.LoadContent();
            }

            // Appended last, so the new screen becomes topmost for both input and drawing.
            screens.Add(screen);
        }


        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // Also dropped from this frame's update queue, so a screen removed during another
            // screen's Update is not updated afterwards in the same frame.
            screensToUpdate.Remove(screen);
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }




        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // alpha is expected in 0 to 255, and the byte cast keeps only the low 8 bits. Example:
            // 128 darkens the screen by about half.
            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color(0, 0, 0, (int)(byte)alpha));

            spriteBatch.End();
        }


        #endregion
    }
}
