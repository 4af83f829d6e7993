using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Geometry;
using SlimDX;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using ValviVan.GaltaRa.Specific;
using ValviVan.GaltaRa.Types;
using Xunit;

namespace Enterprise.Tests.Engine
{
    public class SceneObjectTests
    {
        /// <summary>
        /// One device is shared by every test in this class.
        /// </summary>
        private static readonly GraphicsDevice Device = GraphicsDevice.Acquire(System.IntPtr.Zero, 64, 64);

        /// <summary>
        /// Bounds and vertices are read only after the object has been added to a list initialised
        /// with the device.
        /// </summary>
        private static SceneObject Built(SceneObject obj)
        {
            var list = new SceneObjectList();
            list.Init(Device);
            list.Add(obj);
            return obj;
        }

        private static List<Vector3> Square(float side)
        {
            return new List<Vector3> { new Vector3(0, 0, 0), new Vector3(side, 0, 0), new Vector3(side, side, 0), new Vector3(0, side, 0) };
        }

        /// <summary>
        /// Expected bounds are the centre plus or minus half the size. The box centred at (1,1,1)
        /// with size (2,4,6) spans (0,-1,-2) to (2,3,4). The group joins g1 at -1..1 with g2 at
        /// (5,2,0), giving (-1,-1,-1) to (6,3,1).
        /// </summary>
        public static IEnumerable<object[]> Kinds()
        {
            yield return new object[] { "box", new Vector3(0, -1, -2), new Vector3(2, 3, 4) };
            yield return new object[] { "line", new Vector3(0, 0, 0), new Vector3(3, 4, 0) };
            yield return new object[] { "sphere", new Vector3(4, -1, -1), new Vector3(6, 1, 1) };
            yield return new object[] { "cylinder", new Vector3(-1, -2, -1), new Vector3(1, 2, 1) };
            yield return new object[] { "pipe", new Vector3(0, -1, -1), new Vector3(10, 1, 1) };
            yield return new object[] { "curve", new Vector3(0, 0, 0), new Vector3(10, 5, 0) };
            yield return new object[] { "wall", new Vector3(0, 0, 0), new Vector3(4, 4, 3) };
            yield return new object[] { "group", new Vector3(-1, -1, -1), new Vector3(6, 3, 1) };
            yield return new object[] { "model", new Vector3(-1, -1, 0), new Vector3(1, 1, 3) };
        }

        private static SceneObject Make(string kind)
        {
            switch (kind)
            {
                case "box": return new Box("b", new Vector3(1, 1, 1), new Vector3(2, 4, 6), Color.Red);
                case "line": return new Line("l", Vector3.Zero, new Vector3(3, 4, 0), Color.White);
                case "sphere": return new Sphere("s", 2, 8, new Vector3(5, 0, 0), Color.Blue);
                case "cylinder": return new Cylinder("c", 4, 2, Vector3.Zero, 16, Color.Green);
                case "pipe": return new Pipe("p", new List<Vector3> { Vector3.Zero, new Vector3(10, 0, 0) }, 1, Color.Gray);
                case "curve": return new SmoothCurve("k", new List<Vector3> { Vector3.Zero, new Vector3(5, 5, 0), new Vector3(10, 0, 0) }, Color.White, 4);
                case "wall": return new GapWall("w", Square(4), 3);
                case "model":
                    string dir = TestHost.TempDirectory();
                    TestHost.WriteMesh(System.IO.Path.Combine(dir, "Tetra.xnb"));
                    // The context pointing at the temporary directory is current only while the
                    // model is constructed. The previous context is put back so other tests see it
                    // unchanged.
                    ResourceContext content = AppServices.Current;
                    AppServices.Current = new ResourceContext(Device, dir);
                    var model = new Model("m", "Tetra", Vector3.Zero);
                    AppServices.Current = content;
                    return model;
                // "group" has no case of its own and is built here.
                default:
                    var group = new Group("g", Vector3.Zero, Vector3.Zero);
                    group.Satellites.Add(new Box("g1", Vector3.Zero, new Vector3(2, 2, 2), Color.Red));
                    group.Satellites.Add(new Box("g2", new Vector3(5, 2, 0), new Vector3(2, 2, 2), Color.Red));
                    return group;
            }
        }

        [Theory]
        [MemberData(nameof(Kinds))]
        public void EachKindIsBuiltWithItsVerticesAndBounds(string kind, Vector3 min, Vector3 max)
        {
            SceneObject obj = Built(Make(kind));
            BoundingBox box = obj.GetBoundingBox(true, true);
            Assert.Equal(min.X, box.Minimum.X, 1);
            Assert.Equal(min.Y, box.Minimum.Y, 1);
            Assert.Equal(min.Z, box.Minimum.Z, 1);
            Assert.Equal(max.X, box.Maximum.X, 1);
            Assert.Equal(max.Y, box.Maximum.Y, 1);
            Assert.Equal(max.Z, box.Maximum.Z, 1);
            var geometric = obj as GeometricObject;
            // A smooth curve is left out of the vertex check.
            if (geometric != null && !(obj is SmoothCurve))
                Assert.NotEmpty(geometric.GetVertices(true, false));
        }

        [Fact]
        public void AGapLeavesAHoleThroughTheWallAndItsBandsAround()
        {
            var plain = (GapWall)Built(new GapWall("w0", Square(4), 3));
            var wall = new GapWall("w1", Square(4), 3);
            // The gap box is centred at x = 2, z = 1, and its outline spans ±0.5 in x. That gives
            // the opening x 1.5..2.5 and z 0.5..1.5 checked below.
            var gapBox = new Box("gap", Vector3.Zero, new Vector3(1, 0.4f, 1), Color.Empty) { Location = new Vector3(2, 0, 1) };
            wall.AddGap(new Gap(gapBox, new List<Vector3> { new Vector3(-0.5f, -0.2f, 0), new Vector3(0.5f, -0.2f, 0), new Vector3(0.5f, 0.2f, 0), new Vector3(-0.5f, 0.2f, 0) }), true);
            Built(wall);

            // Each triangle of the wall's face at y = 0 is tested for lying in the opening.
            Vector3[] triangles = wall.GetVertices(true, false);
            for (int i = 0; i < triangles.Length; i += 3)
            {
                Vector3 centre = (triangles[i] + triangles[i + 1] + triangles[i + 2]) / 3;
                bool inOpening = System.Math.Abs(centre.Y) < 0.01f && centre.X > 1.5f && centre.X < 2.5f && centre.Z > 0.5f && centre.Z < 1.5f;
                Assert.False(inOpening);
            }
            // Cutting the hole adds triangles for the bands around it, so the count goes above
            // that of the plain wall.
            Assert.True(triangles.Length > plain.GetVertices(true, false).Length);
            Assert.Contains(gapBox, wall.Satellites);
        }

        [Fact]
        public void TriangulatorCutsAConcavePolygonIntoItsArea()
        {
            // Concave pentagon: by the shoelace formula its area is (0 + 16 - 4 + 8 + 0) / 2 = 10,
            // and five vertices make three triangles.
            var points = new[] { new PointNode(0, 0), new PointNode(4, 0), new PointNode(4, 4), new PointNode(2, 1), new PointNode(0, 4) };
            foreach (bool reversed in new[] { false, true })
            {
                var polygon = new Polygon(reversed ? points.Reverse() : points);
                Triangulator.Triangulate(polygon);
                // Signed area per triangle. The sum is +10 for both input orders, so the output
                // triangles keep one winding whatever the input order.
                double area = polygon.Triangles.Sum(t => ((t.Vertices[1].X - t.Vertices[0].X) * (t.Vertices[2].Y - t.Vertices[0].Y) - (t.Vertices[1].Y - t.Vertices[0].Y) * (t.Vertices[2].X - t.Vertices[0].X)) / 2);
                Assert.Equal(3, polygon.Triangles.Count);
                Assert.Equal(10, area, 6);
            }
            // Three collinear points enclose no area and are rejected.
            Assert.Throws<System.ArgumentException>(() => Triangulator.Triangulate(new Polygon(new[] { new PointNode(0, 0), new PointNode(1, 1), new PointNode(2, 2) })));
        }

        [Fact]
        public void ASizeChangeBuildsTheObjectAgainInItsList()
        {
            var box = (Box)Built(new Box("b", Vector3.Zero, new Vector3(2, 2, 2), Color.Red));
            box.Size = new Vector3(4, 4, 4);
            // After the resize to 4, the box centred at the origin reaches x = 2.
            Assert.Equal(2, box.GetBoundingBox(false, true).Maximum.X, 3);
            var sat = new Box("s", new Vector3(10, 0, 0), new Vector3(2, 2, 2), Color.Red);
            box.Satellites.Add(sat);
            // With satellites included, the satellite at x = 10 with size 2 pushes the maximum to
            // 11.
            Assert.Equal(11, box.GetBoundingBox(true, true).Maximum.X, 3);
        }

        [Fact]
        public void BoundsKeepToVisibleTurnedAndMovedObjects()
        {
            var group = new Group("g", Vector3.Zero, Vector3.Zero);
            group.Satellites.Add(new Box("g1", Vector3.Zero, new Vector3(2, 2, 2), Color.Red) { IsVisible = false });
            group.Satellites.Add(new Box("g2", new Vector3(5, 2, 0), new Vector3(2, 2, 2), Color.Red));
            // The hidden g1 is ignored, so the minimum comes from g2: 5 - 1 = 4.
            Assert.Equal(4, Built(group).GetBoundingBox(true, true).Minimum.X, 3);

            // A quarter turn about Z brings the size-4 Y extent onto X, giving -2..2.
            var turned = Built(new Box("t", Vector3.Zero, new Vector3(2, 4, 6), Color.Red) { Angle = new Vector3(0, 0, (float)System.Math.PI / 2) });
            foreach (BoundingBox box in new[] { turned.GetBoundingBox(false, true), turned.GetBoundingBox(o => true, true) })
            {
                Assert.Equal(-2, box.Minimum.X, 3);
                Assert.Equal(2, box.Maximum.X, 3);
            }

            var curve = (SmoothCurve)Built(Make("curve"));
            curve.Color = Color.Red;
            curve.Location = new Vector3(0, 0, 1);
            Assert.Equal(Color.Red, curve.Color);
            Assert.Equal(1, curve.GetBoundingBox(false, true).Minimum.Z, 3);
            // The transform is reset first so that the check sees only the translation set by
            // drawing: z = 1 goes into M43.
            Device.WorldTransform = Matrix.Identity;
            curve.DoDraw(Device, null);
            Assert.Equal(1, Device.WorldTransform.M43, 3);
        }

        [Fact]
        public void GeometryHelpersKeepTheirShapes()
        {
            Vector3[] sphere = ((GeometricObject)Built(Make("sphere"))).GetVertices(true, false);
            for (int i = 0; i < sphere.Length; i += 3)
                Assert.True(Vector3.Distance(sphere[i], sphere[i + 1]) < 1 && Vector3.Distance(sphere[i], sphere[i + 2]) < 1);

            Assert.Equal(new Vector3(1, 0, 0), GeometryMath.Midpoint(Vector3.Zero, new Vector3(2, 0, 0)));

            var nodes = new[] { new TreeNode(new PointNode(0, 0)), new TreeNode(new PointNode(0, 1)), new TreeNode(new PointNode(2, 0)) };
            nodes[0].Next = nodes[1]; nodes[1].Previous = nodes[0]; nodes[1].Next = nodes[2]; nodes[2].Previous = nodes[1];
            var tree = new IntervalTree(nodes[0], nodes[2]);
            Assert.Same(nodes[1], tree.FindExact(nodes[1].Point));
            Assert.Null(tree.FindExact(new PointNode(5, 0)));
            // Unlike FindExact, Find returns a node for a point that is not stored.
            Assert.Same(nodes[1], tree.Find(new PointNode(1, 0)));

            var up = new TriangulationSite(0, 0, 0);
            var segment = new LineSegment(up, new TriangulationSite(0, 2, 1));
            Assert.True(new LineSegment(new TriangulationSite(0, 0.5f, 2), new TriangulationSite(0, 1, 3)).Contains(segment));
            Assert.Same(up, segment.Start);
        }
    }
}
