using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ValviVan.Collections;
using ValviVan.GaltaRa;

namespace Geometry
{
    /// <summary>
    /// The objects of a scene with their connections and links. The list holds the top objects;
    /// it is enumerated and searched with their satellites, each after the object it hangs on, so
    /// that every object is drawn, picked and found. The list builds each object on its device,
    /// builds it again when a change asks for it, keeps the selection, and is written to and read
    /// from a scene file as its top objects and connections.
    /// </summary>
    public sealed class SceneObjectList : ICollection<SceneObject>, IXmlSerializable, IDisposable
    {
        public delegate void SelectionChangedEventHandler();
        public delegate void LastSelectedObjectMatrixChangedEventHandler(ISceneObject2 obj);
        public delegate void SelectionChangedHandler(SceneObject obj);

        private static XmlSerializer _objectSerializer;
        private static XmlSerializer _connectionSerializer;

        private readonly List<SceneObject> _items = new List<SceneObject>();
        private GraphicsDevice _device;
        private bool _isLoading;

        public event SelectionChangedEventHandler SelectionChanged;
        public event LastSelectedObjectMatrixChangedEventHandler OnLastSelectedObjectMatrixChanged;

        /// <summary>
        /// Raised when a load ends, that is when IsLoading goes back to false.
        /// </summary>
        public event SceneEvents.SceneObjectsChangedHandler OnLoaded;

        public SceneObjectList() : this(null)
        {
        }

        public SceneObjectList(ISceneObject scene)
        {
            Connections = new Dictionary<string, Connection>();
            NetVisioModels = new NetVisioModelSettings(this);
        }

        public Dictionary<string, Connection> Connections { get; private set; }

        public NetVisioModelSet NetVisioModels { get; private set; }

        public GraphicsDevice Device
        {
            get { return _device; }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                bool ended = _isLoading && !value;
                _isLoading = value;
                if (ended && OnLoaded != null)
                    OnLoaded(null);
            }
        }

        public int Count
        {
            get { return All.Count(); }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// The object with this id, or null.
        /// </summary>
        public SceneObject this[string id]
        {
            get { return All.FirstOrDefault(item => item.Id == id); }
        }

        /// <summary>
        /// Builds every object on the device, which the list keeps for objects added later.
        /// </summary>
        public void Init(GraphicsDevice device)
        {
            if (_device != device && device != null)
                device.DeviceReset += OnDeviceReset;
            _device = device;
            foreach (SceneObject item in _items)
                AttachTree(item);
            NetVisioModels.Init(device);
        }

        /// <summary>
        /// Adds a top object, or puts it in the place of the top object with its id.
        /// </summary>
        public void Add(SceneObject item)
        {
            if (item == null)
                return;
            int index = _items.FindIndex(other => other.Id != null && other.Id == item.Id);
            if (index < 0)
                _items.Add(item);
            else
            {
                Unhook(_items[index]);
                _items[index] = item;
            }
            Hook(item);
            AttachTree(item);
            OnChanged();
        }

        /// <summary>
        /// Removes a top object, or a satellite from the object it hangs on.
        /// </summary>
        public bool Remove(SceneObject item)
        {
            var parent = item == null ? null : item.Parent as SceneObject;
            if (!_items.Remove(item) && !(parent != null && Contains(parent) && parent.Satellites.Remove(item)))
                return false;
            Unhook(item);
            OnChanged();
            return true;
        }

        public bool Remove(string id)
        {
            SceneObject item = this[id];
            return item != null && Remove(item);
        }

        public bool RemoveById(string id)
        {
            return Remove(id);
        }

        public bool ContainsKey(string id)
        {
            return this[id] != null;
        }

        public bool Contains(SceneObject item)
        {
            return All.Contains(item);
        }

        public void Clear()
        {
            foreach (SceneObject item in _items)
                Unhook(item);
            _items.Clear();
            Connections.Clear();
            NetVisioModels.Clear();
            OnChanged();
        }

        public void CopyTo(SceneObject[] array, int arrayIndex)
        {
            All.ToList().CopyTo(array, arrayIndex);
        }

        public IEnumerator<SceneObject> GetEnumerator()
        {
            return All.GetEnumerator();
        }

        private IEnumerable<SceneObject> All
        {
            get { return _items.SelectMany(Tree); }
        }

        private static IEnumerable<SceneObject> Tree(SceneObject item)
        {
            return new[] { item }.Concat(item.Satellites.SelectMany(Tree));
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region Selection

        public void SelectSceneObject(SceneObject obj, bool select)
        {
            if (obj == null)
                return;
            obj.Selected = select;
            if (select && OnLastSelectedObjectMatrixChanged != null)
                OnLastSelectedObjectMatrixChanged(obj);
            NetVisioModels.ApplyAnimation();
        }

        public void SelectObject(SceneObject obj, bool select)
        {
            SelectSceneObject(obj, select);
        }

        /// <summary>
        /// Unselects every object; with notify false only the objects' own events are raised.
        /// </summary>
        public void UnselectAll(bool notify)
        {
            foreach (SceneObject item in All.Where(item => item.Selected).ToList())
                item.Selected = false;
            NetVisioModels.ApplyAnimation();
            if (notify)
                OnChanged();
        }

        public void ResetSelection(bool notify)
        {
            UnselectAll(notify);
        }

        public List<SceneObject> GetSelectedObjects()
        {
            return All.Where(item => item.IsSelected).ToList();
        }

        public List<SceneObject> GetSelected()
        {
            return GetSelectedObjects();
        }

        #endregion

        /// <summary>
        /// The pulses along the links moved on: the scenes showing this list draw again.
        /// </summary>
        public void ForwardParticle()
        {
            OnChanged();
        }

        public void Dispose()
        {
            foreach (SceneObject item in _items)
                item.Dispose();
            NetVisioModels.Dispose();
        }

        private void Attach(SceneObject item)
        {
            if (_device != null)
                item.Attach(_device);
        }

        private void AttachTree(SceneObject item)
        {
            Attach(item);
            foreach (SceneObject satellite in item.Satellites)
                AttachTree(satellite);
        }

        /// <summary>
        /// Follows the object and, through its satellites, every object that hangs on it.
        /// </summary>
        private void Hook(SceneObject item)
        {
            item.PropertyChanged += OnPropertyChanged;
            item.SelectionChanged += OnSelectionChanged;
            item.Satellites.ItemAdded += OnSatelliteAdded;
            foreach (SceneObject satellite in item.Satellites)
                Hook(satellite);
        }

        private void Unhook(SceneObject item)
        {
            item.PropertyChanged -= OnPropertyChanged;
            item.SelectionChanged -= OnSelectionChanged;
            item.Satellites.ItemAdded -= OnSatelliteAdded;
            foreach (SceneObject satellite in item.Satellites)
                Unhook(satellite);
        }

        private void OnSatelliteAdded(ISceneObject2 sender, ISceneObject2 item)
        {
            var satellite = (SceneObject)item;
            Hook(satellite);
            AttachTree(satellite);
            OnChanged();
        }

        private void OnPropertyChanged(SceneObject obj, bool prepareAgain)
        {
            if (prepareAgain)
                Attach(obj);
            OnChanged();
        }

        private void OnSelectionChanged(SceneObject obj)
        {
            OnChanged();
        }

        private void OnDeviceReset(object sender, EventArgs e)
        {
            foreach (SceneObject item in All)
                item.OnDeviceReset(_device);
        }

        private void OnChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged();
        }

        #region XML

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the objects and then the connections; the links are laid again from the
        /// connections whose two ends were read.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
                return;
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                if (reader.LocalName == "Connection")
                {
                    var connection = (Connection)ConnectionSerializer.Deserialize(reader);
                    Connections[connection.Id] = connection;
                }
                else
                    Add((SceneObject)ObjectSerializer.Deserialize(reader));
            }
            reader.ReadEndElement();
            NetVisioModels.BuildLinks();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (SceneObject item in _items)
                ObjectSerializer.Serialize(writer, item);
            foreach (Connection connection in Connections.Values)
                ConnectionSerializer.Serialize(writer, connection);
        }

        private static XmlSerializer ObjectSerializer
        {
            get { return _objectSerializer ?? (_objectSerializer = new XmlSerializer(typeof(SceneObject))); }
        }

        private static XmlSerializer ConnectionSerializer
        {
            get { return _connectionSerializer ?? (_connectionSerializer = new XmlSerializer(typeof(Connection))); }
        }

        #endregion
    }
}
