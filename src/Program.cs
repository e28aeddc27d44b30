/*
 * Entry point that runs the game and disposes it once Run returns.
 */
namespace NeonJumper
{
	static class Program
	{
		static void Main(string[] args)
		{
			using (JumpingGame game = new JumpingGame())
			{
				game.Run();
			}
		}
	}
}
