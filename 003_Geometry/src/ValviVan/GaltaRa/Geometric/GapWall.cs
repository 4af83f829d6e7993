/*
 * Builds a mesh for a wall that follows a closed polyline and rises from z 0 to Height, with
 * box-shaped openings cut into it. Build collects the Z levels where openings start or end, then
 * emits one quad per profile edge per band between levels, skipping quads whose center falls
 * inside an opening box. It then adds each opening's own faces and the triangulated bottom and top
 * caps. AddGap splits profile edges where an opening's sides cross them, so that quads line up
 * with the opening. Property setters call Invalidate(true), while AddGap and RemoveGap do so only
 * when notify is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using Geometry;
using System.Xml.Serialization;

namespace ValviVan.GaltaRa.Geometric
{
	/// <summary>
	/// Стена с проемами
	/// </summary>
	[Serializable]
	public sealed class GapWall : GeometricObject
	{
		private float _height;
		/// <summary>
		/// Stored by reference, so vertices that AddGap inserts also appear in the list the caller
		/// passed in.
		/// </summary>
		private List<Vector3> _profile;
		private List<Vector3> _badPoints = new List<Vector3>();
		private List<Gap> _gaps = new List<Gap>();
		/// <summary>
		/// Sorted Z levels, rebuilt by BuildHeights on every Build; the first is always 0 and the
		/// last is _height.
		/// </summary>
		private List<float> _heights = new List<float>();

		/// <summary>
		/// Parameterless constructor for XmlSerializer; _profile stays null until Profile is
		/// assigned.
		/// </summary>
		public GapWall()
		{

		}

		public GapWall(string id, List<Vector3> profile, float height)
			: base(id)
		{
			_profile = profile;
			_height = height;
		}
		
		/// <summary>
		/// Высота ЭКСПЛУАТАЦИОННОГО участка стены
		/// </summary>
		[XmlAttribute]
		public float Height
		{
			get { return _height; }
			set
			{
				_height = value;

				Invalidate(true);
			}
		}

		/// <summary>
		/// Проемы в стене
		/// </summary>
		[XmlArray]
		public List<Gap> Gaps
		{
			get { return _gaps; }
			set
			{
				_gaps = value;

				Invalidate(true);
			}
		}

		/// <summary>
		/// Профиль стены. Полилиния, повторяющая очертания здания (без проемов).
		/// </summary>
		[XmlArray]
		public List<Vector3> Profile
		{
			get { return _profile; }
			set
			{
				_profile = value;

				Invalidate(true);
			}
		}

		/// <summary>
		/// BuildProfile reads the _heights that BuildHeights has just refilled, so the two calls
		/// cannot swap order.
		/// </summary>
		public override void Build(GraphicsDevice device)
		{
			base.Build(device);
			
			BuildHeights();

			BuildProfile();

			BuildBody();

			WriteBuilder(device);
		}

		private void BuildBody()
		{
			foreach (var gap in _gaps)
			{
				BuildGapGeometry(gap);
			}

			ExtrudeProfile(_profile, 0, _height);
		}

		/// <summary>
		/// The gap is registered once, but the profile split below runs on every call;
		/// AddProfileVertex's Contains check stops repeated calls from adding the same vertex
		/// twice.
		/// </summary>
		public void AddGap(Gap gap, bool notify = false)
		{
			if (!_gaps.Contains(gap))
			{
				_gaps.Add(gap);

				Satellites.Add(gap.Box);
			}

			var points = gap.Box.GetCorners(true);
			// Direction of the box side from corner 0 to corner 3, compared below with the wall
			// face normal.
			var l = points[3] - points[0];

			for (var i = 1; i < _profile.Count; i++)
			{
				var p1 = _profile[i - 1];
				var p2 = _profile[i];
				// Corners are moved to the segment's Z so the 2D intersection compares both at one
				// level.
				points[3].Z = points[0].Z = points[2].Z = points[1].Z = p2.Z;
				var ip1 = BoundingSphereHelper.SegmentIntersection2D(points[3], points[0], p2, p1);
				var ip2 = BoundingSphereHelper.SegmentIntersection2D(points[2], points[1], p2, p1);

				if (ip1 == null && ip2 == null) continue;

				var p3 = new Vector3(p2.X, p2.Y, p2.Z + Height);
				var sc = Vector3.Cross(p2 - p1, p3 - p1);
				// The sign shows which way the box side runs relative to the face, and so which
				// crossing lies nearer p1 and must be inserted first.
				var dot = Vector3.Dot(Vector3.Normalize(l), Vector3.Normalize(sc));

				if (dot > 0)
				{
					// Inserting at i puts the point between p1 and p2, and i++ points i back at
					// p2. A second insert then lands after the first, and the loop's own increment
					// moves past p2.
					if (ip1 != null) AddProfileVertex(ref i, ip1.Value, p1.Z);

					if (ip2 != null) AddProfileVertex(ref i, ip2.Value, p1.Z);
				}
				else
				{
					if (ip2 != null) AddProfileVertex(ref i, ip2.Value, p1.Z);

					if (ip1 != null) AddProfileVertex(ref i, ip1.Value, p1.Z);
				}
			}

			// With notify false, nothing is rebuilt until Refresh or a property change.
			if (notify)
				Invalidate(true);
		}

		public void Refresh()
		{
			Invalidate(true);
		}

		public void RemoveTaggedSatellites()
		{
			var removedIDs = new List<string>();

			// IDs are gathered first because removing from Satellites while enumerating it would
			// break the loop.
			foreach (SceneObject satellite in Satellites)
			{
				if (satellite.Tag == StringTable.ReadString(752)) removedIDs.Add(satellite.Id);
			}

			foreach (var removedID in removedIDs)
			{
				Satellites.RemoveById(removedID);
			}
		}

		public void RemoveGap(Gap gap, bool notify = false)
		{
			if (_gaps.Contains(gap))
			{
				Satellites.Remove(gap.Box);

				_gaps.Remove(gap);

				if (notify) 
					Invalidate(true);
			}
		}

		/// <summary>
		/// The new vertex takes the Z of the segment start; an exact duplicate is skipped and index
		/// stays unchanged.
		/// </summary>
		private void AddProfileVertex(ref int index, Vector3 point, float z)
		{
			var p = new Vector3(point.X, point.Y, z);

			if (!_profile.Contains(p))
			{
				_profile.Insert(index, p);
				_badPoints.Add(p);
				index++;
			}
		}

		protected void BuildGapGeometry(Gap gap)
		{
			var profile = gap.Profile;

			if (profile.Count < 3) return;

			var box = gap.Box;
			// The box is temporarily rotated and shrunk in Y; both exits below undo this so the
			// stored box keeps its values.
			box.Angle += gap.CorrectionAngle;
			box.Size -= new Vector3(0.0f, gap.Extension, 0.0f);

			var points = box.GetCorners(true);

			var p1 = points[0];
			var p2 = points[3];
			var p3 = points[4];
			var p4 = points[7];

			//Side X = 0

			AddIndex(CurrentVertex + 0);
			// Offsets from CurrentVertex address the four vertices appended right after these
			// indices.
			AddIndex(CurrentVertex + 1);
			AddIndex(CurrentVertex + 2);
			AddIndex(CurrentVertex + 2);
			AddIndex(CurrentVertex + 3);
			AddIndex(CurrentVertex + 0);

			var normal = Vector3.Cross(p2 - p1, p3 - p1);

			normal.Normalize();

			AddVertex(p1, normal);
			AddVertex(p3, normal);
			AddVertex(p4, normal);
			AddVertex(p2, normal);

			AddIndex(CurrentVertex + 0);
			AddIndex(CurrentVertex + 3);
			AddIndex(CurrentVertex + 2);
			AddIndex(CurrentVertex + 2);
			AddIndex(CurrentVertex + 1);
			AddIndex(CurrentVertex + 0);

			// Same quad with reversed winding and flipped normal, so the face is visible from both
			// sides.
			AddVertex(p1, -normal);
			AddVertex(p3, -normal);
			AddVertex(p4, -normal);
			AddVertex(p2, -normal);

			//Side Y = 0

			var p5 = points[1];
			var p6 = points[2];
			var p7 = points[5];
			var p8 = points[6];

			AddIndex(CurrentVertex + 0);
			AddIndex(CurrentVertex + 1);
			AddIndex(CurrentVertex + 2);
			AddIndex(CurrentVertex + 2);
			AddIndex(CurrentVertex + 3);
			AddIndex(CurrentVertex + 0);

			normal = Vector3.Cross(p7 - p5, p6 - p5);

			normal.Normalize();

			AddVertex(p5, normal);
			AddVertex(p6, normal);
			AddVertex(p8, normal);
			AddVertex(p7, normal);

			AddIndex(CurrentVertex + 0);
			AddIndex(CurrentVertex + 3);
			AddIndex(CurrentVertex + 2);
			AddIndex(CurrentVertex + 2);
			AddIndex(CurrentVertex + 1);
			AddIndex(CurrentVertex + 0);

			AddVertex(p5, -normal);
			AddVertex(p6, -normal);
			AddVertex(p8, -normal);
			AddVertex(p7, -normal);

			//Profile

			var vertices = profile.Select(p => Vector3.TransformCoordinate(p, box.LocalTransform)).ToList();
			var z = box.Size.Z;
			// For example, Location.Z 1.5 and Size.Z 1 give caps at b = 1 and u = 2.
			var b = box.Location.Z - z / 2;
			var u = box.Location.Z + z / 2;
			var list = vertices.Select(point => new PointNode(point.X, point.Y)).ToList();
			
			ClearForEarClipping(ref list);
			
			var polygon = new Polygon(list);

			try
			{
				Triangulator.Triangulate(polygon);
			}
			catch
			{
				// The side quads added above stay in the mesh; only the caps are left out.
				box.Angle -= gap.CorrectionAngle;
				box.Size += new Vector3(0.0f, gap.Extension, 0.0f);
				return;
			}

			foreach (var triangle in polygon.Triangles)
			{
				AddIndex(CurrentVertex + 0);
				AddIndex(CurrentVertex + 1);
				AddIndex(CurrentVertex + 2);
				// Vertices 0, 2, 1 here and 1, 2, 0 below give opposite windings for the two faces
				// of each cap.
				AddVertex(new Vector3((float)triangle.Vertices[0].X, (float)triangle.Vertices[0].Y, b), Vector3.UnitZ);
				AddVertex(new Vector3((float)triangle.Vertices[2].X, (float)triangle.Vertices[2].Y, b), Vector3.UnitZ);
				AddVertex(new Vector3((float)triangle.Vertices[1].X, (float)triangle.Vertices[1].Y, b), Vector3.UnitZ);

				AddIndex(CurrentVertex + 0);
				AddIndex(CurrentVertex + 1);
				AddIndex(CurrentVertex + 2);
				AddVertex(new Vector3((float)triangle.Vertices[1].X, (float)triangle.Vertices[1].Y, b), -Vector3.UnitZ);
				AddVertex(new Vector3((float)triangle.Vertices[2].X, (float)triangle.Vertices[2].Y, b), -Vector3.UnitZ);
				AddVertex(new Vector3((float)triangle.Vertices[0].X, (float)triangle.Vertices[0].Y, b), -Vector3.UnitZ);

				AddIndex(CurrentVertex + 0);
				AddIndex(CurrentVertex + 1);
				AddIndex(CurrentVertex + 2);
				AddVertex(new Vector3((float)triangle.Vertices[0].X, (float)triangle.Vertices[0].Y, u), Vector3.UnitZ);
				AddVertex(new Vector3((float)triangle.Vertices[2].X, (float)triangle.Vertices[2].Y, u), Vector3.UnitZ);
				AddVertex(new Vector3((float)triangle.Vertices[1].X, (float)triangle.Vertices[1].Y, u), Vector3.UnitZ);

				AddIndex(CurrentVertex + 0);
				AddIndex(CurrentVertex + 1);
				AddIndex(CurrentVertex + 2);
				AddVertex(new Vector3((float)triangle.Vertices[1].X, (float)triangle.Vertices[1].Y, u), -Vector3.UnitZ);
				AddVertex(new Vector3((float)triangle.Vertices[2].X, (float)triangle.Vertices[2].Y, u), -Vector3.UnitZ);
				AddVertex(new Vector3((float)triangle.Vertices[0].X, (float)triangle.Vertices[0].Y, u), -Vector3.UnitZ);
			}

			box.Angle -= gap.CorrectionAngle;
			box.Size += new Vector3(0.0f, gap.Extension, 0.0f);
		}

		private void BuildProfile()
		{
			// _heights[0] is always 0 after BuildHeights, so the first band starts at the wall
			// base.
			var height = _heights[0];

			for (var i = 1; i < _heights.Count; i++)
			{
				var nextHeight = _heights[i];

				for (var j = 0; j < _profile.Count; j++)
				{
					// j = 0 pairs the last vertex with the first, closing the loop.
					var id = j == 0 ? _profile.Count - 1 : j - 1;

					var p1 = _profile[id];
					p1.Z = height;

					var p2 = _profile[j];
					p2.Z = height;

					var p3 = new Vector3(p1.X, p1.Y, nextHeight);
					var p4 = new Vector3(p2.X, p2.Y, nextHeight);

					// Midpoint of the quad's diagonal. If any gap box contains it, the quad is
					// left out and leaves the opening; this works because AddGap put vertices at
					// the box sides.
					var center = (p1 + p4) / 2;

					if (PointIsntInRegion(center))
					{
						var normal = Vector3.Normalize(Vector3.Cross(p3 - p1, p4 - p3));

						DrawProfileSide(p1, p3, p4, p2, normal, false);
					}
				}

				height = nextHeight;
			}
		}

		private bool PointIsntInRegion(Vector3 point)
		{
			// With no gaps, every quad is drawn.
			if (_gaps.Count == 0) 
				return true;

			return _gaps.All(gap => !gap.Box.ContainsPoint(point));
		}

		/// <summary>
		/// Called here only with drawEvenOddSide false. The argument order from BuildProfile makes
		/// the triangles run top-j, top-id, bottom-id and top-j, bottom-id, bottom-j.
		/// </summary>
		private void DrawProfileSide(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, Vector3 normal, bool drawEvenOddSide)
		{
			normal.Normalize();

			if (drawEvenOddSide)
			{
				AddIndex(CurrentVertex + 0);
				AddIndex(CurrentVertex + 1);
				AddIndex(CurrentVertex + 2);

				AddIndex(CurrentVertex + 0);
				AddIndex(CurrentVertex + 2);
				AddIndex(CurrentVertex + 3);

				AddVertex(p1, -normal);
				AddVertex(p2, -normal);
				AddVertex(p3, -normal);
				AddVertex(p4, -normal);
			}

			AddIndex(CurrentVertex + 0);
			AddIndex(CurrentVertex + 1);
			AddIndex(CurrentVertex + 2);

			AddIndex(CurrentVertex + 0);
			AddIndex(CurrentVertex + 2);
			AddIndex(CurrentVertex + 3);

			AddVertex(p3, normal);
			AddVertex(p2, normal);
			AddVertex(p1, normal);
			AddVertex(p4, normal);
		}

		/// <summary>
		/// height is the bottom cap level and h the top cap level. If triangulation throws, no caps
		/// are emitted and nothing is reported.
		/// </summary>
		protected void ExtrudeProfile(List<Vector3> profile, float height, float h)
		{
			if (profile.Count < 3)
				return;

			// Works on a new list, so ClearForEarClipping leaves the passed profile untouched.
			var _vertices = profile.Select(p => new PointNode(p.X, p.Y)).ToList();

			ClearForEarClipping(ref _vertices);

			var polygon = new Polygon(_vertices);

			try
			{
				Triangulator.Triangulate(polygon);
			}
			catch (Exception)
			{
				return;
			}

			foreach (var triangle in polygon.Triangles)
			{
				AddIndex(CurrentVertex + 0);
				AddIndex(CurrentVertex + 1);
				AddIndex(CurrentVertex + 2);
				AddVertex(new Vector3((float)triangle.Vertices[0].X, (float)triangle.Vertices[0].Y, height), -Vector3.UnitZ);
				AddVertex(new Vector3((float)triangle.Vertices[1].X, (float)triangle.Vertices[1].Y, height), -Vector3.UnitZ);
				AddVertex(new Vector3((float)triangle.Vertices[2].X, (float)triangle.Vertices[2].Y, height), -Vector3.UnitZ);
			}
			
			foreach (var triangle in polygon.Triangles)
			{
				AddIndex(CurrentVertex + 0);
				AddIndex(CurrentVertex + 1);
				AddIndex(CurrentVertex + 2);
				// Reversed vertex order against the bottom cap, matching the opposite normal.
				AddVertex(new Vector3((float)triangle.Vertices[2].X, (float)triangle.Vertices[2].Y, h), Vector3.UnitZ);
				AddVertex(new Vector3((float)triangle.Vertices[1].X, (float)triangle.Vertices[1].Y, h), Vector3.UnitZ);
				AddVertex(new Vector3((float)triangle.Vertices[0].X, (float)triangle.Vertices[0].Y, h), Vector3.UnitZ);
			}
		}

		private void BuildHeights()
		{
			_heights.Clear();

			_heights.Add(0);

			foreach (var gap in _gaps)
			{
				// Only corners 0 and 4 are read, each offset by the box location.
				var points = gap.Box.GetCorners(false);
				var loc = gap.Box.Location;

				var height = loc.Z + points[0].Z;

				// Levels at or below 0 or at or above _height are dropped because both ends are
				// added separately. For example, with _height 3 and corner levels 1 and 2, the
				// list becomes [0, 1, 2, 3].
				if (height < _height && height > 0)
				{
					if (!_heights.Contains(height)) _heights.Add(height);
				}

				height = loc.Z + points[4].Z;

				if (height < _height && height > 0)
				{
					if (!_heights.Contains(height)) _heights.Add(height);
				}
			}
			
			_heights.Add(_height);

			_heights.Sort();
		}

		/// <summary>
		/// Removes vertices where three consecutive points give AlignMode.Right, checking the
		/// wrap-around at the end and at the start before the interior. Callers only pass lists of
		/// three or more points.
		/// </summary>
		private void ClearForEarClipping(ref List<PointNode> _vertices)
		{
			if (PolygonMath.GetAlignment(_vertices[_vertices.Count - 2], _vertices[_vertices.Count - 1], _vertices[0]) == AlignMode.Right)
			{
				_vertices.RemoveAt(_vertices.Count - 1);
			}

			if (PolygonMath.GetAlignment(_vertices[_vertices.Count - 1], _vertices[0], _vertices[1]) == AlignMode.Right)
			{
				_vertices.RemoveAt(0);
			}

			for (int i = 1; i < _vertices.Count - 1; i++)
			{
				if (PolygonMath.GetAlignment(_vertices[i - 1], _vertices[i], _vertices[i + 1]) == AlignMode.Right)
				{
					_vertices.RemoveAt(i);
				}
			}
		}
	}
}
