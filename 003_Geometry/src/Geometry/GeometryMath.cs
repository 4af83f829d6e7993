/*
 * Provides static geometry helpers built on SlimDX vectors, quaternions and planes: ray and
 * segment tests against triangles, distances, normals, Bezier evaluation, quaternion construction
 * and rotation, circle and quad point generation, and 2D rotation. Most methods are independent
 * pure functions, but the quaternion ones form a chain: QuaternionFacing calls RotationBetween,
 * which calls QuaternionFromAxisAngle and IdentityQuaternion, and PlaneFromPoints combines
 * InterpolateAlongSegment, QuaternionFacing and RotateVectorByQuaternion. All angles passed to the
 * circle, rotate-pair and bearing helpers are degrees, while the quaternion helpers take radians.
 * Comparisons share the private Tolerance and ToleranceF constants.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using SlimDX;

namespace Geometry
{
	public sealed class GeometryMath
	{
		/// <summary>
		/// Möller–Trumbore ray/triangle test that accepts either winding, because only a
		/// determinant of essentially zero is rejected (float.Epsilon is the smallest positive
		/// float). distance is null when the ray is parallel to the plane, the hit lies outside the
		/// triangle (barycentric u or v below 0, or u + v above 1), or the hit is behind the ray
		/// origin. A hit exactly at the origin (distance 0) is accepted, and distance is measured
		/// in units of the direction's length.
		/// </summary>
		public static void IntersectRayTriangle(Ray ray, Vector3 vertex0, Vector3 vertex1, Vector3 vertex2, out float? distance)
		{
            Vector3 edge1;
            Vector3.Subtract(ref vertex1, ref vertex0, out edge1);

            Vector3 edge2;
            Vector3.Subtract(ref vertex2, ref vertex0, out edge2);

            Vector3 pvec;
            Vector3.Cross(ref ray.Direction, ref edge2, out pvec);

            float det = Vector3.Dot(edge1, pvec);

            if (det > -float.Epsilon && det < float.Epsilon)
            {
                distance = null;
                return;
            }

            float invDet = 1.0f / det;

            Vector3 tvec;

            Vector3.Subtract(ref ray.Position, ref vertex0, out tvec);

            float baryU = Vector3.Dot(tvec, pvec);
            baryU *= invDet;

            if (baryU < 0.0f || baryU > 1.0f)
            {
                distance = null;
                return;
            }

            Vector3 qvec;
            Vector3.Cross(ref tvec, ref edge1, out qvec);

            float baryV = Vector3.Dot(ray.Direction, qvec);
            baryV *= invDet;

            if (baryV < 0.0f || baryU + baryV > 1.0f)
            {
                distance = null;
                return;
            }

            float hitDistance = Vector3.Dot(edge2, qvec);
            hitDistance *= invDet;

            if (hitDistance < 0.0f)
            {
                distance = null;
                return;
            }

            distance = hitDistance;
            return;
        }

		/// <summary>
		/// Same algorithm with different rules: it rejects any det above -ToleranceF, so only
		/// triangles whose winding gives a negative determinant can be hit. Barycentric bounds get
		/// 0.001 of slack, so hits just past an edge still count, and a distance of zero or less
		/// fails. On that last failure, distance keeps the computed non-positive value instead of
		/// 0.
		/// </summary>
		public static bool TryIntersectRayTriangle(Ray ray, Vector3 vertex0, Vector3 vertex1, Vector3 vertex2, out float distance)
		{
            distance = 0.0f;
            Vector3 edge1 = vertex1 - vertex0;
            Vector3 edge2 = vertex2 - vertex0;
            Vector3 tvec, pvec = Vector3.Cross(ray.Direction, edge2);
            
            float det = Vector3.Dot(edge1, pvec);

            if (det > -GeometryMath.ToleranceF)
            {
                return false;
            }
            
            float invDet = 1.0f / det;
            tvec = ray.Position - vertex0;
            
            float baryU = Vector3.Dot(tvec, pvec) * invDet;
            if (baryU < -0.001f || baryU > 1.0f + 0.001f)
            {
                return false;
            }

            Vector3 qvec;
            qvec = Vector3.Cross(tvec, edge1);

            float baryV = Vector3.Dot(ray.Direction, qvec) * invDet;
            if (baryV < -0.001f || baryU + baryV > 1.0f + 0.001f)
            {
                return false;
            }
            distance = Vector3.Dot(edge2, qvec) * invDet;

            if (distance <= 0.0f)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Normal of (first - second) × (third - second); swapping first and third flips its
        /// direction.
        /// </summary>
        public static Vector3 TriangleNormal(Vector3 first, Vector3 second, Vector3 third)
		{
			return Vector3.Normalize(Vector3.Cross(first - second, third - second));
        }

        public static float Distance2D(Vector2 from, Vector2 to)
        {
            float dx = to.X - from.X;
            float dy = to.Y - from.Y;
            return (float)System.Math.Sqrt((double)(dx * dx + dy * dy));
        }

        public static float Distance3D(Vector3 from, Vector3 to)
        {
            float dx = to.X - from.X;
            float dy = to.Y - from.Y;
            float dz = to.Z - from.Z;
            return (float)System.Math.Sqrt((double)(dx * dx + dy * dy + dz * dz));
        }

        public static float DistanceXY(Vector3 from, Vector3 to)
        {
            float dx = to.X - from.X;
            float dy = to.Y - from.Y;
            return (float)System.Math.Sqrt((double)(dx * dx + dy * dy));
        }

        public static Vector3 Midpoint(Vector3 from, Vector3 to)
        {
            // result = from + (to - from)/2. Worked example: from=(0,0,0), to=(2,0,0) gives
            // (1,0,0), halfway between the points.
            Vector3 result = to - from;
            result *= 0.5f;
            result = from + result;
            return result;
        }

        /// <summary>
        /// How much longer the path from→via→to is than the direct path. Example: from (0,0), to
        /// (2,0), via (1,1) gives √2 + √2 − 2 ≈ 0.828; it is 0 when via lies on the segment.
        /// </summary>
        public static float DetourExcess(Vector2 via, Vector2 from, Vector2 to)
        {
            float direct = GeometryMath.Distance2D(from, to);
            float first = GeometryMath.Distance2D(via, from);
            float second = GeometryMath.Distance2D(via, to);
            return first + second - direct;
        }

        /// <summary>
        /// Scales first, then subtracts offset. Example: point (1,2,3), scale 2, offset (1,1,1)
        /// gives (2,4,6) − (1,1,1) = (1,3,5).
        /// </summary>
        public static void ScaleAndOffset(ref Vector3 point, Vector3 offset, float scale)
        {
            point.X = point.X * scale;
            point.Y = point.Y * scale;
            point.Z = point.Z * scale;
            point = point - offset;
        }


        public static void ScaleAndOffsetPair(ref Vector3 first, ref Vector3 second, Vector3 offset, float scale)
        {
            first.X = first.X * scale;
            first.Y = first.Y * scale;
            first.Z = first.Z * scale;
            first = first - offset;

            second.X = second.X * scale;
            second.Y = second.Y * scale;
            second.Z = second.Z * scale;
            second = second - offset;
        }

        /// <summary>
        /// True only when first lies strictly within Tolerance (0.00001) of second; the float
        /// inputs are compared in double.
        /// </summary>
        public static bool NearlyEqual(float first, float second)
        {
            if (first < second + GeometryMath.Tolerance && first > second - GeometryMath.Tolerance)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Bernstein form of a cubic Bezier: t = 0 yields start, t = 1 yields end, and t = 0.5
        /// yields (start + 3·control1 + 3·control2 + end) / 8. t is not clamped.
        /// </summary>
        public static void EvaluateCubicBezier(Vector3 start, Vector3 control1, Vector3 control2, Vector3 end, float t, out Vector3 result)
        {
            result = start * (1.0f - t) * (1.0f - t) * (1.0f - t)
                + control1 * 3.0f * t * (1.0f - t) * (1.0f - t)
                + control2 * 3.0f * t * t * (1.0f - t)
                + end * t * t * t;
        }

        /// <summary>
        /// Stores the cross product in X, Y, Z and the dot product in W without normalizing, so the
        /// quaternion's length follows the lengths of the inputs.
        /// </summary>
        public static void QuaternionFromVectors(out Quaternion result, Vector3 from, Vector3 to)
        {
            Vector3 cross = Vector3.Cross(from, to);
            result.X = cross.X;
            result.Y = cross.Y;
            result.Z = cross.Z;
            result.W = Vector3.Dot(from, to);
        }

        /// <summary>
        /// Evaluates v' = (w² − |q|²)v + 2(q·v)q + 2w(q × v), which equals q v q⁻¹ for a unit
        /// quaternion; a non-unit quaternion also scales the vector.
        /// </summary>
        public static void RotateVectorByQuaternion(Quaternion rotation, Vector3 vector, out Vector3 result)
        {
            float two = 2.0f;
            float scalarPart = rotation.W * rotation.W - rotation.X * rotation.X - rotation.Y * rotation.Y - rotation.Z * rotation.Z;
            float dotTwice = two * (vector.X * rotation.X + vector.Y * rotation.Y + vector.Z * rotation.Z);
            float wTwice = two * rotation.W;
            result.X = scalarPart * vector.X + dotTwice * rotation.X + wTwice * (rotation.Y * vector.Z - rotation.Z * vector.Y);
            result.Y = scalarPart * vector.Y + dotTwice * rotation.Y + wTwice * (rotation.Z * vector.X - rotation.X * vector.Z);
            result.Z = scalarPart * vector.Z + dotTwice * rotation.Z + wTwice * (rotation.X * vector.Y - rotation.Y * vector.X);
        }

        public static float SquaredLength(Vector3 vector)
        {
            return vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z;
        }
        
        /// <summary>
        /// A zero axis fails the length test in QuaternionFromAxisAngle, so the angle is ignored
        /// and (0,0,0,1) comes back.
        /// </summary>
        public static Quaternion IdentityQuaternion()
        {
            Quaternion result = QuaternionFromAxisAngle(new Vector3(0.0f, 0.0f, 0.0f), 1.0f);
            return result;
        }
        
        /// <summary>
        /// angle is in radians and is halved because quaternions store sin(θ/2) and cos(θ/2). A
        /// non-unit axis is normalized by dividing sinHalf by its length, and an axis whose squared
        /// length is at most Tolerance gives identity. Example: axis (0,0,2), angle π gives
        /// lengthSquared 4, sinHalf = sin(π/2)/2 = 0.5, so the result is (0,0,1,0).
        /// </summary>
        public static Quaternion QuaternionFromAxisAngle(Vector3 axis, float angle)
        {
            Quaternion result = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);

            float lengthSquared = SquaredLength(axis);

            if (lengthSquared > GeometryMath.Tolerance)
            {
                angle *= (float)0.5f;

                float sinHalf = (float)System.Math.Sin(angle);

                if (!NearlyEqual(lengthSquared, 1.0f))
                {
                    sinHalf /= (float)System.Math.Sqrt(lengthSquared);
                }

                result.X = sinHalf * axis.X;
                result.Y = sinHalf * axis.Y;
                result.Z = sinHalf * axis.Z;
                result.W = (float)System.Math.Cos(angle);
            }
            return result;
        }

        /// <summary>
        /// Shortest-arc rotation between two directions of any nonzero length. Nearly parallel
        /// inputs give identity. Opposite inputs need a 180° turn about any perpendicular axis,
        /// because their cross product is zero.
        /// </summary>
        public static Quaternion RotationBetween(Vector3 from, Vector3 to)
        {
            Quaternion result = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);

            Vector3 fromDir = from;
            fromDir.Normalize();

            Vector3 toDir = to;
            toDir.Normalize();

            float cosAngle = Vector3.Dot(fromDir, toDir);

            // Also catches dot products slightly above 1 from rounding, which would make Acos
            // below return NaN.
            if (NearlyEqual(cosAngle, 1.0f))
            {
                return GeometryMath.IdentityQuaternion();
            }

            if (NearlyEqual(cosAngle, -1.0f))
            {
                Vector3 axis;

                // The axis is built by cycling the components, (X,Y,Z) to (Y,Z,X). When all three
                // components are equal, cycling would return fromDir itself, so X is negated
                // instead.
                if (fromDir.X == fromDir.Y && fromDir.X == fromDir.Z)
                {
                    axis = new Vector3(-fromDir.X, fromDir.Y, fromDir.Z);
                }
                else
                {
                    axis = new Vector3(fromDir.Y, fromDir.Z, fromDir.X);
                }
                // Gram–Schmidt step: it removes the part of axis along fromDir, leaving a vector
                // perpendicular to it.
                axis -= fromDir * Vector3.Dot(fromDir, axis);
                axis.Normalize();

                result = GeometryMath.QuaternionFromAxisAngle(axis, GeometryMath.Pi);
                return result;
            }

            // fromDir is reused to hold the rotation axis, which is perpendicular to both inputs;
            // Acos of the dot product of the unit vectors gives the angle in radians.
            fromDir = Vector3.Cross(fromDir, toDir);
            fromDir.Normalize();

            result = QuaternionFromAxisAngle(fromDir, (float)System.Math.Acos(cosAngle));
            return result;
        }

        /// <summary>
        /// Rotation that turns +Z toward the direction from origin to target.
        /// </summary>
        public static Quaternion QuaternionFacing(Vector3 target, Vector3 origin)
        {
            Vector3 direction = target - origin;
            direction.Normalize();

            Quaternion result = GeometryMath.RotationBetween(new Vector3(0.0f, 0.0f, 1.0f), direction);
            return result;
        }

        /// <summary>
        /// The expanded expressions equal (B − A) × (C − A). A zero-length result is divided by
        /// 0.001 instead of 0, so degenerate triangles give a zero vector rather than NaN. Passing
        /// keepOrientation false negates the normal.
        /// </summary>
        public static void ComputeFaceNormal(Vector3 pointA, Vector3 pointB, Vector3 pointC, out Vector3 normal, bool keepOrientation)
        {
            float ax = pointA.X;
			float ay = pointA.Y;
			float az = pointA.Z;

			float bx = pointB.X;
			float by = pointB.Y;
			float bz = pointB.Z;

			float cx = pointC.X;
			float cy = pointC.Y;
			float cz = pointC.Z;

			float nx, ny, nz;

			nx = ay * (bz - cz) + by * (cz - az) + cy * (az - bz);
			ny = az * (bx - cx) + bz * (cx - ax) + cz * (ax - bx);
			nz = ax * (by - cy) + bx * (cy - ay) + cx * (ay - by);
			float length = (float)System.Math.Sqrt(nx * nx + ny * ny + nz * nz);
			if (System.Math.Abs(length - 0.0f) < float.Epsilon)
			{
				length = 0.001f;
			}
			normal.X = nx / length;
			normal.Y = ny / length;
			normal.Z = nz / length;

			if (!keepOrientation)
			{
				normal = normal * -1.0f;
			}
			normal.Normalize();
        }

        /// <summary>
        /// count is unsigned, so it cannot be negative; with count 0 an empty array comes back.
        /// </summary>
        public static Vector3[] CreateCirclePoints(float radius, uint count, float startAngle, float z)
        {
            Vector3[] points = new Vector3[count];
            GeometryMath.FillCirclePoints(points, radius, count, startAngle, z);
            return points;
        }

        /// <summary>
        /// points must hold at least count elements. Angles are in degrees, and X uses sin while Y
        /// uses cos, so angle 0 points along +Y. Example: radius 1, count 4, startAngle 0 gives
        /// (0,1), (1,0), (0,−1), (−1,0). With count 0 the step is infinite but the loop body never
        /// runs.
        /// </summary>
        public static void FillCirclePoints(Vector3[] points, float radius, uint count, float startAngle, float z)
        {
            float step = 360.0f / (float)count;
            float angle = startAngle;

            for (uint index = 0; index < count; index++)
            {
                points[index].X = radius * (float)System.Math.Sin(GeometryUtils.DegreesToRadians(angle));
                points[index].Y = radius * (float)System.Math.Cos(GeometryUtils.DegreesToRadians(angle));
                points[index].Z = z;

                angle += step;
            }
        }

        /// <summary>
        /// Corners lie in the z = 0 plane, in order (−,−), (−,+), (+,+), (+,−), centered on the
        /// origin.
        /// </summary>
        public static Vector3[] QuadCorners(float halfWidth, float halfHeight)
        {
            Vector3[] corners = new Vector3[4];

            corners[0].X = -halfWidth;
            corners[0].Y = -halfHeight;
            corners[0].Z = 0.0f;

            corners[1].X = -halfWidth;
            corners[1].Y = halfHeight;
            corners[1].Z = 0.0f;

            corners[2].X = halfWidth;
            corners[2].Y = halfHeight;
            corners[2].Z = 0.0f;

            corners[3].X = halfWidth;
            corners[3].Y = -halfHeight;
            corners[3].Z = 0.0f;

            return corners;
        }

        /// <summary>
        /// Counterclockwise rotation. rotatedX is buffered because the new y still needs the
        /// original x. Example: (1,0) with sin 1, cos 0 gives (0,1).
        /// </summary>
        public static void RotatePairByCosSin(ref float x, ref float y, float sin, float cos)
        {
            float rotatedX = x * cos - y * sin;
            y = y * cos + x * sin;
            x = rotatedX;
        }

        public static void RotatePairByAngle(ref float x, ref float y, float angle)
        {
            float sin = (float)System.Math.Sin(GeometryUtils.DegreesToRadians(angle));
            float cos = (float)System.Math.Cos(GeometryUtils.DegreesToRadians(angle));
            GeometryMath.RotatePairByCosSin(ref x, ref y, sin, cos);
        }

        /// <summary>
        /// Moves the point so the center is at the origin, rotates by angle degrees, then moves it
        /// back.
        /// </summary>
        public static void RotatePairAroundPoint(float centerX, float centerY, ref float x, ref float y, float angle)
        {
            x = x - centerX;
            y = y - centerY;
            float sin = (float)System.Math.Sin(GeometryUtils.DegreesToRadians(angle));
            float cos = (float)System.Math.Cos(GeometryUtils.DegreesToRadians(angle));
            GeometryMath.RotatePairByCosSin(ref x, ref y, sin, cos);
            x = x + centerX;
            y = y + centerY;
        }

        /// <summary>
        /// Replaces point with the point on the ray from `to` through point whose distance from
        /// `to` equals |from − to|. Example: from (0,0,0), to (10,0,0), point (12,0,0) gives amount
        /// 10/2 = 5, and Lerp yields (10,0,0) + 5·(2,0,0) = (20,0,0).
        /// </summary>
        public static void InterpolateAlongSegment(Vector3 from, Vector3 to, ref Vector3 point)
        {
            float firstLength = GeometryMath.Distance3D(from, to);
            float secondLength = GeometryMath.Distance3D(to, point);
            float amount = firstLength / secondLength;

            point = Vector3.Lerp(to, point, amount);
        }

        /// <summary>
        /// Drops W without dividing by it.
        /// </summary>
        public static Vector3 ToVector3(Vector4 vector)
        {
            return new Vector3()
            {
                X = vector.X,
                Y = vector.Y,
                Z = vector.Z
            };
        }

        /// <summary>
        /// Compass-style bearing in degrees from origin to target in the XY plane, with Z ignored.
        /// Axis-aligned directions return fixed values: +X is 90, −X is 270, +Y is 180 and −Y is 0.
        /// Coincident points return 90 through the dy test, before the NaN from the zero length is
        /// used.
        /// </summary>
        public static float BearingDegrees(Vector3 target, Vector3 origin)
        {
            float dx = target.X - origin.X;
            float dy = target.Y - origin.Y;
            float length = (float)System.Math.Sqrt(dx * dx + dy * dy);
            float angleRadians = (float)System.Math.Acos(dx / length);
            float angle = GeometryUtils.RadiansToDegrees(angleRadians);

            if (System.Math.Abs(dy) < GeometryMath.ToleranceF)
            {
                if (dx < 0f)
                {
                    return 270f;
                }

                return 90f;
            }

            if (System.Math.Abs(dx) < GeometryMath.ToleranceF)
            {
                if (dy > 0f)
                {
                    return 180f;
                }

                return 0f;
            }

            // Acos yields 0 to 180, so the angle is mapped by quadrant. Example: dx = 1, dy = −1
            // gives Acos(1/√2) = 45, this branch yields 90 − 45 = 45, and no later branch applies.
            if (angle >= 0 && angle < 180 && dy <= 0)
            {
                angle = 90 - angle;
            }

            if (angle >= 180 && angle < 360 && dy <= 0)
            {
                angle -= 90;
            }

            if (angle >= 0 && angle < 180 && dy > 0)
            {
                angle -= 90;
            }

            if (angle >= 180 && angle < 360 && dy > 0)
            {
                angle = 90 - angle;
            }

            if ((dx > 0 && dy > 0) || (dx < 0 && dy > 0))
            {
                angle -= 180;
            }

            return angle;
        }

        /// <summary>
        /// Moves reference onto the ray from origin through it, at distance |target − origin| from
        /// origin. It then rotates the first three entries of points from +Z toward target, shifts
        /// them by origin, and builds a plane through them. points needs at least three elements.
        /// </summary>
        public static Plane PlaneFromPoints(Vector3 target, Vector3 origin, Vector3 reference, Vector3[] points)
        {
            GeometryMath.InterpolateAlongSegment(target, origin, ref reference);

            Quaternion rotation = GeometryMath.QuaternionFacing(target, reference);
            Vector3[] planePoints = new Vector3[3];

            for (int index = 0; index < 3; index++)
            {
                GeometryMath.RotateVectorByQuaternion(rotation, points[index], out planePoints[index]);
                planePoints[index] = planePoints[index] + origin;
            }

            return new Plane(planePoints[0], planePoints[1], planePoints[2]);
        }
        
        #region "Intersection"
        /*
         * Line segment AB to triangle
         */
        public static bool SegmentTriangleIntersection(Vector3 pointA /* A */, Vector3 pointB /* B */, Vector3 vertex0, Vector3 vertex1, Vector3 vertex2, ref Vector3 intersection)
        {
            double angleSum, denominator, t;
            Vector3 normal = new Vector3(0.0f);
            
            normal.X = (vertex1.Y - vertex0.Y) * (vertex2.Z - vertex0.Z) -
                  (vertex1.Z - vertex0.Z) * (vertex2.Y - vertex0.Y);

            normal.Y = (vertex1.Z - vertex0.Z) * (vertex2.X - vertex0.X) -
                  (vertex1.X - vertex0.X) * (vertex2.Z - vertex0.Z);

            normal.Z = (vertex1.X - vertex0.X) * (vertex2.Y - vertex0.Y) -
                  (vertex1.Y - vertex0.Y) * (vertex2.X - vertex0.X);

            normal.Normalize();

            // Plane offset d for n·p + d = 0, using vertex0, which lies on the plane.
            double planeD = -normal.X * vertex0.X - normal.Y * vertex0.Y - normal.Z * vertex0.Z;

            denominator = normal.X * (pointB.X - pointA.X) + normal.Y * (pointB.Y - pointA.Y) + normal.Z * (pointB.Z - pointA.Z);

            if (System.Math.Abs(denominator) < GeometryMath.Tolerance)
            {
                return false;
            }

            // Parameter along A→B: t = 0 is A and t = 1 is B. The range check below keeps hits
            // within the segment itself.
            t = -(planeD + normal.X * pointA.X + normal.Y * pointA.Y + normal.Z * pointA.Z) / denominator;

            intersection.X = (float)(pointA.X + t * (pointB.X - pointA.X));
            intersection.Y = (float)(pointA.Y + t * (pointB.Y - pointA.Y));
            intersection.Z = (float)(pointA.Z + t * (pointB.Z - pointA.Z));

            if (t < 0.0 || t > 1.0)
            {
                return false;
            }

            Vector3 toVertex0 = new Vector3(0.0f);
            
            toVertex0.X = vertex0.X - intersection.X;
            toVertex0.Y = vertex0.Y - intersection.Y;
            toVertex0.Z = vertex0.Z - intersection.Z;
            toVertex0.Normalize();

            Vector3 toVertex1 = new Vector3(0.0f);
            
            toVertex1.X = vertex1.X - intersection.X;
            toVertex1.Y = vertex1.Y - intersection.Y;
            toVertex1.Z = vertex1.Z - intersection.Z;
            toVertex1.Normalize();

            Vector3 toVertex2 = new Vector3(0.0f);
            
            toVertex2.X = vertex2.X - intersection.X;
            toVertex2.Y = vertex2.Y - intersection.Y;
            toVertex2.Z = vertex2.Z - intersection.Z;
            toVertex2.Normalize();

            // These are the cosines between the unit directions from the hit point to each vertex.
            // For a point inside the triangle the three angles add up to 2π; for example, the
            // centroid of an equilateral triangle gives 120° three times. For points outside, the
            // sum is smaller.
            double cos01 = toVertex0.X * toVertex1.X + toVertex0.Y * toVertex1.Y + toVertex0.Z * toVertex1.Z;
            double cos12 = toVertex1.X * toVertex2.X + toVertex1.Y * toVertex2.Y + toVertex1.Z * toVertex2.Z;
            double cos20 = toVertex2.X * toVertex0.X + toVertex2.Y * toVertex0.Y + toVertex2.Z * toVertex0.Z;

            angleSum = System.Math.Acos(cos01);
            angleSum += System.Math.Acos(cos12);
            angleSum += System.Math.Acos(cos20);

            if (System.Math.Abs(angleSum - 2.0 * System.Math.PI) > GeometryMath.Tolerance)
            {
                return false;
            }
            return true;
        }
        #endregion
        #region Fields

        /// <summary>
        /// Constant value representing the unit.
        /// </summary>
        private const float Unit = 1.0f;

        /// <summary>
        /// A very small number used in float comparisons.
        /// </summary>
        private const double Tolerance = 0.00001;

        /// <summary>
        /// A very small number used in float comparisons.
        /// </summary>
        private const float ToleranceF = 0.00001f;

        /// <summary>
        /// Constant value representing PI.
        /// </summary>
        private const float Pi = 3.141592f;

        #endregion
    }
}
