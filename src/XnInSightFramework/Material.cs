/*
 * Colour and specular settings that LevelComponent hands to its shaders, plus a table of
 * predefined materials. Clone gives a fully separate copy, since every field is a value type.
 */
using Microsoft.Xna.Framework;

namespace XnInSightFramework
{
    public enum StandardMaterialsEnum { MAT_WHITE_SHINY }

    public class Material
    {
        // Indexed by StandardMaterialsEnum.
        public static Material[] StandardMaterials = {
            new Material { AmbientColor = new Vector4(0.1f, 0.1f, 0.1f, 1), DiffuseColor = new Vector4(1, 1, 1, 1), SpecularColor = new Vector4(1, 1, 1, 1), SpecularPower = 64 }
        };

        public Vector4 AmbientColor, DiffuseColor, SpecularColor;
        public float SpecularPower;

        public Material Clone() {
            return (Material)MemberwiseClone();
        }
    }
}
