using System.Drawing;
using System.Windows.Forms;
using Geometry;
using SlimDX;
using SlimDX.Direct3D9;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using Xunit;

namespace Enterprise.Tests.Engine
{
    public class SceneViewTests
    {
        /// <summary>
        /// Projects a world point to pixels with the same viewport, projection, view and world
        /// transforms that a frame sets.
        /// </summary>
        private static Vector3 OnScreen(Scene scene, Vector3 point)
        {
            GraphicsDevice device = scene.Device;
            return GeometryUtils.Project(device.DeviceViewport, point, device.ProjectionTransform, device.ViewTransform, scene.WorldMatrix);
        }

        [Fact]
        public void AFrameDrawsTheSceneIntoTheControlsViewportAndEndsALoad()
        {
            RenderOptions control = TestHost.NewControl(400, 300);
            Scene scene = control.Scene;
            scene.SceneObjects.Add(new Box("a", new Vector3(-3, 0, 0), new Vector3(2, 2, 2), Color.Red) { Label = "A" });
            scene.SceneObjects.Add(new Box("b", new Vector3(3, 0, 0), new Vector3(2, 2, 2), Color.Blue) { Label = "B" });
            scene.SceneObjects.Connections.Add("ab", new ValviVan.Collections.Connection { Id = "ab", StartId = "a", EndId = "b", StartPageId = "p", EndPageId = "p", Color = Color.Yellow });
            scene.SceneObjects.NetVisioModels.BuildLinks();
            bool loaded = false;
            scene.SceneObjects.OnLoaded += obj => loaded = true;
            // Loading is flagged before the frame, so rendering ends the load and raises OnLoaded.
            scene.SceneObjects.IsLoading = true;

            control.Render();

            GraphicsDevice device = scene.Device;
            Assert.Equal(400, device.DeviceViewport.Width);
            Assert.Equal(300, device.DeviceViewport.Height);
            // The view is the arcball rotation followed by a right-handed look from the eye to the
            // origin with Y up. Matrix order matters here.
            Assert.Equal(scene.ArcBall.CurrentRotation * Matrix.LookAtRH(scene.ArcBall.EyeVector, Vector3.Zero, Vector3.UnitY), device.ViewTransform);
            Assert.Equal(scene.WorldMatrix, device.WorldTransform);
            Assert.True(loaded);
            // Textures are filtered linearly, with no sRGB conversion.
            Assert.Equal((int)TextureFilter.Linear, device.InternalDevice.GetSamplerState(0, SamplerState.MagFilter));
            Assert.Equal(0, device.InternalDevice.GetSamplerState(0, SamplerState.SrgbTexture));
            // A transform's translation does not move the lights' directions.
            device.TransformLights(Matrix.Translation(5, 0, 0));
            // A pure translation leaves light 1's direction as it was.
            Assert.Equal(GraphicsDevice.LightDirection1, device.InternalDevice.GetLight(1).Direction);
        }

        [Fact]
        public void DragRotatesWheelZoomsAndRightDragPans()
        {
            RenderOptions control = TestHost.NewControl();
            Scene scene = control.Scene;
            control.Render();
            Matrix before = scene.ArcBall.CurrentRotation;

            TestHost.Mouse(control, "OnMouseDown", MouseButtons.Left, 200, 150);
            TestHost.Mouse(control, "OnMouseMove", MouseButtons.Left, 260, 150);
            TestHost.Mouse(control, "OnMouseUp", MouseButtons.Left, 260, 150);
            Matrix after = scene.ArcBall.CurrentRotation;
            Assert.NotEqual(before, after);
            // A sideways drag turns the scene about the screen's vertical axis, which the initial
            // view gives to the world's Z axis.
            Vector3 up = Vector3.TransformNormal(Vector3.UnitZ, after);
            Assert.Equal(1f, up.Y, 3);

            float distance = scene.ArcBall.EyeVector.Length();
            TestHost.Mouse(control, "OnMouseWheel", MouseButtons.None, 200, 150, 120);
            // One wheel notch of 120 shortens the eye distance to 0.88 of its length.
            Assert.Equal(distance * 0.88f, scene.ArcBall.EyeVector.Length(), 3);

            TestHost.Mouse(control, "OnMouseDown", MouseButtons.Right, 200, 150);
            TestHost.Mouse(control, "OnMouseMove", MouseButtons.Right, 250, 150);
            TestHost.Mouse(control, "OnMouseUp", MouseButtons.Right, 250, 150);
            // A right drag pans, which shows as an x translation in the world matrix.
            Assert.NotEqual(0f, scene.WorldMatrix.M41);
        }

        [Fact]
        public void StandardViewsFaceTheSceneFromTheirSideAndFitCentresIt()
        {
            RenderOptions control = TestHost.NewControl(400, 300);
            Scene scene = control.Scene;
            scene.SceneObjects.Add(new Box("a", new Vector3(10, 10, 0), new Vector3(2, 2, 2), Color.Red));

            // Where the world's axes point on screen: +Z toward the viewer is (0, 0, 1).
            var expected = new[]
            {
                new { Kind = ElementKind.Layer, Axis = Vector3.UnitZ, Seen = new Vector3(0, 0, 1) },
                new { Kind = ElementKind.Group, Axis = Vector3.UnitZ, Seen = new Vector3(0, 0, -1) },
                new { Kind = ElementKind.Face, Axis = Vector3.UnitY, Seen = new Vector3(0, 0, -1) },
                new { Kind = ElementKind.Cell, Axis = Vector3.UnitY, Seen = new Vector3(0, 0, 1) },
                new { Kind = ElementKind.Vertex, Axis = Vector3.UnitX, Seen = new Vector3(0, 0, -1) },
                new { Kind = ElementKind.Edge, Axis = Vector3.UnitX, Seen = new Vector3(0, 0, 1) },
                new { Kind = ElementKind.Face, Axis = Vector3.UnitZ, Seen = new Vector3(0, 1, 0) },
            };
            // Each entry applies its view afresh. Face appears twice so that two axes of the same
            // view are checked.
            foreach (var view in expected)
            {
                scene.ApplyTransform(view.Kind, true);
                Vector3 seen = Vector3.TransformNormal(view.Axis, scene.ArcBall.CurrentRotation);
                Assert.Equal(view.Seen.X, seen.X, 3);
                Assert.Equal(view.Seen.Y, seen.Y, 3);
                Assert.Equal(view.Seen.Z, seen.Z, 3);
            }

            // Fitting centres the box at (10,10,0) in the middle of the 400×300 view: (200,150).
            scene.ApplyTransform(ElementKind.Unknown, true);
            control.Render();
            Vector3 centre = OnScreen(scene, new Vector3(10, 10, 0));
            Assert.Equal(200, centre.X, 0);
            Assert.Equal(150, centre.Y, 0);
            // The box's sphere fills the height of the view, so its corners come close to the edges.
            foreach (Vector3 corner in ((Box)scene.SceneObjects["a"]).GetCorners(true))
            {
                Vector3 point = OnScreen(scene, corner);
                Assert.InRange(point.X, 0, 400);
                // The vertical range allows 30 px beyond each edge.
                Assert.InRange(point.Y, -30, 330);
            }
        }

        [Fact]
        public void AClickSelectsTheNearestObjectUnderTheMouseAndAnimatesIt()
        {
            RenderOptions control = TestHost.NewControl(400, 300);
            Scene scene = control.Scene;
            var low = new Box("low", Vector3.Zero, new Vector3(4, 4, 1), Color.Red);
            var high = new Box("high", new Vector3(0, 0, 3), new Vector3(1, 1, 1), Color.Green);
            var aside = new Box("aside", new Vector3(6, 0, 0), new Vector3(1, 1, 1), Color.Blue);
            scene.SceneObjects.Add(low);
            scene.SceneObjects.Add(high);
            scene.SceneObjects.Add(aside);
            scene.AnimateSelection = true;
            // In this view +Z points at the viewer, so the higher box lies in front of the lower
            // one at the same spot.
            scene.ApplyTransform(ElementKind.Layer, true);
            control.Render();
            int changes = 0;
            scene.SceneObjects.SelectionChanged += () => changes++;

            Vector3 top = OnScreen(scene, new Vector3(0, 0, 3));
            TestHost.Mouse(control, "OnMouseClick", MouseButtons.Left, (int)top.X, (int)top.Y);
            Assert.True(high.IsSelected);
            Assert.False(low.IsSelected);
            Assert.True(changes > 0);
            // Selecting with animation on starts the pulse timer. Clearing the selection below
            // stops it.
            Assert.False(PulseTimer.IsStopped);

            Vector3 side = OnScreen(scene, new Vector3(6, 0, 0));
            TestHost.Mouse(control, "OnMouseClick", MouseButtons.Left, (int)side.X, (int)side.Y);
            Assert.True(aside.IsSelected);
            Assert.False(high.IsSelected);

            // No object lies under this corner point, so the click clears the selection.
            TestHost.Mouse(control, "OnMouseClick", MouseButtons.Left, 2, 2);
            Assert.Empty(scene.SceneObjects.GetSelectedObjects());
            Assert.True(PulseTimer.IsStopped);
        }

        [Fact]
        public void AnObjectsPlaceAndTransparencyFollowItsChanges()
        {
            RenderOptions control = TestHost.NewControl(400, 300);
            Scene scene = control.Scene;
            var box = new Box("a", new Vector3(3, 0, 0), new Vector3(1, 1, 1), Color.Red);
            var glass = new Box("b", new Vector3(0, 0, -5), new Vector3(1, 1, 1), Color.Blue);
            scene.SceneObjects.Add(box);
            scene.SceneObjects.Add(glass);
            control.Render();
            box.Location = new Vector3(3, 0, 2);
            control.Render();
            Assert.Equal(new Vector3(3, 0, 2), box.AbsoluteLocation);
            // With no rotation, local is world minus location: (4,0,2) - (3,0,2) = (1,0,0).
            Assert.Equal(new Vector3(1, 0, 0), box.ToLocal(new Vector3(4, 0, 2)));
            Assert.Equal(new Vector3(4, 0, 2), box.ToWorld(new Vector3(1, 0, 0)));

            // A see-through object sorts after the opaque ones, whatever its depth.
            glass.Transparency = 128;
            Assert.Equal(1, glass.CompareTo(box));
        }
    }
}
