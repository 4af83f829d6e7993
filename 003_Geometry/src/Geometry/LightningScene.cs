/*
 * Keeps one flat list of net objects, made of nodes and the ropes that join them, and lays them
 * out, colours them and draws them. AddBolt and RemoveBolt edit this list. AddBolt creates end
 * nodes when they are missing, and RemoveBolt drops nodes that no remaining rope uses. Each
 * successful add ends in Relayout, which sorts the list by selection counter, propagates waves
 * through the layout engine, reapplies colours by wave and restarts the renderer. UpdateGeometry
 * builds a marker sphere on first use, draws every leaf rope and then renders. WriteXml emits
 * nodes before ropes, so ReadXml rebuilds the list in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using ValviVan.GaltaRa.Geometric;
using ValviVan.GaltaRa.Geometric.SubPrimitives;
using ValviVan.Net.NetObjects;
using SlimDX;
using System.Xml;
using System.Xml.Serialization;

namespace Geometry
{
    [XmlInclude(typeof(LightningBolt))]   
    public class LightningScene : IDisposable, IXmlSerializable
    {
        private Sphere m_sphere;
        private DrawStyle m_style;

        /// <summary>
        /// Layout engine that Relayout runs over the sorted object list and that ResetDrawTypes
        /// clears.
        /// </summary>
        protected WaveTraversal layoutEngine = new WaveTraversal();

        /// <summary>
        /// Pages are searched by id or by contained node, and are cleared by DisposePages.
        /// </summary>
        protected List<WaterSurface> pages = new List<WaterSurface>();       
        /// <summary>
        /// Holds both nodes and ropes. Every lookup, draw, colour pass and serialization walks this
        /// single list in order.
        /// </summary>
        protected List<NetBase> netObjects = new List<NetBase>();

        /// <summary>
        /// Receives the marker sphere and the object list in RebuildSphere, and is restarted by
        /// each Relayout.
        /// </summary>
        protected PulseRenderer renderer = new PulseRenderer();
        #region Fields

        private Color m_color = Color.Blue;
        private int m_levelCount = 2;


        /// <summary>
        /// Kept within 0 to 0.5 by the Jitter setter.
        /// </summary>
        protected  float jitter = 0.5f;
        protected  float spread = 0.5f;

        private DrawType m_typeDrawLine = DrawType.Normal;

        /// <summary>
        /// Backing values for MaxLength, BranchProbability, SecondaryColor and Noise. Relayout
        /// passes them to renderer.Start.
        /// </summary>
        private double m_lightDistans = 500;
        private Color m_lightColor = Color.Yellow;

        private float m_lighteningPower = 0.1f;

        private double m_lighteningMaxLigt = 0.9; 

        public LightningScene()
        {   
        }
        
        /// <summary>
        /// Calls Update on every page before emptying the list, so no page stays referenced after
        /// Clear.
        /// </summary>
        protected void DisposePages()
        {
            foreach ( WaterSurface scene in pages)
                scene.Update();
            pages.Clear();
        }

        /// <summary>
        /// Returns the first page whose ContainsNode accepts the node, or null when none does or
        /// the list is empty.
        /// </summary>
        protected WaterSurface FindPageFor(NetNode node)
        {
            foreach (WaterSurface scene in pages)
            {
                if (!scene.ContainsNode(node) )
                    continue;
                return scene;
            }
            return null;        
        }


        public System.Xml.Schema.XmlSchema GetSchema()
        {           
            // Returning null is what IXmlSerializable expects when no schema is supplied.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {           

            // The empty flag must be read before Read moves past the wrapper start tag. An empty
            // wrapper has no end tag to consume, so the method returns early.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            // Would be nice to be able to serialize a list into a wrapper element
            // Instead the serialized data must be inline
            XmlSerializer serializer = new XmlSerializer(typeof(NetBase));
            // MoveToContent skips whitespace, and the loop ends at the wrapper's end tag, which
            // ReadEndElement then consumes.
            while (reader.MoveToContent() == XmlNodeType.Element)
            {                
                if (reader.LocalName == "NetBase")
                {
                    object obj = serializer.Deserialize(reader);
                    // WriteXml writes nodes and ropes alike under "NetBase", so each is kept as a
                    // NetBase.
                    netObjects.Add(obj as NetBase);
                }
                else if (reader.LocalName == "NetNode")
                {
                    // Both element names go through the same NetBase serializer. In this branch
                    // the object is added only if it is a NetNode; otherwise a null entry is
                    // added.
                    object obj = serializer.Deserialize(reader);
                    netObjects.Add(obj as NetNode);
                }           
            }
            reader.ReadEndElement();

         }

        public void WriteXml(XmlWriter writer)
        {           
            // Nodes are written in a first pass and ropes in a second. Because of this, ReadXml
            // appends nodes before the ropes that reference them.
            XmlSerializer serializer = new XmlSerializer(typeof(NetBase));
            
            foreach (NetBase bj in netObjects)
            {
                if (bj.NetType == NetBase.NodeType.Node)
                    serializer.Serialize(writer, bj);
            }

            foreach (NetBase bj in netObjects)
            {
                if (bj is Rope)
                    serializer.Serialize(writer, bj as Rope);
            }
            
        }

        #endregion
        
        #region Properties

        public List<NetBase> NetObjects
        {
            get { return netObjects; }
        }

        public Color BoltColor
        {
            get { return m_color; }
            set
            {
                m_color = value;
                // Changing the colour only reapplies the Blend colour pass to waves 0 up to
                // LevelCount. It does not rerun the layout.
                ApplyColorMode(0, m_levelCount, m_typeDrawLine, ColorMode.Blend, m_color);
            }
        }

        public DrawStyle Style
        {
            get { return m_style; }
            set { m_style = value; }
        }

        public DrawType DrawKind
        {
            get { return m_typeDrawLine; }
            set
            {
                m_typeDrawLine = value;
                // Like BoltColor, this reapplies colours without a new layout. Objects outside the
                // wave range take this draw type.
                ApplyColorMode(0, m_levelCount, m_typeDrawLine, ColorMode.Blend, m_color);
            }
        }

        public int LevelCount
        {
            get { return m_levelCount; }
            set
            {
                m_levelCount = value;
                // The wave range depends on the level count, so a full Relayout runs here,
                // including the sort and a renderer restart.
                Relayout();
            }
        }

        public float Spread
        {
            get { return spread; }
            set { spread = value; }
        }

        public float Jitter
        {
            get { return jitter; }
            set
            {
                // Out-of-range values are clamped rather than rejected. For example, 0.8 becomes
                // 0.5 and -1 becomes 0.
                jitter = value;
                if (jitter < 0f)
                    jitter = 0f;
                if (jitter > 0.5f)
                    jitter = 0.5f;
            }
        }

        #endregion 

        #region Methods

        public void RebuildSphere(GraphicsDevice device)
        {
            // Any previous sphere is disposed first, so repeated rebuilds on a new device release
            // the old one.
            if (m_sphere != null)
                m_sphere.Dispose();

            // The sphere is built in SecondaryColor at the time of the call. A later change to
            // SecondaryColor takes effect only after another rebuild.
            m_sphere = new Sphere("Sphere default", 1.0f, 10, new Vector3(0f), SecondaryColor);
            m_sphere.Attach(device);
            renderer.MarkerSphere = m_sphere;
            renderer.NetObjectList = netObjects;
        }

        /// <summary>
        /// Returns the first object with the id that passes MatchesType for the requested type, or
        /// null when none does.
        /// </summary>
        protected NetBase FindNetObject(string p_uid, NetBase.NodeType typeInstance = NetBase.NodeType.Base)
        {
            foreach (NetBase bj in netObjects)
            {   
                if (!bj.MatchesType(typeInstance))
                    continue;
                if (!bj.Id.Equals(p_uid))
                    continue;
                 
                return bj;
            }
            return null;        
        }

        /// <summary>
        /// The first object with a matching id decides the result. If it is a node it is reused; if
        /// it is another kind of object the method returns null. A new node is created only when no
        /// object has the id.
        /// </summary>
        protected NetNode GetOrCreateNode(string p_uid, string p_netid)
        {
            foreach (NetBase netBase in netObjects)
            {
                

                if (!netBase.Id.Equals(p_uid))
                    continue;

                if(netBase is NetNode)
                    return netBase as NetNode;
                else
                    return null;

                             
            }
            // New nodes start at the zero vector and are appended, so they come after existing
            // objects until the next sort.
            NetNode nn = new NetNode(p_uid, new Vector3());
            nn.NetId = p_netid;

            netObjects.Add(nn);

            return nn;
        }


        protected WaterSurface FindPage(string p_uid)
        {
            foreach (WaterSurface scene in pages)
            {
                if (!scene.Id.Equals(p_uid))
                    continue;

                return scene;
            }
            return null;
        }

        protected NetBase FindFirstNetById(string p_uid)
        {
            // Matches any kind of object. It returns the first one with the id, or null.
            return netObjects.FirstOrDefault(netBase => netBase.Id.Equals(p_uid));
        }

        /// <summary>
        /// As in GetOrCreateNode, only the first id match counts. A rope with the id hides any
        /// later node with the same id.
        /// </summary>
        protected NetNode FindNodeById(string p_uid)
        {
            foreach (NetBase netBase in netObjects)
            {
                if (!netBase.Id.Equals(p_uid))
                    continue;
                if (netBase is NetNode)
                    return netBase as NetNode;
                else
                    return null;
                              
            }
            return null;
        }     
        /// <summary>
        /// Collects every node whose NetId matches. It returns null, not an empty array, when there
        /// are none.
        /// </summary>
        protected NetNode [] FindNodesByNetId(string p_netId)
        {
            List<NetNode> listRet = new List<NetNode>();
            foreach (NetBase netBase in netObjects)
            {
                if (netBase.NetType != NetBase.NodeType.Node)
                    continue;

                var netNode = netBase as NetNode;
                if (netNode.NetId.Equals(p_netId))
                {
                    listRet.Add(netNode);
                }
            }
            if (listRet.Count > 0)
                return listRet.ToArray();

           return null;
        }

        

        /// <summary>
        /// True only if some leaf rope in the list is connected to the node. A node that sits in
        /// the list with no rope counts as unused.
        /// </summary>
        protected bool ContainsNode( NetNode p_node)
        {
            if (p_node == null)
                return false;
            foreach (NetBase netBase in netObjects)
            {
                if (netBase.NetType != NetBase.NodeType.Leaf)
                    continue;
                if ((netBase as Rope).IsConnectedTo(p_node))
                {
                    return true;
                }
            }
            return false;
        }


        public void UpdateGeometry(GraphicsDevice device, RenderOptions options)
        {
            // The sphere is built lazily on the first draw.
            if (m_sphere == null)
                RebuildSphere(device);

            // Leaf objects are drawn as ropes. The renderer draws after all ropes have been drawn.
            foreach (NetBase netBase in NetObjects)
            {
                if (netBase.NetType != NetBase.NodeType.Leaf)
                    continue;               

                (netBase as Rope).Draw(device);
            }
            renderer.Render(device, options);
        }

        /// <summary>
        /// Draws only the ropes currently marked Highlighted. This is a second pass that can sit on
        /// top of UpdateGeometry's output.
        /// </summary>
        public void ApplyHighlight(GraphicsDevice device)
        {
            foreach (NetBase bj in NetObjects)
            {
                if (bj.TypeDraw != DrawType.Highlighted)
                    continue;

                if (bj.NetType != NetBase.NodeType.Leaf)
                    continue;
                Rope netLigtning = bj as Rope;
                netLigtning.Draw(device);
                
            }
        }

        /// <summary>
        /// Fills x and y from the first node's page only for Internal ropes; the result is false
        /// when they were not filled.
        /// </summary>
        protected bool TryGetPagePosition(Rope rope, ref float x, ref float y)
        {
            if (rope.Kind == Rope.ConnectionKind.Internal)
            {
                NetNode node = rope.NodeA;
                if (node != null && node.ParentPage != null)
                {
                    x = node.ParentPage.WaterLevel;
                    y = node.ParentPage.Spacing;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Like TryGetPagePosition, this leaves x and y untouched and returns false when no page
        /// has the id.
        /// </summary>
        protected bool TryGetPageLocation(string p_pageId, ref float x, ref float y)
        {
            WaterSurface page = FindPage(p_pageId);
            if (page == null)
                return false;

            x = page.WaterLevel;
            y = page.Spacing;
            return true;
        }

        public void Clear()
        {
            // Every object is updated before the list is emptied. ResetDrawTypes then runs over
            // the now empty list, and the pages are cleared last.
            foreach (NetBase bj in NetObjects)
                bj.Update();
            NetObjects.Clear();
            ResetDrawTypes();
            DisposePages();
        }

        public bool AddBolt(string p_id, string p_parentIdA, string p_parentIdB, string p_nodeIdA, string p_nodeIdB, string p_netIdA, string p_netIdB, 
            Color c, SnapMode snapMode = SnapMode.Off, LightningBolt.BoltKind typeDraw = LightningBolt.BoltKind.TN_NONE)
        {

            // Looks the id up as a Base type. An existing rope is updated in place, and an
            // existing object that is not a rope makes the method return false.
            NetBase cbase = FindNetObject(p_id, NetBase.NodeType.Base);
            

            if (cbase == null)
            {
                Rope netLigtning = new Rope(p_id);

                // A rope is External when its id contains the table string and Internal otherwise.
                // TryGetPagePosition uses only Internal ropes.
                netLigtning.Kind = p_id.IndexOf(StringTable.ReadString(503)) < 0 ? Rope.ConnectionKind.Internal : Rope.ConnectionKind.External;
                // End nodes are found or created by id. The ParentId of a shared node is
                // overwritten by the last rope that names it.
                netLigtning.NodeA = GetOrCreateNode(p_nodeIdA, p_netIdA);
                netLigtning.NodeA.ParentId = p_parentIdA;

                netLigtning.NodeB = GetOrCreateNode(p_nodeIdB, p_netIdB);
                netLigtning.NodeB.ParentId = p_parentIdB;

                netLigtning.Color = c;
                netLigtning.TypeLigtning = typeDraw;
                                              
                NetObjects.Add(netLigtning);

                // A new rope triggers a full Relayout, so adding many bolts repeats the sort and
                // the wave propagation for each one.
                Relayout();
                
                return true;
            }
            Rope lignt = cbase as Rope;
            if (lignt != null)
            {
               lignt.Kind = p_id.IndexOf(StringTable.ReadString(503)) < 0 ? Rope.ConnectionKind.Internal : Rope.ConnectionKind.External;
               lignt.NodeA = GetOrCreateNode(p_nodeIdA, p_netIdA);
               lignt.NodeA.ParentId = p_parentIdA;
               lignt.NodeB = GetOrCreateNode(p_nodeIdB, p_netIdB);
               lignt.NodeB.ParentId = p_parentIdB;
               lignt.Color = c;
               lignt.TypeLigtning = typeDraw;

               Relayout();

               return true;
            }
            return false;
        }

        public List<Rope> GetBolts()
        {
            // Keeps only the list entries that are ropes, in list order, as a new list.
            return netObjects.OfType<Rope>().Select(rope => rope).ToList();
        }
       
        public bool RemoveBolt(string p_id)
        {
            Rope r = FindNetObject(p_id, NetBase.NodeType.Leaf) as Rope;

            if (r != null)
            {
                NetNode n1 = r.NodeA;
                NetNode n2 = r.NodeB;
                // The rope is removed before its end nodes are checked. Otherwise ContainsNode
                // would still find the rope itself and keep both nodes.
                r.Update();

                NetObjects.Remove(r);
                
                // An end node is dropped only when no remaining leaf rope connects to it. A node
                // shared with another rope stays.
                if (n1 != null && !ContainsNode(n1))
                {
                    n1.Update();

                    NetObjects.Remove(n1);

                }
                if (n2 != null && !ContainsNode(n2))
                {
                    n2.Update();
                    NetObjects.Remove(n2);
                }
                return true;
            }
            return false;
        }

        public void OnUpdated(GraphicsDevice device)
        {
        }

        public void Relayout()
        {
            // Sorts by descending SelectConter. For example, counters 2, 5 and 3 become 5, 3, 2.
            // List.Sort is not stable, so objects with equal counters may change order.
            NetObjects.Sort(ChangeSort);
            // 100 and Direction.Unset are passed to the layout engine as they stand.
            layoutEngine.PropagateFromGenerators(NetObjects, 100, Rope.Direction.Unset);
            // Colours are applied after wave propagation because ApplyColorMode selects objects by
            // the Wave values it leaves.
            ApplyColorMode(0, m_levelCount, m_typeDrawLine, ColorMode.Blend, m_color);
            // The renderer always starts with DrawStyle.Solid here, regardless of the Style
            // property.
            renderer.Start(m_lightDistans, m_lighteningMaxLigt, DrawStyle.Solid, m_levelCount, m_lightColor, m_lighteningPower);
        }

        private static int ChangeSort( NetBase netBase1, NetBase netBase2)
        {
            if (netBase1 == netBase2)
                return 0;
            // Returning -1 for the larger counter puts higher counters first.
            if (netBase1.SelectConter > netBase2.SelectConter)
                return -1;
            if (netBase1.SelectConter < netBase2.SelectConter)
                return 1;
            return 0;
        }

        public void ResetDrawTypes()
        {
            // Clears the engine's state for the listed objects, then sets every object back to
            // Normal drawing with its base colour.
            layoutEngine.ResetNetState(NetObjects);
            foreach (NetBase netBase in NetObjects)
            {
                netBase.TypeDraw = DrawType.Normal;
                netBase.IsColorBase = true;
            }
        }

        /// <summary>
        /// Dims by 0.2 per wave and stops at zero. Wave 0 gives 1.0, wave 2 gives 0.6, and wave 5
        /// or higher gives 0.
        /// </summary>
        private float CorrectColor(int wave)
        {
            float p = 1.0f - wave * 0.2f;
            if (p < 0)
                p = 0;
            return p;
        }

        /// <summary>
        /// Objects with Wave in the half-open range from start to end are drawn Normal in the given
        /// colour. Every other object takes the given draw type and its base colour. With start 0
        /// and end 2, waves 0 and 1 are inside and wave 2 is outside.
        /// </summary>
        public void ApplyColorMode(int 

            p_levelStart, int p_levelEnd, DrawType p_typeDraw, ColorMode p_typeColor, Color color)
        {
            foreach (NetBase netBase in NetObjects)
            {
                if (netBase.Wave >= p_levelStart && netBase.Wave < p_levelEnd)
                {
                    netBase.TypeDraw = DrawType.Normal;
                    // Only Uniform keeps the base colour inside the range. Blend and Fade use
                    // ColorExternal.
                    netBase.IsColorBase = (p_typeColor == ColorMode.Uniform);
                    netBase.ColorExternal = color;
                    switch (p_typeColor )
                    {                        
                        case ColorMode.Fade:
                            {
                                // Fade scales each channel by the wave factor. For example, R 200
                                // at wave 2 gives 200 × 0.6 = 120. FromArgb with three channels
                                // yields an opaque colour, so the source alpha is dropped.
                                float k = CorrectColor(netBase.Wave);
                                float r, g, b;
                                r = color.R * k;
                                g = color.G * k;
                                b = color.B * k;

                                netBase.ColorExternal = Color.FromArgb((int)r, (int)g, (int)b);                                
                            }
                            break;
                        default:
                            break;
                    }
                    continue;
                }
                // Objects outside the wave range, including the whole list when start is not below
                // end, take the requested draw type.
                netBase.TypeDraw = p_typeDraw;
                netBase.IsColorBase = true;
            }
             
        }

        

        public double MaxLength
        {
            get { return m_lightDistans; }
            set { m_lightDistans = value; }
        }

        public double BranchProbability
        {
            get { return m_lighteningMaxLigt; }
            set { m_lighteningMaxLigt = value; }
        }

        public float Noise
        {
            get { return m_lighteningPower; }
            set
            {
                m_lighteningPower = value;
                // Noise is also pushed to the renderer's Spacing at once, so the new value applies
                // without a Relayout.
                renderer.Spacing = value;
            }
        }

        public Color SecondaryColor
        {
            get
            {
                return m_lightColor;
            }
            set
            {
                m_lightColor = value;
            }
        }

        #endregion 

        #region IDisposable Members

        public void Dispose()
        {
            // Only the marker sphere is released. Setting it to null makes a second Dispose return
            // at once, and the next UpdateGeometry rebuilds the sphere.
            if (m_sphere == null)
                return;
            else
            {
                m_sphere.Dispose();
                m_sphere = null;
            }
        }

        #endregion

        public enum DrawStyle
        {
            Solid = 0,
            Dashed = 1,
            Dotted = 2,
            Zigzag = 3,
        }

        /// <summary>
        /// Inside the range, Uniform keeps the base colour, Blend uses the given colour unchanged,
        /// and Fade darkens it by wave.
        /// </summary>
        public enum ColorMode
        {
            Uniform = 0,
            Blend = 1,
            Fade = 2,
        }

        public enum DrawType
        {
            None = 0,
            Normal = 1,
            Highlighted = 2,
        }
    }
}
