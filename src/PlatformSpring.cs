/*
 * Stationary platform with the spring texture and a BounceValue of 20, whose update and contact
 * hooks do nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NeonJumper
{
	class PlatformSpring : Platform
	{
		public PlatformSpring(float x, float y)
			: base(x, y)
		{
			BounceValue = 20.0f;

			Texture = PlatformTextures.Spring;
		}

		public override void Update()
		{

		}

		public override void OnPlayerContact(Player player)
		{

		}
	}
}
