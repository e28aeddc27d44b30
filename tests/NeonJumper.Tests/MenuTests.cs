/*
 * Checks the main menu's five-entry picker: how far it can move, where the picker sprite sits, and
 * which screen or exit each entry leads to.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace NeonJumper.Tests
{
    public class MenuTests
    {
        [Fact]
        public void PickerStaysWithinFiveEntries()
        {
            using (var game = new GameDriver())
            {
                // Up on the first entry and Down on the last both stay put instead of wrapping, so
                // six Downs from 0 end at 4.
                game.Press(Keys.Up);
                Assert.Equal(0, game.Get<int>("MenuOptionIndex"));
                for (int i = 0; i < 6; i++) game.Press(Keys.Down);
                Assert.Equal(4, game.Get<int>("MenuOptionIndex"));
                // The picker sprite moves 75 pixels lower for each entry, starting at 237, so
                // entry 4 gives 537.
                Assert.Equal(237 + 4 * 75, game.Get<Sprite>("MenuPicker").Position.Y);
                Assert.NotEmpty(game.Get<System.Collections.Generic.List<Sprite>>("Particles"));
            }
        }

        [Theory]
        [InlineData(0, "Play")]
        [InlineData(1, "HowTo")]
        [InlineData(2, "Options")]
        [InlineData(4, "Credits")]
        public void EnterOpensTheEntrysScreen(int entry, string screen)
        {
            using (var game = new GameDriver())
            {
                // Entry 3 is left out here because it ends the game; the test below checks it
                // through the Exiting event that GameDriver records.
                for (int i = 0; i < entry; i++) game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.Equal(screen, game.State);
            }
        }

        [Fact]
        public void ExitEntryEndsTheGame()
        {
            using (var game = new GameDriver())
            {
                for (int i = 0; i < 3; i++) game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.True(game.Exited);
            }
        }
    }
}
