using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Geometry;
using SlimDX;
using ValviVan.Collections;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using ValviVan.GaltaRa.Specific;
using ValviVan.Net.NetObjects;
using VisStorage;
using Xunit;

namespace Enterprise.Tests.Engine
{
    /// <summary>
    /// Round-trip tests for the scene storage: what Save writes, Load must rebuild on another
    /// control.
    /// </summary>
    public class StorageTests
    {
        [Fact]
        public void ASavedSceneLoadsBackWithItsObjectsTagsColoursPropertiesAndLinks()
        {
            Scene scene = TestHost.NewControl().Scene;
            var wall = new Box("wall", new Vector3(1, 2, 3), new Vector3(4, 0.2f, 3), Color.FromArgb(200, 10, 20, 30)) { Tag = "groundpaintaaa", Label = "Wall" };
            wall["key"] = "value";
            wall["height"] = 2.5f;
            wall["colour"] = Color.Red;
            var gapWall = new GapWall("gapwall", new List<Vector3> { Vector3.Zero, new Vector3(4, 0, 0), new Vector3(4, 4, 0), new Vector3(0, 4, 0) }, 3);
            var group = new Group("group", new Vector3(0, 0, 5), Vector3.Zero);
            // The sphere is saved with Color.Empty and must load back as SceneObject.NoColor.
            group.Satellites.Add(new Sphere("ball", 1, 6, Vector3.Zero, Color.Empty));
            scene.SceneObjects.Add(wall);
            scene.SceneObjects.Add(gapWall);
            scene.SceneObjects.Add(group);
            scene.SceneObjects.Connections.Add("link", new Connection { Id = "link", StartId = "wall", EndId = "gapwall", StartPageId = "p", EndPageId = "p", Color = Color.Lime });
            scene.DefaultViewAngles = new Vector3(30, 60, 90);

            string file = Path.Combine(TestHost.TempDirectory(), "scene.vmc");
            using (var stream = File.Create(file))
                StorageFactory.Get().Save(scene, stream);

            RenderOptions viewer = TestHost.NewControl();
            // Load returns the full path of the file it read, not the relative path it was given.
            Assert.Equal(Path.GetFullPath(file), StorageFactory.Get().Load(file, viewer));
            SceneObjectList loaded = viewer.Scene.SceneObjects;

            // The loaded list is flat: the satellite "ball" follows its parent "group".
            Assert.Equal(new[] { "wall", "gapwall", "group", "ball" }, loaded.Select(o => o.Id));
            var wallCopy = (Box)loaded["wall"];
            Assert.Equal("groundpaintaaa", wallCopy.Tag);
            Assert.Equal("Wall", wallCopy.Label);
            // Colours are compared through ToArgb because Color equality also compares whether the
            // colour is named.
            Assert.Equal(wall.Color.ToArgb(), wallCopy.Color.ToArgb());
            Assert.Equal(new Vector3(4, 0.2f, 3), wallCopy.Size);
            Assert.Equal("value", wallCopy["key"]);
            // The boxed value must come back as a float; any other numeric type fails this
            // comparison.
            Assert.Equal(2.5f, wallCopy["height"]);
            Assert.Equal(Color.Red.ToArgb(), ((Color)wallCopy["colour"]).ToArgb());
            Assert.Equal(4, ((GapWall)loaded["gapwall"]).Profile.Count);
            Assert.Equal(SceneObject.NoColor, loaded["group"].Satellites.Single().Color);
            Assert.Equal(Color.Lime.ToArgb(), loaded.Connections["link"].Color.ToArgb());
            // The one connection saved above must yield exactly one bolt.
            Assert.Single(loaded.NetVisioModels.GetBolts());
            Assert.Equal(new Vector3(30, 60, 90), viewer.Scene.DefaultViewAngles);
            // Load leaves the list in its loading state; a first rendered frame ends it.
            Assert.True(loaded.IsLoading);
            Assert.NotEmpty(wallCopy.GetVertices(true, false));
        }

        [Fact]
        public void SavedLinksLoadBackAsTheirNodesAndRopes()
        {
            var links = new LightningScene();
            links.AddBolt("ab", "p", "p", "a", "b", "a", "b", Color.Lime);
            var serializer = new XmlSerializer(typeof(LightningScene));
            var text = new StringWriter();
            serializer.Serialize(text, links);

            var loaded = (LightningScene)serializer.Deserialize(new StringReader(text.ToString()));
            // AddBolt adds both end nodes before the bolt, and the XML keeps that order.
            Assert.Equal(new[] { "a", "b", "ab" }, loaded.NetObjects.Select(n => n.Id));
            Assert.Equal(NetBase.NodeType.Node, loaded.NetObjects[0].NetType);
            Assert.Equal("b", loaded.GetBolts().Single().NodeBId);
            Assert.Equal(Color.Lime.ToArgb(), loaded.GetBolts().Single().Color.ToArgb());
        }
    }
}
