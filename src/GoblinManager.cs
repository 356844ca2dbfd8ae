using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Goblin_Stomp
{
    /// <summary>
    /// Spawns goblins from a shared pool: a steady trickle up to a minimum, plus random wads and
    /// stampedes, all scaled by kill count. A slot is free to reuse whenever Active is false.
    /// </summary>
    public class GoblinManager
    {
        private bool StampedingRight;             //if the stampede is going right, else left
        private bool SendingStampede;             //true if sending stampede, else false
        private int MinGoblins;              //min number of gobs to keep singing to the squids
        private int waittime;                // 12.5 second wait between spawns
        private int waittimer;               //to count the delay between spawns
        private int SpawnataTime;            //gobs to spawn at a time
        private int[] GoblinCount;           //first value is the number of goblins currently out
        private int[] KillCount;             //final value is the total number of goblins killed 
        private int GobsinWad;               //number of gobs in a "wad", or a cluster
        private int GobsinStampede;          //number of gobs in a stampede
        private int GobsLeftinStampede;      //number of gobs left to be shunted in
        private int StampedeFinishRight;     //finish for stampe going right
        private int StampedeFinishLeft;      //finish for stampede going left
        private int StampedeSpace;           //space between goblins in the stampede
        private int StampedeSpacer;           
        private double WadProbability;       //probability of a wad per frame
        private double StampedeProbability;  //probability of a stampede per frame
        private Vector2 GoblinSpawn;         //goblins spawn location
        private Vector2 WadStartRight;           //"center" location that each member
        private Vector2 WadStartLeft;            //of a wad will be randomly distributed around
        private Vector2 WadFinishRight;      //finish line for wad going to the right
        private Vector2 WadFinishLeft;       //finish line for wad going to the left
        private Rectangle GameplayArea;      //their "cage" to wander in
        private Rectangle WadSize;               //size of a wad
        private Rectangle StampedeStartRight;    //cluster from which goblins in the 
        private Rectangle StampedeStartLeft;     //stampede emerge from
        private System.Random RandomGenerator;       //using a "global" random generator
        private Goblin[] Goblins;            //array of goblins
        private SoundBank soundBank;

        public GoblinManager(ref Goblin[] Gobs, ref int[] GobCount, ref int[] KCount, Rectangle WanderArea, ref System.Random RandGen)
        {
            // The arrays are held by reference, not copied. GoblinCount[0] changes made here are
            // seen by the caller, and KillCount[0] as kept by the caller drives UpdateParameters.
            Goblins = Gobs;
            GoblinCount = GobCount;
            KillCount = KCount;
            GameplayArea = WanderArea;
            RandomGenerator = RandGen;
        }
        /// <summary>
        /// Must run before UpdateFrame. It sets every tuning value to its starting tier and keeps
        /// the sound bank used for the stampede cue.
        /// </summary>
        public void Load(SoundBank MainSoundBank)
        {
            MinGoblins = 5;
            SpawnataTime = 1;
            waittime = 25;                // 12.5 second wait between spawns
            waittimer = 0;
            GoblinSpawn = new Vector2(400, 1000);
            GobsinWad = 20;                                //number of gobs in a wad
            WadSize = new Rectangle(0, 0, 250, 250);
            WadStartLeft = new Vector2(-175, 585);
            WadFinishRight = new Vector2(1000, 585);
            WadStartRight = new Vector2(1455, 585);
            WadFinishLeft = new Vector2(200, 585);
            WadProbability = 0;
            SendingStampede = false;
            GobsinStampede = 130;
            StampedeStartLeft = new Rectangle(-100, 500, 50, 190);
            StampedeFinishRight = 1400;
            StampedeStartRight = new Rectangle(1380, 500, 50, 190);
            StampedeFinishLeft = -150;
            StampedeProbability = 0;
            // With a spacing of 1, a stampede goblin enters on every second call.
            StampedeSpace = 1;
            StampedeSpacer = 0;

            soundBank = MainSoundBank;
            
        }


        //updates possible gobspawns and makes sure there are enough gobs at all times to terrorize players
        public void UpdateFrame()
        {
            // The minimum check uses the tier from the previous call, so a tier reached by kills
            // takes effect from the next call.
            MaintainMinimum();
            UpdateParameters();                            //updates stats based on number killed
            WadManager();

            if (SendingStampede)
            {
                UpdateStampede();
            }
        }
        //helper method to assist in maintaining gob minimum
        private void MaintainMinimum()
        { 
            // Each pass spawns at most SpawnataTime goblins, one per free slot found, then waits
            // waittime calls. If the pool has no free slot the timer is not reset, so the spawn is
            // retried on the next call.
            if (GoblinCount[0] < MinGoblins & waittimer <= 0)
            {
                for (int j = 0; j < SpawnataTime ; j++)
                {
                    for (int i = 0; i < Goblins.Length; i++)
                    {

                        if (!Goblins[i].Active)
                        {
                            Goblins[i].Active = true;
                            Goblins[i].Initialize();
                            Goblins[i].screenPos = GoblinSpawn;
                            Goblins[i].Wander(GameplayArea);
                            GoblinCount[0]++;
                            waittimer = waittime;
                            // Ends the inner search after one goblin, so each outer pass adds
                            // exactly one.
                            i = Goblins.Length;//end search for goblins
                        }
                    }
                }
            }

            if (waittimer > 0)//countdown
            {
                waittimer--;
            }

        }
        /// <summary>
        /// Bands are checked highest first, so only the first match applies. A band assigns only
        /// some fields, and the rest keep the value last set by Load or an earlier band. Below 10
        /// kills nothing changes.
        /// </summary>
        private void UpdateParameters()
        {
            //Stage III -Bottom almost to top hidden level (top 75 not counting Stage IV) 
            //at times very little time
            if (KillCount[0] >= 2100)
            {
                // From 2100 kills the tiers cycle every 650 kills. The first 116 kills of each
                // cycle (2100 to 2215, 2750 to 2865, and so on) use the lighter set, and the rest
                // use the heavier one.
                if ((KillCount[0] - 2100) % 650 <= 115)
                {
                    MinGoblins = 50;
                    SpawnataTime = 4;
                    waittime = 10;
                    WadProbability = .002;
                    StampedeProbability = .0008;
                    GoblinSpawn = new Vector2(400, 2500);
                }
                else
                {
                    MinGoblins = 125;
                    SpawnataTime = 4;
                    waittime = 10;
                    WadProbability = .002;
                    StampedeProbability = .001;
                    GoblinSpawn = new Vector2(400, 3250);
                }
            }
            //Stage IV: The real top level; 75 height of hidden level
            else if (KillCount[0] >= 1600)
            {
                MinGoblins = 125;
                SpawnataTime = 4;
                waittime = 10;
                WadProbability = .002;
                StampedeProbability = .001;
                GoblinSpawn = new Vector2(400, 3250);
            }
            //Stage III-OLD
            else if (KillCount[0] >= 1485)
            {
                MinGoblins = 50;
                SpawnataTime = 4;
                waittime = 10;
                WadProbability = .002;
                StampedeProbability = .0008;
                GoblinSpawn = new Vector2(400, 2500);
            }
            //Stage II-NEW
            else if (KillCount[0] >= 1000)
            {
                MinGoblins = 100;
                SpawnataTime = 3;
                waittime = 15;
                WadProbability = .002;
                StampedeProbability = .0005;
                GoblinSpawn = new Vector2(400, 2500);
            }
            //Stage II-OLD
            else if (KillCount[0] >= 500)
            {
                MinGoblins = 85;
                SpawnataTime = 2;
                waittime = 20;
                WadProbability = .002;
                GoblinSpawn = new Vector2(400, 2000);

            }
            //Stage I-Goal line
            //+10 goblins
            else if (KillCount[0] >= 150)
            {
                MinGoblins = 55;
                SpawnataTime = 3;
                GoblinSpawn = new Vector2(400, 1500);
            }
            //Stage 10-11
            //+10 minGoblins
            else if (KillCount[0] >= 75)
            {
                MinGoblins = 40;
                SpawnataTime = 2;
            }
            //Stage 6-9
            //+8 minGoblins
            else if (KillCount[0] >= 45)
            {
                MinGoblins = 32;
            }
            //Stage 3-5
            //+12 minGoblins
            else if (KillCount[0] >= 25)
            {
                MinGoblins = 20;
            }
            //Stage 1-2
            else if (KillCount[0] >= 10)
            {
                MinGoblins = 10;
            }


        }
        private void WadManager()
        {
            // NextDouble can return exactly 0, which passes <= 0, so the != 0 test keeps a zero
            // probability from ever firing. Wads stop once the count reaches MinGoblins + 1.8 ×
            // GobsinWad; with MinGoblins 50 and 20 per wad, that is 86.
            if (RandomGenerator.NextDouble() <= WadProbability
                && WadProbability != 0
                && GoblinCount[0] < MinGoblins + 1.8 * GobsinWad)
            {
                SendWad();
            }

            // Only one stampede runs at a time. A new one cannot start until UpdateStampede has
            // sent every goblin of the current one.
            if (RandomGenerator.NextDouble() <= StampedeProbability
                && StampedeProbability != 0
                && !SendingStampede)
            { 
                Stampede(); 
            }
        }
        private void SendWad()
        {
            Vector2 start;
            Vector2 finish;
            int count = 0;//how many goblins spawned into a new wad
            Vector2 temp;

            // Even odds for either side.
            if (RandomGenerator.NextDouble() > .5)//from the right moving left
            {
                start = WadStartRight;
                finish = WadFinishLeft;
            }
            else
            {
                start = WadStartLeft;//from the left moving right
                finish = WadFinishRight;
            }

            for (int i = 0; i < Goblins.Length; i++)//checks for inactive gob
            {
                if (!Goblins[i].Active)
                {
                    Goblins[i].Active = true;
                    Goblins[i].Initialize();
                    // Offsets span the WadSize box centred on the start point: with 250 × 250,
                    // each axis gets −125 up to just under +125.
                    temp = new Vector2 ((float)RandomGenerator.NextDouble() * WadSize.Width - WadSize.Width / 2,
                        (float)RandomGenerator.NextDouble() * WadSize.Height - WadSize.Height / 2);        
                    Goblins[i].screenPos = start + temp;                                                                                        //randomly distributes across building
                    Goblins[i].Wander(GameplayArea);                                     //initiates default state
                    // A fresh offset for the target, so the wad is spread out at the finish too.
                    temp = new Vector2((float)RandomGenerator.NextDouble() * WadSize.Width - WadSize.Width / 2,
                        (float)RandomGenerator.NextDouble() * WadSize.Height - WadSize.Height / 2);
                    Goblins[i].WanderWalk(GameplayArea,finish + temp);
                    GoblinCount[0]++;
                    count++;
                    // Stops at GobsinWad goblins. If the pool runs out first, the wad is simply
                    // smaller.
                    if(count >= GobsinWad)
                        i = Goblins.Length;
                }
            }
        }
        private void Stampede()
        {
            SendingStampede = true;
            GobsLeftinStampede = GobsinStampede;
            // Each stampede is 15 goblins larger than the last: 130, 145, 160 and so on.
            GobsinStampede += 15;
            if (RandomGenerator.NextDouble() > .5)
            {
                StampedingRight = true;   //stampede goes right
            }
            else
            {
                StampedingRight = false; //false to the left
            }
            
            soundBank.PlayCue("Cowbell Ring");
        }//called by WadManager to initiate
        private void UpdateStampede()
        {
            // The spacer is reset to StampedeSpace on a spawn and counted down otherwise, so a
            // goblin goes out every StampedeSpace + 1 calls.
            if (StampedeSpacer <= 0)
            {
                StampedeSpacer = StampedeSpace;
                for (int i = 0; i < Goblins.Length; i++)
                {
                    if (!Goblins[i].Active)
                    {
                        Goblins[i].Active = true;
                        Goblins[i].Initialize();
                        if (StampedingRight)
                        {
                            // Start points fall inside the start rectangle on the opposite side.
                            // Going right, x runs from −100 to −50 and y from 500 to 690.
                            Goblins[i].Stampede(new Vector2((float)RandomGenerator.NextDouble() * StampedeStartLeft.Width + StampedeStartLeft.Left, (float)RandomGenerator.NextDouble() * StampedeStartLeft.Height + StampedeStartLeft.Top), StampedeFinishRight);
                        }
                        else
                        {
                            Goblins[i].Stampede(new Vector2((float)RandomGenerator.NextDouble() * StampedeStartRight.Width + StampedeStartRight.Left, (float)RandomGenerator.NextDouble() * StampedeStartRight.Height + StampedeStartRight.Top), StampedeFinishLeft);
                        }
                        // Decremented only when a free goblin is found, so a full pool keeps the
                        // stampede open until slots free up.
                        GobsLeftinStampede--;
                        i = Goblins.Length;
                    }
                }
            }
            else
                StampedeSpacer--;


            if (GobsLeftinStampede <= 0)
            {
                SendingStampede = false;
            }

            
        }//updates stampedes moving across the screen
    }

}
