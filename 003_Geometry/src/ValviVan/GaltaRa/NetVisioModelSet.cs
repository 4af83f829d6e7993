using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Geometry;
using SlimDX;
using ValviVan.Net.NetObjects;

namespace ValviVan.GaltaRa
{
    public enum ConnectorStyle
    {
        Default
    }

    /// <summary>
    /// The links between the models of a scene. Each connection of the object list becomes a rope
    /// from the top of one object to the top of the other; the ropes of a page are laid as arcs
    /// over it, traced from the marked objects, and pulses run along the traced ropes.
    /// </summary>
    public class NetVisioModelSet : LightningScene
    {
        public enum LinkScope
        {
            Attached
        }

        public enum ArrowStyle
        {
            None
        }

        protected readonly SceneObjectList Owner;
        private GraphicsDevice _device;

        public NetVisioModelSet(SceneObjectList owner)
        {
            Owner = owner;
            renderer.Listener = owner;
        }

        /// <summary>
        /// Size of the pulse markers.
        /// </summary>
        public float Scale
        {
            get { return Noise; }
            set { Noise = value; }
        }

        /// <summary>
        /// Lift of the arcs above the higher of their two ends.
        /// </summary>
        public double Lift { get; set; }

        /// <summary>
        /// How the pulses run: from the marked objects, along the traced ropes, or not at all.
        /// </summary>
        public DrawStyle Animation { get; set; }

        /// <summary>
        /// With true every object counts as marked, otherwise only the selected ones.
        /// </summary>
        public bool MarkAll { get; set; }

        public void Init(GraphicsDevice device)
        {
            SetDevice(device);
        }

        public void SetDevice(GraphicsDevice device)
        {
            _device = device;
            RebuildSphere(device);
            UpdateBounds();
        }

        public virtual void RenderToHost(GraphicsDevice device, RenderOptions options)
        {
            UpdateGeometry(device, options);
        }

        public void Add(string id, string startPageId, string endPageId, SceneObject start, SceneObject end, Color color, ConnectorStyle style, ArrowStyle arrow)
        {
            AddBolt(id, startPageId, endPageId, start.Id, end.Id, start.Id, end.Id, color);
            UpdateBounds();
        }

        /// <summary>
        /// Lays a rope for every connection of the list whose two ends are in it.
        /// </summary>
        public void BuildLinks()
        {
            Clear();
            foreach (var connection in Owner.Connections.Values)
            {
                if (Find(connection.StartId) != null && Find(connection.EndId) != null)
                    AddBolt(connection.Id, connection.StartPageId, connection.EndPageId, connection.StartId, connection.EndId,
                            connection.StartId, connection.EndId, connection.Color);
            }
            UpdateBounds();
        }

        /// <summary>
        /// Removes the ropes attached to the object: those with an end on it or on an object that
        /// hangs on it. For null, the ropes with an end on no object of the scene.
        /// </summary>
        public void Detach(SceneObject obj, LinkScope scope)
        {
            foreach (Rope rope in GetBolts())
            {
                SceneObject start = Find(rope.NodeAId), end = Find(rope.NodeBId);
                if (obj == null ? start == null || end == null : HangsOn(start, obj) || HangsOn(end, obj))
                    RemoveBolt(rope.Id);
            }
        }

        private static bool HangsOn(SceneObject item, SceneObject obj)
        {
            for (ISceneObject2 current = item; current != null; current = current.Parent)
            {
                if (current == obj)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The highest point of the ropes of a page, or float.MinValue when it has none.
        /// </summary>
        public float GetMaxLinkedZ(string pageId)
        {
            float max = float.MinValue;
            foreach (Rope rope in GetBolts().Where(r => r.CurvePoints != null && r.NodeA.ParentId == pageId))
                max = rope.CurvePoints.Aggregate(max, (m, p) => System.Math.Max(m, p.Z));
            return max;
        }

        /// <summary>
        /// Places each node on the top of its object, lays the ropes of each page as arcs over it,
        /// then traces the ropes from the marked objects and starts the pulses.
        /// </summary>
        public void UpdateBounds()
        {
            DisposePages();
            foreach (NetNode node in NetObjects.OfType<NetNode>())
            {
                SceneObject obj = Find(node.Id);
                if (obj != null)
                {
                    BoundingBox box = obj.GetBoundingBox(false, true);
                    node.Place = new Vector3((box.Minimum.X + box.Maximum.X) / 2, (box.Minimum.Y + box.Maximum.Y) / 2, box.Maximum.Z);
                }
                WaterSurface page = FindPage(node.ParentId);
                if (page == null)
                {
                    page = new WaterSurface(node.ParentId);
                    pages.Add(page);
                }
                page.AddNode(node);
                node.ParentPage = page;
            }
            foreach (Rope rope in GetBolts())
                rope.NodeA.ParentPage.AddRope(rope);
            foreach (WaterSurface page in pages)
            {
                // The longest rope of the page gets the whole lift, shorter ones their share.
                page.EndRate = page.Ropes.Select(r => Vector2.Distance(r.NodeA.Place2D, r.NodeB.Place2D)).DefaultIfEmpty(0f).Max();
                page.UpdateWaterLevels(_device, 0.25f, (float)Lift);
            }
            ApplyAnimation();
        }

        /// <summary>
        /// Marks the nodes of the selected objects (or all), traces the ropes from them and starts
        /// the pulses in the chosen way.
        /// </summary>
        public void ApplyAnimation()
        {
            foreach (NetNode node in NetObjects.OfType<NetNode>())
            {
                SceneObject obj = Find(node.Id);
                node.Marked = obj != null && (MarkAll || obj.IsSelected);
            }
            Relayout();
            renderer.Start(MaxLength, BranchProbability, Animation, LevelCount, SecondaryColor, Noise);
        }

        private SceneObject Find(string id)
        {
            return Owner[id];
        }
    }

    /// <summary>
    /// The settings of a scene's links, under the names the viewer and the add-in give them.
    /// </summary>
    public sealed class NetVisioModelSettings : NetVisioModelSet
    {
        public enum ModelColorMode
        {
            smAll,
            smSelected
        }

        public enum NetAnimationMode
        {
            None,
            Flow,
            Full,
            Pulse,
            Linear
        }

        public enum LinkState
        {
            Success,
            Warning,
            Inactive
        }

        private NetAnimationMode _animationMode = NetAnimationMode.Pulse;
        private LinkState _state;

        public NetVisioModelSettings(SceneObjectList owner) : base(owner)
        {
        }

        /// <summary>
        /// Inactive hides the ropes that are not traced; the other states show them.
        /// </summary>
        public LinkState State
        {
            get { return _state; }
            set
            {
                _state = value;
                DrawKind = value == LinkState.Inactive ? DrawType.None : DrawType.Normal;
            }
        }

        /// <summary>
        /// None runs no pulses; Full sends them from every object; Pulse from the selected ones;
        /// Flow keeps them running round the traced ropes and Linear spaces them evenly on them.
        /// </summary>
        public NetAnimationMode AnimationMode
        {
            get { return _animationMode; }
            set
            {
                _animationMode = value;
                MarkAll = value == NetAnimationMode.Full;
                Animation = value == NetAnimationMode.None ? DrawStyle.Zigzag
                          : value == NetAnimationMode.Flow ? DrawStyle.Dashed
                          : value == NetAnimationMode.Linear ? DrawStyle.Dotted
                          : DrawStyle.Solid;
            }
        }

        public ModelColorMode ShowNormals
        {
            get { return MarkAll ? ModelColorMode.smAll : ModelColorMode.smSelected; }
            set { AnimationMode = value == ModelColorMode.smAll ? NetAnimationMode.Full : NetAnimationMode.Pulse; }
        }

        public float AnimationSpeed
        {
            get { return (float)BranchProbability; }
            set { BranchProbability = value; }
        }

        public int StepCount
        {
            get { return LevelCount; }
            set { LevelCount = value; }
        }

        public int AnimationCount
        {
            get { return StepCount; }
            set { StepCount = value; }
        }

        public Color HighlightColor
        {
            get { return BoltColor; }
            set { BoltColor = value; }
        }

        public Color SelectionColor
        {
            get { return HighlightColor; }
            set { HighlightColor = value; }
        }

        public Color ContrastColor
        {
            get { return SecondaryColor; }
            set { SecondaryColor = value; }
        }

        /// <summary>
        /// The time between two rounds of pulses, in milliseconds.
        /// </summary>
        public double MaxDistance
        {
            get { return MaxLength; }
            set { MaxLength = value; }
        }

        public double Width
        {
            get { return MaxDistance; }
            set { MaxDistance = value; }
        }

        public double LineWidth
        {
            get { return Lift; }
            set { Lift = value; }
        }

        public double Height
        {
            get { return LineWidth; }
            set { LineWidth = value; }
        }

        public float ScaleFactor
        {
            get { return Scale; }
            set { Scale = value; }
        }

        public void ClearLinks()
        {
            Clear();
        }

        public void Remove(string id)
        {
            RemoveBolt(id);
        }
    }
}
