/*
 * Builds a bloom post-effect from one input texture. CalculatePosteffectResult runs a bright pass
 * and then a blur across and a blur down, each into its own half-size render target.
 * DrawPosteffectResult draws the last of those targets to the back buffer with pass 2 and binds
 * the input as BaseTexture. The input must be set with SetInputTexture(0, ...) before either call,
 * and CalculatePosteffectResult must run before DrawPosteffectResult, which reads the third
 * target. All passes share one effect, so a parameter set for one pass is still set for the passes
 * after it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XnInSightFramework
{
    public class Bloom
    {
        /// <summary>
        /// Runs when a Bloom is constructed and reaches the game through GetInstance, so a Bloom
        /// can only be created after XnInSightGame.SetInstance and once content can be loaded.
        /// </summary>
        private Effect effect = XnInSightGame.GetInstance().Content.Load<Effect>("Effects/Bloom");
        /// <summary>
        /// Only slot 0 is ever read, and SetInputTexture with any other index throws
        /// IndexOutOfRangeException.
        /// </summary>
        private Texture2D[] inputs = new Texture2D[1];
        /// <summary>
        /// Slot 0 holds the bright pass, slot 1 the horizontal blur and slot 2 the vertical blur,
        /// which DrawPosteffectResult reads.
        /// </summary>
        private RenderTarget2D[] targets = new RenderTarget2D[3];

        public void SetInputTexture(int index, Texture2D texture) {
            inputs[index] = texture;
        }

        // Bright pass, then a Gaussian blur across and down, at half the input's size.
        public void CalculatePosteffectResult() {
            // Integer division rounds odd sizes down: an 800x600 input gives 400x300 targets, and
            // a 801-wide input also gives 400.
            int width = inputs[0].Width / 2, height = inputs[0].Height / 2;
            // Targets are made only when missing or when the input's size has changed, for example
            // after the window goes full screen, so an unchanged size reuses them every frame.
            for (int i = 0; i < 3; i++)
                if (targets[i] == null || targets[i].Width != width || targets[i].Height != height)
                    targets[i] = new RenderTarget2D(XnInSightGame.GetInstance().GraphicsDevice, width, height, 1, SurfaceFormat.Color);
            effect.Parameters["BloomThreshold"].SetValue(0.25f);
            Pass(0, inputs[0], targets[0]);
            // The step is one texel of the 400-wide target horizontally, 1/400, and none
            // vertically; the next blur swaps the two.
            SetBlur(1.0f / width, 0);
            Pass(1, targets[0].GetTexture(), targets[1]);
            SetBlur(0, 1.0f / height);
            Pass(1, targets[1].GetTexture(), targets[2]);
        }

        public void DrawPosteffectResult() {
            effect.Parameters["BaseTexture"].SetValue(inputs[0]);
            Pass(2, targets[2].GetTexture(), null);
        }

        private void Pass(int pass, Texture2D source, RenderTarget2D target) {
            XnInSightGame game = XnInSightGame.GetInstance();
            // A null target means the back buffer, so the sprite is stretched over the whole
            // window; otherwise it fills the target exactly.
            Viewport size = target == null ? game.FullWindowViewport : new Viewport { Width = target.Width, Height = target.Height };
            game.GraphicsDevice.SetRenderTarget(0, target);
            // Immediate mode submits the sprite at the Draw call, while the effect pass begun
            // below is active, so the pass's shader applies to it; no blending means the
            // destination is overwritten.
            game.GlobalSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
            effect.Begin();
            effect.CurrentTechnique.Passes[pass].Begin();
            game.GlobalSpriteBatch.Draw(source, new Rectangle(0, 0, size.Width, size.Height), Color.White);
            game.GlobalSpriteBatch.End();
            effect.CurrentTechnique.Passes[pass].End();
            effect.End();
        }

        // Fifteen taps a texel apart along (dx, dy), in Gaussian weights that sum to one.
        private void SetBlur(float dx, float dy) {
            Vector2[] offsets = new Vector2[15];
            float[] weights = new float[15];
            float total = 0;
            for (int i = 0; i < 15; i++) {
                offsets[i] = new Vector2((i - 7) * dx, (i - 7) * dy);
                // Weights follow exp(-k²/32) for offsets k from -7 to 7: 1 at the centre and about
                // 0.216 at either end.
                weights[i] = (float)Math.Exp(-(i - 7) * (i - 7) / 32.0);
                total += weights[i];
            }
            effect.Parameters["SampleOffsets"].SetValue(offsets);
            // The raw weights sum to about 9.42, so after dividing, the centre tap weighs about
            // 0.106 and the whole set sums to one, keeping the image's brightness.
            effect.Parameters["SampleWeights"].SetValue(Array.ConvertAll(weights, w => w / total));
        }
    }
}
