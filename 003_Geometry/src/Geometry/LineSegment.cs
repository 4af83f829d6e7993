/*
 * Models a straight segment between two triangulation sites. It answers queries for length,
 * bounding extents, which side of its line a point lies on, and whether it crosses another
 * segment, and it builds a parallel copy at a given distance. The two ends live in this class's
 * own fields, which SwapEnds exchanges and the queries read; the same sites are also passed to the
 * Shape base constructor. Near-zero tests use the shared Tolerance.Epsilon.
 */
using System;

namespace Geometry
{
	public sealed class LineSegment : Shape
	{
		public LineSegment(TriangulationSite start, TriangulationSite end) : base(start, end)
		{
			this.start = start;
			this.end = end;
		}

		public TriangulationSite Start
		{
			get
			{
				return this.start;
			}
		}

		public TriangulationSite End
		{
			get
			{
				return this.end;
			}
		}

		/// <summary>
		/// Only this class's fields change, so Start, End, CreateOffset and Intersects afterwards
		/// see the reversed direction.
		/// </summary>
		public void SwapEnds()
		{
			TriangulationSite temp = this.start;
			this.start = this.end;
			this.end = temp;
		}

		public double Length()
		{
			double sum = (this.end.X - this.start.X) * (this.end.X - this.start.X);
			sum += (this.end.Y - this.start.Y) * (this.end.Y - this.start.Y);
			return Math.Sqrt(sum);
		}

		/// <summary>
		/// Returns 0 for a point on the infinite line through the segment, otherwise -1 or 1 for
		/// its two sides. For a horizontal segment, -1 means below and 1 means above.
		/// </summary>
		public int ClassifyPoint(TriangulationSite point)
		{
			double endX = this.end.X;
			double endY = this.end.Y;
			double startX = this.start.X;
			double startY = this.start.Y;
			double pointX = point.X;
			double pointY = point.Y;
			if (this.IsHorizontal() && Math.Abs(startY - pointY) < Tolerance.Epsilon)
			{
				return 0;
			}
			if (this.IsHorizontal() && startY > pointY)
			{
				return -1;
			}
			if (this.IsHorizontal())
			{
				return 1;
			}
			// The ends are swapped in the local copies only, so a query leaves the segment as it is.
			if (endY > startY)
			{
				double swapX = startX; startX = endX; endX = swapX;
				double swapY = startY; startY = endY; endY = swapY;
			}
			double length = this.Length();
			// The cross product of the direction and the start-to-point vector, divided by the
			// squared length; only its sign is used. Example: start (0,0), end (0,2) is taken as start
			// (0,2), end (0,0), and point (1,0) gives (2*0 - (-1)*(-2)) / 4 = -0.5, which is negative,
			// so the result is 1.
			double side = ((startY - pointY) * (endX - startX) - (startX - pointX) * (endY - startY)) / (length * length);
			// The epsilon is compared against the cross product scaled by the squared length, not
			// against a distance.
			if (Math.Abs(side - 0.0) < Tolerance.Epsilon)
			{
				return 0;
			}
			if (side > 0.0)
			{
				return -1;
			}
			return 1;
		}

		public double MinX()
		{
			return Math.Min(this.start.X, this.end.X);
		}

		public double MaxX()
		{
			return Math.Max(this.start.X, this.end.X);
		}

		public double MinY()
		{
			return Math.Min(this.start.Y, this.end.Y);
		}

		public double MaxY()
		{
			return Math.Max(this.start.Y, this.end.Y);
		}

		/// <summary>
		/// True only when both ends of this segment lie on the given segment, so it asks whether
		/// this segment sits on the argument.
		/// </summary>
		public bool Contains(LineSegment segment)
		{
			bool result = false;
			if (this.start.LiesOn(segment) && this.end.LiesOn(segment))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Both ends get the same shift, so the result is parallel. A horizontal segment moves by
		/// the signed distance in Y. Otherwise each component is an absolute value, so the shift
		/// has length |distance| whatever its sign. Then positiveSide moves X right and the other
		/// side moves X left, with the Y direction chosen by the sine of Angle().
		/// </summary>
		public LineSegment CreateOffset(double distance, bool positiveSide)
		{
			LineSegment result;
			if (positiveSide)
			{
				TriangulationSite first = new TriangulationSite();
				TriangulationSite second = new TriangulationSite();
				if (this.IsHorizontal())
				{
					first.X = this.start.X;
					first.Y = this.start.Y + distance;
					second.X = this.end.X;
					second.Y = this.end.Y + distance;
					result = new LineSegment(first, second);
				}
				else if (Math.Sin(this.Angle()) > 0.0)
				{
					first.X = this.start.X + Math.Abs(distance * Math.Sin(this.Angle()));
					first.Y = this.start.Y - Math.Abs(distance * Math.Cos(this.Angle()));
					second.X = this.end.X + Math.Abs(distance * Math.Sin(this.Angle()));
					second.Y = this.end.Y - Math.Abs(distance * Math.Cos(this.Angle()));
					result = new LineSegment(first, second);
				}
				else
				{
					first.X = this.start.X + Math.Abs(distance * Math.Sin(this.Angle()));
					first.Y = this.start.Y + Math.Abs(distance * Math.Cos(this.Angle()));
					second.X = this.end.X + Math.Abs(distance * Math.Sin(this.Angle()));
					second.Y = this.end.Y + Math.Abs(distance * Math.Cos(this.Angle()));
					result = new LineSegment(first, second);
				}
			}
			else if (this.IsHorizontal())
			{
				TriangulationSite first = new TriangulationSite();
				TriangulationSite second = new TriangulationSite();
				first.X = this.start.X;
				first.Y = this.start.Y - distance;
				second.X = this.end.X;
				second.Y = this.end.Y - distance;
				result = new LineSegment(first, second);
			}
			else if (Math.Sin(this.Angle()) >= 0.0)
			{
				TriangulationSite first = new TriangulationSite();
				TriangulationSite second = new TriangulationSite();
				first.X = this.start.X - Math.Abs(distance * Math.Sin(this.Angle()));
				first.Y = this.start.Y + Math.Abs(distance * Math.Cos(this.Angle()));
				second.X = this.end.X - Math.Abs(distance * Math.Sin(this.Angle()));
				second.Y = this.end.Y + Math.Abs(distance * Math.Cos(this.Angle()));
				result = new LineSegment(first, second);
			}
			else
			{
				TriangulationSite first = new TriangulationSite();
				TriangulationSite second = new TriangulationSite();
				first.X = this.start.X - Math.Abs(distance * Math.Sin(this.Angle()));
				first.Y = this.start.Y - Math.Abs(distance * Math.Cos(this.Angle()));
				second.X = this.end.X - Math.Abs(distance * Math.Sin(this.Angle()));
				second.Y = this.end.Y - Math.Abs(distance * Math.Cos(this.Angle()));
				result = new LineSegment(first, second);
			}
			return result;
		}

		public bool Intersects(LineSegment other)
		{
			double x1 = this.start.X;
			double y1 = this.start.Y;
			double x2 = this.end.X;
			double y2 = this.end.Y;
			double x3 = other.start.X;
			double y3 = other.start.Y;
			double x4 = other.end.X;
			double y4 = other.end.Y;
			// Near zero when the segments are parallel or collinear, which counts as no crossing.
			double denominator = (y4 - y3) * (x2 - x1) - (x4 - x3) * (y2 - y1);
			if (Math.Abs(denominator - 0.0) < Tolerance.Epsilon)
			{
				return false;
			}
			// ua and ub are the crossing's positions along this segment and the other, from 0 at
			// start to 1 at end. Example: (0,0)-(2,2) against (0,2)-(2,0) gives denominator -8 and
			// ua = ub = 0.5.
			double ua = ((x4 - x3) * (y1 - y3) - (y4 - y3) * (x1 - x3)) / denominator;
			double ub = ((x2 - x1) * (y1 - y3) - (y2 - y1) * (x1 - x3)) / denominator;
			// The strict bounds mean segments that only touch at an end do not count.
			return ua > 0.0 && ua < 1.0 && ub > 0.0 && ub < 1.0;
		}

		private TriangulationSite end;

		private TriangulationSite start;
	}
}
