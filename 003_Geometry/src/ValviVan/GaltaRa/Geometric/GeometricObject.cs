using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Geometry;
using SlimDX;
using SlimDX.Direct3D9;
using ValviVan.GaltaRa.Types;
using IndexBuffer = Geometry.IndexBuffer;

namespace ValviVan.GaltaRa.Geometric {
    /// <summary>
    /// Describes a non animable textured object built from vertices and their indices.
    /// </summary>
    /// <remarks>
    /// The objects are not animable. There is no way of dynamically changing
    /// the coordinates. Once set in the constructors, the vertices are immutable.
    /// Note that you still have mutation methods to add new vertices and new indices,
    /// but once called, a new vertex / index buffer is created.
    /// </remarks>
    [Serializable]
    [XmlInclude(typeof(Wall))]
    [XmlInclude(typeof(Cylinder))]
    [XmlInclude(typeof(SmoothCurve))]
    [XmlInclude(typeof(VisioPage))]
    [XmlInclude(typeof(Sphere))]
    [XmlInclude(typeof(Loft))]
    [XmlInclude(typeof(Line))]
    [XmlInclude(typeof(GapWall))]
    [XmlInclude(typeof(Box))]
    [XmlInclude(typeof(Pipe))]
    [XmlInclude(typeof(Model))]
    public class GeometricObject : SceneObject {
        /// <summary>
        /// Object-space box from the last RebuildBuffers; GetBounds applies AbsoluteTransform to it
        /// on request.
        /// </summary>
        protected BoundingBox _boundingBox;
        protected IndexBuffer _indexBuffer;
        protected List<ushort> _indices = new List<ushort>();

        protected VertexStore _vertexBuffer;
        protected List<VertexPcnt> _vertices = new List<VertexPcnt>();

        /// <summary>
        /// Default constructor for serialization, should not be used to
        /// create elements since they have no id.
        /// </summary>
        public GeometricObject() {
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="id">A unique identifier for this object.</param>
        public GeometricObject(string id) {
            _id = id;
        }

        public override void Dispose() {
            base.Dispose();

            if (_vertexBuffer != null) {
                _vertexBuffer.Dispose();
            }

            if (_indexBuffer != null) {
                _indexBuffer.Dispose();
            }
        }

        /// <summary>
        /// Returns a 16 bit compatible index for the next vertex to be added.
        /// </summary>
        /// <remarks>
        /// Call this before adding a new vertex to add the proper terms to the
        /// index array buffer before adding it. Eg:
        /// 
        /// _indices.Add(CurrentVertex);
        /// _vertices.Add(v0);
        /// _indices.Add(CurrentVertex);
        /// _vertices.Add(v1);
        /// _indices.Add(CurrentVertex);
        /// _vertices.Add(v2);
        /// 
        /// will add vertices _vertices[0], _vertices[1] and _vertices[2].
        /// </remarks>
        protected ushort CurrentVertex {
            // Vertices are only appended, so the list count is the index the next added vertex
            // will receive.
            get { return (ushort) (_vertices.Count); }
        }

        public override void Reset(GraphicsDevice device) {
            base.Reset(device);

            // The lists stay empty until a subclass refills them and calls RebuildBuffers, as
            // Line.Reset does.
            _indices.Clear();
            _vertices.Clear();

            if (_vertexBuffer != null) {
                _vertexBuffer.Dispose();
            }
            if (_indexBuffer != null) {
                _indexBuffer.Dispose();
            }
        }

        public override void Render(GraphicsDevice device, RenderOptions options) {
            // Nothing is drawn until RebuildBuffers has created the vertex store.
            if (_vertexBuffer == null) return;

            PaintBeforeSatellites(device, options);

            // Draws from the in-memory lists with 16-bit indices. Integer division sets the
            // triangle count, e.g. 12 indices give 4 triangles and 14 also give 4.
            device.DrawUserPrimitives(PrimitiveType.TriangleList, 0, _vertices.Count,
                _indices.Count/3, _indices.ToArray(), Format.Index16, _vertices.ToArray(),
                Marshal.SizeOf(typeof (VertexPcnt)));

            PaintAfterSatellites(device, options);
        }

        /// <summary>
        /// Casts a ray from the near plane (z 0) to the far plane (z 1) through the screen point.
        /// Returns the nearest triangle hit distance, or -1 when nothing is hit.
        /// </summary>
        public override float PickDistance(GraphicsDevice device, int x, int y) {
            var nearScreenPoint = new Vector3(x, y, 0.0f);
            var farScreenPoint = new Vector3(x, y, 1);

            Viewport viewport = device.DeviceViewport;
            nearScreenPoint = GeometryUtils.Unproject(viewport, nearScreenPoint,
                device.ProjectionTransform, device.ViewTransform, Matrix.Identity);
            farScreenPoint = GeometryUtils.Unproject(viewport, farScreenPoint,
                device.ProjectionTransform, device.ViewTransform, Matrix.Identity);

            Vector3 direction = farScreenPoint - nearScreenPoint;
            direction.Normalize();
            var pickRay = new Ray(nearScreenPoint, direction);
            // The ray is moved into object space so the stored positions can be tested without
            // transforming each one.
            Matrix inverted = Matrix.Invert(AbsoluteTransform * device.WorldTransform);
            // TransformNormal ignores translation, so it suits a direction; the origin needs
            // TransformCoordinate.
            pickRay.Direction = Vector3.TransformNormal(pickRay.Direction, inverted);
            pickRay.Position = Vector3.TransformCoordinate(pickRay.Position, inverted);
            // One position per index, so each group of three is one triangle.
            Vector3[] triangles = GetVertexPositions(true, false);

            float? minDistance = null;
            // A trailing group of fewer than three positions is skipped.
            for (int i = 0; i + 2 < triangles.Length; i += 3) {
                float? hitDistance;
                BoundingSphereHelper.IntersectTriangle(pickRay, ref triangles[i], ref triangles[i + 1],
                    ref triangles[i + 2], out hitDistance);
                if (hitDistance.HasValue &&
                    (!minDistance.HasValue || hitDistance.Value < minDistance.Value)) {
                    minDistance = hitDistance;
                }
            }

            if (minDistance.HasValue) return minDistance.Value;

            return -1;
        }

        public override Vector3? FindNearestVertex(GraphicsDevice device, Vector3 screenPoint,
            bool absoluteVertices = false) {
            if (device == null) return null;

            // The point is brought into object space so it can be compared with the stored
            // positions directly.
            Matrix inverted = Matrix.Invert(AbsoluteTransform * device.WorldTransform);
            screenPoint = Vector3.TransformCoordinate(screenPoint, inverted);
            Vector3[] triangles = GetVertexPositions(true, false);

            float minDistance = Single.MaxValue;
            Vector3? closestVertex = new Vector3();
            foreach (Vector3 vertex in triangles) {
                // Squared distance keeps the same ordering as true distance without a square root.
                float testcandidate = Vector3.DistanceSquared(screenPoint, vertex);

                if (testcandidate >= minDistance) continue;
                minDistance = testcandidate;
                closestVertex = vertex;
            }

            // Maps the result back through the same combined transform that was inverted above.
            if (absoluteVertices) {
                closestVertex = Vector3.TransformCoordinate(closestVertex.Value, AbsoluteTransform * device.WorldTransform);
            }

            // minDistance still equal to MaxValue means no vertex was compared, e.g. an empty
            // mesh, so null is returned.
            if (!(Math.Abs(minDistance - Single.MaxValue) < Single.Epsilon)) return closestVertex;
            return null;
        }

        public override BoundingBox GetBounds(bool expandWithSatellites, bool absolute = true) {
            BoundingBox box;

            if (absolute) {
                // All eight corners are transformed, so a rotated or mirrored object still gets an
                // ordered box around it; an empty box stays as it is.
                box = _boundingBox.Minimum.X > _boundingBox.Maximum.X ? _boundingBox : BoundingBox.FromPoints(
                    _boundingBox.GetCorners().Select(corner => Vector3.TransformCoordinate(corner, AbsoluteTransform)).ToArray());
            }
            else {
                box = _boundingBox;
            }

            if (expandWithSatellites) {
                // Only visible satellites of type ISceneObject2 widen the box, and each is asked
                // to include its own satellites.
                foreach (object o in Satellites) {
                    var satellite = o as ISceneObject2;

                    if (satellite == null) continue;
                    if (!satellite.IsVisible) continue;

                    box = BoundingBox.Merge(box, satellite.GetBoundingBox(expandWithSatellites, absolute));
                }
            }
            return box;
        }

        public override BoundingBox GetBounds(Func<ISceneObject2, bool> predicate, bool absolute = true) {
            BoundingBox box;

            if (absolute) {
                // All eight corners are transformed, so a rotated or mirrored object still gets an
                // ordered box around it; an empty box stays as it is.
                box = _boundingBox.Minimum.X > _boundingBox.Maximum.X ? _boundingBox : BoundingBox.FromPoints(
                    _boundingBox.GetCorners().Select(corner => Vector3.TransformCoordinate(corner, AbsoluteTransform)).ToArray());
            }
            else {
                box = _boundingBox;
            }

            // Unlike the overload above, satellites are always expanded with their own satellites.
            foreach (object o in Satellites) {
                var satellite = o as ISceneObject2;

                // The predicate runs before the null check, so it receives null for entries that
                // are not ISceneObject2.
                if (!predicate(satellite))
                    continue;

                if (satellite == null) continue;
                if (!satellite.IsVisible) continue;

                box = BoundingBox.Merge(box, satellite.GetBoundingBox(true, absolute));
            }
            return box;
        }

        // The subclasses name the same steps in their own words: these hand on to the steps above
        // and below.
        protected void AddVertexIndex(int index) { AddIndex(index); }
        protected void WriteBuilder(GraphicsDevice device) { RebuildBuffers(device); }

        /// <summary>
        /// A change that needs the vertices built again; the list that holds the object rebuilds it.
        /// </summary>
        protected void SetChanged(bool prepareAgain) { OnPropertyChanged(prepareAgain); }
        protected void Invalidate(bool prepareAgain) { OnPropertyChanged(prepareAgain); }
        protected void RecalculateBuffers(bool prepareAgain) { OnPropertyChanged(prepareAgain); }
        protected bool DidModify { set { OnPropertyChanged(value); } }
        protected void UpdateColor() { OnPropertyChanged(); }

        /// <summary>
        /// Takes over the vertices and indices of a triangle mesh.
        /// </summary>
        protected void AddMesh(TriangleMesh mesh) {
            foreach (var vertex in mesh.Vertices)
                AddVertex(vertex.Position, vertex.Normal);
            foreach (ushort index in mesh.Indices)
                AddIndex(index);
            mesh.Dispose();
        }

        public virtual Vector3[] GetVertices(bool firstTriangleTopology, bool absoluteVertices) {
            return GetVertexPositions(firstTriangleTopology, absoluteVertices);
        }

        protected void AddIndex(int index) {
            // Index16 format holds values up to 65535 only.
            if (index > 65535) {
                throw new ArgumentOutOfRangeException(@"index is beyond range of ushort");
            }

            _indices.Add((ushort) index);
        }

        protected void AddVertex(Vector3 position, Vector3 normal) {
            _vertices.Add(new VertexPcnt(position, normal));
        }

        protected void AddVertex(Vector3 position, Color color) {
            // Colored vertices get a zero normal.
            _vertices.Add(new VertexPcnt(position, color.ToArgb(), Vector3.Zero));
        }

        protected void AddVertex(Vector3 position, Vector3 normal, Vector2 texture) {
            // Textured vertices are always white, so only the texture gives them color.
            _vertices.Add(new VertexPcnt(position, Color.White.ToArgb(), normal, texture));
        }

        /// <summary>
        /// Update vertex and index buffers.
        /// </summary>
        /// <remarks>
        /// Update the VertexBuffer and the IndexBuffer from the vertex and index
        /// lists. Sets the boundingBox.
        /// </remarks>
        protected void RebuildBuffers(GraphicsDevice device) {
            // The old store is disposed before being replaced, so repeated rebuilds do not keep
            // old buffers.
            if (_vertexBuffer != null) {
                // first we dispose so that we don't have a leak on vertex buffers
                _vertexBuffer.Dispose();
            }
            _vertexBuffer = new VertexStore(device, typeof (VertexPcnt),
                VertexPcnt.VertexElements, _vertices.Count);
            _vertexBuffer.WriteData(_vertices);

            if (_indexBuffer != null) {
                _indexBuffer.Dispose();
            }
            _indexBuffer = new IndexBuffer(device, typeof (ushort), _indices.Count);
            _indexBuffer.WriteData(_indices);

            // This must follow WriteData, because GetVertexPositions reads positions back from the
            // buffers.
            _boundingBox = BoundingBox.FromPoints(
                GetVertexPositions(false, false));
        }

        /// <summary>
        /// Reads from the buffers, not the lists, so RebuildBuffers must run first. With
        /// firstTriangleTopology one position comes per index, e.g. indices 0,1,2,2,1,3 give six
        /// positions for two triangles. Otherwise one position comes per stored vertex.
        /// absoluteVertices applies AbsoluteTransform only, not the device world transform.
        /// </summary>
        public virtual Vector3[] GetVertexPositions(bool firstTriangleTopology, bool absoluteVertices) {
            var vertices = new VertexPcnt[_vertexBuffer.VertexCount];
            _vertexBuffer.ReadData(vertices);

            if (!firstTriangleTopology) {
                var arr = new Vector3[vertices.Length];
                for (int i = 0; i < vertices.Length; i++) {
                    arr[i] = absoluteVertices
                        ? Vector3.TransformCoordinate(vertices[i].Position, AbsoluteTransform)
                        : vertices[i].Position;
                }
                return arr;
            }

            var indices = new ushort[_indexBuffer.IndexCount];
            _indexBuffer.ReadData(indices);

            var actual = new Vector3[_indexBuffer.IndexCount];
            for (int i = 0; i < indices.Length; i++) {
                actual[i] = absoluteVertices
                    ? Vector3.TransformCoordinate(vertices[indices[i]].Position, AbsoluteTransform)
                    : vertices[indices[i]].Position;
            }

            return actual;
        }
    }
}
