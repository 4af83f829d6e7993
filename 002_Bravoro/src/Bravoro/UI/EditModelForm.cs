/*
 * Lets the user pick or import a 3D model for a shape, preview it, and set its Z rotation, scale,
 * placement and options. The form reads its starting values from ShapeInfo in Load and writes them
 * back to ShapeInfo in butOk_Click. The folder combo filters the model list, and selecting a list
 * entry loads that file as the scene object "Primitive". The scale, angle and option handlers all
 * change that one object, and AddAxis redraws the axis lines around it after each scale change.
 * The caller sets ShapeInfo before showing the form and reads it after the OK result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;

using Model = ValviVan.GaltaRa.Geometric.Model;
using Line = ValviVan.GaltaRa.Geometric.Line;
using ValviVan;
using Licensing;

namespace Bravoro.UI
{
    internal sealed partial class EditModelForm : Form
    {
        /// <summary>
        /// Created and docked by InitializeComponent; its Scene holds the previewed model under the
        /// key "Primitive" and the three axis lines.
        /// </summary>
        public GaltaRaViewControl ValviVan;
        /// <summary>
        /// Baseline scales that numericMultiplier_ValueChanged multiplies. They follow direct edits
        /// of the scale boxes but are left alone while the multiplier is writing them.
        /// </summary>
        private decimal scaleX = 1, scaleY = 1, scaleZ = 1;
        string RootDir = null;
        /// <summary>
        /// True only while numericMultiplier_ValueChanged sets the scale boxes, so the scale
        /// handlers it raises do not overwrite the baselines.
        /// </summary>
        bool bMulChange = false;

        public EditModelForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both read and written by this form. Load and butOk_Click check it for null, but
        /// RescaleToShape and DeleteModel read it directly.
        /// </summary>
        public Bravoro.Factory.ShapeInfo ShapeInfo { get; set; }

        private void EditModelForm_Load(object sender, EventArgs e)
        {
            ValviVan.Scene.ColorBackgroundTopLeft = RegistrySettings.ColorBackgroundTopLeft;
            ValviVan.Scene.ColorBackgroundTopRight = RegistrySettings.ColorBackgroundTopRight;
            ValviVan.Scene.ColorBackgroundBottomLeft = RegistrySettings.ColorBackgroundBottomLeft;
            ValviVan.Scene.ColorBackgroundBottomRight = RegistrySettings.ColorBackgroundBottomRight;

            // Models are stored as paths relative to this root, and LoadModels and DeleteModel
            // convert between the two forms by replacing and appending it.
            RootDir = ValviVan.ContentDirectory + "/";
            // Setting SelectedIndex inside LoadFolders raises comboFolderXnb_SelectedIndexChanged,
            // so the list may already be filled before the explicit LoadModels call.
            LoadFolders();
            LoadModels();

            if (ShapeInfo != null && ShapeInfo.HasModel)
            {
                // Picks the first folder whose name appears in the stored model name. The
                // SelectedItem change reloads the list for that folder before the model is looked
                // up in it.
                foreach (var item in comboFolderXnb.Items)
                {
                    if (ShapeInfo.Model.ToString().Contains(item.ToString().Replace("/", "/")))
                    {
                        comboFolderXnb.SelectedItem = item;
                        break;
                    }
                }

                // Selecting the entry raises list3DModels_SelectedIndexChanged, which loads
                // "Primitive" and resets scale and angle. For this reason the stored parameters
                // below are applied after this line, not before.
                this.list3DModels.SelectedIndex = this.list3DModels.FindStringExact(ShapeInfo.Model.ToString());
            }

            if (ShapeInfo != null)
            {
                if (ShapeInfo.ModelParams != null)
                {
                    // The angle is stored in radians and shown in degrees. Each assignment raises
                    // its handler and changes the loaded model. The boxes throw when a value lies
                    // outside their range: -360 to 360 for the angle, and 0 to 10000 for the
                    // scales.
                    numericAngleZ.Value = (decimal)Constants.RadiansToDegrees(ShapeInfo.ModelParams.Angle.Z);
                    numericScaleX.Value = (decimal)ShapeInfo.ModelParams.Scale.X;
                    numericScaleY.Value = (decimal)ShapeInfo.ModelParams.Scale.Y;
                    numericScaleZ.Value = (decimal)ShapeInfo.ModelParams.Scale.Z;
                    checkFlipXY.Checked = ShapeInfo.ModelParams.FlipXY;
                    checkScaleHeight.Checked = ShapeInfo.ModelParams.ScaleHeight;
                }
                var image = ShapeInfo.Image;
                if (image != null)
                {
                    // An image that fits the box is shown at its own size, and a larger one is
                    // scaled down to fit.
                    if (image.Width <= pictureShape.Width && image.Height <= pictureShape.Height)
                        pictureShape.SizeMode = PictureBoxSizeMode.CenterImage;
                    else
                        pictureShape.SizeMode = PictureBoxSizeMode.Zoom;
                    pictureShape.Image = image;
                }
                // comboHang index mapping, matched in butOk_Click: 0 for neither, 1 for
                // PutOnTable, 2 for HangOnWall. PutOnTable wins when both flags are set.
                if (ShapeInfo.PutOnTable)
                    comboHang.SelectedIndex = 1;
                else if (ShapeInfo.HangOnWall)
                    comboHang.SelectedIndex = 2;
                else
                    comboHang.SelectedIndex = 0;

                checkLinksToCenter.Checked = ShapeInfo.LinksToCenter;
                textShapeName.Text = ShapeInfo.DisplayName;
            }
            UpdateUI();
        }

        private void AddAxis(Model model)
        {
            // The old lines are removed first so that repeated calls never leave duplicate axes in
            // the scene.
            ValviVan.Scene.SceneObjects.Remove("X");
            ValviVan.Scene.SceneObjects.Remove("Y");
            ValviVan.Scene.SceneObjects.Remove("Z"); 

            // The fit is done before the lines are added. Each line runs from -L to +L along its
            // axis, where L is the box diagonal. For a 2×2×1 box, L is 3, so each line is 6 long.
            ValviVan.Scene.WorldMatrix = Matrix.Identity;
            CorrectBaseElevation();
            ValviVan.Scene.FitSceneToScreen();

            BoundingBox model_bb = model.GetBoundingBox(false, true);
            float model_length = (model_bb.Maximum - model_bb.Minimum).Length();
            
            ValviVan.Scene.SceneObjects.Add(new Line("X", new Vector3(-model_length, 0, 0), new Vector3(model_length, 0, 0), Color.Yellow));
            ValviVan.Scene.SceneObjects.Add(new Line("Y", new Vector3(0, -model_length, 0), new Vector3(0, model_length, 0), Color.Green));
            ValviVan.Scene.SceneObjects.Add(new Line("Z", new Vector3(0, 0, -model_length), new Vector3(0, 0, model_length), Color.Red));
        }

        private void CorrectBaseElevation()
        {
            // Shifts the model down by half its Z extent. For a height of 10, Location becomes (0,
            // 0, -5). The X and Y location are reset to 0.
            Model model = ValviVan.Scene.SceneObjects["Primitive"] as Model;
            if (model == null) return;
            BoundingBox model_bb = model.GetBoundingBox(false, true);
            model.Location = new Vector3(0, 0, -(model_bb.Maximum.Z - model_bb.Minimum.Z) / 2);
        }

        private void LoadModels()
        {
            list3DModels.Items.Clear();
            // Clearing the list also drops the previewed model, so no "Primitive" is left without
            // a matching entry.
            ValviVan.Scene.SceneObjects.Remove("Primitive");
            Directory.CreateDirectory(RootDir);
            string[] files = Directory.GetFiles(RootDir, "*xnb", SearchOption.AllDirectories);
            this.UseWaitCursor = true;
            foreach (string file in files)
            {
                // Plain substring match on the whole path, so files in any path containing the
                // folder text are kept.
                if (!file.Contains(comboFolderXnb.Text))
                    continue;

                try {
                Bravoro.Factory.ModelInfo item = new Bravoro.Factory.ModelInfo();
                // The name is the path relative to RootDir with "xnb" removed. "Tables/desk.xnb"
                // becomes "Tables/desk.", and DeleteModel appends "xnb" back to rebuild the path.
                item.DisplayName = item.FileName = file.Replace(RootDir, "").Replace("xnb", "");
                item.IsCustom = comboFolderXnb.Text.Contains("MyDocuments");
                list3DModels.Items.Add(item);
                }
                catch { }
            }
            this.UseWaitCursor = false;

            UpdateUI();
        }

        private void list3DModels_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();
            Bravoro.Factory.ModelInfo item = this.list3DModels.SelectedItem as Bravoro.Factory.ModelInfo;
            if (item == null) return;

            // Runs while the previous "Primitive" is still in the scene, so the reset values are
            // applied to it before it is replaced.
            ResetOptions();
            ValviVan.Scene.SceneObjects.Remove("Primitive");

            Model model = new Model("Primitive", item.FileName, Vector3.Zero);
            model.IsSelectable = false;
            // Only models from a "MyDocuments" folder allow all their materials to change.
            model.AllMaterialsChanging = item.IsCustom;
            ValviVan.Scene.SceneObjects.Add(model);
            AddAxis(model);
        }

        private void butAdd3DModels_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() != DialogResult.OK)
                return;
            
            // The imported file is always saved with the .xnb extension in the selected folder,
            // whatever the source extension was.
            string model_fname = RootDir + comboFolderXnb.Text + "/" + Path.ChangeExtension(openFileDialog1.SafeFileName, "xnb");
            if (File.Exists(model_fname))
            {
                if (MessageBox.Show(model_fname + StringTable.Get(1981),
                    Application.ProductName + " v" + Application.ProductVersion,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Asterisk) == DialogResult.No)
                    return;
            }
            try
            {
                ResetOptions();
                SlimDX.Direct3D9.Mesh mesh;
                // Loads the source mesh through Direct3D 9 and writes it back as a text X file
                // under the .xnb name. The mesh is disposed only when the write succeeds.
                mesh = Mesh.FromFile(DeviceHelper.GetDevice(ValviVan.Scene.Device),
                    openFileDialog1.FileName, MeshFlags.Dynamic);
                Directory.CreateDirectory(RootDir + "/" + comboFolderXnb.Text + "/");
                Mesh.ToXFile(mesh, model_fname, XFileFormat.Text);
                mesh.Dispose();

                // The model name has no extension and matches the form built in LoadModels, minus
                // the trailing dot.
                Model model = new Model("Primitive", comboFolderXnb.Text + "/" +
                    Path.GetFileNameWithoutExtension(openFileDialog1.SafeFileName), Vector3.Zero);
                model.AllMaterialsChanging = true;
                ValviVan.Scene.SceneObjects.Add(model);
                AddAxis(model);
            }
            catch (Exception)
            {
                MessageBox.Show(
                    "Sorry, you can't import any file to game, as source file is not ok. " +
                    "Maybe it is corrupted or contians wrong format.  " +
                    "Please report about this problem.",
                    "Import failed", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
            finally
            {
                // This runs after both a successful and a failed import, but not when the user
                // declines to overwrite, and lists the entry only when its file was written. An
                // entry with the same name is removed first to avoid a duplicate. Selecting the
                // entry raises list3DModels_SelectedIndexChanged, which reloads "Primitive".
                if (File.Exists(model_fname))
                {
                    Bravoro.Factory.ModelInfo item = new Bravoro.Factory.ModelInfo();
                    item.DisplayName = item.FileName = model_fname.Replace(RootDir, "").Replace("xnb", "");
                    item.IsCustom = true;

                    int pos = this.list3DModels.FindStringExact(item.ToString());
                    if(pos != -1)
                        this.list3DModels.Items.RemoveAt(pos);
                    this.list3DModels.Items.Add(item);
                    this.list3DModels.SelectedIndex = this.list3DModels.FindStringExact(item.ToString());
                }
            }
        }

        private void butDelete_Click(object sender, EventArgs e)
        {
            if (list3DModels.SelectedItem == null)
                return;

            string name = list3DModels.SelectedItem.ToString();
            if (MessageBox.Show(string.Format(UiResources.ShapeWillBeDeletedPermanently, name), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
            {
                DeleteModel(name);
            }
        }
        
        private void DeleteModel(string name)
        {
            try
            {
                // Rebuilds the file path from the list name, so "Tables/desk." maps to RootDir +
                // "Tables/desk.xnb".
                string fname = RootDir + name + "xnb";
                File.Delete(fname);
                ValviVan.Scene.SceneObjects.Remove("Primitive");
                if (list3DModels.SelectedItem != null)
                    list3DModels.Items.Remove(list3DModels.SelectedItem);
                if (ShapeInfo.Model != null && ShapeInfo.Model.FileName == name)
                    ShapeInfo.Model = null;
                // Selects the last remaining entry. With an empty list this is -1, which clears
                // the selection.
                list3DModels.SelectedIndex = list3DModels.Items.Count - 1;
                // Also drops the mesh from the content manager, so a later import under the same
                // name is not served an older copy.
                ValviVan.ContentManager.RemoveMesh(name);
            }
            catch (Exception ee)
            {
                MessageBox.Show(
                    ee.Message + Environment.NewLine + ee.TargetSite,
                    Application.ProductName + " v" + Application.ProductVersion);
            }
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            Bravoro.Factory.ModelInfo item = this.list3DModels.SelectedItem as Bravoro.Factory.ModelInfo;
            // Without a selected entry or ShapeInfo nothing is written, and the settings save is
            // skipped too.
            if (item == null || ShapeInfo == null) return;

            Model model = ValviVan.Scene.SceneObjects["Primitive"] as Model;
            if (model != null)
            {
                BoundingBox model_bb = model.GetBoundingBox(false, true);

                ShapeInfo.Model = item;
                // Height is the Z extent of the bounding box as it is scaled now. Angle, location
                // and scale are copied from the live scene object, not from the numeric boxes.
                ShapeInfo.ModelParams = new Bravoro.Factory.ModelParameters()
                {
                    Height = Math.Abs(model_bb.Maximum.Z - model_bb.Minimum.Z),
                    Angle = model.Angle,
                    Location = model.Location,
                    Scale = model.Scale,
                    FlipXY = checkFlipXY.Checked,
                    ScaleHeight = checkScaleHeight.Checked
                };

                ShapeInfo.PutOnTable = comboHang.SelectedIndex == 1;
                ShapeInfo.HangOnWall = comboHang.SelectedIndex == 2;
                
                ShapeInfo.LinksToCenter = checkLinksToCenter.Checked;
            }
            // Runs whether or not a model was loaded. The button's DialogResult closes the form
            // either way.
            RegistrySettings.SaveAll();
        }

        private void numericScaleX_ValueChanged(object sender, EventArgs e)
        {
            Model model = ValviVan.Scene.SceneObjects["Primitive"] as Model;
            if (model == null) return;
            // Vector3 is a value type, so the copy is changed and assigned back. Changing
            // model.Scale.X in place would not affect the model.
            Vector3 sc = model.Scale;
            sc.X = (float)numericScaleX.Value;
            model.Scale = sc;
            if (!bMulChange)
                scaleX = numericScaleX.Value;
            // The axes are redrawn because their length depends on the scaled bounding box.
            AddAxis(model);
        }

        private void numericScaleY_ValueChanged(object sender, EventArgs e)
        {
            Model model = ValviVan.Scene.SceneObjects["Primitive"] as Model;
            if (model == null) return;
            Vector3 sc = model.Scale;
            sc.Y = (float)numericScaleY.Value;
            model.Scale = sc;
            if (!bMulChange)
                scaleY = numericScaleY.Value;
            AddAxis(model);
        }

        private void numericScaleZ_ValueChanged(object sender, EventArgs e)
        {
            Model model = ValviVan.Scene.SceneObjects["Primitive"] as Model;
            if (model == null) return;
            Vector3 sc = model.Scale;
            sc.Z = (float)numericScaleZ.Value;
            model.Scale = sc;
            if (!bMulChange)
                scaleZ = numericScaleZ.Value;
            AddAxis(model);
        }

        private void numericAngleZ_ValueChanged(object sender, EventArgs e)
        {
            Model model = ValviVan.Scene.SceneObjects["Primitive"] as Model;
            if (model == null) return;
            Vector3 sc = model.Angle;
            // The box holds degrees and the model holds radians. Only Z is set, and X and Y keep
            // their current values.
            sc.Z = Constants.DegreesToRadians((float)numericAngleZ.Value);
            model.Angle = sc;
        }

        private void ResetOptions()
        {            
            // Each assignment raises its ValueChanged handler and so changes the current
            // "Primitive" when one exists.
            numericScaleX.Value = numericScaleY.Value = numericScaleZ.Value = 1;
            numericAngleZ.Value = 0;
        }

        /// <summary>
        /// Each view menu item applies one fixed camera preset to the preview scene.
        /// </summary>
        private void topToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ValviVan.Scene.ApplyViewPreset(ViewPreset.Top, true);
        }

        private void leftToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ValviVan.Scene.ApplyViewPreset(ViewPreset.Left, true);
        }

        private void toolStripFront_Click(object sender, EventArgs e)
        {
            ValviVan.Scene.ApplyViewPreset(ViewPreset.Front, true);
        }

        private void toolStripBack_Click(object sender, EventArgs e)
        {
            ValviVan.Scene.ApplyViewPreset(ViewPreset.Back, true);
        }

        private void rightStripMenuItem_Click(object sender, EventArgs e)
        {
            ValviVan.Scene.ApplyViewPreset(ViewPreset.Right, true);
        }

        private void bottomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ValviVan.Scene.ApplyViewPreset(ViewPreset.Bottom, true);
        }

        private void defaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ValviVan.Scene.ApplyViewPreset(ViewPreset.Default, true);
        }

        private void UpdateUI()
        {
            // Scale, angle and option controls need a selected model. Add and delete are allowed
            // only in folders whose name contains "MyDocuments".
            groupScale.Enabled = groupAngle.Enabled = groupOptions.Enabled = (list3DModels.SelectedItem != null);
            butAdd3DModels.Enabled = comboFolderXnb.Text.Contains("MyDocuments");
            butDelete.Enabled = (list3DModels.SelectedItem != null) && comboFolderXnb.Text.Contains("MyDocuments");
        }

        private void butRescaleToShape_Click(object sender, EventArgs e)
        {
            RescaleToShape();
        }

        private void RescaleToShape()
        {
            Model model = ValviVan.Scene.SceneObjects["Primitive"] as Model;

            if (model != null)
            {
                // X and Y are reset to 1 first so that the bounding box below gives the model's
                // unscaled width and height.
                numericScaleX.Value = numericScaleY.Value = 1;
                Application.DoEvents();

                BoundingBox model_bb = model.GetBoundingBox(false, true);
                // Worked case: ShapeSize.Width 100, a box width of 20 and Factor 2 give a
                // model_width of 40, so the X scale is 2.5.
                float model_width = Math.Abs(model_bb.Maximum.X - model_bb.Minimum.X) * ShapeInfo.Factor;
                float model_height = Math.Abs(model_bb.Maximum.Y - model_bb.Minimum.Y) * ShapeInfo.Factor;

                numericScaleX.Value = (decimal)(ShapeInfo.ShapeSize.Width / model_width);
                numericScaleY.Value = (decimal)(ShapeInfo.ShapeSize.Height / model_height);
                
                // With height scaling on, Z takes the mean of X and Y. For example, X 2.5 and Y
                // 1.5 give Z 2.
                if(checkScaleHeight.Checked) 
                    numericScaleZ.Value = (numericScaleX.Value + numericScaleY.Value) / 2;
                AddAxis(model);
            }
        }
        
        private void checkScaleHeight_CheckedChanged(object sender, EventArgs e)
        {
            Model model = ValviVan.Scene.SceneObjects["Primitive"] as Model;
            if (model != null)
            {
                Vector3 scale = model.Scale;
                // The mean of the model's current X and Y scale when checked, for example 2 and 4
                // give 3. When unchecked, Z returns to 1.
                numericScaleZ.Value = checkScaleHeight.Checked ? (decimal)(scale.X + scale.Y)/2 : 1;
            }
        }

        private void numericMultiplier_ValueChanged(object sender, EventArgs e)
        {
            // Scales are computed from the baselines, not from the current boxes, so changes do
            // not compound. A baseline of 2 with multipliers 1.5 and then 2 gives 3 and then 4,
            // not 6.
            bMulChange = true;
            numericScaleX.Value = scaleX * numericMultiplier.Value;
            numericScaleY.Value = scaleY * numericMultiplier.Value;
            numericScaleZ.Value = scaleZ * numericMultiplier.Value;
            bMulChange = false;
        }

        private void LoadFolders()
        {
            // Lists every nested subfolder as a path relative to RootDir. The first one is
            // selected, which loads its models.
            var dirs = Directory.GetDirectories(RootDir, "*", SearchOption.AllDirectories);
            foreach (var item in dirs)
            {
                var name = item.Replace(RootDir, "");
                this.comboFolderXnb.Items.Add(name);
            }
            if(dirs.Length > 0)
                this.comboFolderXnb.SelectedIndex = 0;
        }

        private void comboFolderXnb_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadModels();
        }

    }
}
