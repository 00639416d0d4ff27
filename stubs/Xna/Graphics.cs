// Stand-in for XNA Framework 3.1: the graphics device. Only Clear and SpriteBatch.Draw paint, with
// System.Drawing; effects, models and vertex declarations hold what they are given and draw nothing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum ShaderProfile { PS_3_0, VS_3_0 }
    public enum SpriteBlendMode { None, AlphaBlend }
    public enum SpriteSortMode { Deferred, Immediate }
    public enum SaveStateMode { None, SaveState }
    public enum SurfaceFormat { Color }
    public enum VertexElementFormat { Vector2, Vector3 }
    public enum VertexElementMethod { Default }
    public enum VertexElementUsage { Position, Normal, TextureCoordinate, Tangent, Binormal }

    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat format, VertexElementMethod method, VertexElementUsage usage, byte usageIndex) { }
    }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice device, VertexElement[] elements) { }
    }

    public struct Viewport
    {
        public int Width, Height;
        public float AspectRatio => Width / (float)Height;
    }

    public class GraphicsDevice
    {
        Form form;
        RenderTarget2D target;
        internal Bitmap Back = new Bitmap(1, 1);
        public Viewport Viewport;
        public VertexDeclaration VertexDeclaration;

        internal GraphicsDevice(Form form) { this.form = form; }
        internal Bitmap Target => target?.texture.Bitmap ?? Back;
        public void SetRenderTarget(int index, RenderTarget2D target) { this.target = target; }

        public void Clear(Color color) {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(Target))
                g.Clear(color.ToDrawing());
        }

        // The back buffer follows the window's client area, as in XNA.
        internal void Reset() {
            Size size = form.ClientSize;
            if (Back.Size != size) {
                Back = new Bitmap(size.Width, size.Height);
                Viewport = new Viewport { Width = size.Width, Height = size.Height };
            }
        }

        internal void Present() {
            using (System.Drawing.Graphics g = form.CreateGraphics())
                g.DrawImageUnscaled(Back, 0, 0);
        }
    }

    public class Texture2D
    {
        internal Bitmap Bitmap;
        internal Texture2D(Bitmap bitmap) { Bitmap = bitmap; }
        public int Width => Bitmap.Width;
        public int Height => Bitmap.Height;
    }

    public class RenderTarget2D
    {
        internal Texture2D texture;
        public RenderTarget2D(GraphicsDevice device, int width, int height, int numberLevels, SurfaceFormat format) { texture = new Texture2D(new Bitmap(width, height)); }
        public int Width => texture.Width;
        public int Height => texture.Height;
        public Texture2D GetTexture() => texture;
    }

    public class SpriteBatch
    {
        GraphicsDevice device;
        System.Drawing.Graphics g;
        public SpriteBatch(GraphicsDevice device) { this.device = device; }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { g = System.Drawing.Graphics.FromImage(device.Target); }

        /// <summary>
        /// The color argument is ignored in this stub, so sprites are drawn untinted, unlike XNA,
        /// where the color multiplies the texture's pixels.
        /// </summary>
        public void Draw(Texture2D texture, Rectangle destination, Color color) {
            g.DrawImage(texture.Bitmap, destination.X, destination.Y, destination.Width, destination.Height);
        }

        public void End() => g.Dispose();
    }

    public class EffectParameter
    {
        internal object Value;
        public void SetValue(object value) { Value = value; }
    }

    public class EffectParameterCollection : Dictionary<string, EffectParameter>
    {
        /// <summary>
        /// An unknown name adds and returns a new parameter in this stub, unlike XNA, which returns
        /// null for a name the effect does not define.
        /// </summary>
        public new EffectParameter this[string name] => TryGetValue(name, out EffectParameter p) ? p : (base[name] = new EffectParameter());
    }

    public class EffectPass { public void Begin() { } public void End() { } }
    public class EffectPassCollection { public EffectPass this[int index] => new EffectPass(); }
    public class EffectTechnique { public EffectPassCollection Passes = new EffectPassCollection(); }

    public class Effect
    {
        public EffectParameterCollection Parameters = new EffectParameterCollection();
        public EffectTechnique CurrentTechnique = new EffectTechnique();
        public void Begin() { }
        public void End() { }
    }

    public class IndexBuffer
    {
        internal short[] Indices;
        public int SizeInBytes => Indices.Length * 2;
        public void GetData(short[] data) { Indices.CopyTo(data, 0); }
    }

    public class ModelMeshPart { public int NumVertices, StartIndex, PrimitiveCount; }

    public class ModelMesh
    {
        public IndexBuffer IndexBuffer;
        public List<Effect> Effects = new List<Effect>();
        public List<ModelMeshPart> MeshParts = new List<ModelMeshPart>();
        public void Draw() { }
    }

    public class Model { public List<ModelMesh> Meshes = new List<ModelMesh>(); }
}
