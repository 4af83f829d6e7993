/*
 * Holds plane points, triangles and a polygon outline, and cuts the outline into triangles by ear
 * clipping. Triangulate copies the polygon's points, finds their winding from the signed shoelace
 * sum, and then removes one vertex per pass. A collinear vertex is dropped, and a convex vertex
 * whose triangle holds no other remaining vertex becomes a triangle. Triangles are stored
 * counterclockwise, and the polygon's Triangles list is cleared and refilled while its Points stay
 * as given.
 */
using System.Collections.Generic;

namespace Geometry
{
    /// <summary>
    /// A point of the plane, with the pairs (edges) that end at it.
    /// </summary>
    public class IPoint
    {
        private readonly List<PointPair> _pairs = new List<PointPair>();

        public IPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>
        /// Pairs are ordered by Y first, then by X.
        /// </summary>
        public double Longitude
        {
            get { return Y; }
        }

        public double Latitude
        {
            get { return X; }
        }

        public IList<PointPair> Pairs
        {
            get { return _pairs; }
        }

        public void AddPair(PointPair pair)
        {
            _pairs.Add(pair);
        }
    }

    /// <summary>
    /// A triangle of three points, counterclockwise.
    /// </summary>
    public class ITriangle
    {
        public ITriangle(IPoint a, IPoint b, IPoint c)
        {
            Vertices = new[] { a, b, c };
        }

        public IPoint[] Vertices { get; private set; }
    }

    /// <summary>
    /// A simple polygon given by its outline, and the triangles that Triangulator cuts it into.
    /// </summary>
    public sealed class Polygon
    {
        public Polygon(IEnumerable<PointNode> points)
        {
            Points = new List<IPoint>(points);
            Triangles = new List<ITriangle>();
        }

        public IList<IPoint> Points { get; private set; }

        public IList<ITriangle> Triangles { get; private set; }
    }

    /// <summary>
    /// Cuts a simple polygon, of either winding, into triangles by clipping ears.
    /// </summary>
    public static class Triangulator
    {
        public static void Triangulate(Polygon polygon)
        {
            var points = new List<IPoint>(polygon.Points);
            // Sums the shoelace terms, which give twice the signed area, positive for
            // counterclockwise. For the square (0,0),(1,0),(1,1),(0,1) the terms are 0, 1, 1 and
            // 0, so area is 2.
            double area = 0;
            for (int i = 0; i < points.Count; i++)
            {
                IPoint a = points[i], b = points[(i + 1) % points.Count];
                area += a.X * b.Y - b.X * a.Y;
            }
            if (points.Count < 3 || System.Math.Abs(area) < PolygonMath.Epsilon)
                throw new System.ArgumentException("The polygon has no area.");
            // Multiplying by sign makes every cross product below read as if the outline were
            // counterclockwise, so one test serves both windings.
            double sign = area > 0 ? 1 : -1;
            polygon.Triangles.Clear();
            while (points.Count > 3)
            {
                bool clipped = false;
                for (int i = 0; i < points.Count && !clipped; i++)
                {
                    IPoint a = points[(i + points.Count - 1) % points.Count], b = points[i], c = points[(i + 1) % points.Count];
                    // A turn above Epsilon means b is convex and may be the tip of an ear.
                    double turn = sign * Cross(a, b, c);
                    if (turn <= PolygonMath.Epsilon)
                    {
                        // A vertex on a straight run is dropped; a reflex vertex waits.
                        if (System.Math.Abs(turn) <= PolygonMath.Epsilon)
                        {
                            points.RemoveAt(i);
                            clipped = true;
                        }
                        continue;
                    }
                    // Inside counts the triangle's edges as inside, so a remaining vertex touching
                    // the candidate triangle also keeps it from being clipped.
                    if (points.Exists(p => p != a && p != b && p != c && Inside(p, a, b, c, sign)))
                        continue;
                    // For clockwise input, b and c are swapped so that the stored triangle is
                    // counterclockwise.
                    polygon.Triangles.Add(sign > 0 ? new ITriangle(a, b, c) : new ITriangle(a, c, b));
                    points.RemoveAt(i);
                    clipped = true;
                }
                // A full pass that removes neither an ear nor a straight-run vertex ends with an
                // exception.
                if (!clipped)
                    throw new System.ArgumentException("The polygon is not simple.");
            }
            // The last three points form a triangle unless they are collinear.
            if (points.Count == 3 && System.Math.Abs(Cross(points[0], points[1], points[2])) > PolygonMath.Epsilon)
                polygon.Triangles.Add(sign > 0 ? new ITriangle(points[0], points[1], points[2]) : new ITriangle(points[0], points[2], points[1]));
        }

        private static double Cross(IPoint a, IPoint b, IPoint c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }

        private static bool Inside(IPoint p, IPoint a, IPoint b, IPoint c, double sign)
        {
            return sign * Cross(a, b, p) >= 0 && sign * Cross(b, c, p) >= 0 && sign * Cross(c, a, p) >= 0;
        }
    }
}
