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
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            ok.Click += OnOk;
        }

        private void OnOk(object sender, EventArgs e)
        {
            _values.Store();
            RegistrySettings.SaveAll();
        }

        /// <summary>
        /// The settings as the form shows them; they reach the stored settings only through Store.
        /// </summary>
        private sealed class Values
        {
            [Category("3D window")] public Color BackgroundTopLeft { get; set; } = RegistrySettings.GridColor;
            [Category("3D window")] public Color BackgroundTopRight { get; set; } = RegistrySettings.BackgroundColor;
            [Category("3D window")] public Color BackgroundBottomLeft { get; set; } = RegistrySettings.AccentColor;
            [Category("3D window")] public Color BackgroundBottomRight { get; set; } = RegistrySettings.SelectionColor;
            [Category("3D window")] public Color SelectionColor { get; set; } = RegistrySettings.CursorColor;
            [Category("3D window")] public Color LabelColor { get; set; } = RegistrySettings.TextColor;
            [Category("3D window")] public Color MarkerColor { get; set; } = RegistrySettings.ErrorColor;
            [Category("3D window")] public decimal ViewAngleX { get; set; } = RegistrySettings.DefaultPrice;
            [Category("3D window")] public decimal ViewAngleY { get; set; } = RegistrySettings.MinimumAmount;
            [Category("3D window")] public decimal ViewAngleZ { get; set; } = RegistrySettings.MaximumAmount;
            [Category("3D window")] public bool ShowTips { get; set; } = RegistrySettings.ShowLineNumbers;
            [Category("3D window")] public bool OpenWithDocument { get; set; } = RegistrySettings.AutoScroll;
            [Category("Links")] public int AnimationSpeed { get; set; } = RegistrySettings.RetryLimit;
            [Category("Links")] public decimal AnimationSteps { get; set; } = RegistrySettings.StepSize;
            [Category("Links")] public float MarkerScale { get; set; } = RegistrySettings.ScaleFactor;
            [Category("Links")] public decimal MarkerSize { get; set; } = RegistrySettings.DecimalPlaces;

            public void Store()
            {
                RegistrySettings.GridColor = BackgroundTopLeft;
                RegistrySettings.BackgroundColor = BackgroundTopRight;
                RegistrySettings.AccentColor = BackgroundBottomLeft;
                RegistrySettings.SelectionColor = BackgroundBottomRight;
                RegistrySettings.CursorColor = SelectionColor;
                RegistrySettings.TextColor = LabelColor;
                RegistrySettings.ErrorColor = MarkerColor;
                RegistrySettings.DefaultPrice = ViewAngleX;
                RegistrySettings.MinimumAmount = ViewAngleY;
                RegistrySettings.MaximumAmount = ViewAngleZ;
                RegistrySettings.ShowLineNumbers = ShowTips;
                RegistrySettings.AutoScroll = OpenWithDocument;
                RegistrySettings.RetryLimit = AnimationSpeed;
                RegistrySettings.StepSize = AnimationSteps;
                RegistrySettings.ScaleFactor = MarkerScale;
                RegistrySettings.DecimalPlaces = MarkerSize;
            }
        }
    }
}
