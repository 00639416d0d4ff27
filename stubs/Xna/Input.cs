// Stand-in for XNA Framework 3.1: input. The keyboard is the game window's; no gamepad is connected
// unless a test sets one.
using System.Collections.Generic;
using Forms = System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        Enter = 13, Escape = 27, Space = 32, Left = 37, Up = 38, Right = 39, Down = 40, D1 = 49, D2 = 50, D3 = 51, D4 = 52,
        A = 65, D = 68, E = 69, Q = 81, S = 83, W = 87, F3 = 114, LeftShift = 160, LeftControl = 162, LeftAlt = 164
    }

    public struct KeyboardState
    {
        HashSet<Keys> keys;
        internal KeyboardState(HashSet<Keys> keys) { this.keys = keys; }
        public bool IsKeyDown(Keys key) => keys.Contains(key);
    }

    public static class Keyboard
    {
        internal static HashSet<Keys> Held = new HashSet<Keys>();
        public static KeyboardState GetState() => new KeyboardState(new HashSet<Keys>(Held));

        // Mono names the left modifier keys by their generic codes.
        internal static Keys Map(Forms.Keys key) => key == Forms.Keys.ShiftKey ? Keys.LeftShift
            : key == Forms.Keys.ControlKey ? Keys.LeftControl : key == Forms.Keys.Menu ? Keys.LeftAlt : (Keys)key;
    }

    public enum Buttons { DPadUp = 1, DPadDown = 2, DPadLeft = 4, DPadRight = 8, Start = 16, Back = 32, B = 8192, Y = 32768 }
    public enum ButtonState { Released, Pressed }

    public struct GamePadButtons { public ButtonState Back; }
    public struct GamePadTriggers { public float Left, Right; }
    public struct GamePadThumbSticks { public Vector2 Left, Right; }

    public struct GamePadState
    {
        internal Buttons Down;
        public bool IsConnected;
        public GamePadTriggers Triggers;
        public GamePadThumbSticks ThumbSticks;
        public bool IsButtonDown(Buttons button) => (Down & button) == button;
        public GamePadButtons Buttons => new GamePadButtons { Back = IsButtonDown(Input.Buttons.Back) ? ButtonState.Pressed : ButtonState.Released };
    }

    public static class GamePad
    {
        internal static GamePadState[] States = new GamePadState[4];
        /// <summary>
        /// Returns the stored state unchanged; XNA's GetState(PlayerIndex) applies a dead zone to
        /// the thumbsticks, so small stick values come back as zero there.
        /// </summary>
        public static GamePadState GetState(PlayerIndex playerIndex) => States[(int)playerIndex];
    }
}
