using System.Linq;
using Bravoro.Factory;
using Licensing;
using Microsoft.Office.Interop.Visio;
using SlimDX;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using ValviVan.GaltaRa.Specific;
using Xunit;

namespace Enterprise.Tests.AddIn
{
    public class DocumentTests
    {
        [Fact]
        public void The3DWindowShowsEachPageAndShapeAtThePlaceSizeAndAngleOfItsCells()
        {
            AddInHost.Activate(AddInHost.AllModules);
            Document document = Drawing.Open("window.vsdx");
            Page page = document.Pages[1];
            // A slab centred at (3, 2), 2 by 1, with the angle set below to 0.5 radians.
            Shape slab = Drawing.Rectangle(page, new ShapeClass(3, 37, 43), 3, 2, 2, 1);
            Drawing.Set(slab, Drawing.SlabHeight, 0.2);
            Drawing.Set(slab, Drawing.SlabElevation, 0);
            slab.CellsU[Drawing.Angle].Result[VisUnitCodes.visRadians] = 0.5;

            DiagramSynchronizer synchronizer = AddInHost.Show(document);

            // Kept so that the window can still be looked for after both windows are closed.
            Window anchor = VisioSession.WindowInfos.Single(w => w.Key.Document == document).Key;
            var pageObject = (VisioPage)synchronizer.GetPageSceneObject(page);
            Assert.Equal(StringTable.GetString2(4107), pageObject.Tag);
            // The page is 11 by 8.5 and 0.05 thick.
            Assert.Equal(new Vector3(11, 8.5f, 0.05f), pageObject.Size);
            var slabObject = (Box)synchronizer.GetSceneObject(slab);
            Assert.Same(pageObject, slabObject.Parent);
            // Locations are relative to the page centre (5.5, 4.25); 0.15 is the page's 0.05 plus
            // half the slab's 0.2 height at elevation 0.
            Assert.Equal(new Vector3(3 - 5.5f, 2 - 4.25f, 0.15f), slabObject.Location);
            Assert.Equal(new Vector3(2, 1, 0.2f), slabObject.Size);
            // The radians cell comes back as a float, so only 4 places are compared.
            Assert.Equal(0.5f, slabObject.Angle.Z, 4);

            // A second window shares the scene; closing either keeps it for the other, closing both releases it.
            AddInHost.Ribbon.RefreshButton.PerformClick();
            // Where instead of Single: the refresh gave the document a second window.
            Window[] anchors = VisioSession.WindowInfos.Where(w => w.Key.Document == document).Select(w => w.Key).ToArray();
            Assert.Equal(2, anchors.Length);
            Assert.Same(VisioSession.WindowInfos[anchors[0]].SceneObjects, VisioSession.WindowInfos[anchors[1]].SceneObjects);
            anchors[0].Close();
            // One window still holds the scene, so the synchronizer keeps it.
            Assert.NotNull(synchronizer.Scene);
            anchors[1].Close();
            Assert.DoesNotContain(anchor, VisioSession.WindowInfos.Keys);
            Assert.Null(synchronizer.Scene);
            document.Close();
        }

        [Fact]
        public void ADocumentOpensIts3DWindowWhenTheSettingSaysSo()
        {
            AddInHost.Activate(AddInHost.AllModules);
            RegistrySettings.OpenWithDocument = true;
            // Saved before the document opens, so the open already sees the setting.
            RegistrySettings.SaveAll();
            // A new document's page has none of the cells the add-in reads, so its first load reports a failure.
            System.Func<string> failure = TestHost.WhenMessageShown();

            Document document = AddInHost.App.Documents.Open("auto.vsdx");

            Assert.Contains(VisioSession.WindowInfos.Keys, w => w.Document == document);
            Assert.Equal(StringTable.GetString2(4203), failure());
            document.Close();
            // Closing the document also closes the window it opened.
            Assert.DoesNotContain(VisioSession.WindowInfos.Keys, w => w.Document == document);
        }

        [Fact]
        public void ALoadShowsItsProgressAndCancelStopsIt()
        {
            AddInHost.Activate(AddInHost.AllModules);
            Document document = Drawing.Open("cancel.vsdx");
            Page second = Drawing.AddPage(document, "Second");
            Shape space = Drawing.Rectangle(document.Pages[1], new ShapeClass(5, 38, 0), 3, 3, 2, 2);
            // Cancel is clicked as soon as the loading form shows.
            TestHost.WhenShown<Bravoro.UI.LoadingForm>(form => form.ButCancel.PerformClick());

            DiagramSynchronizer synchronizer = AddInHost.Show(document);

            // The load stops after the first page's object and before its shapes or the second
            // page.
            Assert.NotNull(synchronizer.GetPageSceneObject(document.Pages[1]));
            Assert.Null(synchronizer.GetPageSceneObject(second));
            Assert.Null(synchronizer.GetSceneObject(space));
            document.Close();
        }

        /// <summary>
        /// A model for the shapes dropped from the master, as the model manager would store it.
        /// </summary>
        private static void GiveModel(Shape shape, string model)
        {
            // Keyed by the master's UniqueID, so every shape dropped from that master gets the
            // model.
            VisioSession.ShapeCache.AddCustomShape(new ShapeInfo
            {
                Id = shape.Master.UniqueID,
                Model = new ModelInfo { FileName = model },
                ModelParams = new ModelParameters()
            });
        }

        [Fact]
        public void EachMakerBuildsItsObjectAndUnclaimedShapesFallBackToTheGenericMaker()
        {
            AddInHost.Activate(AddInHost.AllModules);
            Document document = Drawing.Open("makers.vsdx");
            Page page = document.Pages[1];
            Shape wall = Drawing.Wall(page, 5.5, 1, 6);
            Shape door = Drawing.Opening(page, wall, new ShapeClass(3, 10, 74), 4);
            Shape window = Drawing.Opening(page, wall, new ShapeClass(3, 45, 0), 7);
            Shape slab = Drawing.Rectangle(page, new ShapeClass(3, 37, 43), 3, 3, 2, 1);
            Drawing.Set(slab, Drawing.SlabHeight, 0.2);
            Drawing.Set(slab, Drawing.SlabElevation, 0);
            Shape column = Drawing.Rectangle(page, new ShapeClass(3, 6, 0), 1, 1, 0.5, 0.5);
            column.PathsLocal.Add(0, 0, 0.5, 0, 0.5, 0.5, 0, 0.5, 0, 0);
            column.CellsU["Prop.Height"].ResultIU = 2;
            Shape space = Drawing.Rectangle(page, new ShapeClass(5, 38, 0), 6, 3, 2, 2);
            Shape ring = Drawing.Rectangle(page, new ShapeClass(4, 21), 8, 6, 1, 1);
            Shape generic = Drawing.Dropped(page, "Chair", ShapeClass.Undefined, 2, 4);
            Shape unclaimed = Drawing.Dropped(page, "Lamp", new ShapeClass(9, 9, 9), 3, 5);
            Shape modelled = Drawing.Dropped(page, "Desk", ShapeClass.Undefined, 4, 5);
            // A model on a shape with no class; the cloud below has both a class and a model.
            GiveModel(modelled, "Door");
            Shape cloud = Drawing.Dropped(page, "Cloud", new ShapeClass(6, 7, 8), 9, 4);
            GiveModel(cloud, "Door");
            Shape worktop = Drawing.Dropped(page, "Worktop", new ShapeClass(2, 21, 97), 9, 2);
            Shape group = Drawing.Describe(page.DrawRectangle(1, 6, 3, 7), ShapeClass.Undefined);
            Shape member = Drawing.Dropped(page, "Stool", ShapeClass.Undefined, 1.5, 6.5);
            member.SetParent(group);
            Shape link = Drawing.Rectangle(page, new ShapeClass(4, 7, 10), 7, 5, 1, 0.2);
            link.GlueTo(space);
            link.GlueTo(ring);
            Shape connector = page.DrawLine(3, 3, 6, 3);
            connector.GlueTo(slab);
            connector.GlueTo(space);
            // A hyperlink from the slab to the ring on the same page.
            slab.Hyperlinks.Add().SubAddress = page.Name + "/" + ring.Name;

            DiagramSynchronizer synchronizer = AddInHost.Show(document);
            System.Func<Shape, SceneObject> of = synchronizer.GetSceneObject;

            var wallObject = Assert.IsType<GapWall>(of(wall));
            Assert.Equal(StringTable.GetString2(3285), wallObject.Tag);
            // Both openings cut a gap, although the window gets no object of its own.
            Assert.Equal(2, wallObject.Gaps.Count);
            Assert.IsType<Model>(of(door));
            Assert.Null(of(window));
            Assert.Equal(StringTable.GetString2(3285), Assert.IsType<Box>(of(slab)).Tag);
            Assert.Equal("strongly_grouped", Assert.IsType<GapWall>(of(column)).Tag);
            Assert.Equal(StringTable.GetString2(19847), Assert.IsType<GapWall>(of(space)).Tag);
            Assert.Equal("Ring", Assert.IsType<Cylinder>(of(ring)).Tag);
            Assert.Equal(StringTable.GetString2(12219), Assert.IsType<Box>(of(generic)).Tag);
            // The unknown class (9, 9, 9) falls back to the generic maker, like the shape with no
            // class.
            Assert.Equal(StringTable.GetString2(12219), Assert.IsType<Box>(of(unclaimed)).Tag);
            // A model makes a Model object either way, but only the classed shape gets its own
            // tag.
            Assert.Equal(StringTable.GetString2(12219), Assert.IsType<Model>(of(modelled)).Tag);
            Assert.Equal("cloud", Assert.IsType<Model>(of(cloud)).Tag);
            Assert.IsType<GapWall>(of(worktop));
            var groupObject = Assert.IsType<Group>(of(group));
            Assert.Equal("strongly_grouped", groupObject.Tag);
            // The stool's parent is the group, so it becomes the group's one satellite.
            Assert.Single(groupObject.Satellites);
            Assert.Equal("group", Assert.IsType<Group>(of(link)).Tag);
            Assert.Equal(StringTable.GetString2(4156), Assert.IsType<Group>(of(connector)).Tag);
            // Connections are keyed by the connector's GUID; argument 1 asks Visio to make one if
            // the shape has none.
            Assert.Contains(synchronizer.Scene.Connections.Values, c => c.Id == link.get_UniqueID(1));
            Assert.Contains(synchronizer.Scene.Connections.Values, c => c.Id == connector.get_UniqueID(1));
            // The hyperlink puts a marker on each end and joins them.
            string marker = StringTable.GetString2(3911);
            Assert.Single(of(slab).Satellites, m => m.Id.Contains(marker));
            Assert.Single(of(ring).Satellites, m => m.Id.Contains(marker));
            // The hyperlink's connection is named after its source, the slab.
            Assert.Contains(synchronizer.Scene.Connections.Values, c => c.Id.StartsWith(slab.get_UniqueID(1)) && c.Id.Contains(StringTable.GetString2(3986)));
            document.Close();
        }
    
        [Fact]
        public void TheThreeLayoutsPlaceThePagesAsTheirCodeComputesWithTheStoredSpacing()
        {
            AddInHost.Activate(AddInHost.AllModules);
            Document document = Drawing.Open("layouts.vsdx");
            Page[] pages = { document.Pages[1], Drawing.AddPage(document, "Second"), Drawing.AddPage(document, "Third") };
            DiagramSynchronizer synchronizer = AddInHost.Show(document);
            // Pages are shown so that each layout places all three.
            RegistrySettings.ShowPages = true;
            Vector3[] Arrange(MakerKind kind, float spacing)
            {
                RegistrySettings.LayoutSpacing = spacing;
                RegistrySettings.SaveAll();
                synchronizer.LayoutManager = MakerFactory.Create(kind);
                synchronizer.LayoutManager.Arrange(synchronizer, false);
                return pages.Select(p => synchronizer.GetPageSceneObject(p).Location).ToArray();
            }

            // Each page takes its thickness and the gap (the spacing less 3.5); the stack is centred.
            Vector3[] stack = Arrange(MakerKind.Animator, 8);
            Assert.All(stack, p => Assert.Equal(Vector2.Zero, new Vector2(p.X, p.Y)));
            // Each step is 0.05 + (8 − 3.5) = 4.55, so the first page sits at −(3 × 4.55 − 4.5) /
            // 2 = −4.575.
            Assert.Equal(-(3 * (0.05f + 4.5f) - 4.5f) / 2, stack[0].Z, 3);
            Assert.Equal(0.05f + 4.5f, stack[1].Z - stack[0].Z, 3);
            Assert.Equal(0.05f + 4.5f, stack[2].Z - stack[1].Z, 3);

            Vector3[] tape = Arrange(MakerKind.Arranger, 8);
            // The page width plus the 4.5 gap: 11 + 4.5 = 15.5 between neighbours.
            Assert.Equal(11 + 8 - 3.5f, tape[1].X - tape[0].X, 3);
            // A zero sum of X means the row is centred on the origin.
            Assert.Equal(0, tape.Sum(p => p.X), 3);
            Assert.Equal(tape[0].Z, tape[2].Z);

            Vector3[] plane = Arrange(MakerKind.Panel, 8);
            Assert.Equal(11 + 8 - 3.5f, plane[1].X - plane[0].X, 3);
            Assert.Equal(plane[0].Y, plane[1].Y);
            // The third page starts a new row one page height plus the gap (8.5 + 4.5 = 13) below.
            Assert.Equal(8.5f + 8 - 3.5f, plane[0].Y - plane[2].Y, 3);
            Vector3[] wider = Arrange(MakerKind.Panel, 12);
            // Raising the spacing from 8 to 12 widens each step by the same 4.
            Assert.Equal(4, (wider[1].X - wider[0].X) - (plane[1].X - plane[0].X), 3);
            document.Close();
        }

        [Fact]
        public void EditsInTheDrawingReachTheScene()
        {
            AddInHost.Activate(AddInHost.AllModules);
            Document document = Drawing.Open("edits.vsdx");
            Page page = document.Pages[1];
            Shape space = Drawing.Rectangle(page, new ShapeClass(5, 38, 0), 3, 3, 2, 2);
            Shape other = Drawing.Rectangle(page, new ShapeClass(5, 38, 0), 8, 3, 1, 1);
            DiagramSynchronizer synchronizer = AddInHost.Show(document);
            Application app = AddInHost.App;

            Shape added = Drawing.Rectangle(page, new ShapeClass(5, 38, 0), 6, 6, 1, 1);
            // Added, moved, glued and new-page changes are checked only after the pending-events
            // signal.
            app.RaiseNoEventsPending();
            Assert.NotNull(synchronizer.GetSceneObject(added));

            Drawing.Place(space, 4, 3, 3, 2);
            app.RaiseNoEventsPending();
            SceneObject moved = synchronizer.GetSceneObject(space);
            Assert.Equal(4 - 5.5f, moved.Location.X, 3);
            // The new width of 3 shows in the bounding box.
            Assert.Equal(3, moved.GetBoundingBox(false, true).Maximum.X - moved.GetBoundingBox(false, true).Minimum.X, 3);
            // The move updates the existing object rather than adding a second one.
            Assert.Single(synchronizer.Scene, o => o.Id == moved.Id);

            space.Text = "Kitchen";
            // Checked without the pending-events signal, so a text edit reaches the scene at once.
            Assert.Equal("Kitchen", synchronizer.GetSceneObject(space).Label);

            Shape connector = page.DrawLine(4, 3, 8, 3);
            connector.GlueTo(space);
            connector.GlueTo(other);
            app.RaiseNoEventsPending();
            Assert.True(synchronizer.Scene.Connections.ContainsKey(connector.get_UniqueID(1)));
            // One connector glued at both ends gives a single bolt.
            Assert.Single(synchronizer.Scene.NetVisioModels.GetBolts());

            added.Delete();
            // Deleting is also seen without the pending-events signal.
            Assert.Null(synchronizer.GetSceneObject(added));
            Assert.DoesNotContain(synchronizer.Scene, o => o.Id == added.get_UniqueID(1));

            Page second = Drawing.AddPage(document, "Second");
            app.RaiseNoEventsPending();
            Assert.NotNull(synchronizer.GetPageSceneObject(second));
            document.Close();
        }

        [Fact]
        public void EachScopeThatHoldsThe3DWindowsRepaintsReleasesThemAtItsEnd()
        {
            AddInHost.Activate(AddInHost.AllModules);
            Document document = Drawing.Open("scopes.vsdx");
            AddInHost.Show(document);
            Scene window = VisioSession.WindowInfos.Single(w => w.Key.Document == document).Value;
            int repaints = 0;
            window.Host.Invalidated += (sender, e) => repaints++;

            foreach (int scope in new[] { 1066, 1192, 1193, 1427, 1479, 1670, 1687, 1080, 1795 })
            {
                AddInHost.App.BeginScope(scope, "Edit");
                AddInHost.App.EndScope(scope);
                AddInHost.App.RaiseNoEventsPending();
                // Reset after the scope, so only the repaint from Refresh is counted.
                repaints = 0;
                window.Refresh();
                // Exactly one repaint means the scope released the window's repaints when it
                // ended.
                Assert.True(repaints == 1, "held after scope " + scope);
            }
            document.Close();
        }

        [Fact]
        public void SelectionGoesBothWaysBetweenTheDrawingAndTheScene()
        {
            AddInHost.Activate(AddInHost.AllModules);
            Document document = Drawing.Open("selection.vsdx");
            Page page = document.Pages[1];
            Shape first = Drawing.Rectangle(page, new ShapeClass(5, 38, 0), 3, 3, 2, 2);
            Shape second = Drawing.Rectangle(page, new ShapeClass(5, 38, 0), 8, 3, 1, 1);
            Window drawing = AddInHost.App.ActiveWindow;
            DiagramSynchronizer synchronizer = AddInHost.Show(document);

            synchronizer.Scene.SelectObject(synchronizer.GetSceneObject(first), true);
            // Selecting in the scene selects only that shape in the drawing.
            Assert.Equal(new[] { first }, drawing.Selection.Cast<Shape>());

            drawing.DeselectAll();
            drawing.Select(second);
            // The selected shape is moved and the pending-events signal raised before the scene's
            // selection is checked.
            Drawing.Place(second, 8, 4, 1, 1);
            AddInHost.App.RaiseNoEventsPending();
            Assert.True(synchronizer.GetSceneObject(second).IsSelected);
            document.Close();
        }

        [Fact]
        public void WithoutTheSynchronizeModuleTheDocumentIsNotLinked()
        {
            // Every module but Synchronize.
            AddInHost.Activate(AddInHost.AllModules.Where(m => m != FeatureFlags.Synchronize).ToArray());
            Document document = Drawing.Open("unlinked.vsdx");
            DiagramSynchronizer synchronizer = VisioSession.DocumentInfos[document];

            synchronizer.Enabled = true;

            // Without that module, turning the synchronizer on has no effect.
            Assert.False(synchronizer.Enabled);
            document.Close();
        }
    }
}
