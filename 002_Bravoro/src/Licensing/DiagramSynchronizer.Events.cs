using System.Linq;

namespace Licensing
{
    using Microsoft.Office.Interop.Visio;
    using ValviVan.GaltaRa;

    internal sealed partial class DiagramSynchronizer
    {
        private CellWriter cellWriter;
        private System.Collections.Generic.List<SceneObject> lastSelection = new System.Collections.Generic.List<SceneObject>();

        /// <summary>
        /// Follows the application's events with this document's handlers while the document has a
        /// scene; each handler checks that the event is about this document.
        /// </summary>
        internal void Connect()
        {
            cellWriter = new CellWriter(this);
            app.ShapeAdded += OnShapeAdded;
            app.TextChanged += OnShapeTextChanged;
            app.ShapeParentChanged += OnShapeParentChanged;
            app.ShapeChanged += OnShapeChanged;
            app.BeforeShapeDelete += OnShapeDeleted;
            app.PageAdded += OnPageAdded;
            app.PageChanged += OnPageChanged;
            app.BeforePageDelete += RemovePage;
            app.CellChanged += cellWriter.Write;
            app.ConnectionsAdded += OnConnectionsAdded;
            app.ConnectionsDeleted += OnConnectionsDeleted;
            app.EnterScope += OnEnterScope;
            app.ExitScope += OnExitScope;
            app.MarkerEvent += OnMarkerEvent;
            app.NoEventsPending += OnEventsDone;
        }

        internal void Disconnect()
        {
            if (cellWriter == null)
                return;
            app.ShapeAdded -= OnShapeAdded;
            app.TextChanged -= OnShapeTextChanged;
            app.ShapeParentChanged -= OnShapeParentChanged;
            app.ShapeChanged -= OnShapeChanged;
            app.BeforeShapeDelete -= OnShapeDeleted;
            app.PageAdded -= OnPageAdded;
            app.PageChanged -= OnPageChanged;
            app.BeforePageDelete -= RemovePage;
            app.CellChanged -= cellWriter.Write;
            app.ConnectionsAdded -= OnConnectionsAdded;
            app.ConnectionsDeleted -= OnConnectionsDeleted;
            app.EnterScope -= OnEnterScope;
            app.ExitScope -= OnExitScope;
            app.MarkerEvent -= OnMarkerEvent;
            app.NoEventsPending -= OnEventsDone;
            cellWriter = null;
        }

        /// <summary>
        /// The queued pages and shapes are refreshed once the host has no events left, if a
        /// refresh was asked for and the scene is shown.
        /// </summary>
        private void OnEventsDone(Application application)
        {
            if (refreshPending && sceneObjs != null)
                OnNoEventsPending(application);
        }

        private void RequestRefresh(bool pending)
        {
            refreshPending = pending;
        }

        /// <summary>
        /// The first refresh of a new scene: the document's events are followed from now on, and
        /// what LoadPages queued is loaded.
        /// </summary>
        private void StartRefresh()
        {
            Connect();
            sceneObjs.SelectionChanged += new Geometry.SceneObjectList.SelectionChangedEventHandler(OnSceneSelectionChanged);
            RequestRefresh(true);
            OnEventsDone(app);
        }

        /// <summary>
        /// Holds back the 3D windows' repaints while false.
        /// </summary>
        private void EnableUpdates(bool enable)
        {
            AdjustSuspendCount(!enable);
        }

        /// <summary>
        /// Forgets what was queued for the scene that the last window took with it, and stops
        /// following the document's events.
        /// </summary>
        private void ResetScene()
        {
            Disconnect();
            current_loaded_pages.Clear();
            current_extended_pages.Clear();
            current_loaded_shapes.Clear();
            current_connected_pairs.Clear();
            _window = null;
        }

        /// <summary>
        /// Removes the connections that the shape is, or that end at it.
        /// </summary>
        private void RemoveShapeLinks(Shape shape)
        {
            string id = VisioExtensions.GetShapeUniqueId(shape);
            foreach (var connection in this.Scene.Connections.Values.Where(c => c.Id == id || c.StartId == id || c.EndId == id).ToList())
                RemoveConnection(connection.Id);
        }

        /// <summary>
        /// A selection made in the 3D window: in link mode the shapes selected in the drawing are
        /// linked to the chosen page or shape; otherwise the drawing selects the chosen shapes.
        /// </summary>
        private void OnSceneSelectionChanged()
        {
            var selected = this.Scene.GetSelected();
            // The list also reports other changes; only a new selection is handed on.
            if (selected.SequenceEqual(lastSelection))
                return;
            lastSelection = selected;
            SceneObject target = selected.LastOrDefault();
            if (Enabled)
            {
                if (target == null)
                    return;
                CollectLinkSources();
                Page page = GetPg(target.Id);
                if (page != null)
                    LinkSelectionToPage(page);
                else if (FindShapeById(target.Id) != null)
                    LinkSelectionToShape(FindShapeById(target.Id));
                return;
            }

            Window window = app.ActiveWindow;
            if (window == null || window.Type != (short)VisWinTypes.visDrawing)
                return;
            var shapes = selected.Select(item => FindShapeById(item.Id)).Where(shape => shape != null).ToList();
            if (shapes.Count == 0)
                return;
            FocusPageOf(target);
            window.DeselectAll();
            foreach (Shape shape in shapes.Where(s => s.ContainingPage == window.Page))
                window.Select(shape, 2);
        }
    }
}
