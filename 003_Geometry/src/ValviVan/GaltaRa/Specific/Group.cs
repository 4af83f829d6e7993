/*
 * Acts as a container scene object that forwards its selection and colour to its satellites and
 * takes its hit depth and bounds from them. The constructor that takes a location and an angle
 * also marks every satellite added afterwards as not selectable, so in that case children are
 * picked through the group. The other two constructors do not subscribe to ItemAdded.
 */
using System.Drawing;
using System.Collections.Generic;
using SlimDX;
using Geometry;

namespace ValviVan.GaltaRa.Specific
{
    /******************************************************************************
     * THIS IS GROUP IMAGE
     ******************************************************************************/
    [System.Serializable]
    public sealed class Group : SceneObject
    {
        #region constructor(s)...
        /*************************************************************
         /* Constructors
         /*************************************************************/
        public Group()
            : base()
        {
        }
        public Group(string id)
            : base()
        {
            _id = id;
        }
        public Group(string id, Vector3 location, Vector3 angle)
            : base()
        {
            _id = id; _location = location; _angle = angle;

            // The handler runs only for items added after this constructor. Satellites that were
            // already present keep their current IsSelectable value.
            _satellites.ItemAdded += delegate(ISceneObject2 sender, ISceneObject2 item)
            {
                item.IsSelectable = false;
            };
        }
        #endregion

        #region public members...
        /*************************************************************
         /* Public
         /*************************************************************/
        internal override bool Selected
        {
            set
            {
                _selected = value;

                //select children
                SelectSatellites(value);

                // Children are updated before the event fires, so listeners see the whole group
                // already in its new state.
                OnSelectionChanged();
            }
            get
            {
                return _selected;
            }
        }



        [System.Xml.Serialization.XmlElement]
        public override Color Color
        {
            set
            {
                _color = value;

                // Only the satellites present now receive the colour. Satellites added later keep
                // their own colour.
                foreach (ISceneObject2 satellite in _satellites)
                    satellite.Color = _color;
            }
            get
            {
                return _color;
            }
        }
        #endregion

        #region private members...
        /*************************************************************
         /* Private
         /*************************************************************/
        private void SelectSatellites(bool selected)
        {
            foreach (object item in Satellites)
            {
                // The as cast silently skips satellites that are not SceneObject. By contrast, the
                // foreach in MeasureDistance casts each satellite directly and would throw on such
                // an item.
                SceneObject sceneObject = item as SceneObject;
                if (sceneObject != null)
                    sceneObject.Selected = selected;
            }
        }
        #endregion

        #region public methods...
        public override float MeasureDistance(GraphicsDevice device, int x, int y)
        {
            List<DepthEntry> hits = new List<DepthEntry>();

            // Check all satellites
            foreach (SceneObject satellite in _satellites)
            {
                // A value of -1 means no hit, both when a child returns it and when this method
                // returns it.
                float depth = satellite.MeasureDistance(device, x, y);
                if (depth != -1)
                    hits.Add(new DepthEntry(depth, satellite));
            }

            // No hits..
            if (hits.Count <= 0) return -1;

            // Sort the collection and return the closest hit
            hits.Sort();
            // Which entry comes first is decided by how DepthEntry compares.
            return hits[0].Depth;
        }


        // return the bounding boundaries for the object
        public override SlimDX.BoundingBox GetBoundingBox(bool includeSatellites, bool recursive)
        {
            // Returns the merged boundaries of the satellites with this object
            return BoundingSphereHelper.GetBounds(Satellites, includeSatellites);
        }
        #endregion
    }
}
