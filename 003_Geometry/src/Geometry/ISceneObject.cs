/*
 * Declares the contract for a rendered scene object: its graphics device, host RenderOptions,
 * ArcBallController, selection and label colors, four background corner colors, default view
 * angles and a world matrix. Calls cover device setup through InitDevice, drawing through
 * RenderFrame and Render, refresh and its freezing, bounds, updates, transforms by ElementKind,
 * sharing scene objects with another instance, and disposal, with a Disposed event.
 */
using SlimDX;
using System.Resources;
using SlimDX.Direct3D9;
using System.Windows.Forms;
using System.Drawing;

namespace Geometry
{
    public interface ISceneObject
    {
        GraphicsDevice Device { get; set; }
        RenderOptions Host { get; set; }
        ArcBallController ArcBall { get; }
        Color SelectionColor { get; set; }
        SceneObjectList SceneObjects { get; set; }
        Vector3 DefaultViewAngles { get; set; }
        Color ColorBackgroundTopLeft { get; set; }
        Color ColorBackgroundTopRight { get; set; }
        Color ColorBackgroundBottomLeft { get; set; }
        Color ColorBackgroundBottomRight { get; set; }
        Color LabelColor { get; set; }
        bool AnimateSelection { get; set; }
        bool DrawLabels { get; set; }
        bool ShowBackground { get; set; }
        bool CanBeTied { get; set; }
        Matrix WorldMatrix { get; set; }
        bool InitDevice(GraphicsDevice device); void Refresh();
        void RenderFrame(RenderOptions host);
        void Render();
        void FreezeRefresh(bool freeze);
        BoundingBox GetBounds();
        void Update();
        void ShareSceneObjects(ISceneObject other);
        void ApplyTransform(ElementKind kind, bool recursive);
        void Dispose();
        event SceneLoadedHandler Disposed;
    }
}
