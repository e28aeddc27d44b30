/*
 * Static textures that platform constructors copy, so each one needs setting before that kind of
 * platform is created.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NeonJumper
{
	static class PlatformTextures
	{
		public static Texture2D Normal;
		public static Texture2D Disappear;
		public static Texture2D Moving;
		public static Texture2D Spring;
	}
}
