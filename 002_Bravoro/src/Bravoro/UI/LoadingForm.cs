using System;
using System.Windows.Forms;
using Licensing;

namespace Bravoro.UI
{
    /// <summary>
    /// The progress of a long load: once shown it refreshes the document's scene, moving its bar,
    /// and closes; Cancel stops the load.
    /// </summary>
    internal sealed class LoadingForm : Form
    {
        private readonly DiagramSynchronizer _synchronizer;

        public LoadingForm(DiagramSynchronizer synchronizer)
        {
            _synchronizer = synchronizer;
            ProgressBar = new ProgressBar { Dock = DockStyle.Top };
            ButCancel = new Button { Dock = DockStyle.Bottom, Text = "Cancel" };
            Controls.Add(ProgressBar);
            Controls.Add(ButCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(320, 60);
            ControlBox = false;
            ShowInTaskbar = false;
        }

        public ProgressBar ProgressBar { get; private set; }

        public Button ButCancel { get; private set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _synchronizer.Refresh(ProgressBar);
            Close();
        }
    }
}
