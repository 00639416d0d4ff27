/*
 * Turns gamepad or keyboard state into events for each player. ControlManager keeps one
 * ControlUnit per PlayerIndex, and its Update, called once a frame, polls every unit. Each unit
 * reads its pad and the keyboard, then raises Pressed, Held or Released events for nine inputs in
 * a fixed order. A unit built without keys reads the pad at its index. A unit built with keys
 * reads the keyboard for every input except the right stick, choosing each key by its fixed
 * position in the array.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XnInSightFramework
{
    public enum InputState { Pressed, Held, Released }

    public class InputEventArgs : EventArgs
    {
        public InputState state;
        // A button's or trigger's value in X; a stick's or the DPad's direction in X and Y.
        public Vector2 range;
    }

    public class ControlManager
    {
        private static ControlManager instance;
        /// <summary>
        /// Adding a unit for a player who already has one replaces it, and the old unit, with any
        /// handlers attached to it, is no longer updated.
        /// </summary>
        private Dictionary<PlayerIndex, ControlUnit> units = new Dictionary<PlayerIndex, ControlUnit>();

        public static ControlManager getInstance() {
            return instance ?? (instance = new ControlManager());
        }

        /// <summary>
        /// Polls all four pad indices, whether or not a unit exists for them.
        /// </summary>
        public int NumberOfConnectedGamePads {
            get {
                int count = 0;
                for (int i = 0; i < 4; i++)
                    if (GamePad.GetState((PlayerIndex)i).IsConnected)
                        count++;
                return count;
            }
        }

        public void addControlUnit(PlayerIndex player) {
            // Null keys puts the unit in pad mode.
            units[player] = new ControlUnit(player, null);
        }

        // Keys for DPad left, right, up, down, A, B, X, Y, shoulders, Start, Back, triggers, BigButton,
        // stick presses, left stick left, right, up, down.
        public void addControlUnit(PlayerIndex player, params Keys[] keys) {
            // Indices up to 20 are read, so fewer than 21 keys make the first Update throw
            // IndexOutOfRangeException.
            units[player] = new ControlUnit(player, keys);
        }

        public ControlUnit PlayerControls(PlayerIndex player) {
            // The dictionary indexer throws KeyNotFoundException for a player who has no unit.
            return units[player];
        }

        public void Update(float dt) {
            foreach (ControlUnit unit in units.Values)
                unit.Update();
        }
    }

    public class ControlUnit
    {
        public event EventHandler<InputEventArgs> onBack, onStart, onB, onY, onLeftTrigger, onRightTrigger;
        public event EventHandler<InputEventArgs> onDPad, onLeftThumbstick, onRightThumbstick;

        private PlayerIndex player;
        private Keys[] keys;
        private GamePadState pad;
        private KeyboardState keyboard;
        /// <summary>
        /// One slot per Raise call in Update, matched by call order alone, so adding, removing or
        /// reordering a Raise call must keep this size and that order in step.
        /// </summary>
        private Vector2[] last = new Vector2[9];
        private int slot;

        internal ControlUnit(PlayerIndex player, Keys[] keys) {
            this.player = player;
            this.keys = keys;
        }

        internal void Update() {
            pad = GamePad.GetState(player);
            keyboard = Keyboard.GetState();
            // Restarts the slot count so each Raise call meets its own value from the previous
            // frame.
            slot = 0;
            Raise(onBack, Down(11, Buttons.Back), 0);
            Raise(onStart, Down(10, Buttons.Start), 0);
            Raise(onB, Down(5, Buttons.B), 0);
            Raise(onY, Down(7, Buttons.Y), 0);
            // In pad mode the trigger passes its analogue value, from 0 to 1; in keyboard mode it
            // is 0 or 1, and the button argument is ignored.
            Raise(onLeftTrigger, keys == null ? pad.Triggers.Left : Down(12, 0), 0);
            Raise(onRightTrigger, keys == null ? pad.Triggers.Right : Down(13, 0), 0);
            // X is right minus left and Y is up minus down, so right and up give (1, 1), and left
            // and right held together give 0 on X.
            Raise(onDPad, Down(1, Buttons.DPadRight) - Down(0, Buttons.DPadLeft), Down(2, Buttons.DPadUp) - Down(3, Buttons.DPadDown));
            // Keyboard mode builds the stick from key 18 minus key 17 on X and key 19 minus key 20
            // on Y, so each axis is -1, 0 or 1.
            Vector2 left = keys == null ? pad.ThumbSticks.Left : new Vector2(Down(18, 0) - Down(17, 0), Down(19, 0) - Down(20, 0));
            Raise(onLeftThumbstick, left.X, left.Y);
            // The right stick always comes from the pad at this index, even for a keyboard unit.
            Raise(onRightThumbstick, pad.ThumbSticks.Right.X, pad.ThumbSticks.Right.Y);
        }

        private float Down(int key, Buttons button) {
            // Only one of the two arguments is used: the button in pad mode, the key index in
            // keyboard mode.
            return (keys == null ? pad.IsButtonDown(button) : keyboard.IsKeyDown(keys[key])) ? 1 : 0;
        }

        // Raised while a value is off zero, and once when it returns.
        private void Raise(EventHandler<InputEventArgs> handler, float x, float y) {
            Vector2 before = last[slot];
            // The slot advances even when no handler is attached, so later inputs stay on their
            // own slots.
            last[slot++] = new Vector2(x, y);
            bool down = x != 0 || y != 0, wasDown = before.X != 0 || before.Y != 0;
            if (handler == null || !(down || wasDown))
                return;
            // 0→1 raises Pressed, 1→1 or 0.5→0.7 raises Held, 1→0 raises Released with range (0,
            // 0), and 0→0 raises nothing.
            handler(this, new InputEventArgs { state = down ? (wasDown ? InputState.Held : InputState.Pressed) : InputState.Released, range = new Vector2(x, y) });
        }
    }
}
