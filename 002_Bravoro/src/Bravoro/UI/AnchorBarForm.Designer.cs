using Licensing;

namespace Bravoro.UI
{
    sealed partial class AnchorBarForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolFitScene;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem topToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem leftToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bottomToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defaultToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.PrintDialog printDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private System.Windows.Forms.ToolStripSplitButton toolStripPrint;
        private System.Windows.Forms.ToolStripMenuItem toolStripPrintbackground;
        private System.Windows.Forms.ToolStripSplitButton toolStripSaveAs;
        private System.Windows.Forms.ToolStripMenuItem saveBackgroundToolStrip;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem rightStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem toolStripFront;
        private System.Windows.Forms.ToolStripMenuItem toolStripBack;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton toolStripFullScreen;
        private System.Windows.Forms.ContextMenuStrip contextMenu3DShape;
        private System.Windows.Forms.ToolStripMenuItem toolStripPutOnGround;
        private System.Windows.Forms.ToolStripMenuItem toolStripPutOnTable;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem toolStripPinShape;
        private System.Windows.Forms.ToolStripMenuItem toolStripPinPage;
        private System.Windows.Forms.ToolStripMenuItem toolStripPinScene;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem toolStripShapeColor;
        private System.Windows.Forms.ToolStripMenuItem toolStripSelectInDrawing;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel tipofTheDay;
        public GaltaRaViewControl ValviVan;
        private System.Windows.Forms.CheckBox checkBoxShowTips;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button butCloseTip;
        private System.Windows.Forms.Button butNextTip;
        private System.Windows.Forms.Button butPrevTip;
        private System.Windows.Forms.RichTextBox textTip;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.ToolStripButton toolStripLinkMode;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnchorBarForm));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripSaveAs = new System.Windows.Forms.ToolStripSplitButton();
            this.saveBackgroundToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripPrint = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripPrintbackground = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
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
            this.toolFitScene = new System.Windows.Forms.ToolStripButton();
            this.toolStripFullScreen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownButton2 = new System.Windows.Forms.ToolStripDropDownButton();
            this.contextMenu3DShape = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripPutOnGround = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripPutOnTable = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripPinShape = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripPinPage = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripPinScene = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripShapeColor = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSelectInDrawing = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripLinkMode = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tipofTheDay = new System.Windows.Forms.Panel();
            this.butNextTip = new System.Windows.Forms.Button();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textTip = new System.Windows.Forms.RichTextBox();
            this.butPrevTip = new System.Windows.Forms.Button();
            this.checkBoxShowTips = new System.Windows.Forms.CheckBox();
            this.butCloseTip = new System.Windows.Forms.Button();
            this.ValviVan = new GaltaRaViewControl();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.tableLayoutPanel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.contextMenu3DShape.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tipofTheDay.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.toolStrip1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(500, 477);
            this.tableLayoutPanel1.TabIndex = 12;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStrip1.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSaveAs,
            this.toolStripPrint,
            this.toolStripSeparator1,
            this.toolStripDropDownButton1,
            this.toolFitScene,
            this.toolStripFullScreen,
            this.toolStripSeparator8,
            this.toolStripDropDownButton2,
            this.toolStripLinkMode});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStrip1.Size = new System.Drawing.Size(500, 27);
            this.toolStrip1.Stretch = true;
            this.toolStrip1.TabIndex = 12;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripSaveAs
            // 
            this.toolStripSaveAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSaveAs.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveBackgroundToolStrip});
            this.toolStripSaveAs.Image = UiResources.Save;
            this.toolStripSaveAs.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripSaveAs.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSaveAs.Name = "toolStripSaveAs";
            this.toolStripSaveAs.Size = new System.Drawing.Size(32, 24);
            this.toolStripSaveAs.Text = "Save As ...";
            this.toolStripSaveAs.ButtonClick += new System.EventHandler(this.toolStripSaveAs_ButtonClick);
            // 
            // saveBackgroundToolStrip
            // 
            this.saveBackgroundToolStrip.Checked = true;
            this.saveBackgroundToolStrip.CheckOnClick = true;
            this.saveBackgroundToolStrip.CheckState = System.Windows.Forms.CheckState.Checked;
            this.saveBackgroundToolStrip.Name = "saveBackgroundToolStrip";
            this.saveBackgroundToolStrip.Size = new System.Drawing.Size(165, 22);
            this.saveBackgroundToolStrip.Text = "Save background";
            this.saveBackgroundToolStrip.Click += new System.EventHandler(this.saveBackgroundToolStrip_Click);
            // 
            // toolStripPrint
            // 
            this.toolStripPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripPrint.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripPrintbackground});
            this.toolStripPrint.Image = UiResources.Print;
            this.toolStripPrint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripPrint.Name = "toolStripPrint";
            this.toolStripPrint.Size = new System.Drawing.Size(32, 24);
            this.toolStripPrint.Text = "Print";
            this.toolStripPrint.ButtonClick += new System.EventHandler(this.toolStripPrint_ButtonClick);
            // 
            // toolStripPrintbackground
            // 
            this.toolStripPrintbackground.Checked = true;
            this.toolStripPrintbackground.CheckOnClick = true;
            this.toolStripPrintbackground.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripPrintbackground.Name = "toolStripPrintbackground";
            this.toolStripPrintbackground.Size = new System.Drawing.Size(166, 22);
            this.toolStripPrintbackground.Text = "Print background";
            this.toolStripPrintbackground.Click += new System.EventHandler(this.toolStripPrintbackground_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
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
            this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton1.Image")));
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(33, 24);
            this.toolStripDropDownButton1.Text = "Views";
            // 
            // leftToolStripMenuItem
            // 
            this.leftToolStripMenuItem.Name = "leftToolStripMenuItem";
            this.leftToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.leftToolStripMenuItem.Text = "Left";
            this.leftToolStripMenuItem.Click += new System.EventHandler(this.leftToolStripMenuItem_Click);
            // 
            // rightStripMenuItem
            // 
            this.rightStripMenuItem.Name = "rightStripMenuItem";
            this.rightStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.rightStripMenuItem.Text = "Right";
            this.rightStripMenuItem.Click += new System.EventHandler(this.rightStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(111, 6);
            // 
            // toolStripFront
            // 
            this.toolStripFront.Name = "toolStripFront";
            this.toolStripFront.Size = new System.Drawing.Size(114, 22);
            this.toolStripFront.Text = "Front";
            this.toolStripFront.Click += new System.EventHandler(this.toolStripFront_Click);
            // 
            // toolStripBack
            // 
            this.toolStripBack.Name = "toolStripBack";
            this.toolStripBack.Size = new System.Drawing.Size(114, 22);
            this.toolStripBack.Text = "Back";
            this.toolStripBack.Click += new System.EventHandler(this.toolStripBack_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(111, 6);
            // 
            // topToolStripMenuItem
            // 
            this.topToolStripMenuItem.Name = "topToolStripMenuItem";
            this.topToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.topToolStripMenuItem.Text = "Top";
            this.topToolStripMenuItem.Click += new System.EventHandler(this.topToolStripMenuItem_Click);
            // 
            // bottomToolStripMenuItem
            // 
            this.bottomToolStripMenuItem.Name = "bottomToolStripMenuItem";
            this.bottomToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.bottomToolStripMenuItem.Text = "Bottom";
            this.bottomToolStripMenuItem.Click += new System.EventHandler(this.bottomToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(111, 6);
            // 
            // defaultToolStripMenuItem
            // 
            this.defaultToolStripMenuItem.Name = "defaultToolStripMenuItem";
            this.defaultToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.defaultToolStripMenuItem.Text = "Default";
            this.defaultToolStripMenuItem.Click += new System.EventHandler(this.defaultToolStripMenuItem_Click);
            // 
            // toolFitScene
            // 
            this.toolFitScene.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolFitScene.Image = UiResources.Fit;
            this.toolFitScene.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolFitScene.Name = "toolFitScene";
            this.toolFitScene.Size = new System.Drawing.Size(24, 24);
            this.toolFitScene.Text = "Fit scene to screen";
            this.toolFitScene.Click += new System.EventHandler(this.toolFitScene_Click);
            // 
            // toolStripFullScreen
            // 
            this.toolStripFullScreen.CheckOnClick = true;
            this.toolStripFullScreen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripFullScreen.Image = UiResources.fullscreen;
            this.toolStripFullScreen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripFullScreen.Name = "toolStripFullScreen";
            this.toolStripFullScreen.Size = new System.Drawing.Size(24, 24);
            this.toolStripFullScreen.Text = "Full screen";
            this.toolStripFullScreen.Click += new System.EventHandler(this.toolStripFullScreen_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripDropDownButton2
            // 
            this.toolStripDropDownButton2.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripDropDownButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton2.DropDown = this.contextMenu3DShape;
            this.toolStripDropDownButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton2.Image")));
            this.toolStripDropDownButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton2.Name = "toolStripDropDownButton2";
            this.toolStripDropDownButton2.Size = new System.Drawing.Size(60, 24);
            this.toolStripDropDownButton2.Text = "3D Shape";
            this.toolStripDropDownButton2.Visible = false;
            // 
            // contextMenu3DShape
            // 
            this.contextMenu3DShape.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripPutOnGround,
            this.toolStripPutOnTable,
            this.toolStripSeparator6,
            this.toolStripPinShape,
            this.toolStripPinPage,
            this.toolStripPinScene,
            this.toolStripSeparator7,
            this.toolStripShapeColor,
            this.toolStripSelectInDrawing});
            this.contextMenu3DShape.Name = "contextMenu3DShape";
            this.contextMenu3DShape.OwnerItem = this.toolStripDropDownButton2;
            this.contextMenu3DShape.Size = new System.Drawing.Size(166, 170);
            // 
            // toolStripPutOnGround
            // 
            this.toolStripPutOnGround.Name = "toolStripPutOnGround";
            this.toolStripPutOnGround.Size = new System.Drawing.Size(165, 22);
            this.toolStripPutOnGround.Text = "Put on ground";
            // 
            // toolStripPutOnTable
            // 
            this.toolStripPutOnTable.Name = "toolStripPutOnTable";
            this.toolStripPutOnTable.Size = new System.Drawing.Size(165, 22);
            this.toolStripPutOnTable.Text = "Put on table";
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(162, 6);
            // 
            // toolStripPinShape
            // 
            this.toolStripPinShape.Name = "toolStripPinShape";
            this.toolStripPinShape.Size = new System.Drawing.Size(165, 22);
            this.toolStripPinShape.Text = "Pin shape";
            // 
            // toolStripPinPage
            // 
            this.toolStripPinPage.Name = "toolStripPinPage";
            this.toolStripPinPage.Size = new System.Drawing.Size(165, 22);
            this.toolStripPinPage.Text = "Pin page";
            // 
            // toolStripPinScene
            // 
            this.toolStripPinScene.Name = "toolStripPinScene";
            this.toolStripPinScene.Size = new System.Drawing.Size(165, 22);
            this.toolStripPinScene.Text = "Pin entire scene";
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(162, 6);
            // 
            // toolStripShapeColor
            // 
            this.toolStripShapeColor.Name = "toolStripShapeColor";
            this.toolStripShapeColor.Size = new System.Drawing.Size(165, 22);
            this.toolStripShapeColor.Text = "Shape color...";
            // 
            // toolStripSelectInDrawing
            // 
            this.toolStripSelectInDrawing.Name = "toolStripSelectInDrawing";
            this.toolStripSelectInDrawing.Size = new System.Drawing.Size(165, 22);
            this.toolStripSelectInDrawing.Text = "Select in drawing";
            // 
            // toolStripLinkMode
            // 
            this.toolStripLinkMode.CheckOnClick = true;
            this.toolStripLinkMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripLinkMode.Image = UiResources.link;
            this.toolStripLinkMode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripLinkMode.Name = "toolStripLinkMode";
            this.toolStripLinkMode.Size = new System.Drawing.Size(24, 24);
            this.toolStripLinkMode.Text = "Link mode";
            this.toolStripLinkMode.ToolTipText = "Link mode (hold Ctrl+Shift)";
            this.toolStripLinkMode.Click += new System.EventHandler(this.toolStripLinkMode_Click);
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.tipofTheDay);
            this.panel1.Controls.Add(this.ValviVan);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 27);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(500, 450);
            this.panel1.TabIndex = 17;
            // 
            // tipofTheDay
            // 
            this.tipofTheDay.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tipofTheDay.BackColor = System.Drawing.Color.LightYellow;
            this.tipofTheDay.Controls.Add(this.butNextTip);
            this.tipofTheDay.Controls.Add(this.tableLayoutPanel2);
            this.tipofTheDay.Controls.Add(this.butPrevTip);
            this.tipofTheDay.Controls.Add(this.checkBoxShowTips);
            this.tipofTheDay.Controls.Add(this.butCloseTip);
            this.tipofTheDay.Dock = System.Windows.Forms.DockStyle.Top;
            this.tipofTheDay.Location = new System.Drawing.Point(0, 0);
            this.tipofTheDay.Name = "tipofTheDay";
            this.tipofTheDay.Size = new System.Drawing.Size(500, 81);
            this.tipofTheDay.TabIndex = 17;
            // 
            // butNextTip
            // 
            this.butNextTip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butNextTip.BackColor = System.Drawing.Color.LightYellow;
            this.butNextTip.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("butNextTip.BackgroundImage")));
            this.butNextTip.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.butNextTip.FlatAppearance.BorderSize = 0;
            this.butNextTip.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGoldenrodYellow;
            this.butNextTip.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Gold;
            this.butNextTip.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.butNextTip.Location = new System.Drawing.Point(65, 62);
            this.butNextTip.Name = "butNextTip";
            this.butNextTip.Size = new System.Drawing.Size(16, 16);
            this.butNextTip.TabIndex = 4;
            this.butNextTip.UseVisualStyleBackColor = false;
            this.butNextTip.Click += new System.EventHandler(this.butNextTip_Click);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 460F));
            this.tableLayoutPanel2.Controls.Add(this.pictureBox1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.textTip, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(500, 56);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = UiResources.TipOfTheDay;
            this.pictureBox1.Location = new System.Drawing.Point(5, 12);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(5, 12, 5, 5);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(30, 32);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // textTip
            // 
            this.textTip.BackColor = System.Drawing.Color.LightYellow;
            this.textTip.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textTip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textTip.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.textTip.ForeColor = System.Drawing.Color.Gray;
            this.textTip.Location = new System.Drawing.Point(43, 3);
            this.textTip.Name = "textTip";
            this.textTip.ReadOnly = true;
            this.textTip.Size = new System.Drawing.Size(454, 50);
            this.textTip.TabIndex = 4;
            this.textTip.Text = "Tip of the day\nUse the view menu to look at the scene from another side.";
            // 
            // butPrevTip
            // 
            this.butPrevTip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butPrevTip.BackColor = System.Drawing.Color.LightYellow;
            this.butPrevTip.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("butPrevTip.BackgroundImage")));
            this.butPrevTip.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.butPrevTip.FlatAppearance.BorderSize = 0;
            this.butPrevTip.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGoldenrodYellow;
            this.butPrevTip.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Gold;
            this.butPrevTip.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.butPrevTip.Location = new System.Drawing.Point(40, 62);
            this.butPrevTip.Name = "butPrevTip";
            this.butPrevTip.Size = new System.Drawing.Size(16, 16);
            this.butPrevTip.TabIndex = 3;
            this.butPrevTip.UseVisualStyleBackColor = false;
            this.butPrevTip.Click += new System.EventHandler(this.butPrevTip_Click);
            // 
            // checkBoxShowTips
            // 
            this.checkBoxShowTips.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxShowTips.AutoSize = true;
            this.checkBoxShowTips.BackColor = System.Drawing.Color.LightYellow;
            this.checkBoxShowTips.Checked = true;
            this.checkBoxShowTips.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxShowTips.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.checkBoxShowTips.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxShowTips.ForeColor = System.Drawing.Color.DimGray;
            this.checkBoxShowTips.Location = new System.Drawing.Point(356, 61);
            this.checkBoxShowTips.Name = "checkBoxShowTips";
            this.checkBoxShowTips.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.checkBoxShowTips.Size = new System.Drawing.Size(122, 17);
            this.checkBoxShowTips.TabIndex = 1;
            this.checkBoxShowTips.Text = "Show tips on startup";
            this.checkBoxShowTips.UseVisualStyleBackColor = false;
            this.checkBoxShowTips.Visible = false;
            // 
            // butCloseTip
            // 
            this.butCloseTip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCloseTip.BackColor = System.Drawing.Color.LightYellow;
            this.butCloseTip.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("butCloseTip.BackgroundImage")));
            this.butCloseTip.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.butCloseTip.FlatAppearance.BorderSize = 0;
            this.butCloseTip.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.butCloseTip.Location = new System.Drawing.Point(481, 61);
            this.butCloseTip.Name = "butCloseTip";
            this.butCloseTip.Size = new System.Drawing.Size(16, 16);
            this.butCloseTip.TabIndex = 2;
            this.butCloseTip.UseVisualStyleBackColor = false;
            this.butCloseTip.Click += new System.EventHandler(this.butCloseTip_Click);
            // 
            // ValviVan
            // 
            this.ValviVan.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ValviVan.BackColor = System.Drawing.Color.SteelBlue;
            this.ValviVan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ValviVan.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ValviVan.ForeColor = System.Drawing.Color.White;
            this.ValviVan.Location = new System.Drawing.Point(0, 0);
            this.ValviVan.Margin = new System.Windows.Forms.Padding(0);
            this.ValviVan.Name = "ValviVan";
            this.ValviVan.Size = new System.Drawing.Size(500, 450);
            this.ValviVan.TabIndex = 16;
            this.ValviVan.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ValviVan_KeyDown);
            this.ValviVan.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ValviVan_KeyUp);
            this.ValviVan.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ValviVan_MouseClick);
            this.ValviVan.MouseEnter += new System.EventHandler(this.ValviVan_MouseEnter);
            // 
            // printDialog1
            // 
            this.printDialog1.Document = this.printDocument1;
            this.printDialog1.UseEXDialog = true;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "png";
            this.saveFileDialog1.Filter = "PNG image (*.png)|*.png|JPEG image (*.jpg)|*.jpg|Scene file (*.scene)|*.scene";
            this.saveFileDialog1.Title = "Save scene as...";
            // 
            // AnchorBarForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(500, 477);
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnchorBarForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "AnchorBarForm";
            this.Load += new System.EventHandler(this.AnchorBarForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AnchorBarForm_KeyDown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenu3DShape.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tipofTheDay.ResumeLayout(false);
            this.tipofTheDay.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
