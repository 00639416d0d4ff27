// Stand-in for XNA Framework 3.1: its math types, handing the work on to System.Numerics.
using System;
using System.Reflection;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
        public static Vector2 Zero => new Vector2();
    }

    /// <summary>
    /// Defines only +, - and Vector3 times float; XNA's Vector3 also has == and !=, float times
    /// Vector3, division and negation.
    /// </summary>
    public struct Vector3
    {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public static Vector3 Up => new Vector3(0, 1, 0);
        public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.X, v.Y, v.Z);
        public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
        public static Vector3 operator -(Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
        public static Vector3 operator *(Vector3 v, float f) => N.Vector3.Multiply(v, f);
        public static Vector3 Normalize(Vector3 v) => N.Vector3.Normalize(v);
        public static Vector3 Cross(Vector3 a, Vector3 b) => N.Vector3.Cross(a, b);
        public static Vector3 Transform(Vector3 v, Matrix m) => N.Vector3.Transform(v, m.M);
    }

    public struct Vector4
    {
        public float X, Y, Z, W;
        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public static Vector4 Zero => new Vector4();
    }

    public struct Matrix
    {
        internal N.Matrix4x4 M;
        public static implicit operator Matrix(N.Matrix4x4 m) => new Matrix { M = m };
        public static Matrix Identity => N.Matrix4x4.Identity;
        public Vector3 Translation { get => M.Translation; set => M.Translation = value; }
        public static Matrix operator *(Matrix a, Matrix b) => a.M * b.M;
        public static Matrix CreateScale(float scale) => N.Matrix4x4.CreateScale(scale);
        public static Matrix CreateTranslation(Vector3 position) => N.Matrix4x4.CreateTranslation(position);
        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll) => N.Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll);
        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle) => N.Matrix4x4.CreateFromAxisAngle(axis, angle);
        public static Matrix CreateLookAt(Vector3 position, Vector3 target, Vector3 up) => N.Matrix4x4.CreateLookAt(position, target, up);
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float near, float far) => N.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, near, far);
    }

    public static class MathHelper
    {
        public static float ToRadians(float degrees) => degrees * (float)Math.PI / 180;
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
    }

    public struct Color
    {
        public byte R, G, B, A;
        // Each named colour is System.Drawing's colour of that name.
        static Color() {
            foreach (FieldInfo field in typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static)) {
                System.Drawing.Color c = System.Drawing.Color.FromName(field.Name);
                field.SetValue(null, new Color { R = c.R, G = c.G, B = c.B, A = c.A });
            }
        }
        internal System.Drawing.Color ToDrawing() => System.Drawing.Color.FromArgb(A, R, G, B);
        public Vector4 ToVector4() => new Vector4(R / 255f, G / 255f, B / 255f, A / 255f);
        public static readonly Color Black, White, CornflowerBlue, BlueViolet, LightGreen, Crimson, OrangeRed,
            Green, Yellow, AliceBlue, Lime, SkyBlue, Snow, Honeydew, IndianRed, Lavender, Violet, Turquoise,
            YellowGreen, Tomato, Orange, HotPink, ForestGreen, Chartreuse, Coral, Chocolate, DodgerBlue,
            DarkOrchid, BurlyWood, Azure;
    }
}
