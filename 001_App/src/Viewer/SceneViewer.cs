using Geometry;
using ValviVan.GaltaRa;

namespace Viewer
{
    /// <summary>
    /// The engine's host control under the Viewer's name; its Controller is the scene it shows.
    /// </summary>
    public sealed class SceneViewer : RenderOptions
    {
        public Scene Controller
        {
            get { return Scene; }
        }
    }

    /// <summary>
    /// The Viewer's standard views, which are the engine's view kinds.
    /// </summary>
    public enum ViewCommand
    {
        IsoSE = ElementKind.Unknown,
        Left = ElementKind.Vertex,
        Right = ElementKind.Edge,
        Front = ElementKind.Face,
        Back = ElementKind.Cell,
        Top = ElementKind.Layer,
        Bottom = ElementKind.Group
    }

    /// <summary>
    /// The scene's camera commands under the Viewer's names.
    /// </summary>
    public static class SceneCommands
    {
        public static void SetStandardView(this Scene scene, ViewCommand view, bool fit)
        {
            scene.ApplyTransform((ElementKind)view, fit);
        }

        public static void ViewFit(this Scene scene)
        {
            scene.Update();
        }
    }
}
