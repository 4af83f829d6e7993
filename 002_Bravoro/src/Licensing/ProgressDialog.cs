/*
 * A small control with a message label above a progress bar; the three-argument constructor fills
 * both.
 */
using System.Windows.Forms;

namespace Licensing
{
    sealed class ProgressDialog : UserControl
    {
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.ProgressBar progressBar;
        
        private System.ComponentModel.IContainer components = null;

        // Рабочий конструктор.
        internal ProgressDialog()
        {
            InitializeComponent();
        }

        internal ProgressDialog(string message, int value, int maximum)
            : this()
        {
            // The value is clamped into 0..maximum. For example, 150 with a maximum of 100 becomes
            // 100, and -5 becomes 0.
            if (value > maximum) value = maximum;
            if (value < 0) value = 0;
            messageLabel.Text = message;
            // Minimum and Maximum are set before Value, so the clamped value lies within the bar's
            // range when it is assigned.
            progressBar.Minimum = 0;
            progressBar.Maximum = maximum;
            progressBar.Value = value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.messageLabel = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.messageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)
                ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.messageLabel.Location = new System.Drawing.Point(9, 10);
            this.messageLabel.Name = StringTable.GetString2(29969);
            this.messageLabel.Size = new System.Drawing.Size(179, 34);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.Text = StringTable.GetString2(29990);
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBar1
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)
                ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(9, 45);
            this.progressBar.Name = StringTable.GetString2(30001);
            this.progressBar.Size = new System.Drawing.Size(179, 20);
            this.progressBar.TabIndex = 1;
            // 
            // UserProgress
            // 
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.messageLabel);
            this.Name = StringTable.GetString2(30008);
            this.Size = new System.Drawing.Size(201, 78);
            this.ResumeLayout(false);

        }      
    }
}
