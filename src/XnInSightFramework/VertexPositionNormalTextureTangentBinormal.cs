/*
 * Describes a vertex layout of position, normal, texture coordinate, tangent and binormal, all in
 * stream 0 with usage index 0.
 */
using Microsoft.Xna.Framework.Graphics;

namespace XnInSightFramework
{
    public struct VertexPositionNormalTextureTangentBinormal
    {
        /// <summary>
        /// Each Vector3 takes 12 bytes and the Vector2 takes 8, giving offsets 0, 12, 24, 32 and
        /// 44, so each vertex ends at byte 56.
        /// </summary>
        public static readonly VertexElement[] VertexElements = {
            Element(0, VertexElementFormat.Vector3, VertexElementUsage.Position),
            Element(12, VertexElementFormat.Vector3, VertexElementUsage.Normal),
            Element(24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate),
            Element(32, VertexElementFormat.Vector3, VertexElementUsage.Tangent),
            Element(44, VertexElementFormat.Vector3, VertexElementUsage.Binormal)
        };

        private static VertexElement Element(short offset, VertexElementFormat format, VertexElementUsage usage) {
            return new VertexElement(0, offset, format, VertexElementMethod.Default, usage, 0);
        }
    }
}
