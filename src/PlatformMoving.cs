/*
 * Platform that slides sideways 5 units per Update, turning around once it passes 100 units either
 * side of its starting X.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NeonJumper
{
	class PlatformMoving : Platform
	{
		public bool IsGoingRight { get; set; }
		public float BaseX { get; set; }

		public PlatformMoving(float x, float y)
			: base(x, y)
		{
			IsGoingRight = true;

			Texture = PlatformTextures.Moving;

			BaseX = x;
		}

		public override void Update()
		{
			if (IsGoingRight)
			{
				Position += new Vector2(5, 0);

				if (Position.X > BaseX + 100)
				{
					// The step is undone before turning: with BaseX 200, X reaches 305, goes back
					// to 300, and then heads left.
					Position -= new Vector2(5, 0);
					IsGoingRight = false;
				}
			}
			else
			{
				Position -= new Vector2(5, 0);

				if (Position.X < BaseX - 100)
				{
					Position += new Vector2(5, 0);
					IsGoingRight = true;
				}
			}

		}

		public override void OnPlayerContact(Player player)
		{
			
		}
	}
}
