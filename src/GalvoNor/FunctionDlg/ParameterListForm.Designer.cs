using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalvoNor.FunctionDlg
{
    partial class ParameterListForm
    {
        /// <summary>
        /// Designer part. Toolbar items are named as their fields: the names are the language
        /// keys of their tool tips. The images are blank placeholders: 0 read-only, 1 not
        /// writable while the servo is on, 2 takes effect after a restart, 3 and 4 the two
        /// message tabs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imageList1 = new ImageList(this.components);
            this.toolStrip1 = new ToolStrip();
            this.tbNewParameterFile = new ToolStripButton();
            this.tbOpenParameterFile = new ToolStripButton();
            this.tbSaveParameterFile = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.tbReadAllParameter = new ToolStripButton();
            this.tbWriteParameters = new ToolStripButton();
            this.tbCompareParameter = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.tbPrintAllParameter = new ToolStripButton();
            this.tbPreviewPrintAllParameter = new ToolStripButton();
            this.tbPrintDifferentParameter = new ToolStripButton();
            this.tbPreviewPrintDifferentParameter = new ToolStripButton();
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new ToolStripStatusLabel();
            this.toolStripStatusLabel4 = new ToolStripStatusLabel();
            this.toolStripStatusLabel5 = new ToolStripStatusLabel();
            this.toolStripStatusLabel6 = new ToolStripStatusLabel();
            this.toolStripStatusLabel7 = new ToolStripStatusLabel();
            this.label1 = new Label();
            this.label2 = new Label();
            this.cbGroup = new ComboBox();
            this.ckSmallHelper = new CheckBox();
            this.excelTable1 = new SDAControl.ExcelTable();
            this.panel1 = new Panel();
            this.btnReadAllParameter = new Button();
            this.btnWriteSingleParameter = new Button();
            this.btnWriteParameters = new Button();
            this.btnRefreshInitialValue = new Button();
            this.btnClose = new Button();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.tbOpenFileMessage = new TextBox();
            this.tabPage2 = new TabPage();
            this.tbCompareMessage = new TextBox();
            this.printDialog1 = new PrintDialog();
            this.printPreviewDialog1 = new PrintPreviewDialog();
            this.timer1 = new Timer(this.components);
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();

            this.imageList1.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new Size(16, 16);
            for (int i = 0; i < 5; i++)
                this.imageList1.Images.Add(new Bitmap(16, 16));

            ToolStripButton[] buttons = {
                this.tbNewParameterFile, this.tbOpenParameterFile, this.tbSaveParameterFile, this.tbReadAllParameter,
                this.tbWriteParameters, this.tbCompareParameter, this.tbPrintAllParameter, this.tbPreviewPrintAllParameter,
                this.tbPrintDifferentParameter, this.tbPreviewPrintDifferentParameter };
            string[] names = {
                "tbNewParameterFile", "tbOpenParameterFile", "tbSaveParameterFile", "tbReadAllParameter",
                "tbWriteParameters", "tbCompareParameter", "tbPrintAllParameter", "tbPreviewPrintAllParameter",
                "tbPrintDifferentParameter", "tbPreviewPrintDifferentParameter" };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Name = names[i];
                buttons[i].DisplayStyle = ToolStripItemDisplayStyle.Image;
                buttons[i].Image = new Bitmap(16, 16);
                buttons[i].ToolTipText = "";
            }
            this.tbNewParameterFile.Click += new EventHandler(this.tbNewParameterFile_Click);
            this.tbOpenParameterFile.Click += new EventHandler(this.tbOpenParameterFile_Click);
            this.tbSaveParameterFile.Click += new EventHandler(this.tbSaveParameterFile_Click);
            this.tbReadAllParameter.Click += new EventHandler(this.btnReadAllParameter_Click);
            this.tbWriteParameters.Click += new EventHandler(this.btnWriteParameters_Click);
            this.tbCompareParameter.Click += new EventHandler(this.tbCompareParameter_Click);
            this.tbPrintAllParameter.Click += new EventHandler(this.tbPrintAllParameter_Click);
            this.tbPreviewPrintAllParameter.Click += new EventHandler(this.tbPreviewPrintAllParameter_Click);
            this.tbPrintDifferentParameter.Click += new EventHandler(this.tbPrintDifferentParameter_Click);
            this.tbPreviewPrintDifferentParameter.Click += new EventHandler(this.tbPreviewPrintDifferentParameter_Click);
            this.tbSaveParameterFile.Enabled = this.tbWriteParameters.Enabled = this.tbCompareParameter.Enabled = false;
            this.tbPrintAllParameter.Enabled = this.tbPreviewPrintAllParameter.Enabled = false;
            this.tbPrintDifferentParameter.Enabled = this.tbPreviewPrintDifferentParameter.Enabled = false;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
                this.tbNewParameterFile, this.tbOpenParameterFile, this.tbSaveParameterFile, this.toolStripSeparator1,
                this.tbReadAllParameter, this.tbWriteParameters, this.tbCompareParameter, this.toolStripSeparator2,
                this.tbPrintAllParameter, this.tbPreviewPrintAllParameter, this.tbPrintDifferentParameter,
                this.tbPreviewPrintDifferentParameter });

            // The status labels are a legend; their Tag is the language key of their text.
            this.toolStripStatusLabel1.Image = this.imageList1.Images[0];
            this.toolStripStatusLabel1.Tag = "StatusReadOnly";
            this.toolStripStatusLabel2.Image = this.imageList1.Images[1];
            this.toolStripStatusLabel2.Tag = "StatusServoOnReadOnly";
            this.toolStripStatusLabel3.Image = this.imageList1.Images[2];
            this.toolStripStatusLabel3.Tag = "StatusNeedReboot";
            this.toolStripStatusLabel4.ForeColor = Color.Red;
            this.toolStripStatusLabel4.Tag = "StatusChanged";
            this.toolStripStatusLabel5.ForeColor = Color.Gray;
            this.toolStripStatusLabel5.Tag = "StatusNotRead";
            this.toolStripStatusLabel6.Spring = true;
            this.toolStripStatusLabel7.Tag = "StatusEdit";
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
                this.toolStripStatusLabel1, this.toolStripStatusLabel2, this.toolStripStatusLabel3, this.toolStripStatusLabel4,
                this.toolStripStatusLabel5, this.toolStripStatusLabel6, this.toolStripStatusLabel7 });

            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(8, 33);
            this.label1.Click += new EventHandler(this.Control_Click);
            this.cbGroup.Name = "cbGroup";
            this.cbGroup.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbGroup.MaxDropDownItems = 20;
            this.cbGroup.SetBounds(80, 29, 200, 24);
            this.cbGroup.SelectionChangeCommitted += new EventHandler(this.cbGroup_SelectionChangeCommitted);
            this.ckSmallHelper.Name = "ckSmallHelper";
            this.ckSmallHelper.SetBounds(290, 30, 110, 24);
            this.ckSmallHelper.CheckedChanged += new EventHandler(this.ckSmallHelper_CheckedChanged);
            this.label2.Name = "label2";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(405, 33);
            this.label2.Click += new EventHandler(this.Control_Click);

            // The buttons start above the initial value column, so the small helper opened under
            // btnReadAllParameter covers the columns right of the value being edited.
            Button[] panelButtons = { this.btnReadAllParameter, this.btnWriteSingleParameter, this.btnWriteParameters, this.btnRefreshInitialValue, this.btnClose };
            string[] panelNames = { "btnReadAllParameter", "btnWriteSingleParameter", "btnWriteParameters", "btnRefreshInitialValue", "btnClose" };
            for (int i = 0; i < panelButtons.Length; i++)
            {
                panelButtons[i].Name = panelNames[i];
                panelButtons[i].SetBounds(522 + i * 92, 28, 88, 27);
            }
            this.btnReadAllParameter.Click += new EventHandler(this.btnReadAllParameter_Click);
            this.btnWriteSingleParameter.Click += new EventHandler(this.btnWriteSingleParameter_Click);
            this.btnWriteParameters.Click += new EventHandler(this.btnWriteParameters_Click);
            this.btnRefreshInitialValue.Click += new EventHandler(this.btnRefreshInitialValue_Click);
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.btnWriteSingleParameter.Enabled = this.btnWriteParameters.Enabled = false;

            this.excelTable1.Name = "excelTable1";
            this.excelTable1.Dock = DockStyle.Fill;
            this.excelTable1.ImageList = this.imageList1;
            this.excelTable1.MouseDown += new MouseEventHandler(this.excelTable1_MouseDown);
            this.excelTable1.ScrollBarScroll += new ScrollEventHandler(this.excelTable1_ScrollBarScroll);
            this.panel1.Name = "panel1";
            this.panel1.SetBounds(0, 60, 980, 538);
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.BorderStyle = BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.excelTable1);
            this.panel1.Click += new EventHandler(this.Control_Click);

            // tabControl1 is handed to the PopManager by the constructor.
            this.tbOpenFileMessage.Name = "tbOpenFileMessage";
            this.tbCompareMessage.Name = "tbCompareMessage";
            foreach (TextBox textBox in new TextBox[] { this.tbOpenFileMessage, this.tbCompareMessage })
            {
                textBox.Multiline = true;
                textBox.ReadOnly = true;
                textBox.WordWrap = false;
                textBox.ScrollBars = ScrollBars.Both;
                textBox.BackColor = Color.White;
                textBox.Font = new Font(FontFamily.GenericMonospace, 9F);
                textBox.Dock = DockStyle.Fill;
            }
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Controls.Add(this.tbOpenFileMessage);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Controls.Add(this.tbCompareMessage);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.tabControl1.SizeMode = TabSizeMode.Fixed;
            this.tabControl1.ItemSize = new Size(110, 22);
            this.tabControl1.ShowToolTips = true;
            this.tabControl1.Size = new Size(375, 250);
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.DrawItem += new DrawItemEventHandler(this.tabControl1_DrawItem);

            this.printDialog1.UseEXDialog = true;
            this.printPreviewDialog1.Name = "printPreviewDialog1";
            this.timer1.Interval = 100;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);

            this.Name = "ParameterListForm";
            this.ClientSize = new Size(980, 620);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tabControl1);
            this.Controls.AddRange(panelButtons);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ckSmallHelper);
            this.Controls.Add(this.cbGroup);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
