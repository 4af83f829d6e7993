using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bravoro.Factory;
using Bravoro.UI;
using Licensing;
using Microsoft.Office.Interop.Visio;
using SlimDX;
using ValviVan.GaltaRa;
using Xunit;
using Path = System.IO.Path;
using Window = Microsoft.Office.Interop.Visio.Window;
using Color = System.Drawing.Color;
using Matrix = SlimDX.Matrix;

namespace Enterprise.Tests.AddIn
{
    /// <summary>
    /// The toolbar of a document's 3D window, driven through the form's own handlers.
    /// </summary>
    public class WindowToolbarTests
    {
        /// <summary>
        /// Single throws unless exactly one window entry belongs to the document.
        /// </summary>
        private static AnchorBarForm Show(Document document)
        {
            AddInHost.Show(document);
            return (AnchorBarForm)VisioSession.WindowInfos.Single(w => w.Key.Document == document).Value.Host.FindForm();
        }

        /// <summary>
        /// The toolbar items are private fields of the form, read by name.
        /// </summary>
        private static T Item<T>(AnchorBarForm form, string name) where T : ToolStripItem
        {
            return TestHost.Field<T>(form, name);
        }

        /// <summary>
        /// The dialog is given the path before the click, because it opens during the click.
        /// </summary>
        private static void SaveAs(AnchorBarForm form, string path)
        {
            TestHost.WhenFileDialogShown(TestHost.Field<SaveFileDialog>(form, "saveFileDialog1"), path);
            Item<ToolStripSplitButton>(form, "toolStripSaveAs").PerformButtonClick();
        }

        [Fact]
        public void SaveAsWritesTheViewAsAPngOrJpgImage()
        {
            AddInHost.Activate(AddInHost.AllModules);
            // Stored true first, so the menu click below turns it off.
            RegistrySettings.SaveBackground = true;
            RegistrySettings.SaveAll();
            Document document = Drawing.Open("image.vsdx");
            AnchorBarForm form = Show(document);
            string directory = TestHost.TempDirectory();
            // Saved without the background, as the toggle beside the button stores it.
            Item<ToolStripMenuItem>(form, "saveBackgroundToolStrip").PerformClick();
            Assert.False(RegistrySettings.SaveBackground);

            // The extension decides the format: .jpg and .jpeg both give JPEG.
            foreach (var file in new[] { new { Name = "view.png", Format = ImageFormat.Png }, new { Name = "view.jpg", Format = ImageFormat.Jpeg }, new { Name = "view.jpeg", Format = ImageFormat.Jpeg } })
            {
                SaveAs(form, Path.Combine(directory, file.Name));
                using (var image = new Bitmap(Path.Combine(directory, file.Name)))
                {
                    Assert.Equal(file.Format.Guid, image.RawFormat.Guid);
                    // The stand-in writes the whole back buffer.
                    Assert.Equal(new Size(form.Scene.Device.PresentParameters.BackBufferWidth, form.Scene.Device.PresentParameters.BackBufferHeight), image.Size);
                }
            }
            // The view on screen keeps its background.
            Assert.True(form.Scene.ShowBackground);
            document.Close();
        }

        [Fact]
        public void SaveAsASceneFileWritesWhatTheViewerLoads()
        {
            AddInHost.Activate(AddInHost.AllModules);
            Document document = Drawing.Open("scenefile.vsdx");
            Shape space = Drawing.Rectangle(document.Pages[1], new ShapeClass(5, 38, 0), 3, 3, 2, 2);
            AnchorBarForm form = Show(document);
            string file = Path.Combine(TestHost.TempDirectory(), "plan.scene");

            SaveAs(form, file);

            var viewer = new Geometry.RenderOptions();
            VisStorage.StorageFactory.Get().Load(file, viewer);
            // The object is found under the shape's unique ID in both the loaded scene and the
            // form's scene.
            SceneObject loaded = viewer.Scene.SceneObjects[space.get_UniqueID(1)];
            Assert.Equal(StringTable.GetString2(19847), loaded.Tag);
            Assert.Equal(form.Scene.SceneObjects[space.get_UniqueID(1)].Location, loaded.Location);
            document.Close();
        }

        [Fact]
        public void WithoutTheirModulesSaveAsAndPrintShowTheTrialMessage()
        {
            // Both Save As and Print lose their modules, so each button shows the trial message
            // instead of its dialog.
            AddInHost.Activate(AddInHost.AllModules.Where(m => m != FeatureFlags.SaveSceneFiles && m != FeatureFlags.Print).ToArray());
            Document document = Drawing.Open("trial.vsdx");
            AnchorBarForm form = Show(document);

            Func<string> message = TestHost.WhenMessageShown();
            Item<ToolStripSplitButton>(form, "toolStripSaveAs").PerformButtonClick();
            Assert.Equal(UiResources.FeatureNotAvalableInTrial, message());
            message = TestHost.WhenMessageShown();
            Item<ToolStripSplitButton>(form, "toolStripPrint").PerformButtonClick();
            Assert.Equal(UiResources.FeatureNotAvalableInTrial, message());
            document.Close();
        }

        [Fact]
        public void PrintDrawsTheViewShrunkToTheMarginsAndCentredAndThenDropsItsTemporaryImage()
        {
            AddInHost.Activate(AddInHost.AllModules);
            Document document = Drawing.Open("print.vsdx");
            AnchorBarForm form = Show(document);
            Size view = form.ValviVan.ClientSize;
            // The scale is the smaller of margin width over view width and 900 over view height.
            // For a 600 by 400 view that is 0.5, giving 300 by 200 with its top at 50 + (900 -
            // 200) / 2 = 400.
            var margins = new Rectangle(50, 50, view.Width / 2, 900);

            using (var paper = new Bitmap(400, 1000))
            {
                using (Graphics graphics = Graphics.FromImage(paper))
                {
                    graphics.Clear(Color.White);
                    TestHost.Call(form, "PrintDocument1OnPrintPage", null, new PrintPageEventArgs(graphics, margins, new Rectangle(0, 0, 400, 1000), null));
                }
                // Half the width is the limit: the (black) view is printed at half its size, centred in the margins.
                int top = 50 + (900 - view.Height / 2) / 2;
                Assert.Equal(Color.Black.ToArgb(), paper.GetPixel(50 + 5, top + 5).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), paper.GetPixel(50 + view.Width / 2 - 5, top + view.Height / 2 - 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), paper.GetPixel(50 + 5, top - 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), paper.GetPixel(50 + 5, top + view.Height / 2 + 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), paper.GetPixel(50 + view.Width / 2 + 5, top + 5).ToArgb());
            }
            // Printing a page leaves the view's image in a temporary file.
            string image = TestHost.Field<string>(form, "_tempFile");
            Assert.True(File.Exists(image));

            // The print button asks for the printer; cancelled, it prints nothing and drops the image.
            TestHost.WhenDialogShown(TestHost.Field<PrintDialog>(form, "printDialog1"), dialog => dialog.DialogResult = DialogResult.Cancel);
            Item<ToolStripSplitButton>(form, "toolStripPrint").PerformButtonClick();
            Assert.False(File.Exists(image));
            // A view overflowing both margins by as much is shrunk until it fits both.
            margins = new Rectangle(50, 50, view.Width - 40, view.Height - 40);
            using (var paper = new Bitmap(view.Width + 100, view.Height + 100))
            {
                using (Graphics graphics = Graphics.FromImage(paper))
                {
                    graphics.Clear(Color.White);
                    TestHost.Call(form, "PrintDocument1OnPrintPage", null, new PrintPageEventArgs(graphics, margins, new Rectangle(0, 0, paper.Width, paper.Height), null));
                }
                Assert.Equal(Color.Black.ToArgb(), paper.GetPixel(50 + margins.Width / 2, 50 + margins.Height / 2).ToArgb());
                foreach (Point outside in new[] { new Point(45, 50 + margins.Height / 2), new Point(55 + margins.Width, 50 + margins.Height / 2), new Point(50 + margins.Width / 2, 45), new Point(50 + margins.Width / 2, 55 + margins.Height) })
                    Assert.Equal(Color.White.ToArgb(), paper.GetPixel(outside.X, outside.Y).ToArgb());
            }
            // Deleted here because the direct page call leaves the file behind.
            File.Delete(TestHost.Field<string>(form, "_tempFile"));
            document.Close();
        }

        [Fact]
        public void TheViewsTurnTheCameraAndFitCentresTheScene()
        {
            AddInHost.Activate(AddInHost.AllModules);
            Document document = Drawing.Open("views.vsdx");
            Drawing.Rectangle(document.Pages[1], new ShapeClass(5, 38, 0), 9, 7, 2, 2);
            AnchorBarForm form = Show(document);
            Scene scene = form.Scene;
            // Rotations are compared by turning the vector (1, 2, 3) with each one, which avoids
            // matching matrices element by element; 1e-3 allows for float error.
            float quarter = (float)Math.PI / 2;
            var views = new[]
            {
                new { Item = "leftToolStripMenuItem", Turn = Matrix.RotationX(-quarter) * Matrix.RotationY(quarter) },
                new { Item = "rightStripMenuItem", Turn = Matrix.RotationX(-quarter) * Matrix.RotationY(-quarter) },
                new { Item = "toolStripFront", Turn = Matrix.RotationX(-quarter) },
                new { Item = "toolStripBack", Turn = Matrix.RotationX(-quarter) * Matrix.RotationY(2 * quarter) },
                new { Item = "topToolStripMenuItem", Turn = Matrix.Identity },
                new { Item = "bottomToolStripMenuItem", Turn = Matrix.RotationX(-2 * quarter) },
                new { Item = "defaultToolStripMenuItem", Turn = Matrix.RotationX(-quarter) },
            };

            foreach (var view in views)
            {
                Item<ToolStripMenuItem>(form, view.Item).PerformClick();
                Vector3 axis = Vector3.TransformNormal(new Vector3(1, 2, 3), scene.ArcBall.CurrentRotation) - Vector3.TransformNormal(new Vector3(1, 2, 3), view.Turn);
                Assert.True(axis.Length() < 1e-3f, view.Item);
            }
            // Only the default view looks along the stored view angles.
            Vector3 eye = Vector3.Normalize(scene.ArcBall.EyeVector) - Vector3.Normalize(scene.DefaultViewAngles);
            Assert.True(eye.Length() < 1e-3f);

            // The world is moved off first so that fitting has to translate it; afterwards the
            // translation is the negated bounds centre, putting the scene's centre at the origin.
            scene.WorldMatrix = Matrix.Translation(5, 5, 5);
            Item<ToolStripButton>(form, "toolFitScene").PerformClick();
            BoundingBox bounds = scene.GetBounds();
            Vector3 centre = (bounds.Minimum + bounds.Maximum) / 2;
            Assert.True((new Vector3(scene.WorldMatrix.M41, scene.WorldMatrix.M42, scene.WorldMatrix.M43) + centre).Length() < 1e-3f);
            // Fitting keeps the direction of view.
            Assert.True((Vector3.Normalize(scene.ArcBall.EyeVector) - Vector3.Normalize(scene.DefaultViewAngles)).Length() < 1e-3f);
            document.Close();
        }

        [Fact]
        public void FullScreenTakesTheFormOutOfItsAnchorWindowAndEscapeBringsItBack()
        {
            AddInHost.Activate(AddInHost.AllModules);
            Document document = Drawing.Open("fullscreen.vsdx");
            AnchorBarForm form = Show(document);
            Window anchor = form.AnchorBar;
            var fullScreen = Item<ToolStripButton>(form, "toolStripFullScreen");
            // Read before full screen so that Escape can be checked to restore the exact style; in
            // full screen the style is WS_VISIBLE alone.
            int style = AnchorWindow.NativeMethods.GetWindowLongW(form.Handle.ToInt32(), AnchorWindow.NativeMethods.GWL_STYLE);

            fullScreen.PerformClick();
            Assert.False(anchor.Visible);
            Assert.Equal(FormWindowState.Maximized, form.WindowState);
            Assert.Equal(AnchorWindow.NativeMethods.WS_VISIBLE, AnchorWindow.NativeMethods.GetWindowLongW(form.Handle.ToInt32(), AnchorWindow.NativeMethods.GWL_STYLE));

            // The key handler is called directly with Escape.
            TestHost.Call(form, "AnchorBarForm_KeyDown", form, new KeyEventArgs(Keys.Escape));
            Assert.False(fullScreen.Checked);
            Assert.True(anchor.Visible);
            Assert.Equal(FormWindowState.Normal, form.WindowState);
            Assert.Equal(style, AnchorWindow.NativeMethods.GetWindowLongW(form.Handle.ToInt32(), AnchorWindow.NativeMethods.GWL_STYLE));
            document.Close();
        }

        [Fact]
        public void LinkModeLinksTheDrawingsSelectionToThePageOrShapeChosenInTheScene()
        {
            AddInHost.Activate(AddInHost.AllModules);
            Document document = Drawing.Open("link.vsdx");
            Page page = document.Pages[1];
            Shape source = Drawing.Rectangle(page, new ShapeClass(5, 38, 0), 3, 3, 2, 2);
            Shape target = Drawing.Rectangle(page, new ShapeClass(5, 38, 0), 8, 3, 1, 1);
            Page second = Drawing.AddPage(document, "Second");
            Window drawing = AddInHost.App.ActiveWindow;
            AnchorBarForm form = Show(document);
            DiagramSynchronizer synchronizer = VisioSession.DocumentInfos[document];
            var linkMode = Item<ToolStripButton>(form, "toolStripLinkMode");
            Assert.True(linkMode.Available);

            // With the source selected in the drawing, choosing a shape in the scene glues a new
            // connector from source to target. Choosing a page adds a hyperlink to that page on
            // the source, and the selection stays on the source.
            drawing.Select(source);
            linkMode.PerformClick();
            Assert.True(synchronizer.Enabled);
            form.Scene.SceneObjects.SelectObject(synchronizer.GetSceneObject(target), true);
            // Visio reports true as -1, so this finds the one connector on the page.
            Shape connector = page.Shapes.Cast<Shape>().Single(s => s.OneD == -1);
            Assert.Equal(new[] { source, target }, connector.Connects.Cast<Connect>().Select(c => c.ToSheet));
            form.Scene.SceneObjects.SelectObject(synchronizer.GetPageSceneObject(second), true);
            Assert.Equal("Second", source.Hyperlinks.Single().SubAddress);
            Assert.Equal(new[] { source }, drawing.Selection.Cast<Shape>());

            // Letting go of Ctrl or Shift ends link mode; holding both starts it.
            TestHost.Call(form, "ValviVan_KeyUp", form.ValviVan, new KeyEventArgs(Keys.Shift));
            Assert.False(linkMode.Checked);
            Assert.False(synchronizer.Enabled);
            TestHost.Call(form, "ValviVan_KeyDown", form.ValviVan, new KeyEventArgs(Keys.Control | Keys.Shift));
            Assert.True(synchronizer.Enabled);
            document.Close();

            // Without ModifyDocumentAndShapes the link mode button is not available.
            AddInHost.Activate(AddInHost.AllModules.Where(m => m != FeatureFlags.ModifyDocumentAndShapes).ToArray());
            document = Drawing.Open("nolink.vsdx");
            Assert.False(Item<ToolStripButton>(Show(document), "toolStripLinkMode").Available);
            document.Close();
        }

        [Fact]
        public void TheTipsPanelShowsTheTipsWhenTheSettingSaysSoAndCloses()
        {
            AddInHost.Activate(AddInHost.AllModules);
            RegistrySettings.ShowTips = true;
            RegistrySettings.SaveAll();
            Document document = Drawing.Open("tips.vsdx");
            AnchorBarForm form = Show(document);
            // Shown, because a control reports Visible as false while its form is hidden.
            form.Show();
            var panel = TestHost.Field<Control>(form, "tipofTheDay");
            var tip = TestHost.Field<RichTextBox>(form, "textTip");

            // The tips are hidden text: one token, one tip, which next and previous come back to.
            Assert.True(panel.Visible);
            Assert.Equal(UiResources.Tips, tip.Text);
            TestHost.Field<Button>(form, "butNextTip").PerformClick();
            TestHost.Field<Button>(form, "butPrevTip").PerformClick();
            Assert.Equal(UiResources.Tips, tip.Text);
            // The check box under the tips has no handler: the setting stays.
            TestHost.Field<CheckBox>(form, "checkBoxShowTips").Checked = false;
            TestHost.Field<Button>(form, "butCloseTip").PerformClick();
            Assert.False(panel.Visible);
            Assert.True(RegistrySettings.ShowTips);
            document.Close();

            RegistrySettings.ShowTips = false;
            RegistrySettings.SaveAll();
            document = Drawing.Open("notips.vsdx");
            form = Show(document);
            form.Show();
            Assert.False(TestHost.Field<Control>(form, "tipofTheDay").Visible);
            document.Close();
        }

        [Fact]
        public void TheHidden3DShapeMenuHasNoHandlers()
        {
            AddInHost.Activate(AddInHost.AllModules);
            Document document = Drawing.Open("shapemenu.vsdx");
            Shape space = Drawing.Rectangle(document.Pages[1], new ShapeClass(5, 38, 0), 3, 3, 2, 2);
            AnchorBarForm form = Show(document);
            SceneObject spaceObject = VisioSession.DocumentInfos[document].GetSceneObject(space);
            Vector3 location = spaceObject.Location;
            Color color = spaceObject.Color;

            // The drop-down is hidden; clicking every item of the context menu must leave
            // location, colour and selection unchanged.
            Assert.False(Item<ToolStripDropDownButton>(form, "toolStripDropDownButton2").Available);
            foreach (ToolStripItem item in TestHost.Field<ContextMenuStrip>(form, "contextMenu3DShape").Items)
                item.PerformClick();

            Assert.Equal(location, spaceObject.Location);
            Assert.Equal(color, spaceObject.Color);
            Assert.Empty(AddInHost.App.ActiveWindow.Selection.Cast<Shape>());
            document.Close();
        }
    }
}
