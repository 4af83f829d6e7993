using System.Drawing;
using Bravoro.Attributes;
using Licensing;
using SlimDX;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using ValviVan.GaltaRa.Specific;
using Visio = Microsoft.Office.Interop.Visio;

namespace Bravoro.Factory
{
    /// <summary>
    /// Makes the object of a one-dimensional connector glued to two shapes: a group with a marker
    /// for each end, each marker following the object of the shape its end is glued to. The
    /// synchronizer then joins the two markers with a connection.
    /// </summary>
    [ShapeClass(-1, -4)]
    internal sealed class ConnectorMaker : IMaker
    {
        public SceneObject Create(Visio.Shape shape)
        {
            if (shape.Connects.Count < 2)
                return null;
            DiagramSynchronizer synchronizer = VisioSession.DocumentInfos[shape.Document];
            SceneObject source = synchronizer.GetSceneObject(shape.Connects[1].ToSheet);
            SceneObject target = synchronizer.GetSceneObject(shape.Connects[2].ToSheet);
            if (source == null || target == null)
                return null;

            float multiplier;
            float diameter = shape.ContainingPage.GetPageScale(out multiplier);
            Color color = shape.GetFillColor(true);
            if (color == SceneObject.NoColor)
                color = Color.Yellow;
            string id = shape.GetShapeUniqueId();
            var connector = new Group(id, Vector3.Zero, Vector3.Zero) { Tag = StringTable.GetString2(4156), Color = color };
            var start = new Sphere(id + "_1", diameter, 10, Vector3.Zero, color) { NetParent = source };
            var end = new Sphere(id + "_2", diameter, 10, Vector3.Zero, color) { NetParent = target };
            connector.Satellites.Add(start);
            connector.Satellites.Add(end);
            connector[StringTable.GetString2(4189)] = start;
            connector[StringTable.GetString2(4198)] = end;
            return connector;
        }

        public bool IsTypeOf(Visio.Shape shape)
        {
            return shape.GetShapeClass().Equals(new ShapeClass(-1, -4));
        }
    }
}
