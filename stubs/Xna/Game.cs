// Stand-in for XNA Framework 3.1: the game loop in a Windows Forms window, and content loaded from
// plain files.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public class GameTime { public TimeSpan ElapsedGameTime; }

    public class Game : IDisposable
    {
        internal Form form = new Form();
        internal GraphicsDeviceManager graphics;
        public GameWindow Window;
        public ContentManager Content = new ContentManager();
        /// <summary>
        /// Never read by this class: every Tick reports 1/60 s, whereas XNA with IsFixedTimeStep
        /// false reports the real time since the last frame.
        /// </summary>
        public bool IsFixedTimeStep = true;
        public GraphicsDevice GraphicsDevice => graphics.GraphicsDevice;

        public Game() {
            Window = new GameWindow(form);
            form.KeyDown += (s, e) => Keyboard.Held.Add(Keyboard.Map(e.KeyCode));
            form.KeyUp += (s, e) => Keyboard.Held.Remove(Keyboard.Map(e.KeyCode));
        }

        protected virtual void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }

        public void Tick() {
            if (GraphicsDevice == null) {
                graphics.ApplyChanges();
                Initialize();
            }
            GameTime time = new GameTime { ElapsedGameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60) };
            Update(time);
            if (form.IsDisposed)
                return;
            GraphicsDevice.Reset();
            Draw(time);
            GraphicsDevice.Present();
        }

        public void Run() {
            Timer timer = new Timer { Interval = 1000 / 60 };
            timer.Tick += (s, e) => Tick();
            timer.Start();
            Application.Run(form);
        }

        public void Exit() => form.Close();
        public void Dispose() => form.Dispose();
    }

    public class GameWindow
    {
        Form form;
        bool resizing;
        internal GameWindow(Form form) { this.form = form; }
        public IntPtr Handle => form.Handle;
        public Rectangle ClientBounds => new Rectangle(form.Left, form.Top, form.ClientSize.Width, form.ClientSize.Height);
        public bool AllowUserResizing {
            get => resizing;
            set { resizing = value; form.FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle; }
        }
    }

    public class GraphicsDeviceManager
    {
        Game game;
        public GraphicsDevice GraphicsDevice;
        public int PreferredBackBufferWidth = 800, PreferredBackBufferHeight = 600;
        public ShaderProfile MinimumPixelShaderProfile, MinimumVertexShaderProfile;
        public bool SynchronizeWithVerticalRetrace = true, IsFullScreen;

        public GraphicsDeviceManager(Game game) {
            this.game = game;
            game.graphics = this;
        }

        public void ApplyChanges() {
            Form form = game.form;
            if (IsFullScreen) {
                form.FormBorderStyle = FormBorderStyle.None;
                form.Bounds = Screen.FromControl(form).Bounds;
            } else {
                // Gives the window its border back.
                game.Window.AllowUserResizing = game.Window.AllowUserResizing;
                form.ClientSize = new Size(PreferredBackBufferWidth, PreferredBackBufferHeight);
            }
            if (GraphicsDevice == null)
                GraphicsDevice = new GraphicsDevice(form);
        }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        public string RootDirectory = "";

        // A texture is a PNG; a model or an effect file is a blank placeholder.
        public virtual T Load<T>(string assetName) {
            // Every call builds a new object, unlike XNA's ContentManager, which returns the same
            // instance when an asset name has already been loaded.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory, assetName);
            if (!File.Exists(path))
                throw new ContentLoadException(path);
            if (typeof(T) == typeof(Texture2D))
                return (T)(object)new Texture2D(new Bitmap(path));
            return (T)Activator.CreateInstance(typeof(T));
        }
    }
}

namespace Microsoft.Xna.Framework.Audio { class SoundEffect { } }
namespace Microsoft.Xna.Framework.Media { class Song { } }
namespace Microsoft.Xna.Framework.GamerServices { class Guide { } }
