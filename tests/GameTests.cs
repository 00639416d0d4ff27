/*
 * xUnit tests that run two demo games frame by frame through Game.Tick. They set input through
 * Keyboard.Held and GamePad.States, then check the window, back-buffer pixels, camera, lights and
 * private scene fields, the last read by reflection. Tests run one at a time because the
 * framework's single instances and the input state are static and shared by all games in the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ChessSzene;
using LightingDemo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XnInSightFramework;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using V = System.Numerics.Vector3;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LightingDemoTests
{
    [Fact]
    public void StartsAsA800x600CornflowerBlueWindow() {
        using (Game1 game = new Game1()) {
            game.Tick();
            // 800x600 is the default back-buffer size, and the first frame fills it with
            // cornflower blue.
            Assert.Equal(new System.Drawing.Size(800, 600), Control.FromHandle(game.Window.Handle).ClientSize);
            Assert.Equal(System.Drawing.Color.CornflowerBlue.ToArgb(), game.GraphicsDevice.Back.GetPixel(400, 300).ToArgb());
        }
    }

    [Fact]
    public void PadBackExits() {
        // Connects pad one with Back held. The last line of the test puts back an empty state, so
        // later tests see no pad.
        GamePad.States[0] = new GamePadState { IsConnected = true, Down = Buttons.Back };
        using (Game1 game = new Game1()) {
            bool closing = false;
            ((Form)Control.FromHandle(game.Window.Handle)).FormClosing += delegate { closing = true; };
            game.Tick();
            Assert.True(closing);
        }
        GamePad.States[0] = new GamePadState();
    }
}

public class ChessSzeneTests : IDisposable
{
    LightingSceneGame game;

    // The framework's managers are single instances: each test starts a game with new ones.
    public ChessSzeneTests() {
        // Finds every static non-public field whose type is its own declaring type, such as each
        // manager's instance field, and nulls it, so each getter builds a fresh object.
        foreach (Type type in typeof(XnInSightGame).Assembly.GetTypes())
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.FieldType == type))
                field.SetValue(null, null);
        Keyboard.Held.Clear();
        // A new array leaves all four pads disconnected and idle.
        GamePad.States = new GamePadState[4];
    }

    public void Dispose() => game?.Dispose();

    void Start() {
        game = new LightingSceneGame();
        game.Tick();
    }

    /// <summary>
    /// Reads a private instance field by name. The result is dynamic, so indexers and members on it
    /// are resolved at run time.
    /// </summary>
    static dynamic Field(object o, string name) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    static GamePlayState Scene => GameStateManager.getInstance().ActiveGameState;
    static SpectatorCamera Camera => Field(Scene, "cam");
    static LevelComponent Element(string name) => Field(Scene, "_LevelElements")[name];
    static List<Light> Lights => LightManager.GetInstance().Lights;
    Form Window => (Form)Control.FromHandle(game.Window.Handle);
    int Pixel(int x, int y) => game.GraphicsDevice.Back.GetPixel(x, y).ToArgb();

    // Holds the keys for ten updates, then lets them go for one.
    void Hold(params Keys[] keys) {
        // Ten ticks give one Pressed and nine Held events, and the tick after the release gives
        // Released.
        Keyboard.Held.UnionWith(keys);
        for (int i = 0; i < 10; i++)
            game.Tick();
        Keyboard.Held.Clear();
        game.Tick();
    }

    [Fact]
    public void StartsWithTheSceneLoadedAndTheBadgeInTheCorner() {
        Start();
        // The window keeps its 800x600 size and sizable border, with the minimize and maximize
        // boxes turned off.
        Assert.Equal("800x600 Sizable False False", $"{Window.ClientSize.Width}x{Window.ClientSize.Height} {Window.FormBorderStyle} {Window.MinimizeBox} {Window.MaximizeBox}");
        Assert.Equal(30, Lights.Count);
        // The white badge spans (672, 536) to (799, 599); the scene beside it is dark.
        Assert.Equal(new[] { -1, -1, 0, 0 }, new[] { Pixel(672, 536), Pixel(799, 599), Pixel(671, 599) & 255, Pixel(799, 535) & 255 });
    }

    [Fact]
    public void EnterTogglesPauseOnceWhileTheCameraStillMoves() {
        Start();
        // Holding Enter for ten frames toggles pause once, not on every Held frame.
        Hold(Keys.Enter);
        object[] before = { Element("Jumble").WorldMatrix, Lights[0].LightPosition, Camera.Position };
        Hold(Keys.W);
        Assert.True(Scene.Pause);
        // before[2] is compared with itself, so only the Jumble matrix and the first light's
        // position must stay fixed while paused.
        Assert.Equal(before, new object[] { Element("Jumble").WorldMatrix, Lights[0].LightPosition, before[2] });
        Assert.NotEqual(before[2], Camera.Position);
        Hold(Keys.Enter);
        Assert.False(Scene.Pause);
    }

    [Fact]
    public void LeftAltTogglesFullScreenAndResetsTheCamera() {
        Start();
        Camera.Position = new Vector3(1, 2, 3);
        // Full screen must match the primary screen and reset the camera's viewport and position.
        Hold(Keys.LeftAlt);
        Assert.Equal(Screen.PrimaryScreen.Bounds, Window.Bounds);
        Assert.Equal(game.FullWindowViewport, Camera.Viewport);
        Assert.Equal(new Vector3(0, 100, 200), Camera.Position);
        Hold(Keys.LeftAlt);
        // Leaving full screen brings back the 800-wide window, and the camera's viewport follows.
        Assert.Equal(800, Window.ClientSize.Width);
        Assert.Equal(800, Camera.Viewport.Width);
    }

    [Fact]
    public void LeftShiftSwitchesFromBloomToTheBasePass() {
        Start();
        dynamic baseTexture = Field(Field(Scene, "bloom"), "effect").Parameters["BaseTexture"];
        // After the first frame the bloom effect holds the renderer's colour map as BaseTexture,
        // which shows that bloom drew.
        Assert.Same(ForwardRenderer.GetInstance().ColorMap, baseTexture.Value);
        Hold(Keys.LeftShift);
        baseTexture.SetValue(null);
        // Clearing the parameter and turning the back buffer white leaves marks that show whether
        // bloom or the base pass draws on the next tick.
        System.Drawing.Graphics.FromImage(game.GraphicsDevice.Back).Clear(System.Drawing.Color.White);
        game.Tick();
        // Bloom did not run; the base pass drew the black colour map over the window.
        Assert.Null(baseTexture.Value);
        // -16777216 is opaque black in ARGB.
        Assert.Equal(-16777216, Pixel(400, 300));
    }

    [Fact]
    public void EscapeEndsTheGame() {
        Start();
        bool closing = false;
        Window.FormClosing += delegate { closing = true; };
        Hold(Keys.Escape);
        Assert.True(closing);
    }

    [Fact]
    public void KeysMoveAndTurnTheCameraOnlyWhileControlIsEnabled() {
        Start();
        SpectatorCamera camera = Camera;
        V view = V.Normalize(camera.lookAt - camera.Position), start = camera.Position;
        Hold(Keys.W);
        // Ten updates of 1/60 s at a speed of one along the view, then across it.
        Assert.Equal(0, V.Distance(camera.Position, start + view * (10 / 60f)), 4);
        start = camera.Position;
        Hold(Keys.D);
        Assert.Equal(10 / 60f, V.Distance(camera.Position, start), 4);
        // A zero dot product with the old view direction means D moved the camera sideways only.
        Assert.Equal(0, V.Dot((V)camera.Position - start, view), 4);
        start = camera.Position;
        Hold(Keys.Left);
        // Left only turns the camera: its position stays and its view direction changes.
        Assert.Equal<V>(start, camera.Position);
        Assert.NotEqual<V>(view, V.Normalize(camera.lookAt - camera.Position));
        camera.ControlEnable = false;
        V[] before = { camera.Position, camera.lookAt };
        Hold(Keys.W, Keys.A, Keys.Up);
        // With ControlEnable off, neither point moves, whatever keys are held.
        Assert.Equal(before, new V[] { camera.Position, camera.lookAt });
    }

    [Fact]
    public void PadOneGetsTheOnlyUnitAndItsTriggerScalesTheLightRange() {
        // Pad one is connected with the left trigger half pulled, so the scene builds a pad unit
        // for player one only.
        GamePad.States[0] = new GamePadState { IsConnected = true, Triggers = { Left = 0.5f } };
        Start();
        Assert.Throws<KeyNotFoundException>(() => ControlManager.getInstance().PlayerControls(PlayerIndex.Two));
        // The expected values fit a range of 90 × (1 − trigger): 0.5 gives 45 and 0 gives 90.
        Assert.All(Lights, light => Assert.Equal(45, light.Range));
        GamePad.States[0].Triggers.Left = 0;
        game.Tick();
        Assert.All(Lights, light => Assert.Equal(90, light.Range));
    }

    [Fact]
    public void SceneTurnsJumbleAndDriftsEachLightAboutTheOrigin() {
        Start();
        Matrix jumble = Element("Jumble").WorldMatrix;
        V[] before = Lights.Select(light => (V)light.LightPosition).ToArray();
        game.Tick();
        // One tick turns Jumble by a yaw of 0.0025 radians.
        Assert.Equal(jumble * Matrix.CreateFromYawPitchRoll(0.0025f, 0, 0), Element("Jumble").WorldMatrix);
        for (int i = 0; i < 30; i++) {
            Assert.NotEqual<V>(before[i], Lights[i].LightPosition);
            // An unchanged distance from the origin, to three places, means each light turned
            // about the origin instead of moving away from it.
            Assert.Equal(before[i].Length(), ((V)Lights[i].LightPosition).Length(), 3);
        }
        Assert.Equal(new Vector3(0, -150, 0), Element("Landscape").Position);
        // Both models took the standard material; only Landscape's copy lost its ambient colour.
        Assert.Equal(new[] { 0, 0.1f, 0.1f }, new[] { Element("Landscape").Material, Element("Jumble").Material, Material.StandardMaterials[0] }.Select(m => m.AmbientColor.X));
    }

    [Fact]
    public void KeysOneAndTwoPullTheTriggersUntilReleased() {
        Start();
        // The keys are held without Hold, so the next tick sees them pressed and the one after
        // sees them released.
        Keyboard.Held.UnionWith(new[] { Keys.D1, Keys.D2 });
        game.Tick();
        // Both triggers fully pulled give a range of 0 and a falloff of 7.1; once released, the
        // range returns to 90 and the falloff to 3.1.
        Assert.All(Lights, light => Assert.Equal(new[] { 0, 7.1f }, new[] { light.Range, light.FallOff }));
        Keyboard.Held.Clear();
        game.Tick();
        Assert.All(Lights, light => Assert.Equal(new[] { 90, 3.1f }, new[] { light.Range, light.FallOff }));
    }
}
