/*
 * Checks the online scores against the score server program. A class fixture starts it as a
 * separate process, and the game reaches it as its HTTP proxy. Each test ends a round at a chosen
 * score, opens the high scores, and compares what the game lists with what the server holds. The
 * server keeps its entries across the whole class, so entry counts are taken before and after an
 * action instead of being assumed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace NeonJumper.Tests
{
    /// <summary>Runs the stand-in score server on a free port of 127.0.0.1 for the class.</summary>
    public sealed class ScoreServerFixture : IDisposable
    {
        /// <summary>
        /// Chosen before the server starts and passed to it as its one argument.
        /// </summary>
        public readonly int Port = FreePort();
        readonly Process server;

        public ScoreServerFixture()
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ScoreServer.dll"));
            start.ArgumentList.Add(Port.ToString());
            server = Process.Start(start);
            // Blocks until the server prints its first line, which it does once it is listening,
            // so no request is sent too early.
            server.StandardOutput.ReadLine();
        }

        public static int FreePort()
        {
            // Port 0 lets the system choose an unused port, which is read back and then released
            // for the server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>A request to the score server, sent through the stand-in as the game sends it.</summary>
        public string Get(string page)
        {
            // The URL names scores.example, but the proxy setting sends the request to the local
            // server, which answers the absolute URL.
            using (var client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy("http://127.0.0.1:" + Port) }))
                return client.GetStringAsync("http://scores.example/" + page).Result;
        }

        public void Dispose()
        {
            server.Kill();
        }
    }

    public class ScoreTests : IClassFixture<ScoreServerFixture>
    {
        readonly ScoreServerFixture server;

        public ScoreTests(ScoreServerFixture server)
        {
            this.server = server;
        }

        /// <summary>A round that ends with the given score, then Down for the online scores.</summary>
        static GameDriver FallThenViewScores(int score, int proxyPort)
        {
            // Sets the process-wide default proxy to the given port before the round, the route
            // the game's score requests are expected to take.
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + proxyPort);
            GameDriver game = PlayTests.StartRound();
            PlayTests.Lay(game);
            game.Set("CurrentScore", score);
            // Y 1000 is far more than 800 below the best height, so one frame ends the round.
            game.Get<Player>("thePlayer").Position = new Vector2(400, 1000);
            game.Frames(1);
            Assert.Equal("SelectPostgame", game.State);
            game.Press(Keys.Down);
            Assert.Equal("HighScores", game.State);
            return game;
        }

        static string Listed(GameDriver game) =>
            string.Concat(game.Get<List<ScoreEntry>>("HighScores").Select(entry => entry.Position + "." + entry.Name + "!" + entry.Score + " "));

        /// <summary>
        /// Every entry scores at least 0, so this asks for all entries, and each one ends with a ^.
        /// </summary>
        int EntryCount() => server.Get("getclosescores.php?score=0").Count(c => c == '^');

        [Fact]
        public void TopTenThenASubmittedNameListsTheCloseScoresEndingWithIt()
        {
            // Seeds the scores 1000 to 12000, so the top ten are seed12 down to seed3 at positions
            // 1 to 10.
            for (int i = 1; i <= 12; i++) server.Get("submitscore.php?name=seed" + i + "&score=" + i * 1000);

            using (var game = FallThenViewScores(2500, server.Port))
            {
                Assert.Equal(string.Concat(Enumerable.Range(3, 10).Reverse().Select(i => (13 - i) + ".seed" + i + "!" + i * 1000 + " ")), Listed(game));

                // Typing ann and pressing Enter submits 2500. The list then shows the ten entries
                // that end with it: seed11 at position 2 down to ann at 11, leaving out seed12.
                foreach (Keys key in new[] { Keys.A, Keys.N, Keys.N, Keys.Enter }) game.Press(key);
                Assert.Equal("Score submitted!", game.Get<string>("MessageText"));
                Assert.Equal(string.Concat(Enumerable.Range(3, 9).Reverse().Select(i => (13 - i) + ".seed" + i + "!" + i * 1000 + " ")) + "11.ann!2500 ", Listed(game));
                game.Frames(5);
            }
        }

        [Fact]
        public void BlankNamesAndASecondEnterSubmitNothing()
        {
            using (var game = FallThenViewScores(1, server.Port))
            {
                int before = EntryCount();
                // An empty name and a name of only a space are both refused, and nothing reaches
                // the server.
                game.Press(Keys.Enter);
                Assert.Equal("Must enter a name!", game.Get<string>("MessageText"));
                game.Press(Keys.Space);
                game.Press(Keys.Enter);
                Assert.Equal("Must enter a name!", game.Get<string>("MessageText"));
                Assert.Equal(before, EntryCount());

                // The name keeps its leading space and stops at 15 characters, so 3 of the 17 b's
                // are dropped.
                for (int i = 0; i < 17; i++) game.Press(Keys.B);
                Assert.Equal(" " + new string('b', 14), game.Get<string>("HighScoreName"));
                game.Press(Keys.Enter);
                // The second Enter is refused, so the server gains exactly one entry.
                game.Press(Keys.Enter);
                Assert.Equal("Already submitted score!", game.Get<string>("MessageText"));
                Assert.Equal(before + 1, EntryCount());
            }
        }

        [Fact]
        public void NoServerShowsUnableToConnectAndTheGameGoesOn()
        {
            // No process listens on a freshly chosen port, so the request fails, the list stays
            // empty, and Up still starts a new round.
            using (var game = FallThenViewScores(1, ScoreServerFixture.FreePort()))
            {
                Assert.Contains("Unable to connect to server!", game.Get<string>("MessageText"));
                Assert.Empty(game.Get<List<ScoreEntry>>("HighScores"));
                game.Press(Keys.Up);
                Assert.Equal("Play", game.State);
            }
        }
    }
}
