using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Geometry;
using SlimDX;
using ValviVan.Collections;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using Viewer;
using VisStorage;
using Xunit;

namespace Enterprise.Tests.Viewer
{
    /// <summary>
    /// Drives the Viewer's Form1 and its 3D control against a scene file saved by the engine.
    /// </summary>
    public class ViewerTests
    {
        private static readonly Color WallColour = Color.FromArgb(255, 200, 180, 150);

        /// <summary>
        /// A scene file as the engine writes it: a page with two models joined by a link, two walls and a door model.
        /// </summary>
        internal static string SampleScene()
        {
            Scene scene = TestHost.NewControl().Scene;
            var page = new Box("page", new Vector3(5, 5, -0.1f), new Vector3(20, 20, 0.2f), Color.White) { Tag = "groundpagesetaaa" };
            scene.SceneObjects.Add(page);
            scene.SceneObjects.Add(new GapWall("wall1", new List<Vector3> { Vector3.Zero, new Vector3(10, 0, 0), new Vector3(10, 0.3f, 0), new Vector3(0, 0.3f, 0) }, 3) { Tag = "groundpaintaaa", Color = WallColour });
            scene.SceneObjects.Add(new Box("wall2", new Vector3(10, 5, 1.5f), new Vector3(0.3f, 10, 3), WallColour) { Tag = "groundpaintaaa" });
            scene.SceneObjects.Add(new Model("door", "Door", new Vector3(4, 0.15f, 0)));
            page.Satellites.Add(new Box("server", new Vector3(3, 5, 0.5f), new Vector3(1, 1, 1), Color.Red));
            page.Satellites.Add(new Box("client", new Vector3(7, 7, 0.5f), new Vector3(1, 1, 1), Color.Green));
            scene.SceneObjects.Connections.Add("link", new Connection { Id = "link", StartId = "server", EndId = "client", StartPageId = "page", EndPageId = "page", Color = Color.Yellow });
            string file = Path.Combine(TestHost.TempDirectory(), "sample.vmc");
            using (var stream = File.Create(file))
                StorageFactory.Get().Save(scene, stream);
            return file;
        }

        /// <summary>
        /// Hands back the form's 3D control so tests can read the scene it holds.
        /// </summary>
        private static Form1 OpenViewer(out SceneViewer control)
        {
            var form = new Form1();
            control = TestHost.Field<SceneViewer>(form, "wdGaltaRaControl");
            return form;
        }

        /// <summary>
        /// Runs a form event handler directly, with a null sender and empty arguments.
        /// </summary>
        private static void Click(Form1 form, string handler)
        {
            TestHost.Call(form, handler, null, System.EventArgs.Empty);
        }

        [Fact]
        public void TheViewerStartsWithAndWithoutASceneOnItsCommandLine()
        {
            // The built Viewer is four folders up from the test output, in the Debug folder, and
            // runs under mono.
            string exe = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "001_App", "bin", "Debug", "Viewer.exe");
            // One start with no arguments and one with a quoted path to a saved scene.
            foreach (string args in new[] { "", "\"" + SampleScene() + "\"" })
            {
                using (Process viewer = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false, RedirectStandardError = true }))
                {
                    // A viewer still running after 4 seconds counts as started. One that exits in
                    // that time fails, and its error output becomes the message.
                    bool exited = viewer.WaitForExit(4000);
                    if (!exited)
                        viewer.Kill();
                    Assert.False(exited, viewer.HasExited ? viewer.StandardError.ReadToEnd() : "");
                }
            }
        }

        [Fact]
        public void OpeningASceneShowsItsObjectsWithThePageModelSettingsFromTheSouthEast()
        {
            Form1 form = OpenViewer(out SceneViewer control);
            TestHost.Call(form, "Open3DModelFile", SampleScene());

            Scene scene = control.Controller;
            // The page's satellites follow the page, ahead of the walls and the door.
            Assert.Equal(new[] { "page", "server", "client", "wall1", "wall2", "door" }, scene.SceneObjects.Select(o => o.Id));
            // On open, each wall keeps its load-time colour under "OriginalColor", which the
            // glass-wall toggle restores from.
            Assert.All(scene.SceneObjects.Where(o => o.Tag == "groundpaintaaa"), wall => Assert.Equal(WallColour.ToArgb(), ((Color)wall["OriginalColor"]).ToArgb()));
            var links = (NetVisioModelSettings)scene.SceneObjects.NetVisioModels;
            Assert.Equal(300, links.Width);
            Assert.Equal(1.5, links.Height);
            Assert.Equal(2, links.AnimationCount);
            Assert.Equal(NetVisioModelSettings.ModelColorMode.smAll, links.ShowNormals);
            Assert.Single(links.GetBolts());
            Vector3 eye = Vector3.Normalize(scene.ArcBall.EyeVector);
            // The eye looks along (15, 15, 30), about (0.408, 0.408, 0.816) once normalised. X is
            // checked to 3 places.
            Assert.Equal(Vector3.Normalize(new Vector3(15, 15, 30)).X, eye.X, 3);

            // The first frame ends the load and the Viewer turns the links to the selected objects.
            control.Render();
            Assert.Equal(NetVisioModelSettings.ModelColorMode.smSelected, links.ShowNormals);
        }

        [Fact]
        public void CancellingTheOpenDialogKeepsTheSceneAsItWas()
        {
            Form1 form = OpenViewer(out SceneViewer control);
            TestHost.Call(form, "Open3DModelFile", SampleScene());
            SceneObjectList before = control.Controller.SceneObjects;
            // Open shows a modal dialog that blocks the handler call. This timer closes every form
            // but the Viewer after 300 ms, and stops first so it fires once.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                    dialog.Close();
            };
            timer.Start();

            Click(form, "openClick");

            // A cancelled open must not replace the object list.
            Assert.Same(before, control.Controller.SceneObjects);
            // Six objects: page, server, client, wall1, wall2 and door.
            Assert.Equal(6, before.Count);
        }

        [Fact]
        public void TheViewMenuAndFitTurnTheCamera()
        {
            Form1 form = OpenViewer(out SceneViewer control);
            TestHost.Call(form, "Open3DModelFile", SampleScene());
            Scene scene = control.Controller;
            var seen = new Dictionary<string, Matrix>();
            foreach (string handler in new[] { "frontClick", "backClick", "leftClick", "rightClick", "topClick", "bottomClick", "isometricClick" })
            {
                Click(form, handler);
                seen[handler] = scene.Device.ViewTransform;
            }
            // Each of the seven view commands must set its own view matrix.
            Assert.Equal(7, seen.Values.Distinct().Count());

            // The world is shifted first so the fit must move it back. Fit also resets the view to
            // isometric.
            scene.WorldMatrix = Matrix.Translation(100, 0, 0);
            Click(form, "zoomFitClick");
            Assert.Equal(seen["isometricClick"], scene.Device.ViewTransform);
            Assert.NotEqual(100f, scene.WorldMatrix.M41);
        }

        [Fact]
        public void TheToolbarTogglesAnimationPagesAndGlassWalls()
        {
            Form1 form = OpenViewer(out SceneViewer control);
            TestHost.Call(form, "Open3DModelFile", SampleScene());
            Scene scene = control.Controller;
            SceneObject page = scene.SceneObjects["page"];
            SceneObject[] walls = scene.SceneObjects.Where(o => o.Tag == "groundpaintaaa").ToArray();

            var animate = TestHost.Field<ToolStripButton>(form, "animateSelBtn");
            // The handler copies the button's state, so the button is set to the opposite of the
            // current setting.
            animate.Checked = !scene.AnimateSelection;
            Click(form, "animateSelClick");
            Assert.Equal(animate.Checked, scene.AnimateSelection);

            TestHost.Field<ToolStripButton>(form, "pagesBtn").Checked = false;
            Click(form, "showPagesModelsClick");
            Assert.False(page.IsVisible);
            Assert.False(page.IsSelectable);
            TestHost.Field<ToolStripButton>(form, "pagesBtn").Checked = true;
            Click(form, "showPagesModelsClick");
            Assert.True(page.IsVisible && page.IsSelectable);

            // A changed colour must not survive the toggle. Turning glass off restores the colour
            // recorded at load.
            walls[0].Color = Color.FromArgb(255, 1, 2, 3);
            TestHost.Field<ToolStripButton>(form, "GlassWalls").Checked = true;
            Click(form, "glassWallsClick");
            Assert.All(walls, wall => Assert.Equal(100, wall.Color.A));
            TestHost.Field<ToolStripButton>(form, "GlassWalls").Checked = false;
            Click(form, "glassWallsClick");
            Assert.All(walls, wall => Assert.Equal(WallColour.ToArgb(), wall.Color.ToArgb()));
        }

        [Fact]
        public void TheMouseInThe3DControlSelectsRotatesAndZooms()
        {
            Form1 form = OpenViewer(out SceneViewer control);
            TestHost.Call(form, "Open3DModelFile", SampleScene());
            Scene scene = control.Controller;
            // A frame is rendered first so the device transforms exist before wall2's centre is
            // projected to the screen.
            control.Render();
            GraphicsDevice device = scene.Device;
            Vector3 wall = GeometryUtils.Project(device.DeviceViewport, new Vector3(10, 5, 1.5f), device.ProjectionTransform, device.ViewTransform, scene.WorldMatrix);

            TestHost.Mouse(control, "OnMouseClick", MouseButtons.Left, (int)wall.X, (int)wall.Y);
            Assert.Equal("wall2", scene.SceneObjects.GetSelectedObjects().Single().Id);

            Matrix rotation = scene.ArcBall.CurrentRotation;
            TestHost.Mouse(control, "OnMouseDown", MouseButtons.Left, 100, 100);
            TestHost.Mouse(control, "OnMouseMove", MouseButtons.Left, 140, 120);
            TestHost.Mouse(control, "OnMouseUp", MouseButtons.Left, 140, 120);
            Assert.NotEqual(rotation, scene.ArcBall.CurrentRotation);

            float distance = scene.ArcBall.EyeVector.Length();
            // A delta of -240 is two wheel notches. Together they push the eye out 1.24 times, so
            // 10 becomes 12.4, checked to 2 places.
            TestHost.Mouse(control, "OnMouseWheel", MouseButtons.None, 100, 100, -240);
            Assert.Equal(distance * 1.24f, scene.ArcBall.EyeVector.Length(), 2);
        }

        [Fact]
        public void ClosingDeletesThePrivateTempFolderOnlyAfterALoad()
        {
            // Closing a form that never loaded must leave the private temp folder. Closing after a
            // load must remove it.
            File.WriteAllText(Temp.GetTempFileNameInTempPath(".png"), "");
            Form1 idle = OpenViewer(out SceneViewer unused);
            TestHost.Call(idle, "Form1_FormClosed", null, new FormClosedEventArgs(CloseReason.UserClosing));
            Assert.True(Directory.Exists(Temp.PrivateTempFolder));

            Form1 form = OpenViewer(out SceneViewer control);
            TestHost.Call(form, "Open3DModelFile", SampleScene());
            TestHost.Call(form, "Form1_FormClosed", null, new FormClosedEventArgs(CloseReason.UserClosing));
            Assert.False(Directory.Exists(Temp.PrivateTempFolder));
        }
    }
}
