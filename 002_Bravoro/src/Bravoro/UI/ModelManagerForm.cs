/*
 * Lets the user browse every master used in the active Visio document, preview its 2D image and 3D
 * model, and assign or reset a custom 3D model for it. On load, LoadShapes walks every page and
 * fills the sorted list with one ShapeInfo per master name. Selecting an entry looks up the cached
 * ShapeInfo by Id and renders it in the 3D control. Edits and resets are collected in
 * _changedInfos, and butOk_Click walks that list to refresh matching shapes in all tracked
 * documents, drop removed custom entries from VisioSession.ShapeCache and save the cache to XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Visio;
using System.IO;
using Bravoro.Factory;
using ValviVan.GaltaRa.Geometric;
using ValviVan.GaltaRa;
using SlimDX;
using Licensing;
using Path = System.IO.Path;

namespace Bravoro.UI
{
    internal sealed partial class ModelManagerForm : Form
    {
        /// <summary>
        /// Grows by one entry per edit or reset. The same ShapeInfo can be added more than once,
        /// and butOk_Click then processes it once per occurrence.
        /// </summary>
        private List<ShapeInfo> _changedInfos = new List<ShapeInfo>();

        /// <summary>
        /// Init form
        /// </summary>
        public ModelManagerForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The designer container is disposed only on explicit disposal; the finalizer path goes
        /// straight to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// If LoadShapes throws, the message is shown and the list keeps whatever was added before
        /// the failure, so the form still opens.
        /// </summary>
        private void ModelManagerForm_Load(object sender, EventArgs e)
        {
            try
            {
                LoadShapes();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + Environment.NewLine + ex.TargetSite,
                                System.Reflection.Assembly.GetExecutingAssembly().FullName);
            }

            // Setting SelectedIndex raises SelectedIndexChanged, so the first entry is previewed
            // at once. With an empty list the edit button is disabled, because EditModel would
            // otherwise open the editor with a blank ShapeInfo.
            if (listShapes.Items.Count > 0)
                listShapes.SelectedIndex = 0;
            else
                butEdit3DModel.Enabled = false;

            ValviVan.Engine.ColorBackgroundTopLeft = RegistrySettings.ColorBackgroundTopLeft;
            ValviVan.Engine.ColorBackgroundTopRight = RegistrySettings.ColorBackgroundTopRight;
            ValviVan.Engine.ColorBackgroundBottomLeft = RegistrySettings.ColorBackgroundBottomLeft;
            ValviVan.Engine.ColorBackgroundBottomRight = RegistrySettings.ColorBackgroundBottomRight;
        }

        /// <summary>
        /// Loads shapes from active document and from cache
        /// No need to copy ShapeInfo because shapes only from cache are used to shows in list box
        /// </summary>
        private void LoadShapes()
        {
            // Each master name is listed once. The Any check on DisplayName runs before the other
            // filters, so once a master name is in the list, later shapes with that name are
            // skipped without being checked.
            Document doc = VisioSession.VisioApplication.ActiveDocument;
            GenericMaker gm = new GenericMaker();
            foreach (Page page in doc.Pages)
            {
                foreach (Shape sp in page.Shapes)
                {
                    if (sp.Master == null)
                        continue;
                    // True only when ShapeFactory returns a maker and the shape is not of the
                    // generic type. Only such shapes must also pass IsSupportedShape; shapes with
                    // no maker or the generic maker skip that test.
                    bool hasOwnMaker = ShapeFactory.GetMaker(sp) == null ? false : !gm.IsTypeOf(sp);
                    if (listShapes.Items.Cast<ShapeInfo>().Any(_ => _.DisplayName == sp.Master.Name))
                        continue;
                    if (hasOwnMaker && !VisioExtensions.IsSupportedShape(sp))
                        continue;
                    if (!VisioExtensions.IsBackgroundPage(sp.ContainingPage))
                    {
                        // A cached entry has its metadata overwritten from the current shape and
                        // page on every load. An image is exported only when the entry has none.
                        ShapeInfo si = VisioSession.ShapeCache.ResolveShape(sp, false, false);
                        if (si != null)
                        {
                            if (si.Image == null)
                            {
                                // The master is exported to a randomly named temp PNG, and its
                                // bytes are read into a MemoryStream. The Image then does not keep
                                // the file open, so the file can be deleted right away.
                                string tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
                                sp.Master.Export(tempFile);
                                si.Image = Image.FromStream(new MemoryStream(File.ReadAllBytes(tempFile)));
                                File.Delete(tempFile);
                            }
                            si.Id3D = VisioExtensions.GetFormattedCellText(sp);
                            si.Class = VisioExtensions.GetShapeClass(sp).ToString();
                            si.DisplayName = sp.Master.Name;
                            // The page's drawing scale, narrowed from double to float.
                            si.Factor = (float)VisioExtensions.GetDrawingScale(sp.ContainingPage);
                            si.MasterSize = VisioExtensions.GetMasterSize(sp);
                            if (!listShapes.Items.Contains(si))
                                listShapes.Items.Add(si);
                        }
                        else
                        {
                            // Not found in the cache, so a new entry keyed by the master's
                            // UniqueID is built. It is added to the cache so that FindShapeById in
                            // the selection handler can find it later.
                            string tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
                            sp.Master.Export(tempFile);
                            si = new ShapeInfo
                                {
                                    Id = sp.Master.UniqueID,
                                    Id3D = VisioExtensions.GetFormattedCellText(sp),
                                    Class = VisioExtensions.GetShapeClass(sp).ToString(),
                                    DisplayName = sp.Master.Name,
                                    Factor = (float)VisioExtensions.GetDrawingScale(sp.ContainingPage),
                                    Image = Image.FromStream(new MemoryStream(File.ReadAllBytes(tempFile))),
                                    MasterSize = VisioExtensions.GetMasterSize(sp)
                                };
                            File.Delete(tempFile);
                            if (!listShapes.Items.Contains(si))
                            {
                                //Should be put in cache because if we are not here we assume that its not in cache at all
                                VisioSession.ShapeCache.AddCustomShape(si);
                                listShapes.Items.Add(si);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does all the work shapeInfo manipulation+asign of 3D
        /// </summary>
        private void listShapes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list entry only supplies the Id; the image and model shown come from the cache
            // entry with that Id.
            ShapeInfo item = listShapes.SelectedItem as ShapeInfo;
            if (item == null)
                return;
            ShapeInfo si = VisioSession.ShapeCache.FindShapeById(item.Id);
            var img = si.Image;
            // A 150x120 image fits the 200x200 box and is centered at its own size. A 400x300
            // image is scaled down by Zoom to 200x150.
            if (img.Width <= pictureBox1.Width && img.Height <= pictureBox1.Height)
                pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            else
                pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;

            pictureBox1.Image = img;

            // The scene is cleared first, so an entry without a model leaves the viewer empty.
            // Clearing is offered only for custom entries.
            ValviVan.Engine.SceneObjects.Clear();
            if (si.HasModel)
            {
                Model model = new Model("Model", si.Model.FileName, Vector3.Zero) {IsSelectable = false};
                model.AllMaterialsChanging = si.IsCustom;
                ValviVan.Engine.SceneObjects.Add(model);
                AssignParams(ref model, si.ModelParams);
                ValviVan.Engine.ApplyViewPreset(ViewPreset.Default, true);
                ValviVan.Engine.RedrawScene();
            }
            butClear.Enabled = si.IsCustom;
        }

        /// <summary>
        /// The fase of serialization of custom 3D
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            // Every shape in every tracked document whose master UniqueID matches the changed
            // entry is queued for refresh. Shapes whose info is neither wall-hung nor on-table get
            // an "Error" dimension label first.
            foreach (ShapeInfo si in _changedInfos)
            {
                foreach (var pair in VisioSession.DocumentInfos)
                    foreach (Page page in pair.Value.Document.Pages)
                        foreach (Shape sp in page.Shapes)
                        {
                            if (sp.Master == null)
                                continue;
                            if (sp.Master.UniqueID != si.Id)
                                continue;
                            if (!si.HangOnWall && !si.PutOnTable)
                                VisioExtensions.ApplyDimensionLabel(sp, "Error", true);
                            pair.Value.QueueShapeForRefresh(sp);
                        }
                // Only custom entries marked removed, which ResetModel produces, are taken out of
                // the cache here. The cache is then saved even when the list is empty.
                if (!si.IsCustom || !si.IsRemoved)
                    continue;
                VisioSession.ShapeCache.RemoveCustomShape(si);
            }
            VisioSession.ShapeCache.Save(ValviVan.AssemblyPath + @"/Data/ShapeInfos.xml",
                                                VisioSession.ShapeCache);
        }

        /// <summary>
        /// Edit model name unique ID class etc..
        /// </summary>
        private void butEdit3DModel_Click(object sender, EventArgs e)
        {
            try
            {
                // EditModel returns null when the dialog is not accepted; ShowBackground is set
                // before that check, so it is set either way.
                ShapeInfo si = EditModel();
                ValviVan.Engine.ShowBackground = true;
                if (si == null) 
                    return;
                var needAttach = ValviVan.Engine.SceneObjects.ContainsKey("Model");
                // An edited entry with a model is shown, recorded and added to the cache as custom
                // immediately, before OK is pressed. A custom entry without a model resets the
                // selected shape instead.
                if (si.HasModel)
                {
                    Model model = new Model("Model", si.Model.FileName, Vector3.Zero);
                    model.AllMaterialsChanging = si.IsCustom;
                    model.IsSelectable = false;
                    AssignParams(ref model, si.ModelParams);
                    ValviVan.Engine.SceneObjects.Add(model);
                    ValviVan.Engine.ApplyViewPreset(ViewPreset.Default, true);
                    ValviVan.Engine.RedrawScene();
                    _changedInfos.Add(si);
                    VisioSession.ShapeCache.AddCustomShape(si);
                }
                else if (si.IsCustom)
                        ResetModel();
                butClear.Enabled = si.IsCustom;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + Environment.NewLine + ex.TargetSite,
                                System.Reflection.Assembly.GetExecutingAssembly().FullName);
            }
        }

        /// <summary>
        /// Opens EditModelForm for the selected shape and returns the edited ShapeInfo
        /// </summary>
        private ShapeInfo EditModel()
        {
            // With nothing selected, the editor receives a fresh ShapeInfo. A non-custom cache
            // entry is swapped for the object GetCustomCopy returns, so the editor does not work
            // on the base entry.
            ShapeInfo si = new ShapeInfo();
            ShapeInfo item = listShapes.SelectedItem as ShapeInfo;
            if (item != null)
            {
                si = VisioSession.ShapeCache.FindShapeById(item.Id);
                if (!si.IsCustom)
                    si = si.GetCustomCopy();
                if (VisioSession.VisioApplication.ActiveDocument != null)
                {
                    // The editor gets the master size converted by the page scale. For example, a
                    // 2x1 master on a page with factor 48 gives ShapeSize 96x48 and Factor 48.
                    Shape currShp = VisioExtensions.FindShapeByMasterId(VisioSession.VisioApplication.ActiveDocument, si.Id);
                    if (currShp != null)
                    {
                        //Get conversion factor from the drawing scale of the page
                        double factor = VisioExtensions.GetDrawingScale(currShp.ContainingPage);
                        //Get size from master
                        SizeF size = VisioExtensions.GetMasterSize(currShp);
                        //Give this size to editing form
                        si.ShapeSize = new SizeF((float)(size.Width * factor), (float)(size.Height * factor));
                        si.Factor = (float)factor;
                    }
                }
            }
            // The edited ShapeInfo is read back before the form is disposed; null means the user
            // did not confirm.
            using (var emf = new EditModelForm {ShapeInfo = si})
                return emf.ShowDialog() != DialogResult.OK ? null : emf.ShapeInfo;
        }

        /// <summary>
        /// Clears all changes made by user
        /// </summary>
        private void butClear_Click(object sender, EventArgs e)
        {
            ResetModel();
        }

        /// <summary>
        /// Reset model for selected shape
        /// </summary>
        private void ResetModel()
        {
            // Nothing happens unless the selected entry resolves to a custom cache entry.
            ShapeInfo item = listShapes.SelectedItem as ShapeInfo;
            if (item == null) 
                return;
            ShapeInfo si = VisioSession.ShapeCache.FindShapeById(item.Id);
            if (si == null || !si.IsCustom) 
                return;
            // Only marks the entry and queues it; butOk_Click removes it from the cache later.
            si.IsRemoved = true;
            _changedInfos.Add(si);
			// The base entry's model, if any, is shown in place of the custom one without clearing
			// the scene. When the base entry has no model, the scene is left as it was.
			ShapeInfo baseInfo = VisioSession.ShapeCache.FindBaseShapeById(item.Id);
            if (baseInfo != null && baseInfo.HasModel)
            {
                var needAttach = ValviVan.Engine.SceneObjects.ContainsKey("Model");
                Model model = new Model("Model", baseInfo.Model.FileName, Vector3.Zero) { IsSelectable = false, AllMaterialsChanging = false };
                ValviVan.Engine.SceneObjects.Add(model);
                AssignParams(ref model, baseInfo.ModelParams);
                ValviVan.Engine.ApplyViewPreset(ViewPreset.Default, true);
                ValviVan.Engine.RedrawScene();
            }
        }

        /// <summary>
        /// Converts parameters from ShapeInfo to model
        /// </summary>
        private void AssignParams(ref Model model, ModelParameters mp)
        {
            // Copies scale, angle and location from the stored parameters onto the model; mp is
            // dereferenced without a null check.
            model.Scale = mp.Scale;
            model.Angle = mp.Angle;
            model.Location = mp.Location;
        }
    }
}
