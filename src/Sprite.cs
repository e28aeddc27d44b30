/*
 * Base object holding a texture, tint, position, velocity, rotation and a free Tag object. Both
 * constructors start it at the origin with a white tint, no motion and no rotation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NeonJumper
{
    class Sprite
    {
        /// <summary>
        /// Texture stays null here, so subclasses assign one, as the platforms do.
        /// </summary>
        public Sprite()
        {
            Texture = null;
            Color = Color.White;
            Position = Vector2.Zero;
            Velocity = Vector2.Zero;
            Rotation = 0;
            Tag = null;
        }

        public Sprite(Texture2D texture)
        {
            Texture = texture;
            Color = Color.White;
            Position = Vector2.Zero;
            Velocity = Vector2.Zero;
            Rotation = 0;
            Tag = null;
        }

        public Texture2D Texture { get; set; }
        public Color Color { get; set; }
        public Vector2 Position { get; set; }
        public Vector2 Velocity { get; set; }
        public float Rotation { get; set; }
        /// <summary>
        /// Tag can hold any object; nothing in this class reads it.
        /// </summary>
        public object Tag { get; set; }
    }
}
