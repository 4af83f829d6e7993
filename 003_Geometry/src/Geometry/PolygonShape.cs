using System;
using System.Drawing;
using System.Linq;

namespace Geometry
{
  /// <summary>
  /// Stores the points of a planar contour.
  /// </summary>
  internal sealed class PolygonShape
  {
    public PolygonShape()
    {
    }

    private SlimDX.Vector3[] points;

    /// <summary>
    /// Get how many points are there.
    /// </summary>
    /// <returns> Returns how many points are there, or 0 if there are fewer than 3.</returns>
    public uint PointCount()
    {
      // All readers go through this count, so a contour of 0, 1 or 2 points behaves as empty:
      // Translate, Rotate and GetSize do nothing, and the getters and Triangulate return null.
      if (points== null)
      {
        return 0;
      }
      if (points.Count() < 3)
      {
        return 0;
      }
      return (uint)points.Count();
    }

    /// <summary>
    /// Get the indices based on the shape of the points.
    /// </summary>
    /// <returns> Returns the triangle indices. If there are fewer than 3 points or no triangles, return null.</returns>
    public int[] Triangulate()
    {
      uint c = PointCount();
      if (c == 0) return null;
      TriangulationSite[] sites = new TriangulationSite[c];
      for (int i = 0; i < c; ++i)
        sites[i] = new TriangulationSite(points[i].X, points[i].Y, i);
      Triangulator2 triangulator = new Triangulator2(sites);
      triangulator.Triangulate();
      if (triangulator.TriangleCount <= 0)
        return null;
      // Three indices per triangle, in the order the triangulator reports them.
      var indices = new int[triangulator.TriangleCount * 3];
      for (int i = 0, index = 0; i < triangulator.TriangleCount; ++i)
      {
        indices[index++] = triangulator.GetTriangle(i)[0].Index;
        indices[index++] = triangulator.GetTriangle(i)[1].Index;
        indices[index++] = triangulator.GetTriangle(i)[2].Index;
      }
      return indices;
    }

    /// <summary>
    /// Translates the contour.
    /// </summary>
    /// <param name="offset"> The distance to be translated.</param>
    public void Translate(SlimDX.Vector3 offset)
    {
      uint c = PointCount();
      if (c > 0)
      {
        for (int i = 0; i < c; ++i)
          points[i] += offset;
      }
    }

    /// <summary>
    /// Get the size of the shape which is determined by the points. The coordinates will be assumed as an object which is parallel to the plane parallel to x-y plane of the 3D space.
    /// </summary>
    /// <returns> Returns the size of the shape.</returns>
    public SizeF GetSize()
    {
      SizeF size = new SizeF(0, 0);
      uint c = PointCount();
      if (c > 0)
      {
        float maxX, minX, maxY, minY;
        // Starting at the extremes lets the first point set both bounds; with at least 3 points
        // they are always replaced, so the result never keeps these sentinels.
        maxX = maxY = float.MinValue;
        minX = minY = float.MaxValue;
        for (int i = 0; i < c; ++i)
        {
          maxX = Math.Max(maxX, points[i].X);
          minX = Math.Min(minX, points[i].X);
          maxY = Math.Max(maxY, points[i].Y);
          minY = Math.Min(minY, points[i].Y);
        }
        size.Width = maxX - minX;
        size.Height = maxY - minY;
      }
      return size;
    }

    /// <summary>
    /// Sets the points of the contour from the specified 2D points.
    /// </summary>
    /// <param name="sourcePoints">The points of the contour.</param>
    public void SetFromPoints(System.Drawing.PointF[] sourcePoints, SlimDX.Vector3 corner1, SlimDX.Vector3 corner2, SlimDX.Vector3 corner3, SlimDX.Vector3 corner4)
    {
      // The four corner arguments are never read; only the 2D points are copied, and Z stays 0 for
      // every point.
      points = new SlimDX.Vector3[sourcePoints.Count()];

      for (int i = 0; i < sourcePoints.Count(); i++)
      {
        points[i].X = sourcePoints[i].X;
        points[i].Y = sourcePoints[i].Y;
      }
    }

    /// <summary>
    /// Sets the points of the contour from the specified 2D points, rotated in the x-y plane and placed at the given depth.
    /// </summary>
    /// <param name="sourcePoints">The points of the contour.</param>
    /// <param name="angle">The rotation angle in the x-y plane.</param>
    /// <param name="depth">The Z value of every point.</param>
    public void SetFromPointsAndDepth(System.Drawing.PointF[] sourcePoints, float angle, float depth)
    {
      points = new SlimDX.Vector3[sourcePoints.Count()];

      for (int i = 0; i < sourcePoints.Count(); i++)
      {
        points[i].X = sourcePoints[i].X;
        points[i].Y = sourcePoints[i].Y;
        points[i].Z = depth;
        // The rotation happens after the copy, so it turns about the origin, not about the
        // contour's centre.
        GeometryMath.RotatePairByAngle(ref points[i].X, ref points[i].Y, angle);
      }
    }

    /// <summary>
    /// Rotates the contour by the specified quaternion.
    /// </summary>
    /// <param name="rotation">The quaternion.</param>
    public void Rotate(SlimDX.Quaternion rotation)
    {
      uint c = PointCount();
      if (c > 0)
      {
        var result = SlimDX.Vector3.Zero;
        for (int i = 0; i < c; ++i)
        {
          // The rotated value goes into a temporary first and is written back as a whole vector.
          GeometryMath.RotateVectorByQuaternion(rotation, points[i], out result);
          points[i] = result;
        }
      }
    }

    /// <summary>
    /// Create a rectangle rotated by the specified angle and quaternion, then offset along Z.
    /// </summary>
    public void CreateQuad(float width, float height, float angle, float depth, SlimDX.Quaternion rotation)
    {
      // Builds the quad flat at Z = 0 first so the quaternion rotates it about the origin; the
      // depth is added afterwards so it moves along world Z instead of being rotated with the
      // shape.
      CreateQuad(width, height, angle, 0);
      Rotate(rotation);
      for(int i = 0; i < points.Count(); ++i)
      {
        points[i].Z += depth;
      }
    }

    /// <summary>
    /// Create a rectangle centred on the origin and rotated by the specified angle.
    /// </summary>
    /// <param name="width">The width of the rectangle.</param>
    /// <param name="height">The height of the rectangle.</param>
    /// <param name="angle">The rotation angle in the x-y plane.</param>
    /// <param name="depth">Global Z data.</param>
    public void CreateQuad(float width, float height, float angle, float depth)
    {
      uint c = 4;
      // This replaces the whole contour, so any earlier points are dropped.
      points = new SlimDX.Vector3[c];
      // Corners run top-left, top-right, bottom-right, bottom-left, which is clockwise when Y
      // points up.
      points[0].X = - width / 2;
      points[0].Y = height / 2;
      points[0].Z = depth;

      points[1].X = width / 2;
      points[1].Y = height / 2;
      points[1].Z = depth;

      points[2].X = width / 2;
      points[2].Y = - height / 2;
      points[2].Z = depth;

      points[3].X = - width / 2;
      points[3].Y = - height / 2;
      points[3].Z = depth;
      for (int i = 0; i < 4; ++i)
      {
        GeometryMath.RotatePairByAngle(ref points[i].X, ref points[i].Y, angle);
      }
    }

    /// <summary>
    /// Create a circle contour.
    /// </summary>
    /// <param name="radius">The radius of the circle.</param>
    /// <param name="pointCount">Number points to create.</param>
    /// <param name="startAngle">The angle in degrees of the first point.</param>
    public void CreateCircle(float radius, uint pointCount, float startAngle)
    {
      points = new SlimDX.Vector3[pointCount];
      FillCirclePoints(points, radius, pointCount, startAngle);
    }

    private void FillCirclePoints(SlimDX.Vector3[] target, float radius, uint pointCount, float startAngle)
    {
      // pointCount of zero gives an infinite step, but the loop then runs no times. Example: 4
      // points give a 90 degree step.
      float angleStep = 360.0f / pointCount;
      float angle = startAngle;
      for (uint i = 0; i < pointCount; ++i)
      {
        // Sin for X and Cos for Y put angle 0 on the positive Y axis, and increasing angles move
        // clockwise toward positive X.
        target[i].X = radius * (float)Math.Sin(GeometryUtils.ToRadians(angle));
        target[i].Y = radius * (float)Math.Cos(GeometryUtils.ToRadians(angle));
        target[i].Z = 0.0f;
        angle += angleStep;
      }
    }

    /// <summary>
    /// Get the points of the contour. Offset them by the specified value.
    /// </summary>
    /// <param name="offset">The specified offset value.</param>
    /// <returns> Returns the points of the contour.</returns>
    public SlimDX.Vector3[] GetTranslatedPoints(SlimDX.Vector3 offset)
    {
      uint c = PointCount();
      if (c == 0) return null;
      var result = new SlimDX.Vector3[c];

      for (uint i = 0; i < c; ++i)
      {
        result[i].X = offset.X + points[i].X;
        result[i].Y = offset.Y + points[i].Y;
        result[i].Z = offset.Z + points[i].Z;
      }
      return result;
    }

    /// <summary>
    /// Get the points of the contour.
    /// </summary>
    /// <returns> Returns the points of the contour.</returns>
    public SlimDX.Vector3[] GetPoints()
    {
      uint c = PointCount();
      if (c == 0) return null;
      // Returns a new array, so changes to the result do not affect the contour.
      var result = new SlimDX.Vector3[c];

      for (uint i = 0; i < c; ++i)
      {
        result[i].X = points[i].X;
        result[i].Y = points[i].Y;
        result[i].Z = points[i].Z;
      }
      return result;
    }

    /// <summary>
    /// Get the perimeter of the contour based on the shape.
    /// </summary>
    /// <returns> Returns the perimeter of the contour.</returns>
    public float GetPerimeter()
    {
      float perimeter = 0;
      // Sums the open chain of edges; the closing edge from the last point back to the first is
      // added after the loop. With no points this throws, because points is null or the index
      // below is -1.
      for (int i = 0; i < points.Count() - 1; ++i)
      {
        var edge = points[i + 1] - points[i];
        perimeter += edge.Length();
      }
      // Closes the contour. Example: a 2 by 1 rectangle gives 2 + 1 + 2 from the chain plus 1
      // here, so 6.
      perimeter += (points[points.Count() - 1] - points[0]).Length();
      return perimeter;
    }
  }
}
