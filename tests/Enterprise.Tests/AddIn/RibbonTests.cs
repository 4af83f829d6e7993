using System.IO;
using Path = System.IO.Path;
using System.Linq;
using Bravoro;
using Bravoro.Factory;
using Licensing;
using Microsoft.Office.Interop.Visio;
using SlimDX;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using Xunit;

namespace Enterprise.Tests.AddIn
{
    public class RibbonTests : System.IDisposable
    {
        public void Dispose()
        {
            // The documents are listed first because closing one removes it from the collection
            // being walked.
            foreach (Document document in AddInHost.App.Documents.Cast<Document>().ToList())
                document.Close();
        }

        private static Ribbon Ribbon
        {
            get { return AddInHost.Ribbon; }
        }

        /// <summary>
        /// A document of two pages with a wall and a slab, two spaces joined by a connector, and its 3D window.
        /// </summary>
        private static DiagramSynchronizer Building(string name)
        {
            Document document = Drawing.Open(name);
            Page page = document.Pages[1];
            Drawing.Wall(page, 5.5, 1, 6);
            // The wall and this slab are the two objects the walls test finds under one tag: one
            // GapWall and one Box.
            Shape slab = Drawing.Rectangle(page, new ShapeClass(3, 37, 43), 3, 3, 2, 1);
            // 0.2 is the thickness the slab must return to when schematic walls are turned off.
            Drawing.Set(slab, Drawing.SlabHeight, 0.2);
            Drawing.Set(slab, Drawing.SlabElevation, 0);
            Shape first = Drawing.Rectangle(page, new ShapeClass(5, 38, 0), 6, 5, 1, 1);
            Shape second = Drawing.Rectangle(page, new ShapeClass(5, 38, 0), 9, 5, 1, 1);
            // Glued at both ends, so the two spaces are joined; the trace links test expects
            // exactly one link in this building.
            Shape connector = page.DrawLine(6, 5, 9, 5);
            connector.GlueTo(first);
            connector.GlueTo(second);
            // The second page gives the pages test its two page objects.
            Drawing.AddPage(document, "Second");
            return AddInHost.Show(document);
        }

        /// <summary>
        /// Keeps the scene's own order, which the pages test relies on when it takes index 1 as the
        /// second page.
        /// </summary>
        private static SceneObject[] Tagged(DiagramSynchronizer synchronizer, int tag)
        {
            return synchronizer.Scene.Where(o => o.Tag == StringTable.Get(tag)).ToArray();
        }

        [Fact]
        public void LabelsAnimationAndAutoRotateFollowInEveryWindowAndAreStored()
        {
            AddInHost.Activate(AddInHost.AllModules);
            DiagramSynchronizer synchronizer = Building("display.vsdx");
            Scene window = VisioSession.FindWindowInfo(synchronizer);
            // Read before the clicks, so the assertions check a toggle whatever the stored
            // starting values are.
            bool labels = window.DrawLabels, animate = window.AnimateSelection;

            Ribbon.DisplayLabelsButton.PerformClick();
            Ribbon.AnimateSelectionButton.PerformClick();
            // Both auto rotate controls are set unchecked, so the button click turns rotation on
            // from a known state.
            Ribbon.AutoRotateCheckBox.Checked = false;
            Ribbon.AutoRotateButton.Checked = false;
            Ribbon.AutoRotateButton.PerformClick();

            Assert.Equal(!labels, window.DrawLabels);
            Assert.Equal(!animate, window.AnimateSelection);
            // With auto rotate on, the arc ball takes the auto rotate viscosity; the check box,
            // clicked to checked, sets it to 1.
            Assert.Equal(ArcBallDefaults.AutoRotateViscosity, window.ArcBall.Viscosity);
            Ribbon.AutoRotateCheckBox.PerformClick();
            Assert.Equal(1f, window.ArcBall.Viscosity);

            // The controls are set away from the stored values, so the asserts after PerformLoad
            // show that loading reads the stored settings back.
            Ribbon.DisplayLabelsButton.Checked = labels;
            Ribbon.AutoRotateButton.Checked = false;
            Ribbon.PerformLoad();
            Assert.Equal(!labels, Ribbon.DisplayLabelsButton.Checked);
            Assert.Equal(!animate, Ribbon.AnimateSelectionButton.Checked);
            Assert.True(Ribbon.AutoRotateButton.Checked);
            Assert.True(Ribbon.AutoRotateCheckBox.Checked);
        }

        [Fact]
        public void GlassAndSchematicWallsChangeTheTaggedWallsAndComeBack()
        {
            AddInHost.Activate(AddInHost.AllModules);
            DiagramSynchronizer synchronizer = Building("walls.vsdx");
            SceneObject[] walls = Tagged(synchronizer, 3285);
            Assert.Equal(2, walls.Length);
            var wall = walls.OfType<GapWall>().Single();
            var slab = walls.OfType<Box>().Single();

            // Unchecked first, so the click turns glass on and sets alpha 100 on every tagged
            // wall; the second click restores the colour stored on each object.
            Ribbon.GlassWallsButton.Checked = false;
            Ribbon.GlassWallsButton.PerformClick();
            Assert.All(walls, w => Assert.Equal(100, w.Color.A));
            Ribbon.GlassWallsButton.PerformClick();
            Assert.All(walls, w => Assert.Equal(((System.Drawing.Color)w[StringTable.Get(3242)]).ToArgb(), w.Color.ToArgb()));

            Ribbon.SchematicWallsButton.Checked = false;
            Ribbon.SchematicWallsButton.PerformClick();
            // Schematic walls take the height stored on each object; turning them off restores 2.5
            // and 0.2, compared to 4 decimal places.
            Assert.Equal((float)wall[StringTable.Get(3266)], wall.Height);
            Assert.Equal((float)slab[StringTable.Get(3266)], slab.Size.Z);
            Ribbon.SchematicWallsButton.PerformClick();
            Assert.Equal(2.5f, wall.Height, 4);
            Assert.Equal(0.2f, slab.Size.Z, 4);
            Assert.False(RegistrySettings.SchematicWalls);
        }

        [Fact]
        public void PagesCanBeHiddenMadeTransparentOrDrawnAsWireframes()
        {
            AddInHost.Activate(AddInHost.AllModules);
            // Saved before the document opens, so the pages are laid out by the animator.
            RegistrySettings.LayoutKind = (int)MakerKind.Animator;
            RegistrySettings.SaveAll();
            DiagramSynchronizer synchronizer = Building("pages.vsdx");
            SceneObject[] pages = Tagged(synchronizer, 4107);
            Assert.Equal(2, pages.Length);
            Vector3 second = pages[1].Location;
            // The second page is moved away; after hiding and pumping messages for 400 ms it must
            // be back where the layout put it.
            pages[1].Location = new Vector3(0, 0, 40);

            // Checked first, so the click hides the pages.
            Ribbon.ShowPagesButton.Checked = true;
            Ribbon.ShowPagesButton.PerformClick();
            Assert.All(pages, p => Assert.False(p.IsVisible || p.IsSelectable));
            TestHost.Pump(400);
            Assert.Equal(second, pages[1].Location);
            Ribbon.ShowPagesButton.PerformClick();
            Assert.All(pages, p => Assert.True(p.IsVisible && p.IsSelectable));

            Ribbon.PageTransparencyCheckBox.Checked = false;
            Ribbon.PageTransparencyCheckBox.PerformClick();
            Assert.All(pages, p => Assert.Equal(PageMaker.PageTransparency, p.Color.A));
            Ribbon.PageTransparencyCheckBox.PerformClick();
            Assert.All(pages, p => Assert.Equal(255, p.Color.A));

            Ribbon.WireframePagesButton.Checked = false;
            Ribbon.WireframePagesButton.PerformClick();
            // Wireframe pages also stop being selectable.
            Assert.All(pages, p => Assert.True(p.WireFrame && !p.IsSelectable));
            Ribbon.WireframePagesButton.PerformClick();
            Assert.All(pages, p => Assert.False(p.WireFrame));
        }

        [Fact]
        public void TheLayoutAndSpacingGalleriesStoreTheirIndexAndLayEveryDocumentOutAgain()
        {
            AddInHost.Activate(AddInHost.AllModules);
            DiagramSynchronizer synchronizer = Building("gallery.vsdx");

            // Gallery index 1 is stored as LayoutKind 1 and gives an arranger; index 0 gives the
            // animator again.
            Ribbon.StackLayoutGallery.PerformClick(1);
            Assert.Equal(1, RegistrySettings.LayoutKind);
            Assert.IsType<LayoutArranger>(synchronizer.LayoutManager);
            Ribbon.StackLayoutGallery.PerformClick(0);
            Assert.IsType<LayoutAnimator>(synchronizer.LayoutManager);

            // Index 3 stores a spacing of 12; the animator's gap is the spacing less 3.5, here
            // 8.5.
            Ribbon.CloudSpacingGallery.PerformClick(3);
            Assert.Equal(12f, RegistrySettings.LayoutSpacing);
            Assert.Equal(12f - 3.5f, ((LayoutAnimator)synchronizer.LayoutManager).Gap);
        }

        [Fact]
        public void TraceLinksAndHideUnselectedSetTheLinksWhenTheirModuleIsOn()
        {
            // Without its module the button stores nothing; the same click with all modules stores
            // true.
            AddInHost.Activate(AddInHost.AllModules.Where(m => m != FeatureFlags.TraceLinks).ToArray());
            RegistrySettings.TraceLinks = false;
            RegistrySettings.SaveAll();
            DiagramSynchronizer synchronizer = Building("trace.vsdx");
            var links = (NetVisioModelSettings)synchronizer.Scene.NetVisioModels;
            Ribbon.TraceLinksButton.Checked = false;
            Ribbon.TraceLinksButton.PerformClick();
            Assert.False(RegistrySettings.TraceLinks);

            AddInHost.Activate(AddInHost.AllModules);
            Ribbon.TraceLinksButton.Checked = false;
            Ribbon.TraceLinksButton.PerformClick();
            Assert.True(RegistrySettings.TraceLinks);
            // One link, in the Success state; Hide Unselected makes it Inactive.
            Assert.Single(links.GetBolts());
            Assert.Equal(NetVisioModelSettings.LinkState.Success, links.State);
            Ribbon.HideUnselectedButton.Checked = false;
            Ribbon.HideUnselectedButton.PerformClick();
            Assert.Equal(NetVisioModelSettings.LinkState.Inactive, links.State);
            Ribbon.HideUnselectedButton.PerformClick();
            // With Hide Unselected off again, turning Trace Links off empties the links and leaves
            // the Warning state.
            Ribbon.TraceLinksButton.PerformClick();
            Assert.Empty(links.GetBolts());
            Assert.Equal(NetVisioModelSettings.LinkState.Warning, links.State);
        }

        [Fact]
        public void TheShapeManagerOpensOnlyWithItsModule()
        {
            AddInHost.Activate();
            Drawing.Open("manager.vsdx");
            // Without the module the click must not throw.
            Ribbon.ShapeManagerButton.PerformClick();

            // With the module the form is made, and its designer stops at the file filter, a hidden string.
            AddInHost.Activate(FeatureFlags.ModelManager);
            Assert.Throws<System.ArgumentException>(() => Ribbon.ShapeManagerButton.PerformClick());
        }

        [Fact]
        public void TheManagersShapeListStaysUsableWhenUnreadableAndCopiesEntriesWithoutParameters()
        {
            string list = Path.Combine(TestHost.TempDirectory(), "ShapeInfos.xml");
            // Truncated XML: loading shows a message and returns an empty list instead of
            // throwing.
            File.WriteAllText(list, "<ShapeInfos><ShapeInfo>");
            System.Func<string> message = TestHost.WhenMessageShown();
            ShapeInfos shapes = ShapeInfos.FromFile(list);
            Assert.NotNull(message());
            Assert.False(shapes.Contains("door"));

            // The entry has a model but no parameters, and its custom copy keeps the file name and
            // leaves ModelParams null.
            File.WriteAllText(list, "<ShapeInfos><ShapeInfo><Id>door</Id><Model><FileName>Doors/door.</FileName></Model></ShapeInfo></ShapeInfos>");
            ShapeInfo copy = ShapeInfos.FromFile(list).FindShapeById("door").GetCustomCopy();
            Assert.True(copy.IsCustom && copy.Model.FileName == "Doors/door." && copy.ModelParams == null);
        }

        [Fact]
        public void TheSettingsFormStoresOnOkAndKeepsOnCancelAndTheAboutFormShowsTheLicence()
        {
            AddInHost.Activate(FeatureFlags.LicenseFeature);
            RegistrySettings.LinkAnimationSpeed = 150;
            RegistrySettings.SaveAll();
            // The form's private values object is reached by reflection, and its AnimationSpeed is
            // set as an edit in the form would.
            object Values(Bravoro.UI.SettingsForm form) => TestHost.Field<object>(form, "_values");

            // Cancel keeps the stored 150; OK, reached through the group's dialog launcher, stores
            // 200.
            TestHost.WhenShown<Bravoro.UI.SettingsForm>(form => { Values(form).GetType().GetProperty("AnimationSpeed").SetValue(Values(form), 200); form.CancelButton.PerformClick(); });
            Ribbon.SettingsFormButton.PerformClick();
            Assert.Equal(150, RegistrySettings.LinkAnimationSpeed);

            TestHost.WhenShown<Bravoro.UI.SettingsForm>(form => { Values(form).GetType().GetProperty("AnimationSpeed").SetValue(Values(form), 200); form.AcceptButton.PerformClick(); });
            Ribbon.SettingsGroup.PerformDialogLauncherClick();
            Assert.Equal(200, RegistrySettings.LinkAnimationSpeed);

            // A trial with 12 days left shows the licence summary followed by the count.
            LicenseManager2.IsTrial = true;
            LicenseManager2.TrialDaysLeft = 12;
            string summary = null;
            TestHost.WhenShown<Bravoro.UI.AboutForm>(form => { summary = form.Summary.Text; form.Close(); });
            Ribbon.AboutButton.PerformClick();
            Assert.Equal(LicenseManager2.GetLicenseSummary() + "12", summary);
            // The licence manager is static, so the trial flag is reset for the tests that follow.
            LicenseManager2.IsTrial = false;
        }

        [Fact]
        public void TemplatesAndModelsComeFromTheirFolderAndOpenInTheHostButGuideAndMailHaveNoTarget()
        {
            AddInHost.Activate();
            string data = Licensing.GaltaRaViewControl.GetDataDirectory();
            string template = Path.Combine(data, StringTable.Get(4420), StringTable.Get(4435));
            string model = Path.Combine(data, StringTable.Get(4472), "Kitchen", StringTable.Get(4435));
            // Folders and empty files exist before PerformLoad, which builds the template gallery
            // and the models menu from them; Kitchen becomes the single submenu with one button.
            Directory.CreateDirectory(Path.GetDirectoryName(template));
            Directory.CreateDirectory(Path.GetDirectoryName(model));
            File.WriteAllText(template, "");
            File.WriteAllText(model, "");
            try
            {
                Ribbon.PerformLoad();
                RegistrySettings.OpenWithDocument = false;
                RegistrySettings.SaveAll();
                Ribbon.TemplateGallery.PerformClick(0);
                Assert.Contains(AddInHost.App.Documents.Cast<Document>(), d => d.FullName == template);
                var kitchen = (Microsoft.Office.Tools.Ribbon.RibbonMenu)Ribbon.ModelsMenu.Items.Single();
                ((Microsoft.Office.Tools.Ribbon.RibbonButton)kitchen.Items.Single()).PerformClick();
                Assert.Contains(AddInHost.App.Documents.Cast<Document>(), d => d.FullName == model);
            }
            finally
            {
                // Runs even when an assertion fails, so the data folder and the opened documents
                // do not reach later tests.
                Directory.Delete(Path.GetDirectoryName(template), true);
                Directory.Delete(Path.Combine(data, StringTable.Get(4472)), true);
                foreach (Document document in AddInHost.App.Documents.Cast<Document>().Where(d => d.FullName == template || d.Name == model).ToList())
                    document.Close();
            }

            // With nothing to open, the mail button shows a message and the guide button throws.
            System.Func<string> failure = TestHost.WhenMessageShown();
            Ribbon.EmailButton.PerformClick();
            Assert.NotNull(failure());
            Assert.ThrowsAny<System.Exception>(() => Ribbon.UserGuideButton.PerformClick());
        }
    }
}
