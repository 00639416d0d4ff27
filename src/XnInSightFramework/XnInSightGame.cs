/*
 * Base game class that gives the framework one global handle: SetInstance stores the game, and the
 * framework's other classes reach it through GetInstance. Draw hands scene rendering to
 * ForwardRenderer and then calls DrawHUD, so the HUD is drawn over the scene. The window and
 * full-screen properties read and write the window and the graphics manager directly.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XnInSightFramework
{
    public class XnInSightGame : Game
    {
        /// <summary>
        /// Null until SetInstance runs, so anything that calls GetInstance during construction,
        /// such as Bloom's effect field, must be created after it.
        /// </summary>
        private static XnInSightGame instance;
        public static Random random = new Random();

        /// <summary>
        /// Must be assigned by a subclass before FullScreenEnable is used.
        /// </summary>
        protected GraphicsDeviceManager _graphics;
        public SpriteBatch GlobalSpriteBatch;

        public static void SetInstance(XnInSightGame game) {
            instance = game;
        }

        public static XnInSightGame GetInstance() {
            return instance;
        }

        public bool GameWindowResizeable {
            get { return Window.AllowUserResizing; }
            set { Window.AllowUserResizing = value; }
        }

        public bool FullScreenEnable {
            get { return _graphics.IsFullScreen; }
            set {
                _graphics.IsFullScreen = value;
                // Applied at once, so the window changes size within this setter.
                _graphics.ApplyChanges();
            }
        }

        public Viewport FullWindowViewport {
            // Starts at (0, 0) and matches the window's client area, e.g. 800x600 for the default
            // window.
            get { return new Viewport { Width = Window.ClientBounds.Width, Height = Window.ClientBounds.Height }; }
        }

        protected override void LoadContent() {
            // GlobalSpriteBatch stays null until LoadContent has run.
            GlobalSpriteBatch = new SpriteBatch(GraphicsDevice);
            base.LoadContent();
        }

        protected override void Draw(GameTime gameTime) {
            ForwardRenderer.GetInstance().Render(gameTime);
            DrawHUD(gameTime);
            base.Draw(gameTime);
        }

        public virtual void DrawScene(GameTime gameTime) { }

        public virtual void DrawHUD(GameTime gameTime) { }
    }
}
