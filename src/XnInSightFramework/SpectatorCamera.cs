/*
 * A free-flying camera driven by a ControlUnit. The unit's events store the left stick, right
 * stick and DPad values, and Update uses them only while ControlEnable is set. Update moves
 * Position and lookAt together along the view, then turns lookAt around Position. View and
 * Projection are rebuilt from the current fields on each read. Begin and End swap the device
 * viewport to the camera's and back, so each Begin needs its End.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XnInSightFramework
{
    public class SpectatorCamera
    {
        /// <summary>
        /// lookAt is a point rather than a direction; Update moves it along with Position and turns
        /// it about Position.
        /// </summary>
        public Vector3 Position, lookAt;
        public Viewport Viewport;
        public bool CullingEnabled = true, ControlEnable;

        private float fieldOfView, nearPlane, farPlane, moveSpeed, turnSpeed;
        /// <summary>
        /// The Released event carries a zero range, so each of these returns to zero when its input
        /// stops.
        /// </summary>
        private Vector2 move, turn, dpad;
        private Viewport previous;

        public SpectatorCamera(Viewport viewport, ControlUnit controls, float fieldOfView, float nearPlane, float farPlane, float moveSpeed, float turnSpeed) {
            Viewport = viewport;
            this.fieldOfView = fieldOfView;
            this.nearPlane = nearPlane;
            this.farPlane = farPlane;
            this.moveSpeed = moveSpeed;
            this.turnSpeed = turnSpeed;
            controls.onLeftThumbstick += delegate(object s, InputEventArgs e) { move = e.range; };
            controls.onRightThumbstick += delegate(object s, InputEventArgs e) { turn = e.range; };
            controls.onDPad += delegate(object s, InputEventArgs e) { dpad = e.range; };
        }

        public Matrix View {
            get { return Matrix.CreateLookAt(Position, lookAt, Vector3.Up); }
        }

        public Matrix Projection {
            // fieldOfView is in degrees and is converted here; the aspect ratio comes from the
            // camera's viewport.
            get { return Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(fieldOfView), Viewport.AspectRatio, nearPlane, farPlane); }
        }

        public void Update(float dt) {
            // ControlEnable starts false, so the camera stays still until it is set, although the
            // stored input values keep updating.
            if (!ControlEnable)
                return;
            // lookAt must differ from Position and the view must not point straight up or down, or
            // one of these normalises a zero-length vector.
            Vector3 forward = Vector3.Normalize(lookAt - Position);
            Vector3 right = Vector3.Normalize(Vector3.Cross(forward, Vector3.Up));
            // With moveSpeed 1, dt 1/60 and the stick fully forward, each update moves both points
            // 1/60 of a unit along the view.
            Vector3 step = (forward * move.Y + right * move.X) * (moveSpeed * dt);
            Position += step;
            lookAt += step;
            // Pitch turns about the camera's right axis and yaw about world up; stick and DPad
            // values add together.
            Matrix rotation = Matrix.CreateFromAxisAngle(right, (turn.Y + dpad.Y) * turnSpeed * dt)
                * Matrix.CreateFromAxisAngle(Vector3.Up, -(turn.X + dpad.X) * turnSpeed * dt);
            // Turning the offset rather than the point keeps lookAt at its distance from Position.
            lookAt = Position + Vector3.Transform(lookAt - Position, rotation);
        }

        public void Begin() {
            GraphicsDevice device = XnInSightGame.GetInstance().GraphicsDevice;
            // The viewport is saved so End can restore it.
            previous = device.Viewport;
            device.Viewport = Viewport;
        }

        public void End() {
            XnInSightGame.GetInstance().GraphicsDevice.Viewport = previous;
        }
    }
}
