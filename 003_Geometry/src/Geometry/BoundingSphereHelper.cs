/*
 * Helpers convert between SlimDX math types, System.Drawing colors and scene objects, and compute
 * ray, segment, line and angle queries used by picking and layout code. GetBounds merges the box
 * of each visible scene object. SphereMesh builds a sphere in three steps: it adds a bottom pole,
 * then rings of vertices, then a top pole. It indexes triangles as a fan at each pole and as quads
 * between rings, and hands the device to SetContext only once all indices are in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;

using SlimDX;
using SlimDX.Direct3D9;
using SlimDX.Windows;

using Geometry;

namespace Geometry{
public static class BoundingSphereHelper{
/// <summary>
/// The sphere encloses the box: it is centred at the midpoint, with half the diagonal as radius.
/// For example, box (0,0,0)-(2,2,2) gives centre (1,1,1) and radius sqrt(12)/2, about 1.732.
/// </summary>
public static SlimDX.BoundingSphere FromBox(this SlimDX.BoundingBox box)
{
  SlimDX.BoundingSphere sphere;
  sphere.Center=SlimDX.Vector3.Lerp(box.Minimum, box.Maximum, 0.5f);
  sphere.Radius=SlimDX.Vector3.Distance(box.Minimum, box.Maximum)*0.5f;
  return sphere;
}

/// <summary>
/// Component-wise product, neither a dot product nor a cross product.
/// </summary>
public static SlimDX.Vector3 Multiply(SlimDX.Vector3 left, SlimDX.Vector3 right)
{
  SlimDX.Vector3 result;
  result.X=left.X*right.X;
  result.Y=left.Y*right.Y;
  result.Z=left.Z*right.Z;
  return result;
}

/// <summary>
/// Scales each channel to 0..1 and drops alpha, so R=255 becomes 1.0 and R=128 about 0.502.
/// </summary>
public static SlimDX.Vector3 ToVector3(this System.Drawing.Color color)
{
  return new SlimDX.Vector3(color.R/255.0f, color.G/255.0f, color.B/255.0f);
}

/// <summary>
/// An empty collection yields a default box. If no object is visible, the result is the first
/// object's box alone, because the loop merges nothing.
/// </summary>
public static SlimDX.BoundingBox GetBounds(this System.Collections.Generic.ICollection<ValviVan.GaltaRa.SceneObject> objects, bool recursive=true)
{
  if(objects.Count<=0) { return new SlimDX.BoundingBox(); }
  // A visible object seeds the box, so a hidden first object does not widen it.
  SlimDX.BoundingBox bounds=(objects.FirstOrDefault(o => o.IsVisible)??objects.First()).GetBoundingBox(recursive, true);
  foreach(ValviVan.GaltaRa.SceneObject item in objects) {
    if(!item.IsVisible) { continue; }
    bounds=SlimDX.BoundingBox.Merge(bounds, item.GetBoundingBox(recursive, true));
  }
  return bounds;
}

/// <summary>
/// Ray-triangle test in the Möller–Trumbore form. The distance is the ray parameter, so it is in
/// units of the length of ray.Direction. Both faces register hits, because the sign of the
/// determinant is never checked.
/// </summary>
public static void IntersectTriangle(this SlimDX.Ray ray, ref SlimDX.Vector3 vertex1, ref SlimDX.Vector3 vertex2, ref SlimDX.Vector3 vertex3, out float? distance)
{
  SlimDX.Vector3 edge1; SlimDX.Vector3.Subtract(ref vertex2, ref vertex1, out edge1);
  SlimDX.Vector3 edge2; SlimDX.Vector3.Subtract(ref vertex3, ref vertex1, out edge2);
  SlimDX.Vector3 directionCrossEdge2; SlimDX.Vector3.Cross(ref ray.Direction, ref edge2, out directionCrossEdge2);
  float determinant=SlimDX.Vector3.Dot(edge1, directionCrossEdge2);
  // A near-zero determinant means the ray runs parallel to the triangle's plane.
  if(determinant>-float.Epsilon&&determinant<float.Epsilon) {
    distance=null;
    return;
  }
  float inverseDeterminant=1.0f/determinant;
  SlimDX.Vector3 distanceVector; SlimDX.Vector3.Subtract(ref ray.Position, ref vertex1, out distanceVector);
  float triangleU=SlimDX.Vector3.Dot(distanceVector, directionCrossEdge2);
  triangleU=triangleU*inverseDeterminant;
  // The barycentric u coordinate is outside the triangle.
  if(triangleU<0.0f||triangleU>1.0f) {
    distance=null;
    return;
  }
  SlimDX.Vector3 distanceCrossEdge1; SlimDX.Vector3.Cross(ref distanceVector, ref edge1, out distanceCrossEdge1);
  float triangleV=SlimDX.Vector3.Dot(ray.Direction, distanceCrossEdge1);
  triangleV=triangleV*inverseDeterminant;
  // The hit point lies outside the triangle unless v >= 0 and u+v <= 1.
  if(triangleV<0.0f||triangleU+triangleV>1.0f) {
    distance=null;
    return;
  }
  float rayDistance=SlimDX.Vector3.Dot(edge2, distanceCrossEdge1);
  rayDistance=rayDistance*inverseDeterminant;
  // Hits behind the ray origin are rejected.
  if(rayDistance<0.0f) {
    distance=null;
    return;
  }
  distance=rayDistance;
}

public static float Absolute(float value)
{
  if(value<0.0f) {
    return -value;
  }
  return value;
}

/// <summary>
/// Works in X and Y only, so the returned point has Z = 0. For example, (0,0)-(2,2) against
/// (0,2)-(2,0) gives numeratorA = -4, numeratorB = -4 and denominator = -8. Both parameters become
/// 0.5, and the result is (1,1).
/// </summary>
public static SlimDX.Vector3? SegmentIntersection2D(SlimDX.Vector3 start1, SlimDX.Vector3 end1, SlimDX.Vector3 start2, SlimDX.Vector3 end2)
{
  SlimDX.Vector3 result; result=default(SlimDX.Vector3);
  float numeratorA=(end2.X-start2.X)*(start1.Y-start2.Y)-(end2.Y-start2.Y)*(start1.X-start2.X);
  float numeratorB=(end1.X-start1.X)*(start1.Y-start2.Y)-(end1.Y-start1.Y)*(start1.X-start2.X);
  float denominator=(end2.Y-start2.Y)*(end1.X-start1.X)-(end2.X-start2.X)*(end1.Y-start1.Y);
  if(System.Math.Abs(denominator)<=float.Epsilon) {
    // Parallel lines with both numerators at zero are collinear, and the midpoint of the first
    // segment is returned.
    if(System.Math.Abs(numeratorA)<=float.Epsilon&&System.Math.Abs(numeratorB)<=float.Epsilon) {
      result=(start1+end1)/2.0f;
      return result;
    }
    return null;
  }
  numeratorA=numeratorA/denominator;
  numeratorB=numeratorB/denominator;
  // Both parameters must lie in [0,1] for the crossing to fall inside both segments, not just on
  // the infinite lines.
  if(numeratorA>=0.0f&&numeratorA<=1.0f&&numeratorB>=0.0f&&numeratorB<=1.0f) {
    result.X=start1.X+numeratorA*(end1.X-start1.X);
    result.Y=start1.Y+numeratorA*(end1.Y-start1.Y);
    return result;
  }
  return null;
}

/// <summary>
/// Returns the point on the second line that is closest to the first line. It returns null if
/// either segment has zero length or if the lines are parallel. The parameters are not clamped, so
/// the point can lie past the segment ends.
/// </summary>
public static SlimDX.Vector3? ClosestPointBetweenLines(SlimDX.Vector3 start1, SlimDX.Vector3 end1, SlimDX.Vector3 start2, SlimDX.Vector3 end2)
{
  SlimDX.Vector3 startOffset;
  startOffset.X=start1.X-start2.X;
  startOffset.Y=start1.Y-start2.Y;
  startOffset.Z=start1.Z-start2.Z;
  SlimDX.Vector3 direction2;
  direction2.X=end2.X-start2.X;
  direction2.Y=end2.Y-start2.Y;
  direction2.Z=end2.Z-start2.Z;
  if(Absolute(direction2.X)<float.Epsilon&&Absolute(direction2.Y)<float.Epsilon&&Absolute(direction2.Z)<float.Epsilon) { return null; }
  SlimDX.Vector3 direction1;
  direction1.X=end1.X-start1.X;
  direction1.Y=end1.Y-start1.Y;
  direction1.Z=end1.Z-start1.Z;
  if(Absolute(direction1.X)<float.Epsilon&&Absolute(direction1.Y)<float.Epsilon&&Absolute(direction1.Z)<float.Epsilon) { return null; }
  float offsetDot2=startOffset.X*direction2.X+startOffset.Y*direction2.Y+startOffset.Z*direction2.Z;
  float direction2Dot1=direction2.X*direction1.X+direction2.Y*direction1.Y+direction2.Z*direction1.Z;
  float offsetDot1=startOffset.X*direction1.X+startOffset.Y*direction1.Y+startOffset.Z*direction1.Z;
  float direction2Dot2=direction2.X*direction2.X+direction2.Y*direction2.Y+direction2.Z*direction2.Z;
  float direction1Dot1=direction1.X*direction1.X+direction1.Y*direction1.Y+direction1.Z*direction1.Z;
  float denominator=direction1Dot1*direction2Dot2-direction2Dot1*direction2Dot1;
  if(Absolute(denominator)<float.Epsilon) {
    return null;
  }
  float numerator=offsetDot2*direction2Dot1-offsetDot1*direction2Dot2;
  float parameter1=numerator/denominator;
  // The second line's parameter is derived from the first one's, and only the second line's point
  // is built.
  float parameter2=(offsetDot2+direction2Dot1*parameter1)/direction2Dot2;
  SlimDX.Vector3 point;
  point=new SlimDX.Vector3(){X=start2.X+parameter2*direction2.X, Y=start2.Y+parameter2*direction2.Y, Z=start2.Z+parameter2*direction2.Z};
  return point;
}

/// <summary>
/// The arguments are struct copies, so normalizing them leaves the caller's vectors untouched. The
/// angle from acos is in [0, pi] and is made negative when direction points away from side.
/// </summary>
public static float GetAngle(SlimDX.Vector3 direction, SlimDX.Vector3 target, SlimDX.Vector3 side)
{
  direction.Normalize();
  target.Normalize();
  side.Normalize();
  float cosine=SlimDX.Vector3.Dot(direction, target);
  float sideDot=SlimDX.Vector3.Dot(direction, side);
  // Clamping keeps float rounding from pushing the cosine past ±1, which would make Acos return
  // NaN.
  cosine=GeometryUtils.Clamp(cosine, -1.0f, 1.0f);
  double angle=System.Math.Acos((double)cosine);
  if(sideDot<0.0f) {
    angle=angle*-1.0;
  }
  return (float)angle;
}

public static ValviVan.GaltaRa.SceneObject ToBox(this SlimDX.BoundingBox box, string name, System.Drawing.Color color)
{
  // The Box receives the box centre and its full extent.
  return new ValviVan.GaltaRa.Geometric.Box(name, box.Minimum+(box.Maximum-box.Minimum)/2.0f, box.Maximum-box.Minimum, color);
}

/// <summary>
/// The rows hold the x, y and z axes, with z being -forward, and the fourth row holds position. If
/// up is parallel to forward, the cross product is zero and the x axis cannot be normalized.
/// </summary>
public static SlimDX.Matrix ToLookAt(SlimDX.Vector3 position, SlimDX.Vector3 forward, SlimDX.Vector3 up)
{
  SlimDX.Vector3 zAxis=SlimDX.Vector3.Normalize(-forward);
  SlimDX.Vector3 xAxis=SlimDX.Vector3.Normalize(SlimDX.Vector3.Cross(up, zAxis));
  SlimDX.Vector3 yAxis=SlimDX.Vector3.Cross(zAxis, xAxis);
  SlimDX.Matrix result;
  result.M11=xAxis.X;
  result.M12=xAxis.Y;
  result.M13=xAxis.Z;
  result.M14=0.0f;
  result.M21=yAxis.X;
  result.M22=yAxis.Y;
  result.M23=yAxis.Z;
  result.M24=0.0f;
  result.M31=zAxis.X;
  result.M32=zAxis.Y;
  result.M33=zAxis.Z;
  result.M34=0.0f;
  result.M41=position.X;
  result.M42=position.Y;
  result.M43=position.Z;
  result.M44=1.0f;
  return result;
}

public static float ToRadian(this float degrees)
{
  // Multiplies by pi/180, so 180 becomes about 3.14159.
  return degrees*0.0174532924f;
}

}
public sealed class SphereMesh : TriangleMesh{

/// <summary>
/// Defaults are diameter 1 and tessellation 3.
/// </summary>
public SphereMesh(GraphicsDevice device) : this(device, 1.0f, 3)
{}

public SphereMesh(GraphicsDevice device, float diameter, int tessellation)
{
  if(tessellation<3) {
    throw new System.ArgumentOutOfRangeException(StringTable.ReadString(1810));
  }
  // The mesh has 2 + (t-1)*2t vertices. With t=3 there are 6 segments and 2 rings, giving 14
  // vertices.
  int verticalSegments=tessellation;
  int horizontalSegments=tessellation*2;
  float radius=diameter/2.0f;
  AddVertex(-SlimDX.Vector3.UnitY*radius, -SlimDX.Vector3.UnitY);
  int i;
  for(i=0; i<verticalSegments-1; i++) {
    // Ring latitudes skip both poles: with t=3 they are -pi/6 and pi/6.
    float latitude=(i+1)*GeometryUtils.Pi/verticalSegments-GeometryUtils.PiOver2;
    float dy=(float)System.Math.Sin((double)latitude);
    float dxz=(float)System.Math.Cos((double)latitude);
    int j;
    for(j=0; j<horizontalSegments; j++) {
      float longitude=j*GeometryUtils.TwoPi/horizontalSegments;
      float dx=(float)System.Math.Cos((double)longitude)*dxz;
      float dz=(float)System.Math.Sin((double)longitude)*dxz;
      SlimDX.Vector3 normal=new SlimDX.Vector3(dx, dy, dz);
      AddVertex(normal*radius, normal);
    }
  }
  AddVertex(SlimDX.Vector3.UnitY*radius, SlimDX.Vector3.UnitY);
  int k;
  // The bottom fan joins vertex 0 to each pair of neighbours in the first ring. The modulo closes
  // the ring.
  for(k=0; k<horizontalSegments; k++) {
    AddIndex(0);
    AddIndex(1+(k+1)%horizontalSegments);
    AddIndex(1+k);
  }
  // Each quad between adjacent rings becomes two triangles, wound in the same order as the fans.
  // With t=3 this adds 36 indices to the 36 from the two fans.
  for(int ring=0; ring<verticalSegments-2; ring++) {
    for(int segment=0; segment<horizontalSegments; segment++) {
      int nextRing=ring+1;
      int nextSegment=(segment+1)%horizontalSegments;
      AddIndex(1+ring*horizontalSegments+segment);
      AddIndex(1+ring*horizontalSegments+nextSegment);
      AddIndex(1+nextRing*horizontalSegments+segment);
      AddIndex(1+ring*horizontalSegments+nextSegment);
      AddIndex(1+nextRing*horizontalSegments+nextSegment);
      AddIndex(1+nextRing*horizontalSegments+segment);
    }
  }
  for(int m=0; m<horizontalSegments; m++) {
    AddIndex(VertexCount-1);
    // The last ring begins at VertexCount-1-horizontalSegments, so VertexCount-2-m walks it from
    // its end.
    AddIndex(VertexCount-2-(m+1)%horizontalSegments);
    AddIndex(VertexCount-2-m);
  }
  // This runs only after every vertex and index has been added.
  SetContext(device);
}

}
}
