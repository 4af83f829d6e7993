namespace Bravoro.UI
{
    partial class EditModelForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditModelForm));
            this.groupScale = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.numericMultiplier = new System.Windows.Forms.NumericUpDown();
            this.butRescaleToShape = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.numericScaleZ = new System.Windows.Forms.NumericUpDown();
            this.numericScaleY = new System.Windows.Forms.NumericUpDown();
            this.numericScaleX = new System.Windows.Forms.NumericUpDown();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.leftToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rightStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripFront = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripBack = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.topToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bottomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.defaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ValviVan = new Licensing.GaltaRaViewControl();
            this.butCancel = new System.Windows.Forms.Button();
            this.butOk = new System.Windows.Forms.Button();
            this.groupAngle = new System.Windows.Forms.GroupBox();
            this.numericAngleZ = new System.Windows.Forms.NumericUpDown();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.comboFolderXnb = new System.Windows.Forms.ComboBox();
            this.butDelete = new System.Windows.Forms.Button();
            this.butAdd3DModels = new System.Windows.Forms.Button();
            this.list3DModels = new System.Windows.Forms.ListBox();
            this.pictureShape = new System.Windows.Forms.PictureBox();
            this.textShapeName = new System.Windows.Forms.TextBox();
            this.checkFlipXY = new System.Windows.Forms.CheckBox();
            this.checkScaleHeight = new System.Windows.Forms.CheckBox();
            this.checkLinksToCenter = new System.Windows.Forms.CheckBox();
            this.comboHang = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupOptions = new System.Windows.Forms.GroupBox();
            this.groupScale.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericMultiplier)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericScaleZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericScaleY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericScaleX)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.groupAngle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericAngleZ)).BeginInit();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureShape)).BeginInit();
            this.groupOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupScale
            // 
            this.groupScale.Controls.Add(this.label4);
            this.groupScale.Controls.Add(this.numericMultiplier);
            this.groupScale.Controls.Add(this.butRescaleToShape);
            this.groupScale.Controls.Add(this.label3);
            this.groupScale.Controls.Add(this.label2);
            this.groupScale.Controls.Add(this.label1);
            this.groupScale.Controls.Add(this.numericScaleZ);
            this.groupScale.Controls.Add(this.numericScaleY);
            this.groupScale.Controls.Add(this.numericScaleX);
            this.groupScale.Location = new System.Drawing.Point(812, 62);
            this.groupScale.Name = Licensing.StringTable.Get(1);
            this.groupScale.Size = new System.Drawing.Size(170, 148);
            this.groupScale.TabIndex = 3;
            this.groupScale.TabStop = false;
            this.groupScale.Text = Licensing.StringTable.Get(22);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(51, 16);
            this.label4.Name = Licensing.StringTable.Get(33);
            this.label4.Size = new System.Drawing.Size(51, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = Licensing.StringTable.Get(46);
            // 
            // numericMultiplier
            // 
            this.numericMultiplier.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numericMultiplier.DecimalPlaces = 1;
            this.numericMultiplier.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numericMultiplier.Location = new System.Drawing.Point(108, 14);
            this.numericMultiplier.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numericMultiplier.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numericMultiplier.Name = Licensing.StringTable.Get(71);
            this.numericMultiplier.Size = new System.Drawing.Size(52, 20);
            this.numericMultiplier.TabIndex = 1;
            this.numericMultiplier.ThousandsSeparator = true;
            this.numericMultiplier.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericMultiplier.ValueChanged += new System.EventHandler(this.numericMultiplier_ValueChanged);
            // 
            // butRescaleToShape
            // 
            this.butRescaleToShape.Location = new System.Drawing.Point(12, 118);
            this.butRescaleToShape.Name = Licensing.StringTable.Get(106);
            this.butRescaleToShape.Size = new System.Drawing.Size(146, 23);
            this.butRescaleToShape.TabIndex = 8;
            this.butRescaleToShape.Text = Licensing.StringTable.Get(141);
            this.butRescaleToShape.UseVisualStyleBackColor = true;
            this.butRescaleToShape.Click += new System.EventHandler(this.butRescaleToShape_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 68);
            this.label3.Name = Licensing.StringTable.Get(196);
            this.label3.Size = new System.Drawing.Size(17, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = Licensing.StringTable.Get(209);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 94);
            this.label2.Name = Licensing.StringTable.Get(216);
            this.label2.Size = new System.Drawing.Size(17, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = Licensing.StringTable.Get(229);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 42);
            this.label1.Name = Licensing.StringTable.Get(236);
            this.label1.Size = new System.Drawing.Size(17, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = Licensing.StringTable.Get(249);
            // 
            // numericScaleZ
            // 
            this.numericScaleZ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numericScaleZ.DecimalPlaces = 5;
            this.numericScaleZ.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.numericScaleZ.Location = new System.Drawing.Point(51, 92);
            this.numericScaleZ.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numericScaleZ.Name = Licensing.StringTable.Get(256);
            this.numericScaleZ.Size = new System.Drawing.Size(109, 20);
            this.numericScaleZ.TabIndex = 7;
            this.numericScaleZ.ThousandsSeparator = true;
            this.numericScaleZ.ValueChanged += new System.EventHandler(this.numericScaleZ_ValueChanged);
            // 
            // numericScaleY
            // 
            this.numericScaleY.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numericScaleY.DecimalPlaces = 5;
            this.numericScaleY.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.numericScaleY.Location = new System.Drawing.Point(51, 66);
            this.numericScaleY.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numericScaleY.Name = Licensing.StringTable.Get(283);
            this.numericScaleY.Size = new System.Drawing.Size(109, 20);
            this.numericScaleY.TabIndex = 5;
            this.numericScaleY.ThousandsSeparator = true;
            this.numericScaleY.ValueChanged += new System.EventHandler(this.numericScaleY_ValueChanged);
            // 
            // numericScaleX
            // 
            this.numericScaleX.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numericScaleX.DecimalPlaces = 5;
            this.numericScaleX.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.numericScaleX.Location = new System.Drawing.Point(51, 40);
            this.numericScaleX.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numericScaleX.Name = Licensing.StringTable.Get(310);
            this.numericScaleX.Size = new System.Drawing.Size(109, 20);
            this.numericScaleX.TabIndex = 3;
            this.numericScaleX.ThousandsSeparator = true;
            this.numericScaleX.ValueChanged += new System.EventHandler(this.numericScaleX_ValueChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tableLayoutPanel1);
            this.groupBox2.Location = new System.Drawing.Point(281, 6);
            this.groupBox2.Name = Licensing.StringTable.Get(337);
            this.groupBox2.Size = new System.Drawing.Size(527, 561);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = Licensing.StringTable.Get(356);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.toolStrip1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ValviVan, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel1.Name = Licensing.StringTable.Get(391);
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(521, 542);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton1});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = Licensing.StringTable.Get(426);
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStrip1.Size = new System.Drawing.Size(521, 25);
            this.toolStrip1.TabIndex = 5;
            this.toolStrip1.Text = Licensing.StringTable.Get(426);
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.leftToolStripMenuItem,
            this.rightStripMenuItem,
            this.toolStripSeparator5,
            this.toolStripFront,
            this.toolStripBack,
            this.toolStripSeparator4,
            this.topToolStripMenuItem,
            this.bottomToolStripMenuItem,
            this.toolStripSeparator2,
            this.defaultToolStripMenuItem});
            this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(resources.GetObject(Licensing.StringTable.Get(447))));
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = Licensing.StringTable.Get(508);
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(45, 22);
            this.toolStripDropDownButton1.Text = Licensing.StringTable.Get(557);
            // 
            // leftToolStripMenuItem
            // 
            this.leftToolStripMenuItem.Name = Licensing.StringTable.Get(568);
            this.leftToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.leftToolStripMenuItem.Text = Licensing.StringTable.Get(611);
            this.leftToolStripMenuItem.Click += new System.EventHandler(this.leftToolStripMenuItem_Click);
            // 
            // rightStripMenuItem
            // 
            this.rightStripMenuItem.Name = Licensing.StringTable.Get(620);
            this.rightStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.rightStripMenuItem.Text = Licensing.StringTable.Get(657);
            this.rightStripMenuItem.Click += new System.EventHandler(this.rightStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = Licensing.StringTable.Get(668);
            this.toolStripSeparator5.Size = new System.Drawing.Size(111, 6);
            // 
            // toolStripFront
            // 
            this.toolStripFront.Name = Licensing.StringTable.Get(707);
            this.toolStripFront.Size = new System.Drawing.Size(114, 22);
            this.toolStripFront.Text = Licensing.StringTable.Get(736);
            this.toolStripFront.Click += new System.EventHandler(this.toolStripFront_Click);
            // 
            // toolStripBack
            // 
            this.toolStripBack.Name = Licensing.StringTable.Get(747);
            this.toolStripBack.Size = new System.Drawing.Size(114, 22);
            this.toolStripBack.Text = Licensing.StringTable.Get(774);
            this.toolStripBack.Click += new System.EventHandler(this.toolStripBack_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = Licensing.StringTable.Get(783);
            this.toolStripSeparator4.Size = new System.Drawing.Size(111, 6);
            // 
            // topToolStripMenuItem
            // 
            this.topToolStripMenuItem.Name = Licensing.StringTable.Get(822);
            this.topToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.topToolStripMenuItem.Text = Licensing.StringTable.Get(863);
            this.topToolStripMenuItem.Click += new System.EventHandler(this.topToolStripMenuItem_Click);
            // 
            // bottomToolStripMenuItem
            // 
            this.bottomToolStripMenuItem.Name = Licensing.StringTable.Get(870);
            this.bottomToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.bottomToolStripMenuItem.Text = Licensing.StringTable.Get(917);
            this.bottomToolStripMenuItem.Click += new System.EventHandler(this.bottomToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = Licensing.StringTable.Get(930);
            this.toolStripSeparator2.Size = new System.Drawing.Size(111, 6);
            // 
            // defaultToolStripMenuItem
            // 
            this.defaultToolStripMenuItem.Name = Licensing.StringTable.Get(969);
            this.defaultToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.defaultToolStripMenuItem.Text = Licensing.StringTable.Get(1018);
            this.defaultToolStripMenuItem.Click += new System.EventHandler(this.defaultToolStripMenuItem_Click);
            // 
            // ValviVan
            // 
            this.ValviVan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ValviVan.Location = new System.Drawing.Point(3, 28);
            this.ValviVan.Name = Licensing.StringTable.Get(1033);
            this.ValviVan.Size = new System.Drawing.Size(515, 513);
            this.ValviVan.TabIndex = 0;
            // 
            // butCancel
            // 
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(900, 544);
            this.butCancel.Name = Licensing.StringTable.Get(1056);
            this.butCancel.Size = new System.Drawing.Size(75, 23);
            this.butCancel.TabIndex = 6;
            this.butCancel.Text = Licensing.StringTable.Get(1075);
            this.butCancel.UseVisualStyleBackColor = true;
            // 
            // butOk
            // 
            this.butOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butOk.Location = new System.Drawing.Point(819, 544);
            this.butOk.Name = Licensing.StringTable.Get(1088);
            this.butOk.Size = new System.Drawing.Size(75, 23);
            this.butOk.TabIndex = 5;
            this.butOk.Text = Licensing.StringTable.Get(1099);
            this.butOk.UseVisualStyleBackColor = true;
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // groupAngle
            // 
            this.groupAngle.Controls.Add(this.numericAngleZ);
            this.groupAngle.Location = new System.Drawing.Point(812, 6);
            this.groupAngle.Name = Licensing.StringTable.Get(1104);
            this.groupAngle.Size = new System.Drawing.Size(170, 50);
            this.groupAngle.TabIndex = 2;
            this.groupAngle.TabStop = false;
            this.groupAngle.Text = Licensing.StringTable.Get(1125);
            // 
            // numericAngleZ
            // 
            this.numericAngleZ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numericAngleZ.Location = new System.Drawing.Point(49, 21);
            this.numericAngleZ.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.numericAngleZ.Minimum = new decimal(new int[] { 360, 0, 0, -2147483648 });
            this.numericAngleZ.Name = Licensing.StringTable.Get(1176);
            this.numericAngleZ.Size = new System.Drawing.Size(109, 20);
            this.numericAngleZ.TabIndex = 0;
            this.numericAngleZ.ValueChanged += new System.EventHandler(this.numericAngleZ_ValueChanged);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = Licensing.StringTable.Get(1203);
            this.openFileDialog1.Title = Licensing.StringTable.Get(1238);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.comboFolderXnb);
            this.groupBox5.Controls.Add(this.butDelete);
            this.groupBox5.Controls.Add(this.butAdd3DModels);
            this.groupBox5.Controls.Add(this.list3DModels);
            this.groupBox5.Location = new System.Drawing.Point(3, 6);
            this.groupBox5.Name = Licensing.StringTable.Get(1269);
            this.groupBox5.Size = new System.Drawing.Size(272, 561);
            this.groupBox5.TabIndex = 0;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = Licensing.StringTable.Get(1288);
            // 
            // comboFolderXnb
            // 
            this.comboFolderXnb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboFolderXnb.FormattingEnabled = true;
            this.comboFolderXnb.Location = new System.Drawing.Point(6, 534);
            this.comboFolderXnb.Name = Licensing.StringTable.Get(1307);
            this.comboFolderXnb.Size = new System.Drawing.Size(261, 21);
            this.comboFolderXnb.TabIndex = 3;
            this.comboFolderXnb.SelectedIndexChanged += new System.EventHandler(this.comboFolderXnb_SelectedIndexChanged);
            // 
            // butDelete
            // 
            this.butDelete.Location = new System.Drawing.Point(113, 507);
            this.butDelete.Name = Licensing.StringTable.Get(1336);
            this.butDelete.Size = new System.Drawing.Size(101, 23);
            this.butDelete.TabIndex = 2;
            this.butDelete.Text = Licensing.StringTable.Get(1355);
            this.butDelete.UseVisualStyleBackColor = true;
            this.butDelete.Click += new System.EventHandler(this.butDelete_Click);
            // 
            // butAdd3DModels
            // 
            this.butAdd3DModels.Location = new System.Drawing.Point(6, 507);
            this.butAdd3DModels.Name = Licensing.StringTable.Get(1376);
            this.butAdd3DModels.Size = new System.Drawing.Size(101, 23);
            this.butAdd3DModels.TabIndex = 1;
            this.butAdd3DModels.Text = Licensing.StringTable.Get(1405);
            this.butAdd3DModels.UseVisualStyleBackColor = true;
            this.butAdd3DModels.Click += new System.EventHandler(this.butAdd3DModels_Click);
            // 
            // list3DModels
            // 
            this.list3DModels.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.list3DModels.FormattingEnabled = true;
            this.list3DModels.Location = new System.Drawing.Point(5, 18);
            this.list3DModels.Name = Licensing.StringTable.Get(1420);
            this.list3DModels.Size = new System.Drawing.Size(261, 483);
            this.list3DModels.TabIndex = 0;
            this.list3DModels.SelectedIndexChanged += new System.EventHandler(this.list3DModels_SelectedIndexChanged);
            // 
            // pictureShape
            // 
            this.pictureShape.BackColor = System.Drawing.Color.White;
            this.pictureShape.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureShape.Location = new System.Drawing.Point(812, 344);
            this.pictureShape.Name = Licensing.StringTable.Get(1445);
            this.pictureShape.Size = new System.Drawing.Size(169, 153);
            this.pictureShape.TabIndex = 8;
            this.pictureShape.TabStop = false;
            // 
            // textShapeName
            // 
            this.textShapeName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textShapeName.Location = new System.Drawing.Point(812, 503);
            this.textShapeName.Multiline = true;
            this.textShapeName.Name = Licensing.StringTable.Get(1470);
            this.textShapeName.ReadOnly = true;
            this.textShapeName.Size = new System.Drawing.Size(169, 33);
            this.textShapeName.TabIndex = 9;
            this.textShapeName.TabStop = false;
            this.textShapeName.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // checkFlipXY
            // 
            this.checkFlipXY.AutoSize = true;
            this.checkFlipXY.Location = new System.Drawing.Point(13, 23);
            this.checkFlipXY.Name = Licensing.StringTable.Get(1497);
            this.checkFlipXY.Size = new System.Drawing.Size(110, 17);
            this.checkFlipXY.TabIndex = 0;
            this.checkFlipXY.Text = Licensing.StringTable.Get(1520);
            this.checkFlipXY.UseVisualStyleBackColor = true;
            // 
            // checkScaleHeight
            // 
            this.checkScaleHeight.AutoSize = true;
            this.checkScaleHeight.Location = new System.Drawing.Point(13, 46);
            this.checkScaleHeight.Name = Licensing.StringTable.Get(1561);
            this.checkScaleHeight.Size = new System.Drawing.Size(85, 17);
            this.checkScaleHeight.TabIndex = 1;
            this.checkScaleHeight.Text = Licensing.StringTable.Get(1594);
            this.checkScaleHeight.UseVisualStyleBackColor = true;
            this.checkScaleHeight.CheckedChanged += new System.EventHandler(this.checkScaleHeight_CheckedChanged);
            // 
            // checkLinksToCenter
            // 
            this.checkLinksToCenter.AutoSize = true;
            this.checkLinksToCenter.Location = new System.Drawing.Point(73, 0);
            this.checkLinksToCenter.Name = Licensing.StringTable.Get(1621);
            this.checkLinksToCenter.Size = new System.Drawing.Size(96, 17);
            this.checkLinksToCenter.TabIndex = 2;
            this.checkLinksToCenter.Text = Licensing.StringTable.Get(1658);
            this.checkLinksToCenter.UseVisualStyleBackColor = true;
            this.checkLinksToCenter.Visible = false;
            // 
            // comboHang
            // 
            this.comboHang.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboHang.FormattingEnabled = true;
            this.comboHang.Items.AddRange(new object[] {
            Licensing.StringTable.Get(1691),
            Licensing.StringTable.Get(1716),
            Licensing.StringTable.Get(1741)});
            this.comboHang.Location = new System.Drawing.Point(13, 92);
            this.comboHang.Name = Licensing.StringTable.Get(1766);
            this.comboHang.Size = new System.Drawing.Size(145, 21);
            this.comboHang.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 75);
            this.label5.Name = Licensing.StringTable.Get(1785);
            this.label5.Size = new System.Drawing.Size(80, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = Licensing.StringTable.Get(1798);
            // 
            // groupOptions
            // 
            this.groupOptions.Controls.Add(this.comboHang);
            this.groupOptions.Controls.Add(this.checkFlipXY);
            this.groupOptions.Controls.Add(this.label5);
            this.groupOptions.Controls.Add(this.checkScaleHeight);
            this.groupOptions.Controls.Add(this.checkLinksToCenter);
            this.groupOptions.Location = new System.Drawing.Point(812, 216);
            this.groupOptions.Name = Licensing.StringTable.Get(1831);
            this.groupOptions.Size = new System.Drawing.Size(170, 122);
            this.groupOptions.TabIndex = 10;
            this.groupOptions.TabStop = false;
            this.groupOptions.Text = Licensing.StringTable.Get(1856);
            // 
            // EditModelForm
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(988, 572);
            this.Controls.Add(this.groupOptions);
            this.Controls.Add(this.textShapeName);
            this.Controls.Add(this.pictureShape);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupAngle);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupScale);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = Licensing.StringTable.Get(1871);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Licensing.StringTable.Get(1898);
            this.Load += new System.EventHandler(this.EditModelForm_Load);
            this.groupScale.ResumeLayout(false);
            this.groupScale.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericMultiplier)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericScaleZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericScaleY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericScaleX)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.groupAngle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericAngleZ)).EndInit();
            this.groupBox5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureShape)).EndInit();
            this.groupOptions.ResumeLayout(false);
            this.groupOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox groupScale;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem leftToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rightStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem toolStripFront;
        private System.Windows.Forms.ToolStripMenuItem toolStripBack;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem topToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bottomToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem defaultToolStripMenuItem;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.Button butOk;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numericScaleZ;
        private System.Windows.Forms.NumericUpDown numericScaleY;
        private System.Windows.Forms.NumericUpDown numericScaleX;
        private System.Windows.Forms.GroupBox groupAngle;
        private System.Windows.Forms.NumericUpDown numericAngleZ;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Button butAdd3DModels;
        private System.Windows.Forms.ListBox list3DModels;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button butDelete;
        private System.Windows.Forms.Button butRescaleToShape;
        private System.Windows.Forms.PictureBox pictureShape;
        private System.Windows.Forms.TextBox textShapeName;
        private System.Windows.Forms.CheckBox checkFlipXY;
        private System.Windows.Forms.CheckBox checkScaleHeight;
        private System.Windows.Forms.CheckBox checkLinksToCenter;
        private System.Windows.Forms.ComboBox comboFolderXnb;
        private System.Windows.Forms.ComboBox comboHang;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown numericMultiplier;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupOptions;
    }
}
