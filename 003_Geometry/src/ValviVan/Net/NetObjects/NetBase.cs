/*
 * Base data object for net elements, holding an id, a type tag, colours, draw and bolt settings
 * and runtime flags. The XmlInclude attributes let the XML serializer write and read NetNode and
 * Geometry.Rope objects through a NetBase reference. Members marked XmlIgnore are runtime state
 * that a save and load does not keep. The public _primitives field has no XmlIgnore, so the
 * serializer includes it as well.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing;

namespace ValviVan.Net.NetObjects
{
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(NetNode))]
    [System.Xml.Serialization.XmlInclude(typeof(Geometry.Rope))]
    public class NetBase
    {
        private bool _marked;
        private int _selectConter;
        private bool _tickGenerator;
        protected Color _color = Color.White;
        protected Color _colorExternal = Color.White;
        private string _id = "";
        private bool _isColorBase = true;
        private Geometry.LightningScene.DrawType _typeDraw = Geometry.LightningScene.DrawType.Normal;
        public List<Geometry.TriangleMesh> _primitives;
        /// <summary>
        /// A plain NetBase keeps the default Base value, because only the NetNode constructor shown
        /// sets a different one.
        /// </summary>
        protected NodeType _type;
        private int _wave = 0;
        protected Geometry.LightningBolt.BoltKind typeLigtning;

        /// <summary>
        /// The XML serializer needs a public parameterless constructor, and it fills in the fields
        /// afterwards through the property setters.
        /// </summary>
        public NetBase()
        {
        }

        public NetBase(string id)
        {
            this._id = id;
        }

        /// <summary>
        /// The setter lets the XML serializer write this value and set it again when reading.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public NodeType NetType { get { return this._type; } set { this._type = value; } }

        /// <summary>
        /// Settable as well, so a loaded object gets back the id that was written to XML.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public string Id { get { return this._id; } set { this._id = value; } }

        [System.Xml.Serialization.XmlIgnore]
        public bool Marked
        {
            get { return _marked; }
            set { _marked = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int Wave
        {
            get { return _wave; }
            set { _wave = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Geometry.LightningScene.DrawType TypeDraw
        {
            get { return this._typeDraw; }
            set
            {
                this._typeDraw = value;
            }
        }

        /// <summary>
        /// The attribute names Geometry.ColorRecord as the type the serializer uses for this
        /// element.
        /// </summary>
        [System.Xml.Serialization.XmlElement(Type = typeof(Geometry.ColorRecord))]
        public virtual Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public virtual Color ColorExternal
        {
            get { return _colorExternal; }
            set { _colorExternal = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool IsColorBase
        {
            get { return _isColorBase; }
            set { _isColorBase = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool TickGenerator
        {
            get { return _tickGenerator; }
            set { _tickGenerator = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int SelectConter
        {
            get { return _selectConter; }
            set { _selectConter = value; }
        }

        [System.Xml.Serialization.XmlElement]
        public virtual Geometry.LightningBolt.BoltKind TypeLigtning
        {
            get { return typeLigtning; }
            set { typeLigtning = value; }
        }

        /// <summary>
        /// Base acts as a wildcard. MatchesType(Base) is true for any object, and MatchesType(Leaf)
        /// is true only when this object's own type is Leaf.
        /// </summary>
        public bool MatchesType(NodeType type)
        {
            bool flag;
            if (type == NodeType.Base)
            {
                flag = true;
            }
            else
            {
                flag = (type == this._type);
            }
            return flag;
        }

        /// <summary>
        /// This does nothing in the base class and is meant to be overridden.
        /// </summary>
        public virtual void Update()
        {
        }

        /// <summary>
        /// The XML serializer writes enum members by name, so renaming a member breaks XML that has
        /// already been saved.
        /// </summary>
        public enum NodeType
        {
            Base = 0,
            Leaf = 1,
            Node = 2,
            Group = 3
        }
    }
}
