/*
 * Platform that starts fading once the player touches it. It loses 0.05 alpha per Update, so after
 * about 20 updates it sets EraseMe.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NeonJumper
{
    class PlatformDisappear : Platform
    {
        public PlatformDisappear(float x, float y) : base (x, y)
        {
            Alpha = 1f;
            Texture = PlatformTextures.Disappear;
        }

        public override void Update()
        {
            if (HasPlayerMadeContact)
            {
                Alpha -= 0.05f;
                if (Alpha <= 0f) EraseMe = true;

                // Tint is rebuilt from white with the current alpha on every fading update.
                Color = new Color(Color.White, Alpha);
            }
        }

        public override void OnPlayerContact(Player player)
        {
            HasPlayerMadeContact = true;
        }


        public float Alpha { get; set; }



    }
}
