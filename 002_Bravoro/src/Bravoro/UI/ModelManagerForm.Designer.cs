using Licensing;

namespace Bravoro.UI
{
    internal sealed partial class ModelManagerForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ListBox listShapes;
        private GaltaRaViewControl ValviVan;
        private System.Windows.Forms.Button butOk;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button butEdit3DModel;
        private System.Windows.Forms.Button butClear;

        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.butCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.listShapes = new System.Windows.Forms.ListBox();
            this.butOk = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.butEdit3DModel = new System.Windows.Forms.Button();
            this.butClear = new System.Windows.Forms.Button();
            this.ValviVan = new GaltaRaViewControl();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(326, 258);
            this.pictureBox1.Name = StringTable.GetString(2321);
            this.pictureBox1.Size = new System.Drawing.Size(200, 200);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // butCancel
            // 
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(452, 466);
            this.butCancel.Name = StringTable.GetString(1056);
            this.butCancel.Size = new System.Drawing.Size(75, 23);
            this.butCancel.TabIndex = 3;
            this.butCancel.Text = StringTable.GetString(1075);
            this.butCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.listShapes);
            this.groupBox1.Location = new System.Drawing.Point(5, 12);
            this.groupBox1.Name = StringTable.GetString(15100);
            this.groupBox1.Size = new System.Drawing.Size(315, 477);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = StringTable.GetString(21779);
            // 
            // listShapes
            // 
            this.listShapes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listShapes.FormattingEnabled = true;
            this.listShapes.Location = new System.Drawing.Point(5, 18);
            this.listShapes.Name = StringTable.GetString(21822);
            this.listShapes.Size = new System.Drawing.Size(304, 444);
            this.listShapes.Sorted = true;
            this.listShapes.TabIndex = 0;
            this.listShapes.SelectedIndexChanged += new System.EventHandler(this.listShapes_SelectedIndexChanged);
            // 
            // butOk
            // 
            this.butOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butOk.Location = new System.Drawing.Point(371, 466);
            this.butOk.Name = StringTable.GetString(1088);
            this.butOk.Size = new System.Drawing.Size(75, 23);
            this.butOk.TabIndex = 2;
            this.butOk.Text = StringTable.GetString(1099);
            this.butOk.UseVisualStyleBackColor = true;
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = StringTable.GetString(21843);
            this.openFileDialog1.Filter = StringTable.GetString(1203);
            this.openFileDialog1.Title = StringTable.GetString(1238);
            // 
            // butEdit3DModel
            // 
            this.butEdit3DModel.Location = new System.Drawing.Point(330, 23);
            this.butEdit3DModel.Name = StringTable.GetString(21874);
            this.butEdit3DModel.Size = new System.Drawing.Size(118, 23);
            this.butEdit3DModel.TabIndex = 1;
            this.butEdit3DModel.Text = StringTable.GetString(21903);
            this.butEdit3DModel.UseVisualStyleBackColor = true;
            this.butEdit3DModel.Click += new System.EventHandler(this.butEdit3DModel_Click);
            // 
            // butClear
            // 
            this.butClear.Location = new System.Drawing.Point(454, 23);
            this.butClear.Name = StringTable.GetString(21940);
            this.butClear.Size = new System.Drawing.Size(67, 23);
            this.butClear.TabIndex = 8;
            this.butClear.Text = StringTable.GetString(21957);
            this.butClear.UseVisualStyleBackColor = true;
            this.butClear.Click += new System.EventHandler(this.butClear_Click);
            // 
            // ValviVan
            // 
            this.ValviVan.Location = new System.Drawing.Point(326, 52);
            this.ValviVan.Name = StringTable.GetString(1033);
            this.ValviVan.Size = new System.Drawing.Size(200, 200);
            this.ValviVan.TabIndex = 7;
            // 
            // ModelManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(533, 495);
            this.Controls.Add(this.butClear);
            this.Controls.Add(this.butEdit3DModel);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ValviVan);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetString(21970);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = StringTable.GetString(22003);
            this.Load += new System.EventHandler(this.ModelManagerForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
