using System.Collections;
using System.Collections.Generic;
using ValviVan.GaltaRa;

namespace Geometry
{
    /// <summary>
    /// The satellites of a scene object: the objects that hang on it and move with it. Adding one
    /// makes the owner its parent.
    /// </summary>
    public sealed class SatelliteList : ICollection<SceneObject>
    {
        public delegate void ItemAddedHandler(ISceneObject2 sender, ISceneObject2 item);

        private readonly List<SceneObject> _items = new List<SceneObject>();
        private readonly SceneObject _owner;

        public event ItemAddedHandler ItemAdded;

        public SatelliteList() : this(null)
        {
        }

        public SatelliteList(SceneObject owner)
        {
            _owner = owner;
        }

        public SceneObject this[int index]
        {
            get { return _items[index]; }
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Adds the object, or puts it in the place of the satellite with its id.
        /// </summary>
        public void Add(SceneObject item)
        {
            // A null or an object already held is ignored, and no event is raised for it.
            if (item == null || _items.Contains(item))
                return;
            // A list built without an owner neither sets the parent nor marks the item dirty.
            if (_owner != null)
            {
                item._parent = _owner;
                item.IsDirty = true;
            }
            // A satellite with the same non-null Id is replaced in its place; null Ids never
            // match, so such items are always appended.
            int index = _items.FindIndex(other => other.Id != null && other.Id == item.Id);
            if (index < 0)
                _items.Add(item);
            else
                _items[index] = item;
            // Raised for a replacement too; the sender is the owner and is null for an owner-less
            // list.
            if (ItemAdded != null)
                ItemAdded(_owner, item);
        }

        /// <summary>
        /// The removed object keeps its parent.
        /// </summary>
        public bool Remove(SceneObject item)
        {
            return _items.Remove(item);
        }

        public bool Remove(string id)
        {
            return RemoveById(id);
        }

        public bool RemoveById(string id)
        {
            // A null id removes every satellite whose Id is null.
            return _items.RemoveAll(item => item.Id == id) > 0;
        }

        public void Clear()
        {
            _items.Clear();
        }

        public bool Contains(SceneObject item)
        {
            return _items.Contains(item);
        }

        public void CopyTo(SceneObject[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<SceneObject> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
