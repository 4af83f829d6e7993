/*
 * Runs a SlimDX Direct3D 9 scene in a WinForms render host: it holds the list of scene objects,
 * the device and an arcball camera, and draws the background, objects, extra models and labels on
 * each frame. Mouse events from the host drive picking by ray cast, panning with the right button
 * and centring on a double-clicked object. Selection changes and timer pulses only invalidate the
 * host, so the actual drawing happens when the host calls RenderFrame. Host must be set before
 * Device so that refreshes during device setup reach it, and InitDevice must run before any
 * rendering or mouse handling because it creates the arcball. A static counter of tied scenes
 * decides whether Dispose may release the shared object list and device.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using SlimDX;
using Direct3D = SlimDX.Direct3D9;
using Geometry;
using ValviVan.GaltaRa;
using ValviVan;

namespace ValviVan.GaltaRa
{
    [Serializable]
    [XmlRoot]
    public sealed class Scene : ISceneObject, IDisposable
    {
        /// <summary>
        /// Shared by every Scene: counts scenes that took over another scene's object list while
        /// able to be tied, and guards disposal of shared resources.
        /// </summary>
        private static int _tiedScenes;
        private bool _animateSelection;
        /// <summary>
        /// Set during a non-right-button drag once the pointer has moved more than 5 pixels from
        /// _startPt, so the click that ends a drag does not pick.
        /// </summary>
        private bool _bMouseMoved;
        private Vector3 _currentPt;
        private GraphicsDevice _device;
        /// <summary>
        /// World-space point under the mouse, taken at the screen depth of the world origin, which
        /// is the anchor for right-button panning.
        /// </summary>
        private Vector3 _downPt;
        /// <summary>
        /// Nesting depth of FreezeRefresh calls; kept at zero or above.
        /// </summary>
        private int _freezeCount;
        private RenderOptions _host;
        /// <summary>
        /// Object picked by the last ray cast, reused by a double click and cleared on mouse up.
        /// </summary>
        private ISceneObject2 _lastHitObject;
        private SceneObjectList _sceneObjects;
        /// <summary>
        /// Grows with every selection and is stamped onto the selected object, giving the selection
        /// order.
        /// </summary>
        private int _selectCounter;
        private Vector2 _startPt;
        private bool _showBackground;
        private readonly GradientBackground _background = new GradientBackground();
        private bool _drawLabels = true;
        private Color _labelColor = Color.GreenYellow;
        private Color _selectionColor = Color.Aqua;
        private Matrix _worldMatrix = Matrix.Identity;

        public event SceneLoadedHandler Disposed;
        #region constructors ,Dispose
        /// <summary>
        /// Subscribes to the shared pulse timer so that every pulse or stop repaints this scene;
        /// the default view angles (45, 45, 90) divided by three give the same eye vector (15, 15,
        /// 30) that InitDevice sets.
        /// </summary>
        private Scene()
        {
            PulseTimer.Pulsed += new EventHandler(PulseTimer_Changed);
            PulseTimer.Stopped += new EventHandler(PulseTimer_Changed);

            _sceneObjects = new SceneObjectList(null);
            AnimateSelection = true;
            DefaultViewAngles = new Vector3(45, 45, 90);
          
            CanBeTied = false;
        }
        /// <summary>
        /// Host is assigned before Device because InitDevice ends by setting ShowBackground, whose
        /// Refresh needs the host.
        /// </summary>
        public Scene(RenderOptions host, GraphicsDevice device)
            : this()
        {
            Host = host;
            Device = device;
        }

        /// <summary>
        /// Sets the shared tie count back to zero, after which any scene's Dispose releases its
        /// list and device again.
        /// </summary>
        public static void ResetTiedScenes()
        {
            _tiedScenes = 0;
        }

        /// <summary>
        /// A null device throws ArgumentException. Initialises the object list and the optional
        /// extra models on the device, hooks the list's selection events, creates the arcball with
        /// its starting eye and reference vectors and attaches the background.
        /// </summary>
        public bool InitDevice(GraphicsDevice device)
        {
            if (device == null)
                throw new ArgumentException("Device");

            _device = device;
            _sceneObjects.Init(_device);
            if (_sceneObjects.NetVisioModels != null)
                _sceneObjects.NetVisioModels.Init(_device);
            _sceneObjects.SelectionChanged += new SceneObjectList.SelectionChangedEventHandler(OnSceneObjectSelectionChanged);
            _sceneObjects.OnLastSelectedObjectMatrixChanged += new SceneObjectList.LastSelectedObjectMatrixChangedEventHandler(OnObjectSelected);
            ArcBall = new ArcBallController(this)
            {
                EyeVector = new Vector3(15, 15, 30),
                ReferenceVector = new Vector3(-GeometryUtils.PiOver2, 0, 0)
            };
            _background.Attach(_device);
            ShowBackground = true;
            return true;
        }

        /// <summary>
        /// Wires every mouse handler and the resize handler to the given host.
        /// </summary>
        private void Host_Init(RenderOptions host)
        {
            _host = host;
            _host.MouseDown += new MouseEventHandler(host_MouseDown);
            _host.MouseUp += new MouseEventHandler(host_MouseUp);
            _host.MouseMove += new MouseEventHandler(host_MouseMove);
            _host.MouseClick += new MouseEventHandler(host_MouseClick);
            _host.MouseDoubleClick += new MouseEventHandler(host_MouseDoubleClick);
            _host.SizeChanged += new EventHandler(host_SizeChanged);
        }

        void host_SizeChanged(object sender, EventArgs e)
        {
            // The background is attached again to the device after a resize before the host is
            // invalidated.
            if (ShowBackground && _background != null && _device != null)
                _background.Attach(_device);
            Refresh();
        }
        #endregion

        #region properties
        [XmlIgnore]
        public Direct3D.Viewport Viewport
        {
            // Built fresh on each read from the host's current client size, covering the whole
            // client area with depth from 0 to 1.
            get
            {
                var viewport = new Direct3D.Viewport();
                viewport.X = 0;
                viewport.Y = 0;
                viewport.Width = _host.ClientSize.Width;
                viewport.Height = _host.ClientSize.Height;
                viewport.MinZ = 0;
                viewport.MaxZ = 1;

                return viewport;
            }
        }

        [XmlAttribute]
        public bool ShowBackground
        {
            get
            {
                return _showBackground;
            }
            // Reattaches the background whenever a device exists, whether it is being shown or
            // hidden, then asks for a repaint.
            set
            {
                _showBackground = value;
                if (_background != null && _device != null)
                    _background.Attach(_device);
                Refresh();
            }
        }

        [XmlIgnore]
        public bool CanBeTied { get; set; }
        [XmlIgnore]
        public RenderOptions Host
        {
            get
            {
                return _host;
            }
            set
            {
                Host_Init(value);
            }
        }
       
        [XmlIgnore]
        public GraphicsDevice Device
        {
            get
            {
                return _device;
            }
            set
            {
                InitDevice(value);
            }
        }
       
        [XmlElement(Type = typeof(ColorRecord))]
        public Color ColorBackgroundTopLeft
        {
            get
            {
                return _background.TopLeftColor;
            }
            // Each corner colour setter stores the colour in the background, reattaches it to the
            // device and repaints.
            set
            {
                _background.TopLeftColor = value;
                if (_background != null)
                    _background.Attach(_device);
                Refresh();
            }
        }
        [XmlElement(Type = typeof(ColorRecord))]
        public Color ColorBackgroundTopRight
        {
            get
            {
                return _background.TopRightColor;
            }
            set
            {
                _background.TopRightColor = value;
                if (_background != null)
                    _background.Attach(_device);
                Refresh();
            }
        }
        [XmlElement(Type = typeof(ColorRecord))]
        public Color ColorBackgroundBottomRight
        {
            get
            {
                return _background.BottomRightColor;
            }
            set
            {
                _background.BottomRightColor = value;
                if (_background != null)
                    _background.Attach(_device);
                Refresh();
            }
        }
        [XmlElement(Type = typeof(ColorRecord))]
        public Color ColorBackgroundBottomLeft
        {
            get
            {
                return _background.BottomLeftColor;
            }
            set
            {
                _background.BottomLeftColor = value;
                if (_background != null)
                    _background.Attach(_device);
                Refresh();
            }
        }                            

        [XmlAttribute]
        public bool AnimateSelection
        {
            get
            {
                return _animateSelection;
            }
            // Turning animation on starts the pulse timer only if at least one object is already
            // selected; turning it off stops the timer if it is running. With an empty list
            // nothing starts.
            set
            {
                _animateSelection = value;
                if (_animateSelection)
                {
                    foreach (SceneObject sceneObj in SceneObjects)
                        if (sceneObj.Selected)
                        {
                            PulseTimer.Start();
                            break;
                        }

                }
                else
                    if (!PulseTimer.IsStopped)
                        PulseTimer.Stop();
            }
        }
        [XmlAttribute]
        public bool DrawLabels
        {
            get { return _drawLabels; }
            set
            {
                _drawLabels = value;
                Refresh();
            }
        }
        [XmlElement(Type = typeof(ColorRecord))]
        public Color LabelColor
        {
            get { return _labelColor; }
            set
            {
                _labelColor = value;
                Refresh();
            }
        }
        [XmlElement(Type = typeof(ColorRecord))]
        public Color SelectionColor
        {
            get { return _selectionColor; }
            set
            {
                _selectionColor = value;
                Refresh();
            }
        }
      
        [XmlElement]
        public SceneObjectList SceneObjects 
        {
            get { return _sceneObjects; }
            // The new list gets this scene's selection handlers; a null list is stored as is and
            // only triggers a repaint.
            set
            {
                _sceneObjects = value;
                if (_sceneObjects != null)
                {
                    _sceneObjects.SelectionChanged += new SceneObjectList.SelectionChangedEventHandler(OnSceneObjectSelectionChanged);
                    _sceneObjects.OnLastSelectedObjectMatrixChanged += new SceneObjectList.LastSelectedObjectMatrixChangedEventHandler(OnObjectSelected);
                }
                Refresh();
            }
        }
        [XmlIgnore]
        public ArcBallController ArcBall { get; private set; }
        [XmlIgnore]
        public Matrix WorldMatrix
        {
            get { return _worldMatrix; }
            set { _worldMatrix = value; }
        }
        [XmlElement]
        public Vector3 DefaultViewAngles { get; set; }
        #endregion
        #region mouse events

        /// <summary>
        /// Prefers the object hit by the last ray cast and casts a new ray only if there is none.
        /// The world is translated so that the centre of that object's bounding box comes to the
        /// origin; with no object the world goes back to identity.
        /// </summary>
        void host_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ISceneObject2 lastClickedObject = _lastHitObject;
            if (lastClickedObject==null)
                lastClickedObject=RayCast(e.X, e.Y);
           
            if (lastClickedObject == null)
            {
                _worldMatrix = Matrix.Identity;
            }
            else
            {
                BoundingBox box = lastClickedObject.GetBoundingBox(false, true);
                Vector3 center = box.Minimum + (box.Maximum - box.Minimum) / 2;
                _worldMatrix = Matrix.Translation(-(center));
                _sceneObjects.SelectSceneObject((SceneObject)lastClickedObject, true);
            }
            _lastHitObject = null;
            Refresh();
        }

        void host_MouseClick(object sender, MouseEventArgs e)
        {
            // Only a left click without a drag picks; any exception from picking is dropped, so
            // the click then has no effect.
            if (e.Button == MouseButtons.Left && !_bMouseMoved)
            {
                try
                {
                    RayCast(e.X, e.Y);
                }
                catch (Exception)
                {
                }
            }
        }

        private void host_MouseDown(object sender, MouseEventArgs e)
        {
            //set the view for ray casting
            UpdateViewMatrixes();
            _host.Capture = true;

            if (e.Button == MouseButtons.Right)
            {
                // The world origin is projected to find its screen depth, and the mouse point is
                // unprojected at that depth. Panning therefore moves the scene in the plane
                // through the origin facing the camera.
                Vector3 sceneCenterTrans = GeometryUtils.Project(this.Viewport, Vector3.Zero, this._device.ProjectionTransform, this._device.ViewTransform, Matrix.Identity);   //Return the vector project's center position
                _downPt = GeometryUtils.Unproject(this.Viewport, new Vector3(e.X, e.Y, sceneCenterTrans.Z), this._device.ProjectionTransform, this._device.ViewTransform, Matrix.Identity);		//Get the object space coordinates of a vector in viewport space

            }
            _startPt = new Vector2(e.X, e.Y);// It is used to the distance of dragging the SceneObject node
            _bMouseMoved = false;
        }

        private void host_MouseMove(object sender, MouseEventArgs e)
        {
            // Handles moves only while the host holds the capture taken on mouse down.
            if (_host.Capture)
            {
                UpdateViewMatrixes();
                if (e.Button == MouseButtons.Right)
                {
                    // Get the vector's projected central position
                    Vector3 sceneCenterTrans = GeometryUtils.Project(this.Viewport, Vector3.Zero, this._device.ProjectionTransform, this._device.ViewTransform, Matrix.Identity);
                    // Each move translates the world by the world-space distance between the
                    // previous and the current mouse point and then makes the current point the
                    // new anchor, so the shifts add up over the drag.
                    this._currentPt = GeometryUtils.Unproject(this.Viewport, new Vector3(e.X, e.Y, sceneCenterTrans.Z), this._device.ProjectionTransform, this._device.ViewTransform, Matrix.Identity);
                    // WorldMatrix along the mouse vector
                    _worldMatrix *= Matrix.Translation(this._currentPt - this._downPt);
                    //Set the current vector to origin vector
                    _downPt = this._currentPt;
                    Refresh();
                }
                else
                    _bMouseMoved = Vector2.Distance(_startPt, new Vector2(e.X, e.Y)) > 5;
            }
        }

        private void host_MouseUp(object sender, MouseEventArgs e)
        {
            _host.Capture = false;
            _lastHitObject = null;
        }
        #endregion
     
        #region OnXXX
        void PulseTimer_Changed(object sender, EventArgs e)
        {
            Refresh();
        }
        #endregion
        #region Methods
    
        #region Graphic Engine
        /// <summary>
        /// Clears to white before drawing, so anything left from the previous frame is gone.
        /// </summary>
        public void RenderFrame(RenderOptions target)
        {
            _device.ClearScreen(Color.White);
            RenderToHost(target);

        }
        /// <summary>
        /// Invalidates, forces the pending paint and asks the host to render, all at once.
        /// </summary>
        public void Render()
        {
            _host.Invalidate();
            _host.Update();
            _host.Render();
        }
        /// <summary>
        /// Calls pair up as true then false; an extra false is clamped to zero rather than going
        /// negative.
        /// </summary>
        public void FreezeRefresh(bool value)
        {
            _freezeCount += value ? 1 : -1;
            if (_freezeCount < 0) _freezeCount = 0;
            Refresh();
        }
        public void Refresh()
        {
            // Invalidation is suppressed while _freezeCount is 1 or more, so a nested
            // FreezeRefresh(true)/FreezeRefresh(false) pair holds back repaints until the outermost
            // release.
            if (_host != null && _freezeCount < 1)
                _host.Invalidate();
        }
        /// <summary>
        /// Fits the camera distance to the scene: omega is half of the angle between the left and
        /// right frustum planes, minus a small constant, capped at FOV/4. For example, a sphere of
        /// radius 10 with omega 0.4 radians gives 10 / tan(0.4) ≈ 23.65 units. An empty scene of
        /// radius 0 is clamped to 1. Only the eye vector's length changes, not its direction.
        /// </summary>
        public void Update()
        {
            BoundingSphere shape = BoundingSphereHelper.FromBox(GetBounds());
            // The world is moved so that the centre of the bounding sphere of all objects comes to
            // the origin, where the camera looks, before the view matrices are rebuilt from it.
            _worldMatrix = Matrix.Translation(-shape.Center);
            UpdateViewMatrixes();
            ViewFrustum frustum = new ViewFrustum(_device.ViewTransform * _device.ProjectionTransform);
            double omega = Math.PI - Math.Acos(Vector3.Dot(frustum.Left.Normal, frustum.Right.Normal)) - 0.010471975511965976;  //Solve half center angle of a triangle
            omega = Math.Min(GeometryUtils.FOV / 4f, omega / 2f);
            float EyeDistance = (float)GeometryUtils.Clamp<double>(shape.Radius / Math.Tan(omega), 1, 1000);//Calc the vector of Z reprenting the distance from camera to scene
            ArcBall.EyeVector = Vector3.Normalize(ArcBall.EyeVector) * EyeDistance;
        }
        /// <summary>
        /// The view looks from the arcball eye at the origin with Y up, and the arcball's current
        /// rotation is applied on top. The projection uses half the field of view, the viewport
        /// aspect ratio and depths from 1 to 3000.
        /// </summary>
        private void UpdateViewMatrixes()
        {
            _device.ViewTransform = ArcBall.CurrentRotation * Matrix.LookAtRH(ArcBall.EyeVector, Vector3.Zero, Vector3.UnitY);
            _device.ProjectionTransform = Matrix.PerspectiveFovRH(GeometryUtils.FOV / 2, (float)Viewport.Width / (float)Viewport.Height, 1f, 3000f);
            _device.WorldTransform = WorldMatrix;
        }

        /// <summary>
        /// Order matters: background, matrices, lights, scene objects, extra models, then labels.
        /// ResetRenderState runs between stages so that state set by one stage does not carry into
        /// the next.
        /// </summary>
        private void RenderToHost(RenderOptions target)
        {
            if (ShowBackground)
                _background.Render(_device, target);
            UpdateViewMatrixes();
          
            // The lights are transformed by the transposed view matrix.
            Matrix transView = Matrix.Transpose(_device.ViewTransform);
            _device.TransformLights(transView);
         
            foreach (ISceneObject2 shape in _sceneObjects)
            {
                // Hidden objects and objects tagged "RotateMesh" are skipped.
                if (shape.IsVisible)
                    if (shape.Tag != "RotateMesh")
                    {
                        if (shape.IsSelected && shape.Tag != "itme")
                        {
                            // When animated, a selected object keeps its own colour and takes its
                            // alpha from the pulse level. Otherwise it uses SelectionColor with
                            // the object's own alpha. Objects tagged "itme" always keep their own
                            // colour.
                            Color color = AnimateSelection ?
                             Color.FromArgb((int)PulseTimer.Level, shape.Color) :
                             Color.FromArgb(shape.Color.A, SelectionColor);
                            _device.DiffuseColor = (Color4)color;
                        }
                        else
                            _device.DiffuseColor = (Color4)shape.Color;
                        _device.WorldTransform = WorldMatrix;
                        shape.UpdateStyle(_device, target);
                    }
            }
            ResetRenderState();
            if (_sceneObjects.NetVisioModels != null)
            {
                // Lights 0 to 3 are switched to a grey diffuse (alpha 1, 0.83 per channel) while
                // the extra models draw. Afterwards each light gets back its GraphicsDevice
                // default diffuse colour.
                Color4 modelLight = new Color4(1f, 0.83f, 0.83f, 0.83f);
                Direct3D.Light light = _device.InternalDevice.GetLight(0);
                light.Diffuse = modelLight;
                _device.InternalDevice.SetLight(0, light);
                light = _device.InternalDevice.GetLight(1);
                light.Diffuse = modelLight;
                _device.InternalDevice.SetLight(1, light);
                light = _device.InternalDevice.GetLight(2);
                light.Diffuse = modelLight;
                _device.InternalDevice.SetLight(2, light);
                light = _device.InternalDevice.GetLight(3);
                light.Diffuse = modelLight;
                _device.InternalDevice.SetLight(3, light);
                _sceneObjects.NetVisioModels.RenderToHost(_device, target);
                light = _device.InternalDevice.GetLight(0);
                light.Diffuse = GraphicsDevice.Light0Diffuse;
                _device.InternalDevice.SetLight(0, light);
                light = _device.InternalDevice.GetLight(1);
                light.Diffuse = GraphicsDevice.Light1Diffuse;
                _device.InternalDevice.SetLight(1, light);
                light = _device.InternalDevice.GetLight(2);
                light.Diffuse = GraphicsDevice.Light2Diffuse;
                _device.InternalDevice.SetLight(2, light);
                light = _device.InternalDevice.GetLight(3);
                light.Diffuse = GraphicsDevice.Light3Diffuse;
                _device.InternalDevice.SetLight(3, light);
            }
        
            ResetRenderState();
            RenderLabels();
            ResetRenderState();
        }
        /// <summary>
        /// Switches off alpha blending, sets a white diffuse colour and solid fill, and restores
        /// the scene's world matrix.
        /// </summary>
        private void ResetRenderState()
        {
            _device.AlphaBlending = false;
            _device.DiffuseColor = (Color4)Color.White;
            _device.PolygonFillMode = Direct3D.FillMode.Solid;
            _device.WorldTransform = WorldMatrix;
        }
        private void RenderLabels()
        {
            if (!DrawLabels)
                return;

            // Only visible objects whose label is not null, empty or whitespace get one. The label
            // is drawn at the screen projection of their bounding box's maximum corner.
            foreach (ISceneObject2 shape in _sceneObjects.Where(sceneObj => sceneObj.IsVisible && !string.IsNullOrWhiteSpace(sceneObj.Label)))
            {
                BoundingBox box = shape.GetBoundingBox(false, true);
                Vector3 labelPos = GeometryUtils.Project(_device.DeviceViewport, box.Maximum, _device.ProjectionTransform, _device.ViewTransform, _device.WorldTransform);
                _device.DrawText(shape.Label, labelPos, _host.ClientSize, LabelColor);
            }
        }
        #endregion
        #region Utility
        /// <summary>
        /// Every visible, selectable object reports its distance to the ray under the mouse, where
        /// -1 means a miss. The nearest hit wins, and on equal depth the first one listed is kept.
        /// If nothing is hit, the selection is cleared and null is returned.
        /// </summary>
        private ISceneObject2 RayCast(int MouseX, int MouseY)
        {
            UpdateViewMatrixes();
            List<DepthEntry> pickingList = new List<DepthEntry>();
            foreach (SceneObject shape in _sceneObjects)
            {
                if (!shape.IsSelectable || !shape.IsVisible)
                    continue;
                float distance = shape.MeasureDistance(_device, MouseX, MouseY);
                if (distance == -1f)
                    continue;

                pickingList.Add(new DepthEntry(distance, shape));
            }
            if (!pickingList.Any())
            {
                ClearSelection();
                return null;
            }
            SceneObject selectedObject = null;
            float distMin = float.MaxValue;
            foreach (DepthEntry pickNode in pickingList)
            {
                if (pickNode.Depth >= distMin)
                    continue;
                else
                {
                    distMin = pickNode.Depth;
                    selectedObject = pickNode.Target;
                }
            }
            if (selectedObject == null)
                return null;
            // The hit object's prior state is saved before any clearing, because the object is
            // then set to the opposite state. For example, clicking an object that is already
            // selected with no modifier clears everything and leaves it unselected.
            bool sel = selectedObject.IsSelected;
            // unselected all if ctrl or shift is not pressed.
            if (Control.ModifierKeys == Keys.Shift)
            {
            }
            else if (Control.ModifierKeys != Keys.Control)
            {
                // Only Shift alone or Control alone keeps the existing selection; any other
                // modifier state, Shift plus Control included, clears it first.
                ClearSelection();
            }
            _sceneObjects.SelectSceneObject(selectedObject, !sel);
            _lastHitObject = selectedObject;
            return selectedObject;
        }
        /// <summary>
        /// Starts the pulse timer for a new selection when animation is on, and stamps the object
        /// with the next selection counter value.
        /// </summary>
        internal void OnObjectSelected(ISceneObject2 obj)
        {
            if (AnimateSelection && obj != null && PulseTimer.IsStopped)
                PulseTimer.Start();
            if (obj != null)
                obj.SelectConter = _selectCounter++;
        }
        /// <summary>
        /// Returns early when nothing is selected. Repaints are frozen during UnselectAll so that
        /// unselecting many objects does not invalidate the host once per object.
        /// </summary>
        public void ClearSelection()
        {
            if (_sceneObjects.GetSelectedObjects().Count == 0)
                return;

            FreezeRefresh(true);
            _sceneObjects.UnselectAll(false);
            if (AnimateSelection)
                PulseTimer.Stop();
            FreezeRefresh(false);
            Refresh();
        }
        void OnSceneObjectSelectionChanged()
        {
            Refresh();
        }
        public BoundingBox GetBounds()
        {
            return BoundingSphereHelper.GetBounds(_sceneObjects, false);
        }
        #endregion
        #region ClipboardData
        /// <summary>
        /// Adopts the other scene's object list, so both scenes then share the same list. Only a
        /// scene with CanBeTied set adds to the shared tie count that holds back disposal. The new
        /// list is given this scene's selection handlers.
        /// </summary>
        public void ShareSceneObjects(ISceneObject copiedScene)
        {
            if (CanBeTied)
                Interlocked.Increment(ref _tiedScenes);
            _sceneObjects = copiedScene.SceneObjects;
            _sceneObjects.SelectionChanged += new SceneObjectList.SelectionChangedEventHandler(OnSceneObjectSelectionChanged);
            _sceneObjects.OnLastSelectedObjectMatrixChanged += new SceneObjectList.LastSelectedObjectMatrixChangedEventHandler(OnObjectSelected);
        }
        #endregion
        #region  Set and Get
        /// <summary>
        /// Sets the arcball to a preset camera for the kind. Unknown uses DefaultViewAngles divided
        /// by three (45, 45, 90 gives 15, 15, 30) and resets the world matrix. The other listed
        /// kinds keep the world matrix and put the eye 15 units along Z with their own reference
        /// rotation; Layer keeps the reference vector left by Reset. Kinds not listed change
        /// nothing. With render set, Update refits the distance to the scene.
        /// </summary>
        public void ApplyTransform(ElementKind viewType, bool render)
        {
            switch (viewType)
            {
                case ElementKind.Unknown:
                    ArcBall.Reset();
                    ArcBall.EyeVector = new Vector3(DefaultViewAngles.X / 3, 
                        DefaultViewAngles.Y / 3 ,DefaultViewAngles.Z / 3);
                    ArcBall.ReferenceVector = new Vector3(-GeometryUtils.PiOver2, 0, 0);
                    WorldMatrix = Matrix.Identity;
                    break;
                case ElementKind.Vertex:
                    ArcBall.Reset();
                    ArcBall.EyeVector = new Vector3(0, 0, 15);
                    ArcBall.ReferenceVector = new Vector3(-GeometryUtils.PiOver2, GeometryUtils.PiOver2, 0);
                    break;
                case ElementKind.Edge:
                    ArcBall.Reset();
                    ArcBall.EyeVector = new Vector3(0, 0, 15);
                    ArcBall.ReferenceVector = new Vector3(-GeometryUtils.PiOver2, -GeometryUtils.PiOver2, 0);
                    break;
                case ElementKind.Face:
                    ArcBall.Reset();
                    ArcBall.EyeVector = new Vector3(0, 0, 15);
                    ArcBall.ReferenceVector = new Vector3(-GeometryUtils.PiOver2, 0, 0);
                    break;
                case ElementKind.Cell:
                    ArcBall.Reset();
                    ArcBall.EyeVector = new Vector3(0, 0, 15);
                    ArcBall.ReferenceVector = new Vector3(-GeometryUtils.PiOver2, GeometryUtils.Pi, 0);
                    break;
                case ElementKind.Layer:
                    ArcBall.Reset();
                    ArcBall.EyeVector = new Vector3(0, 0, 15);
                    break;
                case ElementKind.Group:
                    ArcBall.Reset();
                    ArcBall.EyeVector = new Vector3(0, 0, 15);
                    ArcBall.ReferenceVector = new Vector3(-GeometryUtils.Pi, 0, 0);
                    break;

            }
            if (render)
                Update();
        }
        #endregion
        #endregion
    
        #region IDisposable Members
        public void Dispose()
        {
            // The object list and the device are disposed only while no scene counts as tied,
            // because a tied scene shares the list taken over in ShareSceneObjects.
            if (_tiedScenes < 1)
            {
                _sceneObjects.Dispose();
                _sceneObjects = null;
                if (_device != null)
                {
                    _device.Dispose();
                    _device = null;
                }
            }

            // The tie count is decremented only by scenes that can be tied, matching the increment
            // in ShareSceneObjects, and never goes below zero.
            if (CanBeTied && _tiedScenes > 0)
                Interlocked.Decrement(ref _tiedScenes);

            if (_background != null)
                _background.Dispose();

            // Removing a newly created delegate works because delegates on the same target and
            // method compare equal.
            PulseTimer.Pulsed -= new EventHandler(PulseTimer_Changed);
            PulseTimer.Stopped -= new EventHandler(PulseTimer_Changed);

            // Raised last with this scene as the argument, after the timer handlers have been
            // removed.
            if (Disposed != null)
                Disposed(this);
        }

        #endregion
    }
}
