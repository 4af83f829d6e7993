using System;
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    /// <summary>
    /// A numbered point of a contour to be triangulated.
    /// </summary>
    public sealed class TriangulationSite
    {
        public TriangulationSite()
        {
        }

        public TriangulationSite(float x, float y, int index)
        {
            X = x;
            Y = y;
            Index = index;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public int Index { get; private set; }

        public bool LiesOn(LineSegment segment)
        {
            return segment.ClassifyPoint(this) == 0;
        }
    }

    /// <summary>
    /// The straight line through two sites.
    /// </summary>
    public class Shape
    {
        private readonly TriangulationSite _first;
        private readonly TriangulationSite _second;

        public Shape(TriangulationSite first, TriangulationSite second)
        {
            _first = first;
            _second = second;
        }

        /// <summary>
        /// The direction from the first site to the second, in radians.
        /// </summary>
        public double Angle()
        {
            return Math.Atan2(_second.Y - _first.Y, _second.X - _first.X);
        }

        public bool IsHorizontal()
        {
            return Math.Abs(_second.Y - _first.Y) < Tolerance.Epsilon;
        }
    }

    /// <summary>
    /// Triangulates a contour of sites with Triangulator; a contour that cannot be cut gives no
    /// triangles.
    /// </summary>
    public sealed class Triangulator2
    {
        private readonly TriangulationSite[] _sites;
        private readonly List<TriangulationSite[]> _triangles = new List<TriangulationSite[]>();

        public Triangulator2(TriangulationSite[] sites)
        {
            _sites = sites;
        }

        public int TriangleCount
        {
            get { return _triangles.Count; }
        }

        public TriangulationSite[] GetTriangle(int index)
        {
            return _triangles[index];
        }

        public void Triangulate()
        {
            _triangles.Clear();
            var nodes = _sites.Select(site => new PointNode(site.X, site.Y)).ToList();
            var polygon = new Polygon(nodes);
            try
            {
                Triangulator.Triangulate(polygon);
            }
            catch (ArgumentException)
            {
                return;
            }
            foreach (ITriangle triangle in polygon.Triangles)
                _triangles.Add(triangle.Vertices.Select(v => _sites[nodes.IndexOf((PointNode)v)]).ToArray());
        }
    }

    /// <summary>
    /// A node of an ordered chain of points, keyed by the point's X.
    /// </summary>
    public sealed class TreeNode
    {
        public TreeNode(IPoint point)
        {
            Point = point;
            Key = point.X;
        }

        public double Key;
        public TreeNode Next;
        public TreeNode Previous;
        public IPoint Point;
    }

    /// <summary>
    /// What an outline draws its edges into.
    /// </summary>
    public interface IChild
    {
        object CreateEdge(IPoint from, IPoint to);
    }

    /// <summary>
    /// A closed outline through points; drawing it makes one edge between each point and the next.
    /// </summary>
    public class Outline
    {
        public Outline(List<IPoint> points)
        {
            Points = points;
        }

        public IList<IPoint> Points { get; private set; }

        public virtual QualityLevel Kind
        {
            get { return QualityLevel.Low; }
        }

        public virtual void Draw(IChild target)
        {
            for (int i = 0; i < Points.Count; i++)
                target.CreateEdge(Points[i], Points[(i + 1) % Points.Count]);
        }
    }

    /// <summary>
    /// A shape drawn straight on the device, outside a scene's object list.
    /// </summary>
    public abstract class SceneObject2
    {
        public enum AnimationMode
        {
            None
        }

        public bool IsVisible { get; set; }

        public abstract void Update();
        public abstract void Draw(GraphicsDevice device);
        public abstract void Animate(GraphicsDevice device, float elapsed, AnimationMode mode);
        public abstract void HitTest(SlimDX.Matrix world, SlimDX.Matrix view, SlimDX.Matrix projection, GraphicsDevice device, float x, float y, out float distance);
        public abstract void SetBounds(GraphicsDevice device, float x, float y, float width, float height);
        public abstract void GetBounds(ref SlimDX.BoundingBox bounds);
    }
}
