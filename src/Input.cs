/*
 * Polls the keyboard and mouse on each Update call and keeps the previous snapshot beside the
 * current one. Queries can then tell a fresh press (down now, up before) from a held button.
 * Update must run once per frame before any query, because calling it twice in one frame makes the
 * old and new states match, and no presses register.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace NeonJumper
{
    public static class Input
    {
        public static KeyboardState oldKeyboardState;
        public static KeyboardState keyboardState;

        public static MouseState oldMouseState;
        public static MouseState mouseState;
        
        public static void Update()
        {
            // Current state moves into the old slot before polling, otherwise the previous frame
            // is lost and the press checks cannot see transitions.
            oldKeyboardState = keyboardState;
            oldMouseState = mouseState;

            keyboardState = Keyboard.GetState();
            mouseState = Mouse.GetState();
        }

        /// <summary>
        /// True only on the first frame a key goes down; if it is still held at the next Update,
        /// the old state is also down and this returns false.
        /// </summary>
        public static bool KeyPressed(Keys key)
        {
            if (keyboardState.IsKeyDown(key) && oldKeyboardState.IsKeyUp(key)) return true;
            return false;
        }

        public static bool KeyDown(Keys key)
        {
            if (keyboardState.IsKeyDown(key)) return true;
            return false;
        }

        public static bool LeftMousePressed()
        {
            if (mouseState.LeftButton == ButtonState.Pressed && oldMouseState.LeftButton == ButtonState.Released) return true;
            return false;
        }

        public static bool LeftMouseDown()
        {
            if (mouseState.LeftButton == ButtonState.Pressed) return true;
            return false;
        }

        public static bool RightMousePressed()
        {
            if (mouseState.RightButton == ButtonState.Pressed && oldMouseState.RightButton == ButtonState.Released) return true;
            return false;
        }

        public static bool RightMouseDown()
        {
            if (mouseState.RightButton == ButtonState.Pressed) return true;
            return false;
        }
        public static Point OldMousePosition()
        {
            return new Point(oldMouseState.X, oldMouseState.Y);
        }

        public static Point MousePosition()
        {
            // Re-polls the mouse and overwrites mouseState, so button queries later in the same
            // frame use this newer snapshot instead of the one taken by Update.
            mouseState = Mouse.GetState();

            return new Point(mouseState.X, mouseState.Y);
        }

    }
}
