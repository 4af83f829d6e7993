/*
 * Scene nodes keep a local transform built from location, Euler angles, a pivot rotation and
 * scale, plus a tree of satellites whose absolute transforms chain through their parents.
 * Invalidate rebuilds the local matrices and sets the dirty flag, which spreads to every
 * satellite; AbsoluteTransform then recomputes and caches the chain on its next read. Setters
 * raise PropertyChanged, with prepareAgain true for texture and scale changes, and Selected raises
 * SelectionChanged. The build and render steps are chains of virtual methods that hand on to one
 * another, so a subclass may override any link. Named properties live in a dictionary and reach
 * XML as PropertyEntry items restricted to a few value types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Geometry;
using ValviVan.GaltaRa.Geometric;
using ValviVan.GaltaRa.Specific;
using SlimDX;
using SlimDX.Direct3D9;
using System.Xml.Serialization;

namespace ValviVan.GaltaRa
{
    /// <summary>
    ///     PUBLIC CLASS "SceneObject"
    /// </summary>
    [Serializable, XmlInclude(typeof(Group)), XmlInclude(typeof(GeometricObject))]
    public abstract class SceneObject : IComparable<ISceneObject2>, IEquatable<ISceneObject2>, ISceneObject2, IDisposable
    {
        #region Constructors and Destructors

        protected SceneObject()
        {
            // The satellite list is created once, with this object passed in, and is never
            // replaced; the Satellites setter only fills it.
            _satellites = new SatelliteList(this);
        }

        /// <summary>
        /// Disposes each satellite, which disposes its own satellites in turn, so one call tears
        /// down the whole subtree. The foreach casts every item to SceneObject, so a satellite of
        /// any other type throws InvalidCastException.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (SceneObject sat in Satellites)
            {
                sat.Dispose();
            }
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Texture and Scale raise this with prepareAgain true; every other setter here passes
        /// false.
        /// </summary>
        protected internal delegate void PropertyChangedHandler(SceneObject obj, bool prepareAgain);

        #endregion

        #region Public Events

        protected internal event PropertyChangedHandler PropertyChanged;

        protected internal event SceneObjectList.SelectionChangedHandler SelectionChanged;

        protected void OnPropertyChanged()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, false);
            }
        }

        protected void OnPropertyChanged(bool prepareAgain)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, prepareAgain);
            }
        }

        protected void OnSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this);
            }
        }

        #endregion

        #region Fields

        protected Vector3 _absoluteLocation;

        protected Matrix _absoluteTransfrom;

        protected Vector3 _angle;

        protected bool _autoDeleteTexture;

        protected string _id;

        /// <summary>
        /// A sentinel meaning "no colour set"; the Color setter leaves the transparency flag alone
        /// when given this value.
        /// </summary>
        [XmlIgnore]
        public static Color NoColor = Color.Empty;

        protected Vector3 _location;

        protected string _name;

        protected internal ISceneObject2 _parent;

        protected Vector3 _pivot;

        protected Vector3 _pivotAngle;

        protected SatelliteList _satellites;

        protected int _selectCounter;

        protected bool _selected;

        protected Texture _texture;

        protected string _textureFile;

        protected bool _isTransparent;

        #endregion

        #region Properties

        /// <summary>
        ///     Optimalization
        /// </summary>
        [XmlIgnore]
        public bool IsDirty
        {
            get { return _isDirty; }
            // Setting the flag walks every descendant through their own setters, because an
            // absolute transform depends on all ancestors. Clearing it spreads down the same way.
            set
            {
                _isDirty = value;
                foreach (SceneObject child in Satellites)
                    child.IsDirty = _isDirty;
            }
        }

        [XmlIgnore]
        public Texture Texture
        {
            get { return _texture; }
            set
            {
                _texture = value;
                OnPropertyChanged(true);
            }
        }

        [XmlIgnore]
        internal virtual bool Selected
        {
            get { return _selected; }
            // SelectionChanged is raised on every assignment, even when the value does not change.
            set
            {
                _selected = value;
                OnSelectionChanged();
            }
        }

        #endregion
        
        #region Fields

        [XmlAttribute]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _label;

        private bool _wireFrame;

        #endregion

        #region Public Properties

        [XmlAttribute]
        public bool WireFrame
        {
            get { return _wireFrame; }
            set
            {
                _wireFrame = value;
                OnPropertyChanged();
            }
        }

        [XmlIgnore]
        public float Area
        {
            // Width times height of the bounds, with satellites and invisible parts included;
            // depth is ignored. For a box from (0,0,0) to (2,3,5) the area is 2*3 = 6. The base
            // GetBounds returns a box with both corners at zero, so the area is 0 unless a
            // subclass overrides it.
            get
            {
                BoundingBox box = GetBoundingBox(true, true);
                return (box.Maximum.X - box.Minimum.X)*(box.Maximum.Y - box.Minimum.Y);
            }
        }
        [XmlIgnore]
        public ISceneObject2 NetParent { get; set; }

        [XmlElement(Type = typeof(ColorRecord))]
        public virtual Color Color
        {
            get { return _color; }
            // Alpha below 255 marks the object transparent: A = 128 sets the flag, A = 255 clears
            // it, and NoColor keeps whatever flag was there.
            set
            {
                if (value != NoColor)
                {
                    _isTransparent = value.A < 255;
                }

                _color = value;
                OnPropertyChanged();
            }
        }

        [XmlIgnore]
        public virtual bool IsTransparent
        {
            // A selected object counts as transparent even when its colour is opaque, so CompareTo
            // sorts it among the transparent ones.
            get
            {
                if (_isTransparent)
                {
                    return true;
                }

                return IsSelected;
            }
        }

        [XmlIgnore]            
        public virtual int SelectConter
        {
            get { return _selectCounter; }
            set { _selectCounter = value; }
        }

        [XmlElement]
        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                OnPropertyChanged();
            }
        }

        [XmlIgnore]
        public bool IsSelected
        {
            get { return _selected; }
        }

        [XmlAttribute]
        public virtual bool IsSelectable
        {
            get { return _isSelectable; }
            set
            {
                _isSelectable = value;
                OnPropertyChanged();
            }
        }

        [XmlAttribute]
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                OnPropertyChanged();
            }
        }

        [XmlElement]
        public virtual Vector3 Location
        {
            get { return _location; }
            // Invalidate runs before the event, so handlers already see the rebuilt local matrices
            // and dirty descendants. The other three transform setters below follow the same
            // order.
            set
            {
                _location = value;
                Invalidate();
                OnPropertyChanged();
            }
        }

        [XmlElement]
        public virtual Vector3 Pivot
        {
            get { return _pivot; }
            set
            {
                _pivot = value;
                Invalidate();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The components are passed to Matrix.RotationX, RotationY and RotationZ, so they are
        /// radians.
        /// </summary>
        [XmlElement]
        public virtual Vector3 Angle
        {
            get { return _angle; }
            set
            {
                _angle = value;
                Invalidate();
                OnPropertyChanged();
            }
        }

        [XmlElement]
        public virtual Vector3 PivotAngle
        {
            get { return _pivotAngle; }
            set
            {
                _pivotAngle = value;
                Invalidate();
                OnPropertyChanged();
            }
        }

        [XmlIgnore]
        public virtual Vector3 AbsolutePivot
        {
            // Pivot is taken as a local point and carried through the whole absolute transform.
            get { return Vector3.TransformCoordinate(_pivot, AbsoluteTransform); }
        }

        [XmlIgnore]
        public virtual Vector3 AbsoluteLocation
        {
            get
            {
                // The location is recomputed only while the dirty flag is still set. Reading
                // AbsoluteTransform clears that flag and recomputes the location with it.
                if (_isDirty)
                    _absoluteLocation = Vector3.TransformCoordinate(Vector3.Zero, AbsoluteTransform);

                return _absoluteLocation;
            }
        }

        [XmlElement]
        public virtual Vector3 Scale
        {
            get { return _scale; }
            set
            {
                _scale = value;
                OnPropertyChanged(true);
            }
        }

        [XmlAttribute]
        public virtual string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged();
            }
        }

        [XmlAttribute]
        public virtual string Tag { get; set; }

        [XmlIgnore]
        public virtual Matrix AbsoluteTransform
        {
            get
            {
                // The cache depends only on this object's flag; it stays correct because dirtying
                // an ancestor also dirties this object through IsDirty.
                if (!_isDirty)
                    return _absoluteTransfrom;

                // The walk starts with this object's full LocalTransform and multiplies in each
                // ancestor's matrix without scale, nearest parent first. With row vectors a point
                // goes through the child's transform before the parent's, and ancestors' scales do
                // not reach this transform.
                ISceneObject2 parent = this;
                Matrix cumulateTransform = LocalTransform;
                while ((parent = parent.Parent) != null)
                    cumulateTransform *= parent.LocalTransformWithoutScale;

                _absoluteTransfrom = cumulateTransform;
                _absoluteLocation = Vector3.TransformCoordinate(Vector3.Zero, cumulateTransform);
                // The location is cached together with the transform, so AbsoluteLocation needs no
                // second pass.
                _isDirty = false;
                return _absoluteTransfrom;
            }
        }

        [XmlIgnore]
        public virtual Vector3 AbsoluteScale
        {
            get
            {
                // Componentwise product of the scales along the chain, recomputed on every read.
                // Own (2,1,1) under a parent of (3,2,1) gives (6,2,1).
                ISceneObject2 parent = this;
                Vector3 cumulateScale = _scale;
                while ((parent = parent.Parent) != null)
                {
                    cumulateScale.X *= parent.Scale.X;
                    cumulateScale.Y *= parent.Scale.Y;
                    cumulateScale.Z *= parent.Scale.Z;
                }

                return cumulateScale;
            }
        }

        [XmlIgnore]
        public virtual Vector3 AbsoluteAngle
        {
            get
            {
                // Angles are simply added along the chain, component by component; own (0.1,0,0)
                // under a parent of (0.2,0,0.5) gives (0.3,0,0.5). This is not a composed
                // rotation, and nothing is cached.
                ISceneObject2 parent = this;
                var cumulateAngle = Angle;
                while ((parent = parent.Parent) != null)
                    cumulateAngle += parent.Angle;

                return cumulateAngle;
            }
        }

        [XmlIgnore]
        public virtual Matrix LocalTransform
        {
            get { return _localTransform; }
        }

        [XmlIgnore]
        public virtual Matrix LocalTransformWithoutScale
        {
            get { return _localTransformWithoutScale; }
        }

        [XmlIgnore]
        public ISceneObject2 Parent
        {
            get { return _parent; }
            // The first assignment only stores the parent and does not add this object to its
            // satellites. Later moves to a different non-null parent remove this object by Id from
            // the old list and add it to the new one; assigning null once a parent is set is
            // ignored.
            set
            {
                //Prvotni nastavení rodiče
                if (_parent == null)
                {
                    _parent = value;
                    return;
                }

                //pokud je dítětem stejného rodiče, není co řešit
                if (value == Parent)
                    return;

                if (value != null)
                {
                    _parent.Satellites.Remove(Id);
                    _parent = value;
                    _parent.Satellites.Add(this);
                }
            }
        }

        private Matrix _localTransformWithoutScale = Matrix.Identity;

        protected bool _isSelectable = true;
        protected bool _isVisible = true;
        protected Matrix _localPivotRotation = Matrix.Identity;
        protected Matrix _localRotation = Matrix.Identity;
        protected Matrix _localScale = Matrix.Identity;
        protected Matrix _localTransform = Matrix.Identity;
        protected Matrix _localTranslation = Matrix.Identity;
        protected Dictionary<string, object> _properties = new Dictionary<string, object>();
        protected Vector3 _scale = new Vector3(1);
        protected Color _color = NoColor;
        private bool _isDirty = true;

        [XmlElement]
        public SatelliteList Satellites
        {
            get { return _satellites; }
            // The items of the given list are appended to the existing list, which is kept, and
            // the given list is then emptied, so no satellite ends up in both lists.
            set
            {
                foreach (SceneObject s in value)
                {
                    _satellites.Add(s);
                }
                value.Clear();
                OnPropertyChanged();
            }
        }

        [XmlIgnore]
        public int Transparency
        {
            get { return _color.A; }
            // The value is clamped to 0..255: 300 gives 255 and an opaque object, -5 gives 0.
            // Unlike Color, the flag is always updated. When the colour is still NoColor, the
            // result is black with the given alpha and no longer equals NoColor.
            set
            {
                _color = Color.FromArgb(_color.R, _color.G, _color.B, GeometryUtils.Clamp(value, 0, 255));
                _isTransparent = _color.A < 255;
                OnPropertyChanged();
            }
        }

        [XmlIgnore]
        public object this[string propName]
        {
            // An unknown name gives null, so a stored null and a missing entry look the same. The
            // setter adds a new name or replaces an existing value. A null name throws
            // ArgumentNullException from the dictionary.
            get
            {
                if (_properties.ContainsKey(propName))
                {
                    return _properties[propName];
                }

                return null;
            }
            set
            {
                if (_properties.ContainsKey(propName))
                {
                    _properties[propName] = value;
                }
                else
                {
                    _properties.Add(propName, value);
                }
            }
        }

        /// <summary>
        /// The named properties in XML form; values of other types than these are not written.
        /// </summary>
        [XmlArray]
        public PropertyEntry[] Properties
        {
            // A Color value is turned into a ColorRecord, because PropertyEntry.Value lists
            // ColorRecord and not Color. Values of any other type are skipped.
            get
            {
                var entries = new List<PropertyEntry>();
                foreach (KeyValuePair<string, object> property in _properties)
                {
                    object value = property.Value is Color ? (ColorRecord)(Color)property.Value : property.Value;
                    if (value is string || value is float || value is double || value is int || value is bool || value is Vector3 || value is ColorRecord)
                        entries.Add(new PropertyEntry { Key = property.Key, Value = value });
                }
                return entries.ToArray();
            }
            // Entries are merged into the dictionary and ColorRecords are turned back into Color.
            // Names not in the array keep their current values.
            set
            {
                foreach (PropertyEntry entry in value)
                    this[entry.Key] = entry.Value is ColorRecord ? (Color)(ColorRecord)entry.Value : entry.Value;
            }
        }

        #endregion

        #region Public Methods and Operators

        public virtual void Attach(GraphicsDevice device)
        {
            // Invalidate runs first, so the local matrices and the dirty flag are current before
            // the build chain reads AbsoluteTransform.
            Invalidate();
            DoPlot(device);
        }

        // The build step goes by several names in the subclasses; each name hands on to the next,
        // so every override is reached and each base call ends at Reset.
        public virtual void DoPlot(GraphicsDevice device) { Build(device); }
        public virtual void Build(GraphicsDevice device) { Rebuild(device); }
        public virtual void Rebuild(GraphicsDevice device) { WriteVertices(device); }
        public virtual void WriteVertices(GraphicsDevice device) { Reset(device); }
        /// <summary>
        /// The end of the build chain; the base does nothing.
        /// </summary>
        public virtual void Reset(GraphicsDevice device) { }

        /// <summary>
        /// Called for every object of a list when its device has been reset.
        /// </summary>
        public virtual void OnDeviceReset(GraphicsDevice device) { }

        /// <summary>
        /// Returns the distance from PickDistance; the base gives -1 for any point.
        /// </summary>
        public virtual float MeasureDistance(GraphicsDevice device, int x, int y)
        {
            return PickDistance(device, x, y);
        }

        public virtual float PickDistance(GraphicsDevice device, int x, int y)
        {
            return -1f;
        }

        /// <summary>
        /// Both overloads end in GetBounds, which returns a box with both corners at zero unless
        /// overridden.
        /// </summary>
        public virtual BoundingBox GetBoundingBox(bool includeSatellites, bool includeInvisible = true)
        {
            return GetBounds(includeSatellites, includeInvisible);
        }

        public virtual BoundingBox GetBounds(bool includeSatellites, bool includeInvisible = true)
        {
            return new BoundingBox();
        }

        public virtual BoundingBox GetBoundingBox(Func<ISceneObject2, bool> filter, bool includeInvisible = true)
        {
            return GetBounds(filter, includeInvisible);
        }

        public virtual BoundingBox GetBounds(Func<ISceneObject2, bool> filter, bool includeInvisible = true)
        {
            return new BoundingBox();
        }

        /// <summary>
        /// Both overloads end in SetTexture, which does nothing in the base.
        /// </summary>
        public virtual void LoadTexture(string textureFile, bool autoDeleteTexture)
        {
            SetTexture(textureFile, autoDeleteTexture);
        }

        public virtual void LoadTexture(Image image)
        {
            SetTexture(image);
        }

        public virtual void SetTexture(string textureFile, bool autoDeleteTexture)
        {
        }

        public virtual void SetTexture(Image image)
        {
        }

        /// <summary>
        /// Goes through FindNearestVertex, which returns null unless overridden.
        /// </summary>
        public virtual Vector3? PickPoint(GraphicsDevice device, Vector3 absoluteBeamVector, bool absoluteVertices = false)
        {
            return FindNearestVertex(device, absoluteBeamVector, absoluteVertices);
        }

        public virtual Vector3? FindNearestVertex(GraphicsDevice device, Vector3 absoluteBeamVector, bool absoluteVertices = false)
        {
            return null;
        }

        /// <summary>
        /// Uses the inverse of the absolute transform, so ToLocal(ToWorld(p)) gives back p up to
        /// rounding when that transform is invertible.
        /// </summary>
        public Vector3 ToLocal(Vector3 point)
        {
            return Vector3.TransformCoordinate(point, Matrix.Invert(AbsoluteTransform));
        }

        public Vector3 ToWorld(Vector3 point)
        {
            return Vector3.TransformCoordinate(point, AbsoluteTransform);
        }

        public virtual void SetStyle(GraphicsDevice device, RenderOptions options)
        {            
                // Only an unselected object writes its own alpha; a selected one keeps whatever
                // DiffuseAlpha the device already has. A = 128 gives about 0.502, and NoColor (A =
                // 0) gives 0.
                if (!Selected)
                    device.DiffuseAlpha = _color.A / 255F;
                // The absolute transform is multiplied onto the device's current world matrix
                // rather than replacing it, so it builds on whatever world matrix the device holds
                // on entry.
                device.WorldTransform = AbsoluteTransform*device.WorldTransform;
                // Blending is switched on whenever the alpha is below 1, whether the alpha came
                // from this object or was left on the device.
                device.AlphaBlending = device.DiffuseAlpha < 1;
                device.PolygonFillMode = WireFrame
                    ? FillMode.Wireframe
                    : FillMode.Solid;
        }

        // The state before drawing goes by several names as well: PaintBeforeSatellites hands on
        // to ExportState, ExportState to BeginRender and BeginRender to SetStyle.
        public virtual void PaintBeforeSatellites(GraphicsDevice device, RenderOptions options) { ExportState(device, options); }
        public virtual void ExportState(GraphicsDevice device, RenderOptions options) { BeginRender(device, options); }
        public virtual void BeginRender(GraphicsDevice device, RenderOptions options) { SetStyle(device, options); }

        public virtual void UpdateStyle(GraphicsDevice device, RenderOptions options)
        {
            Draw(device, options);
        }

        // Drawing: UpdateStyle, Draw, DoDraw and Render are one step under the names the callers use.
        public virtual void Draw(GraphicsDevice device, RenderOptions options) { DoDraw(device, options); }
        public virtual void DoDraw(GraphicsDevice device, RenderOptions options) { Render(device, options); }
        /// <summary>
        /// The base order is fixed: the state step ends in SetStyle and runs before the after step
        /// ends in Bind.
        /// </summary>
        public virtual void Render(GraphicsDevice device, RenderOptions options)
        {
            PaintBeforeSatellites(device, options);
            PaintAfterSatellites(device, options);
        }

        // After drawing: PaintAfterSatellites hands on to ImportState, ImportState to DrawChildren
        // and DrawChildren to Bind. The satellites are drawn by the scene, which walks them in its
        // object list.
        public virtual void PaintAfterSatellites(GraphicsDevice device, RenderOptions options) { ImportState(device, options); }
        public virtual void ImportState(GraphicsDevice device, RenderOptions options) { DrawChildren(device, options); }
        public virtual void DrawChildren(GraphicsDevice device, RenderOptions options) { Bind(device, options); }

        /// <summary>
        /// Selects the device's VertexDeclarationPCNT for the draws that follow and sets the fixed
        /// vertex format to None.
        /// </summary>
        public virtual void Bind(GraphicsDevice device, RenderOptions options)
        {
            device.InternalDevice.VertexDeclaration = device.VertexDeclarationPCNT;
            device.InternalDevice.VertexFormat = VertexFormat.None;
        }

        /// <summary>
        /// Opaque objects sort before transparent ones, and within each group by ascending absolute
        /// Z. An opaque object at Z = 5 comes before a transparent one at Z = 1.
        /// </summary>
        public virtual int CompareTo(ISceneObject2 other)
        {
            if (IsTransparent && !other.IsTransparent)
            {
                return 1;
            }

            if (!IsTransparent && other.IsTransparent)
            {
                return -1;
            }

            return AbsoluteLocation.Z.CompareTo(other.AbsoluteLocation.Z);
        }

        /// <summary>
        /// Two distinct objects are equal when their Ids match; Id must not be null, or Id.Equals
        /// throws.
        /// </summary>
        public virtual bool Equals(ISceneObject2 other)
        {
            if (ReferenceEquals(this, other))
                return true;

            return Id.Equals(other.Id);
        }

        #endregion

        #region Methods

        public virtual void Invalidate()
        {
            // Dirtying comes first and spreads to all satellites, so their cached absolute
            // transforms are recomputed on the next read.
            IsDirty = true;
            _localScale = Matrix.Scaling(_scale);

            _localTranslation = Matrix.Translation(_location);

            // A zero angle skips the multiplication. Otherwise, with row vectors, the rotation
            // applies X first, then Y, then Z.
            if (_angle != Vector3.Zero)
                _localRotation = Matrix.RotationX(_angle.X)*Matrix.RotationY(_angle.Y)*Matrix.RotationZ(_angle.Z);
            else
                _localRotation = Matrix.Identity;

            // Moves the pivot to the origin, rotates by PivotAngle and moves back, which rotates
            // about the pivot point. A zero PivotAngle gives the identity.
            if (_pivotAngle != Vector3.Zero)
                _localPivotRotation = Matrix.Translation(-_pivot)*
                                      Matrix.RotationX(_pivotAngle.X)*
                                      Matrix.RotationY(_pivotAngle.Y)*
                                      Matrix.RotationZ(_pivotAngle.Z)*
                                      Matrix.Translation(_pivot);
            else
                _localPivotRotation = Matrix.Identity;

            // A point goes through rotation, then translation, then the pivot rotation, so the
            // pivot rotation acts after the object has been placed.
            _localTransformWithoutScale = _localRotation*
                                          _localTranslation*
                                          _localPivotRotation;
            // Scale comes first and is kept out of the matrix without scale, which is the one that
            // ancestors pass on to their satellites.
            _localTransform = _localScale*
                              _localTransformWithoutScale;
        }

        public virtual List<ISceneObject2> GetAllSateliteObjects()
        {
            // Depth-first walk with an explicit stack; the result starts with this object and
            // holds every descendant. Children are pushed in list order and popped in reverse, so
            // A with satellites B, C gives A, C, B. Each item is cast to SceneObject.
            var result = new List<ISceneObject2>();
            var stack = new Stack();

            stack.Push(this);
            while (0 < stack.Count)
            {
                SceneObject obj = (SceneObject) stack.Pop();
                result.Add(obj);

                foreach (ISceneObject2 sat in obj._satellites)
                {
                    stack.Push(sat);
                }
            }
            return result;
        }

        #endregion
    }

    /// <summary>
    /// One named property of a scene object as written to a scene file.
    /// </summary>
    public sealed class PropertyEntry
    {
        [XmlAttribute]
        public string Key { get; set; }

        /// <summary>
        /// XmlSerializer picks the element name from the value's runtime type, so a float 2.5 is
        /// written as a Single element. A type outside this list cannot be written, which is why
        /// Properties filters values first.
        /// </summary>
        [XmlElement("String", typeof(string))]
        [XmlElement("Single", typeof(float))]
        [XmlElement("Double", typeof(double))]
        [XmlElement("Int32", typeof(int))]
        [XmlElement("Boolean", typeof(bool))]
        [XmlElement("Vector3", typeof(Vector3))]
        [XmlElement("Color", typeof(ColorRecord))]
        public object Value { get; set; }
    }
}
