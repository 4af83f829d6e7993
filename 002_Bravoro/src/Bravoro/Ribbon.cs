/*
 * Builds and drives the add-in's ribbon tab, which controls the 3D views of open Visio documents.
 * Most handlers follow the same path: read the clicked control's state, apply it to the live
 * views, then write it to RegistrySettings and call SaveAll. The live views are every non-null
 * Visio3DWindow in VisioSession.WindowInfos, or every DiagramSynchronizer in
 * VisioSession.DocumentInfos. SyncControlStates does the reverse: it copies the stored settings
 * into the controls and uses license module flags to decide which groups are visible. Ribbon_Load
 * runs it once and then calls EnableDocumentControls(false), so at first only ToolsGroup stays
 * usable. The template gallery and models menu are filled from folders under the data directory,
 * and choosing an entry sets OpenWithDocument before Visio opens the file.
 */
namespace Bravoro {
    
    public sealed partial class Ribbon : Microsoft.Office.Tools.Ribbon.RibbonBase {
        
        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonTab BravoroTab;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup WallsGroup;
        
        /// <summary>
        /// Opens an anchor window for the active document's synchronizer, if that document has one.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonButton RefreshButton;
        
        /// <summary>
        /// Its checked state is copied to each window's AnimateSelection and stored in
        /// RegistrySettings.AnimateSelection.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton AnimateSelectionButton;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup LayoutGroup;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton GlassWallsButton;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup SettingsGroup;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup DisplayGroup;
        
        /// <summary>
        /// The selected index is stored directly as RegistrySettings.LayoutKind. Index 0 is stack,
        /// 1 is tape and 2 is plane, in the order InitializeComponent adds the items.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonGallery StackLayoutGallery;
        
        /// <summary>
        /// The selected index times 4 is stored as RegistrySettings.LayoutSpacing. The four items
        /// give spacings of 0, 4, 8 and 12.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonGallery CloudSpacingGallery;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ShapeManagerButton;
        
        /// <summary>
        /// The only group that EnableDocumentControls leaves alone, so settings, templates, models
        /// and help stay usable with no document open.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup ToolsGroup;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonButton AboutButton;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonButton UserGuideButton;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton SchematicWallsButton;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup ModelGroup;
        
        /// <summary>
        /// Each item's Tag holds the file path that TemplateGallery_Click passes to Documents.Open.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonGallery TemplateGallery;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu MoreMenu;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonButton EmailButton;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SettingsFormButton;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator ToolsSeparator;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton WireframePagesButton;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup TraceLinksGroup;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton TraceLinksButton;
        
        /// <summary>
        /// A split toggle button with no stored flag of its own. Its checked state is derived from
        /// ArcBallViscosity (see SyncControlStates).
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton AutoRotateButton;
        
        /// <summary>
        /// Stored as EndlessAutoRotate. It changes the live viscosity only while AutoRotateButton
        /// is checked.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonCheckBox AutoRotateCheckBox;
        
        /// <summary>
        /// A split toggle button that shows or hides page objects. It holds
        /// PageTransparencyCheckBox and WireframePagesButton as sub-items.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton ShowPagesButton;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonCheckBox PageTransparencyCheckBox;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator DisplaySeparator;
        
        /// <summary>
        /// Dynamic, so LoadModels can replace its submenus after the ribbon has loaded.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu ModelsMenu;
        
        /// <summary>
        /// Enabled only while TraceLinksButton is both enabled and checked. SyncControlStates,
        /// TraceLinksButton_Click and EnableDocumentControls all recompute this.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton HideUnselectedButton;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton DisplayLabelsButton;
        
        private void Ribbon_Load(object sender, Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs e) {
            // The ribbon is registered with the session before anything else, then controls are
            // synced from settings. EnableDocumentControls(false) comes last because it overrides
            // the Enabled states that SyncControlStates just set.
            Licensing.VisioSession.Ribbon = this;
            this.SyncControlStates();
            this.EnableDocumentControls(false);
        }
        
        /// <summary>
        /// Copies every persisted setting and license flag into the controls, then rebuilds the
        /// template and model lists from disk. Setting Checked from code here does not run the
        /// Click handlers, so the live windows are not touched.
        /// </summary>
        internal void SyncControlStates() {
            this.DisplayLabelsButton.Checked = Licensing.RegistrySettings.DrawLabels;
            this.AnimateSelectionButton.Checked = Licensing.RegistrySettings.AnimateSelection;
            this.ShowPagesButton.Checked = Licensing.RegistrySettings.ShowPages;
            this.GlassWallsButton.Checked = Licensing.RegistrySettings.GlassWalls;
            this.SchematicWallsButton.Checked = Licensing.RegistrySettings.SchematicWalls;
            // Auto-rotate has no flag of its own. It counts as on whenever the stored ArcBallViscosity is
            // above DefaultViscosity. AutoRotateButton_Click stores exactly DefaultViscosity when
            // it is turned off, so the on values (1 or AutoRotateViscosity) must stay above
            // DefaultViscosity for the state to survive a restart.
            this.AutoRotateButton.Checked = (Licensing.RegistrySettings.ArcBallViscosity > Licensing.ArcBallDefaults.DefaultViscosity);
            this.AutoRotateCheckBox.Checked = Licensing.RegistrySettings.EndlessAutoRotate;
            this.WireframePagesButton.Checked = Licensing.RegistrySettings.WireframePages;
            this.TraceLinksButton.Checked = Licensing.RegistrySettings.TraceLinks;
            this.PageTransparencyCheckBox.Checked = Licensing.RegistrySettings.TransparentPages;
            // Enabled only when trace links is on, for example after a restart with TraceLinks
            // true and the group enabled.
            this.HideUnselectedButton.Enabled = (this.TraceLinksButton.Enabled ? this.TraceLinksButton.Checked : false);
            // Groups for unlicensed modules are hidden rather than disabled. WallsGroup uses the
            // LicenseFeature flag.
            this.ModelGroup.Visible = Licensing.LicenseManager2.IsModuleEnabled(Licensing.FeatureFlags.ModelManager);
            this.WallsGroup.Visible = Licensing.LicenseManager2.IsModuleEnabled(Licensing.FeatureFlags.LicenseFeature);
            this.TraceLinksGroup.Visible = Licensing.LicenseManager2.IsModuleEnabled(Licensing.FeatureFlags.TraceLinks);
            // LayoutKind must be 0 to 2 to select one of the three layout items. The gallery's
            // icon then copies the selected item's image.
            this.StackLayoutGallery.SelectedItemIndex = Licensing.RegistrySettings.LayoutKind;
            this.StackLayoutGallery.Image = this.StackLayoutGallery.SelectedItem.Image;
            // Inverse of CloudSpacingGallery_Click. A stored spacing of 8 gives index 2, and 6
            // also gives 1 because the result is truncated to an int.
            this.CloudSpacingGallery.SelectedItemIndex = (int)(Licensing.RegistrySettings.LayoutSpacing / 4);
            this.CloudSpacingGallery.Image = this.CloudSpacingGallery.SelectedItem.Image;
            // Both loaders clear their lists first, so calling SyncControlStates again does not
            // duplicate entries.
            this.LoadTemplates();
            this.LoadModels();
        }
        
        private void RefreshButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            Licensing.DiagramSynchronizer synchronizer;
            // TryGetValue leaves synchronizer null when the active document has no entry, so the
            // click then does nothing.
            Licensing.VisioSession.DocumentInfos.TryGetValue(Licensing.VisioSession.VisioApplication.ActiveDocument, out synchronizer);
            if ((synchronizer != null)) {
                synchronizer.CreateAnchorWindow();
            }
        }
        
        private void DisplayLabelsButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            // WindowInfos can hold null values, so null entries are filtered out here as in the
            // other handlers.
            foreach (Visio3DWindow window in System.Linq.Enumerable.Where(Licensing.VisioSession.WindowInfos.Values, candidate => candidate != null)) {
                window.DrawLabels = this.DisplayLabelsButton.Checked;
            }
            // The label toggle is persisted in DrawLabels, and SyncControlStates reads it back
            // from there.
            Licensing.RegistrySettings.DrawLabels = this.DisplayLabelsButton.Checked;
            Licensing.RegistrySettings.SaveAll();
        }
        
        /// <summary>
        /// Pushes the toggle to every live window, then persists it, in the same pattern as
        /// DisplayLabelsButton_Click.
        /// </summary>
        private void AnimateSelectionButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            foreach (Visio3DWindow window in System.Linq.Enumerable.Where(Licensing.VisioSession.WindowInfos.Values, candidate => candidate != null)) {
                window.AnimateSelection = this.AnimateSelectionButton.Checked;
            }
            Licensing.RegistrySettings.AnimateSelection = this.AnimateSelectionButton.Checked;
            Licensing.RegistrySettings.SaveAll();
        }
        
        private void GlassWallsButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            try {
                System.Collections.Generic.IEnumerable<Visio3DWindow> windows = System.Linq.Enumerable.Where(Licensing.VisioSession.WindowInfos.Values, candidate => candidate != null);
                System.Collections.Generic.IEnumerable<ValviVan.GaltaRa.SceneObject> sceneObjects = System.Linq.Enumerable.SelectMany(windows, window => System.Linq.Enumerable.Cast<ValviVan.GaltaRa.SceneObject>(window.SceneObjects));
                // Walls are found by comparing each scene object's Tag with one string-table
                // entry. Only matching objects in non-null windows are changed.
                foreach (ValviVan.GaltaRa.SceneObject wall in System.Linq.Enumerable.Where(sceneObjects, sceneObject => sceneObject.Tag == Licensing.StringTable.Get(3285))) {
                    // When checked, alpha becomes 100 and the wall's current RGB is kept, so
                    // checking twice gives the same result. When unchecked, the color is read back
                    // from a value stored on the wall under a string-table key.
                    wall.Color = (this.GlassWallsButton.Checked ? System.Drawing.Color.FromArgb(100, ((int)(wall.Color.R)), ((int)(wall.Color.G)), ((int)(wall.Color.B))) : ((System.Drawing.Color)(wall[Licensing.StringTable.Get(3242)])));
                }
                Licensing.RegistrySettings.GlassWalls = this.GlassWallsButton.Checked;
                Licensing.RegistrySettings.SaveAll();
            }
            catch (System.Exception ) {
            }
        }
        
        private void SchematicWallsButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            try {
                foreach (Visio3DWindow window in Licensing.VisioSession.WindowInfos.Values) {
                    if ((window == null)) {
                        continue;
                    }
                    // Each tagged wall gets one of two heights stored on the object: the first key
                    // when schematic is on, the second when it is off.
                    foreach (ValviVan.GaltaRa.SceneObject sceneObject in window.SceneObjects) {
                        if ((sceneObject.Tag != Licensing.StringTable.Get(3285))) {
                            continue;
                        }
                        // A GapWall has its Height set and then continues, so it never reaches the
                        // Box branch below.
                        ValviVan.GaltaRa.Geometric.GapWall gapWall = (sceneObject as ValviVan.GaltaRa.Geometric.GapWall);
                        if ((gapWall != null)) {
                            gapWall.Height = (this.SchematicWallsButton.Checked ? ((float)(gapWall[Licensing.StringTable.Get(3266)])) : ((float)(gapWall[Licensing.StringTable.Get(3253)])));
                            continue;
                        }
                        ValviVan.GaltaRa.Geometric.Box box = (sceneObject as ValviVan.GaltaRa.Geometric.Box);
                        if ((box != null)) {
                            // Vector3 is a struct, so Size returns a copy. Changing only Z and
                            // assigning the copy back is what updates the box.
                            SlimDX.Vector3 size = box.Size;
                            size.Z = (this.SchematicWallsButton.Checked ? ((float)(box[Licensing.StringTable.Get(3266)])) : ((float)(box[Licensing.StringTable.Get(3253)])));
                            box.Size = size;
                        }
                    }
                }
                Licensing.RegistrySettings.SchematicWalls = this.SchematicWallsButton.Checked;
                Licensing.RegistrySettings.SaveAll();
            }
            catch (System.Exception ) {
            }
        }
        
        private void SettingsGroup_DialogLauncherClick(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            // Modal, and disposed when it closes. SettingsFormButton_Click opens the same form.
            using (Bravoro.UI.SettingsForm settingsForm = new Bravoro.UI.SettingsForm()) {
                settingsForm.ShowDialog();
            }
        }
        
        private void StackLayoutGallery_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            // Stores the new kind, then gives each open document a fresh layout manager from
            // MakerFactory.CreateDefault and re-arranges it. LayoutKind is saved before
            // CreateDefault runs.
            this.StackLayoutGallery.Image = this.StackLayoutGallery.SelectedItem.Image;
            Licensing.RegistrySettings.LayoutKind = this.StackLayoutGallery.SelectedItemIndex;
            Licensing.RegistrySettings.SaveAll();
            foreach (System.Collections.Generic.KeyValuePair<Microsoft.Office.Interop.Visio.Document, Licensing.DiagramSynchronizer> entry in Licensing.VisioSession.DocumentInfos) {
                entry.Value.LayoutManager = Licensing.MakerFactory.CreateDefault();
                entry.Value.LayoutManager.Arrange(entry.Value, true);
            }
        }
        
        private void CloudSpacingGallery_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            this.CloudSpacingGallery.Image = this.CloudSpacingGallery.SelectedItem.Image;
            // Index 3, for example, stores a spacing of 12. Each document is then rebuilt in the
            // same way as for a layout change.
            Licensing.RegistrySettings.LayoutSpacing = (this.CloudSpacingGallery.SelectedItemIndex * 4);
            Licensing.RegistrySettings.SaveAll();
            foreach (System.Collections.Generic.KeyValuePair<Microsoft.Office.Interop.Visio.Document, Licensing.DiagramSynchronizer> entry in Licensing.VisioSession.DocumentInfos) {
                entry.Value.LayoutManager = Licensing.MakerFactory.CreateDefault();
                entry.Value.LayoutManager.Arrange(entry.Value, true);
            }
        }
        
        private void ShapeManagerButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            // Checks the ModelManager module again even though ModelGroup is already hidden when
            // that module is off.
            if ((Licensing.LicenseManager2.IsModuleEnabled(Licensing.FeatureFlags.ModelManager) == false)) {
                return;
            }
            using (Bravoro.UI.ModelManagerForm modelManagerForm = new Bravoro.UI.ModelManagerForm()) {
                modelManagerForm.ShowDialog();
            }
        }
        
        private void AboutButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            using (Bravoro.UI.AboutForm aboutForm = new Bravoro.UI.AboutForm()) {
                aboutForm.ShowDialog();
            }
        }
        
        private void UserGuideButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            // The directory part of the executing assembly's CodeBase is joined with a
            // string-table suffix, and Process.Start opens the result through the shell.
            string guidePath = (System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().CodeBase) + Licensing.StringTable.Get(4387));
            System.Diagnostics.Process.Start(guidePath);
        }
        
        private void TemplateGallery_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            // OpenWithDocument is set before the document opens, for the code that reacts to the opened
            // document.
            Licensing.RegistrySettings.OpenWithDocument = true;
            Microsoft.Office.Interop.Visio.Documents documents = Licensing.VisioSession.VisioApplication.Documents;
            // The Tag is the path LoadTemplates stored for the selected item.
            documents.Open((string)this.TemplateGallery.SelectedItem.Tag);
        }
        
        private void LoadTemplates() {
            // Cleared outside the try. If the folder cannot be read, the gallery stays empty or
            // partly filled and no error is shown.
            this.TemplateGallery.Items.Clear();
            try {
                string templateFolder = System.IO.Path.Combine(Licensing.GaltaRaViewControl.GetDataDirectory(), Licensing.StringTable.Get(4420));
                foreach (string file in System.IO.Directory.EnumerateFiles(templateFolder, Licensing.StringTable.Get(4435))) {
                    Microsoft.Office.Tools.Ribbon.RibbonDropDownItem item = this.Factory.CreateRibbonDropDownItem();
                    item.OfficeImageId = Licensing.StringTable.Get(4446);
                    item.Label = System.IO.Path.GetFileNameWithoutExtension(file);
                    // The Tag is the full file path after two string-table replacements. The label
                    // is just the file name without its extension.
                    item.Tag = file.Replace(Licensing.StringTable.Get(4116), Licensing.StringTable.Get(1925)).Replace(Licensing.StringTable.Get(4467), Licensing.StringTable.Get(1925));
                    this.TemplateGallery.Items.Add(item);
                }
            }
            catch {
            }
        }
        
        /// <summary>
        /// Builds one submenu per direct subfolder of the models folder and one button per matching
        /// file inside it. Files placed directly in the models folder, and deeper subfolders, are
        /// not listed.
        /// </summary>
        private void LoadModels() {
            try {
                this.ModelsMenu.Items.Clear();
                string modelFolder = System.IO.Path.Combine(Licensing.GaltaRaViewControl.GetDataDirectory(), Licensing.StringTable.Get(4472));
                System.Collections.Generic.IEnumerable<string> categories = System.IO.Directory.EnumerateDirectories(modelFolder);
                foreach (string category in categories) {
                    Microsoft.Office.Tools.Ribbon.RibbonMenu categoryMenu = this.Factory.CreateRibbonMenu();
                    categoryMenu.Label = System.IO.Path.GetFileName(category);
                    categoryMenu.OfficeImageId = Licensing.StringTable.Get(4521);
                    // Each category submenu is also Dynamic so its items can be added at runtime.
                    categoryMenu.Dynamic = true;
                    this.ModelsMenu.Items.Add(categoryMenu);
                    System.Collections.Generic.IEnumerable<string> files = System.IO.Directory.EnumerateFiles(category, Licensing.StringTable.Get(4435));
                    foreach (string file in files) {
                        Microsoft.Office.Tools.Ribbon.RibbonButton modelButton = this.Factory.CreateRibbonButton();
                        modelButton.OfficeImageId = Licensing.StringTable.Get(4521);
                        // The displayed label is the file name with one string-table fragment
                        // removed and another replaced.
                        modelButton.Label = System.IO.Path.GetFileNameWithoutExtension(file).Replace(Licensing.StringTable.Get(4552), "").Replace(Licensing.StringTable.Get(4569), Licensing.StringTable.Get(4572));
                        modelButton.Tag = file.Replace(Licensing.StringTable.Get(4116), Licensing.StringTable.Get(1925)).Replace(Licensing.StringTable.Get(4467), Licensing.StringTable.Get(1925));
                        // All model buttons share one handler. The clicked button's Tag tells the
                        // handler which file to open.
                        modelButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ModelButton_Click);
                        categoryMenu.Items.Add(modelButton);
                    }
                }
            }
            catch {
            }
        }
        
        private void ModelButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            // The cast guards against a sender that is not a RibbonButton, in which case nothing
            // happens.
            Microsoft.Office.Tools.Ribbon.RibbonButton button = (sender as Microsoft.Office.Tools.Ribbon.RibbonButton);
            if ((button == null)) {
                return;
            }
            // As for templates, OpenWithDocument is set before the document is opened.
            Licensing.RegistrySettings.OpenWithDocument = true;
            Microsoft.Office.Interop.Visio.Documents documents = Licensing.VisioSession.VisioApplication.Documents;
            documents.Open((string)button.Tag);
        }
        
        public void EnableDocumentControls(bool bEnable) {
            // Disables or enables only the direct items of every group except ToolsGroup. Items
            // nested in split buttons, such as the checkboxes, are not in group.Items and are not
            // changed by this loop.
            System.Collections.Generic.IEnumerable<Microsoft.Office.Tools.Ribbon.RibbonGroup> groups = System.Linq.Enumerable.Where(this.BravoroTab.Groups, group => group != this.ToolsGroup);
            foreach (Microsoft.Office.Tools.Ribbon.RibbonControl control in System.Linq.Enumerable.SelectMany<Microsoft.Office.Tools.Ribbon.RibbonGroup, Microsoft.Office.Tools.Ribbon.RibbonControl>(groups, group => group.Items)) {
                control.Enabled = bEnable;
            }
            // The loop has just given HideUnselectedButton the same Enabled value as every other
            // item. This line recomputes it so that enabling the ribbon does not enable it while
            // trace links is unchecked.
            this.HideUnselectedButton.Enabled = (this.TraceLinksButton.Enabled ? this.TraceLinksButton.Checked : false);
        }
        
        private void EmailButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            try {
                // Starts a process whose FileName comes from the string table. Dispose only
                // releases the Process object, not the program that was started.
                System.Diagnostics.Process process = new System.Diagnostics.Process() {
                        StartInfo = {
                            FileName = Licensing.StringTable.Get(4577)
                        }
                    };
                process.Start();
                process.Dispose();
            }
            catch (System.Exception ex) {
                // Any start failure is shown to the user, unlike the wall handlers, which ignore
                // errors.
                System.Windows.Forms.MessageBox.Show(ex.Message, Licensing.UiResources.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
        }
        
        private void SettingsFormButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            using (Bravoro.UI.SettingsForm settingsForm = new Bravoro.UI.SettingsForm()) {
                settingsForm.ShowDialog();
            }
        }
        
        private void WireframePagesButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            System.Collections.Generic.IEnumerable<Visio3DWindow> windows = System.Linq.Enumerable.Where(Licensing.VisioSession.WindowInfos.Values, candidate => candidate != null);
            System.Collections.Generic.IEnumerable<ValviVan.GaltaRa.SceneObject> sceneObjects = System.Linq.Enumerable.SelectMany<Visio3DWindow, ValviVan.GaltaRa.SceneObject>(windows, window => window.SceneObjects);
            // Pages are the scene objects whose Tag matches one string-table entry. A wireframe
            // page cannot be selected, so clicks reach what lies behind it.
            foreach (ValviVan.GaltaRa.SceneObject page in System.Linq.Enumerable.Where(sceneObjects, sceneObject => sceneObject.Tag == Licensing.StringTable.Get(4107))) {
                page.WireFrame = this.WireframePagesButton.Checked;
                page.IsSelectable = !(page.WireFrame);
            }
            Licensing.RegistrySettings.WireframePages = this.WireframePagesButton.Checked;
            Licensing.RegistrySettings.SaveAll();
        }
        
        private void TraceLinksButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            // Returns early when the TraceLinks module is unlicensed. In that case the click
            // changes neither the setting nor the views.
            if ((Licensing.LicenseManager2.IsModuleEnabled(Licensing.FeatureFlags.TraceLinks) == false)) {
                return;
            }
            // Recomputed first, so HideUnselectedButton follows the new state even if a window
            // update later throws.
            this.HideUnselectedButton.Enabled = (this.TraceLinksButton.Enabled ? this.TraceLinksButton.Checked : false);
            Licensing.RegistrySettings.TraceLinks = this.TraceLinksButton.Checked;
            Licensing.RegistrySettings.SaveAll();
            // Windows without a model set are skipped. Each remaining window's links are rebuilt
            // with state Success, or cleared with state Warning. The HideUnselected state is not
            // applied again here.
            foreach (Visio3DWindow window in System.Linq.Enumerable.Where(Licensing.VisioSession.WindowInfos.Values, candidate => candidate != null && candidate.SceneObjects.NetVisioModels != null)) {
                if (Licensing.RegistrySettings.TraceLinks) {
                    window.SceneObjects.NetVisioModels.BuildLinks();
                    ((NetVisioModelSettings)(window.SceneObjects.NetVisioModels)).State = NetVisioModelSettings.LinkState.Success;
                }
                else {
                    ((NetVisioModelSettings)(window.SceneObjects.NetVisioModels)).ClearLinks();
                    ((NetVisioModelSettings)(window.SceneObjects.NetVisioModels)).State = NetVisioModelSettings.LinkState.Warning;
                }
            }
        }
        
        private void AutoRotateCheckBox_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            Licensing.RegistrySettings.EndlessAutoRotate = this.AutoRotateCheckBox.Checked;
            Licensing.RegistrySettings.SaveAll();
            // While auto-rotate is off, only the endless flag is stored, and the viscosity keeps
            // DefaultViscosity.
            if ((this.AutoRotateButton.Checked == false)) {
                return;
            }
            // 1 is used when EndlessAutoRotate is set, and AutoRotateViscosity otherwise. Both must
            // exceed DefaultViscosity; see SyncControlStates.
            Licensing.RegistrySettings.ArcBallViscosity = (Licensing.RegistrySettings.EndlessAutoRotate ? 1f : Licensing.ArcBallDefaults.AutoRotateViscosity);
            Licensing.RegistrySettings.SaveAll();
            // Live windows get the new viscosity at once, without needing to be reopened.
            foreach (Visio3DWindow window in System.Linq.Enumerable.Where(Licensing.VisioSession.WindowInfos.Values, candidate => candidate != null)) {
                window.ArcBall.Viscosity = Licensing.RegistrySettings.ArcBallViscosity;
            }
        }
        
        private void AutoRotateButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            // Checked and endless gives 1. Checked and not endless gives AutoRotateViscosity.
            // Unchecked gives DefaultViscosity, which SyncControlStates reads back as off.
            Licensing.RegistrySettings.ArcBallViscosity = (this.AutoRotateButton.Checked ? (Licensing.RegistrySettings.EndlessAutoRotate ? 1f : Licensing.ArcBallDefaults.AutoRotateViscosity) : Licensing.ArcBallDefaults.DefaultViscosity);
            Licensing.RegistrySettings.SaveAll();
            foreach (Visio3DWindow window in System.Linq.Enumerable.Where(Licensing.VisioSession.WindowInfos.Values, candidate => candidate != null)) {
                window.ArcBall.Viscosity = Licensing.RegistrySettings.ArcBallViscosity;
            }
        }
        
        private void PageTransparencyCheckBox_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            Licensing.RegistrySettings.TransparentPages = this.PageTransparencyCheckBox.Checked;
            Licensing.RegistrySettings.SaveAll();
            System.Collections.Generic.IEnumerable<Visio3DWindow> windows = System.Linq.Enumerable.Where(Licensing.VisioSession.WindowInfos.Values, candidate => candidate != null);
            foreach (ValviVan.GaltaRa.SceneObject sceneObject in System.Linq.Enumerable.SelectMany<Visio3DWindow, ValviVan.GaltaRa.SceneObject>(windows, window => window.SceneObjects)) {
                if ((sceneObject.Tag == Licensing.StringTable.Get(4107))) {
                    // Only the alpha changes: PageTransparency when checked, 255 (opaque) when
                    // unchecked. FromArgb(alpha, color) keeps the page's RGB.
                    sceneObject.Color = System.Drawing.Color.FromArgb((this.PageTransparencyCheckBox.Checked ? Bravoro.Factory.PageMaker.PageTransparency : 255), sceneObject.Color);
                }
            }
        }
        
        private void ShowPagesButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            System.Collections.Generic.IEnumerable<Visio3DWindow> windows = System.Linq.Enumerable.Where(Licensing.VisioSession.WindowInfos.Values, candidate => candidate != null);
            foreach (ValviVan.GaltaRa.SceneObject sceneObject in System.Linq.Enumerable.SelectMany<Visio3DWindow, ValviVan.GaltaRa.SceneObject>(windows, window => window.SceneObjects)) {
                // Hidden pages are also made unselectable, so they cannot be clicked while
                // invisible.
                if ((sceneObject.Tag != null) && (sceneObject.Tag == Licensing.StringTable.Get(4107))) {
                    sceneObject.IsVisible = this.ShowPagesButton.Checked;
                    sceneObject.IsSelectable = this.ShowPagesButton.Checked;
                }
            }
            Licensing.RegistrySettings.ShowPages = this.ShowPagesButton.Checked;
            Licensing.RegistrySettings.SaveAll();
            foreach (System.Collections.Generic.KeyValuePair<Microsoft.Office.Interop.Visio.Document, Licensing.DiagramSynchronizer> entry in Licensing.VisioSession.DocumentInfos) {
                // Unlike the gallery handlers, this re-arranges with each document's existing
                // LayoutManager instead of creating a new one.
                entry.Value.LayoutManager.Arrange(entry.Value, true);
            }
        }
        
        /// <summary>
        /// Picks a link state for each window in order of precedence. With HideUnselected on, the
        /// state is Inactive whatever TraceLinks is. Otherwise TraceLinks true gives Success and
        /// false gives Warning.
        /// </summary>
        private void HideUnselectedButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e) {
            if ((Licensing.LicenseManager2.IsModuleEnabled(Licensing.FeatureFlags.TraceLinks) == false)) {
                return;
            }
            Licensing.RegistrySettings.HideUnselected = this.HideUnselectedButton.Checked;
            Licensing.RegistrySettings.SaveAll();
            // Like TraceLinksButton_Click, this only touches windows whose model set is not null.
            foreach (Visio3DWindow window in System.Linq.Enumerable.Where(Licensing.VisioSession.WindowInfos.Values, candidate => candidate != null && candidate.SceneObjects.NetVisioModels != null)) {
                NetVisioModelSet models = window.SceneObjects.NetVisioModels;
                NetVisioModelSettings.LinkState state;
                if (Licensing.RegistrySettings.HideUnselected) {
                    state = NetVisioModelSettings.LinkState.Inactive;
                }
                else if (Licensing.RegistrySettings.TraceLinks) {
                    state = NetVisioModelSettings.LinkState.Success;
                }
                else {
                    state = NetVisioModelSettings.LinkState.Warning;
                }
                ((NetVisioModelSettings)(models)).State = state;
            }
        }
        
        protected override void Dispose(bool disposing) {
            // Only the components container is released here. The ribbon controls are left to the
            // base class.
            if ((disposing && (this.components != null))) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Creates every control, wires its Click handler and adds the seven groups to the tab in
        /// display order. The order in which gallery items are added fixes the index meanings that
        /// the gallery handlers store. DisplayLabelsButton and AnimateSelectionButton start
        /// checked, but SyncControlStates overwrites them on load. Load is hooked last, so
        /// Ribbon_Load runs only after all controls exist. Layout is suspended on the tab and
        /// groups while they are filled, then resumed.
        /// </summary>
        private void InitializeComponent() {
            Microsoft.Office.Tools.Ribbon.RibbonDialogLauncher settingsLauncher = this.Factory.CreateRibbonDialogLauncher();
            Microsoft.Office.Tools.Ribbon.RibbonDropDownItem stackItem = this.Factory.CreateRibbonDropDownItem();
            Microsoft.Office.Tools.Ribbon.RibbonDropDownItem tapeItem = this.Factory.CreateRibbonDropDownItem();
            Microsoft.Office.Tools.Ribbon.RibbonDropDownItem planeItem = this.Factory.CreateRibbonDropDownItem();
            Microsoft.Office.Tools.Ribbon.RibbonDropDownItem noneSpaceItem = this.Factory.CreateRibbonDropDownItem();
            Microsoft.Office.Tools.Ribbon.RibbonDropDownItem smallSpaceItem = this.Factory.CreateRibbonDropDownItem();
            Microsoft.Office.Tools.Ribbon.RibbonDropDownItem mediumSpaceItem = this.Factory.CreateRibbonDropDownItem();
            Microsoft.Office.Tools.Ribbon.RibbonDropDownItem largeSpaceItem = this.Factory.CreateRibbonDropDownItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ribbon));
            this.BravoroTab = this.Factory.CreateRibbonTab();
            this.SettingsGroup = this.Factory.CreateRibbonGroup();
            this.RefreshButton = this.Factory.CreateRibbonButton();
            this.DisplayGroup = this.Factory.CreateRibbonGroup();
            this.ShowPagesButton = this.Factory.CreateRibbonSplitButton();
            this.PageTransparencyCheckBox = this.Factory.CreateRibbonCheckBox();
            this.WireframePagesButton = this.Factory.CreateRibbonToggleButton();
            this.DisplaySeparator = this.Factory.CreateRibbonSeparator();
            this.DisplayLabelsButton = this.Factory.CreateRibbonToggleButton();
            this.AnimateSelectionButton = this.Factory.CreateRibbonToggleButton();
            this.AutoRotateButton = this.Factory.CreateRibbonSplitButton();
            this.AutoRotateCheckBox = this.Factory.CreateRibbonCheckBox();
            this.LayoutGroup = this.Factory.CreateRibbonGroup();
            this.StackLayoutGallery = this.Factory.CreateRibbonGallery();
            this.CloudSpacingGallery = this.Factory.CreateRibbonGallery();
            this.WallsGroup = this.Factory.CreateRibbonGroup();
            this.GlassWallsButton = this.Factory.CreateRibbonToggleButton();
            this.SchematicWallsButton = this.Factory.CreateRibbonToggleButton();
            this.TraceLinksGroup = this.Factory.CreateRibbonGroup();
            this.TraceLinksButton = this.Factory.CreateRibbonToggleButton();
            this.HideUnselectedButton = this.Factory.CreateRibbonToggleButton();
            this.ModelGroup = this.Factory.CreateRibbonGroup();
            this.ShapeManagerButton = this.Factory.CreateRibbonButton();
            this.ToolsGroup = this.Factory.CreateRibbonGroup();
            this.SettingsFormButton = this.Factory.CreateRibbonButton();
            this.TemplateGallery = this.Factory.CreateRibbonGallery();
            this.ModelsMenu = this.Factory.CreateRibbonMenu();
            this.ToolsSeparator = this.Factory.CreateRibbonSeparator();
            this.UserGuideButton = this.Factory.CreateRibbonButton();
            this.AboutButton = this.Factory.CreateRibbonButton();
            this.EmailButton = this.Factory.CreateRibbonButton();
            this.MoreMenu = this.Factory.CreateRibbonMenu();
            this.BravoroTab.SuspendLayout();
            this.SettingsGroup.SuspendLayout();
            this.DisplayGroup.SuspendLayout();
            this.LayoutGroup.SuspendLayout();
            this.WallsGroup.SuspendLayout();
            this.TraceLinksGroup.SuspendLayout();
            this.ModelGroup.SuspendLayout();
            this.ToolsGroup.SuspendLayout();
            this.BravoroTab.Groups.Add(this.SettingsGroup);
            this.BravoroTab.Groups.Add(this.DisplayGroup);
            this.BravoroTab.Groups.Add(this.LayoutGroup);
            this.BravoroTab.Groups.Add(this.WallsGroup);
            this.BravoroTab.Groups.Add(this.TraceLinksGroup);
            this.BravoroTab.Groups.Add(this.ModelGroup);
            this.BravoroTab.Groups.Add(this.ToolsGroup);
            this.BravoroTab.Label = Licensing.StringTable.Get(2088);
            this.BravoroTab.Name = Licensing.StringTable.Get(4702);
            this.SettingsGroup.DialogLauncher = settingsLauncher;
            this.SettingsGroup.Items.Add(this.RefreshButton);
            this.SettingsGroup.Label = Licensing.StringTable.Get(4719);
            this.SettingsGroup.Name = Licensing.StringTable.Get(4734);
            this.SettingsGroup.DialogLauncherClick += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SettingsGroup_DialogLauncherClick);
            this.RefreshButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.RefreshButton.Description = Licensing.StringTable.Get(4743);
            this.RefreshButton.Image = Licensing.UiResources.sova;
            this.RefreshButton.Label = Licensing.StringTable.Get(4743);
            this.RefreshButton.Name = Licensing.StringTable.Get(4784);
            this.RefreshButton.ScreenTip = Licensing.StringTable.Get(4807);
            this.RefreshButton.ShowImage = true;
            this.RefreshButton.SuperTip = Licensing.StringTable.Get(4880);
            this.RefreshButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.RefreshButton_Click);
            this.DisplayGroup.Items.Add(this.ShowPagesButton);
            this.DisplayGroup.Items.Add(this.DisplaySeparator);
            this.DisplayGroup.Items.Add(this.DisplayLabelsButton);
            this.DisplayGroup.Items.Add(this.AnimateSelectionButton);
            this.DisplayGroup.Items.Add(this.AutoRotateButton);
            this.DisplayGroup.Label = Licensing.StringTable.Get(4925);
            this.DisplayGroup.Name = Licensing.StringTable.Get(4934);
            this.ShowPagesButton.ButtonType = Microsoft.Office.Tools.Ribbon.RibbonButtonType.ToggleButton;
            this.ShowPagesButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.ShowPagesButton.Image = Licensing.UiResources.ShowPages;
            this.ShowPagesButton.Items.Add(this.PageTransparencyCheckBox);
            this.ShowPagesButton.Items.Add(this.WireframePagesButton);
            this.ShowPagesButton.Label = Licensing.StringTable.Get(4943);
            this.ShowPagesButton.Name = Licensing.StringTable.Get(4964);
            this.ShowPagesButton.ScreenTip = Licensing.StringTable.Get(4989);
            this.ShowPagesButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShowPagesButton_Click);
            this.PageTransparencyCheckBox.Description = Licensing.StringTable.Get(5050);
            this.PageTransparencyCheckBox.Label = Licensing.StringTable.Get(5050);
            this.PageTransparencyCheckBox.Name = Licensing.StringTable.Get(5073);
            this.PageTransparencyCheckBox.ScreenTip = Licensing.StringTable.Get(5104);
            this.PageTransparencyCheckBox.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PageTransparencyCheckBox_Click);
            this.WireframePagesButton.Description = Licensing.StringTable.Get(5157);
            this.WireframePagesButton.Image = Licensing.UiResources.WireframePages;
            this.WireframePagesButton.Label = Licensing.StringTable.Get(5157);
            this.WireframePagesButton.Name = Licensing.StringTable.Get(5188);
            this.WireframePagesButton.ScreenTip = Licensing.StringTable.Get(5223);
            this.WireframePagesButton.ShowImage = true;
            this.WireframePagesButton.SuperTip = Licensing.StringTable.Get(5270);
            this.WireframePagesButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.WireframePagesButton_Click);
            this.DisplaySeparator.Name = Licensing.StringTable.Get(5514);
            this.DisplayLabelsButton.Checked = true;
            this.DisplayLabelsButton.Description = Licensing.StringTable.Get(5535);
            this.DisplayLabelsButton.Image = Licensing.UiResources.DisplayLabels;
            this.DisplayLabelsButton.Label = Licensing.StringTable.Get(5584);
            this.DisplayLabelsButton.Name = Licensing.StringTable.Get(5623);
            this.DisplayLabelsButton.ScreenTip = Licensing.StringTable.Get(5656);
            this.DisplayLabelsButton.ShowImage = true;
            this.DisplayLabelsButton.SuperTip = Licensing.StringTable.Get(5701);
            this.DisplayLabelsButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.DisplayLabelsButton_Click);
            this.AnimateSelectionButton.Checked = true;
            this.AnimateSelectionButton.Description = Licensing.StringTable.Get(5535);
            this.AnimateSelectionButton.Image = Licensing.UiResources.AnimateSelection1;
            this.AnimateSelectionButton.Label = Licensing.StringTable.Get(5786);
            this.AnimateSelectionButton.Name = Licensing.StringTable.Get(5821);
            this.AnimateSelectionButton.ScreenTip = Licensing.StringTable.Get(5535);
            this.AnimateSelectionButton.ShowImage = true;
            this.AnimateSelectionButton.SuperTip = Licensing.StringTable.Get(5862);
            this.AnimateSelectionButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AnimateSelectionButton_Click);
            this.AutoRotateButton.ButtonType = Microsoft.Office.Tools.Ribbon.RibbonButtonType.ToggleButton;
            this.AutoRotateButton.Description = Licensing.StringTable.Get(5939);
            this.AutoRotateButton.Image = Licensing.UiResources.autorotate;
            this.AutoRotateButton.Items.Add(this.AutoRotateCheckBox);
            this.AutoRotateButton.Label = Licensing.StringTable.Get(5978);
            this.AutoRotateButton.Name = Licensing.StringTable.Get(6013);
            this.AutoRotateButton.ScreenTip = Licensing.StringTable.Get(5939);
            this.AutoRotateButton.SuperTip = Licensing.StringTable.Get(6040);
            this.AutoRotateButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AutoRotateButton_Click);
            this.AutoRotateCheckBox.Label = Licensing.StringTable.Get(6178);
            this.AutoRotateCheckBox.Name = Licensing.StringTable.Get(6227);
            this.AutoRotateCheckBox.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AutoRotateCheckBox_Click);
            this.LayoutGroup.Items.Add(this.StackLayoutGallery);
            this.LayoutGroup.Items.Add(this.CloudSpacingGallery);
            this.LayoutGroup.Label = Licensing.StringTable.Get(6282);
            this.LayoutGroup.Name = Licensing.StringTable.Get(6295);
            this.StackLayoutGallery.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.StackLayoutGallery.Description = Licensing.StringTable.Get(6308);
            this.StackLayoutGallery.ItemImageSize = new System.Drawing.Size(48, 48);
            stackItem.Image = Licensing.UiResources.StackLayout;
            stackItem.Label = Licensing.StringTable.Get(6363);
            stackItem.Tag = Licensing.StringTable.Get(6363);
            tapeItem.Image = Licensing.UiResources.TapeLayout;
            tapeItem.Label = Licensing.StringTable.Get(6374);
            tapeItem.Tag = Licensing.StringTable.Get(6374);
            planeItem.Image = Licensing.UiResources.PlaneLayout;
            planeItem.Label = Licensing.StringTable.Get(6383);
            planeItem.Tag = Licensing.StringTable.Get(6383);
            this.StackLayoutGallery.Items.Add(stackItem);
            this.StackLayoutGallery.Items.Add(tapeItem);
            this.StackLayoutGallery.Items.Add(planeItem);
            this.StackLayoutGallery.Label = Licensing.StringTable.Get(6394);
            this.StackLayoutGallery.Name = Licensing.StringTable.Get(6417);
            this.StackLayoutGallery.RowCount = 10;
            this.StackLayoutGallery.ScreenTip = Licensing.StringTable.Get(6308);
            this.StackLayoutGallery.ShowImage = true;
            this.StackLayoutGallery.ShowItemSelection = true;
            this.StackLayoutGallery.SuperTip = Licensing.StringTable.Get(6452);
            this.StackLayoutGallery.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.StackLayoutGallery_Click);
            this.CloudSpacingGallery.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.CloudSpacingGallery.Description = Licensing.StringTable.Get(6596);
            this.CloudSpacingGallery.ItemImageSize = new System.Drawing.Size(48, 48);
            noneSpaceItem.Image = Licensing.UiResources.NoneSpaceCloud;
            noneSpaceItem.Label = Licensing.StringTable.Get(6627);
            smallSpaceItem.Image = Licensing.UiResources.SmallSpaceCloud;
            smallSpaceItem.Label = Licensing.StringTable.Get(6636);
            mediumSpaceItem.Image = Licensing.UiResources.MediumSpaceCloud;
            mediumSpaceItem.Label = Licensing.StringTable.Get(6647);
            largeSpaceItem.Image = Licensing.UiResources.LargeSpaceCloud;
            largeSpaceItem.Label = Licensing.StringTable.Get(6660);
            this.CloudSpacingGallery.Items.Add(noneSpaceItem);
            this.CloudSpacingGallery.Items.Add(smallSpaceItem);
            this.CloudSpacingGallery.Items.Add(mediumSpaceItem);
            this.CloudSpacingGallery.Items.Add(largeSpaceItem);
            this.CloudSpacingGallery.Label = Licensing.StringTable.Get(6671);
            this.CloudSpacingGallery.Name = Licensing.StringTable.Get(6682);
            this.CloudSpacingGallery.ScreenTip = Licensing.StringTable.Get(6596);
            this.CloudSpacingGallery.ShowImage = true;
            this.CloudSpacingGallery.ShowItemSelection = true;
            this.CloudSpacingGallery.SuperTip = Licensing.StringTable.Get(6719);
            this.CloudSpacingGallery.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.CloudSpacingGallery_Click);
            this.WallsGroup.Items.Add(this.GlassWallsButton);
            this.WallsGroup.Items.Add(this.SchematicWallsButton);
            this.WallsGroup.Label = Licensing.StringTable.Get(6782);
            this.WallsGroup.Name = Licensing.StringTable.Get(6809);
            this.GlassWallsButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.GlassWallsButton.Description = Licensing.StringTable.Get(6834);
            this.GlassWallsButton.Image = Licensing.UiResources.GlassWalls;
            this.GlassWallsButton.Label = Licensing.StringTable.Get(6919);
            this.GlassWallsButton.Name = Licensing.StringTable.Get(6942);
            this.GlassWallsButton.ScreenTip = Licensing.StringTable.Get(6834);
            this.GlassWallsButton.ShowImage = true;
            this.GlassWallsButton.SuperTip = Licensing.StringTable.Get(6969);
            this.GlassWallsButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.GlassWallsButton_Click);
            this.SchematicWallsButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.SchematicWallsButton.Description = Licensing.StringTable.Get(7231);
            this.SchematicWallsButton.Image = Licensing.UiResources.SchematicWalls;
            this.SchematicWallsButton.Label = Licensing.StringTable.Get(7262);
            this.SchematicWallsButton.Name = Licensing.StringTable.Get(7287);
            this.SchematicWallsButton.ScreenTip = Licensing.StringTable.Get(7316);
            this.SchematicWallsButton.ShowImage = true;
            this.SchematicWallsButton.SuperTip = Licensing.StringTable.Get(7389);
            this.SchematicWallsButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SchematicWallsButton_Click);
            this.TraceLinksGroup.Items.Add(this.TraceLinksButton);
            this.TraceLinksGroup.Items.Add(this.HideUnselectedButton);
            this.TraceLinksGroup.Label = Licensing.StringTable.Get(7617);
            this.TraceLinksGroup.Name = Licensing.StringTable.Get(7640);
            this.TraceLinksButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.TraceLinksButton.Description = Licensing.StringTable.Get(7663);
            this.TraceLinksButton.Image = Licensing.UiResources.TraceLinks;
            this.TraceLinksButton.Label = Licensing.StringTable.Get(7740);
            this.TraceLinksButton.Name = Licensing.StringTable.Get(7783);
            this.TraceLinksButton.ScreenTip = Licensing.StringTable.Get(7816);
            this.TraceLinksButton.ShowImage = true;
            this.TraceLinksButton.SuperTip = Licensing.StringTable.Get(7933);
            this.TraceLinksButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.TraceLinksButton_Click);
            this.HideUnselectedButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.HideUnselectedButton.Description = Licensing.StringTable.Get(8189);
            this.HideUnselectedButton.Image = Licensing.UiResources.HideUnselectedLinks;
            this.HideUnselectedButton.Label = Licensing.StringTable.Get(8288);
            this.HideUnselectedButton.Name = Licensing.StringTable.Get(8331);
            this.HideUnselectedButton.ScreenTip = Licensing.StringTable.Get(8364);
            this.HideUnselectedButton.ShowImage = true;
            this.HideUnselectedButton.SuperTip = Licensing.StringTable.Get(8516);
            this.HideUnselectedButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HideUnselectedButton_Click);
            this.ModelGroup.Items.Add(this.ShapeManagerButton);
            this.ModelGroup.Label = Licensing.StringTable.Get(8788);
            this.ModelGroup.Name = Licensing.StringTable.Get(8801);
            this.ShapeManagerButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.ShapeManagerButton.Image = Licensing.UiResources.shape_manager;
            this.ShapeManagerButton.Label = Licensing.StringTable.Get(8814);
            this.ShapeManagerButton.Name = Licensing.StringTable.Get(8841);
            this.ShapeManagerButton.ShowImage = true;
            this.ShapeManagerButton.SuperTip = Licensing.StringTable.Get(8872);
            this.ShapeManagerButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShapeManagerButton_Click);
            this.ToolsGroup.Items.Add(this.SettingsFormButton);
            this.ToolsGroup.Items.Add(this.TemplateGallery);
            this.ToolsGroup.Items.Add(this.ModelsMenu);
            this.ToolsGroup.Items.Add(this.ToolsSeparator);
            this.ToolsGroup.Items.Add(this.UserGuideButton);
            this.ToolsGroup.Items.Add(this.AboutButton);
            this.ToolsGroup.Items.Add(this.EmailButton);
            this.ToolsGroup.Label = Licensing.StringTable.Get(8937);
            this.ToolsGroup.Name = Licensing.StringTable.Get(8970);
            this.SettingsFormButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.SettingsFormButton.Description = Licensing.StringTable.Get(8979);
            this.SettingsFormButton.Image = ((System.Drawing.Image)(resources.GetObject(Licensing.StringTable.Get(9020))));
            this.SettingsFormButton.Label = Licensing.StringTable.Get(9055);
            this.SettingsFormButton.Name = Licensing.StringTable.Get(9072);
            this.SettingsFormButton.ScreenTip = Licensing.StringTable.Get(8979);
            this.SettingsFormButton.ShowImage = true;
            this.SettingsFormButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SettingsFormButton_Click);
            this.TemplateGallery.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.TemplateGallery.Description = Licensing.StringTable.Get(9095);
            this.TemplateGallery.ItemImageSize = new System.Drawing.Size(32, 32);
            this.TemplateGallery.Label = Licensing.StringTable.Get(9237);
            this.TemplateGallery.Name = Licensing.StringTable.Get(9264);
            this.TemplateGallery.OfficeImageId = Licensing.StringTable.Get(9307);
            this.TemplateGallery.ScreenTip = Licensing.StringTable.Get(9326);
            this.TemplateGallery.ShowImage = true;
            this.TemplateGallery.SuperTip = Licensing.StringTable.Get(9399);
            this.TemplateGallery.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.TemplateGallery_Click);
            this.ModelsMenu.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.ModelsMenu.Description = Licensing.StringTable.Get(9474);
            this.ModelsMenu.Dynamic = true;
            this.ModelsMenu.Label = Licensing.StringTable.Get(9577);
            this.ModelsMenu.Name = Licensing.StringTable.Get(9610);
            this.ModelsMenu.OfficeImageId = Licensing.StringTable.Get(4521);
            this.ModelsMenu.ScreenTip = Licensing.StringTable.Get(9474);
            this.ModelsMenu.ShowImage = true;
            this.ModelsMenu.SuperTip = Licensing.StringTable.Get(9649);
            this.ToolsSeparator.Name = Licensing.StringTable.Get(9738);
            this.UserGuideButton.Description = Licensing.StringTable.Get(9759);
            this.UserGuideButton.Label = Licensing.StringTable.Get(9778);
            this.UserGuideButton.Name = Licensing.StringTable.Get(9787);
            this.UserGuideButton.OfficeImageId = Licensing.StringTable.Get(9802);
            this.UserGuideButton.ScreenTip = Licensing.StringTable.Get(9759);
            this.UserGuideButton.ShowImage = true;
            this.UserGuideButton.SuperTip = Licensing.StringTable.Get(9839);
            this.UserGuideButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.UserGuideButton_Click);
            this.AboutButton.Description = Licensing.StringTable.Get(9858);
            this.AboutButton.Image = Licensing.UiResources.AboutIcon;
            this.AboutButton.Label = Licensing.StringTable.Get(9858);
            this.AboutButton.Name = Licensing.StringTable.Get(9869);
            this.AboutButton.ScreenTip = Licensing.StringTable.Get(9858);
            this.AboutButton.ShowImage = true;
            this.AboutButton.SuperTip = Licensing.StringTable.Get(9886);
            this.AboutButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AboutButton_Click);
            this.EmailButton.Description = Licensing.StringTable.Get(9931);
            this.EmailButton.Image = Licensing.UiResources.email_icon;
            this.EmailButton.Label = Licensing.StringTable.Get(9931);
            this.EmailButton.Name = Licensing.StringTable.Get(9948);
            this.EmailButton.ScreenTip = Licensing.StringTable.Get(9969);
            this.EmailButton.ShowImage = true;
            this.EmailButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.EmailButton_Click);
            this.MoreMenu.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.MoreMenu.Label = Licensing.StringTable.Get(10028);
            this.MoreMenu.Name = Licensing.StringTable.Get(10059);
            this.MoreMenu.OfficeImageId = Licensing.StringTable.Get(9307);
            this.MoreMenu.ScreenTip = Licensing.StringTable.Get(10028);
            this.MoreMenu.ShowImage = true;
            this.MoreMenu.SuperTip = Licensing.StringTable.Get(9399);
            this.Name = Licensing.StringTable.Get(10096);
            this.RibbonType = Licensing.StringTable.Get(10109);
            this.Tabs.Add(this.BravoroTab);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.Ribbon_Load);
            this.BravoroTab.ResumeLayout(false);
            this.BravoroTab.PerformLayout();
            this.SettingsGroup.ResumeLayout(false);
            this.SettingsGroup.PerformLayout();
            this.DisplayGroup.ResumeLayout(false);
            this.DisplayGroup.PerformLayout();
            this.LayoutGroup.ResumeLayout(false);
            this.LayoutGroup.PerformLayout();
            this.WallsGroup.ResumeLayout(false);
            this.WallsGroup.PerformLayout();
            this.TraceLinksGroup.ResumeLayout(false);
            this.TraceLinksGroup.PerformLayout();
            this.ModelGroup.ResumeLayout(false);
            this.ModelGroup.PerformLayout();
            this.ToolsGroup.ResumeLayout(false);
            this.ToolsGroup.PerformLayout();
        }
    }
}
