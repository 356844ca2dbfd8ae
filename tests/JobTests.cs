using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Goblin_Stomp.Tests
{
    /// <summary>
    /// One test a job, each run from the game's own start.
    /// </summary>
    public class JobTests
    {
        static readonly string[] TrialMenu = { "Play Game", "Purchase Full Game", "How to Play", "High Scores", "Credits", "Exit" };

        static string[] Entries(MenuScreen menu)
        {
            PropertyInfo entries = typeof(MenuScreen).GetProperty("MenuEntries", BindingFlags.Instance | BindingFlags.NonPublic);
            return ((IList<MenuEntry>)entries.GetValue(menu)).Select(e => e.Text).ToArray();
        }

        static int Selected(MenuScreen menu)
        {
            return GameHost.Field<int>(menu, "selectedEntry");
        }

        /// <summary>
        /// Moves the selection of the menu on top to the entry with Up/Down, then selects it.
        /// </summary>
        static void Choose(GameHost host, string text)
        {
            MenuScreen menu = host.Get(() => (MenuScreen)host.Top);
            int index = host.Get(() => System.Array.IndexOf(Entries(menu), text));
            Assert.True(index >= 0, text);
            while (host.Get(() => Selected(menu)) != index)
                host.Press(host.Get(() => Selected(menu)) < index ? Keys.Down : Keys.Up);
            host.Press(Keys.Enter);
        }

        static MainMenuScreen ToMenu(GameHost host)
        {
            return host.WaitFor<MainMenuScreen>();
        }

        static GameplayScreen StartRound(GameHost host)
        {
            ToMenu(host);
            Choose(host, "Play Game");
            Assert.IsType<LoadingScreen>(host.Get(() => host.Top));
            return host.WaitFor<GameplayScreen>(60);
        }

        [Fact]
        public void StartShowsTheLogoThenTheMenuOverItsBackground()
        {
            using (GameHost host = new GameHost())
            {
                Assert.Equal(new Rectangle(0, 0, 1280, 720), host.Get(() => host.Game.GraphicsDevice.Viewport.Bounds));
                Assert.IsType<LogoScreen>(host.Get(() => host.Top));
                Assert.True(host.Get(() => host.Manager.MMBackground.IsPlaying || host.Manager.MMBackground.IsStopped));

                host.Frames(60);
                Assert.IsType<LogoScreen>(host.Get(() => host.Top));

                ToMenu(host);
                Assert.IsType<BackgroundScreen>(host.Get(() => host.Manager.GetScreens()[0]));
            }
        }

        [Fact]
        public void MainMenuMovesSelectsAndAsksBeforeExit()
        {
            using (GameHost host = new GameHost())
            {
                MainMenuScreen menu = ToMenu(host);
                Assert.Equal(TrialMenu, host.Get(() => Entries(menu)));

                host.Press(Keys.Down);
                Assert.Equal(1, host.Get(() => Selected(menu)));
                host.Press(Keys.Up);
                host.Press(Keys.Up);
                Assert.Equal(5, host.Get(() => Selected(menu)));

                Choose(host, "Credits");
                Assert.IsType<ScrollScreen>(host.Get(() => host.Top));
                host.Press(Keys.Escape);
                ToMenu(host);

                host.Press(Keys.Escape);
                Assert.IsType<MessageBoxScreen>(host.Get(() => host.Top));
                host.WaitFor<MessageBoxScreen>();
                host.Press(Keys.Escape);
                ToMenu(host);
                Assert.False(host.Ended);
            }
        }

        [Fact]
        public void HowToPlayAndCreditsTurnTheirPagesAndClose()
        {
            using (GameHost host = new GameHost())
            {
                ToMenu(host);
                Choose(host, "How to Play");
                ScrollScreen scroll = host.WaitFor<ScrollScreen>();
                Assert.Equal(10, host.Get(() => GameHost.Field<Texture2D[]>(scroll, "pages")).Length);

                host.Press(Keys.Left);
                Assert.Equal(0, host.Get(() => GameHost.Field<int>(scroll, "page")));
                for (int i = 0; i < 12; i++)
                    host.Press(Keys.Right);
                Assert.Equal(9, host.Get(() => GameHost.Field<int>(scroll, "page")));
                host.Press(Keys.Escape);
                ToMenu(host);

                Choose(host, "Credits");
                scroll = host.WaitFor<ScrollScreen>();
                Assert.Same(host.Get(() => host.Manager.creditpic), host.Get(() => GameHost.Field<Texture2D[]>(scroll, "pages")).Single());
                host.Press(Keys.Right);
                Assert.Equal(0, host.Get(() => GameHost.Field<int>(scroll, "page")));
            }
        }

        static string ScoreFile(GameHost host)
        {
            return Path.Combine(host.StorageFolder, "High Scores", "HighScores.hsf");
        }

        static HighScoreData Table(HighScoreScreen screen)
        {
            return GameHost.Field<HighScoreData>(screen, "HSData");
        }

        static HighScoreScreen ViewScores(GameHost host)
        {
            ToMenu(host);
            Choose(host, "High Scores");
            HighScoreScreen screen = host.WaitFor<HighScoreScreen>();
            host.Until(() => GameHost.Field<bool>(screen, "HSDataLoaded"));
            return screen;
        }

        [Fact]
        public void HighScoresAreCreatedReadBackResetAndCleared()
        {
            using (GameHost host = new GameHost())
            {
                HighScoreScreen screen = ViewScores(host);
                Assert.True(File.Exists(ScoreFile(host)));
                Assert.Contains("OLD TROLL KING", File.ReadAllText(ScoreFile(host)));
                Assert.Equal(10, host.Get(() => Table(screen)).Count);

                // The next view reads the file back.
                File.WriteAllText(ScoreFile(host), File.ReadAllText(ScoreFile(host)).Replace("OLD TROLL KING", "SOMEONE ELSE"));
                host.Press(Keys.Escape);
                screen = ViewScores(host);
                Assert.Equal("SOMEONE ELSE", host.Get(() => Table(screen)).PlayerName[0]);

                // A trial cannot reset or clear.
                host.Press(Keys.Delete);
                Assert.Same(screen, host.Get(() => host.Top));

                try
                {
                    Guide.IsTrialMode = false;
                    host.Press(Keys.Delete);
                    host.WaitFor<MessageBoxScreen>();
                    host.Press(Keys.Enter);
                    host.Until(() => !GameHost.Field<bool>(screen, "SaveReqested") && host.Top == screen);
                    Assert.Contains("OLD TROLL KING", File.ReadAllText(ScoreFile(host)));

                    host.Press(Keys.Enter);
                    host.WaitFor<MessageBoxScreen>();
                    host.Press(Keys.Enter);
                    host.Until(() => !GameHost.Field<bool>(screen, "SaveReqested") && host.Top == screen);
                    string cleared = File.ReadAllText(ScoreFile(host));
                    Assert.DoesNotContain("OLD TROLL KING", cleared);
                    Assert.Equal(10, cleared.Split("NOBODY").Length - 1);
                }
                finally
                {
                    Guide.IsTrialMode = true;
                }
            }
        }

        [Fact]
        public void PurchaseNeedsLiveAndDropsTheEntryOncePaid()
        {
            using (GameHost host = new GameHost())
            {
                MainMenuScreen menu = ToMenu(host);
                Choose(host, "Purchase Full Game");
                MessageBoxScreen box = host.WaitFor<MessageBoxScreen>();
                Assert.Equal("You must sign into LIVE\nto purchase.", GameHost.Field<string>(box, "message"));
                host.Press(Keys.Enter);
                ToMenu(host);

                try
                {
                    Gamer.SignedInGamers[PlayerIndex.One] = new SignedInGamer { Gamertag = "LOCAL" };
                    Choose(host, "Purchase Full Game");
                    Assert.IsType<MessageBoxScreen>(host.Get(() => host.Top));
                    host.WaitFor<MessageBoxScreen>();
                    host.Press(Keys.Escape);
                    ToMenu(host);

                    Gamer.SignedInGamers[PlayerIndex.One] = new SignedInGamer { Gamertag = "LIVE", IsSignedInToLive = true };
                    Choose(host, "Purchase Full Game");
                    Assert.Same(menu, host.Get(() => host.Top));
                    Assert.True(host.Get(() => GameHost.Field<bool>(menu, "MarketOpened")));
                    host.Frames(5);
                    Assert.Contains("Purchase Full Game", host.Get(() => Entries(menu)));
                    host.Press(Keys.Up);
                    host.Press(Keys.Up);

                    // The test's own call stands for a purchase in the marketplace.
                    Guide.IsTrialMode = false;
                    host.Frames(2);
                    Assert.Equal(TrialMenu.Where(e => e != "Purchase Full Game"), host.Get(() => Entries(menu)));

                    // The selection was on Exit, past the shorter list's end: it stays on Exit.
                    host.Press(Keys.Enter);
                    Assert.IsType<MessageBoxScreen>(host.Get(() => host.Top));
                }
                finally
                {
                    Guide.IsTrialMode = true;
                    Gamer.SignedInGamers[PlayerIndex.One] = null;
                }
            }
        }

        [Fact]
        public void ExitAsksThenEndsTheGame()
        {
            using (GameHost host = new GameHost())
            {
                ToMenu(host);
                Choose(host, "Exit");
                MessageBoxScreen box = host.WaitFor<MessageBoxScreen>();
                Assert.Equal("Are you sure you want \nto exit the game?", GameHost.Field<string>(box, "message"));
                host.Press(Keys.Enter);
                Assert.True(host.WaitForEnd());
            }
        }

        static InputState Pad(Buttons buttons)
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[0] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(),
                                                             new GamePadButtons(buttons), new GamePadDPad());
            return input;
        }

        [Fact]
        public void ARoundSpawnsGoblinsLetsTheAvatarJumpAndEndsAtTenBites()
        {
            using (GameHost host = new GameHost())
            {
                GameplayScreen round = StartRound(host);
                Avatar avatar = host.Get(() => GameHost.Field<Avatar>(round, "avatar"));
                host.Until(() => round.GoblinCount[0] > 0);

                host.Do(() => round.HandleInput(Pad(Buttons.A)));
                host.Until(() => avatar.jumping);
                host.Until(() => !avatar.jumping);

                host.Do(() => round.BiteCount[0] = 10);
                host.Frames(1);
                Assert.True(avatar.dead);
                host.WaitFor<TriumphScreen>(30);
            }
        }

        [Fact]
        public void PauseResumesOrQuitsToTheMenuWithTheSoundsCut()
        {
            using (GameHost host = new GameHost())
            {
                GameplayScreen round = StartRound(host);
                Cue music = host.Get(() => GameHost.Field<Cue>(round, "backgroundCue"));

                host.Press(Keys.Escape);
                host.WaitFor<PauseMenuScreen>();
                host.Press(Keys.Enter);
                host.WaitFor<GameplayScreen>();

                // A pad that was connected and is gone pauses too.
                host.Do(() =>
                {
                    InputState input = new InputState();
                    input.GamePadWasConnected[0] = true;
                    round.HandleInput(input);
                });
                host.WaitFor<PauseMenuScreen>();
                host.Press(Keys.Down);
                host.Press(Keys.Enter);
                MessageBoxScreen box = host.WaitFor<MessageBoxScreen>();
                Assert.Equal("Are you sure you want to quit this game?", GameHost.Field<string>(box, "message"));
                host.Press(Keys.Enter);
                Assert.True(host.Get(() => music.IsStopped));
                ToMenu(host);
            }
        }

        [Fact]
        public void TrialPitchAtThreeHundredKillsThenTheTrialBombEndsTheRound()
        {
            using (GameHost host = new GameHost())
            {
                GameplayScreen round = StartRound(host);
                Avatar avatar = host.Get(() => GameHost.Field<Avatar>(round, "avatar"));

                host.Do(() => round.KillCount[0] = 300);

                // Halfway through its fade the pitch lies over the street, no brighter than either.
                Trial300killScreen pitch = null;
                host.Until(() => (pitch = host.Screen<Trial300killScreen>()) != null && pitch.TransitionAlpha >= 100);
                Color[] street = new Color[1], over = new Color[1], picture = new Color[1];
                host.Do(() =>
                {
                    Rectangle at = new Rectangle(20, 700, 1, 1);
                    round.Draw(new GameTime());
                    host.Game.GraphicsDevice.GetBackBufferData(at, street, 0, 1);
                    host.Manager.Draw(new GameTime());
                    host.Game.GraphicsDevice.GetBackBufferData(at, over, 0, 1);
                    host.Manager.TrialPitch.GetData(0, at, picture, 0, 1);
                });
                Assert.InRange(over[0].R, 0, System.Math.Max(street[0].R, picture[0].R));
                Assert.InRange(over[0].G, 0, System.Math.Max(street[0].G, picture[0].G));
                Assert.InRange(over[0].B, 0, System.Math.Max(street[0].B, picture[0].B));

                host.WaitFor<Trial300killScreen>();
                host.Press(Keys.Enter);
                host.Until(() => avatar.exploded);
                host.Frames(1);
                Assert.Equal(10, round.BiteCount[0]);
                host.WaitFor<TriumphScreen>(30);
            }
        }

        [Fact]
        public void TriumphSkipsToTheScoreAndReturnsToTheMenu()
        {
            using (GameHost host = new GameHost())
            {
                ToMenu(host);
                host.Do(() => LoadingScreen.Load(host.Manager, false, PlayerIndex.One, new TriumphScreen(12000)));
                TriumphScreen triumph = host.WaitFor<TriumphScreen>();
                Assert.True(GameHost.Field<bool>(triumph, "MaxedOut"));
                // The engine lets the music's cue go once it has played out.
                AudioEngine engine = GameHost.Field<AudioEngine>(triumph, "audioEngine");
                host.Frames(60);
                Assert.Empty(host.Get(() => GameHost.Field<List<Cue>>(engine, "ActiveCues")));

                host.Press(Keys.Enter);
                HighScoreScreen scores = host.WaitFor<HighScoreScreen>();
                Assert.Equal(12000, GameHost.Field<int>(scores, "PlayerKills"));
                host.Until(() => GameHost.Field<bool>(scores, "HSDataLoaded"));
                Assert.False(GameHost.Field<bool>(scores, "NeedsEntry"));

                host.Press(Keys.Escape);
                ToMenu(host);
                Assert.Null(host.Screen<TriumphScreen>());
                // Gone, the screen has let its textures and audio go.
                Assert.True(GameHost.Field<Texture2D>(triumph, "Clouds").IsDisposed);
                Assert.True(engine.IsDisposed);
            }
        }

        [Fact]
        public void AScoreIsEnteredUnderTheGamertagAndSavedInTheFullVersion()
        {
            using (GameHost host = new GameHost())
            {
                try
                {
                    Guide.IsTrialMode = false;
                    Gamer.SignedInGamers[PlayerIndex.One] = new SignedInGamer { Gamertag = "Bob" };
                    ToMenu(host);
                    host.Do(() => LoadingScreen.Load(host.Manager, false, PlayerIndex.One, new TriumphScreen(2000)));
                    host.WaitFor<TriumphScreen>();
                    host.Press(Keys.Enter);
                    HighScoreScreen scores = host.WaitFor<HighScoreScreen>();
                    host.Until(() => GameHost.Field<bool>(scores, "EntryInitiated"));
                    Assert.Equal(1, GameHost.Field<int>(scores, "NewSpotIndex"));
                    Assert.Equal("BOB            ", new string(GameHost.Field<char[]>(scores, "EntryName")));

                    host.Press(Keys.Right);
                    host.Press(Keys.Right);
                    host.Press(Keys.Right);
                    host.Press(Keys.Up);
                    host.Press(Keys.Enter);
                    host.Until(() => !GameHost.Field<bool>(scores, "SaveReqested"));
                    HighScoreData table = Table(scores);
                    Assert.Equal(new[] { "OLD TROLL KING", "BOB!", "QRT" }, table.PlayerName.Take(3));
                    Assert.Equal(new[] { 4761, 2000, 1225 }, table.Score.Take(3));
                    Assert.Contains("BOB!", File.ReadAllText(ScoreFile(host)));
                    host.Press(Keys.Escape);
                    ToMenu(host);

                    // A gamertag that fills all 15 slots is uppercased too.
                    Gamer.SignedInGamers[PlayerIndex.One] = new SignedInGamer { Gamertag = "Sir Pickleworth" };
                    host.Do(() => LoadingScreen.Load(host.Manager, false, PlayerIndex.One, new TriumphScreen(1500)));
                    host.WaitFor<TriumphScreen>();
                    host.Press(Keys.Enter);
                    scores = host.WaitFor<HighScoreScreen>();
                    host.Until(() => GameHost.Field<bool>(scores, "EntryInitiated"));
                    Assert.Equal("SIR PICKLEWORTH", new string(GameHost.Field<char[]>(scores, "EntryName")));
                    host.Press(Keys.Enter);
                    host.Press(Keys.Escape);
                    ToMenu(host);

                    // In a trial the table is shown but nothing is entered or saved.
                    Guide.IsTrialMode = true;
                    host.Do(() => LoadingScreen.Load(host.Manager, false, PlayerIndex.One, new TriumphScreen(3000)));
                    host.WaitFor<TriumphScreen>();
                    host.Press(Keys.Enter);
                    scores = host.WaitFor<HighScoreScreen>();
                    host.Until(() => GameHost.Field<bool>(scores, "NeedsEntryChecked"));
                    host.Frames(5);
                    Assert.False(GameHost.Field<bool>(scores, "EntryInitiated"));
                    Assert.DoesNotContain("3000", File.ReadAllText(ScoreFile(host)));
                }
                finally
                {
                    Guide.IsTrialMode = true;
                    Gamer.SignedInGamers[PlayerIndex.One] = null;
                }
            }
        }
    }
}
