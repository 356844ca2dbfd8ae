/*
 * Runs a play session. LoadContent builds a pool of goblins, ten mines, a trial mine, the avatar
 * and a heart pickup, and Update advances them each frame and checks for a loss. HandleInput
 * either opens the pause menu or passes pad and keyboard state to the avatar and mines, and Draw
 * renders the street, the kill count and a bite meter. Kill, goblin and bite counts sit at index 0
 * of one-element arrays handed by ref to the game objects. A loss starts a countdown that ends by
 * loading the triumph screen with the kill count.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Goblin_Stomp
{
    class GameplayScreen : GameScreen
    {
        private int numGobs;
        private int numMines;
        /// <summary>
        /// Number of bites that ends the game, set to 10 in LoadContent; it also scales the heart
        /// meter frame in Draw.
        /// </summary>
        private int BiteLimit;
        /// <summary>
        /// Active updates left, once fading out has begun, before the triumph screen loads; it
        /// starts at 310 and drops by one per update.
        /// </summary>
        private int fadetimer;

        private ContentManager content;
        private Goblin[] Goblins;
        private GoblinManager GManager;
        private Mine[] Mines;
        private Mine TrialMine;
        private Heart HeartObj;

        private bool avatarExplode = false;
        private bool fadingout = false;
        private bool pitched = false;

        private System.Random RandGen;
        private Viewport viewport;
        private Rectangle viewrect;
        private Rectangle WanderArea;
        private Texture2D background;
        private Texture2D hearts;

        private Avatar avatar;

        public int[] KillCount;
        public int[] GoblinCount;
        public int[] BiteCount;

        private SpriteFont GameplayFont;
        private Color TextColor;

        private AudioEngine audioEngine;
        private SoundBank soundBank;
        private WaveBank waveBank;

        private Cue backgroundCue;

        public GameplayScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services,"Content");

            background = content.Load<Texture2D>("Street Background");
            hearts = content.Load<Texture2D>("Hearts");
            GameplayFont = content.Load<SpriteFont>("Fancy Pants");
            TextColor = new Color(25,14,3);
            RandGen = new System.Random();
            WanderArea = new Rectangle(80, 480, 1120, 210);

            numGobs = 650;

            audioEngine = new AudioEngine(@"Content\Audio\Goblin Stomp Sound.xgs");
            soundBank = new SoundBank(audioEngine, @"Content\Audio\Sound Bank.xsb");
			waveBank = new WaveBank(audioEngine, @"Content\Audio\Wave Bank.xwb");

            backgroundCue = soundBank.GetCue("Plucky Daisy");

            // Each count is a one-element array so the same storage can be handed to the goblins,
            // manager, avatar and heart while this screen reads slot 0.
            KillCount=new int[1];
            KillCount[0]=0;
            GoblinCount=new int[1];
            GoblinCount[0]=0;
            BiteCount=new int[1];
            BiteCount[0]=0;
            BiteLimit=10;
            fadetimer=310;


            Goblins = new Goblin[numGobs];
            // All goblins are made and loaded up front and start inactive; Update and Draw only
            // touch the active ones. SplatID cycles 1 to 5, so goblin 7 gets 7 % 5 + 1 = 3.
            for(int i=0;i<numGobs;i++)
            {
                Goblins[i]=new Goblin(Vector2.Zero, ref RandGen, ref KillCount, ref GoblinCount, ref BiteCount, ControllingPlayer.Value);
                Goblins[i].Load(content, soundBank);
                Goblins[i].Active=false;
                Goblins[i].SplatID=i%5+1;
            }

            GManager=new GoblinManager(ref Goblins, ref GoblinCount, ref KillCount, WanderArea, ref RandGen);

            numMines=10;
            Mines=new Mine[numMines];
            // BlastID cycles 0, 1, 2 across the mines, so mine 4 gets 4 % 3 = 1.
            for(int i=0;i<numMines;i++)
            {
                Mines[i]=new Mine(Vector2.Zero, Vector2.Zero);
                Mines[i].Load(content, soundBank);
                Mines[i].BlastID=i%3;
            }

            TrialMine=new Mine(Vector2.Zero,Vector2.Zero);
            TrialMine.Load(content, soundBank);
            TrialMine.trialbomb=true;
            TrialMine.detonated=false;

            avatar=new Avatar();
            avatar.Load(content, WanderArea, ref KillCount, soundBank);

            HeartObj=new Heart(ref RandGen, WanderArea);
            HeartObj.Load(content, soundBank);

            GManager.Load(soundBank);

            // Resetting elapsed time keeps the long load from counting as game time in the next
            // Update.
            ScreenManager.Game.ResetElapsedTime();
            backgroundCue.Play();
        }

        public override void UnloadContent()
        {
            content.Unload();
            soundBank.Dispose();
            waveBank.Dispose();
            audioEngine.Dispose();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if(IsActive)
            {
                float elapsedTime=(float)gameTime.ElapsedGameTime.TotalSeconds;
                audioEngine.Update();

                // The manager runs first, then the active goblins with the avatar's position, jump
                // height and death state, then the mines, the avatar and the heart.
                GManager.UpdateFrame();

                foreach(Goblin goblin in Goblins)
                    if(goblin.Active)
                        goblin.UpdateFrame(elapsedTime, avatar.screenPos, avatar.jumpheight, avatar.dead);

                foreach(Mine mine in Mines)
                {
                    mine.UpdateFrame(elapsedTime);
                }
                TrialMine.UpdateFrame(elapsedTime);

                avatar.UpdateFrame(elapsedTime, Goblins);

                HeartObj.UpdateFrame(KillCount[0], avatar.screenPos, avatar.jumpheight, ref BiteCount, avatar.Tallness);

                // Reaching the bite limit kills the avatar and starts game over; the avatar.dead
                // check skips this once the avatar counts as dead.
                if(BiteCount[0]>=BiteLimit && !avatar.dead)
                {
                    avatar.Die();
                    Gameover();
                }

                // An exploding avatar triggers game over once, guarded by avatarExplode; BiteCount
                // is set to the limit so the heart meter shows its last frame.
                if(avatar.exploded && !avatarExplode)
                {
                    avatarExplode=true;
                    BiteCount[0]=BiteLimit;
                    Gameover();
                }

                // After Gameover, fadetimer counts down by one per update; at zero the triumph
                // screen is loaded with the final kill count.
                if(fadingout)
                {
                    if(fadetimer>0)
                        fadetimer--;
                    else
                        LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new TriumphScreen(KillCount[0]));
                }


                // In trial mode, reaching 300 kills pushes the trial offer screen over gameplay;
                // pitched keeps it from being pushed again.
                if(Guide.IsTrialMode && KillCount[0]>=300 && !pitched)
                {
                    ScreenManager.AddScreen(new Trial300killScreen(TrialMine), ControllingPlayer);
                    pitched=true;
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            int playerIndex = (int)ControllingPlayer.Value;

            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            // Only a pad that was connected before and is not now counts, so a pad that was never
            // plugged in does not pause play.
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                        input.GamePadWasConnected[playerIndex];

            if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(this),
                        ControllingPlayer);
                // Vibration is zeroed so the pad stops rumbling under the pause menu.
                GamePad.SetVibration(ControllingPlayer.Value, 0f, 0f);
            }
            else
            {
                avatar.UpdateInput(gamePadState, Mines, keyboardState);
                foreach(Mine mine in Mines)
                    mine.UpdateInput(gamePadState, keyboardState, Goblins, avatar);

                TrialMine.UpdateInput(gamePadState, keyboardState, Goblins, avatar);
            }
            
        }


        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target,Color.CornflowerBlue, 0, 0);

            viewport = ScreenManager.GraphicsDevice.Viewport;
            viewrect = new Rectangle(0, 0, viewport.Width, viewport.Height);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // FrontToBack sorts by layer depth, so the text at 0.99 and the heart meter at 1 draw
            // after the background at the default depth 0.
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.NonPremultiplied);

            spriteBatch.Draw(background, viewrect, Color.White);
			
            spriteBatch.DrawString(GameplayFont, KillCount[0].ToString(), new Vector2(285,42), TextColor, 0, Vector2.Zero, 1.15f, SpriteEffects.None, 0.99f);
            spriteBatch.DrawString(GameplayFont, "Stomped:", new Vector2(75,42), TextColor, 0, Vector2.Zero, 1.15f, SpriteEffects.None, 0.99f);
            int framewidth=hearts.Width/11, frameheight=hearts.Height;
            // The heart sheet holds 11 frames side by side, and the index scales bites to the
            // range 0 to 10; with a limit of 10, 5 bites picks frame 5 at x = 5 * framewidth.
            int frame=(int)(BiteCount[0]*10f/BiteLimit);
            Rectangle source=new Rectangle(framewidth*frame,0,framewidth, frameheight);
            spriteBatch.Draw(hearts, new Vector2(1100,42), source, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, 1f);

            foreach(Goblin goblin in Goblins)
                if(goblin.Active)
                    goblin.DrawFrame(spriteBatch);
            foreach(Mine mine in Mines)
                mine.DrawFrame(spriteBatch);
            TrialMine.DrawFrame(spriteBatch);

            avatar.DrawFrame(spriteBatch);

            HeartObj.DrawFrame(spriteBatch);

            spriteBatch.End();

            // While the screen is transitioning, the back buffer is darkened by the inverse of
            // TransitionAlpha to fade the scene in or out.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        /// <summary>
        /// Stops the music and the avatar's drumroll, plays the game over cue, lengthens the off
        /// transition to 3 seconds and sets fadingout, which starts the countdown in Update.
        /// </summary>
        public void Gameover()
        {
            backgroundCue.Stop(AudioStopOptions.AsAuthored);
            soundBank.PlayCue("Game Over");
            avatar.DrumrollCue.Stop(AudioStopOptions.AsAuthored);
            TransitionOffTime = TimeSpan.FromSeconds(3);
            fadingout = true;
        }

        /// <summary>
        /// Silences the music cue, the avatar's drumroll and the pad's vibration without starting
        /// game over.
        /// </summary>
        public override void CutSounds()
        {
            backgroundCue.Stop(AudioStopOptions.AsAuthored);
            avatar.DrumrollCue.Stop(AudioStopOptions.AsAuthored);
            GamePad.SetVibration(ControllingPlayer.Value, 0f, 0f);
        }
    }
}
