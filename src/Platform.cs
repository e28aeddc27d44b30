/*
 * Base for platforms that places the sprite, sets a default bounce of 12, and leaves per-update
 * behaviour and player-contact reaction to subclasses.
 */
namespace NeonJumper
{
    abstract class Platform : Sprite
    {

        public Platform(float x, float y)
        {
            BounceValue = 12f;
            Position = new Microsoft.Xna.Framework.Vector2(x, y);
            EraseMe = false;
        }

        public float BounceValue { get; set; }

        public bool HasPlayerMadeContact { get; set; }
        public bool EraseMe { get; set; }

        public abstract void Update();

        public abstract void OnPlayerContact(Player player);



    }
}
