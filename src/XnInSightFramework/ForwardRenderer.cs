/*
 * Draws the scene once per call into an off-screen color target the size of the game's full-window
 * viewport. It then publishes that image as ColorMap and raises PostEffectPass so handlers can use
 * it. One shared instance is created lazily by GetInstance.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XnInSightFramework
{
    public class ForwardRenderer
    {
        private static ForwardRenderer instance;
        private RenderTarget2D colorTarget;

        public Texture2D ColorMap;
        public event EventHandler PostEffectPass;

        public static ForwardRenderer GetInstance() {
            return instance ?? (instance = new ForwardRenderer());
        }

        public void Render(GameTime gameTime) {
            XnInSightGame game = XnInSightGame.GetInstance();
            GraphicsDevice device = game.GraphicsDevice;
            Viewport window = game.FullWindowViewport;
            // The target is rebuilt only when it is missing or the window size has changed, so a
            // resize from 800x600 to 1024x768 replaces it.
            if (colorTarget == null || colorTarget.Width != window.Width || colorTarget.Height != window.Height) {
                colorTarget = new RenderTarget2D(device, window.Width, window.Height, 1, SurfaceFormat.Color);
            }
            device.SetRenderTarget(0, colorTarget);
            device.Clear(Color.Black);
            game.DrawScene(gameTime);
            // Restoring the default target before raising PostEffectPass means handlers draw to
            // the back buffer rather than into colorTarget, which ColorMap still refers to.
            device.SetRenderTarget(0, null);
            ColorMap = colorTarget.GetTexture();
            if (PostEffectPass != null)
                PostEffectPass(this, EventArgs.Empty);
        }
    }
}
