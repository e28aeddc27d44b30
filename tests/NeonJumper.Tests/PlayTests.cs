/*
 * Checks a round of play: the countdown, bouncing and combos, each platform kind, scoring, new
 * platforms, wrapping at the edges, losing and retrying, pausing, and the songs. Most tests skip
 * the countdown and replace the platform list. A player placed just above a platform then meets it
 * on the next frame, and private fields are read back by name through GameDriver.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace NeonJumper.Tests
{
    public class PlayTests
    {
        /// <summary>Menu, Enter: a round starts; unless countdown is asked for, it is skipped.</summary>
        internal static GameDriver StartRound(bool countdown = false)
        {
            // Entry 0 is already picked when the menu opens, so one Enter starts the round.
            var game = new GameDriver();
            game.Press(Keys.Enter);
            // Setting the timer to zero before the next frame lets play start at once.
            if (!countdown) game.Set("CountdownTimer", 0f);
            return game;
        }

        /// <summary>Only the given platforms, and none generated until the player climbs far.</summary>
        internal static void Lay(GameDriver game, params Platform[] platforms)
        {
            game.Set("Platforms", new List<Platform>(platforms));
            // Moving UpperBound far above any height these tests reach keeps new platforms from
            // being added.
            game.Set("UpperBound", -100000f);
        }

        static Player PlayerAt(GameDriver game, float x, float y, float velocityY)
        {
            // Returns the game's own Player object, so the next frame moves the position and
            // velocity set here.
            Player player = game.Get<Player>("thePlayer");
            player.Position = new Vector2(x, y);
            player.Velocity = new Vector2(0, velocityY);
            return player;
        }

        [Fact]
        public void RoundCountsDownThenThePlayerBouncesClimbsAndScores()
        {
            using (var game = StartRound(countdown: true))
            {
                Player player = game.Get<Player>("thePlayer");
                var messages = new HashSet<string>();
                // 59 frames cover the countdown. The player is held at its start point for the
                // whole of it, and each message appears at least once.
                for (int i = 0; i < 59; i++)
                {
                    game.Frames(1);
                    messages.Add(game.Get<string>("MessageText"));
                }
                Assert.Equal(new Vector2(400, -500), player.Position);
                Assert.Contains("Ready!", messages);
                Assert.Contains("Set!", messages);
                Assert.Contains("Go!", messages);

                // Forty more frames let the player land on the generated platforms and climb,
                // which raises the score.
                game.Frames(40);
                Assert.True(game.Get<int>("CurrentScore") > 0);
                game.Hold(Keys.Right, 30);
                Assert.True(player.Position.X > 400);
                Assert.Equal("Play", game.State);
            }
        }

        [Fact]
        public void LandingBouncesOnlyWhileFallingAndSpringsBounceHigher()
        {
            using (var game = StartRound())
            {
                Lay(game, new PlatformNormal(400, 20));
                // While rising at -5, the player passes through the platform: one frame of gravity
                // only brings the speed to -4.8.
                Player player = PlayerAt(game, 400, 0, -5);
                game.Frames(1);
                Assert.Equal(-4.8f, player.Velocity.Y, 3);

                // While falling at 1 onto the same platform, the player bounces at -12 and a
                // message is shown.
                PlayerAt(game, 400, 0, 1);
                game.Frames(1);
                Assert.Equal(-12f, player.Velocity.Y);
                Assert.Equal("Spectacular!", game.Get<string>("MessageText"));

                Lay(game, new PlatformSpring(400, 20));
                PlayerAt(game, 400, 0, 1);
                game.Frames(1);
                // A spring bounces harder, at -20.
                Assert.Equal(-20f, player.Velocity.Y);
            }
        }

        [Fact]
        public void DisappearingPlatformFadesAfterContactAndIsRemoved()
        {
            using (var game = StartRound())
            {
                var platform = new PlatformDisappear(400, 20);
                var untouched = new PlatformDisappear(100, 20);
                Lay(game, platform, untouched);
                // The first frame of contact starts the fade. After 10 frames the alpha is between
                // 100 and 160 while the untouched platform stays opaque, and after 21 frames the
                // platform is gone.
                PlayerAt(game, 400, 0, 1);
                game.Frames(10);
                Assert.InRange(platform.Color.A, 100, 160);
                Assert.Equal(255, untouched.Color.A);
                game.Frames(11);
                Assert.DoesNotContain(platform, game.Get<List<Platform>>("Platforms"));
            }
        }

        [Fact]
        public void MovingPlatformSweeps100EitherSideAndTurns()
        {
            using (var game = StartRound())
            {
                // The platform is placed far from the player so no landing disturbs it. Over 90
                // frames it reaches exactly 300 and 500 and is moving right again at the end.
                var platform = new PlatformMoving(400, -900);
                Lay(game, platform);
                float least = 400, most = 400;
                for (int i = 0; i < 90; i++)
                {
                    game.Frames(1);
                    least = System.Math.Min(least, platform.Position.X);
                    most = System.Math.Max(most, platform.Position.X);
                }
                Assert.Equal(300, least);
                Assert.Equal(500, most);
                Assert.True(platform.IsGoingRight);
            }
        }

        [Fact]
        public void ScoreIsTheGreatestHeight()
        {
            using (var game = StartRound())
            {
                Lay(game);
                // The score is -Y - 499 at the best height, so Y -1499 gives 1000. Rising at -10
                // with no platforms, the player peaks and then falls; the score must follow the
                // peak and never drop.
                Player player = PlayerAt(game, 400, -1499, -10);
                int best = 0;
                for (int i = 0; i < 100; i++)
                {
                    game.Frames(1);
                    best = System.Math.Max(best, -(int)player.Position.Y - 499);
                    Assert.Equal(best, game.Get<int>("CurrentScore"));
                }
                // The player ends more than 100 below the best height, so the score held the peak
                // while the player fell.
                Assert.True(-player.Position.Y - 499 < best - 100);
            }
        }

        [Fact]
        public void SameKindAgainRaisesTheComboAndAnotherKindResetsIt()
        {
            using (var game = StartRound())
            {
                Lay(game, new PlatformNormal(400, 20));
                // A first landing starts no combo.
                Player player = PlayerAt(game, 400, 0, 1);
                game.Frames(1);
                Assert.Equal(0, game.Get<int>("ComboCount"));

                // A second landing on the same kind gives combo 1, a stronger bounce of -14
                // instead of -12, and a fully opaque combo sprite.
                Lay(game, new PlatformNormal(400, 20));
                PlayerAt(game, 400, 0, 1);
                game.Frames(1);
                Assert.Equal(1, game.Get<int>("ComboCount"));
                Assert.Equal(-14f, player.Velocity.Y);
                Assert.Equal(255, game.Get<Sprite>("ComboSprite").Color.A);

                // A spring after normal platforms resets the combo.
                Lay(game, new PlatformSpring(400, 20));
                PlayerAt(game, 400, 0, 1);
                game.Frames(1);
                Assert.Equal(0, game.Get<int>("ComboCount"));
            }
        }

        [Fact]
        public void NewPlatformsComeAsThePlayerClimbsFewerHigherUp()
        {
            using (var game = StartRound())
            {
                Lay(game);
                // The player is placed 480 below UpperBound, so the first frame adds platforms: 20
                // of them, and the bound moves 1000 higher.
                game.Set("UpperBound", -1000f);
                PlayerAt(game, 400, -520, -10);
                game.Frames(1);
                Assert.Equal(20, game.Get<List<Platform>>("Platforms").Count);
                Assert.Equal(-2000f, game.Get<float>("UpperBound"));

                Lay(game);
                game.Set("UpperBound", -20000f);
                // At the same distance 20000 higher up, only 10 are added, all within the 1000
                // above the old bound.
                PlayerAt(game, 400, -19520, -10);
                game.Frames(1);
                List<Platform> platforms = game.Get<List<Platform>>("Platforms");
                Assert.Equal(10, platforms.Count);
                Assert.All(platforms, platform => Assert.InRange(platform.Position.Y, -21000, -20000));
            }
        }

        [Fact]
        public void PlayerWrapsAtTheScreenEdges()
        {
            using (var game = StartRound())
            {
                Lay(game);
                // At x 1, two frames of Left carry the player past the left edge to 800. Eight
                // frames of Right carry it back across the right edge to between 0 and 20.
                Player player = PlayerAt(game, 1, -500, -5);
                game.Hold(Keys.Left, 2);
                Assert.Equal(800, player.Position.X);
                game.Hold(Keys.Right, 8);
                Assert.InRange(player.Position.X, 0, 20);
            }
        }

        [Fact]
        public void Falling800BelowTheBestHeightEndsTheRoundAndUpRetries()
        {
            using (var game = StartRound())
            {
                Lay(game);
                // A score of 1000 puts the best height at Y -1499. The player starts 799 below
                // that, at -700, with no speed.
                game.Set("CurrentScore", 1000);
                PlayerAt(game, 400, -(1000 + 499) + 799, 0);
                // One frame does not yet take the player 800 below the best height; three more
                // frames end the round.
                game.Frames(1);
                Assert.Equal("Play", game.State);
                game.Frames(3);
                Assert.Equal("SelectPostgame", game.State);

                List<Platform> old = game.Get<List<Platform>>("Platforms");
                // Up on the postgame screen starts a new round: the score is reset and a new list
                // of platforms is generated.
                game.Press(Keys.Up);
                Assert.Equal("Play", game.State);
                Assert.Equal(0, game.Get<int>("CurrentScore"));
                Assert.NotSame(old, game.Get<List<Platform>>("Platforms"));
                Assert.True(game.Get<List<Platform>>("Platforms").Count > 10);
            }
        }

        [Fact]
        public void EscapeGoesBackToTheMenuAndItsSong()
        {
            using (var game = StartRound())
            {
                // The round plays one song and the menu another.
                Assert.Same(game.Get<Song>("SongMidnightSun"), MediaPlayer.Queue.ActiveSong);
                game.Press(Keys.Escape);
                Assert.Equal("Menu", game.State);
                Assert.Same(game.Get<Song>("SongHandsHigh"), MediaPlayer.Queue.ActiveSong);
            }
        }

        [Fact]
        public void PPausesAndPResumes()
        {
            using (var game = StartRound())
            {
                game.Press(Keys.P);
                Assert.Equal("Paused", game.State);
                // Ten paused frames must leave the player where it was.
                Vector2 held = game.Get<Player>("thePlayer").Position;
                game.Frames(10);
                Assert.Equal(held, game.Get<Player>("thePlayer").Position);
                Assert.Equal("PAUSED", game.Get<string>("MessageText"));
                game.Press(Keys.P);
                Assert.Equal("Play", game.State);
            }
        }
    }
}
