/*
 * Models one mine: it drops to the ground, blinks through a two-frame sprite, and when set off it
 * plays a sound, blasts active goblins inside a box around it, may kill the avatar, and shows a
 * short explosion. Load must run before DrawFrame or Detonate, because the textures and sound bank
 * come from it. After that, UpdateInput, UpdateFrame and DrawFrame run each frame. Load leaves
 * detonated true, so the mine stays hidden and cannot fire until other code clears that flag.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Goblin_Stomp
{
    /// <summary>
    /// This is a class used to handle an individual mine and its explosion
    /// </summary>
	public class Mine
	{
		/// The vector position of the mine
		public Vector2 screenPos;
		private Vector2 Origin;
        private Vector2 ExplOrigin;
		public Vector2 mineheight;
        ///the textures for the mine and its explosion
        private Texture2D MineTexture;
        private Texture2D ExplTexture;
        /// The amount of time in seconds that each frame should play
        private float runTimePerFrame;
        private float ExplTimePerFrame;
        /// The amount of time in seconds that has elapsed since the last frame.
        public float TotalElapsed;
        private float ExplTotalElapsed;
        //layering
        private float layerfactor;
        //gravity
        private float gravity;
        private float upwardvelocity;
        /// The current frame of the mine.
        private int Frame;
        private int ExplFrame;
        /// The frame count of the mine.
        private int runframecount;
        private int Explrunframecount;
        public int BlastID;
        private Rectangle ExplosionArea;
        private Rectangle ExplosionSize;
        /// Gamepad and Keyboard States
        private GamePadState oldState;
        private KeyboardState oldKeyState;
        public bool detonated;
        public bool exploding;
        public bool trialbomb;
        public bool trialdetonate;
        private SoundBank soundBank;

        /// <summary>
        /// Constructs a new mine.
        /// </summary>
        public Mine(Vector2 StartPos, Vector2 StartHeight)
        {

            

            // The mine sits 5 pixels below the given point and starts 30 pixels above it. Drawing
            // subtracts mineheight, so the mine visibly drops in.
            screenPos = StartPos;
            screenPos.Y += 5;
            mineheight = StartHeight;
            mineheight.Y += 30;
            trialbomb = false;
            trialdetonate = false;

        }
        public void Load(ContentManager content, SoundBank MainSoundBank)
        {

            MineTexture = content.Load<Texture2D>("Mine Final");
            ExplTexture = content.Load<Texture2D>("Explosions");

            runTimePerFrame = 1.5f; 
            Frame = 0;
            TotalElapsed = 0;
            runframecount = 2;
            Origin = new Vector2(16, 19);
            // Nine frames' worth of time is spread over 0.3 s, about 0.033 s per frame, and only
            // five frames play, so the blast lasts roughly 0.17 s.
            ExplTimePerFrame =  0.3f/9f;
            ExplFrame = 0;
            Explrunframecount = 5;
            ExplOrigin = new Vector2(96, 192);
            detonated = true;
            exploding = false;

            gravity = 1f;
            ExplosionSize = new Rectangle(0, 0, 200, 88);
            soundBank = MainSoundBank;
            
        }
        // Checks to see if input has been pressed and takes that input ans assigns it to a gamepad state
        public void UpdateInput(GamePadState gamepadstate, KeyboardState keyboardState, Goblin[] Goblins, Avatar avatar)
        {
            if (!trialbomb)
            {
                // A normal mine fires only on a fresh B press (B up last call), only while not yet
                // detonated, and only once it has landed at height zero.
                if (gamepadstate.IsButtonDown(Buttons.B) == true)
                {
                    if (oldState.IsButtonDown(Buttons.B) == false && detonated == false && mineheight.Y == 0)
                        Detonate(Goblins, avatar);
                }
                oldState = gamepadstate;
            }
            else
            {
                // A trial bomb follows the avatar and fires when trialdetonate is set while the
                // avatar is on the ground.
                screenPos = avatar.screenPos;
                if (trialdetonate == true && detonated == false && avatar.jumpheight.Y == 0)
                    Detonate(Goblins, avatar);
            }
            
        }
        public void UpdateFrame(float elapsed)
        {
            // Velocity starts at zero and drops by one each call, with no scaling by elapsed time.
            // A height of 30 goes 30, 29, 27, 24, 20, 15, 9, 2, then -6, which is clamped to 0.
            if (mineheight.Y > 0)
            {
                mineheight.Y += upwardvelocity;
                upwardvelocity -= gravity;
                if (mineheight.Y <= 0)
                {
                    mineheight.Y = 0;
                    upwardvelocity = 0f;
                }
            }
            if (trialbomb)
            {
                mineheight.Y = 0;
            }
            TotalElapsed += elapsed;
            // At most one frame advances per call, so the two-frame mine sprite toggles every 1.5
            // s.
            if (TotalElapsed > runTimePerFrame)
            {
                Frame++;
                // Keep the Frame between 0 and the total frames, minus one.
                Frame = Frame % runframecount;
                TotalElapsed -= runTimePerFrame;
            }
            if (exploding)
            {
                ExplTotalElapsed += elapsed;
                if (ExplTotalElapsed > ExplTimePerFrame)
                {
                    ExplFrame++;
                    ExplTotalElapsed -= ExplTimePerFrame;
                    // The explosion plays its five frames once, then stops and resets so the next
                    // detonation starts from the first frame.
                    if (ExplFrame >= Explrunframecount)
                    {
                        exploding = false;
                        ExplFrame = 0;
                    }
                }
            }
    }
        public void DrawFrame(SpriteBatch batch)
        {
            // Draw depth grows with screen Y, scaled to a 1080-pixel height, so a mine at Y 540
            // gets depth 0.5 and lower objects draw in front.
            layerfactor = screenPos.Y / 1080f;
            if (detonated == false || trialbomb == true)
            {
                int ActiveWidth = MineTexture.Width / runframecount;

                Rectangle source = new Rectangle(ActiveWidth * Frame, 0, ActiveWidth, MineTexture.Height);
                batch.Draw(MineTexture, screenPos - mineheight, source, Color.White, 0.0f, Origin, 1f, SpriteEffects.None, layerfactor);

            }
            if (exploding)
            {
                // The explosion sheet has five columns of frames and three rows; BlastID picks the
                // row.
                int ExplWidth = ExplTexture.Width / Explrunframecount;
                int ExplHeight = ExplTexture.Height / 3;
                Rectangle source = new Rectangle(ExplWidth * ExplFrame, ExplHeight*BlastID, ExplWidth, ExplHeight);
                batch.Draw(ExplTexture, screenPos, source, Color.White, 0.0f, ExplOrigin, 1f, SpriteEffects.None, layerfactor);
            }

        }
        private void Detonate(Goblin[] Goblins, Avatar avatar)
        {
            
                detonated = true;
                exploding = true;
                soundBank.PlayCue("Big Crash");
                // A box centred on the mine. At (500, 300) it spans X 400 to 600 and Y 256 to 344,
                // and only the integer-truncated positions of goblins and the avatar are tested
                // against it.
                ExplosionArea = new Rectangle(
                    (int)(screenPos.X - ExplosionSize.Width / 2),
                    (int)(screenPos.Y - ExplosionSize.Height / 2),
                    ExplosionSize.Width,
                    ExplosionSize.Height);

                foreach (Goblin goblin in Goblins)
                {
                    if (goblin.Active == true)
                    {
                        if (ExplosionArea.Contains(new Point((int)goblin.screenPos.X, (int)goblin.screenPos.Y)))
                        {
                            goblin.Blast(screenPos, false);
                        }
                    }
                }
                // The avatar escapes if it is jumping higher than 80.
                if (ExplosionArea.Contains(new Point((int)avatar.screenPos.X, (int)avatar.screenPos.Y)) && avatar.jumpheight.Y <= 80)
                {
                    avatar.MineDie();
                }

            

        }
        
	}
}
