/*
 * Keeps named game states and hands Update, DrawScene and DrawHUD on to whichever one is in
 * ActiveGameState. A state adds itself to the manager when constructed. InitAllGamesStates then
 * initializes each registered state and loads content for those marked HoldInMemory. Each state
 * also subscribes to ForwardRenderer's PostEffectPass but draws only while it is the active state.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XnInSightFramework
{
    public class GameStateManager
    {
        private static GameStateManager instance;
        internal Dictionary<String, GamePlayState> States = new Dictionary<String, GamePlayState>();

        /// <summary>
        /// ActiveGameState must be set before the forwarding methods run, or they throw
        /// NullReferenceException.
        /// </summary>
        public GamePlayState GamePlay, ActiveGameState;

        public static GameStateManager getInstance() {
            return instance ?? (instance = new GameStateManager());
        }

        /// <summary>
        /// States without HoldInMemory get Initialize here but no LoadContent.
        /// </summary>
        public void InitAllGamesStates() {
            foreach (GamePlayState state in States.Values) {
                state.Initialize();
                if (state.HoldInMemory)
                    state.LoadContent();
            }
        }

        public void Update(float dt) { ActiveGameState.Update(dt); }

        public void DrawScene(GameTime gameTime) { ActiveGameState.DrawScene(gameTime); }

        public void DrawHUD(GameTime gameTime) { ActiveGameState.DrawHUD(gameTime); }
    }

    public class GamePlayState
    {
        public bool Pause, HoldInMemory;

        public GamePlayState(String name, GameStateManager gsManager) {
            // A second state with the same name makes Add throw ArgumentException before the
            // renderer subscription below, so the rejected state is never subscribed.
            gsManager.States.Add(name, this);
            // Only the active state answers the renderer's post-effect pass.
            ForwardRenderer.GetInstance().PostEffectPass += delegate(object s, EventArgs e) {
                if (gsManager.ActiveGameState == this)
                    PostEffectPass(s, e);
            };
        }

        public virtual void Initialize() { }

        public virtual void LoadContent() { }

        public virtual void Update(float dt) { }

        public virtual void DrawScene(GameTime gameTime) { }

        public virtual void DrawHUD(GameTime gameTime) { }

        /// <summary>
        /// Copies the renderer's ColorMap over the whole window without blending, into whatever
        /// render target is current.
        /// </summary>
        protected virtual void PostEffectPass(object sender, EventArgs e) {
            XnInSightGame game = XnInSightGame.GetInstance();
            Viewport window = game.FullWindowViewport;
            game.GlobalSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
            game.GlobalSpriteBatch.Draw(ForwardRenderer.GetInstance().ColorMap, new Rectangle(0, 0, window.Width, window.Height), Color.White);
            game.GlobalSpriteBatch.End();
        }
    }
}
