using System.Xml.Serialization;
using Geometry;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing;
using ValviVan.GaltaRa.Geometric;

namespace ValviVan.GaltaRa.Geometric {
    /// <summary>
    /// Describes a simple line.
    /// </summary>
    /// <remarks>Not very useful. However, it describes a clear case of a 
    /// GeometricObject; a non animated textured object.
    /// </remarks>
    [System.Serializable]
    public sealed class Line : GeometricObject {
        // the actual coordinates
        private Vector3 _end;
        private Vector3 _start;

        /// <summary>
        /// Deserialize constructor
        /// </summary>
        public Line() {
        }

        public Line(string id, Vector3 start, Vector3 end, Color color) : base(id) {
            _start = start;
            _end = end;
            // Held in the base color field.
            _color = color;
        }

        /// <summary>
        /// Start.
        /// </summary>
        /// <remarks>Recalculates the buffers when changed.</remarks>
        [XmlElement]
        public Vector3 Start {
            get { return _start; }
            set {
                _start = value;
                RecalculateBuffers(true);
            }
        }

        /// <summary>
        /// End.
        /// </summary>
        /// <remarks>Recalculates the buffers when changed.</remarks>
        [XmlElement]
        public Vector3 End {
            get { return _end; }
            set {
                _end = value;
                RecalculateBuffers(true);
            }
        }

        public override void Reset(GraphicsDevice device) {
            base.Reset(device);

            // Fill the arrays of vertices and indices with the geometric definition
            AddIndex(CurrentVertex);
            AddIndex(CurrentVertex + 1);
            AddVertex(_start, Vector3.UnitZ);
            AddVertex(_end, Vector3.UnitY);

            // Runs after both lists are filled so the buffers and bounding box match the new
            // endpoints.
            RebuildBuffers(device);
        }

        public override void Render(GraphicsDevice device, RenderOptions options) {
            PaintBeforeSatellites(device, options);

            device.SetVertexBuffer(_vertexBuffer);
            device.ActiveIndexBuffer = _indexBuffer;
            // One segment per two indices, so the single start–end pair draws one line.
            device.DrawUserPrimitives(PrimitiveType.LineList, 0, _vertices.Count,
                _indices.Count/2,
                _indices.ToArray(), Format.Index16, _vertices.ToArray(),
                System.Runtime.InteropServices.Marshal.SizeOf(typeof(ValviVan.GaltaRa.Types.VertexPcnt)));

            PaintAfterSatellites(device, options);
        }
    }
}
