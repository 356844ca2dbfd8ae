#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace Goblin_Stomp
{
    /// <summary>
    /// Not exactly a huge updating screen type, more a cutscene type screen.
    /// </summary>
    class TriumphScreen : GameScreen
    {
        #region Fields

        ContentManager content;

        //Sounds and such
        AudioEngine audioEngine;
        SoundBank soundBank;
        WaveBank waveBank;
        Cue BackgroundMusic;

        //Drawing related things that have to do with how "cinematic" is set up
        Vector2 Center;
        Vector2 TargetCenter;
        Vector2 CenterMoveStep;
        float Zoom;
        float TargetZoom;
        float ZoomStep;
        float BottomHeight;
        bool Waiting;
        int WaitTimer;
        int InitialWait;
        float RenderHeight;
        int NumLayers;
        int TextureMod;

        //Score related stuff
        int[] GoblinKills;
        SpriteFont GameplayFont;

        bool HSWaiting;
        int HighScoreWait;
        bool HSSummoned;

        bool MaxedOut = false;

        int PlanePos = 1500;
        bool planeright;

        int Frame;
        int FrameCount;
        float TotalElapsed;
        float runTimePerFrame;

        Vector2 ScreenCenter;
        Viewport viewport;
        Rectangle viewrect;

        //Textures
        Texture2D Topper;
        Texture2D[] Goblin6Piles;
        Texture2D[] Goblin3Piles;
        Texture2D BrownBox;
        Texture2D Grass;
        Texture2D Sign100, Sign500, Sign1000, Sign2500, Sign5000, Sign5000light, Sign7500, Sign7500light1, Sign7500light2, Sign7500light3;
        Texture2D PlaneRight, PlaneLeft;
        Texture2D Clouds;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public TriumphScreen(int Kills)
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // GoblinKills holds a single value. Index 0 is the kill count used everywhere else in
            // this class.
            GoblinKills = new int[1];

            GoblinKills[0] = Kills;

            // Counts of 10000 or more are capped to 10000 for the pile size. The raw count is
            // still passed to the high-score screen.
            if (GoblinKills[0] >= 10000)
            {
                MaxedOut = true;
            }
        }
        #endregion

        #region Load and Unload
        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            Clouds = content.Load<Texture2D>("Clouds");

            // The triumph pose texture is picked from three kill ranges: 0, 1 to 3, and 4 or more.
            if (GoblinKills[0] == 0)
            {
                Topper = content.Load<Texture2D>("Triumph Pose 0");
            }
            else if (GoblinKills[0] <= 3)
            {
                Topper = content.Load<Texture2D>("Triumph Pose 1");
            }
            else
            {
                Topper = content.Load<Texture2D>("Triumph Pose 4");
            }

            BrownBox = content.Load<Texture2D>("Ground Below Grass");
            Grass = content.Load<Texture2D>("Grass");
            Goblin6Piles = new Texture2D[5];
            Goblin3Piles = new Texture2D[5];

            Goblin6Piles[0] = content.Load<Texture2D>("Goblin Pile 6A");
            Goblin6Piles[1] = content.Load<Texture2D>("Goblin Pile 6B");
            Goblin6Piles[2] = content.Load<Texture2D>("Goblin Pile 6C");
            Goblin6Piles[3] = content.Load<Texture2D>("Goblin Pile 6D");
            Goblin6Piles[4] = content.Load<Texture2D>("Goblin Pile 6E");

            Goblin3Piles[0] = content.Load<Texture2D>("Goblin Pile 3A");
            Goblin3Piles[1] = content.Load<Texture2D>("Goblin Pile 3B");
            Goblin3Piles[2] = content.Load<Texture2D>("Goblin Pile 3C");
            Goblin3Piles[3] = content.Load<Texture2D>("Goblin Pile 3D");
            Goblin3Piles[4] = content.Load<Texture2D>("Goblin Pile 3E");

            Sign100 = content.Load<Texture2D>("00100Sign");
            Sign500 = content.Load<Texture2D>("00500Sign");
            Sign1000 = content.Load<Texture2D>("01000Sign");
            Sign2500 = content.Load<Texture2D>("02500Sign");
            Sign5000 = content.Load<Texture2D>("05000Sign");
            Sign5000light = content.Load<Texture2D>("05000SignLight");
            Sign7500 = content.Load<Texture2D>("07500Sign");
            Sign7500light1 = content.Load<Texture2D>("07500SignLight1");
            Sign7500light2 = content.Load<Texture2D>("07500SignLight2");
            Sign7500light3 = content.Load<Texture2D>("07500SignLight3");
            PlaneLeft = content.Load<Texture2D>("PlaneLeft");
            PlaneRight = content.Load<Texture2D>("PlaneRight");

            //Load the audio
            audioEngine = new AudioEngine("Content\\Audio\\Goblin Stomp Sound.xgs");
            soundBank = new SoundBank(audioEngine, "Content\\Audio\\TScreen.xsb");
            waveBank = new WaveBank(audioEngine, "Content\\Audio\\TScreen.xwb");
            BackgroundMusic = soundBank.GetCue("Background Music");
            BackgroundMusic.Play();

            ScreenCenter = new Vector2(640, 360);

            GameplayFont = content.Load<SpriteFont>("Fancy Pants");

            Center = new Vector2(0, -130);

            Zoom = .92f;
            RenderHeight = .1f;

            // Each row adds 105 units of height below the topper. Fewer than 4 kills gives a
            // negative row count, so a fixed floor height is used instead.
            if (GoblinKills[0] >= 4)
            {
                if(!MaxedOut)
                    BottomHeight = 105f * NumRows(GoblinKills[0]) + 245;
                else
                    BottomHeight = 105f * NumRows(10000) + 245;
            }
            else
            {
                BottomHeight = 150;
            }

            if (!MaxedOut)
            {
                // NumRows / 3 is a float division, so Ceiling rounds a partial layer up. With 100
                // kills, 10.79 / 3 = 3.6 gives 4 layers. With 0 kills the result is negative and
                // rounds to 0, so no layers are drawn and only the topper shows.
                NumLayers = (int)Math.Ceiling(NumRows(GoblinKills[0]) / 3);
            }
            else
            {
                NumLayers = (int)Math.Ceiling(NumRows(10000) / 3);
            }

            //Fixed zoom and height.
            TargetCenter = new Vector2(0, ((BottomHeight - 480) * (9)) / (20));
            // The 720 is divided by a float, so this stays in float math; an int numerator over an
            // int denominator would truncate to 0. With BottomHeight = 150, 720 / 630 · 0.8 ≈
            // 0.914, just under the starting 0.92.
            TargetZoom = 720 / (BottomHeight + 480) * (.8f);



            //Approximate how many frames it takes, and approximate the change per frame, then divide by 250 once that has been totaled. Slight imprecisions will be unnoticeable.
            CenterMoveStep = (TargetCenter - Center) / 250;
            ZoomStep = (TargetZoom - Zoom) / 250;

            InitialWait = 200;
            WaitTimer = InitialWait;
            Waiting = true;

            HighScoreWait = 500;
            HSWaiting = false;
            HSSummoned = false;

            Frame = 0;
            FrameCount = 6;
            runTimePerFrame = (1f / 3);
        }

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();
            content.Unload();
            soundBank.Dispose();
            waveBank.Dispose();
            audioEngine.Dispose();
        }

        #endregion
        #region Update and Draw

        /// <summary>
        /// The main update loop for the triumph screen, detects transitions from the zoomed out and zoomed in screen and loads the highscore screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The music plays on under the high scores, so the engine is serviced every frame.
            audioEngine.Update();

            if (IsActive)
            {
                // SummonHighScores has already pushed the high-score screen. This screen becomes
                // active again only once that screen is gone, and then it loads the main menu.
                if (HSSummoned)
                {
                    Exit();
                }

                float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
                TotalElapsed += elapsedTime;
                // The sign light animation advances every third of a second, giving 6 frames in a
                // 2-second loop. Only one frame step is taken per update, even after a long stall.
                if (TotalElapsed > runTimePerFrame)
                {
                    Frame++;

                    // Keep the Frame between 0 and the total frames, minus one.
                    Frame %= FrameCount;
                    TotalElapsed -= runTimePerFrame;
                }

                if (Waiting)
                {
                    WaitTimer--;
                }
                else
                {
                    if (Zoom > TargetZoom)
                    {
                        Zoom += ZoomStep;
                    }
                    if (Center.Y < TargetCenter.Y)
                    {
                        Center += CenterMoveStep;
                    }

                    // HSWaiting guards this so WaitTimer is reset to HighScoreWait only once.
                    // Without it the high-score countdown would restart every frame and never
                    // finish.
                    if (Zoom <= TargetZoom && Center.Y >= TargetCenter.Y && HSWaiting == false)
                    {
                        HSWaiting = true;
                        WaitTimer = HighScoreWait;
                        planeright = false;
                    }
                }

                // This runs after the intro countdown above. When WaitTimer hits zero, movement
                // starts on the following update.
                if (WaitTimer <= 0)
                {
                    Waiting = false;
                }

                // WaitTimer is shared. It counts the intro wait first, then is reused for the
                // high-score delay once the zoom-out finishes.
                if (HSWaiting)
                {
                    WaitTimer--;
                    if (WaitTimer <= 0)
                    {
                        SummonHighScores();
                    }
                }

                // The plane only flies for a maxed-out score and only during the high-score wait.
                // It bounces between x = -2700 and x = 1980 at 5 pixels per update.
                if (HSWaiting && MaxedOut)
                {
                    if (planeright == false)
                    {
                        PlanePos -= 5;
                    }
                    else
                    {
                        PlanePos += 5;
                    }

                    if (PlanePos <= -2700)
                    {
                        planeright = true;
                    }
                    else if (PlanePos >= 1980)
                    {
                        planeright = false;
                    }
                }
            }
        }

        /// <summary>
        /// Allows the player to skip the transition.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            int playerIndex = (int)ControllingPlayer.Value;

            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            // The game pauses if the user unplugs the active gamepad. This requires
            // us to keep track of whether a gamepad was ever plugged in, because we
            // don't want to pause on PC if they are playing with a keyboard and have
            // no gamepad at all!
            bool gamePadDisconnected = !gamePadState.IsConnected && input.GamePadWasConnected[playerIndex];

            if (gamePadDisconnected)
            {
                // A pause screen is added on every frame that the gamepad stays unplugged.
                ScreenManager.AddScreen(new PauseMenuScreen(this), ControllingPlayer);
            }
            else
            {
                // Only a new press skips, so a button still down from the round does not.
                PlayerIndex player;
                if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out player) ||
                    input.IsNewButtonPress(Buttons.A, ControllingPlayer, out player) ||
                    input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out player))
                {
                    SummonHighScores();
                }
            }
        }

        /// <summary>
        /// Draws the triumph screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target,
                                                   Color.CornflowerBlue, 0, 0);
            viewport = ScreenManager.GraphicsDevice.Viewport;

            viewrect = new Rectangle(0, 0, viewport.Width, viewport.Height);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // This is reset every frame because DrawGoblins raises it by 0.000001 per sprite. With
            // FrontToBack sorting, later piles then draw over earlier ones, and everything stays
            // below the ground layers at 0.998 and above.
            RenderHeight = .1f;

            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.NonPremultiplied);
            
            spriteBatch.Draw(Clouds, viewrect, Color.White);


            DrawGoblins(spriteBatch);
            // The gray ground strip is scaled 10000 times around an origin of x = 5. This makes it
            // span the whole scene at any zoom.
            spriteBatch.Draw(BrownBox, Convert(new Vector2(0, BottomHeight + 40)), null, Color.Gray, 0, new Vector2(5, 0), 10000, SpriteEffects.None, .999f);

            // Grass tiles every 750 units in both directions from the center, 26 tiles per side,
            // out to about ±19000 units. This covers the farthest sign at -10000 when fully zoomed
            // out.
            for (int i = 0; i <= 25; i++)
            {
                spriteBatch.Draw(Grass, Convert(new Vector2(i * 750 + 325, BottomHeight + 40)), null, Color.Gray, 0, new Vector2(325, 100), Zoom, SpriteEffects.None, .9995f);
                spriteBatch.Draw(Grass, Convert(new Vector2(-i * 750 - 325, BottomHeight + 40)), null, Color.Gray, 0, new Vector2(325, 100), Zoom, SpriteEffects.None, .9995f);
            }
            spriteBatch.Draw(Sign100, Convert(new Vector2(1150, BottomHeight + 40)), null, Color.White, 0, new Vector2(175, 500), Zoom * 3.2259f, SpriteEffects.None, .998f);
            spriteBatch.Draw(Sign500, Convert(new Vector2(-2600, BottomHeight + 40)), null, Color.White, 0, new Vector2(175, 575), Zoom * 6.3975f, SpriteEffects.None, .998f);
            spriteBatch.Draw(Sign1000, Convert(new Vector2(3800, BottomHeight + 40)), null, Color.White, 0, new Vector2(175, 575), Zoom * 8.7819f, SpriteEffects.None, .998f);
            spriteBatch.Draw(Sign2500, Convert(new Vector2(-6000, BottomHeight + 40)), null, Color.White, 0, new Vector2(175, 600), Zoom * 13.515f, SpriteEffects.None, .998f);
            spriteBatch.Draw(Sign5000, Convert(new Vector2(7800, BottomHeight + 40)), null, Color.White, 0, new Vector2(175, 625), Zoom * 18.854f, SpriteEffects.None, .998f);
            // The 5000 sign light is on for frames 3 to 5 and off for frames 0 to 2, so it blinks
            // once per animation loop.
            if (Frame >= 3)
                spriteBatch.Draw(Sign5000light, Convert(new Vector2(7800, BottomHeight + 40)), null, Color.White, 0, new Vector2(175, 625), Zoom * 18.854f, SpriteEffects.None, .999f);
            spriteBatch.Draw(Sign7500, Convert(new Vector2(-10000, BottomHeight + 40)), null, Color.White, 0, new Vector2(200, 650), Zoom * 22.952f, SpriteEffects.None, .998f);
            // Frame % 3 cycles through the three 7500 light textures, so one of them is always
            // drawn.
            if (Frame % 3 == 1)
                spriteBatch.Draw(Sign7500light1, Convert(new Vector2(-10000, BottomHeight + 40)), null, Color.White, 0, new Vector2(200, 650), Zoom * 22.952f, SpriteEffects.None, .999f);
            else if (Frame % 3 == 2)
                spriteBatch.Draw(Sign7500light2, Convert(new Vector2(-10000, BottomHeight + 40)), null, Color.White, 0, new Vector2(200, 650), Zoom * 22.952f, SpriteEffects.None, .999f);
            else
                spriteBatch.Draw(Sign7500light3, Convert(new Vector2(-10000, BottomHeight + 40)), null, Color.White, 0, new Vector2(200, 650), Zoom * 22.952f, SpriteEffects.None, .999f);

            if (HSWaiting && MaxedOut)
            {
                Texture2D Plane;
                if (planeright)
                    Plane = PlaneRight;
                else
                    Plane = PlaneLeft;

                // The plane is placed in raw screen coordinates, not through Convert. It therefore
                // ignores the camera zoom and center.
                spriteBatch.Draw(Plane, new Vector2(PlanePos, 0), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, .25f);
            }

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        /// <summary>
        /// Takes in a position, and converts it to the position on the screen it should show up on.
        /// </summary>
        /// <param name="input">Position to convert</param>
        private Vector2 Convert(Vector2 input)
        {
            // Converts world to screen. A world point at Center lands on ScreenCenter (640, 360),
            // and distances from it are scaled by Zoom.
            float X = (input.X - Center.X) * Zoom + ScreenCenter.X;
            float Y = (input.Y - Center.Y) * Zoom + ScreenCenter.Y;
            return new Vector2(X, Y);
        }

        /// <summary>
        /// Returns the needed amount of rows for the number of goblins killed.
        /// </summary>
        /// <param name="Kills">Goblins kills the user has.</param>
        private float NumRows(int Kills)
        {
            // Solves rows² + 7·rows + 8 = 2·Kills for the row count. Kills = 4 gives sqrt(12.25) -
            // 3.5 = 0, and Kills = 100 gives sqrt(204.25) - 3.5 ≈ 10.79. Kills below 4 make the
            // result negative, which is why the caller falls back to a fixed floor height for
            // them.
            return (float)Math.Sqrt(2 * Kills + 4.25F) - 3.5F;
        }

        /// <summary>
        /// Draws the goblin display as a whole.
        /// </summary>
        private void DrawGoblins(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Topper, Convert(Vector2.Zero), null, Color.White, 0, new Vector2(180, 480), Zoom, SpriteEffects.None, RenderHeight);
            RenderHeight += .000001f;

            // The pile textures cycle through the five variants starting from Kills % 5. The
            // pattern stays the same from frame to frame but differs between kill counts.
            TextureMod = GoblinKills[0] % 5;

            //Draws the goblins, going layer by layer
            for (int iterations = 1; iterations <= NumLayers; iterations++)
            {
                //Second loop is for the non-pyramid shaped rows, which are wider than how the 6 pileup goes.
                for (int j = 1; j <= iterations; j++)
                {
                    //The modifier values for where the draw should be to space the goblins right.
                    int modifier1 = (iterations - 1) * -165 + (j - 1) * 330;
                    int modifier2 = (iterations - 1) * 315 + 420;

                    spriteBatch.Draw(Goblin3Piles[TextureMod], Convert(new Vector2(modifier1, modifier2)), null, Color.White, 0, new Vector2(150, 210), Zoom, SpriteEffects.None, RenderHeight);
                    RenderHeight += .000001f;

                    // Cycle through the few different goblin piles
                    if (TextureMod < 4)
                    {
                        TextureMod++;
                    }
                    else
                    {
                        TextureMod = 0;
                    }
                }

                for (int j = 1; j <= iterations + 1; j++)
                {
                    int modifier1 = iterations * -165 + (j - 1) * 330;
                    int modifier2 = 315 * iterations;

                    spriteBatch.Draw(Goblin6Piles[TextureMod], Convert(new Vector2(modifier1, modifier2)), null, Color.White, 0, new Vector2(200, 95), Zoom, SpriteEffects.None, RenderHeight);
                    RenderHeight += .000001f;

                    // Cycle through the few different goblin piles
                    if (TextureMod < 4)
                    {
                        TextureMod++;
                    }
                    else
                    {
                        TextureMod = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the highscore screen.
        /// </summary>
        private void SummonHighScores()
        {
            // Both input and the timer can call this, so the flag makes sure only one high-score
            // screen is ever added.
            if (!HSSummoned)
            {
                HSSummoned = true;
                ScreenManager.AddScreen(new HighScoreScreen(ref ScreenManager.Device, GoblinKills[0], ScreenManager.HighScoreScroll), ControllingPlayer);
            }
        }
        #endregion

        #region Exit
        /// <summary>
        /// Call this method when trying to exit the game, it fixes exiting between multiple screens.
        /// </summary>
        void Exit()
        {
            BackgroundMusic.Stop(AudioStopOptions.AsAuthored);
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
        }

        /// <summary>
        /// Stops sounds from being played between screens.
        /// </summary>
        public override void CutSounds()
        {
            BackgroundMusic.Stop(AudioStopOptions.AsAuthored);
        }
        #endregion
    }
}
