/*
 * Drives player motion and platform collision: Update applies arrow-key acceleration, gravity and
 * horizontal friction, wraps X across 0 to 800, and spins by horizontal speed, while
 * BouncesOnPlatform reports overlap only while falling.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace NeonJumper
{
	class Player : Sprite
	{
		public Player()
		{

		}

		public void Update()
		{
			if (Input.KeyDown(Keys.Left))
				Velocity -= new Vector2(0.6f, 0);

			if (Input.KeyDown(Keys.Right))
				Velocity += new Vector2(0.6f, 0);

			// Gravity
			Velocity += new Vector2(0, 0.2f);

			// Friction
			Velocity *= new Vector2(0.9f, 1.0f);

			Position += Velocity;

			// Leaving one edge puts the player on the other, so X of -3 becomes 800.
			if (Position.X < 0)
				Position = new Vector2(800, Position.Y);

			if (Position.X > 800)
				Position = new Vector2(0, Position.Y);

			Rotation += (Velocity.X / 20.0f);
		}

		public bool BouncesOnPlatform(Platform platform)
		{
			// Both rectangles are centred on their Position and sized by their textures; the
			// positive Velocity.Y check lets a rising player pass through platforms.
			Rectangle playerRect = new Rectangle((int)Position.X - Texture.Width / 2, (int)Position.Y - Texture.Height / 2, Texture.Width, Texture.Height);
			Rectangle platformRect = new Rectangle((int)platform.Position.X - platform.Texture.Width / 2, (int)platform.Position.Y - platform.Texture.Height / 2, platform.Texture.Width, platform.Texture.Height);

			if (playerRect.Intersects(platformRect) && Velocity.Y > 0)
				return true;

			else
				return false;

		}
	}
}
