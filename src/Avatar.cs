/*
 * Controls the player character of a side-scrolling brawler: it turns gamepad input into walking,
 * jumping, stomping, cane-spin sawing and mine drops, advances the physics and animation each
 * update, and draws the current pose. Each frame the caller runs UpdateInput, then UpdateFrame,
 * then DrawFrame inside an open SpriteBatch. Load must run first, because the constructors set
 * only the position. The boolean pose flags (jumping, stomping, squatting, sawing, dead, exploded,
 * standing) are shared by all three passes and pick which branch runs. Abilities unlock as the
 * kill count shared through the Kills array rises. Each unlock shows a scroll message for a fixed
 * number of updates.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

using System.Linq;

namespace Goblin_Stomp
{
    public class Avatar
    {
        /// <summary>
        /// Ground position of the feet. Drawing subtracts jumpheight from it, so the body rises
        /// while the shadow stays at this point.
        /// </summary>
        public Vector2 screenPos;
        Vector2 Origin;
        /// <summary>
        /// Height above the ground, kept in Y only and positive upward. A value of (0, 100) draws
        /// the sprite 100 pixels above screenPos.
        /// </summary>
        public Vector2 jumpheight;
        Vector2 RingScale;
        Texture2D RunTexture;
        Texture2D JumpTexture;
        Texture2D Shadow;
        Texture2D StompTexture;
        Texture2D BurstTexture;
        Texture2D RingTexture;
        Texture2D CSTexture;
        Texture2D DieTexture;
        Texture2D RATexture;
        Texture2D SquatTexture;
        Texture2D LeglessTexture;
        Texture2D StandTexture;
        Texture2D StandArmTexture;
        Texture2D MegaStompMsg;
        Texture2D MinesMsg;
        Texture2D ChainsawMsg;
        Texture2D TrialMsg;
        Vector2 StompOrigin;
        Vector2 SquatOrigin;
        Vector2 LeglessOrigin;
        /// <summary>
        /// Seconds per walk frame. Die and MineDie raise it to 1.5 so the same counter can drive
        /// the slower death animation.
        /// </summary>
        float runTimePerFrame;
        float TotalElapsed;
        float CSrunTimePerFrame;
        float CSTotalElapsed;
        /// <summary>
        /// Sprite depth taken from screenPos.Y / 1080, so a character lower on screen gets a larger
        /// depth value. Y = 540 gives 0.5.
        /// </summary>
        float layerfactor;
        float gravity;
        float upwardvelocity;
        float jumpvelocity;
        float megajumpvelocity;
        int Frame;
        int CSFrame;
        int runframecount;
        int CSframecount;
        int squatwait;
        int stompspeed;
        int squattimer;
        int XWalkSpeed;
        int YWalkSpeed;
        /// <summary>
        /// The same array the caller passes to Load, so kills it records are seen here. Only
        /// element 0 is read, and it gates each unlock.
        /// </summary>
        int[] KillCount;
        int MegaStompUnlock;
        int MineUnlock;
        int ChainsawUnlock;
        int MessageTime;
        int MessageTimer;
        /// <summary>
        /// Height of the walk sheet in pixels, exposed for other code to read.
        /// </summary>
        public int Tallness;
        int jumpTimer;
        int jumpWait;
        bool TrialMsgUnlocked;
        bool MSUnlocked;
        bool MineUnlocked;
        bool CSUnlocked;
        KeyboardState oldKeyState;
        GamePadState oldState;
        Rectangle landingzone;
        Rectangle JumpLandingSize;
        Rectangle MegaStompLandingSize;
        public Rectangle walkarea;
        Rectangle SawingSize;
        Rectangle Sawingzone;
        SpriteEffects FlipX;

        /// <summary>
        /// Pose flags. UpdateFrame and DrawFrame check them in a fixed priority order, so the first
        /// true flag decides the pose shown.
        /// </summary>
        public bool jumping;
        public bool stomping;
        public bool squatting;
        public bool sawing;
        public bool dead;
        public bool exploded;
        public bool standing;

        SoundBank soundBank;
        /// <summary>
        /// Public so other code can reach the drum roll. It is replaced with a fresh cue after each
        /// stop, because an XACT cue cannot be played again once stopped.
        /// </summary>
        public Cue DrumrollCue;

        /// <summary>
        /// Sets only the position. Textures, speeds and the kill array stay unset until Load runs.
        /// </summary>
        public Avatar(Vector2 StartPosition)
        {
            screenPos = StartPosition;
        }

        public Avatar()
        {
            screenPos = new Vector2(250, 550);
        }
        
        /// <summary>
        /// Loads every texture and sets all tuning values. Kills is stored by reference to the
        /// array, so later changes made by the caller show through. Tallness is read from the walk
        /// sheet, so that texture must load before the last line.
        /// </summary>
        public void Load(ContentManager content, Rectangle area, ref int[] Kills, SoundBank MainSoundBank)
        {
            RunTexture = content.Load<Texture2D>("Avatar Walk Final");
            JumpTexture = content.Load<Texture2D>("Jump Frame Final");
            Shadow = content.Load<Texture2D>("Shadow");
            StompTexture = content.Load<Texture2D>("Stomping Frame");
            RingTexture = content.Load<Texture2D>("Dust Ring");
            BurstTexture = content.Load<Texture2D>("MegaStompBurst");
            CSTexture = content.Load<Texture2D>("Cane Spin Arm");
            DieTexture = content.Load<Texture2D>("Dying Animation");
            MegaStompMsg = content.Load<Texture2D>("Mega Stomp Scroll");
            MinesMsg = content.Load<Texture2D>("Mine Scroll");
            ChainsawMsg = content.Load<Texture2D>("Cane Spin Scroll");
            TrialMsg = content.Load<Texture2D>("Trial Beg Scroll");
            RATexture = content.Load<Texture2D>("Avatar Right Arm");
            SquatTexture = content.Load<Texture2D>("Squat Frame");
            LeglessTexture = content.Load<Texture2D>("Legless Frame");
            StandTexture = content.Load<Texture2D>("Standing Frame");
            StandArmTexture = content.Load<Texture2D>("Standing Arm");
            
            runTimePerFrame = 0.04f;
            Frame = 0;
            TotalElapsed = 0;
            runframecount = 16;
            // Pivot at the feet in sprite pixels, so the sprite is placed by its feet rather than
            // its top-left corner.
            Origin = new Vector2(62, 250);

            CSrunTimePerFrame = 0.04f;
            CSFrame = 0;
            CSTotalElapsed = 0;
            CSframecount = 8;
            // Only Width and Height are used. UpdateFrame places this box beside the character on
            // the side it faces.
            SawingSize = new Rectangle(0, 0, 60, 60);

            soundBank = MainSoundBank;
            DrumrollCue = soundBank.GetCue("Drum Roll");

            jumping = false;
            stomping = false;
            squatting = false;
            sawing = false;
            dead = false;
            exploded = false;
            jumpheight = Vector2.Zero;
            StompOrigin = new Vector2(62, 274);
            SquatOrigin = new Vector2(78, 188);
            LeglessOrigin = new Vector2(78, 188);
            XWalkSpeed = 6;
            YWalkSpeed = 4;
            gravity = 1;
            // Ground jump speed in pixels per update, losing gravity (1) each update. 18 peaks at
            // 171 pixels and lands after 37 updates.
            jumpvelocity = 18;
            // Used once the Mega Stomp is unlocked: it peaks at 325 pixels and lands after 51
            // updates.
            megajumpvelocity = 25;
            // Fall speed in pixels per update during a stomp. From a 325-pixel peak the ground is
            // reached in 9 updates.
            stompspeed = 40;
            // Number of updates the landing squat lasts. Movement, jumping, sawing and mines are
            // blocked until it runs out.
            squatwait = 30;
            JumpLandingSize = new Rectangle(0, 0, 96, 62);
            MegaStompLandingSize = new Rectangle(0, 0, 220, 95);
            // Cooldown in updates after a normal landing before A can jump again. Because A is
            // checked while held, holding it jumps again every time the cooldown ends.
            jumpWait = 10;
            jumpTimer = 0;
            walkarea = area;
            KillCount = Kills;
            MegaStompUnlock = 25;
            MineUnlock = 250;
            ChainsawUnlock = 750;
            MSUnlocked = false;
            MineUnlocked = false;
            CSUnlocked = false;
            MessageTime = 500;
            Tallness = RunTexture.Height;
        }

        /// <summary>
        /// Does nothing once dead, which also leaves oldState unchanged. A squat freezes movement.
        /// Right takes priority over left, and up over down. Each axis moves a set number of pixels
        /// per call and is clamped to walkarea.
        /// </summary>
        public void UpdateInput(GamePadState gamepadstate, Mine[] Mines, KeyboardState keyboardstate)
        {
            if (dead) { return; }
            // Assumed true until some direction moves the character. If nothing moves, Reset
            // rewinds the walk cycle.
            standing = true;
            if ((gamepadstate.IsButtonDown(Buttons.LeftThumbstickRight) | gamepadstate.IsButtonDown(Buttons.DPadRight)) & !squatting)
            {
                screenPos.X += XWalkSpeed;
                FlipX = SpriteEffects.None;
                standing = false;
                if (screenPos.X > walkarea.Right)
                {
                    screenPos.X = walkarea.Right;
                }
            }
            else if ((gamepadstate.IsButtonDown(Buttons.LeftThumbstickLeft) | gamepadstate.IsButtonDown(Buttons.DPadLeft)) & !squatting)
            {
                screenPos.X -= XWalkSpeed;
                FlipX = SpriteEffects.FlipHorizontally;
                standing = false;
                if (screenPos.X < walkarea.Left)
                {
                    screenPos.X = walkarea.Left;
                }
            }
            if ((gamepadstate.IsButtonDown(Buttons.LeftThumbstickUp) | gamepadstate.IsButtonDown(Buttons.DPadUp)) & !squatting)
            {
                screenPos.Y -= YWalkSpeed;
                standing = false;
                if (screenPos.Y < walkarea.Top)
                {
                    screenPos.Y = walkarea.Top;
                }
            }
            else if ((gamepadstate.IsButtonDown(Buttons.LeftThumbstickDown) | gamepadstate.IsButtonDown(Buttons.DPadDown)) & !squatting)
            {
                screenPos.Y += YWalkSpeed;
                standing = false;
                if (screenPos.Y > walkarea.Bottom)
                {
                    screenPos.Y = walkarea.Bottom;
                }
            }
            if (standing)
            {
                Reset();
            }

            if (gamepadstate.IsButtonDown(Buttons.A))
            {
                // A is level-triggered, so only the pose flags and jumpTimer stop a jump from
                // starting every frame.
                if (!jumping & !squatting & !stomping & jumpTimer <= 0)
                {
                    Jump();
                }
            }

            if (gamepadstate.IsButtonDown(Buttons.X))
            {
                // X is edge-triggered against oldState. In the air with 25 kills it starts a
                // stomp. On the ground with 750 kills it starts sawing, which lasts only while X
                // stays held.
                if (!oldState.IsButtonDown(Buttons.X) & jumping & KillCount[0] >= MegaStompUnlock)
                {
                    Stomp();
                }
                else if (!oldState.IsButtonDown(Buttons.X) & !jumping & !stomping & !squatting & KillCount[0] >= ChainsawUnlock)
                {
                    sawing = true;
                    DrumrollCue.Play();
                }
            }

            if (sawing)
            {
                // Sawing ends when X is released or another action takes over. The stopped cue is
                // swapped for a new one so the next saw can play it, and a separate fade cue
                // covers the stop.
                if (!gamepadstate.IsButtonDown(Buttons.X) | jumping | stomping| squatting)
                {
                    sawing = false;
                    DrumrollCue.Stop(AudioStopOptions.AsAuthored);
                    DrumrollCue = soundBank.GetCue("Drum Roll");
                    soundBank.PlayCue("Drum Roll Fade");
                }
            }

            // Edge-triggered on the left trigger and gated at 250 kills, so holding the trigger
            // drops only one mine.
            if (gamepadstate.IsButtonDown(Buttons.LeftTrigger) & KillCount[0] >= MineUnlock)
            {
                if (!oldState.IsButtonDown(Buttons.LeftTrigger) & !squatting & !stomping)
                {
                    MineDrop(Mines);
                }
            }

            // Must stay last: every edge check above compares this frame's buttons with the
            // previous frame's.
            oldState = gamepadstate;
        }

        /// <summary>
        /// Runs the message timer and jump cooldown, then either the jump arc or, when not jumping,
        /// the stomp, squat, saw, explosion-fall and animation steps. Goblins are hit by checking
        /// whether each active goblin's position point falls inside a rectangle.
        /// </summary>
        public void UpdateFrame(float elapsed, Goblin[] Goblins)
        {
            MessageUpdate();

            if (jumpTimer > 0)
            {
                jumpTimer--;
            }

            if (jumping)
            {
                // Adds velocity first, then subtracts gravity, giving a discrete parabola. The
                // landing test below clamps any overshoot below zero back to ground level.
                jumpheight.Y += upwardvelocity;
                upwardvelocity -= gravity;

                if (jumpheight.Y <= 0)
                {
                    jumpheight.Y = 0;
                    upwardvelocity = 0;
                    jumping = false;
                    jumpTimer = jumpWait;

                    // A 96x62 box centred on the feet. For example, feet at (400, 600) cover X
                    // 352-447 and Y 569-630, and every active goblin whose point is inside is
                    // splatted.
                    landingzone = new Rectangle((int)screenPos.X - JumpLandingSize.Width / 2, (int)screenPos.Y - JumpLandingSize.Height / 2, JumpLandingSize.Width, JumpLandingSize.Height);
                    foreach (Goblin g in Goblins)
                    {
                        if (g.Active & landingzone.Contains(new Point((int)g.screenPos.X, (int)g.screenPos.Y)))
                        {
                            g.Splat();
                        }
                    }
                }
            }

            else
            {
                if (stomping)
                {
                    // Stomp has set upwardvelocity to 0, so the fall is a constant 40 pixels per
                    // update with no gravity.
                    jumpheight.Y -= stompspeed;
                    // Landing turns the stomp into a squat. The !squatting test stops the blast
                    // from firing a second time.
                    if (jumpheight.Y <= 0 & !squatting)
                    {
                        jumpheight.Y = 0;
                        squatting = true;
                        stomping = false;
                        squattimer = squatwait;

                        // A wider 220x95 box, also centred on the feet. Goblins in it are blasted
                        // away from screenPos rather than splatted.
                        landingzone = new Rectangle((int)(screenPos.X - MegaStompLandingSize.Width / 2), (int)(screenPos.Y - MegaStompLandingSize.Height / 2), MegaStompLandingSize.Width, MegaStompLandingSize.Height);
                        foreach (Goblin g in Goblins)
                        {
                            if (g.Active & landingzone.Contains(new Point((int)g.screenPos.X, (int)g.screenPos.Y)))
                            {
                                g.Blast(screenPos, true);
                            }
                        }
                    }
                }

                if (squatting)
                {
                    squattimer--;
                    if (squattimer <= 0)
                    {
                        squatting = false;
                    }
                }

                if (sawing)
                {
                    CSTotalElapsed += elapsed;
                    // Advances at most one saw frame per call. Leftover time carries over, so 8
                    // frames at 0.04 s make a 0.32 s loop.
                    if (CSTotalElapsed > CSrunTimePerFrame)
                    {
                        CSFrame++;
                        CSFrame %= CSframecount;
                        CSTotalElapsed -= CSrunTimePerFrame;
                    }

                    // Facing right, the 60x60 zone runs from the feet 60 pixels to the right.
                    // Facing left, it ends at the feet. In both cases it is centred vertically, 30
                    // pixels above and below.
                    if(FlipX == SpriteEffects.None)
                    {
                        Sawingzone = new Rectangle((int)screenPos.X, (int)screenPos.Y - SawingSize.Height / 2, SawingSize.Width, SawingSize.Height);
                    }

                    else
                    {
                        Sawingzone = new Rectangle((int)screenPos.X - SawingSize.Width, (int)screenPos.Y - SawingSize.Height / 2, SawingSize.Width, SawingSize.Height);
                    }

                    foreach (Goblin g in Goblins)
                    {
                        // Skips goblins that are already splatted or blasted, so each one is sawn
                        // only once.
                        if (g.Active & Sawingzone.Contains(new Point((int)g.screenPos.X, (int)g.screenPos.Y)) & !g.Splatted & !g.Blasted)
                        {
                            g.Splat();
                            g.Squirt();
                        }
                    }
                }

                // Drops the legless body back to the ground after MineDie lifts it 62 pixels.
                // Starting with upwardvelocity 0, the height goes 62, 61, 59, 56… and clamps to 0
                // on the 12th update.
                if (exploded & jumpheight.Y > 0)
                {
                    jumpheight.Y += upwardvelocity;
                    upwardvelocity -= gravity;

                    if (jumpheight.Y <= 0)
                    {
                        jumpheight.Y = 0;
                    }
                }

                // Once dead, the last frame is held. With 3 death frames, the animation stops
                // advancing when Frame reaches 2.
                if(dead & Frame == runframecount-1)
                {
                    return;
                }

                TotalElapsed += elapsed;

                // Same carry-over timing as the saw. Walk: 16 frames at 0.04 s. Death: one frame
                // every 1.5 s.
                if (TotalElapsed > runTimePerFrame)
                {
                    Frame++;
                    Frame %= runframecount;
                    TotalElapsed -= runTimePerFrame;
                }
            }
        }

        /// <summary>
        /// Draws the unlock scroll, then one pose chosen in the same priority order as UpdateFrame.
        /// The spinning cane is drawn last, over any pose, while sawing.
        /// </summary>
        public void DrawFrame(SpriteBatch batch)
        {
            layerfactor = (float)screenPos.Y / 1080;
            MessageDraw(batch);

            if (jumping)
            {

                batch.Draw(JumpTexture, screenPos - jumpheight, null, Color.White, 0, Origin, 1, FlipX, layerfactor);
                // The shadow stays on the ground and shrinks with height: scale 1.8 / ((h + 100) /
                // 100) gives 1.8 at h = 0, 0.9 at h = 100 and about 0.66 at the 171-pixel jump
                // peak.
                batch.Draw(Shadow, screenPos, null, Color.White, 0, new Vector2(32, 16), 1.8f / ((jumpheight.Y + 100) / 100), SpriteEffects.None, 0.00005f);
            }
            else if (stomping)
            {
                batch.Draw(StompTexture, screenPos - jumpheight, null, Color.White, 0, StompOrigin, 1, FlipX, layerfactor);
                batch.Draw(Shadow, screenPos, null, Color.White, 0, new Vector2(32, 16), 1.8f / ((jumpheight.Y + 100) / 100), SpriteEffects.None, 0.00005f);
            }
            else if (squatting)
            {
                RingScale = Vector2.Zero;
                batch.Draw(SquatTexture, screenPos - jumpheight, null, Color.White, 0, SquatOrigin, 1, FlipX, layerfactor);
                batch.Draw(Shadow, screenPos, null, Color.White, 0, new Vector2(32, 16), 1.8f / ((jumpheight.Y + 100) / 100), SpriteEffects.None, 0.00005f);
                // The dust ring grows only during the first 10 squat updates. The timer has
                // already ticked once on the landing update, so the drawn scale runs 0.2, 0.4 …
                // 1.8 (0.4 × elapsed / 10 × 5).
                if (squatwait - squattimer < 10)
                {
                    RingScale.X = 0.4f * (squatwait - squattimer) / 10;
                    RingScale.Y = RingScale.X;
                    batch.Draw(RingTexture, screenPos, null, Color.White, 0, new Vector2(112, 55), RingScale * 5, FlipX, 0.000006f);
                }
            }
            else if (dead & !exploded)
            {
                // The death sheet is split into runframecount equal-width columns, and the current
                // Frame picks the column.
                int width = DieTexture.Width / runframecount;
                Rectangle sourceRectangle = new Rectangle(width * Frame, 0, width, DieTexture.Height);
                if(FlipX != SpriteEffects.FlipHorizontally)
                {
                    batch.Draw(DieTexture, screenPos, sourceRectangle, Color.White, 0, Origin, 1, FlipX, layerfactor);
                }
                else
                {
                    // When flipped, the origin's X is mirrored within one frame's width, so the
                    // sprite turns around the same foot point instead of jumping sideways.
                    batch.Draw(DieTexture, screenPos, sourceRectangle, Color.White, 0, new Vector2(DieTexture.Width/runframecount - Origin.X, Origin.Y), 1, FlipX, layerfactor);
                }
            }
            else if (dead & exploded)
            {
                batch.Draw(LeglessTexture, screenPos - jumpheight, null, Color.White, 0, LeglessOrigin, 1, FlipX, layerfactor);
                batch.Draw(Shadow, screenPos, null, Color.White, 0, new Vector2(32, 16), 1.8f / ((jumpheight.Y + 100) / 100), SpriteEffects.None, 0.00005f);
            }
            else if (standing)
            {
                if (FlipX == SpriteEffects.None)
                {
                    // The standing pose is shifted 5 pixels toward the facing side. The offset
                    // sign flips with the facing so the shift stays on that side.
                    batch.Draw(StandTexture, screenPos, null, Color.White, 0, (Origin + new Vector2(-5, 0)), 1, FlipX, layerfactor);
                }
                else
                {
                    batch.Draw(StandTexture, screenPos, null, Color.White, 0, (Origin + new Vector2(5, 0)), 1, FlipX, layerfactor);
                }
                batch.Draw(Shadow, screenPos, null, Color.White, 0, new Vector2(32, 16), 1.8f, SpriteEffects.None, 0.00005f);
                if (!sawing)
                {
                    if (FlipX == SpriteEffects.None)
                    {
                        // The arm is drawn just over the body with a slightly larger depth value.
                        // It is left out while sawing because the cane arm replaces it.
                        batch.Draw(StandArmTexture, screenPos, null, Color.White, 0, (Origin + new Vector2(-5, 0)), 1, FlipX, layerfactor + 0.00001f);
                    }
                    else
                    {
                        batch.Draw(StandArmTexture, screenPos, null, Color.White, 0, (Origin + new Vector2(5, 0)), 1, FlipX, layerfactor + 0.00001f);
                    }
                }
            }

            else
            {
                // Walking uses the same column split as the death sheet. The right arm uses the
                // same source rectangle so it stays in step with the legs.
                int width = RunTexture.Width / runframecount;
                Rectangle sourceRectangle = new Rectangle(width * Frame, 0, width, RunTexture.Height);
                batch.Draw(RunTexture, screenPos, sourceRectangle, Color.White, 0, Origin, 1, FlipX, layerfactor);
                batch.Draw(Shadow, screenPos, null, Color.White, 0, new Vector2(32, 16), 1.8f, SpriteEffects.None, 0.00005f);
                if (!sawing)
                {
                    batch.Draw(RATexture, screenPos, sourceRectangle, Color.White, 0, Origin, 1, FlipX, layerfactor + 0.00001f);
                }
            }

            if (sawing)
            {
                int width = CSTexture.Width / CSframecount;
                Rectangle sourceRectangle = new Rectangle(width * CSFrame, 0, width, CSTexture.Height);
                if (FlipX == SpriteEffects.None)
                {
                    batch.Draw(CSTexture, screenPos, sourceRectangle, Color.White, 0, Origin, 1, FlipX, layerfactor + 0.00001f);
                }
                else
                {
                    // Mirrors the origin within one cane frame when facing left, the same way the
                    // death pose does.
                    batch.Draw(CSTexture, screenPos, sourceRectangle, Color.White, 0, new Vector2(CSTexture.Width/CSframecount - Origin.X, Origin.Y), 1, FlipX, layerfactor + 0.00001f);
                }
            }
        }

        /// <summary>
        /// Called from UpdateInput whenever no direction moves the character, so the walk cycle
        /// resumes from frame 4 with a fresh timer.
        /// </summary>
        public void Reset()
        {
            Frame = 4;
            TotalElapsed = 0;
        }

        /// <summary>
        /// Chooses the larger launch speed once the Mega Stomp kill count is reached, so the higher
        /// jump and the stomp unlock together.
        /// </summary>
        public void Jump()
        {
            jumping = true;
            if(KillCount[0] < MegaStompUnlock)
            {
                upwardvelocity = jumpvelocity;
            }
            else
            {
                upwardvelocity = megajumpvelocity;
            }
        }

        /// <summary>
        /// Clearing jumping and upwardvelocity hands the fall from the gravity branch to the
        /// constant-speed stomp branch in UpdateFrame.
        /// </summary>
        public void Stomp()
        {
            stomping = true;
            jumping = false;
            upwardvelocity = 0;

        }

        /// <summary>
        /// Reuses the first mine that is detonated and not exploding. Setting i to Mines.Length
        /// ends the loop after one placement. If no mine is free, nothing is dropped.
        /// </summary>
        public void MineDrop(Mine[] Mines)
        {
            for(int i = 0; i < Mines.Length; i++)
            {
                if(Mines[i].detonated & !Mines[i].exploding)
                {
                    Mines[i].detonated = false;
                    Mines[i].screenPos = screenPos;
                    // The mine starts 50 pixels above the current jump height.
                    Mines[i].mineheight = jumpheight + new Vector2(0,50);
                    Mines[i].TotalElapsed = 0;
                    i = Mines.Length;
                }
            }
        }
        
        /// <summary>
        /// Clears every action flag and switches the frame counter to the 3-frame death sheet at
        /// 1.5 s per frame. It can be called even when already dead, and each call restarts the
        /// animation.
        /// </summary>
        public void Die()
        {
            dead = true;
            Frame = 0;
            TotalElapsed = 0;
            runTimePerFrame = 1.5f;
            runframecount = 3;
            jumpheight = Vector2.Zero;
            jumping = false;
            squatting = false;
            sawing = false;
            stomping = false;
        }

        /// <summary>
        /// Guarded by !dead, so a mine cannot replace an earlier death. It lifts the body 62
        /// pixels, and UpdateFrame's exploded branch drops it back down.
        /// </summary>
        public void MineDie()
        {
            if(!dead)
            {
                dead = true;
                exploded = true;
                Frame = 0;
                TotalElapsed = 0;
                runTimePerFrame = 1.5f;
                runframecount = 2;
                jumpheight.Y += 62;
                jumping = false;
                squatting = false;
                sawing = false;
                stomping = false;
            }
        }

        /// <summary>
        /// Counts the scroll timer down, then checks one unlock per call in priority order. If
        /// kills jump past several thresholds at once, each later unlock fires on a following
        /// update and restarts the 500-update timer.
        /// </summary>
        void MessageUpdate()
        {
            if(MessageTimer > 0)
            {
                MessageTimer--;
            }

            if(Guide.IsTrialMode & !TrialMsgUnlocked)
            {
                TrialMsgUnlocked = true;
                MessageTimer = MessageTime;
            }

            else if (KillCount[0] >= MegaStompUnlock & !MSUnlocked)
            {
                MSUnlocked = true;
                MessageTimer = MessageTime;
            }

            else if (KillCount[0] >= MineUnlock & !MineUnlocked)
            {
                MineUnlocked = true;
                MessageTimer = MessageTime;
            }

            else if (KillCount[0] >= ChainsawUnlock & !CSUnlocked)
            {
                CSUnlocked = true;
                MessageTimer = MessageTime;
            }
        }

        /// <summary>
        /// Picks the scroll for the highest unlock reached, so a newer unlock replaces an older
        /// message. The trial scroll shows only before any ability unlocks.
        /// </summary>
        void MessageDraw(SpriteBatch batch)
        {
            Texture2D T2D = null;

            if (MessageTimer <= 0)
            {
                return;
            }

            if(TrialMsgUnlocked & !MSUnlocked & !MineUnlocked & !CSUnlocked)
            {
                T2D = TrialMsg;
            }

            if (MSUnlocked & !MineUnlocked & !CSUnlocked)
            {
                T2D = MegaStompMsg;
            }

            else if (MineUnlocked & !CSUnlocked)
            {
                T2D = MinesMsg;
            }

            else if (CSUnlocked)
            {
                T2D = ChainsawMsg;
            }

            // The origin (350, 0) anchors the scroll's top edge, 350 pixels in, at (620, 45),
            // scaled by 1.15.
            batch.Draw(T2D, new Vector2(620, 45), null, Color.White, 0, new Vector2(350, 0), 1.15f, SpriteEffects.None, 0.00001f);
        }
    }
}
