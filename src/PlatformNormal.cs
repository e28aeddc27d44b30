/*
 * Plain platform with its own texture that does nothing per update and ignores player contact.
 */
namespace NeonJumper
{
    class PlatformNormal : Platform
    {
        public PlatformNormal(float x, float y) : base(x, y)
        {
            Texture = PlatformTextures.Normal;
        }

        public override void Update()
        {
        }

        public override void OnPlayerContact(Player player)
        {
        }


    }
}
