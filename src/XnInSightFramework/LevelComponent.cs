/*
 * A model placed in the level with its own world matrix and material. LoadContent loads the model
 * and can check that its indices stay within each mesh part. Draw sets every effect's parameters
 * from the camera, the material and the full light list held by LightManager, then draws each
 * mesh. LoadContent and the Material setter must both run before Draw, which uses the model and
 * the material.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace XnInSightFramework
{
    public enum TestCorrectness { CHECK_INDICES }

    public class LevelComponent
    {
        private String assetName;
        private TestCorrectness tests;
        private Model model;
        private Material material;

        /// <summary>
        /// Position reads and writes the translation of this matrix, leaving its rotation and scale
        /// as they are.
        /// </summary>
        public Matrix WorldMatrix = Matrix.Identity;

        public LevelComponent(string assetName, TestCorrectness tests) {
            this.assetName = assetName;
            this.tests = tests;
        }

        public Vector3 Position {
            get { return WorldMatrix.Translation; }
            set { WorldMatrix.Translation = value; }
        }

        // The component keeps a copy, so changing it leaves the given material as it was.
        public Material Material {
            get { return material; }
            // A null value throws NullReferenceException. The copy is fully separate because
            // Material holds only value-type fields.
            set { material = value.Clone(); }
        }

        public void LoadContent(ContentManager content) {
            model = content.Load<Model>(assetName);
            if (tests != TestCorrectness.CHECK_INDICES)
                return;
            foreach (ModelMesh mesh in model.Meshes) {
                // Reads the buffer as 16-bit indices, so its size in bytes halved gives the count.
                short[] indices = new short[mesh.IndexBuffer.SizeInBytes / 2];
                mesh.IndexBuffer.GetData(indices);
                foreach (ModelMeshPart part in mesh.MeshParts)
                    for (int i = part.StartIndex; i < part.StartIndex + part.PrimitiveCount * 3; i++)
                        if ((ushort)indices[i] >= part.NumVertices)
                            throw new InvalidOperationException(assetName + ": an index lies outside its mesh part");
            }
        }

        public void Draw(SpectatorCamera camera) {
            // Fetched once per Draw, so every effect gets the lights as they stand at this call.
            List<Light> lights = LightManager.GetInstance().Lights;
            foreach (ModelMesh mesh in model.Meshes) {
                foreach (Effect effect in mesh.Effects) {
                    EffectParameterCollection p = effect.Parameters;
                    p["World"].SetValue(WorldMatrix);
                    p["View"].SetValue(camera.View);
                    p["Projection"].SetValue(camera.Projection);
                    p["AmbientColor"].SetValue(material.AmbientColor);
                    p["DiffuseColor"].SetValue(material.DiffuseColor);
                    p["SpecularColor"].SetValue(material.SpecularColor);
                    p["SpecularPower"].SetValue(material.SpecularPower);
                    // The four light arrays are rebuilt for each effect, and each has as many
                    // entries as there are lights.
                    p["LightPositions"].SetValue(lights.ConvertAll(l => l.LightPosition).ToArray());
                    p["LightColors"].SetValue(lights.ConvertAll(l => l.LightColor.ToVector4()).ToArray());
                    p["LightRanges"].SetValue(lights.ConvertAll(l => l.Range).ToArray());
                    p["LightFallOffs"].SetValue(lights.ConvertAll(l => l.FallOff).ToArray());
                }
                // Runs after every effect of the mesh has its parameters set.
                mesh.Draw();
            }
        }
    }
}
