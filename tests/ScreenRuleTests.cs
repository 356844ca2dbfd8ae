/*
 * Checks screen-level rules: InputState's new-press detection, a screen's transition states,
 * high-score name entry, the size of the triumph pile and heart pickups. The input test builds its
 * object alone. The others run a GameHost and either step screens by hand inside host.Do or send
 * key presses through the host, reading private fields with GameHost.Field.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Goblin_Stomp.Tests
{
    /// <summary>
    /// The rules the screens rest on: input, transitions, the high-score table, the triumph pile
    /// and the heart.
    /// </summary>
    public class ScreenRuleTests
    {
        /// <summary>
        /// A GameTime with the given elapsed time and zero total, so a screen's transition moves by
        /// exactly that much per Update.
        /// </summary>
        static GameTime Step(double seconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        [Fact]
        public void InputCountsOnlyNewPressesAndNamesWhoPressed()
        {
            // Current and last states are kept per player; index 2 belongs to PlayerIndex.Three.
            InputState input = new InputState();
            PlayerIndex who;
            input.CurrentGamePadStates[2] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(),
                                                             new GamePadButtons(Buttons.A), new GamePadDPad());

            // With a null player any pad may answer, and who names the one that pressed.
            Assert.True(input.IsMenuSelect(null, out who));
            Assert.Equal(PlayerIndex.Three, who);
            Assert.False(input.IsMenuSelect(PlayerIndex.One, out who));

            // Held from the frame before: not a new press.
            input.LastGamePadStates[2] = input.CurrentGamePadStates[2];
            // The same state in both the current and last slot is not a new press.
            Assert.False(input.IsMenuSelect(null, out who));

            // Keyboard slot 0 belongs to player one.
            input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Escape);
            Assert.True(input.IsPauseGame(PlayerIndex.One));
            // Escape counts as both pause and cancel, but not as select.
            Assert.True(input.IsMenuCancel(PlayerIndex.One, out who));
            Assert.False(input.IsMenuSelect(PlayerIndex.One, out who));
        }

        [Fact]
        public void AScreenTransitionsOnOffAndRemovesItself()
        {
            using (GameHost host = new GameHost())
            {
                host.Do(() =>
                {
                    MessageBoxScreen box = new MessageBoxScreen("x");
                    host.Manager.AddScreen(box, null);

                    // Arguments: time, whether another screen has focus, and whether this screen
                    // is covered. After 0.1 s the alpha is 127, about half of 255, and a second
                    // 0.1 s finishes it, so the transition takes 0.2 s.
                    box.Update(Step(0.1), false, false);
                    Assert.Equal(ScreenState.TransitionOn, box.ScreenState);
                    Assert.Equal(127, box.TransitionAlpha);
                    Assert.True(box.IsActive);
                    box.Update(Step(0.1), true, false);
                    Assert.Equal(ScreenState.Active, box.ScreenState);
                    Assert.Equal(255, box.TransitionAlpha);
                    // Another screen has focus, so this one is not active although it is fully on.
                    Assert.False(box.IsActive);

                    // Covered, the screen transitions off and is hidden after the second 0.1 s.
                    box.Update(Step(0.1), false, true);
                    Assert.Equal(ScreenState.TransitionOff, box.ScreenState);
                    box.Update(Step(0.1), false, true);
                    Assert.Equal(ScreenState.Hidden, box.ScreenState);

                    // Uncovered again, a full 0.2 s step brings it back to Active in one update.
                    box.Update(Step(0.2), false, false);
                    Assert.Equal(ScreenState.Active, box.ScreenState);
                    box.ExitScreen();
                    box.Update(Step(0.1), false, false);
                    Assert.Equal(ScreenState.TransitionOff, box.ScreenState);
                    // During the exit transition the screen stays on the manager; it is removed
                    // only once that transition ends.
                    Assert.Contains(box, host.Manager.GetScreens());
                    box.Update(Step(0.1), false, false);
                    Assert.DoesNotContain(box, host.Manager.GetScreens());
                });
            }
        }

        [Fact]
        public void AScoreTakesTheSlotItBeatsAndTheNameStepsThroughItsCharacters()
        {
            using (GameHost host = new GameHost())
            {
                try
                {
                    // Entering a name needs trial mode off; the finally block turns it back on for
                    // the tests that follow.
                    Guide.IsTrialMode = false;
                    HighScoreScreen scores = null;
                    host.Do(() =>
                    {
                        // A score of 1225 is entered on the shared device and scroll.
                        scores = new HighScoreScreen(ref host.Manager.Device, 1225, host.Manager.HighScoreScroll);
                        host.Manager.AddScreen(scores, PlayerIndex.One);
                    });
                    // Key presses are sent only once the screen has started name entry.
                    host.Until(() => GameHost.Field<bool>(scores, "EntryInitiated"));

                    // A tie with QRT's 1225 does not displace it.
                    Assert.Equal(2, GameHost.Field<int>(scores, "NewSpotIndex"));
                    // The name starts filled in and padded with spaces to 15 characters.
                    Assert.Equal("CHAP SCALIWAG  ", new string(GameHost.Field<char[]>(scores, "EntryName")));

                    string up = "";
                    // The set has 41 characters (26 letters, space, four marks and ten digits), so
                    // 41 presses of Up starting from C come back round to C.
                    for (int i = 0; i < 41; i++)
                    {
                        host.Press(Keys.Up);
                        up += GameHost.Field<char[]>(scores, "EntryName")[0];
                    }
                    Assert.Equal("DEFGHIJKLMNOPQRSTUVWXYZ !?.'0123456789ABC", up);
                    // Each Down then Up returns to the same character, and the last Down moves
                    // back by one; after 41 of these the slot is back at C.
                    for (int i = 0; i < 41; i++)
                    {
                        char before = GameHost.Field<char[]>(scores, "EntryName")[0];
                        host.Press(Keys.Down);
                        host.Press(Keys.Up);
                        Assert.Equal(before, GameHost.Field<char[]>(scores, "EntryName")[0]);
                        host.Press(Keys.Down);
                    }
                    Assert.Equal('C', GameHost.Field<char[]>(scores, "EntryName")[0]);

                    // The cursor wraps over the 15 slots.
                    host.Press(Keys.Left);
                    // Left from slot 0 wraps to slot 14.
                    Assert.Equal(14, GameHost.Field<int>(scores, "EntryCharIndex"));

                    // An all-blank name falls back, and the rows below shift down.
                    host.Press(Keys.Delete);
                    host.Press(Keys.Enter);
                    // The new row sits at index 2, just below the tied 1225.
                    HighScoreData table = GameHost.Field<HighScoreData>(scores, "HSData");
                    Assert.Equal(new[] { "OLD TROLL KING", "QRT", "CHAP SCALIWAG", "COUSIN FIZZ", "POOKIE", "DOOGYMUFF",
                                         "KOOZYBEAR", "MDDYBTS", "STINKERBELLE", "PIPSQUEAK" }, table.PlayerName);
                    Assert.Equal(new[] { 4761, 1225, 1225, 1025, 920, 517, 319, 317, 122, 61 }, table.Score);
                }
                finally
                {
                    // Restored even if an assert fails, so later tests see trial mode on.
                    Guide.IsTrialMode = true;
                }
            }
        }

        [Fact]
        public void TheTriumphPileGrowsWithTheKillsUpToTenThousand()
        {
            using (GameHost host = new GameHost())
            {
                // The start screens are ready before each triumph screen is added.
                host.WaitFor<MainMenuScreen>();
                foreach (int kills in new[] { 0, 3, 100, 10000, 20000 })
                {
                    host.Do(() =>
                    {
                        TriumphScreen triumph = new TriumphScreen(kills);
                        host.Manager.AddScreen(triumph, PlayerIndex.One);
                        // Size, base height and topper picture are read back right after
                        // AddScreen.
                        int layers = GameHost.Field<int>(triumph, "NumLayers");
                        float bottom = GameHost.Field<float>(triumph, "BottomHeight");
                        string topper = GameHost.Field<Texture2D>(triumph, "Topper").Name;
                        switch (kills)
                        {
                            case 0:
                                Assert.Equal(new object[] { 0, 150f, "Triumph Pose 0" }, new object[] { layers, bottom, topper });
                                break;
                            case 3:
                                Assert.Equal(new object[] { 0, 150f, "Triumph Pose 1" }, new object[] { layers, bottom, topper });
                                break;
                            case 100:
                                Assert.Equal(4, layers);
                                // The bottom height follows 105 * (sqrt(2k + 4.25) - 3.5) + 245
                                // for k kills: 204.25 at k = 100, 20004.25 at k = 10000.
                                Assert.Equal(105f * ((float)Math.Sqrt(204.25) - 3.5f) + 245, bottom, 2);
                                Assert.Equal("Triumph Pose 4", topper);
                                break;
                            // 10000 and 20000 give the same result, so the pile stops growing at
                            // 10000 kills.
                            default:
                                Assert.Equal(46, layers);
                                Assert.Equal(105f * ((float)Math.Sqrt(20004.25) - 3.5f) + 245, bottom, 1);
                                break;
                        }
                        // Removing the screen and cutting its sounds before the next count starts
                        // it from a clean manager.
                        host.Manager.RemoveScreen(triumph);
                        triumph.CutSounds();
                    });
                }
            }
        }

        [Fact]
        public void AHeartComesEachHundredKillsAndAJumpTakesABiteBack()
        {
            using (GameHost host = new GameHost())
            {
                host.WaitFor<MainMenuScreen>();
                GameplayScreen round = new GameplayScreen();
                host.Do(() => host.Manager.AddScreen(round, PlayerIndex.One));
                // A popup over the round keeps it from updating the heart itself.
                host.Do(() => host.Manager.AddScreen(new MessageBoxScreen("hold"), PlayerIndex.One));
                // The heart is read out of the round once the round is on the manager.
                Heart heart = host.Get(() => GameHost.Field<Heart>(round, "HeartObj"));
                Rectangle area = new Rectangle(80, 480, 1120, 210);
                int[] bites = { 3 };
                // The height passed in; the heart sits 50 above it when out.
                const int tall = 260;

                host.Do(() =>
                {
                    // The first heart comes at 100 kills, not at 99.
                    heart.UpdateFrame(99, Vector2.Zero, Vector2.Zero, ref bites, tall);
                    Assert.False(heart.Out);
                    heart.UpdateFrame(100, Vector2.Zero, Vector2.Zero, ref bites, tall);
                    Assert.True(heart.Out);
                    Assert.Equal(tall + 50, heart.height);
                    Assert.True(area.Contains((int)heart.screenPos.X, (int)heart.screenPos.Y));

                    Vector2 spot = heart.screenPos;
                    // From the tries below, a pickup needs a jump height of 50 (49 fails) and an
                    // offset of at most 40 px across (41 fails) and at most 30 px up or down (31
                    // above fails, 30 below succeeds).
                    heart.UpdateFrame(100, spot, new Vector2(0, 49), ref bites, tall);
                    heart.UpdateFrame(100, spot + new Vector2(41, 0), new Vector2(0, 50), ref bites, tall);
                    heart.UpdateFrame(100, spot + new Vector2(0, -31), new Vector2(0, 50), ref bites, tall);
                    Assert.True(heart.Out);
                    heart.UpdateFrame(100, spot + new Vector2(-40, 30), new Vector2(0, 50), ref bites, tall);
                    Assert.False(heart.Out);
                    // Taking the heart removes one bite: 3 to 2.
                    Assert.Equal(2, bites[0]);

                    // The next comes at 200, and a hundred passed while one is out brings none.
                    heart.UpdateFrame(199, Vector2.Zero, Vector2.Zero, ref bites, tall);
                    Assert.False(heart.Out);
                    heart.UpdateFrame(200, Vector2.Zero, Vector2.Zero, ref bites, tall);
                    Assert.True(heart.Out);
                    // Passing 300 while a heart is out brings no new one.
                    heart.UpdateFrame(300, Vector2.Zero, Vector2.Zero, ref bites, tall);
                    bites[0] = 0;
                    // Taking a heart with no bites leaves the count at zero.
                    heart.UpdateFrame(300, heart.screenPos, new Vector2(0, 100), ref bites, tall);
                    Assert.Equal(0, bites[0]);
                    // Still none at 399, because the hundred at 300 was passed while a heart was
                    // out.
                    heart.UpdateFrame(399, Vector2.Zero, Vector2.Zero, ref bites, tall);
                    Assert.False(heart.Out);
                });
            }
        }
    }
}
