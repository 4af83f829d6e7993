using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using Geometry;
using SlimDX;
using ValviVan.Collections;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using ValviVan.Net.NetObjects;
using Xunit;

namespace Enterprise.Tests.Engine
{
    public class LinkTests
    {
        /// <summary>
        /// Reads the private field "renderer" and its private "Particles" collection by reflection.
        /// Renaming either field makes GetField return null and this helper throw at run time
        /// rather than fail to compile.
        /// </summary>
        private static int Pulses(LightningScene models)
        {
            object renderer = typeof(LightningScene).GetField("renderer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(models);
            return ((ICollection)renderer.GetType().GetField("Particles", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(renderer)).Count;
        }

        private static Connection Link(string id, string from, string to)
        {
            // Both ends sit on "page", which the test later passes to GetMaxLinkedZ.
            return new Connection { Id = id, StartId = from, EndId = to, StartPageId = "page", EndPageId = "page", Color = Color.Yellow };
        }

        [Fact]
        public void LinksArcOverTheirPageAreTracedFromTheSelectionAndCarryPulses()
        {
            var list = new SceneObjectList();
            var device = GraphicsDevice.Acquire(System.IntPtr.Zero, 64, 64);
            list.Init(device);
            var page = new Box("page", Vector3.Zero, new Vector3(30, 30, 0.2f), Color.White);
            list.Add(page);
            var a = new Box("a", new Vector3(-5, 0, 1), new Vector3(2, 2, 2), Color.Red);
            var b = new Box("b", new Vector3(5, 0, 1), new Vector3(2, 2, 2), Color.Red);
            var c = new Box("c", new Vector3(0, 8, 1), new Vector3(2, 2, 2), Color.Red);
            var d = new Box("d", new Vector3(0, -8, 1), new Vector3(2, 2, 2), Color.Red);
            foreach (Box box in new[] { a, b, c, d })
                page.Satellites.Add(box);
            list.Connections.Add("ab", Link("ab", "a", "b"));
            list.Connections.Add("cd", Link("cd", "c", "d"));
            var models = (NetVisioModelSettings)list.NetVisioModels;
            models.LineWidth = 1.5;

            models.BuildLinks();
            Rope ab = models.GetBolts().Single(r => r.Id == "ab");
            Rope cd = models.GetBolts().Single(r => r.Id == "cd");
            // The rope leaves the tops of its boxes and arcs above them, over the other rope it crosses.
            Assert.Equal(2f, ab.NodeA.Place.Z, 3);
            Assert.True(ab.GetPointAt(0.5f).Z > 2f);
            Assert.True(cd.GetPointAt(0.5f).Z >= ab.GetPointAt(0.5f).Z + 0.3f);
            // The page's highest linked Z is the peak of the highest curve point over all ropes.
            Assert.Equal(models.GetBolts().Max(r => r.CurvePoints.Max(p => p.Z)), models.GetMaxLinkedZ("page"), 3);
            Assert.Equal(0, Pulses(models));

            // At this speed the pulses run off their ropes within the 10 ms sleep below.
            models.AnimationSpeed = 100000;
            models.MaxDistance = 1000;
            list.SelectSceneObject(a, true);
            // The rope touching the selected box gets wave 0; a rope not reached from the
            // selection stays at -1.
            Assert.Equal(0, ab.Wave);
            Assert.Equal(-1, cd.Wave);
            Assert.True(Pulses(models) > 0);
            // Pulses that have all run off their ropes are sent out again once a round has passed.
            Thread.Sleep(10);
            models.RenderToHost(device, null);
            Assert.Equal(0, Pulses(models));
            // 1100 ms is meant to be longer than one round, so the render after it sends the
            // pulses out again.
            Thread.Sleep(1100);
            models.RenderToHost(device, null);
            Assert.True(Pulses(models) > 0);

            // In the inactive state, ropes reached by a wave still draw normally and the rest are
            // not drawn.
            models.State = NetVisioModelSettings.LinkState.Inactive;
            Assert.Equal(LightningScene.DrawType.Normal, ab.TypeDraw);
            Assert.Equal(LightningScene.DrawType.None, cd.TypeDraw);

            // Removing the link also removes its end node c.
            models.Remove("cd");
            Assert.DoesNotContain(models.NetObjects, n => n.Id == "c" || n.Id == "cd");
            models.Detach(a, NetVisioModelSet.LinkScope.Attached);
            Assert.Empty(models.GetBolts());
        }

        [Fact]
        public void WavesAssignedFromANodeReachTheNextLevel()
        {
            NetNode a = new NetNode("a") { NetId = "a" }, b = new NetNode("b") { NetId = "b" }, c = new NetNode("c") { NetId = "c" };
            var bc = new Rope("bc") { NodeA = b, NodeB = c };
            var nets = new List<NetBase> { a, b, c, new Rope("ab") { NodeA = a, NodeB = b }, bc };
            var waves = new WaveTraversal();
            // Wave state is reset before the waves are assigned.
            waves.ResetNetState(nets);
            // Starting at a with wave 0, rope ab takes level 0 and bc, one node further, takes
            // level 1.
            waves.AssignWavesFrom(nets, a, 0, Rope.Direction.Unset);
            Assert.Equal(1, bc.Wave);
        }
    }
}
