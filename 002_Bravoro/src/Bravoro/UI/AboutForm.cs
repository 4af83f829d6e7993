using System.Drawing;
using System.Windows.Forms;
using Licensing;

namespace Bravoro.UI
{
    /// <summary>
    /// Shows the licensed modules and, for a trial, the days left.
    /// </summary>
    internal sealed class AboutForm : Form
    {
        public AboutForm()
        {
            Text = UiResources.ApplicationName;
            ClientSize = new Size(360, 160);
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            Summary = new Label { Dock = DockStyle.Fill, Padding = new Padding(12), Text = LicenseManager2.GetLicenseSummary() };
            // Only a trial appends the days left, directly after the summary text.
            if (LicenseManager2.IsTrial)
                Summary.Text += LicenseManager2.TrialDaysLeft;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            // The label is added before the button. The bottom-docked button is then laid out
            // first, and the Fill label takes only the space left above it.
            Controls.Add(Summary);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public Label Summary { get; private set; }
    }
}
