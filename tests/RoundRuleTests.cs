/*
 * Checks the rules of one round by reaching into a live GameplayScreen's private objects through
 * GameHost.Field and calling their update methods by hand. Most tests host a game, build a round
 * with Round, and run their steps inside host.Do or host.Get. The one-element KillCount,
 * GoblinCount and BiteCount arrays are shared by the round, its goblins and its manager, so a test
 * can set a count before a call and read the result afterwards. Avatar tests feed made-up pad
 * states through Step, which runs input before the frame update on a fixed 1/60 s tick, so the
 * frame numbers in the asserts equal the number of Step calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Goblin_Stomp.Tests.GameHost;

namespace Goblin_Stomp.Tests
{
    /// <summary>
    /// The rules one round rests on: the goblin manager's tiers, trickle and stampedes, kills and
    /// bites, the avatar's landings and unlocks, and mines.
    /// </summary>
    public class RoundRuleTests
    {
        /// <summary>
        /// One sixtieth of a second: the time step of every Step call and of the mine fall, so the
        /// frame counts asserted below are counts of these ticks.
        /// </summary>
        const float Tick = 1f / 60f;

        /// <summary>A Random that always answers the same, so every chance in the manager fires.</summary>
        class FixedRandom : Random
        {
            /// <summary>
            /// The single answer every draw gives, whatever range the caller asks for.
            /// </summary>
            readonly double value;
            public FixedRandom(double value) { this.value = value; }
            public override double NextDouble() { return value; }
            /// <summary>
            /// Sample is overridden as well, so members of Random that are built on Sample, not
            /// only NextDouble, also see the fixed value.
            /// </summary>
            protected override double Sample() { return value; }
        }

        /// <summary>
        /// Replaces the start screens by a real round with a popup over it, so the round's own
        /// Update leaves its objects to the test.
        /// </summary>
        static GameplayScreen Round(GameHost host)
        {
            // Every screen is removed first, so only the new round and its popup remain on the
            // manager.
            GameplayScreen round = host.Get(() =>
            {
                foreach (GameScreen s in host.Manager.GetScreens())
                    host.Manager.RemoveScreen(s);
                GameplayScreen g = new GameplayScreen();
                host.Manager.AddScreen(g, PlayerIndex.One);
                // Added after the round, so the popup is the top screen and the round sits beneath
                // it.
                host.Manager.AddScreen(new MessageBoxScreen("x"), PlayerIndex.One);
                return g;
            });
            // Two frames pass before the round is handed back, so the new screens are in place
            // before the test's first step.
            host.Frames(2);
            return round;
        }

        /// <summary>
        /// A pad with only the given buttons held and the given left-trigger pull; with the
        /// defaults nothing is pressed.
        /// </summary>
        static GamePadState Pad(Buttons buttons = 0, float leftTrigger = 0)
        {
            return new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(leftTrigger, 0),
                new GamePadButtons(buttons), new GamePadDPad());
        }

        /// <summary>
        /// Input is read before the frame update, so a press acts in the same tick. The keyboard
        /// state is empty, so only the pad counts.
        /// </summary>
        static void Step(Avatar avatar, GamePadState pad, Mine[] mines, Goblin[] goblins)
        {
            avatar.UpdateInput(pad, mines, new KeyboardState());
            avatar.UpdateFrame(Tick, goblins);
        }

        /// <summary>
        /// The position is set after Initialize, so the goblin starts from the test's coordinates
        /// whatever Initialize changes.
        /// </summary>
        static Goblin Place(Goblin g, float x, float y)
        {
            g.Active = true;
            g.Initialize();
            g.screenPos = new Vector2(x, y);
            return g;
        }

        /// <summary>
        /// A fresh avatar at the round's start position, loaded with the round's content, wander
        /// area and sound bank. Its kill counter is its own array, so the unlock checks read the
        /// given count and leave the round's count alone.
        /// </summary>
        static Avatar NewAvatar(GameplayScreen round, int kills)
        {
            int[] k = { kills };
            Avatar a = new Avatar(new Vector2(640, 550));
            a.Load(Field<ContentManager>(round, "content"), Field<Rectangle>(round, "WanderArea"), ref k, Field<SoundBank>(round, "soundBank"));
            return a;
        }

        [Fact]
        public void ManagerTiersFollowKillCountAndCycleEvery650From2100()
        {
            using (GameHost host = new GameHost())
            {
                GameplayScreen round = Round(host);
                // kills, MinGoblins, SpawnataTime, waittime, WadProbability, StampedeProbability, spawn Y
                // Walked upward as in play: a band leaves what it does not set as it was.
                double[][] table =
                {
                    new double[] { 0, 5, 1, 25, 0, 0, 1000 },      new double[] { 9, 5, 1, 25, 0, 0, 1000 },
                    new double[] { 10, 10, 1, 25, 0, 0, 1000 },    new double[] { 24, 10, 1, 25, 0, 0, 1000 },
                    new double[] { 25, 20, 1, 25, 0, 0, 1000 },    new double[] { 45, 32, 1, 25, 0, 0, 1000 },
                    new double[] { 75, 40, 2, 25, 0, 0, 1000 },    new double[] { 149, 40, 2, 25, 0, 0, 1000 },
                    new double[] { 150, 55, 3, 25, 0, 0, 1500 },   new double[] { 499, 55, 3, 25, 0, 0, 1500 },
                    new double[] { 500, 85, 2, 20, .002, 0, 2000 }, new double[] { 1000, 100, 3, 15, .002, .0005, 2500 },
                    new double[] { 1485, 50, 4, 10, .002, .0008, 2500 }, new double[] { 1600, 125, 4, 10, .002, .001, 3250 },
                    new double[] { 2099, 125, 4, 10, .002, .001, 3250 },
                    // from 2100: the first 116 kills of each 650 are the lighter set
                    new double[] { 2100, 50, 4, 10, .002, .0008, 2500 }, new double[] { 2215, 50, 4, 10, .002, .0008, 2500 },
                    new double[] { 2216, 125, 4, 10, .002, .001, 3250 }, new double[] { 2749, 125, 4, 10, .002, .001, 3250 },
                    new double[] { 2750, 50, 4, 10, .002, .0008, 2500 }, new double[] { 2865, 50, 4, 10, .002, .0008, 2500 },
                    new double[] { 2866, 125, 4, 10, .002, .001, 3250 }, new double[] { 3400, 50, 4, 10, .002, .0008, 2500 },
                };
                // A row whose band leaves a value untouched still expects the value from the row
                // before it, so the rows must stay in kill order.
                foreach (double[] row in table)
                {
                    double[] got = host.Get(() =>
                    {
                        GoblinManager m = Field<GoblinManager>(round, "GManager");
                        // The kill count is set before UpdateFrame, because the manager reads it
                        // during that call to choose its tier.
                        round.KillCount[0] = (int)row[0];
                        m.UpdateFrame();
                        return new double[] { row[0], Field<int>(m, "MinGoblins"), Field<int>(m, "SpawnataTime"), Field<int>(m, "waittime"),
                            Field<double>(m, "WadProbability"), Field<double>(m, "StampedeProbability"), Field<Vector2>(m, "GoblinSpawn").Y };
                    });
                    // The arrays are compared element by element, so the columns in each row must
                    // follow the order read back at the return above.
                    Assert.Equal(row, got);
                }
            }
        }

        [Fact]
        public void ManagerTricklesGoblinsUpToTheMinimumOnePassPerWait()
        {
            using (GameHost host = new GameHost())
            {
                GameplayScreen round = Round(host);
                host.Do(() =>
                {
                    GoblinManager m = Field<GoblinManager>(round, "GManager");
                    Goblin[] pool = Field<Goblin[]>(round, "Goblins");
                    List<int> counts = new List<int>();
                    // The manager starts at 0 kills with an empty field. Each call's goblin count
                    // is recorded so the spawn timing can be checked afterwards.
                    for (int call = 0; call < 130; call++)
                    {
                        m.UpdateFrame();
                        counts.Add(round.GoblinCount[0]);
                    }
                    // one goblin on calls 1, 26, 51, 76 and 101, then no more above the minimum of 5
                    for (int call = 1; call <= 130; call++)
                        Assert.Equal(Math.Min(5, (call - 1) / 25 + 1), counts[call - 1]);
                    // Every active goblin was spawned by the passes above, so there are exactly
                    // five, all of them wandering from the 0-kill spawn point.
                    Goblin[] out5 = pool.Where(g => g.Active).ToArray();
                    Assert.Equal(5, out5.Length);
                    Assert.All(out5, g => Assert.True(g.Wandering && g.screenPos == new Vector2(400, 1000)));

                    // a kill makes room, and the next pass refills it
                    out5[0].Splat();
                    // Splat lowers the shared goblin count at once, leaving room under the
                    // minimum.
                    Assert.Equal(4, round.GoblinCount[0]);
                    // 25 calls make one full wait, so exactly one pass runs and refills the single
                    // gap.
                    for (int call = 0; call < 25; call++)
                        m.UpdateFrame();
                    Assert.Equal(5, round.GoblinCount[0]);

                    // at 150 kills: minimum 55, three per pass, still one pass per 25 calls
                    round.KillCount[0] = 150;
                    // Calls run until the first pass at the new tier adds goblins. The cap of 30
                    // keeps a failure from looping forever.
                    int calls = 0;
                    while (round.GoblinCount[0] == 5 && calls < 30) { m.UpdateFrame(); calls++; }
                    // 5 + 3 = 8, since this tier adds three per pass.
                    Assert.Equal(8, round.GoblinCount[0]);
                    // The next 24 calls fall inside the wait, so the count holds at 8; the 25th
                    // call adds three more, making 11.
                    for (int call = 0; call < 24; call++)
                        m.UpdateFrame();
                    Assert.Equal(8, round.GoblinCount[0]);
                    m.UpdateFrame();
                    Assert.Equal(11, round.GoblinCount[0]);
                    // Only the six goblins spawned after the switch to 150 kills use that tier's
                    // spawn Y of 1500; the first five stay at 1000.
                    Assert.Equal(6, pool.Count(g => g.Active && g.screenPos == new Vector2(400, 1500)));
                });
            }
        }

        [Fact]
        public void StampedeSendsOneGoblinEveryOtherCallAndStaysOutOfTheGoblinCount()
        {
            using (GameHost host = new GameHost())
            {
                GameplayScreen round = Round(host);
                host.Do(() =>
                {
                    // 0.0005 is below both chances of the 1600 tier in the table above (wad .002,
                    // stampede .001).
                    Random always = new FixedRandom(0.0005);   // every wad and stampede chance fires
                    // The manager gets its own counters and pool, so the round's goblins and
                    // counts stay out of this test.
                    int[] kills = { 1600 }, count = { 0 }, bites = { 0 };
                    // The manager draws its goblins from this pool of 650.
                    Goblin[] pool = new Goblin[650];
                    for (int i = 0; i < pool.Length; i++)
                        pool[i] = new Goblin(Vector2.Zero, ref always, ref kills, ref count, ref bites, PlayerIndex.One);
                    // The rectangle is the same wander area used in the heart test.
                    GoblinManager m = new GoblinManager(ref pool, ref count, ref kills, new Rectangle(80, 480, 1120, 210), ref always);
                    // Load gives the manager the round's sound bank before its first update.
                    m.Load(Field<SoundBank>(round, "soundBank"));

                    int before = 0;
                    for (int call = 1; call <= 300; call++)
                    {
                        m.UpdateFrame();
                        // Stampeders are counted on the pool, because they do not appear in
                        // count[0].
                        int stampeders = pool.Count(g => g.Active && g.Stampeding);
                        // one new stampeder on odd calls, none on even ones, across stampede after stampede
                        Assert.Equal(call % 2 == 1 ? before + 1 : before, stampeders);
                        // The running total carries over, so the odd/even pattern is checked on
                        // every one of the 300 calls.
                        before = stampeders;
                        // the goblin count holds the others only
                        Assert.Equal(pool.Count(g => g.Active && !g.Stampeding), count[0]);
                    }
                    // Ordinary goblins still spawn while stampedes run.
                    Assert.True(count[0] > 0);
                });
            }
        }

        [Fact]
        public void SplatAndBlastEachCountOneKillAndOnlyNonStampedersLeaveTheGoblinCount()
        {
            using (GameHost host = new GameHost())
            {
                GameplayScreen round = Round(host);
                host.Do(() =>
                {
                    Goblin[] pool = Field<Goblin[]>(round, "Goblins");
                    Rectangle area = Field<Rectangle>(round, "WanderArea");
                    int[] kills = round.KillCount, count = round.GoblinCount;
                    // Ten gives room to watch the goblin count fall; it is not tied to the number
                    // of goblins actually placed.
                    count[0] = 10;

                    Goblin walker = Place(pool[0], 500, 550);
                    // Wander puts the goblin in the ordinary walking state, so it counts toward
                    // the goblin count when it dies.
                    walker.Wander(area);
                    walker.Splat();
                    Assert.Equal(1, kills[0]); Assert.Equal(9, count[0]); Assert.True(walker.Splatted);
                    walker.Splat(); walker.Blast(new Vector2(400, 550), false);   // a dead goblin counts once
                    Assert.Equal(1, kills[0]); Assert.Equal(9, count[0]); Assert.False(walker.Blasted);

                    Goblin blasted = Place(pool[1], 600, 550);
                    blasted.Wander(area);
                    // The blast point lies 40 px to the goblin's left.
                    blasted.Blast(new Vector2(560, 550), false);
                    Assert.Equal(2, kills[0]); Assert.Equal(8, count[0]); Assert.True(blasted.Blasted);
                    blasted.Splat();
                    // Once blasted, a Splat neither counts nor changes how the goblin died.
                    Assert.Equal(2, kills[0]); Assert.Equal(8, count[0]); Assert.False(blasted.Splatted);

                    Goblin runner = Place(pool[2], 0, 0);
                    // As the crossing case below shows, the second argument is the X at which a
                    // stampeder leaves.
                    runner.Stampede(new Vector2(300, 600), 1400);
                    runner.Splat();
                    // The kill counts, but the goblin count stays at 8 because a stampeder was
                    // never part of it.
                    Assert.Equal(3, kills[0]); Assert.Equal(8, count[0]);
                    Goblin blastedRunner = Place(pool[3], 0, 0);
                    blastedRunner.Stampede(new Vector2(300, 600), 1400);
                    blastedRunner.Blast(new Vector2(250, 600), false);
                    Assert.Equal(4, kills[0]); Assert.Equal(8, count[0]);

                    // a stampeder over the finish line just leaves: no kill, no count
                    Goblin through = Place(pool[4], 0, 0);
                    through.Stampede(new Vector2(1398, 600), 1400);
                    // One 1/60 s tick carries the runner from 1398 past 1400. The avatar is far
                    // off, on the ground and alive (the last argument is false).
                    through.UpdateFrame(Tick, new Vector2(100, 100), Vector2.Zero, false);
                    Assert.False(through.Active);
                    Assert.Equal(4, kills[0]); Assert.Equal(8, count[0]);
                });
            }
        }

        [Fact]
        public void BiteCountsOnceThenWaitsOutItsCooldown()
        {
            using (GameHost host = new GameHost())
            {
                GameplayScreen round = Round(host);
                host.Do(() =>
                {
                    Goblin[] pool = Field<Goblin[]>(round, "Goblins");
                    // Placed on the avatar's spot, so the bite starts on the first update.
                    Goblin g = Place(pool[0], 500, 550);
                    Vector2 avatar = new Vector2(500, 550);
                    List<int> landed = new List<int>();
                    // 0.15 s a frame: the bite starts, its hit frame comes two updates later
                    for (int frame = 1; frame <= 160; frame++)
                    {
                        int before = round.BiteCount[0];
                        // Arguments: elapsed time, the avatar's position, its jump height, and
                        // whether it is dead.
                        g.UpdateFrame(0.15f, avatar, Vector2.Zero, false);
                        // A single update never adds more than one bite.
                        Assert.InRange(round.BiteCount[0] - before, 0, 1);
                        if (round.BiteCount[0] > before) landed.Add(frame);
                    }
                    // 50 frames of cooldown, then two for the next bite's animation
                    Assert.Equal(new[] { 3, 55, 107, 159 }, landed);

                    // in the air at the hit frame, or outside the 100 x 60 box: no bite
                    Goblin h = Place(pool[1], 800, 550);
                    // Started with the avatar on the ground, so the goblin is already biting
                    // before the avatar rises.
                    h.UpdateFrame(0.15f, new Vector2(800, 550), Vector2.Zero, false);
                    Assert.True(h.Biting);
                    // Jump height 20 across the hit frame, so the bite misses.
                    for (int frame = 0; frame < 4; frame++)
                        h.UpdateFrame(0.15f, new Vector2(800, 550), new Vector2(0, 20), false);
                    // The avatar sits 50 px to the side of this goblin, so no bite starts.
                    Goblin far = Place(pool[2], 800, 700);
                    for (int frame = 0; frame < 4; frame++)
                        far.UpdateFrame(0.15f, new Vector2(850, 700), Vector2.Zero, false);
                    Assert.False(far.Biting);
                    // Still four, all from the first goblin; neither later goblin added a bite.
                    Assert.Equal(4, round.BiteCount[0]);
                });
            }
        }

        [Fact]
        public void BiteUnderWayWhenTheAvatarDiesDoesNotLand()
        {
            using (GameHost host = new GameHost())
            {
                GameplayScreen round = Round(host);
                host.Do(() =>
                {
                    Goblin g = Place(Field<Goblin[]>(round, "Goblins")[0], 500, 550);
                    Vector2 avatar = new Vector2(500, 550);
                    // One update with the avatar alive starts the bite.
                    g.UpdateFrame(0.15f, avatar, Vector2.Zero, false);
                    Assert.True(g.Biting);
                    // Six updates with the dead flag set cover the hit frame that would have come
                    // two updates later.
                    for (int frame = 0; frame < 6; frame++)
                        g.UpdateFrame(0.15f, avatar, Vector2.Zero, true);
                    Assert.Equal(0, round.BiteCount[0]);
                    // No bite landed, so the bite effect never started.
                    Assert.False(g.BEffectplaying);
                });
            }
        }

        [Fact]
        public void BlastPicksChunkZerosPictureEvenlyFromAllFive()
        {
            // No game host is needed: the goblin is built by itself with a seeded Random, so the
            // run repeats exactly.
            Random seeded = new Random(2024);
            int[] kills = { 0 }, count = { 0 }, bites = { 0 };
            Goblin g = new Goblin(new Vector2(500, 550), ref seeded, ref kills, ref count, ref bites, PlayerIndex.One);
            // Seven slots, so a picture index of 0 or 6 would be caught by the check below instead
            // of throwing.
            int[] seen = new int[7];
            for (int i = 0; i < 1000; i++)
            {
                // Initialize resets the goblin before each Blast, so every one of the 1000 passes
                // picks a fresh picture.
                g.Initialize();
                g.Blast(new Vector2(420, 550), false);
                seen[Field<int[]>(g, "ChunkPics")[0]]++;
            }
            Assert.Equal(0, seen[0] + seen[6]);
            // 1000 draws over five pictures expect 200 each; 150 to 250 allows for chance.
            for (int pic = 1; pic <= 5; pic++)
                Assert.InRange(seen[pic], 150, 250);
        }

        [Fact]
        public void BiteEffectIsDrawnTintedBrownAndFades()
        {
            using (GameHost host = new GameHost())
            {
                GameplayScreen round = Round(host);
                Color[] pixels = host.Get(() =>
                {
                    Goblin g = Place(Field<Goblin[]>(round, "Goblins")[0], 640, 400);
                    // Up to five updates at 0.15 s, stopping once the landed bite starts the
                    // effect.
                    for (int frame = 0; frame < 5 && !g.BEffectplaying; frame++)
                        g.UpdateFrame(0.15f, new Vector2(640, 400), Vector2.Zero, false);
                    Assert.True(g.BEffectplaying);
                    Assert.Equal(1, round.BiteCount[0]);

                    GraphicsDevice device = host.Game.GraphicsDevice;
                    Color[] read = new Color[3];
                    using (RenderTarget2D target = new RenderTarget2D(device, 1280, 720))
                    using (SpriteBatch batch = new SpriteBatch(device))
                    {
                        // i = 0, 1 and 2 set the effect frame to 0, 5 and 10; the effect is drawn
                        // on the first two passes only, so the third shows what lies beneath it.
                        for (int i = 0; i < 3; i++)
                        {
                            // frame 0 is drawn whole, frame 5 at alpha 0.6, then the goblin alone
                            typeof(Goblin).GetField("BEffectframe", System.Reflection.BindingFlags.Instance
                                | System.Reflection.BindingFlags.NonPublic).SetValue(g, i * 5);
                            // The effect's flag is cleared on the third pass, leaving only the
                            // goblin.
                            g.BEffectplaying = i < 2;
                            device.SetRenderTarget(target);
                            device.Clear(Color.Black);
                            // NonPremultiplied blending mixes colours by their straight alpha,
                            // which the 0.6 mix check below relies on.
                            batch.Begin(SpriteSortMode.FrontToBack, BlendState.NonPremultiplied);
                            g.DrawFrame(batch);
                            batch.End();
                            device.SetRenderTarget(null);
                            // The read-back is row-major, so index y * 1280 + x is pixel (640,
                            // 335).
                            Color[] data = new Color[1280 * 720];
                            target.GetData(data);
                            read[i] = data[335 * 1280 + 640];   // the effect sits 65 px above the bitten avatar
                        }
                    }
                    return read;
                });
                // the placeholder effect is opaque (200, 40, 40); tinted by (124, 90, 62) it is
                // (97, 14, 10), where a white tint would leave it (200, 40, 40)
                Assert.InRange(pixels[0].R, 94, 100);
                // Each channel may be up to three either side of the tinted value, for rounding.
                Assert.InRange(pixels[0].G, 11, 17);
                Assert.InRange(pixels[0].B, 7, 13);
                // at alpha 0.6 it is 0.6 of that over what lies beneath, not darkened twice
                Assert.InRange(pixels[1].R, pixels[0].R * 0.6 + pixels[2].R * 0.4 - 3, pixels[0].R * 0.6 + pixels[2].R * 0.4 + 3);
            }
        }

        [Fact]
        public void LandingsHitTheGoblinsInsideTheirBoxOnly()
        {
            using (GameHost host = new GameHost())
            {
                GameplayScreen round = Round(host);
                host.Do(() =>
                {
                    Goblin[] pool = Field<Goblin[]>(round, "Goblins");
                    Mine[] mines = Field<Mine[]>(round, "Mines");
                    // The round's own avatar, starting from its ground position.
                    Avatar a = Field<Avatar>(round, "avatar");
                    a.screenPos = new Vector2(640, 550);

                    // the jump's box is 96 x 62 on the feet
                    Goblin[] inJump = { Place(pool[0], 592, 519), Place(pool[1], 687, 580) };
                    // From feet at (640, 550), goblins at x 592 and 687 and y 519 and 580 are
                    // inside the box; x 591 and 688 and y 581 are one pixel past its edges.
                    Goblin[] outJump = { Place(pool[2], 688, 550), Place(pool[3], 640, 581), Place(pool[4], 591, 550) };
                    // A on frame 1 starts the jump; frames 2 to 36 are airborne.
                    Step(a, Pad(Buttons.A), mines, pool);
                    for (int frame = 2; frame <= 36; frame++)
                        Step(a, Pad(), mines, pool);
                    Assert.True(a.jumping);
                    Assert.DoesNotContain(pool, g => g.Splatted);
                    Step(a, Pad(), mines, pool);                         // down on frame 37
                    Assert.False(a.jumping);
                    Assert.All(inJump, g => Assert.True(g.Splatted));
                    Assert.All(outJump, g => Assert.False(g.Splatted));

                    // the mega stomp's box is 220 x 95 on the feet, and blasts
                    for (int i = 0; i < 5; i++)
                        pool[i].Active = false;
                    // 25 kills unlocks the mega stomp, as the next test shows.
                    round.KillCount[0] = 25;
                    Goblin[] inStomp = { Place(pool[5], 530, 503), Place(pool[6], 749, 597) };
                    // The inside pair marks the box edges at x 530 and 749 and y 503 and 597;
                    // these three are one pixel beyond them.
                    Goblin[] outStomp = { Place(pool[7], 750, 550), Place(pool[8], 640, 598), Place(pool[9], 529, 550) };
                    for (int frame = 0; frame < 10; frame++)
                        Step(a, Pad(), mines, pool);
                    Step(a, Pad(Buttons.A), mines, pool);
                    for (int frame = 0; frame < 10; frame++)
                        Step(a, Pad(), mines, pool);
                    // X ten frames into the jump turns it into a stomp.
                    Step(a, Pad(Buttons.X), mines, pool);
                    Assert.True(a.stomping);
                    // At most 20 frames, stopping once the avatar squats after landing.
                    for (int frame = 0; frame < 20 && !a.squatting; frame++)
                        Step(a, Pad(), mines, pool);
                    Assert.True(a.squatting);
                    Assert.All(inStomp, g => Assert.True(g.Blasted));
                    Assert.All(outStomp, g => Assert.False(g.Blasted || g.Splatted));
                    // 25 plus the two blasts.
                    Assert.Equal(27, round.KillCount[0]);
                });
            }
        }

        [Fact]
        public void StompMinesAndCaneSpinWaitForTheirKillCounts()
        {
            using (GameHost host = new GameHost())
            {
                GameplayScreen round = Round(host);
                host.Do(() =>
                {
                    Goblin[] pool = Field<Goblin[]>(round, "Goblins");
                    Mine[] mines = Field<Mine[]>(round, "Mines");

                    // mega stomp at 25: X in mid-air stomps; at 24 the jump is the low one and X does nothing
                    foreach (int kills in new[] { 24, 25 })
                    {
                        // A fresh avatar for each count, so nothing from the previous run carries
                        // over.
                        Avatar a = NewAvatar(round, kills);
                        Step(a, Pad(Buttons.A), mines, pool);
                        // The jump's starting height shows which jump was chosen: 18 below 25
                        // kills, 25 from 25 on.
                        Assert.Equal(kills < 25 ? 18 : 25, a.jumpheight.Y);
                        for (int frame = 0; frame < 5; frame++)
                            Step(a, Pad(), mines, pool);
                        Step(a, Pad(Buttons.X), mines, pool);
                        Assert.Equal(kills >= 25, a.stomping);
                        // Below the unlock the avatar is still in an ordinary jump after X.
                        Assert.Equal(kills < 25, a.jumping);
                    }

                    // mines at 250: one mine per trigger pull
                    foreach (int kills in new[] { 249, 250 })
                    {
                        Avatar a = NewAvatar(round, kills);
                        // The trigger is held for three frames, but at 250 kills only one mine is
                        // dropped.
                        for (int frame = 0; frame < 3; frame++)
                            Step(a, Pad(Buttons.LeftTrigger, 1f), mines, pool);
                        // The 249 run comes first, so the count starts at zero and the 250 run can
                        // add only its own mine.
                        Assert.Equal(kills < 250 ? 0 : 1, mines.Count(m => !m.detonated));
                    }

                    // cane spin at 750: X on the ground spins, and splats the goblin in front
                    foreach (int kills in new[] { 749, 750 })
                    {
                        Avatar a = NewAvatar(round, kills);
                        // Pool slot 0 for 749 and 1 for 750, so each run gets an unused goblin 30
                        // px in front of the avatar.
                        Goblin g = Place(pool[kills - 749], 670, 550);
                        Step(a, Pad(Buttons.X), mines, pool);
                        Assert.Equal(kills >= 750, a.sawing);
                        Assert.Equal(kills >= 750, g.Splatted);
                    }
                });
            }
        }

        [Fact]
        public void DroppedMineFallsToTheGroundThenBlastsItsBoxAndTheAvatarInIt()
        {
            using (GameHost host = new GameHost())
            {
                GameplayScreen round = Round(host);
                host.Do(() =>
                {
                    Goblin[] pool = Field<Goblin[]>(round, "Goblins");
                    Mine[] mines = Field<Mine[]>(round, "Mines");
                    Avatar a = Field<Avatar>(round, "avatar");
                    round.KillCount[0] = 250;
                    a.screenPos = new Vector2(600, 550);
                    Step(a, Pad(Buttons.LeftTrigger, 1f), mines, pool);
                    Mine mine = mines[0];
                    Assert.False(mine.detonated);
                    // The mine is dropped at the avatar's spot, 50 above the ground.
                    Assert.Equal(new Vector2(600, 550), mine.screenPos);
                    Assert.Equal(50, mine.mineheight.Y);

                    a.screenPos = new Vector2(200, 550);   // away from the blast
                    // Around the mine at (600, 550), the inside pair marks the box edges at x 500
                    // and 699 and y 506 and 593; the outside four are one pixel beyond them.
                    Goblin[] inside = { Place(pool[0], 500, 506), Place(pool[1], 699, 593) };
                    Goblin[] outside = { Place(pool[2], 499, 550), Place(pool[3], 600, 594), Place(pool[4], 700, 550), Place(pool[5], 600, 505) };
                    List<float> heights = new List<float>();
                    // The fall stops once the height reaches 0; the cap of 30 keeps a failure from
                    // looping forever.
                    while (mine.mineheight.Y > 0 && heights.Count < 30)
                    {
                        mine.UpdateInput(Pad(Buttons.B), new KeyboardState(), pool, a);   // B while falling does nothing
                        Assert.False(mine.detonated || mine.exploding);
                        mine.UpdateInput(Pad(), new KeyboardState(), pool, a);
                        // Each tick the mine drops one more than the tick before: 1, 2, 3 and so
                        // on up to 9 takes 50 down to 5, and the next drop of 10 stops at 0.
                        mine.UpdateFrame(Tick);
                        heights.Add(mine.mineheight.Y);
                    }
                    Assert.Equal(new float[] { 50, 49, 47, 44, 40, 35, 29, 22, 14, 5, 0 }, heights);

                    // B once the mine is on the ground sets it off.
                    mine.UpdateInput(Pad(Buttons.B), new KeyboardState(), pool, a);
                    Assert.True(mine.detonated && mine.exploding);
                    Assert.All(inside, g => Assert.True(g.Blasted));
                    Assert.All(outside, g => Assert.False(g.Blasted));
                    // 250 plus the two goblins inside the box.
                    Assert.Equal(252, round.KillCount[0]);
                    // The avatar stands at x 200, outside the box, so it survives.
                    Assert.False(a.dead);

                    // Inside the box the avatar is blown up up to 80 high, not above.
                    a.screenPos = new Vector2(600, 550);
                    foreach (float height in new[] { 81f, 80f })
                    {
                        // Back on the ground so a new mine can be dropped.
                        a.jumpheight = Vector2.Zero;
                        // A step with the trigger released, so the next step counts as a fresh
                        // pull.
                        Step(a, Pad(), mines, pool);
                        Step(a, Pad(Buttons.LeftTrigger, 1f), mines, pool);
                        // Exactly one mine must be left undetonated, the one just dropped.
                        mine = mines.Single(m => !m.detonated);
                        // Eleven ticks take the mine from 50 to the ground, as traced above.
                        for (int frame = 0; frame < 11; frame++)
                            mine.UpdateFrame(Tick);
                        // The jump height is set after the fall, so only the height at the blast
                        // decides the outcome.
                        a.jumpheight = new Vector2(0, height);
                        mine.UpdateInput(Pad(Buttons.B), new KeyboardState(), pool, a);
                        Assert.True(mine.exploding);
                        // Dead and exploded at height 80 but not at 81.
                        Assert.Equal(height <= 80, a.dead && a.exploded);
                    }
                });
            }
        }

    }
}
