using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Licensing;

namespace Bravoro.UI
{
    /// <summary>
    /// Edits the stored settings that the add-in reads and that no other control sets: the 3D
    /// window's colours and view angles, the link animation, the marker size, the tips and whether
    /// a document opens its 3D window. OK stores them; Cancel keeps the stored ones.
    /// </summary>
    internal sealed class SettingsForm : Form
    {
        /// <summary>
        /// This is a copy filled from RegistrySettings when the form is built. The grid edits only
        /// this copy, so closing with Cancel leaves the stored settings untouched.
        /// </summary>
        private readonly Values _values = new Values();

        public SettingsForm()
        {
            Text = UiResources.ApplicationName;
            ClientSize = new Size(420, 480);
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = _values, ToolbarVisible = false };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right, Width = 80 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right, Width = 80 };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            // With RightToLeft flow, the first control added sits rightmost, so Cancel ends up to
            // the right of OK.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            // Only OK has a Click handler. Cancel, Esc or closing the window drops the edited
            // copy.
            ok.Click += OnOk;
        }

        private void OnOk(object sender, EventArgs e)
        {
            // Store runs before SaveAll so that SaveAll sees the edited values.
            _values.Store();
            RegistrySettings.SaveAll();
        }

        /// <summary>
        /// The settings as the form shows them; they reach the stored settings only through Store.
        /// </summary>
        private sealed class Values
        {
            /// <summary>
            /// Each property starts from the stored value at construction. Category only groups the
            /// properties in the grid.
            /// </summary>
            [Category("3D window")] public Color BackgroundTopLeft { get; set; } = RegistrySettings.ColorBackgroundTopLeft;
            [Category("3D window")] public Color BackgroundTopRight { get; set; } = RegistrySettings.ColorBackgroundTopRight;
            [Category("3D window")] public Color BackgroundBottomLeft { get; set; } = RegistrySettings.ColorBackgroundBottomLeft;
            [Category("3D window")] public Color BackgroundBottomRight { get; set; } = RegistrySettings.ColorBackgroundBottomRight;
            [Category("3D window")] public Color SelectionColor { get; set; } = RegistrySettings.SelectionColor;
            [Category("3D window")] public Color LabelColor { get; set; } = RegistrySettings.LabelColor;
            [Category("3D window")] public Color MarkerColor { get; set; } = RegistrySettings.MarkerColor;
            [Category("3D window")] public decimal ViewAngleX { get; set; } = RegistrySettings.DefaultViewAngleX;
            [Category("3D window")] public decimal ViewAngleY { get; set; } = RegistrySettings.DefaultViewAngleY;
            [Category("3D window")] public decimal ViewAngleZ { get; set; } = RegistrySettings.DefaultViewAngleZ;
            [Category("3D window")] public bool ShowTips { get; set; } = RegistrySettings.ShowTips;
            [Category("3D window")] public bool OpenWithDocument { get; set; } = RegistrySettings.OpenWithDocument;
            [Category("Links")] public int AnimationSpeed { get; set; } = RegistrySettings.LinkAnimationSpeed;
            [Category("Links")] public decimal AnimationSteps { get; set; } = RegistrySettings.LinkAnimationSteps;
            [Category("Links")] public float MarkerScale { get; set; } = RegistrySettings.ScaleFactor;
            [Category("Links")] public decimal MarkerSize { get; set; } = RegistrySettings.MarkerSize;

            /// <summary>
            /// Every property is written back, changed or not. Some names differ from their
            /// settings (MarkerScale goes to ScaleFactor, AnimationSpeed to LinkAnimationSpeed). A
            /// new property therefore needs its own line here as well as its initializer.
            /// </summary>
            public void Store()
            {
                RegistrySettings.ColorBackgroundTopLeft = BackgroundTopLeft;
                RegistrySettings.ColorBackgroundTopRight = BackgroundTopRight;
                RegistrySettings.ColorBackgroundBottomLeft = BackgroundBottomLeft;
                RegistrySettings.ColorBackgroundBottomRight = BackgroundBottomRight;
                RegistrySettings.SelectionColor = SelectionColor;
                RegistrySettings.LabelColor = LabelColor;
                RegistrySettings.MarkerColor = MarkerColor;
                RegistrySettings.DefaultViewAngleX = ViewAngleX;
                RegistrySettings.DefaultViewAngleY = ViewAngleY;
                RegistrySettings.DefaultViewAngleZ = ViewAngleZ;
                RegistrySettings.ShowTips = ShowTips;
                RegistrySettings.OpenWithDocument = OpenWithDocument;
                RegistrySettings.LinkAnimationSpeed = AnimationSpeed;
                RegistrySettings.LinkAnimationSteps = AnimationSteps;
                RegistrySettings.ScaleFactor = MarkerScale;
                RegistrySettings.MarkerSize = MarkerSize;
            }
        }
    }
}
