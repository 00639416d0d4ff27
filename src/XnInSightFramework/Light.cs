/*
 * Point lights and the list that holds them. Constructing a Light adds it to LightManager's list,
 * which LevelComponent.Draw reads for every effect it draws. DrawPointLight draws one shared
 * marker model at each light in that list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace XnInSightFramework
{
    public class Light
    {
        public Vector3 LightPosition;
        public Color LightColor;
        public float Range, FallOff;

        public Light(Vector3 position, Color color, float range, float falloff) {
            LightPosition = position;
            LightColor = color;
            Range = range;
            FallOff = falloff;
            // Nothing here removes a light, so every light constructed stays in the list as long
            // as that LightManager instance does.
            LightManager.GetInstance().Lights.Add(this);
        }
    }

    public class LightManager
    {
        private static LightManager instance;
        private LevelComponent marker;

        public List<Light> Lights = new List<Light>();

        public static LightManager GetInstance() {
            return instance ?? (instance = new LightManager());
        }

        // The marker model at each light, scaled to size and glowing in the light's colour.
        public void DrawPointLight(SpectatorCamera camera, float size) {
            // The marker is made on the first call, with index checking, and needs the game's
            // content manager to be ready by then.
            if (marker == null) {
                marker = new LevelComponent("Models/PointLight", TestCorrectness.CHECK_INDICES);
                marker.LoadContent(XnInSightGame.GetInstance().Content);
                // A new Material has every colour at zero and a SpecularPower of 0; only its
                // ambient colour is set below.
                marker.Material = new Material();
            }
            foreach (Light light in Lights) {
                // Scale comes first, then translation: a size of 5 with a light at (10, 0, 0)
                // scales the model by 5 about its origin, then moves it there.
                marker.WorldMatrix = Matrix.CreateScale(size) * Matrix.CreateTranslation(light.LightPosition);
                // Changes the marker's own copy, since the getter returns the stored material; one
                // marker is recoloured and redrawn for each light.
                marker.Material.AmbientColor = light.LightColor.ToVector4();
                marker.Draw(camera);
            }
        }
    }
}
