using System;
using System.IO;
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
    /// A single game creature driven by boolean state flags rather than one state enum; several
    /// flags can be true at once, and UpdateFrame and DrawFrame decide precedence by the order they
    /// test them.
    /// </summary>
    public class Goblin
        {
            

            #region MainVariables

            public Vector2 screenPos      ; //tracks the goblin's position
            Rectangle WanderArea          ; //goblin is constrained to these walls
            public bool Running               ; //is the goblin currently running to its destination?
            public bool Wandering             ; //is the goblin currently wandering?
            public bool wanderwaiting         ; //is the goblin currently waiting to reconsider a destination?
            public bool Splatted              ; //is the goblin currently splatted on the floor?
            public bool Blasted               ; //is the goblin currently exploded by the bomb?

            #endregion
            #region DrawAnimateTrackers
            //Used in the drawmethod and update method to determine which frame to draw
            int runframecount             ; //number of frames in the goblin running animation
            float runTimePerFrame             ; //how much time spent on each frame
            int Frame                     ; //the current frame of the goblin animation
            float TotalElapsed                ; //how much time has the current frame been up
            float layerfactor                 ; //drawing layer depending on the goblin's height on screen
            #endregion
            #region MovementTrackers
            //updated each update frame and used in the draw methods
            int PathSteps                 ; //number of steps computed by wanderwalk method
            Vector2 Path                      ; //vector describing overall path
            Vector2 PathSegment               ; //vector describing the direction of the path with a length of 1
            int wanderwait                ; //length of wait after selecting new destination
            int wanderwaitleft            ; //amount of time left to wait
            float SegmentLength               ; //determines how many steps for each walk
            #endregion
            #region Death Trackers
            int fadewait                  ; //length of time to wait before fading out
            int fadewaitleft              ; //amount of time left to wait
            float fadevalue                   ; //transparency to apply to drawing splat
            int NumChunks                 ; //number of splat chucks on a goblin blast
            bool[] ChunkSplatted          ; //did each chunk get splatted?
            bool AllChunksSplatted        ; //did all gibs splat? used to determine when blown up till totally faded out
            float ChunkRotSpeed               ; //how fast the chunks rotate, dictates on blast    
            double ChunkRot                   ; //current angle of chunk rotation
            float blastvelocity               ; //the initial velocity of blow-up particles
            float blastangle                  ; //the angle by which the blast velocity vectors are upwarded from forward
            Vector2 ChunkOrigin               ; //whats the chunk center?
            Vector3[] ChunkPositions          ; //xyz position of each chunk. the z determines how high the chunks are.
            float ChunkBottomLimit            ; //How low the chunks go when they fall.
            Vector3[] ChunkVelocities         ; //initial velocities of each particle and the current ones
            int[] ChunkPics                   ; //array storing the splat splat texture for each chunk
            Vector2 SplatOrigin               ; //point around which the goblin splat will be drawn
            #endregion
            #region Squirt Variables
            public bool Squirting             ; //is the goblin squirting out a sword?
            int squirtFrame               ; //which frame fo the squirt animation is playing?
            int squirtframecount          ; //how many frames in squirt animation
            Vector2 SquirtOrigin              ; //point from which the sword will squirt
            float squirtTimePerFrame          ; //how much time to spend on each frame of squirt
            float SquirtTotalElapsed          ; //how much time has passed since switching frames
            #endregion
            #region Stampede Variables
            public bool Stampeding            ; //is the goblin stampeding to the goal?
            int StampedeFinish            ; //the x coordinate of the goal
            float StampedeStepLength          ; //the length of each stampede step
            Vector2 StampedeStepSegment       ; //describes movement direction and distance per frame
            #endregion
            #region Bite Variables
            public bool Biting                ; //is the goblin currently biting?
            Rectangle BiteSize                ; //the defined rectangle around a goblin where it will bite if within
            int BiteFrameCount            ; //how many frames in the bite animation
            Vector2 BiteOrigin                ; //the point from which biting occurs
            float BiteTimePerFrame            ; //same as run time but with bite
            float BiteTotalElapsed            ; //same as run total but with bite
            int BiteWaitTime              ; //how long to wait between bites
            int BiteWaitTimer             ; //same as wait but for bite
            #endregion
            #region Bite Effect Variables
            Vector2 BEffectPos                ; //position of bite effect
            Texture2D BEffectTexture       ; //the effect to be drawn
            Texture2D HeartTexture         ; //a highlight for the heart
            int BEffectframe              ; //the current frame to draw
            int BEffectframes               =8; //how many frames in the animation
            float BEffectLayer                ; //which layer to draw on
            public bool BEffectplaying        ; //is the effect active?
            bool BEffectUpdateLastFrame   ; //has the effect been updated this frame? limits update to 1/2 draw rate
            #endregion
            #region Vibration Variables
            bool vibrating                ; //is a vibration in effect currently?
            int vibrateLength             ; //how long should a vibration last?
            int vibrateTimer              ; //used to count down the length of the vibration
            float vibrateMagnatude            ; //how strong should the vibration be on a bite?
            #endregion
            #region GameState Variables

            int[] KillCount               ; //reference to the killcounts in the GameState class
            int[] GoblinCount             ; //reference to the goblin count in game state class
            int[] BiteCount               ; //reference to the bite count in the game state class
            public bool Active                ; //is the goblin still alive?
            public int SplatID                ; //is this splat 1 - 5?

            #endregion

            Texture2D StandTexture        ; //goblin standing sprite
            public Vector2 Origin             ; //portion of sprite that is centered on goblin position
            SpriteEffects FlipX               ; //is the sprite flipped right/left?
            Texture2D RunTexture          ; //texture of the goblin running animation
            Texture2D SplatTexture        ; //texture of goblin splat
            Texture2D ChunksTexture       ; //texture of goblin chunks
            Texture2D ChunkSplatTexture   ; //texture of splattered chunk decals to draw on floor
            Texture2D SquirtTexture       ; //texture of goblin sword squirt
            Texture2D BiteTexture         ; //goblin's biting sprite
            Texture2D ShadowTexture       ; //a shadow that's just drawn under the goblin

            

            

            Random GobRand                ; //used to select random path destinations
            SoundBank soundBank           ; //to play sounds
            PlayerIndex PIndex            ; //so that the vibration will happen on the correct controller

           

            public Goblin(Vector2 StartPosition, ref Random RandomGenerator, 
                ref int[] Kills, ref int[] Goblins, ref int[] Bites, PlayerIndex playerIndex)
            {
                screenPos = StartPosition;
                GobRand = RandomGenerator;
                KillCount = Kills;
                GoblinCount = Goblins;
                BiteCount = Bites;
                PIndex = playerIndex;
            }

            public Goblin()
            {
                screenPos = Vector2.Zero;
                GobRand = new Random();
                
            }

            public void Load(ContentManager content, Vector2 StartPostion,SoundBank MainSoundBank)
            {
                screenPos = StartPostion;
                Load(content, MainSoundBank);
            }

            public void Load(ContentManager content, SoundBank MainSoundBank)
            {
                StandTexture = content.Load<Texture2D>("Goblin Stand Final");
                RunTexture = content.Load<Texture2D>("Goblin Walk Final");
                SplatTexture = content.Load<Texture2D>("Final Splats");
                ChunksTexture = content.Load<Texture2D>("Goblin Chunks Final");
                ChunkSplatTexture = content.Load<Texture2D>("Chunk Splats Final");
                SquirtTexture = content.Load<Texture2D>("Squirts Final");
                BiteTexture = content.Load<Texture2D>("Goblin Bite Final");
                ShadowTexture = content.Load<Texture2D>("Shadow");
                BEffectTexture = content.Load<Texture2D>("Bite Effect");
                HeartTexture = content.Load<Texture2D>("Heart Highlight");
                soundBank = MainSoundBank;

                Initialize();
            }

            public void Initialize()
            {
                //Tracking Variable Setup
                    runframecount = 16;
                    runTimePerFrame = 0.04f;
                    Frame = 0;
                    TotalElapsed = 0;
                    Origin = new Vector2(40, 80);
                    Running = true;
                    Wandering = false;
                    Blasted = false;
                    Splatted = false;
                    Stampeding = false;
                    wanderwait = 100;
                    wanderwaitleft = 0;
                    SegmentLength = 2.5f;
                    StampedeStepLength = 3.7f;
                    SplatOrigin = new Vector2(40f, 30f);

                    fadewait = 500;
                    fadewaitleft = 0;
                    fadevalue = 1.0f;


                    NumChunks = 3;
                    blastvelocity = 24;
                    ChunkRotSpeed = 0.15f;
                    ChunkOrigin = new Vector2(16f, 16f);
                    ChunkBottomLimit = 2000f;

                    ChunkSplatted = new bool[NumChunks];
                    for (int i = 0; i < ChunkSplatted.Length; i++)
                    {
                        ChunkSplatted[i] = false;
                    }

                    AllChunksSplatted = false;

                    ChunkPositions = new Vector3[NumChunks];
                    ChunkVelocities = new Vector3[NumChunks];
                    ChunkPics = new int[NumChunks];

                    Squirting = false;
                    squirtFrame = 0;
                    squirtframecount = 5;
                    SquirtOrigin = new Vector2(75f, 140f);
                    squirtTimePerFrame = 0.04f;
                    SquirtTotalElapsed = 0;

                    BiteSize = new Rectangle(0, 0, 100, 60);
                    BiteFrameCount = 2;
                    BiteOrigin = new Vector2(32f, 64f);
                    BiteTimePerFrame = 0.1f;
                    BiteWaitTime = 50;
                    BiteWaitTimer = 0;

                    vibrateLength = 30;
                    vibrateTimer = 0;
                    vibrating = false;
                    vibrateMagnatude = 1f;
            }

            public void UpdateFrame(float elapsed, Vector2 AvatarPos, Vector2 JumpHeight, bool AvatarisDead)
            {
                //this loop is used to check whether all chunks have been splatted. they are active when not.
                AllChunksSplatted = true;
                // Early exit is done by setting i past the end; the first unsplatted chunk is
                // enough to clear AllChunksSplatted. Before any blast every entry is false, so
                // AllChunksSplatted stays false until a blast lands all its chunks.
                for (int i = 0; i < ChunkSplatted.Length; i++)
                {
                    if (ChunkSplatted[i] == false)
                    {
                        AllChunksSplatted = false;
                        // Forces the loop to end after this pass, acting as a break.
                        i = ChunkSplatted.Length;
                    }
                }
                #region ConditionChecks
                    //if conditions from the previously states are still true, stay, otherwise update. 
                    //this prevents overwritting aspects of the display from another condition if it was still true.
                    if (Biting) { BiteUpdate(elapsed, AvatarPos, JumpHeight, AvatarisDead); }
                    // Runs after BiteUpdate so a bite that just finished this frame (Biting reset
                    // to false) can start a new one at once, unless BiteWaitTimer was set by a
                    // landed bite.
                    if (BiteCheck(AvatarPos, JumpHeight, AvatarisDead) && !Biting && !Splatted &&! Blasted) { Bite(); }
                    // The bite cooldown counts frames, not seconds, so its real length depends on
                    // the update rate; 50 frames at 60 updates per second is a little under one
                    // second.
                    if (BiteWaitTimer > 0) { BiteWaitTimer--; }
                    // Running and Wandering are skipped while Biting, which freezes the goblin in
                    // place for the bite animation.
                    if (Running && !Biting) { RunningUpdate(elapsed); }
                    if (Wandering && !Biting) { WanderingUpdate(); }
                    // A blasted goblin only starts fading once every chunk has splatted; before
                    // that ChunkUpdate is still moving them.
                    if (Splatted || AllChunksSplatted) { SplatFadeUpdate(); }
                    if (Blasted && !AllChunksSplatted) { ChunkUpdate(); }
                    if (Squirting) { SquirtUpdate(elapsed); }
                    if (Stampeding && !Biting) { StampedeUpdate(); }
                    #region Vibration Management
                        if (vibrating)
                        {
                            // The motor is switched off on the frame the timer reaches zero, so a
                            // vibration lasts vibrateLength + 1 frames.
                            if (vibrateTimer <= 0)
                            {
                                vibrating = false;
                                GamePad.SetVibration(PIndex, 0.0f, 0.0f);
                            }
                            else
                            {
                                vibrateTimer--;
                            }
                        }
                    #endregion
                    #region Bite Effect Updating
                        if (BEffectplaying)
                        {
                            // The effect frame advances on every second update, so 8 frames take
                            // 16 updates.
                            if (!BEffectUpdateLastFrame)
                            {
                                BEffectframe++;
                                BEffectUpdateLastFrame = true;
                            }
                            else //half update rate, half
                            {
                                BEffectUpdateLastFrame = false;
                            }

                            // The check follows the increment, so the last frame index drawn is
                            // BEffectframes - 1 and the effect stops before an out-of-range source
                            // rectangle is built.
                            if (BEffectframe >= BEffectframes)
                                BEffectplaying = false;
                        }
                    #endregion
                #endregion
            }


           
            public void DrawFrame(SpriteBatch batch)
            {

                //this is used in every draw method for sprites that will be changing drawing order
                layerfactor = (float)screenPos.Y / 1080f;

                //Estimated states that deal with drawing. 
                if (Biting)
                {
                    // Biting reuses Frame, which Bite() resets to 0 and BiteUpdate keeps below
                    // BiteFrameCount, so the run frame index is never used to cut the two-frame
                    // bite strip.
                    int size = BiteTexture.Width / BiteFrameCount;
                    Rectangle r = new Rectangle(size * Frame, 0, size, BiteTexture.Height);
                    batch.Draw(BiteTexture, screenPos, r, Color.White, 0.0f, Origin, Vector2.One, FlipX, layerfactor);
                    // Shadows share a fixed layer just above zero so they sit under every sprite
                    // but over splats drawn at 0.000001.
                    batch.Draw(ShadowTexture, screenPos, null, Color.White, 0.0f, new Vector2(32, 16), 1.4f, 0, 0.00005f);
                }
                else
                {
                    if (Running)
                    {
                        int size = RunTexture.Width / runframecount;
                        Rectangle r = new Rectangle(size * Frame, 0, size, RunTexture.Height);
                        batch.Draw(RunTexture, screenPos, r, Color.White, 0.0f, Origin, Vector2.One, FlipX, layerfactor);
                        batch.Draw(ShadowTexture, screenPos, null, Color.White, 0.0f, new Vector2(32, 16), 1.4f, 0, 0.00005f);
                    }
                    else
                    {
                        if (Splatted)
                        {
                            // The splat sheet is five rows stacked vertically; SplatID 1..5 picks
                            // a row, so 0 or anything above 5 gives a rectangle outside the
                            // texture.
                            Rectangle r = new Rectangle(0, (SplatTexture.Height / 5) * (SplatID - 1),
                                SplatTexture.Width, SplatTexture.Height / 5);
                            batch.Draw(SplatTexture, screenPos,
                                r,
                                Color.White, 0.0f, SplatOrigin, Vector2.One * fadevalue, FlipX, 0.000001f);
                        }
                        else
                        {
                            if (Blasted)
                            {
                                #region Blasted Drawing

                                for (int i = 0; i < ChunkPositions.Length; i++)
                                {
                                    // ChunkPics is kept in 1..5 by Blast, so this picks one of
                                    // five columns of the chunk strip.
                                    Rectangle r2 = new Rectangle(ChunksTexture.Width / 5 * (ChunkPics[i] - 1), 0,
                                        ChunksTexture.Width / 5, ChunksTexture.Height);

                                    Rectangle ChunkSplatSize = new Rectangle(0, (ChunkSplatTexture.Height / 5) * (ChunkPics[i] - 1),
                                        ChunkSplatTexture.Width, ChunkSplatTexture.Height / 5);
                                    if (!ChunkSplatted[i])
                                    {
                                        batch.Draw(ChunksTexture,
                                            new Vector2(ChunkPositions[i].X, ChunkPositions[i].Y - ChunkPositions[i].Z),
                                            r2,
                                            Color.White,
                                            (float)ChunkRot, ChunkOrigin, 1f, 0, layerfactor);
                                    }
                                    else
                                    {
                                        batch.Draw(ChunkSplatTexture,
                                            new Vector2(ChunkPositions[i].X, ChunkPositions[i].Y - ChunkPositions[i].Z),
                                            ChunkSplatSize,
                                            Color.White, 0.0f, ChunkOrigin, Vector2.One * fadevalue, FlipX, 0.000001f);
                                    }
                                }

                                Rectangle r = new Rectangle(0, (SplatTexture.Height / 5) * (SplatID - 1),
                                        SplatTexture.Width, SplatTexture.Height / 5);

                                batch.Draw(SplatTexture, screenPos,
                                    r,
                                    Color.White, 0.0f, SplatOrigin, Vector2.One * fadevalue, FlipX, 0.000001f);
                                #endregion
                            }
                            else
                            {
                                batch.Draw(StandTexture, screenPos, null, Color.White, 0.0f, Origin, Vector2.One, FlipX, layerfactor);
                                batch.Draw(ShadowTexture, screenPos, null, Color.White, 0.0f, new Vector2(32, 16), 1.4f, 0, 0.00005f);
                            }
                        }
                    }
                }
                
                if (Squirting)
                {
                    int frameWidth = SquirtTexture.Width / squirtframecount;
                    // Squirt frames run across the sheet, and SplatID chooses one of five rows,
                    // the same ID as the splat colour.
                    Rectangle r = new Rectangle(frameWidth * squirtFrame, (SquirtTexture.Height / 5)*(SplatID - 1), 
                        frameWidth, SquirtTexture.Height / 5);
                    batch.Draw(SquirtTexture,screenPos, r, Color.White, 0.0f, 
                        SquirtOrigin, 1f, 0, layerfactor);
                }

                if (BEffectplaying)
                {
                    int framewidth = BEffectTexture.Width / BEffectframes;
                    Rectangle r = new Rectangle(framewidth * BEffectframe, 0, framewidth, BEffectTexture.Height);
                    Color c;
                    if (BEffectframe >= 4)
                    {
                        // Frames 4 to 7 fade the effect: alpha 0.8, 0.6, 0.4, 0.2.
                        float Alpha = 1f - .2f * (BEffectframe - 3);
                        c = new Color(124, 90, 62, (int)(Alpha * 255));
                    }
                    else
                    {
                        c = new Color(124, 90, 62);
                    }
                    batch.Draw(BEffectTexture, BEffectPos, r, c, 0f, new Vector2(75f, 75f), 1f, 0, BEffectLayer);
                    // The heart highlight sits at a fixed screen position, independent of where
                    // the bite happened.
                    batch.Draw(HeartTexture, new Vector2(1093f, 36f),
                        null, c, 0f, Vector2.Zero, 0.9f, 0, BEffectLayer);
                    
                }
            }

            public void Reset() //used to restart the goblin 
            {
                Frame = 0;
                TotalElapsed = 0;
            }

            public void Stand() //makes the goblin stand
            {
                Running = false;
            }

            public void Run() //makes the goblin run
            {
                Running = true;
            }

            private void RunningUpdate(float elapsed) //used to animate the goblin's movement.
            {
                TotalElapsed += elapsed;

                // At most one frame advances per call, so a long frame time is spread over
                // following updates instead of skipping frames.
                if (TotalElapsed > runTimePerFrame)
                {
                    Frame += 1;
                    // Wraps the run cycle over the 16 strip frames.
                    Frame = Frame % runframecount;
                    TotalElapsed -= runTimePerFrame;
                }
            }

            private void SplatFadeUpdate() // used to gradually fade out the goblin splat on death
            {
                // Fading starts only after fadewait frames, 500 by default, then fadevalue drops
                // 0.01 per frame, so about 100 more frames until Active clears.
                if (fadewaitleft > 0)
                {
                    fadewaitleft -= 1;
                }
                else if(fadevalue > 0f)
                {
                    fadevalue -= 0.01f;
                }
                else
                {
                    // This goes false only once fadevalue has gone to or below zero, one update
                    // after the last decrement.
                    Active = false; //no longer important to main game logic
                }
            }

            private void ChunkUpdate() // used to animate goblin chunks post splat
            {
                for (int i = 0; i < ChunkPositions.Length; i++)
                {
                    // Velocity is in pixels per update with no time scaling, and gravity takes 1
                    // from Z velocity each update.
                    ChunkPositions[i] = ChunkPositions[i] + ChunkVelocities[i];
                    ChunkVelocities[i].Z -= 1f; //simulates gravity

                    // A chunk lands when it reaches the floor while drawn below the top of the
                    // wander area, or when it falls past ChunkBottomLimit; a chunk above the top
                    // wall keeps falling until that lower limit.
                    if ((ChunkPositions[i].Z <= 0f && ChunkPositions[i].Y - ChunkPositions[i].Z > WanderArea.Top)
                            || ChunkPositions[i].Y - ChunkPositions[i].Z > ChunkBottomLimit) 
                    {//condition whether a chunk is within boundaries walls and hit the ground and the condition for a chunk into a splat

                        ChunkVelocities[i] = Vector3.Zero; //chunk is immobilized
                        ChunkSplatted[i] = true; //this add to the AllChunksSplatted condition
                        // Each landing chunk restarts the fade wait, so the fade counts from the
                        // last chunk to land.
                        fadewaitleft = fadewait; //Setup for the fade-out process
                    }
                }

                //rotate chunks depending on their direction of velocity
                if (ChunkVelocities[0].X > 0)
                {
                    ChunkRot -= ChunkRotSpeed;
                }
                else
                {
                    ChunkRot += ChunkRotSpeed;
                }
                
            }

            public void SquirtUpdate(float elapsed) //used to animate the goblin sword squirt
            {
                SquirtTotalElapsed += elapsed;
                if (SquirtTotalElapsed > squirtTimePerFrame)
                {
                    squirtFrame++;
                    SquirtTotalElapsed -= squirtTimePerFrame;
                    if (squirtFrame >= squirtframecount)
                    {
                        Squirting = false;
                        squirtFrame = 0;
                    }
                }

            }

            public void Wander(Rectangle Area) 
            {
                Wandering = true;
                WanderArea = Area;
                WanderWalk(WanderArea);
            }

            private void WanderingUpdate() //used to update the wandering walk of a goblin
            {
                if (Path.X < 0)
                {
                    FlipX = SpriteEffects.FlipHorizontally;
                }
                else
                {
                    FlipX = SpriteEffects.None;
                }
                if (wanderwaiting == true) 
                {
                    // The wait is counted in updates; with wanderwait at 100 the goblin stands
                    // about 100 updates before picking a new destination.
                    if (wanderwaitleft == 0)
                    {
                        // WanderWalk clears wanderwaiting and calls Run again.
                        WanderWalk(WanderArea);
                    }
                    else
                    {
                        wanderwaitleft -= 1;
                    }
                }
                else
                {
                    // PathSegment times PathSteps equals Path, so the goblin ends exactly on the
                    // destination.
                    screenPos = screenPos + PathSegment;
                    PathSteps -= 1;

                    if (PathSteps < 1)
                        {
                            wanderwaiting = true;
                            Stand();
                        }
                }


            }

            public void WanderWalk(Rectangle Area) //this is to randomly path the goblin
            {
                // The destination is uniform inside Area, so WanderArea must be set before the
                // first call.
                float x = (float)(GobRand.NextDouble() * Area.Width + Area.Left);
                float y = (float)(GobRand.NextDouble() * Area.Height + Area.Top);
                Vector2 Destination = new Vector2(x,y);
                WanderWalk(Area, Destination);
            }

            public void WanderWalk(Rectangle Area, Vector2 Destination) //this is to path the goblin to a specific destination
            {
                Path = Destination - screenPos;
                // Example: a 100-pixel path gives 40 steps of 2.5 pixels; paths shorter than 2.5
                // become one step straight to the destination.
                PathSteps = (int)(Path.Length() / (SegmentLength));
                if (PathSteps < 1)
                    PathSteps = 1;
                // Dividing by the rounded-down step count makes each step a little longer than
                // SegmentLength so the steps sum to Path exactly.
                PathSegment = Path / (float)(PathSteps);
                wanderwaitleft = wanderwait;
                wanderwaiting = false;
                Run();
            }

            public void Stampede(Vector2 StartPos, int finishline) //used to trigger a stampede event. 
            {
                Stampeding = true;
                Running = true;
                screenPos = StartPos;
                StampedeFinish = finishline;
                // A start exactly on the finish line goes leftward and ends on the first update
                // that moves it past.
                if (StartPos.X < finishline)
                {
                    StampedeStepSegment = new Vector2(StampedeStepLength, 0f);
                    FlipX = SpriteEffects.None;
                }
                else
                {
                    StampedeStepSegment = new Vector2(-StampedeStepLength, 0f);
                    FlipX = SpriteEffects.FlipHorizontally;
                }
            }

            private void StampedeUpdate() //used to animate a goblin during stampede, currently only horizontal
            {
                screenPos = screenPos + StampedeStepSegment;
                if (StampedeStepSegment.X > 0)
                {
                    FlipX = SpriteEffects.None;
                }
                else
                {
                    FlipX = SpriteEffects.FlipHorizontally;
                }

                // Crossing the finish line clears Active without splat, fade or kill count.
                if (StampedeStepSegment.X > 0 && screenPos.X > StampedeFinish)
                {
                    Active = false;
                    Stampeding = false;
                }
                if (StampedeStepSegment.X <= 0 && screenPos.X < StampedeFinish)
                {
                    Active = false;
                    Stampeding = false;
                }
            }

            public void Splat() //used to splat the goblin
            {
                if (!Splatted && !Blasted)
                {
                    
                    // Stampeding goblins are not counted in the level's goblin count, so only
                    // non-stampeders decrement it.
                    if(!Stampeding)
                        GoblinCount[0] -= 1; //removes goblin from level count
                    KillCount[0] += 1; //adds to splat to killcount
                    Splatted = true; //replace sprite with splat
                    Wandering = false; //stop moving
                    Running = false; //temporarily hides sprite prior to update
                    wanderwaiting = false; //counting down leaves condition shouldn't be met since he is not moving
                    Stampeding = false;
                    fadewaitleft = fadewait; //initializes the fadewait counter
                    Biting = false;
                    soundBank.PlayCue("Splat Hat"); //splat sound cue
                }
            }

            public void Blast(Vector2 Source, bool isStomped) //used to blow the goblin into chunks
            {
                if (!Splatted && !Blasted)
                {
                    KillCount[0] += 1;
                    if(!Stampeding)
                        GoblinCount[0] -= 1;
                    Blasted = true;
                    Wandering = false;
                    Running = false;
                    wanderwaiting = false;
                    Stampeding = false;
                    Biting = false;
                    
                    #region What kind of soundcue for the goblin puff?
                        if(isStomped)
                            soundBank.PlayCue("Splat Hat");
                    #endregion


                    #region Chunk breakoff velocity calculations

                    // Nearby blasts launch steeply: each 3 pixels of distance lowers the angle by
                    // 1 degree from 90, clamped at 10, so at 240 pixels or more the angle is 10
                    // degrees.
                    blastangle = 90f - Vector2.Distance(screenPos, Source) / 3;
                    if (blastangle < 10)//hard cap on angle
                    {
                        blastangle = 10;
                    }

                    for (int i = 0; i < ChunkPositions.Length; i++)
                    {
                        ChunkPositions[i].X = screenPos.X;
                        ChunkPositions[i].Y = screenPos.Y;
                        ChunkPositions[i].Z = 1.0f;
                        
                    }
                    // A Source equal to screenPos makes this a zero vector, and normalizing it
                    // gives NaN velocities.
                    ChunkVelocities[0].X = Vector2.Normalize(Vector2.Subtract(screenPos, Source)).X 
                        * blastvelocity * (float)Math.Cos((blastangle * Math.PI) / 180);
                    ChunkVelocities[0].Y = Vector2.Normalize(Vector2.Subtract(screenPos, Source)).Y
                        * blastvelocity * (float)Math.Cos((blastangle * Math.PI) / 180) / 2;
                    ChunkVelocities[0].Z = blastvelocity * (float)Math.Sin((blastangle * Math.PI) / 180);

                    // NextDouble is below 1, so this gives 1..5 evenly for chunk 0.
                    ChunkPics[0] = (int)(GobRand.NextDouble() * 5) + 1;  
                    if (ChunkPics[0] > 5)
                    {
                        ChunkPics[0] = 5;
                    }
                    else if (ChunkPics[0] < 1)
                    {
                        ChunkPics[0] = 1;
                    }
                    //upper blasts on the right side, lower blasts on the left
                    for (int i = 1; i < ChunkVelocities.Length; i++)
                    {
                        // Later chunks vary from chunk 0 by up to ±2 on each axis so they spread
                        // apart.
                        ChunkVelocities[i].X = ChunkVelocities[0].X + (float)GobRand.NextDouble() * 4 - 2;
                        ChunkVelocities[i].Y = ChunkVelocities[0].Y + (float)GobRand.NextDouble() * 4 - 2;
                        ChunkVelocities[i].Z = ChunkVelocities[0].Z + (float)GobRand.NextDouble() * 4 - 2;
                        // Pictures count up from chunk 0 and wrap from 5 back to 1, so the three
                        // chunks always differ.
                        ChunkPics[i] = ChunkPics[i - 1] + 1;
                        if (ChunkPics[i] > 5)
                            ChunkPics[i] = 1;
                    }
                    // Flip faces the sprite against the blast direction.
                    if (ChunkVelocities[0].X < 0)
                    {
                        FlipX = SpriteEffects.None;
                    }
                    else
                    {
                        FlipX = SpriteEffects.FlipHorizontally;
                    }

                    #endregion

                }
            }

            public void Squirt() //used to initialize sword squirt animation
            {
                Squirting = true;
                squirtFrame = 0;
                SquirtTotalElapsed = 0;
            }

            private bool BiteCheck(Vector2 AvatarPos, Vector2 JumpHeight, bool IsDead)
            {
                // The bite box is 100 by 60 pixels centred on the goblin's position; the avatar
                // point must fall inside.
                Rectangle bite = new Rectangle((int)(screenPos.X - BiteSize.Width/2), 
                                                (int)(screenPos.Y - BiteSize.Height/2), 
                                                BiteSize.Width, 
                                                BiteSize.Height);
                      
                if (bite.Contains((int)AvatarPos.X, (int)AvatarPos.Y) && !Splatted 
                    && !Blasted && JumpHeight.Y == 0 && !IsDead && BiteWaitTimer <= 0)
                {
                    if (screenPos.X < AvatarPos.X)
                    {
                        FlipX = SpriteEffects.None;
                    }
                    else
                    {
                        FlipX = SpriteEffects.FlipHorizontally;
                    }


                    return true;
                }
                else
                {
                    return false;
                }
            }

            private void Bite() //used to trigger a bite event. 
            {
                Biting = true;
                Frame = 0;
                BiteTotalElapsed = 0;
            }

            private void BiteUpdate(float elapsed, Vector2 AvatarPosition, 
                                    Vector2 JumpHeight, bool AvatarDead) //used to animate a goblin during bite
            {
                
                // The time check comes before adding elapsed, so each frame lasts one update
                // longer than BiteTimePerFrame.
                if (BiteTotalElapsed > BiteTimePerFrame) 
                {
                    Frame += 1;
                    BiteTotalElapsed -= BiteTimePerFrame;
                }
                // The hit is tested on the last bite frame, so a bite under way when the avatar dies
                // does not land. Setting BiteWaitTimer makes later checks on this frame fail, so one
                // bite counts once.
                if (Frame == BiteFrameCount - 1) 
                {

                    if (BiteCheck(AvatarPosition, JumpHeight, AvatarDead)) 
                    {
                        BiteCount[0]++;
                        BiteWaitTimer = BiteWaitTime;
                        soundBank.PlayCue("Bite Toms");
                        vibrating = true;
                        GamePad.SetVibration(PIndex, vibrateMagnatude, vibrateMagnatude);
                        vibrateTimer = vibrateLength;

                        BEffectPos = AvatarPosition;
                        // Raises the effect 65 pixels above the avatar's position.
                        BEffectPos.Y -= 65;
                        BEffectplaying = true;
                        BEffectframe = 0;
                        BEffectLayer = 0.99f;
                    }
                }
                // Biting ends once Frame passes the last index, and Frame is reset so running
                // resumes from frame 0.
                if (Frame >= BiteFrameCount) 
                {
                    Biting = false;
                    Frame = 0;
                }
                    BiteTotalElapsed += elapsed;
            }

           
        }
    }
