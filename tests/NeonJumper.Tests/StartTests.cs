/*
 * Checks start-up without a config: after a few frames the menu shows at 800 by 600 with its song
 * playing, and a default config is written.
 */
using System.IO;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace NeonJumper.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensMenuAt800x600WithSongAndMakesMissingConfig()
        {
            using (var game = new GameDriver())
            {
                game.Frames(10);
                Assert.Equal("Menu", game.State);
                Assert.Equal(800, game.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(600, game.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.Same(game.Get<Song>("SongHandsHigh"), MediaPlayer.Queue.ActiveSong);
                // The defaults are 5 for both volumes and an empty proxy name and password.
                Assert.Equal("5\n5\n\n\n", File.ReadAllText("config.cfg"));
            }
        }
    }
}
