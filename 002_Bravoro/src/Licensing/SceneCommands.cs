using System;
using Geometry;
using SlimDX;
using ValviVan.GaltaRa;

namespace Licensing
{
    /// <summary>
    /// The add-in's views, which are the engine's view kinds.
    /// </summary>
    public enum ViewPreset
    {
        Default = ElementKind.Unknown,
        Left = ElementKind.Vertex,
        Right = ElementKind.Edge,
        Front = ElementKind.Face,
        Back = ElementKind.Cell,
        Behind = ElementKind.Cell,
        Top = ElementKind.Layer,
        Bottom = ElementKind.Group
    }

    /// <summary>
    /// The scene's commands under the names the add-in gives them.
    /// </summary>
    public static class SceneCommands
    {
        public static void ApplyViewPreset(this Scene scene, ViewPreset view, bool fit)
        {
            scene.ApplyTransform((ElementKind)view, fit);
        }

        public static void FitSceneToScreen(this Scene scene)
        {
            scene.Update();
        }

        public static void RedrawScene(this Scene scene)
        {
            scene.Refresh();
        }

        /// <summary>
        /// Shows the objects of another window's scene in this one.
        /// </summary>
        public static void ShareScene(this Scene scene, Scene other)
        {
            scene.ShareSceneObjects(other);
        }

        /// <summary>
        /// Holds back repaints while true; each true is matched by a false.
        /// </summary>
        public static void SetActive(this Scene scene, bool hold)
        {
            scene.FreezeRefresh(hold);
        }

        /// <summary>
        /// Draws one frame of the scene into the device's current render target.
        /// </summary>
        public static void Render(this Scene scene, RenderOptions host)
        {
            host.Render();
        }
    }

    internal static class ArcBallDefaults
    {
        internal static float DefaultViscosity
        {
            get { return ArcBallController.DefaultViscosity; }
        }

        /// <summary>
        /// The spin slows more gently, so the scene keeps turning after a drag.
        /// </summary>
        internal static float AutoRotateViscosity
        {
            get { return ArcBallController.DefaultDecay; }
        }
    }

    internal static class Constants
    {
        internal const float Zero = 0f;
        internal const float Pi = (float)Math.PI;
        internal const float HalfPi = (float)(Math.PI / 2);

        /// <summary>
        /// The half turn of a flipped door or window.
        /// </summary>
        internal const float FlipAngle = Pi;

        internal static float Clamp(float value, float min, float max)
        {
            return GeometryUtils.Clamp(value, min, max);
        }

        internal static float RadiansToDegrees(float radians)
        {
            return GeometryUtils.RadiansToDegrees(radians);
        }

        internal static float DegreesToRadians(float degrees)
        {
            return GeometryUtils.DegreesToRadians(degrees);
        }
    }

    internal static class VectorMath
    {
        /// <summary>
        /// The component-wise product.
        /// </summary>
        internal static Vector3 Multiply(Vector3 left, Vector3 right)
        {
            return BoundingSphereHelper.Multiply(left, right);
        }
    }

    internal static class DeviceHelper
    {
        internal static SlimDX.Direct3D9.Device GetDevice(GraphicsDevice device)
        {
            return device.InternalDevice;
        }
    }
}
