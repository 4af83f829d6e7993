/*
 * A net element with a 3D position that refers to its parent and its net by id strings, which are
 * serialized. The WaterSurface page reference is ignored by the serializer, so it has to be set
 * again after loading.
 */
using SlimDX;
using System;

namespace ValviVan.Net.NetObjects
{
    [Serializable]
    public sealed class NetNode : NetBase
    {
        private Geometry.WaterSurface _page;
        private string _idNet = "";
        private string _idParent = "";
        private Vector3 _place = Vector3.Zero;

        /// <summary>
        /// A node built here keeps the type Base until the serializer restores it from the NetType
        /// element.
        /// </summary>
        public NetNode()
        {
        }

        /// <summary>
        /// Place defaults to the zero vector. The type is set to Node so that MatchesType(Node)
        /// succeeds.
        /// </summary>
        public NetNode(string id, Vector3 place = default(Vector3)) : base(id)
        {
            this._place = place;
            this._type = NodeType.Node;
        }

        [System.Xml.Serialization.XmlElement]
        public string ParentId
        {
            get
            {
                return this._idParent;
            }
            set
            {
                this._idParent = value;
            }
        }

        [System.Xml.Serialization.XmlElement]
        public string NetId
        {
            get
            {
                return this._idNet;
            }
            set
            {
                this._idNet = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Geometry.WaterSurface ParentPage
        {
            get
            {
                return _page;
            }
            set
            {
                this._page = value;
            }
        }

        [System.Xml.Serialization.XmlElement]
        public Vector3 Place
        {
            get
            {
                return _place;
            }
            set
            {
                _place = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Vector2 Place2D
        {
            get
            {
                // The position is projected onto XY and Z is dropped, so (1,2,3) gives (1,2).
                return new Vector2(this._place.X, this._place.Y);
            }
        }
    }
}
