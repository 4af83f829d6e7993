/*
 * Hosts the 3D scene view inside a borderless form and wires its toolbar to the scene: view
 * presets, fit to screen, printing, saving as an image or scene file, full-screen mode and link
 * mode. Printing and image saving both render the scene off-screen into a texture the size of the
 * device back buffer, then put the back buffer back as the render target. Scene-file saving
 * temporarily shows pages and makes walls opaque, and restores both from registry settings
 * afterwards. Full screen detaches the window from the AnchorBar window and later re-attaches it,
 * so the two calls must alternate. A tip-of-the-day panel cycles through tips split from a
 * resource string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static Bravoro.UI.AnchorWindow;
using Licensing;
using SlimDX;
using SlimDX.Direct3D9;
using VisStorage;
using ValviVan.GaltaRa;
using ValviVan;

namespace Bravoro.UI
{
    sealed partial class AnchorBarForm : Form
    {
        /// <summary>
        /// Tip texts, one per non-empty line of the tips resource; stays empty when tips are turned
        /// off.
        /// </summary>
        List<string> _tips = new List<string>();
        /// <summary>
        /// Path of the PNG written by the print handler; the print button deletes it once printing
        /// returns.
        /// </summary>
        private string _tempFile;
        /// <summary>
        /// Visio window that owns this form; full-screen mode hides it and later re-parents the
        /// form back into it.
        /// </summary>
        public Microsoft.Office.Interop.Visio.Window AnchorBar;

        public AnchorBarForm()
        {
            // Designer setup must run first, because every line below reads or changes controls it
            // creates.
            InitializeComponent();

            // Together with the empty OnPaintBackground override, this skips background erasing,
            // so the form paints nothing behind its child controls.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // Replaces the designer's 460-pixel width for the tip text column with 20 pixels.
            tableLayoutPanel2.ColumnStyles[1] = new ColumnStyle(SizeType.Absolute, 20);

            toolStripPrintbackground.Checked = RegistrySettings.PrintBackground;
            saveBackgroundToolStrip.Checked = RegistrySettings.SaveBackground;
            checkBoxShowTips.Checked = RegistrySettings.ShowTips;

            // The Load handler removes and re-adds this handler, so one subscription remains after
            // loading.
            printDocument1.PrintPage += PrintDocument1OnPrintPage;

            LoadTips();

            // The link-mode button only appears when the license enables document and shape
            // modification.
            toolStripLinkMode.Visible = LicenseManager2.IsModuleEnabled(FeatureFlags.ModifyDocumentAndShapes);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) 
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Exposes the view control's scene, so callers need not reach through the public control
        /// field.
        /// </summary>
        public Visio3DWindow Scene
        {
            get
            {
                return ValviVan.Scene;
            }
        }

        private void toolFitScene_Click(object sender, EventArgs e)
        {
            ValviVan.Scene.FitSceneToScreen();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Each view menu handler applies one fixed preset to the scene, always passing true as the
        /// second argument.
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
            ValviVan.Scene.ApplyViewPreset(ViewPreset.Behind, true);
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

        private void AnchorBarForm_Load(object sender, EventArgs e)
        {
            toolStripPrintbackground.Checked = RegistrySettings.PrintBackground;
            // Removing before adding keeps exactly one PrintPage handler, even though the
            // constructor already subscribed it.
            printDocument1.PrintPage -= PrintDocument1OnPrintPage;
            printDocument1.PrintPage += PrintDocument1OnPrintPage;
        }

        /// <summary>
        /// Fills one printed page with a snapshot of the 3D view; with no scene or no device it
        /// returns and the page stays blank.
        /// </summary>
        private void PrintDocument1OnPrintPage(object sender, PrintPageEventArgs printPageEventArgs)
        {
            Visio3DWindow scene = ValviVan.Scene;
            if (scene == null || scene.Device == null)
                return;
            _tempFile = Temp.GetTempFileNameInTempPath(".png");
            PresentParameters p = scene.Device.PresentParameters;
            Device device = scene.Device.InternalDevice;
            // The off-screen texture matches the back buffer's size and format, so the snapshot
            // has the same resolution as the on-screen view.
            using (var texture = new Texture(device, p.BackBufferWidth, p.BackBufferHeight, 0, Usage.RenderTarget, p.BackBufferFormat, Pool.Default))
            using (Surface surface = texture.GetSurfaceLevel(0))
            {
                device.SetRenderTarget(0, surface);
                // The background is shown or hidden per the print menu item only for this render,
                // then set back to shown.
                scene.ShowBackground = toolStripPrintbackground.Checked;
                scene.Render(scene.Host);
                scene.ShowBackground = true;
                // The back buffer is made the render target again before saving, so later
                // on-screen rendering does not draw into the texture being disposed.
                using (Surface backBuffer = device.GetBackBuffer(0, 0))
                    device.SetRenderTarget(0, backBuffer);
                // Only the control's client rectangle is written, cropping the surface to the
                // visible view size.
                Surface.ToFile(surface, _tempFile, ImageFileFormat.Png, ValviVan.ClientRectangle);
            }
            // The bitmap keeps the temp file locked until it is disposed at the end, so the file
            // can only be deleted after this handler returns.
            var image = new Bitmap(_tempFile);
            Size controlSize = ValviVan.ClientSize;

            Size printerSize = printPageEventArgs.MarginBounds.Size;
            float ratio = 1;

            int dWidth = printerSize.Width - controlSize.Width;
            int dHeight = printerSize.Height - controlSize.Height;

            // Scaling only ever shrinks the image. When the view overflows the margins, the side
            // that needs the smaller scale sets the ratio; a view that fits prints at its own size.
            // Example: margins 700x900 and a 1000x600 view give dWidth -300 and dHeight 300, so
            // ratio is 0.7 and the image is 700x420.
            if (dWidth < 0 || dHeight < 0)
                ratio = Math.Min((float)printerSize.Width / controlSize.Width, (float)printerSize.Height / controlSize.Height);

            // Offsets center the scaled image inside the margins. Example: margins 700x900 and a
            // 500x400 view need no scaling, so x1 is 100, y1 is 250 and the drawn rectangle is
            // 500x400.
            float x1 = (printerSize.Width - controlSize.Width * ratio) / 2;
            float y1 = (printerSize.Height - controlSize.Height * ratio) / 2;

            printPageEventArgs.Graphics.DrawImage(image,
                                   printPageEventArgs.MarginBounds.Left + x1,
                                   printPageEventArgs.MarginBounds.Top + y1,
                                   printPageEventArgs.MarginBounds.Width - (x1 * 2),
                                   printPageEventArgs.MarginBounds.Height - (y1 * 2));
            image.Dispose();
        }

        private void toolStripPrint_ButtonClick(object sender, EventArgs e)
        {
            // Without the print license the user is told the feature is unavailable, and answering
            // Yes opens the order page instead of printing.
            if (!LicenseManager2.IsModuleEnabled(FeatureFlags.Print))
            {
                if (MessageBox.Show(UiResources.FeatureNotAvalableInTrial, UiResources.ApplicationName,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                    Help.ShowHelp(null, UiResources.OrderPage);
                return;
            }

            if (printDialog1.ShowDialog() == DialogResult.OK)
            {
                printDocument1.DocumentName = "Bravoro: " +  VisioSession.VisioApplication.ActiveDocument.Name;
                printDocument1.PrinterSettings = printDialog1.PrinterSettings;
                // Print raises PrintPage synchronously, which sets _tempFile before the cleanup
                // below runs.
                printDocument1.Print();
            }
            // Deletion is skipped when no page was rendered, for example when the dialog was
            // cancelled or the scene had no device.
            if(!string.IsNullOrEmpty(_tempFile))
            {
                File.Delete(_tempFile);
                _tempFile = null;
            }
        }

        private void toolStripSaveAs_ButtonClick(object sender, EventArgs e)
        {
            // Same license gate as printing, but keyed to saving scene files.
            if (!LicenseManager2.IsModuleEnabled(FeatureFlags.SaveSceneFiles))
            {
                if (MessageBox.Show(UiResources.FeatureNotAvalableInTrial, UiResources.ApplicationName,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                    Help.ShowHelp(null, UiResources.OrderPage);
                return;
            }

            Visio3DWindow scene = ValviVan.Scene;
            if (scene == null || scene.Device == null)
                return;

            // Suggests the active Visio document's name, without its extension, as the file name.
            saveFileDialog1.FileName = Path.GetFileNameWithoutExtension(VisioSession.VisioApplication.ActiveDocument.Name);
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                return;

            ValviVan.Scene.ShowBackground = saveBackgroundToolStrip.Checked;

            // The chosen extension picks the format: .png and .jpg/.jpeg are rendered images, and
            // any other extension is saved as a scene file.
            switch(Path.GetExtension(saveFileDialog1.FileName))
            {
                case ".png":
                case ".jpg":
                case ".jpeg":
                    PresentParameters p = scene.Device.PresentParameters;
                    Device device = scene.Device.InternalDevice;
                    // Same off-screen render-and-restore sequence as the print handler, writing
                    // straight to the chosen path instead of a temp file.
                    using (var texture = new Texture(device, p.BackBufferWidth, p.BackBufferHeight, 0, Usage.RenderTarget, p.BackBufferFormat, Pool.Default))
                    using (Surface surface = texture.GetSurfaceLevel(0))
                    {
                        device.SetRenderTarget(0, surface);
                        scene.ShowBackground = saveBackgroundToolStrip.Checked;
                        scene.Render(scene.Host);
                        scene.ShowBackground = true;
                        using (Surface backBuffer = device.GetBackBuffer(0, 0))
                            device.SetRenderTarget(0, backBuffer);
                        if (Path.GetExtension(saveFileDialog1.FileName) == ".png")
                            Surface.ToFile(surface, saveFileDialog1.FileName, ImageFileFormat.Png, ValviVan.ClientRectangle);
                        else
                            if (Path.GetExtension(saveFileDialog1.FileName) == ".jpg" || Path.GetExtension(saveFileDialog1.FileName) == ".jpeg")
                                Surface.ToFile(surface, saveFileDialog1.FileName, ImageFileFormat.Jpg, ValviVan.ClientRectangle);
                    }
                    break;
                default:
                    // A scene file is written with pages visible and walls opaque; the finally
                    // block restores both from the registry even if saving throws.
                    using (var streamWriter = new FileStream(saveFileDialog1.FileName, FileMode.Create))
                    {
                        ValviVan.Scene.SetActive(true);
                        ShowPages(true);
                        GlassWalls(false);
                        try
                        {
                            StorageFactory.Get().Save(ValviVan.Scene, streamWriter);
                        }
                        finally
                        {
                            ShowPages(RegistrySettings.ShowPages);
                            GlassWalls(RegistrySettings.GlassWalls);
                            ValviVan.Scene.SetActive(false);
                        }
                    }
                    break;
            }
            
            // Leaves the background visible whichever branch ran, including after an
            // exception-free image save.
            ValviVan.Scene.ShowBackground = true;
        }

        /// <summary>
        /// With true, every object tagged "Wall" keeps its RGB and gets alpha 100; with false, its
        /// color is restored from the value stored under "transparency".
        /// </summary>
        private void GlassWalls(bool bGlass)
        {
            foreach (SceneObject sceneObject in ValviVan.Scene.SceneObjects)
            {
                if (sceneObject.Tag != "Wall")
                    continue;
                sceneObject.Color = bGlass ? Color.FromArgb(100, sceneObject.Color.R, sceneObject.Color.G, sceneObject.Color.B) : (Color)sceneObject["transparency"];
            }
        }

        /// <summary>
        /// Shows or hides every object tagged "Page" and makes it selectable only while visible;
        /// other objects are untouched.
        /// </summary>
        private void ShowPages(bool bShow)
        {
            foreach (SceneObject sceneObject in ValviVan.Scene.SceneObjects)
            {
                switch (sceneObject.Tag)
                {
                    case "Page":
                        sceneObject.IsVisible = bShow;
                        sceneObject.IsSelectable = bShow;
                        break;
                }
            }
        }

        /// <summary>
        /// Both background toggles persist their new checked state at once, so the constructor and
        /// Load restore it next time.
        /// </summary>
        private void toolStripPrintbackground_Click(object sender, EventArgs e)
        {
            RegistrySettings.PrintBackground = toolStripPrintbackground.Checked;
            RegistrySettings.SaveAll();
        }

        private void saveBackgroundToolStrip_Click(object sender, EventArgs e)
        {
            RegistrySettings.SaveBackground = saveBackgroundToolStrip.Checked;
            RegistrySettings.SaveAll();
        }

        private void toolStripFullScreen_Click(object sender, EventArgs e)
        {
            makeFullScreen(toolStripFullScreen.Checked);
        }
        /// <summary>
        /// Window style saved on entering full screen and restored on leaving it; it is only valid
        /// after a call with true.
        /// </summary>
        private int oldLong;

        private void makeFullScreen(bool bFullScreen)
        {
            if (bFullScreen)
            {
                // Entering full screen replaces the style with WS_VISIBLE alone, detaches the
                // window from its parent, hides the Visio window and maximizes the form.
                int hWndPanel = Handle.ToInt32();
                oldLong = NativeMethods.GetWindowLongW(hWndPanel, NativeMethods.GWL_STYLE);
                // WS_VISIBLE
                if (NativeMethods.SetWindowLongW(hWndPanel, NativeMethods.GWL_STYLE, NativeMethods.WS_VISIBLE) == 0)
                {
                    // A zero return can also be a previous style of zero, so it is treated as
                    // failure only when the last Win32 error is nonzero.
                    if (Marshal.GetLastWin32Error() != 0)
                    {
                        throw new System.Exception(UiResources.Can_not_set_windowlong);
                    }
                }
                if (NativeMethods.SetParent(hWndPanel, 0) == 0)
                {
                    throw new System.Exception(UiResources.Can_not_set_parent);
                }
                AnchorBar.Visible = false;
                this.WindowState = FormWindowState.Maximized;
            }
            else
            {
                // Leaving full screen reverses the steps: shows the Visio window, restores the
                // saved style, restores the window state, then re-parents into the Visio window.
                int hWndPanel = Handle.ToInt32();
                AnchorBar.Visible = true;
                if (NativeMethods.SetWindowLongW(hWndPanel, NativeMethods.GWL_STYLE, oldLong) == 0)
                {
                    if (Marshal.GetLastWin32Error() != 0)
                    {
                        throw new System.Exception(UiResources.Can_not_set_windowlong);
                    }
                }
                this.WindowState = FormWindowState.Normal;
                if (NativeMethods.SetParent(hWndPanel, AnchorBar.WindowHandle32) == 0)
                {
                    throw new System.Exception(UiResources.Can_not_set_parent);
                }
            }
        }

        private void AnchorBarForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape leaves full screen only when it is on, and unchecks the button so its state
            // matches the window. KeyPreview lets the form see the key before child controls.
            if (e.KeyCode == Keys.Escape)
                if (toolStripFullScreen.Checked)
                {
                    makeFullScreen(false);
                    toolStripFullScreen.Checked = false;
                }
        }

        private void ValviVan_MouseEnter(object sender, EventArgs e)
        {
            // Gives the 3D view keyboard focus on hover, so its Ctrl+Shift link-mode handlers
            // receive key events without a click.
            ValviVan.Focus();
        }

        private void ValviVan_MouseClick(object sender, MouseEventArgs e)
        {

        }

        private void butCloseTip_Click(object sender, EventArgs e)
        {
            // Hides the panel for this session only; it does not change the ShowTips setting.
            tipofTheDay.Visible = false;
            RegistrySettings.SaveAll();
        }

        private void butNextTip_Click(object sender, EventArgs e)
        {
            // Wraps past the last tip to the first. Example: with 3 tips, index 2 goes to 0.
            _currentTip = (_currentTip + 1 <= _tips.Count - 1) ? _currentTip + 1 : 0;
            ShowCurrentTip();
        }

        private void butPrevTip_Click(object sender, EventArgs e)
        {
            // Wraps before the first tip to the last. Example: with 3 tips, index 0 goes to 2.
            _currentTip = _currentTip - 1 >= 0 ? _currentTip - 1  : _tips.Count - 1;
            ShowCurrentTip();
        }

        private void ShowCurrentTip()
        {
            textTip.Text = _tips[_currentTip];
            // Colors the tip's first line as a heading; the rest keeps the box's gray text.
            textTip.Select(0, (textTip.Lines[0]).Length);
            textTip.SelectionColor = Color.CornflowerBlue;
        }

        private int _currentTip;

        private void LoadTips()
        {
            try
            {
                // When ShowTips is false, the tip panel is hidden and no tips are loaded.
                if (!RegistrySettings.ShowTips)
                {
                    tipofTheDay.Visible = false;
                    return;
                }
                // Each non-empty line of the tips resource becomes one tip, and a random one is
                // shown first.
                _tips = new List<string>(UiResources.Tips.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
                var rnd = new Random();
                _currentTip = rnd.Next(_tips.Count);
                ShowCurrentTip();
            }
            catch 
            {
                // Any failure while loading or showing tips hides the panel instead of failing
                // form construction.
                tipofTheDay.Visible = false;
            }
        }

        private void toolStripLinkMode_Click(object sender, EventArgs e)
        {
            UpdateLinkMode();
        }

        private void UpdateLinkMode()
        {
            // Link mode acts on the synchronizer registered for the active Visio document, turning
            // it on or off with the button's checked state.
            DiagramSynchronizer diagramSynchronizer = VisioSession.DocumentInfos[VisioSession.VisioApplication.ActiveDocument];
            diagramSynchronizer.Enabled = toolStripLinkMode.Checked;
        }

        private void ValviVan_KeyDown(object sender, KeyEventArgs e)
        {
            // Holding Ctrl and Shift together turns link mode on for as long as both are held.
            if (e.Control && e.Shift)
            {
                toolStripLinkMode.Checked = true;
                UpdateLinkMode();
            }
        }

        private void ValviVan_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing either Ctrl or Shift turns link mode off again, even if it was switched on
            // from the toolbar button.
            if (!e.Control || !e.Shift)
            {
                toolStripLinkMode.Checked = false;
                UpdateLinkMode();
            }
        }
    }
}
