using System;
using System.Drawing;
using System.Windows.Forms;

namespace Licensing
{
    internal enum LicenseChoice
    {
        Cancel,
        Register,
        Continue
    }

    /// <summary>
    /// Shown by LicenseManager2.CheckLicense for a trial or time-limited licence. Register activates
    /// the typed key and closes only when the activation succeeded; Continue goes on with the stored
    /// licence; Cancel, or closing the window, leaves Choice at Cancel.
    /// </summary>
    internal sealed class LicenseDialog : Form
    {
        internal readonly TextBox KeyBox = new TextBox();
        internal readonly Button RegisterButton = new Button();
        internal readonly Button ContinueButton = new Button();
        internal readonly Button CancelChoiceButton = new Button();

        internal LicenseChoice Choice { get; private set; }

        public LicenseDialog()
        {
            Choice = LicenseChoice.Cancel;
            Text = "License";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 110);

            Label label = new Label();
            label.Text = "License key:";
            label.AutoSize = true;
            label.Location = new Point(12, 12);
            KeyBox.SetBounds(12, 34, 336, 20);
            RegisterButton.Text = "Register";
            RegisterButton.SetBounds(12, 72, 105, 26);
            ContinueButton.Text = "Continue";
            ContinueButton.SetBounds(127, 72, 105, 26);
            CancelChoiceButton.Text = "Cancel";
            CancelChoiceButton.SetBounds(243, 72, 105, 26);

            RegisterButton.Click += OnRegisterClick;
            ContinueButton.Click += OnContinueClick;
            CancelChoiceButton.Click += OnCancelClick;
            Controls.AddRange(new Control[] { label, KeyBox, RegisterButton, ContinueButton, CancelChoiceButton });
            AcceptButton = RegisterButton;
            CancelButton = CancelChoiceButton;
        }

        private void OnRegisterClick(object sender, EventArgs e)
        {
            // ActivateLicense reports a refused key itself and saves nothing; the dialog stays open.
            if (LicenseManager2.ActivateLicense(KeyBox.Text))
            {
                Choice = LicenseChoice.Register;
                Close();
            }
        }

        private void OnContinueClick(object sender, EventArgs e)
        {
            Choice = LicenseChoice.Continue;
            Close();
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            Choice = LicenseChoice.Cancel;
            Close();
        }
    }
}
