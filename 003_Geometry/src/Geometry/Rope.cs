/*
 * Models a rope between two net nodes as a 3D polyline and draws it as a line strip with SlimDX
 * Direct3D9. The public BuildCurve(height, ratio, shape, device) is the entry point. It lays
 * points from NodeA's place to NodeB's, turns them into vertices, fills the segment lengths and
 * the three length totals through UpdateLengths, then numbers the indices that Draw uses.
 * GetPointAt walks the same points and segment lengths, so it needs BuildCurve to have run first;
 * Update discards all of this until the next build. The node helpers answer graph questions
 * (opposite end, marked end, crossing in plan view) from the node places alone.
 */
namespace Geometry
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using SlimDX;
    using SlimDX.Direct3D9;
    using ValviVan.Net.NetObjects;
    using ValviVan.GaltaRa.Canvas;
    using ValviVan.GaltaRa.Types;
    
    public sealed class Rope : LightningBolt
    {
        /// <summary>
        /// Each arc half takes this many steps, giving HalfSegmentCount + 1 points per half and 258
        /// points in all.
        /// </summary>
        private const int HalfSegmentCount = 128;

        /// <summary>
        /// Ordered points from NodeA's place to NodeB's; null until BuildCurve runs with both nodes
        /// set, and null again after Update.
        /// </summary>
        private Vector3[] curvePoints;

        /// <summary>
        /// Entry i holds the 3D length from point i to point i + 1, filled by UpdateLengths; it is
        /// sized like curvePoints, so its last entry stays 0.
        /// </summary>
        private float[] segmentLengths;

        private Direction orientation;

        /// <summary>
        /// Distance in plan (X, Y) between the two node places, ignoring the curve.
        /// </summary>
        private float planarLength;

        private float spatialLength;

        /// <summary>
        /// Sum of segmentLengths, the length along the built points; GetPointAt measures fractions
        /// against it.
        /// </summary>
        private float curveLength;

        private NetNode nodeB;

        private NetNode nodeA;

        protected VertexPcnt[] vertices;

        private ushort[] indices;

        /// <summary>
        /// New ropes start as Taut.
        /// </summary>
        private ConnectionKind kind = ConnectionKind.Taut;

        /// <summary>
        /// The default only holds until a curve is built, because the private BuildCurve overwrites
        /// it with the height.
        /// </summary>
        private float width = 0.1f;

        public Rope()
        {
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one passes the id to the base and marks the
        /// node type as Leaf; a call with no arguments binds to the parameterless one.
        /// </summary>
        public Rope(string id = "") : base(id)
        {
            _type = NetBase.NodeType.Leaf;
        }

        public NetNode NodeA
        {
            get
            {
                return this.nodeA;
            }

            set
            {
                this.nodeA = value;
            }
        }

        public string NodeAId
        {
            get
            {
                if (this.nodeA != null)
                {
                    return this.nodeA.Id;
                }

                return null;
            }
        }

        public Direction Orientation
        {
            get
            {
                return this.orientation;
            }

            set
            {
                this.orientation = value;
            }
        }

        public ConnectionKind Kind
        {
            get
            {
                return this.kind;
            }

            set
            {
                this.kind = value;
            }
        }

        public NetNode NodeB
        {
            get
            {
                return this.nodeB;
            }

            set
            {
                this.nodeB = value;
            }
        }

        public string NodeBId
        {
            get
            {
                if (this.nodeB != null)
                {
                    return this.nodeB.Id;
                }

                return null;
            }
        }

        public float Width
        {
            get
            {
                return this.width;
            }

            set
            {
                this.width = value;
            }
        }

        public Vector3[] CurvePoints
        {
            get
            {
                return this.curvePoints;
            }
        }

        public float PlanarLength
        {
            get
            {
                return this.planarLength;
            }
        }

        public float SpatialLength
        {
            get
            {
                return this.spatialLength;
            }
        }

        public float CurveLength
        {
            get
            {
                return this.curveLength;
            }
        }

        /// <summary>
        /// Maps Unset to Forward and passes every other value through unchanged.
        /// </summary>
        public static Direction NormalizeDirection(Direction direction)
        {
            if (direction == Direction.Unset)
            {
                return Direction.Forward;
            }

            return direction;
        }

        /// <summary>
        /// A node that is not NodeA, even one not on this rope, yields NodeA; only NodeA itself
        /// yields NodeB.
        /// </summary>
        public NetNode GetOppositeNode(NetNode node)
        {
            if (this.nodeA == node)
            {
                return this.nodeB;
            }

            return this.nodeA;
        }

        public bool IsConnectedTo(NetNode node)
        {
            if (this.nodeA == node)
            {
                return true;
            }
            else
            {
                if (this.nodeB == node)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasMarkedNode()
        {
            if (this.nodeA != null && this.nodeA.Marked)
            {
                return true;
            }
            else
            {
                if (this.nodeB != null && this.nodeB.Marked)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Both nodes must be set. Starting at float.MinValue makes the first Max return NodeA's Z.
        /// </summary>
        public float GetMaxZ()
        {
            float maxZ = float.MinValue;
            maxZ = Math.Max(maxZ, this.nodeA.Place.Z);
            maxZ = Math.Max(maxZ, this.nodeB.Place.Z);
            return maxZ;
        }

        /// <summary>
        /// Box test with strict inequality: each axis must differ by less than 0.01, so a
        /// difference of exactly 0.01 is not near.
        /// </summary>
        private bool IsNear(Vector2 first, Vector2 second)
        {
            const float tolerance = 0.01f;
            if (first.X > second.X - tolerance && first.X < second.X + tolerance
                && first.Y > second.Y - tolerance && first.Y < second.Y + tolerance)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tests the straight plan-view line between the node places, not the built curve. Ropes
        /// whose ends meet within the IsNear tolerance are reported as not crossing, so two ropes
        /// sharing a node never count.
        /// </summary>
        public bool Intersects(Rope other)
        {
            if (this.IsNear(this.nodeA.Place2D, other.NodeA.Place2D))
            {
                return false;
            }

            if (this.IsNear(this.nodeA.Place2D, other.NodeB.Place2D))
            {
                return false;
            }

            if (this.IsNear(this.nodeB.Place2D, other.NodeA.Place2D))
            {
                return false;
            }

            if (this.IsNear(this.nodeB.Place2D, other.NodeB.Place2D))
            {
                return false;
            }

            Vector2 c = Vector2.Zero;
            // c receives the crossing point, but only the bool is returned.
            bool intersects = SegmentGeometry.SegmentsIntersect(this.nodeA.Place2D, this.nodeB.Place2D, other.NodeA.Place2D, other.NodeB.Place2D, ref c);
            return intersects;
        }

        public Vector3 GetPointAt(float fraction)
        {
            // An Unset orientation measures from the NodeB end, so fraction 0.2 becomes 0.8 along
            // the points from NodeA.
            if (this.Orientation == Direction.Unset)
            {
                fraction = 1f - fraction;
            }

            // Clamped to [0, 1] after any reversal, so 1.3 gives the last point and -0.5 the
            // first.
            if (fraction < 0)
            {
                fraction = 0;
            }

            if (fraction > 1)
            {
                fraction = 1;
            }

            if (this.nodeA == null || this.nodeB == null || this.curvePoints == null)
            {
                return Vector3.Zero;
            }

            // target is the distance sought and passed is the distance already passed before the
            // segment. For example, with segments of 2 and 3, fraction 0.5 gives target = 2.5, which
            // lands in the second segment at amount = (2.5 - 2) / 3 ≈ 0.17.
            float target = fraction * this.curveLength;
            float passed = 0f;
            float reached = 0f;
            for (var segment = 0; segment < this.curvePoints.Length - 1; segment++)
            {
                var length = this.segmentLengths[segment];
                reached += length;
                if (reached >= target)
                {
                    var amount = (target - passed) / (reached - passed);
                    return Vector3.Lerp(this.curvePoints[segment], this.curvePoints[segment + 1], amount);
                }

                passed = reached;
            }

            // Reached only when no segment brings reached up to target, including when there are
            // no segments.
            return Vector3.Zero;
        }

        /// <summary>
        /// Drops every built result. GetPointAt then returns Vector3.Zero and Draw returns early
        /// until BuildCurve runs again.
        /// </summary>
        public override void Update()
        {
            this.ClearBuffers();
            this.ResetLengths();
            if (this.curvePoints != null)
            {
                this.curvePoints = null;
            }

            if (this.vertices != null)
            {
                this.vertices = null;
            }

            if (this.segmentLengths != null)
            {
                this.segmentLengths = null;
            }
        }

        /// <summary>
        /// Quarter-circle profile sqrt(1 - v²): 0 gives 1, 1 gives 0, and 0.5 gives about 0.866.
        /// </summary>
        private float Circular(float value)
        {
            float c = 1 - value * value;
            return (float)Math.Sqrt(c);
        }

        private float Lerp(float from, float to, float amount)
        {
            return from + (to - from) * amount;
        }

        private void ResetLengths()
        {
            this.planarLength = this.spatialLength = this.curveLength = 0f;
        }

        public void UpdateLengths()
        {
            // With either end missing, all three lengths become 0 and segmentLengths is left
            // untouched.
            if (this.nodeA == null || this.nodeB == null)
            {
                this.ResetLengths();
                return;
            }

            this.curveLength = 0.0f;
            if (this.curvePoints != null)
            {
                for (var i = 0; i < this.curvePoints.Length - 1; i++)
                {
                    float length = GeometryMath.Distance3D(this.curvePoints[i], this.curvePoints[i + 1]);
                    this.segmentLengths[i] = length;
                    this.curveLength += length;
                }
            }

            this.planarLength = GeometryMath.Distance2D(this.nodeA.Place2D, this.nodeB.Place2D);
            this.spatialLength = GeometryMath.Distance3D(this.nodeA.Place, this.nodeB.Place);
        }

        /// <summary>
        /// Places two control points at height and joins start, controls and end according to
        /// shape. A shape of None builds no points and leaves curvePoints as it was.
        /// </summary>
        private void BuildCurve(Vector3 start, Vector3 end, float height, float ratio, RopeShape shape)
        {
            this.width = height;
            if (ratio < 0f)
            {
                ratio = 0f;
            }

            // Ratio is kept in [0, 0.5] so the first control never passes the second.
            if (ratio > 0.5f)
            {
                ratio = 0.5f;
            }

            Vector3 firstControl = Vector3.Lerp(start, end, ratio);
            // Mirrors the first control: 0.5 + (0.5 - ratio) is 1 - ratio. With start (0,0,0), end
            // (4,0,0) and ratio 0.25, the controls land at (1,0,height) and (3,0,height).
            Vector3 secondControl = Vector3.Lerp(start, end, 0.5f + (0.5f - ratio));
            firstControl.Z = secondControl.Z = height;
            // The first half rises from start to the first control on a quarter circle. The second
            // half falls from the second control to end. The gap between points 128 and 129 is a
            // level span at height.
            if (shape == RopeShape.Arc)
            {
                const float c = 1f / HalfSegmentCount;
                this.curvePoints = new Vector3[258];
                this.segmentLengths = new float[258];
                this.curvePoints[0] = start;
                float step = 0f;
                // 258 / 2 is 129 passes. Step runs 0, 1/128, ... up to exactly 1, because 1/128
                // adds without rounding.
                for (var i = 0; i < 258 / 2; i++)
                {
                    this.curvePoints[i] = Vector3.Lerp(start, firstControl, step);
                    // Step 0 gives Circular(1) = 0, so Z is start.Z; step 1 gives Circular(0) = 1,
                    // so Z is the height. The rise is steep at first and flattens near the top.
                    this.curvePoints[i].Z = this.Lerp(start.Z, firstControl.Z, this.Circular(1f - step));

                    // Offset HalfSegmentCount + 1 = 129 fills indices 129 to 257, after the first
                    // half's 0 to 128.
                    this.curvePoints[i + HalfSegmentCount + 1] = Vector3.Lerp(secondControl, end, step);
                    // 1 - Circular(step) goes from 0 at step 0 to 1 at step 1, so Z starts at the
                    // height and drops more and more steeply towards end.Z.
                    this.curvePoints[i + HalfSegmentCount + 1].Z = this.Lerp(secondControl.Z, end.Z, 1f - this.Circular(step));
                    step += c;
                }
            }

            // Gives three straight spans: up to the first control, across at height, and down to
            // end.
            if (shape == RopeShape.Straight)
            {
                this.curvePoints = new Vector3[4];
                this.segmentLengths = new float[4];
                this.curvePoints[0] = start;
                this.curvePoints[1] = firstControl;
                this.curvePoints[2] = secondControl;
                this.curvePoints[3] = end;
            }
        }

        /// <summary>
        /// Order matters: points must exist before vertices, and vertices before indices. Missing
        /// ends clear the points, lengths and vertices, so Draw then skips this rope.
        /// </summary>
        public void BuildCurve(float height, float ratio, RopeShape shape, GraphicsDevice device)
        {
            if (this.nodeA != null && this.nodeB != null)
            {
                this.BuildCurve(this.nodeA.Place, this.nodeB.Place, height, ratio, shape);
                this.BuildVertices(device, this.curvePoints);
            }
            else
            {
                this.curvePoints = null;
                this.segmentLengths = null;
                this.vertices = null;
            }

            this.UpdateLengths();
            this.BuildIndices(device);
        }

        protected void BuildVertices(GraphicsDevice device, Vector3[] points)
        {
            this.vertices = new VertexPcnt[points.Length];
            for (var i = 0; i < points.Length; i++)
            {
                // Each vertex is white, and its normal is its own position normalised, not a
                // surface normal.
                this.vertices[i] = new VertexPcnt(points[i], System.Drawing.Color.White.ToArgb(), Vector3.Normalize(points[i]));
            }
        }

        protected void ClearBuffers()
        {
        }

        /// <summary>
        /// Makes one more index than there are vertices, numbered 0 to n. With no vertices it
        /// returns early and keeps any earlier indices.
        /// </summary>
        protected void BuildIndices(GraphicsDevice device)
        {
            this.ClearBuffers();
            if (this.vertices == null)
            {
                return;
            }

            if (this.vertices.Length <= 0)
            {
                return;
            }

            this.indices = new ushort[this.vertices.Count() + 1];
            for (var i = 0; i < this.indices.Length; i++)
            {
                this.indices[i] = (ushort)i;
            }
        }

        public void Draw(GraphicsDevice device)
        {
            // default(DrawType) is the enum's zero value, which draws nothing.
            if (this.TypeDraw == default(LightningScene.DrawType))
            {
                return;
            }

            if (this.vertices == null)
            {
                return;
            }

            if (this.TypeLigtning == LightningBolt.BoltKind.None)
            {
                device.LightingEnabled = false;
            }
            else
            {
                device.LightingEnabled = true;
            }

            // Only the diffuse and ambient colours are saved and put back afterwards.
            var previousDiffuse = device.DiffuseColor;
            var previousAmbient = device.AmbientColor;
            if (!this.IsColorBase)
            {
                // An external colour gets a dim ambient at 0.2 of its value; the base colour below
                // gets 0.5.
                var externalColor = new Color4(this._colorExternal);
                device.AmbientColor = externalColor * 0.2f;
                device.DiffuseColor = externalColor;
            }
            else
            {
                var baseColor = new Color4(this.Color);
                device.AmbientColor = baseColor * 0.5f;
                device.DiffuseColor = baseColor;
            }

            if (this.TypeDraw == LightningScene.DrawType.Highlighted)
            {
                device.DiffuseAlpha = 0.2f;
                device.AlphaBlending = true;
            }

            // Primitive count indices.Length - 2 equals vertices.Length - 1, one line per pair of
            // neighbours; 258 arc points draw 257 lines and the Straight shape draws 3.
            device.DrawUserPrimitives<VertexPcnt>(PrimitiveType.LineStrip, 0, this.vertices.Length, this.indices.Length - 2, this.indices.ToArray(), Format.Index16, this.vertices.ToArray(), Marshal.SizeOf(typeof(VertexPcnt)));
            device.DiffuseColor = previousDiffuse;
            device.AmbientColor = previousAmbient;
            // These states are set to fixed values, not to what they were before the call.
            device.LightingEnabled = true;
            device.DiffuseAlpha = 1f;
            device.AlphaBlending = false;
        }

        public enum RopeShape
        {
            None,
            Straight,
            Arc
        }

        /// <summary>
        /// A link within one page is fixed and is laid as an arc over the page; a link to another
        /// page is loose.
        /// </summary>
        public enum ConnectionKind
        {
            /// <summary>
            /// Internal and External are aliases with the same values as Fixed and Loose, so
            /// comparisons with either name match.
            /// </summary>
            Fixed,
            Loose,
            Taut,
            Internal = Fixed,
            External = Loose
        }

        /// <summary>
        /// Unset is the zero value. NormalizeDirection maps it to Forward, and GetPointAt treats it
        /// as reversed.
        /// </summary>
        public enum Direction
        {
            Unset,
            Forward,
            Backward,
            Both
        }
    }
}
