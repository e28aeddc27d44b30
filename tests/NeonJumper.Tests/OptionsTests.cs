/*
 * Checks the options screen: its two volume rows, the proxy name and password rows, and the
 * four-line config.cfg it reads and writes. Down moves between rows, Left and Right change a
 * volume, and letter keys type into the text rows. Every test uses the same config.cfg in the
 * working directory and the same static keyboard state, so the tests run one at a time.
 */
using System.IO;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace NeonJumper.Tests
{
    public class OptionsTests
    {
        /// <summary>
        /// Starts with the given config, or with none, then picks menu entry 2.
        /// </summary>
        static GameDriver OpenOptions(string config = null)
        {
            var game = new GameDriver(config);
            game.Press(Keys.Down);
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            return game;
        }

        /// <summary>
        /// Gives each key its own press-and-release pair of frames, so no two keys are held
        /// together.
        /// </summary>
        static void Type(GameDriver game, params Keys[] keys)
        {
            foreach (Keys key in keys) game.Press(key);
        }

        [Fact]
        public void OptionsSetVolumesAndProxyAndEscapeWritesConfig()
        {
            using (var game = OpenOptions())
            {
                // With no config both volumes start at 5. Two Lefts give music 3, and
                // MediaPlayer.Volume is that value over 10, which is 0.3.
                Type(game, Keys.Left, Keys.Left);
                Assert.Equal(0.3f, MediaPlayer.Volume, 3);
                Type(game, Keys.Down, Keys.Right, Keys.Down);
                // LeftShift held in the same frame as A types a capital A.
                game.Press(Keys.LeftShift, Keys.A);
                // Back deletes the c just typed, which leaves "Ab " with its trailing space; Down
                // then moves to the password row.
                Type(game, Keys.B, Keys.Space, Keys.C, Keys.Back, Keys.Down);
                // With RightShift the x still comes out lowercase, as the expected file shows.
                game.Press(Keys.RightShift, Keys.X);
                Type(game, Keys.Y, Keys.Escape);

                Assert.Equal("Menu", game.State);
                // The file holds music volume, sound volume, proxy name and password, one per
                // line. Only its owner may read and write it.
                Assert.Equal("3\n6\nAb \nxy\n", File.ReadAllText("config.cfg"));
                Assert.Equal(UnixFileMode.UserRead | UnixFileMode.UserWrite, File.GetUnixFileMode("config.cfg"));
            }
        }

        [Fact]
        public void VolumesStayWithin0To10()
        {
            using (var game = OpenOptions())
            {
                // Seven Lefts from 5 would reach -2 but stop at 0. Twelve Rights then stop at 10,
                // which is a player volume of 1.
                for (int i = 0; i < 7; i++) game.Press(Keys.Left);
                Assert.Equal(0, game.Get<int>("volumeMusic"));
                Assert.Equal(0f, MediaPlayer.Volume);
                for (int i = 0; i < 12; i++) game.Press(Keys.Right);
                Assert.Equal(10, game.Get<int>("volumeMusic"));
                Assert.Equal(1f, MediaPlayer.Volume);

                game.Press(Keys.Down);
                for (int i = 0; i < 7; i++) game.Press(Keys.Left);
                Assert.Equal(0, game.Get<int>("volumeSoundFX"));
                for (int i = 0; i < 12; i++) game.Press(Keys.Right);
                Assert.Equal(10, game.Get<int>("volumeSoundFX"));
            }
        }

        [Fact]
        public void ProxyNameAndPasswordStopAt15Characters()
        {
            using (var game = OpenOptions())
            {
                // Two Downs reach the proxy name row. Of 18 keys typed, only the first 15 are
                // kept.
                Type(game, Keys.Down, Keys.Down);
                for (int i = 0; i < 18; i++) game.Press(Keys.Q);
                Assert.Equal(new string('q', 15), game.Get<string>("proxyName"));
                game.Press(Keys.Down);
                for (int i = 0; i < 18; i++) game.Press(Keys.W);
                Assert.Equal(new string('w', 15), game.Get<string>("proxyPassword"));
            }
        }

        [Fact]
        public void ConfigIsReadAtStartAndWhenOptionsOpens()
        {
            using (var game = new GameDriver("7\n2\nbob\npw\n"))
            {
                Assert.Equal(0.7f, MediaPlayer.Volume, 3);
                Assert.Equal(2, game.Get<int>("volumeSoundFX"));
                Assert.Equal("bob", game.Get<string>("proxyName"));
                Assert.Equal("pw", game.Get<string>("proxyPassword"));

                // The file is rewritten after start-up to show that opening options reads it again
                // instead of keeping the values loaded at start.
                File.WriteAllText("config.cfg", "1\n9\nann\nqq\n");
                Type(game, Keys.Down, Keys.Down, Keys.Enter);
                Assert.Equal(1, game.Get<int>("volumeMusic"));
                Assert.Equal(9, game.Get<int>("volumeSoundFX"));
                Assert.Equal("ann", game.Get<string>("proxyName"));
                Assert.Equal("qq", game.Get<string>("proxyPassword"));
            }
        }
    }
}
