/*
 * Checks paging through the how-to screen and leaving the credits screen. It reaches both from the
 * menu by key presses through GameDriver, where each Press is one frame with the keys down and one
 * frame with them released.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace NeonJumper.Tests
{
    public class HowToCreditsTests
    {
        [Fact]
        public void HowToPagesForwardAndBackAndLeavesOffEitherEnd()
        {
            using (var game = new GameDriver())
            {
                // Menu entry 1 opens the how-to pages at page 0.
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.Equal(0, game.Get<int>("HowToIndex"));
                // Right and Space each turn one page forward, so two presses take page 0 to 2.
                game.Press(Keys.Right);
                game.Press(Keys.Space);
                Assert.Equal(2, game.Get<int>("HowToIndex"));
                // Left goes back to page 1 and Enter forward to 2 again, so the index is
                // unchanged.
                game.Press(Keys.Left);
                game.Press(Keys.Enter);
                Assert.Equal(2, game.Get<int>("HowToIndex"));
                // Enter on the last page returns to the menu instead of wrapping round.
                game.Press(Keys.Enter);
                Assert.Equal("Menu", game.State);

                game.Press(Keys.Enter);
                // Left on the first page leaves to the menu, and Escape leaves from any page.
                game.Press(Keys.Left);
                Assert.Equal("Menu", game.State);

                game.Press(Keys.Enter);
                game.Press(Keys.Right);
                game.Press(Keys.Escape);
                Assert.Equal("Menu", game.State);
            }
        }

        [Fact]
        public void CreditsStayUntilEscape()
        {
            using (var game = new GameDriver())
            {
                for (int i = 0; i < 4; i++) game.Press(Keys.Down);
                game.Press(Keys.Enter);
                // Thirty idle frames check that the credits don't close by themselves.
                game.Frames(30);
                Assert.Equal("Credits", game.State);
                game.Press(Keys.Escape);
                Assert.Equal("Menu", game.State);
            }
        }
    }
}
