/*
 * Keeps a 3D scene in step with one Visio document. Visio page, shape, cell, connection and scope
 * events are filtered to this document and turned into entries in three queues: pages, foreground
 * pages of changed background pages, and shapes. Each entry is followed by a RequestRefresh call.
 * When OnNoEventsPending runs, the queues are drained through Refresh, either directly or under a
 * modal loading form, and then cleared before the layout manager arranges the result. Hyperlinks
 * between shapes and pages become sphere markers and connections in the scene's network models.
 * WindowActiveCount counts window activations so that ReleaseAnchorWindows can undo every pending
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SlimDX;

using ValviVan.Collections;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Geometric;
using Bravoro.Factory;

namespace Licensing
{
    using Microsoft.Office.Interop.Visio;

    using ValviVan.GaltaRa.Specific;

    using Group = ValviVan.GaltaRa.Specific.Group;
    using Box = ValviVan.GaltaRa.Geometric.Box;
    using Sphere = ValviVan.GaltaRa.Geometric.Sphere;

    internal sealed partial class DiagramSynchronizer
    {
        /// <summary>
        /// The document this instance serves. The event handlers compare the event's document, or
        /// the application's active document, with it and return on a mismatch.
        /// </summary>
        Document doc;

        /// <summary>
        /// 指示窗口激活的次数。
        /// </summary>
        int WindowActiveCount;

        /// <summary>
        /// 为真时忽略Visio事件。
        /// </summary>
        bool ignoreEvents;

        /// <summary>
        /// 动画窗口类。
        /// </summary>
        Visio3DWindow _window = null;

        /// <summary>
        /// 当前加载的页列表。
        /// </summary>
        List<Page> current_loaded_pages;

        /// <summary>
        /// 扩展加载的页列表。
        /// </summary>
        List<Page> current_extended_pages;

        /// <summary>
        /// 加载的动画对象列表。
        /// </summary>
        List<Shape> current_loaded_shapes;

        /// <summary>
        /// Exposed as ShapeMap. The constructor creates it empty.
        /// </summary>
        Dictionary<Shape, ShapeScene> current_connected_pairs;

        /// <summary>
        /// 从活动窗口选择的图形列表。
        /// </summary>
        List<Shape> current_selected_shapes;

        /// <summary>
        /// 场景中的对象集合。
        /// </summary>
        Geometry.SceneObjectList sceneObjs;

        /// <summary>
        /// Backing field for LayoutManager, whose setter also subscribes to LayoutComplete on the
        /// assigned value.
        /// </summary>
        IAnimation lm;

        /// <summary>
        /// Backing field for Enabled. It only changes while the Synchronize feature is enabled.
        /// </summary>
        bool enabled;

        /// <summary>
        /// 指示是否已取消加载。
        /// </summary>
        private bool cancel_flag = false;

        /// <summary>
        /// Set together with cancel_flag by OnCancelClick.
        /// </summary>
        bool cancelRequested;

        /// <summary>
        /// 指示是否正在加载全部页。
        /// </summary>
        bool isLoadingAll;

        bool refreshPending;

        /// <summary>
        /// 加载进度窗体。
        /// </summary>
        private Bravoro.UI.LoadingForm loadingForm = null;

        uint scopeSequence;

        /// <summary>
        /// Taken from VisioSession when the instance is built. It is used for scope checks, the
        /// active window and the active page.
        /// </summary>
        Application app = VisioSession.VisioApplication;

        public DiagramSynchronizer(Document _doc)
        {
            // Without activation the constructor returns here, so doc, all queues and the layout
            // manager stay unset.
            if (!LicenseManager2.IsActivated)
                return;

            this.doc = _doc;

            this.current_loaded_shapes = new List<Shape>();
            this.current_loaded_pages = new List<Page>();
            this.current_extended_pages = new List<Page>();
            this.current_connected_pairs = new Dictionary<Shape, ShapeScene>();
            this.current_selected_shapes = new List<Shape>();

            // Goes through the property rather than the field so that the LayoutComplete handler
            // is attached.
            LayoutManager = MakerFactory.CreateDefault();
        }

        public IAnimation LayoutManager
        {
            get { return lm; }
            // Each assignment subscribes lm_LayoutComplete on the new value. Assigning the same
            // object twice subscribes it twice, and a null value fails at the subscription.
            set
            {
                lm = value;
                lm.LayoutComplete += lm_LayoutComplete;
            }
        }

        /// <summary>
        /// 当布局已变更，将使用触发。
        /// </summary>
        void lm_LayoutComplete()
        {
            // Once a layout completes, the pending anchor window gets an identity world matrix and
            // is redrawn, then is forgotten. Later Arrange calls from OnNoEventsPending therefore
            // pass true.
            if (_window != null)
            {
                _window.WorldMatrix = SlimDX.Matrix.Identity;
                _window.RedrawScene();

                _window = null;
            }

            // Undoes every window activation counted since the last release.
            this.ReleaseAnchorWindows();
        }

        public Geometry.SceneObjectList Scene
        {
            get { return this.sceneObjs; }
        }

        public Document Document
        {
            get { return this.doc; }
        }

        public Dictionary<Shape, ShapeScene> ShapeMap
        {
            get { return this.current_connected_pairs; }
        }

        /// <summary>
        /// 获取或设置一个表示是否启用同步的布尔值。
        /// </summary>
        public bool Enabled
        {
            get { return this.enabled; }
            set
            {
                // Writes are ignored while the Synchronize feature is off, so the previous value
                // stays.
                if (LicenseManager2.IsModuleEnabled(FeatureFlags.Synchronize))
                    this.enabled = value;
            }
        }

        public void Start()
        {
            if (!LicenseManager2.IsActivated)
                return;

            // An anchor window is opened with the document only when the registry setting asks for
            // it.
            if (RegistrySettings.OpenWithDocument)
                CreateAnchorWindow();
        }

        #region VisioEvents

        private void OnShapeTextChanged(Shape shape)
        {
            // Events from other documents, and events inside a marker-delimited ignore span, are
            // dropped.
            if (shape.Document != doc || ignoreEvents)
                return;

            // A background page's text can show on every page that uses it, so its foreground
            // pages are queued instead of one label being changed.
            if (VisioExtensions.IsBackgroundPage(shape.ContainingPage))
            {
                CollectPageDescendants(shape.ContainingPage);
                return;
            }

            // GetSceneObject falls back to the nearest containing shape that owns a scene object,
            // so a sub-shape's text can relabel its ancestor.
            SceneObject sceneObject = GetSceneObject(shape);
            if (sceneObject == null)
                return;

            sceneObject.Label = shape.Text;
        }

        private void OnShapeAdded(Shape shape)
        {
            if (shape.Document != doc || ignoreEvents)
                return;

            QueueShapeForRefresh(shape);
        }

        private void OnShapeParentChanged(Shape shape)
        {
            if (shape.Document != doc || ignoreEvents)
                return;

            // Parent changes are only acted on while Visio reports scope 1052 as open.
            if (!app.get_IsInScope(1052))
                return;

            // Counts one activation on this document's windows. ReleaseAnchorWindows later undoes
            // it.
            AdjustSuspendCount(true);
            SceneObject sceneObject = GetSceneObject(shape);
            if (sceneObject == null)
                return;

            // The scene object moves under the page's object or the parent shape's object. If that
            // parent has no scene object, the old parent is kept.
            if (shape.Parent is Page)
            {
                SceneObject parent = GetPageSceneObject(shape.Parent as Page);
                if (parent != null)
                    sceneObject.Parent = parent;
            }
            else
            {
                SceneObject parent = GetSceneObject(shape.Parent as Shape);
                if (parent != null)
                    sceneObject.Parent = parent;
            }

            QueueShapeForRefresh(shape);
        }

        private void OnEnterScope(Application application, int scopeId, string description)
        {
            // Scopes are matched on the application's active document, not on a shape's document.
            if (application.ActiveDocument != doc || ignoreEvents)
                return;

            // These scopes suspend window updates while they run. OnExitScope re-enables updates,
            // or for 1080 and 1795 asks for the refresh that releases them.
            switch (scopeId)
            {
                case 1066:
                case 1080:
                case 1192:
                case 1193:
                case 1385:
                case 1427:
                case 1479:
                case 1585:
                case 1670:
                case 1687:
                case 1795:
                case 2047:
                    EnableUpdates(false);
                    break;
            }
        }

        private void OnExitScope(Application application, int scopeId, string description, bool errorOrCancelled)
        {
            if (application.ActiveDocument != doc || ignoreEvents)
                return;

            // Scopes 1619 and 1620 are not in OnEnterScope, yet their exit still calls
            // EnableUpdates(true). Scopes 1186, 1187 and 1190 only move or rotate the selection.
            switch (scopeId)
            {
                case 1080:
                case 1795:
                    RequestRefresh(true);
                    break;
                case 1066:
                case 1385:
                    UpdateSelectionAppearance();
                    EnableUpdates(true);
                    break;
                case 2047:
                    RefreshActivePage();
                    EnableUpdates(true);
                    break;
                case 1585:
                case 1619:
                case 1620:
                    ProcessSelection();
                    EnableUpdates(true);
                    break;
                case 1192:
                case 1193:
                case 1427:
                case 1479:
                case 1670:
                case 1687:
                    EnableUpdates(true);
                    break;
                case 1186:
                case 1187:
                    UpdateSelectionLocations();
                    break;
                case 1190:
                    UpdateSelectionAngles();
                    break;
            }
        }

        private void OnMarkerEvent(Application application, int sequenceNumber, string context)
        {
            // ignoreEvents is not checked here, so the closing marker still reaches this handler
            // during an ignore span.
            if (application.ActiveDocument != doc)
                return;

            // A marker whose context equals string 4037 starts an ignore span, and one equal to
            // string 4072 ends it. Any other context leaves the flag unchanged.
            if (context == StringTable.GetString2(4037))
            {
                ignoreEvents = true;
                return;
            }

            if (context == StringTable.GetString2(4072))
                ignoreEvents = false;
        }

        private void OnNoEventsPending(Application application)
        {
            if (application.ActiveDocument != doc)
                return;

            // Example: 40 queued shapes plus 2 queued pages of 50 shapes each, 10 of which are
            // already queued, gives 40 + 90 = 130. That is over 100, so the loading form is used.
            int count = Count_CA();
            if (count > 100 || isLoadingAll)
            {
                // The form receives this synchronizer and a progress maximum equal to the count.
                // ShowDialog blocks until the form closes.
                loadingForm = new Bravoro.UI.LoadingForm(this) { ProgressBar = { Maximum = count } };
                loadingForm.ButCancel.Click += new EventHandler(OnCancelClick);
                loadingForm.ShowDialog();
                loadingForm.Dispose();
            }
            else
            {
                // Small batches are built directly, after counting one activation for the windows.
                AdjustSuspendCount(true);
                Refresh(null);
            }

            // Whichever path ran, the flags are reset and all three queues cleared, so the next
            // batch starts empty.
            cancel_flag = false;
            isLoadingAll = false;
            sceneObjs.IsLoading = false;
            if (loadingForm != null && loadingForm.Visible)
                loadingForm.Close();

            current_loaded_pages.Clear();
            current_extended_pages.Clear();
            current_loaded_shapes.Clear();
            ReleaseAnchorWindows();
            // Passes true only when no anchor window is waiting for lm_LayoutComplete to reset it.
            LayoutManager.Arrange(this, _window == null);
        }

        private void OnPageChanged(Page page)
        {
            if (page.Document != doc || ignoreEvents)
                return;

            // A background page is not shown as its own object. RemovePage drops it from the scene
            // and queues its foreground pages.
            if (VisioExtensions.IsBackgroundPage(page))
            {
                RemovePage(page);
                return;
            }

            QueuePageForRefresh(page);
        }

        private void OnShapeChanged(Shape shape)
        {
            if (shape.Document != doc || ignoreEvents)
                return;

            QueueShapeForRefresh(shape);
        }

        private void OnPageAdded(Page page)
        {
            if (page.Document != doc || ignoreEvents)
                return;

            if (VisioExtensions.IsBackgroundPage(page))
            {
                RemovePage(page);
                return;
            }

            QueuePageForRefresh(page);
        }

        /// <summary>
        /// Drops the page from both page queues and removes its scene object by page id.
        /// </summary>
        private void RemovePage(Page page)
        {
            if (page.Document != doc || ignoreEvents)
                return;

            string id = VisioExtensions.GetPageId(page);
            current_loaded_pages.Remove(page);
            current_extended_pages.Remove(page);
            sceneObjs.RemoveById(id);
            // For a background page, its foreground pages are queued and CollectPageDescendants
            // requests the refresh. Other pages request it here.
            if (VisioExtensions.IsBackgroundPage(page))
            {
                CollectPageDescendants(page);
                return;
            }

            RequestRefresh(true);
        }

        internal void OnCellChanged(Cell cell)
        {
            // Cells named string 4119 are skipped along with foreign documents and ignore spans.
            if (cell.Document != doc || ignoreEvents || cell.Name == StringTable.GetString2(4119))
                return;

            try
            {
                Shape shape = cell.Shape;
                // A cell change on a group queues the group's whole containing page rather than
                // the group shape.
                if (VisioExtensions.IsGroupShape(shape))
                    QueuePageForRefresh(shape.ContainingPage);
                else
                    QueueShapeForRefresh(shape);
            }
            finally
            {
                // Pumps Windows Forms messages after every handled cell change, even when queueing
                // throws.
                System.Windows.Forms.Application.DoEvents();
            }
        }

        public void OnShapeDeleted(Shape shape)
        {
            if (shape.Document != doc || ignoreEvents)
                return;

            // The id is read up front because it is needed to remove the scene object after the
            // link cleanup.
            string id = VisioExtensions.GetShapeUniqueId(shape);
            if (VisioExtensions.IsBackgroundPage(shape.ContainingPage))
            {
                CollectPageDescendants(shape.ContainingPage);
                return;
            }

            // Communication links and supported shapes have their links removed before the scene
            // object goes.
            if (VisioExtensions.IsCommunicationLink(shape) || VisioExtensions.IsSupportedShape(shape))
                RemoveShapeLinks(shape);

            current_loaded_shapes.Remove(shape);
            sceneObjs.RemoveById(id);
            // Shapes glued to the deleted one are requeued so their geometry is rebuilt.
            QueueConnectedShapes(shape);
            RequestRefresh(true);
        }

        /// <summary>
        /// 重新加载连接线的端点。
        /// </summary>
        /// <param name="cs">Connects集合。</param>
        private void OnConnectionsAdded(Connects cs)
        {
            // OnConnectionsAdded and OnConnectionsDeleted behave the same: both need the
            // Synchronize feature and a non-empty Connects collection from this document.
            if (!LicenseManager2.IsModuleEnabled(FeatureFlags.Synchronize))
                return;

            if (cs == null || cs.Count < 1 || cs.Document != doc || ignoreEvents)
                return;

            AdjustSuspendCount(true);

            Shape fromShape, toShape;
            // Both sheets of every Connect are queued. Each QueueShapeForRefresh call requests a
            // refresh, and one more is requested after the loop.
            foreach (Connect connect in cs)
            {
                fromShape = connect.FromSheet;
                toShape = connect.ToSheet;
                if (fromShape != null)
                    QueueShapeForRefresh(fromShape);

                if (toShape != null)
                    QueueShapeForRefresh(toShape);
            }
            RequestRefresh(true);
        }

        /// <summary>
        /// 重新加载连接线的端点。
        /// </summary>
        /// <param name="cs">Connects集合。</param>
        private void OnConnectionsDeleted(Connects cs)
        {
            if (!LicenseManager2.IsModuleEnabled(FeatureFlags.Synchronize))
                return;

            if (cs == null || cs.Count < 1 || cs.Document != doc || ignoreEvents)
                return;

            AdjustSuspendCount(true);

            Shape fromShape, toShape;
            foreach (Connect connect in cs)
            {
                fromShape = connect.FromSheet;
                toShape = connect.ToSheet;
                if (fromShape != null)
                    QueueShapeForRefresh(fromShape);

                if (toShape != null)
                    QueueShapeForRefresh(toShape);
            }
            RequestRefresh(true);
        }

        #endregion

        #region Selection

        internal void ProcessSelection()
        {
            // Each selected shape's markers are removed and rebuilt from its current hyperlinks,
            // so deleted or edited links stop showing.
            foreach (Shape shape in GetSelectedShapes())
            {
                ClearLinkMarkers(shape);
                ConnectLinkedShapes(shape);
            }
        }

        internal void ConnectLinkedShapes(Shape shape)
        {
            foreach (Hyperlink link in shape.Hyperlinks)
            {
                // SubAddress is split on '/' into a page name and an optional shape name, both
                // URL-unescaped. Example: "Page%202/Sheet.5" gives page "Page 2" and shape
                // "Sheet.5". Any further parts are ignored.
                string[] parts = link.SubAddress.Split('/');
                if (parts.Length <= 0)
                    continue;

                string pageName = Uri.UnescapeDataString(parts[0]);
                string shapeName = string.Empty;
                if (parts.Length > 1)
                    shapeName = Uri.UnescapeDataString(parts[1]);

                // Any exception from the page or shape lookup, or from building markers, skips
                // only that hyperlink.
                try
                {
                    Page page = doc.Pages[pageName];
                    if (page == null)
                        continue;

                    if (!string.IsNullOrEmpty(shapeName))
                    {
                        Shape target = page.Shapes[shapeName];
                        if (target != null)
                            AddLinkMarkers(shape, target);
                    }
                    else
                    {
                        // A hyperlink with no shape name links the shape to the page object
                        // itself.
                        AddLinkMarkers(shape, page);
                    }
                }
                catch
                {
                }
            }
        }

        private void ClearLinkMarkers()
        {
            if (this.Scene == null)
                return;

            // Passing null detaches the attached links of every object. String 3911 is the
            // separator inside every marker id, so every marker object is removed.
            this.Scene.NetVisioModels.Detach(null, NetVisioModelSet.LinkScope.Attached);
            RemoveMarkers(StringTable.GetString2(3911));
        }

        private void ClearLinkMarkers(Shape shape)
        {
            if (this.Scene == null)
                return;

            // Only this shape's links are detached, and only marker ids containing the shape's
            // unique id are removed.
            this.Scene.NetVisioModels.Detach(GetSceneObject(shape), NetVisioModelSet.LinkScope.Attached);
            RemoveMarkers(VisioExtensions.GetShapeUniqueId(shape));
        }

        private void RemoveMarkers(string idFragment)
        {
            // The scene is copied to a list first, so objects can be removed while matches are
            // still being enumerated.
            List<SceneObject> all = this.Scene.ToList();
            foreach (SceneObject so in all.Where(r => r.Id.Contains(idFragment) && r.Id.Contains(StringTable.GetString2(3911))))
            {
                this.Scene.Remove(so);
            }
        }

        private void AddLinkMarkers(Shape source, Page target)
        {
            float sourceAngle;
            float sourceScale = VisioExtensions.GetPageScale(source.ContainingPage, out sourceAngle);
            System.Drawing.SizeF targetSize = VisioExtensions.GetPageSize(target, true);
            float targetAngle;
            float targetScale = VisioExtensions.GetPageScale(target, out targetAngle);
            System.Drawing.Color markerColor = RegistrySettings.MarkerColor;
            // Alpha is forced to 255 so markers stay opaque whatever alpha the registry color has.
            System.Drawing.Color color = System.Drawing.Color.FromArgb(255, markerColor.R, markerColor.G, markerColor.B);

            SceneObject sourceObj = GetSceneObject(source);
            SceneObject targetObj = GetPageSceneObject(target);
            if (sourceObj == null || targetObj == null)
                return;

            string sourceId = VisioExtensions.GetShapeUniqueId(source);
            string targetId = VisioExtensions.GetPageId(target);

            BoundingBox bbox = sourceObj.GetBoundingBox(false, true);
            // The start marker becomes a satellite of the source object. Its z offset equals the
            // depth of the source's bounding box along Z.
            Vector3 sourceLoc = new Vector3(0f, 0f, bbox.Maximum.Z - bbox.Minimum.Z);
            // Marker ids join the two ids with string 3911, in opposite orders for the two ends.
            // RemoveMarkers matches this fragment.
            Sphere startMarker = new Sphere(sourceId + StringTable.GetString2(3911) + targetId, sourceScale, 10, sourceLoc, color);
            startMarker.Tag = StringTable.GetString2(3936);
            startMarker[StringTable.GetString2(3967)] = sourceAngle;
            startMarker.NetParent = sourceObj;
            sourceObj.Satellites.Add(startMarker);

            // The page-end marker sits beyond the page's lower-left corner by the target scale.
            // Example: a 200 by 100 page with scale 5 gives (-105, -55, 0).
            Vector3 targetLoc = new Vector3(-targetSize.Width / 2f - targetScale, -targetSize.Height / 2f - targetScale, 0f);
            Sphere endMarker = new Sphere(targetId + StringTable.GetString2(3911) + sourceId, targetScale, 10, targetLoc, color);
            endMarker.Tag = StringTable.GetString2(3936);
            endMarker[StringTable.GetString2(3967)] = targetAngle;
            endMarker.NetParent = targetObj;
            targetObj.Satellites.Add(endMarker);

            string startPgId = VisioExtensions.GetPageId(source.ContainingPage);
            string endPgId = VisioExtensions.GetPageId(target);
            // The connection id joins the ids with string 3986, not the marker separator, so
            // RemoveMarkers does not match connection ids.
            AddConnection(sourceId + StringTable.GetString2(3986) + targetId, startPgId, endPgId, startMarker, endMarker, color);
        }

        private void AddLinkMarkers(Shape source, Shape target)
        {
            float sourceAngle;
            float sourceScale = VisioExtensions.GetPageScale(source.ContainingPage, out sourceAngle);
            float targetAngle;
            float targetScale = VisioExtensions.GetPageScale(target.ContainingPage, out targetAngle);
            System.Drawing.Color markerColor = RegistrySettings.MarkerColor;
            System.Drawing.Color color = System.Drawing.Color.FromArgb(255, markerColor.R, markerColor.G, markerColor.B);

            SceneObject sourceObj = GetSceneObject(source);
            SceneObject targetObj = GetSceneObject(target);
            if (sourceObj == null || targetObj == null)
                return;

            string startPgId = VisioExtensions.GetPageId(source.ContainingPage);
            string endPgId = VisioExtensions.GetPageId(target.ContainingPage);
            // The page id is appended to each shape id, so equal shape ids on different pages give
            // distinct marker and connection ids.
            string sourceId = VisioExtensions.GetShapeUniqueId(source) + startPgId;
            string targetId = VisioExtensions.GetShapeUniqueId(target) + endPgId;

            BoundingBox bbox = sourceObj.GetBoundingBox(false, true);
            Vector3 sourceLoc = new Vector3(0f, 0f, bbox.Maximum.Z - bbox.Minimum.Z);
            Sphere startMarker = new Sphere(sourceId + StringTable.GetString2(3911) + targetId, sourceScale, 10, sourceLoc, color);
            startMarker.Tag = StringTable.GetString2(3936);
            startMarker[StringTable.GetString2(3967)] = sourceAngle;
            startMarker.NetParent = sourceObj;
            sourceObj.Satellites.Add(startMarker);

            // Unlike the page case, the end marker also sits at the depth of its own object's
            // bounding box.
            bbox = targetObj.GetBoundingBox(false, true);
            Vector3 targetLoc = new Vector3(0f, 0f, bbox.Maximum.Z - bbox.Minimum.Z);
            Sphere endMarker = new Sphere(targetId + StringTable.GetString2(3911) + sourceId, targetScale, 10, targetLoc, color);
            endMarker.Tag = StringTable.GetString2(3936);
            endMarker[StringTable.GetString2(3967)] = targetAngle;
            endMarker.NetParent = targetObj;
            targetObj.Satellites.Add(endMarker);

            AddConnection(sourceId + StringTable.GetString2(3986) + targetId, startPgId, endPgId, startMarker, endMarker, color);
        }

        /// <summary>
        /// 获取活动窗口中选择的图形。
        /// </summary>
        private IEnumerable<Shape> GetSelectedShapes()
        {
            // Non-drawing windows yield an empty list. Otherwise the selection is copied into a
            // new list after setting the iteration mode to 256.
            if (app.ActiveWindow.Type != (short)VisWinTypes.visDrawing)
                return new List<Shape>();

            Selection sel = app.ActiveWindow.Selection;
            List<Shape> shapes = new List<Shape>();
            sel.IterationMode = 256;
            shapes.AddRange(sel.Cast<Shape>());
            return shapes;
        }

        /// <summary>
        /// 选择活动页图形。
        /// </summary>
        private void ReselectActivePage()
        {
            if (app.ActiveWindow.Type != (short)VisWinTypes.visDrawing)
                return;

            // Assigns the active drawing window's page back to itself.
            app.ActiveWindow.Page = app.ActiveWindow.Page;
        }

        private void CollectLinkSources()
        {
            this.current_selected_shapes.Clear();
            IEnumerable<Shape> selection = GetSelectedShapes();
            // Remembers the current selection, minus communication links, as the sources for
            // LinkSelectionToPage and LinkSelectionToShape.
            this.current_selected_shapes.AddRange(selection.Where(s => !VisioExtensions.IsCommunicationLink(s)));
        }

        private void LinkSelectionToPage(Page page)
        {
            try
            {
                // Every remembered shape gets a new hyperlink naming the page, then the network
                // model animation is reapplied. An exception stops the remaining shapes silently.
                foreach (Shape shape in current_selected_shapes)
                {
                    Hyperlink link = shape.Hyperlinks.Add();
                    link.SubAddress = page.Name;
                }
                UpdateNetModels();
            }
            catch
            {
            }
        }

        private void LinkSelectionToShape(Shape target)
        {
            try
            {
                // The target must be linkable, and each source must be linkable and own a scene
                // object.
                if (!VisioExtensions.IsLinkable(target))
                    return;

                foreach (Shape shape in current_selected_shapes)
                {
                    if (!VisioExtensions.IsLinkable(shape) || !IsModelCA(shape))
                        continue;

                    // Shapes on the target's page are glued with a Visio AutoConnect connector.
                    // Shapes on other pages get a hyperlink of page name, string 4116 and shape
                    // name.
                    if (shape.ContainingPage == target.ContainingPage)
                    {
                        shape.AutoConnect(target, VisAutoConnectDir.visAutoConnectDirNone, null);
                    }
                    else
                    {
                        Hyperlink link = shape.Hyperlinks.Add();
                        link.SubAddress = target.ContainingPage.Name + StringTable.GetString2(4116) + target.Name;
                    }
                }
            }
            catch
            {
            }
        }

        private void FocusPageOf(LayoutShape target)
        {
            List<SceneObject> selected = this.Scene.GetSelected();
            // Nothing happens without a current scene selection or a target.
            if (selected.Count == 0 || target == null)
                return;

            Shape shape = FindShapeById(target.Id);
            if (shape == null)
                return;

            Page page = shape.ContainingPage;
            // If any selected object's shape lies on a different page than the target's shape, the
            // selection is replaced by the target alone. Ids that do not resolve to a shape are
            // skipped.
            foreach (SceneObject item in selected)
            {
                shape = FindShapeById(item.Id);
                if (shape == null || shape.ContainingPage == page)
                    continue;

                this.Scene.ResetSelection(false);
                this.Scene.SelectObject(target as SceneObject, true);
                return;
            }
        }

        #endregion

        #region Appearance

        private void RefreshActivePage()
        {
            Page page = app.ActivePage;
            if (page == null)
                return;

            // An active background page only queues its foreground pages.
            if (VisioExtensions.IsBackgroundPage(page))
            {
                CollectPageDescendants(page);
                return;
            }

            // For a foreground page with a background, all pages sharing that background are
            // queued and recolored. This branch returns without releasing window activations.
            Page backPage = page.BackPage as Page;
            if (backPage != null)
            {
                CollectPageDescendants(backPage);

                List<Page> foregroundPages = VisioExtensions.GetForegroundPages(backPage);
                foreach (Page vp in foregroundPages)
                {
                    foreach (Shape shp in vp.Shapes)
                    {
                        SceneObject s = GetSceneObject(shp);
                        if (s != null)
                            UpdateAppearance(s, shp);
                    }
                }
                return;
            }

            // A page without a background recolors its own top-level shapes and then releases the
            // counted activations.
            foreach (Shape shp in page.Shapes)
            {
                SceneObject s = GetSceneObject(shp);
                if (s != null)
                    UpdateAppearance(s, shp);
            }
            ReleaseAnchorWindows();
        }

        private void UpdatePageTexture(Page page)
        {
            // Only page objects that are Box instances get a texture, and only when the page has a
            // background page.
            LayoutShape box = GetPageSceneObject(page) as Box;
            if (box == null)
                return;

            Page backPage = page.BackPage as Page;
            if (backPage == null)
                return;

            // An empty background clears the texture. Otherwise the background is exported to a
            // randomly named temp file, with the extension from string 4001, and loaded from
            // there.
            if (backPage.Shapes.Count == 0)
            {
                box.LoadTexture("", false);
            }
            else
            {
                string tempF = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName() + StringTable.GetString2(4001));
                backPage.Export(tempF);
                box.LoadTexture(tempF, true);
            }
            System.Windows.Forms.Application.DoEvents();
        }

        private void UpdateSelectionAppearance()
        {
            // Selected shapes without a scene object are skipped. Activations are released
            // afterwards.
            foreach (Shape shape in GetSelectedShapes())
            {
                SceneObject sceneObject = GetSceneObject(shape);
                if (sceneObject != null)
                    UpdateAppearance(sceneObject, shape);
            }
            ReleaseAnchorWindows();
        }

        private void UpdateAppearance(SceneObject sceneObject, Shape shape)
        {
            // Shapes on background pages queue the pages that show them instead of being
            // recolored.
            if (VisioExtensions.IsBackgroundPage(shape.ContainingPage))
            {
                CollectPageDescendants(shape.ContainingPage);
                return;
            }

            // Groups are not colored themselves. Each satellite is updated against the shape found
            // by the group's own id.
            if (sceneObject is Group)
            {
                foreach (SceneObject child in sceneObject.Satellites)
                {
                    UpdateAppearance(child, FindShapeById(sceneObject.Id));
                }
                return;
            }

            // Objects whose property 4010 equals string 4019 are textured with an image exported
            // from the shape, not colored.
            if (sceneObject[StringTable.GetString2(4010)] != null
                && (string)sceneObject[StringTable.GetString2(4010)] == StringTable.GetString2(4019))
            {
                string tempF = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName() + StringTable.GetString2(4001));
                shape.Export(tempF);
                sceneObject.SetTexture(tempF, true);
                return;
            }

            System.Drawing.Color color = VisioExtensions.GetFillColor(shape, false);
            // FromArgb(alpha, color) keeps the RGB and replaces alpha. Tag 3345 gives 165. Tag
            // 3285 with glass walls gives 100, replacing any earlier alpha.
            if (sceneObject.Tag == StringTable.GetString2(3345))
                color = System.Drawing.Color.FromArgb(165, color);

            if (sceneObject.Tag == StringTable.GetString2(3285) && RegistrySettings.GlassWalls)
                sceneObject.Color = System.Drawing.Color.FromArgb(100, color);
            else
                sceneObject.Color = color;

            // Stores the final color under property 3242 as well as on the object.
            sceneObject[StringTable.GetString2(3242)] = sceneObject.Color;
        }

        private void UpdateSelectionLocations()
        {
            // Counts one activation, released by a later ReleaseAnchorWindows.
            AdjustSuspendCount(true);
            foreach (Shape shape in GetSelectedShapes())
            {
                // A background-page shape stops the whole loop: its foreground pages are queued
                // and the method returns before its own RequestRefresh.
                if (VisioExtensions.IsBackgroundPage(shape.ContainingPage))
                {
                    CollectPageDescendants(shape.ContainingPage);
                    return;
                }

                SceneObject sceneObject = GetSceneObject(shape);
                if (sceneObject == null)
                    continue;

                Vector3 center = VisioExtensions.GetShapeCenter(shape, true);
                // Only X and Y follow the shape's center. Z is kept so the object's height in the
                // scene does not change.
                sceneObject.Location = new Vector3(center.X, center.Y, sceneObject.Location.Z);
            }
            RequestRefresh(true);
        }

        private void UpdateSelectionAngles()
        {
            AdjustSuspendCount(true);
            foreach (Shape shape in GetSelectedShapes())
            {
                if (VisioExtensions.IsBackgroundPage(shape.ContainingPage))
                {
                    CollectPageDescendants(shape.ContainingPage);
                    return;
                }

                // Supported shapes are queued for a full rebuild instead of being rotated in
                // place.
                if (VisioExtensions.IsSupportedShape(shape))
                {
                    QueueShapeForRefresh(shape);
                    continue;
                }

                SceneObject sceneObject = GetSceneObject(shape);
                if (sceneObject == null)
                    continue;

                sceneObject.Angle = VisioExtensions.GetRotationVector(shape, false);
                // With the ApplyAngles feature, objects whose property 4010 equals string 4028
                // also get the cached model angle added to the shape's rotation.
                if (LicenseManager2.IsModuleEnabled(FeatureFlags.ApplyAngles))
                {
                    if (sceneObject[StringTable.GetString2(4010)] == null)
                        continue;

                    if ((string)sceneObject[StringTable.GetString2(4010)] != StringTable.GetString2(4028))
                        continue;

                    Bravoro.Factory.ShapeInfo info = VisioSession.ShapeCache.ResolveShape(shape, false, false);
                    if (info == null)
                        continue;

                    sceneObject.Angle += info.ModelParams.Angle;
                }
            }
            // Also moves the selection, which counts a second activation for this call.
            UpdateSelectionLocations();
            RequestRefresh(true);
        }

        public void UpdateNetModels()
        {
            // Nothing is done unless some scene object carries tag string 3936, the tag given to
            // link markers.
            if (!this.Scene.Any(so => so.Tag == StringTable.GetString2(3936)))
                return;

            if (!LicenseManager2.IsModuleEnabled(FeatureFlags.Synchronize) || this.Scene.NetVisioModels == null)
                return;

            if (RegistrySettings.TraceLinks)
            {
                // HideUnselected selects Full animation, otherwise Flow. The mode is only applied
                // when TraceLinks is set.
                NetVisioModelSettings.NetAnimationMode mode;
                if (RegistrySettings.HideUnselected)
                    mode = NetVisioModelSettings.NetAnimationMode.Full;
                else if (RegistrySettings.TraceLinks)
                    mode = NetVisioModelSettings.NetAnimationMode.Flow;
                else
                    mode = NetVisioModelSettings.NetAnimationMode.None;

                ((NetVisioModelSettings)this.Scene.NetVisioModels).AnimationMode = mode;
                this.Scene.NetVisioModels.ApplyAnimation();
            }
        }

        #endregion

        #region Lookup

        public Shape FindShapeById(string id)
        {
            // Linear search over the top-level shapes of every page. It returns the first shape
            // whose unique id matches, or null.
            return doc.Pages.Cast<Page>()
                .SelectMany(p => p.Shapes.Cast<Shape>(), (p, s) => s)
                .FirstOrDefault(s => VisioExtensions.GetShapeUniqueId(s) == id);
        }

        private Page GetPg(string id)
        {
            // Linear search returning the first page whose id matches, or null.
            return doc.Pages.Cast<Page>().FirstOrDefault(page => VisioExtensions.GetPageId(page) == id);
        }

        public SceneObject GetSceneObject(Shape cA)
        {
            // IsModelCA scans the whole scene each time, so every lookup is linear in the number
            // of scene objects.
            if (IsModelCA(cA))
                return this.Scene[VisioExtensions.GetShapeUniqueId(cA)];

            Shape _parent = cA.ContainingShape;
            // The walk goes up through containing shapes and stops at the first group shape, which
            // is not itself checked.
            while (_parent != null && !VisioExtensions.IsGroupShape(_parent))
            {
                if (IsModelCA(_parent))
                    return this.Scene[VisioExtensions.GetShapeUniqueId(_parent)];

                _parent = _parent.ContainingShape;
            }

            return null;
        }

        public SceneObject GetPageSceneObject(Page pg)
        {
            // Page objects are stored in the scene under the page id from GetPageId.
            return this.Scene[VisioExtensions.GetPageId(pg)];
        }

        bool IsModelCA(Shape cA)
        {
            var id = VisioExtensions.GetShapeUniqueId(cA);
            return this.Scene.Any(so => so.Id == id);
        }

        #endregion

        #region Queue

        private void QueueConnectedShapes(Shape shape)
        {
            // Queues both ends of each of the shape's Connects that own a scene object.
            foreach (Connect connect in shape.Connects)
            {
                Shape fromShape = connect.FromSheet;
                if (IsModelCA(fromShape))
                    QueueShapeForRefresh(fromShape);

                Shape toShape = connect.ToSheet;
                if (IsModelCA(toShape))
                    QueueShapeForRefresh(toShape);
            }
        }

        private void UpdateSupportedShape(Shape shape)
        {
            if (VisioExtensions.IsSupportedShape(shape))
                VisioExtensions.UpdateShapeData(shape);
        }

        internal void RebuildHyperlinks()
        {
            if (!LicenseManager2.IsModuleEnabled(FeatureFlags.Synchronize))
                return;

            ClearLinkMarkers();
            // Markers are rebuilt from every top-level shape's hyperlinks. TakeWhile stops the
            // walk once cancel_flag is set.
            var shapes = doc.Pages.Cast<Page>()
                .SelectMany(p => p.Shapes.Cast<Shape>(), (p, s) => s)
                .TakeWhile(s => !cancel_flag);
            foreach (Shape shape in shapes)
            {
                ConnectLinkedShapes(shape);
            }
        }

        public void QueueShapeForRefresh(Shape shape)
        {
            try
            {
                // Background-page shapes are never queued. The pages that show them are queued
                // instead.
                if (VisioExtensions.IsBackgroundPage(shape.ContainingPage))
                {
                    CollectPageDescendants(shape.ContainingPage);
                    return;
                }

                // A shape without its own scene object is replaced by its containing group from
                // FindContainingGroup. If there is none, it is dropped.
                if (!IsModelCA(shape))
                {
                    shape = VisioExtensions.FindContainingGroup(shape);
                    if (shape == null)
                        return;
                }

                // Duplicates are skipped, so each shape is built at most once per batch.
                if (current_loaded_shapes.Contains(shape))
                    return;

                current_loaded_shapes.Add(shape);

                // Shapes it is glued to (Connects) and shapes glued to it (FromConnects) are added
                // directly when they own scene objects. Their own neighbours are not followed.
                foreach (Connect connect in shape.Connects)
                {
                    Shape fromShape = connect.FromSheet;
                    if (IsModelCA(fromShape) && !current_loaded_shapes.Contains(fromShape))
                        current_loaded_shapes.Add(fromShape);

                    Shape toShape = connect.ToSheet;
                    if (IsModelCA(toShape) && !current_loaded_shapes.Contains(toShape))
                        current_loaded_shapes.Add(toShape);
                }

                foreach (Connect connect in shape.FromConnects)
                {
                    Shape fromShape = connect.FromSheet;
                    if (IsModelCA(fromShape) && !current_loaded_shapes.Contains(fromShape))
                        current_loaded_shapes.Add(fromShape);

                    Shape toShape = connect.ToSheet;
                    if (IsModelCA(toShape) && !current_loaded_shapes.Contains(toShape))
                        current_loaded_shapes.Add(toShape);
                }
            }
            finally
            {
                // Runs on every exit path, including duplicates, drops and exceptions.
                RequestRefresh(true);
            }
        }

        public void QueuePageForRefresh(Page page)
        {
            try
            {
                if (VisioExtensions.IsBackgroundPage(page))
                {
                    CollectPageDescendants(page);
                    return;
                }

                // Pages are queued at most once per batch.
                if (!current_loaded_pages.Contains(page))
                    current_loaded_pages.Add(page);
            }
            finally
            {
                RequestRefresh(true);
            }
        }

        public void CollectPageDescendants(Page page)
        {
            // During a full load every page is already queued, so the background is ignored.
            if (isLoadingAll)
                return;

            try
            {
                List<Page> pages = VisioExtensions.GetForegroundPages(page);
                if (pages.Count == 0)
                    return;

                // Foreground pages go to the extended queue once each. Refresh reloads their
                // background textures.
                foreach (Page p in pages.Where(r => !current_extended_pages.Contains(r)))
                {
                    current_extended_pages.Add(p);
                }
            }
            finally
            {
                RequestRefresh(true);
            }
        }

        int Count_CA()
        {
            int _Cnt = 0;
            _Cnt += this.current_loaded_shapes.Count;

            // Counts shapes on queued pages that are not already in the shape queue, so no shape
            // is counted twice.
            var allShapes = current_loaded_pages.Cast<Page>().SelectMany(vp => vp.Shapes.Cast<Shape>(), (vp, vs) => new { page = vp, shape = vs })
                .Where(u => !this.current_loaded_shapes.Contains(u.shape)).Select(v => v.shape);
            _Cnt += allShapes.Count();

            return _Cnt;
        }

        #endregion

        #region Window

        public void CreateAnchorWindow()
        {
            // If no window is created, nothing changes.
            Visio3DWindow window = Bravoro.UI.AnchorWindow.Create(VisioSession.VisioApplication, true);
            if (window == null)
                return;

            _window = window;
            _window.Disposed += closed => OnAnchorWindowClosed((Visio3DWindow)closed);

            // The first window for the document supplies the scene list, then every page is loaded
            // and a refresh is started.
            if (sceneObjs == null)
            {
                sceneObjs = window.SceneObjects;
                LoadPages();
                StartRefresh();
                return;
            }

            // Later windows share the existing scene of this document's registered window. First
            // throws if none is registered.
            _window.ShareScene(VisioSession.WindowInfos.First(r => r.Key.Document == doc).Value);
            _window.WorldMatrix = SlimDX.Matrix.Identity;
            _window.RedrawScene();
        }

        private void OnAnchorWindowClosed(Visio3DWindow window)
        {
            try
            {
                // Only when the closing window no longer holds a scene is the shared list cleared
                // and forgotten, so the next window starts a new load.
                if (window.SceneObjects == null)
                {
                    sceneObjs.Clear();
                    sceneObjs = null;
                    ResetScene();
                }

                // Single throws on zero or several matching entries. The exception is swallowed
                // and the registry entry stays.
                var entry = VisioSession.WindowInfos.Single(r => r.Value == window);
                VisioSession.WindowInfos.Remove(entry.Key);
            }
            catch (Exception)
            {
            }
        }

        public void LoadPages()
        {
            // An empty document returns before isLoadingAll is set.
            if (doc.Pages.Count <= 0)
            {
                return;
            }

            try
            {
                // isLoadingAll makes OnNoEventsPending use the loading form and makes
                // CollectPageDescendants skip work.
                isLoadingAll = true;
                this.sceneObjs.IsLoading = true;
                this.cancel_flag = false;
                sceneObjs.Clear();

                // Every page is queued. Each call also requests a refresh.
                foreach (Page vPg in doc.Pages)
                {
                    QueuePageForRefresh(vPg);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message + Environment.NewLine + ex.TargetSite,
                    System.Reflection.Assembly.GetExecutingAssembly().FullName);
            }
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            // cancel_flag stops the TakeWhile loops in Refresh and RebuildHyperlinks and the shape
            // loop in ToModelPage.
            cancel_flag = true;
            cancelRequested = true;
        }

        public void AdjustSuspendCount(bool iActivate)
        {
            // Example: three activations and one deactivation leave the count at 2. A deactivation
            // at 0 keeps it at 0.
            int delta = iActivate ? 1 : -1;

            // Each activation adds one to WindowActiveCount and each deactivation takes one away,
            // down to zero as in the scenes' own count. ReleaseAnchorWindows uses this count to
            // undo every pending activation.
            this.WindowActiveCount = Math.Max(0, WindowActiveCount + delta);

            // Every registered window of this document gets the same SetActive call.
            foreach (var item in VisioSession.WindowInfos)
            {
                if (item.Key.Document == doc)
                    item.Value.SetActive(iActivate);
            }
        }

        public void ReleaseAnchorWindows()
        {
            var wds = VisioSession.WindowInfos.Where(r => r.Key.Document == doc);
            // With no window for this document, the method returns and the count is kept for a
            // later release.
            Visio3DWindow first = wds.FirstOrDefault().Value;
            if (first == null)
                return;

            foreach (var item in wds)
            {
                // Example: a count of 3 with two windows makes six SetActive(false) calls, after
                // which the count is zeroed.
                for (int i = 0; i < WindowActiveCount; i++)
                {
                    item.Value.SetActive(false);
                }
            }
            WindowActiveCount = 0;
        }

        internal void ApplyAnchorDevice()
        {
            var wds = VisioSession.WindowInfos.Where(r => r.Key.Document == doc);
            Visio3DWindow first = wds.FirstOrDefault().Value;
            if (first == null)
                return;

            // The network models are bound to the first window's device, then the animation mode
            // is reapplied.
            if (LicenseManager2.IsModuleEnabled(FeatureFlags.Synchronize) && this.Scene.NetVisioModels != null)
                this.Scene.NetVisioModels.SetDevice(first.Device);

            UpdateNetModels();
        }

        public void RefreshWindows()
        {
            var wds = VisioSession.WindowInfos.Where(r => r.Key.Document == doc);
            Visio3DWindow first = wds.FirstOrDefault().Value;
            if (first == null)
                return;

            // Fits each of this document's windows to its scene, pumping messages between windows.
            foreach (var item in wds)
            {
                item.Value.FitSceneToScreen();
                System.Windows.Forms.Application.DoEvents();
            }
        }

        #endregion

        #region CreateModelShape

        private void ToModelPage(Page pg)
        {
            // The location of an existing page object is carried over to the newly built one.
            Vector3 location = Vector3.Zero;

            SceneObject val = GetPageSceneObject(pg);
            if (val != null)
                location = val.Location;

            SceneObject sceneObject = ShapeFactory.CreatePage(pg);
            if (sceneObject == null)
                return;

            if (val != null)
                sceneObject.Location = location;

            sceneObjs.Add(sceneObject);

            if (_window != null)
                _window.RedrawScene();

            // Shapes queued here are picked up in the same Refresh pass, which copies the shape
            // queue only after the page loop.
            foreach (Shape item in pg.Shapes)
            {
                if (this.cancel_flag)
                    break;

                QueueShapeForRefresh(item);
            }

            if (pg.Name != null)
                sceneObject.Label = pg.Name;

            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Builds a shape's scene object under its page object and keeps the group parent its
        /// previous object had.
        /// </summary>
        private void ToModelCA(Shape cA, System.Windows.Forms.ProgressBar pBar)
        {
            SceneObject sceneObject = ShapeFactory.CreateShape(cA);
            if (sceneObject == null)
                return;

            LayoutShape w3dGroup = null;
            // The previous object's parent is read before the new object is added, because
            // afterwards the lookup could return the new object.
            SceneObject currentObj = this.GetSceneObject(cA);
            if (currentObj != null)
                w3dGroup = currentObj.Parent;

            var pg = cA.ContainingPage;
            string pgId = VisioExtensions.GetPageId(pg);
            if (pg != null)
                sceneObjs[pgId].Satellites.Add(sceneObject);
            else
                sceneObjs.Add(sceneObject);

            // Objects tagged string 4156 register a connection between the objects stored under
            // properties 4189 and 4198, on their own page.
            if (sceneObject.Tag == StringTable.GetString2(4156))
                AddConnection(sceneObject.Id, pgId, pgId, (SceneObject)sceneObject[StringTable.GetString2(4189)], (SceneObject)sceneObject[StringTable.GetString2(4198)], sceneObject.Color);

            // The old group parent is reapplied unless its tag is string 4107.
            if (w3dGroup != null && w3dGroup.Tag != StringTable.GetString2(4107))
                sceneObject.Parent = w3dGroup;

            var sel = GetSelectedShapes();
            if (sel.Contains(cA))
            {
                // The handler is detached while selecting so that mirroring Visio's selection does
                // not raise OnSceneSelectionChanged.
                sceneObjs.SelectionChanged -= new Geometry.SceneObjectList.SelectionChangedEventHandler(OnSceneSelectionChanged);
                sceneObjs.SelectObject(sceneObject, true);
                sceneObjs.SelectionChanged += new Geometry.SceneObjectList.SelectionChangedEventHandler(OnSceneSelectionChanged);
            }

            // A null text leaves the label the factory gave the object.
            if (cA.Text != null)
                sceneObject.Label = cA.Text;

            if (pBar != null)
                pBar.PerformStep();

            System.Windows.Forms.Application.DoEvents();
        }

        public void AddConnection(string lineId, string startPgId, string endPgId, SceneObject start, SceneObject end, System.Drawing.Color color)
        {
            if (!LicenseManager2.IsModuleEnabled(FeatureFlags.Synchronize))
                return;

            // Endpoints are repositioned before registration. An existing connection with the same
            // id is replaced rather than duplicated.
            ReLinkModel(ref start);
            ReLinkModel(ref end);

            if (this.Scene.Connections.ContainsKey(lineId))
                this.Scene.Connections.Remove(lineId);

            this.Scene.Connections.Add(lineId, new ValviVan.Collections.Connection()
            {
                Id = lineId,
                StartId = start.Id,
                StartPageId = startPgId,
                EndId = end.Id,
                EndPageId = endPgId,
                Color = color,
            });

            // The connection is recorded both in the scene's connection table and in its network
            // model set.
            this.Scene.NetVisioModels.Add(lineId, startPgId, endPgId, start, end, color, ConnectorStyle.Default, NetVisioModelSet.ArrowStyle.None);
        }

        private void ReLinkModel(ref SceneObject shp)
        {
            if (shp == null || shp.NetParent == null) return;

            // Only endpoints parented to an object tagged string 4156 are moved. Example:
            // NetParent at (10,5,0), parent at (4,2,1) and a box maximum Z of 6 give (6,3,5).
            if (shp.Parent != null && shp.Parent.Tag == StringTable.GetString2(4156))
            {
                // Invalidate is called on the NetParent before its absolute location and bounding
                // box are read.
                shp.NetParent.Invalidate();

                Vector3 loc = shp.NetParent.AbsoluteLocation - shp.Parent.AbsoluteLocation;

                BoundingBox bbox = shp.NetParent.GetBoundingBox(false, true);
                loc.Z = bbox.Maximum.Z - shp.Parent.AbsoluteLocation.Z;

                shp.Location = loc;
            }
        }

        /// <summary>
        /// 删除图形之间的模型链接。
        /// </summary>
        /// <param name="lineId">连接图形形状的对象标识符。</param>
        public void RemoveConnection(string lineId)
        {
            if (!LicenseManager2.IsModuleEnabled(FeatureFlags.Synchronize))
                return;

            // Removes the connection from both places AddConnection stores it.
            this.Scene.Connections.Remove(lineId);
            ((NetVisioModelSettings)this.Scene.NetVisioModels).Remove(lineId);
        }

        #endregion

        public void Refresh(System.Windows.Forms.ProgressBar pBar = null)
        {
            try
            {
                // Refresh works from snapshots of the queues and leaves clearing them to
                // OnNoEventsPending.
                RequestRefresh(false);

                var nPageS = current_loaded_pages.ToList();
                // The order is fixed: page objects first, then background textures, then ordinary
                // shapes, so shapes can attach to their page objects.
                foreach (Page vP in nPageS.TakeWhile(r => !cancel_flag))
                {
                    ToModelPage(vP);
                }

                var nPageB = current_extended_pages.ToList();
                foreach (Page vP in nPageB.TakeWhile(r => !cancel_flag))
                {
                    UpdatePageTexture(vP);
                }

                var nShapeS = this.current_loaded_shapes.ToList();
                var links = new List<Shape>();
                // Communication links are set aside and built only after all other queued shapes
                // are in the scene.
                foreach (Shape vS in nShapeS.TakeWhile(r => !cancel_flag))
                {
                    if (!VisioExtensions.IsCommunicationLink(vS))
                        ToModelCA(vS, pBar);
                    else
                        links.Add(vS);
                }

                foreach (Shape vS in links.TakeWhile(r => !cancel_flag))
                {
                    ToModelCA(vS, pBar);
                }

                // Shape data of supported shapes is updated after every object has been built.
                foreach (Shape s in nShapeS.TakeWhile(r => !cancel_flag))
                {
                    UpdateSupportedShape(s);
                }

                // Markers are rebuilt and the network models rebound to the first window's device
                // after the scene is complete.
                this.RebuildHyperlinks();
                this.ApplyAnchorDevice();
            }
            catch (Exception ex)
            {
                // Any failure is reported in a message box built from format string 4203, and the
                // rest of the pass is skipped.
                System.Windows.Forms.MessageBox.Show(string.Format(StringTable.GetString2(4203), ex.Message, ex.TargetSite),
                    System.Reflection.Assembly.GetExecutingAssembly().FullName);
            }
        }
    }
}
