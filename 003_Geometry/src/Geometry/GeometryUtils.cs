using System;
using SlimDX;
using SlimDX.Direct3D9;

namespace Geometry
{
    /// <summary>
    /// Angle constants, clamping and the screen projection used by the camera, picking and labels.
    /// </summary>
    public static class GeometryUtils
    {
        public const float Pi = (float)Math.PI;
        public const float PiOver2 = (float)(Math.PI / 2);
        public const float TwoPi = (float)(Math.PI * 2);

        /// <summary>
        /// Field of view; the projection uses half of it as the vertical angle.
        /// </summary>
        public const float FOV = PiOver2;

        public static T Clamp<T>(T value, T min, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }

        public static float DegreesToRadians(float degrees)
        {
            return degrees * Pi / 180f;
        }

        public static float ToRadians(float degrees)
        {
            return DegreesToRadians(degrees);
        }

        public static float RadiansToDegrees(float radians)
        {
            return radians * 180f / Pi;
        }

        /// <summary>
        /// Maps a point from object space to the viewport: x and y in pixels, z in MinZ..MaxZ.
        /// </summary>
        public static Vector3 Project(Viewport viewport, Vector3 point, Matrix projection, Matrix view, Matrix world)
        {
            Vector3 v = Vector3.TransformCoordinate(point, world * view * projection);
            return new Vector3(viewport.X + (1f + v.X) * viewport.Width / 2f,
                               viewport.Y + (1f - v.Y) * viewport.Height / 2f,
                               viewport.MinZ + v.Z * (viewport.MaxZ - viewport.MinZ));
        }

        /// <summary>
        /// The inverse of Project: a viewport point with its depth back to object space.
        /// </summary>
        public static Vector3 Unproject(Viewport viewport, Vector3 point, Matrix projection, Matrix view, Matrix world)
        {
            var v = new Vector3(2f * (point.X - viewport.X) / viewport.Width - 1f,
                                1f - 2f * (point.Y - viewport.Y) / viewport.Height,
                                (point.Z - viewport.MinZ) / (viewport.MaxZ - viewport.MinZ));
            return Vector3.TransformCoordinate(v, Matrix.Invert(world * view * projection));
        }
    }
}
