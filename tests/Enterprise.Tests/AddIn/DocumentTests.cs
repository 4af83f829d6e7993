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
        private static readonly FeatureFlags[] AllModules = (FeatureFlags[])System.Enum.GetValues(typeof(FeatureFlags));

        private static DiagramSynchronizer Show(Document document)
        {
            AddInHost.App.ActiveWindow.Activate();
            AddInHost.Ribbon.RefreshButton.PerformClick();
            return VisioSession.DocumentInfos[document];
        }

        [Fact]
        public void The3DWindowShowsEachPageAndShapeAtThePlaceSizeAndAngleOfItsCells()
        {
            AddInHost.Activate(AllModules);
            Document document = Drawing.Open("window.vsdx");
            Page page = document.Pages[1];
            Shape slab = Drawing.Rectangle(page, new ShapeClass(3, 37, 43), 3, 2, 2, 1);
            Drawing.Set(slab, Drawing.SlabHeight, 0.2);
            Drawing.Set(slab, Drawing.SlabElevation, 0);
            slab.CellsU[Drawing.Angle].Result[VisUnitCodes.visRadians] = 0.5;

            DiagramSynchronizer synchronizer = Show(document);

            Window anchor = VisioSession.WindowInfos.Single(w => w.Key.Document == document).Key;
            var pageObject = (VisioPage)synchronizer.GetPageSceneObject(page);
            Assert.Equal(StringTable.GetString2(4107), pageObject.Tag);
            Assert.Equal(new Vector3(11, 8.5f, 0.05f), pageObject.Size);
            var slabObject = (Box)synchronizer.GetSceneObject(slab);
            Assert.Same(pageObject, slabObject.Parent);
            Assert.Equal(new Vector3(3 - 5.5f, 2 - 4.25f, 0.15f), slabObject.Location);
            Assert.Equal(new Vector3(2, 1, 0.2f), slabObject.Size);
            Assert.Equal(0.5f, slabObject.Angle.Z, 4);

            anchor.Close();
            Assert.DoesNotContain(anchor, VisioSession.WindowInfos.Keys);
            Assert.Null(synchronizer.Scene);
            document.Close();
        }

        /// <summary>
        /// A model for the shapes dropped from the master, as the model manager would store it.
        /// </summary>
        private static void GiveModel(Shape shape, string model)
        {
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
            AddInHost.Activate(AllModules);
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

            DiagramSynchronizer synchronizer = Show(document);
            System.Func<Shape, SceneObject> of = synchronizer.GetSceneObject;

            var wallObject = Assert.IsType<GapWall>(of(wall));
            Assert.Equal(StringTable.GetString2(3285), wallObject.Tag);
            Assert.Equal(2, wallObject.Gaps.Count);
            Assert.IsType<Model>(of(door));
            Assert.Null(of(window));
            Assert.Equal(StringTable.GetString2(3285), Assert.IsType<Box>(of(slab)).Tag);
            Assert.Equal("strongly_grouped", Assert.IsType<GapWall>(of(column)).Tag);
            Assert.Equal(StringTable.GetString2(19847), Assert.IsType<GapWall>(of(space)).Tag);
            Assert.Equal("Ring", Assert.IsType<Cylinder>(of(ring)).Tag);
            Assert.Equal(StringTable.GetString2(12219), Assert.IsType<Box>(of(generic)).Tag);
            Assert.Equal(StringTable.GetString2(12219), Assert.IsType<Box>(of(unclaimed)).Tag);
            Assert.Equal(StringTable.GetString2(12219), Assert.IsType<Model>(of(modelled)).Tag);
            Assert.Equal("cloud", Assert.IsType<Model>(of(cloud)).Tag);
            Assert.IsType<GapWall>(of(worktop));
            var groupObject = Assert.IsType<Group>(of(group));
            Assert.Equal("strongly_grouped", groupObject.Tag);
            Assert.Single(groupObject.Satellites);
            Assert.Equal("group", Assert.IsType<Group>(of(link)).Tag);
            Assert.Equal(StringTable.GetString2(4156), Assert.IsType<Group>(of(connector)).Tag);
            Assert.Contains(synchronizer.Scene.Connections.Values, c => c.Id == link.get_UniqueID(1));
            Assert.Contains(synchronizer.Scene.Connections.Values, c => c.Id == connector.get_UniqueID(1));
            document.Close();
        }
    }
}
