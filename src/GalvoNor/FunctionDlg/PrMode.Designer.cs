using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EUClass;

namespace GalvoNor.FunctionDlg
{
    internal partial class PrMode
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 設計工具產生的程式碼
        /// <summary>
        /// Texts come from [PrMode] of the language file (LanguageChanged); the texts here are the
        /// ones the code parses: btn_typemode's "PR#01", btn_PR01's "[PR#01] T:0", the leading
        /// digits of the type and command radio buttons and of cb_typechoose's items, and the
        /// "PE03:" / "PE04:" heads of the two value labels.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            toolStrip1 = new ToolStrip { Name = "toolStrip1" };
            tbNewParameterFile = new ToolStripButton { Name = "tbNewParameterFile", AutoSize = false, Size = new Size(23, 22), ToolTipText = "" };
            tbOpenParameterFile = new ToolStripButton { Name = "tbOpenParameterFile", AutoSize = false, Size = new Size(23, 22), ToolTipText = "" };
            tbSaveParameterFile = new ToolStripButton { Name = "tbSaveParameterFile", AutoSize = false, Size = new Size(23, 22), ToolTipText = "" };
            tbReadAllParameter = new ToolStripButton { Name = "tbReadAllParameter", AutoSize = false, Size = new Size(23, 22), ToolTipText = "" };
            tbWriteParameters = new ToolStripButton { Name = "tbWriteParameters", AutoSize = false, Size = new Size(23, 22), ToolTipText = "" };
            timer_CursorWait = new Timer(components) { Interval = 100 };
            Tip_CursorWait = new ToolTip(components);
            imageList1 = new ImageList(components) { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
            errorProvider1 = new ErrorProvider(components) { ContainerControl = this };
            openFileDialog = new OpenFileDialog();
            saveFileDialog = new SaveFileDialog();
            splitContainer1 = new SplitContainer { Name = "splitContainer1", Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };

            // Left: the four header buttons, each over its panel (designer: all panels open; the
            // constructor closes them and moves the headers up).
            btn_homeSet = new Button { Name = "btn_homeSet", Location = new Point(2, 0), Size = new Size(160, 25) };
            panel1 = new Panel { Name = "panel1", Location = new Point(0, 25), Size = new Size(165, 78) };
            btn_left31 = new Button { Name = "btn_left31", Location = new Point(12, 0), Size = new Size(150, 25), Tag = "2" };
            btn_left32 = new Button { Name = "btn_left32", Location = new Point(12, 26), Size = new Size(150, 25), Tag = "2" };
            btn_left33 = new Button { Name = "btn_left33", Location = new Point(12, 52), Size = new Size(150, 25), Tag = "2" };
            btn_OtherParaSet = new Button { Name = "btn_OtherParaSet", Location = new Point(2, 103), Size = new Size(160, 25) };
            panel2 = new Panel { Name = "panel2", Location = new Point(0, 128), Size = new Size(165, 104) };
            btn_left21 = new Button { Name = "btn_left21", Location = new Point(12, 0), Size = new Size(150, 25), Tag = "1" };
            btn_left22 = new Button { Name = "btn_left22", Location = new Point(12, 26), Size = new Size(150, 25), Tag = "1" };
            btn_left23 = new Button { Name = "btn_left23", Location = new Point(12, 52), Size = new Size(150, 25), Tag = "1" };
            btn_left24 = new Button { Name = "btn_left24", Location = new Point(12, 78), Size = new Size(150, 25), Tag = "1" };
            btn_SpeedSet = new Button { Name = "btn_SpeedSet", Location = new Point(2, 232), Size = new Size(160, 25) };
            panel3 = new Panel { Name = "panel3", Location = new Point(0, 257), Size = new Size(165, 78) };
            btn_left11 = new Button { Name = "btn_left11", Location = new Point(12, 0), Size = new Size(150, 25), Tag = "0" };
            btn_left12 = new Button { Name = "btn_left12", Location = new Point(12, 26), Size = new Size(150, 25), Tag = "0" };
            btn_left13 = new Button { Name = "btn_left13", Location = new Point(12, 52), Size = new Size(150, 25), Tag = "0" };
            btn_Pr64 = new Button { Name = "btn_Pr64", Location = new Point(2, 335), Size = new Size(160, 25) };
            // btn_PR01 is panel4's only designer child: the constructor adds entries 2-63 after it,
            // so panel4.Controls[n - 1] is entry n.
            panel4 = new Panel { Name = "panel4", Location = new Point(0, 360), Size = new Size(165, 63 * 23 + 2) };
            btn_PR01 = new MyButton { Name = "btn_PR01", Location = new Point(2, -1), Size = new Size(160, 23), Text = "[PR#01] T:0", TextAlign = ContentAlignment.MiddleLeft, ImageAlign = ContentAlignment.MiddleRight, ImageList = imageList1, Tag = -1, UseVisualStyleBackColor = true };

            // Right: one page for each header button, in btn_Left's order.
            tab_MainPanel = new TabControl { Name = "tab_MainPanel", Dock = DockStyle.Fill };
            tab_SpeedTimeSet = new TabPage { Name = "tab_SpeedTimeSet" };
            tabPage1 = new TabPage { Name = "tabPage1" };
            tabPage2 = new TabPage { Name = "tabPage2" };
            tabMainPage3 = new TabPage { Name = "tabMainPage3" };

            // Speed / time page: only the three generated panels may be Panel children of panel_48pen.
            panel_48pen = new Panel { Name = "panel_48pen", Dock = DockStyle.Fill, AutoScroll = true };
            btn_accelerateTime = new Button { Name = "btn_accelerateTime", Location = new Point(5, 0), Size = new Size(400, 25) };
            btn_delayTime = new Button { Name = "btn_delayTime", Location = new Point(5, 27), Size = new Size(400, 25) };
            btn_interSpeedSet = new Button { Name = "btn_interSpeedSet", Location = new Point(5, 54), Size = new Size(400, 25) };
            but_READ1_speedtime = new Button { Name = "but_READ1_speedtime", Location = new Point(420, 0), Size = new Size(110, 25) };
            but_WRITE1_speedtime = new Button { Name = "but_WRITE1_speedtime", Location = new Point(420, 30), Size = new Size(110, 25) };

            // Other parameters page.
            panel_Parameter = new Panel { Name = "panel_Parameter", Dock = DockStyle.Fill, AutoScroll = true };
            button35 = new Button { Name = "button35", Location = new Point(5, 5), Size = new Size(560, 25), FlatStyle = FlatStyle.Flat, TabStop = false };
            lab_ServoOFFsetGearRatio = new Label { Name = "lab_ServoOFFsetGearRatio", Location = new Point(5, 36), AutoSize = true, ForeColor = Color.Blue };
            tb_PA06 = new TextBox { Name = "tb_PA06", Location = new Point(50, 58), Size = new Size(100, 20), Tag = "3", Text = "1" };
            tb_PA07 = new TextBox { Name = "tb_PA07", Location = new Point(215, 58), Size = new Size(100, 20), Tag = "4", Text = "1" };
            button36 = new Button { Name = "button36", Location = new Point(5, 90), Size = new Size(560, 25), FlatStyle = FlatStyle.Flat, TabStop = false };
            ck_Plimit = new CheckBox { Name = "ck_Plimit", Location = new Point(5, 120), Size = new Size(250, 22) };
            tb_PF86 = new TextBox { Name = "tb_PF86", Location = new Point(260, 120), Size = new Size(100, 20), Tag = "9", Enabled = false, Text = "2147483647" };
            ck_Nlimit = new CheckBox { Name = "ck_Nlimit", Location = new Point(5, 146), Size = new Size(250, 22) };
            tb_PF87 = new TextBox { Name = "tb_PF87", Location = new Point(260, 146), Size = new Size(100, 20), Tag = "10", Enabled = false, Text = "-2147483647" };
            button37 = new Button { Name = "button37", Location = new Point(5, 180), Size = new Size(560, 25), FlatStyle = FlatStyle.Flat, TabStop = false };
            cb_PL_ACC = new ComboBox { Name = "cb_PL_ACC", Location = new Point(40, 210), Size = new Size(140, 21) };
            cb_NL_ACC = new ComboBox { Name = "cb_NL_ACC", Location = new Point(225, 210), Size = new Size(140, 21) };
            cb_SPL_ACC = new ComboBox { Name = "cb_SPL_ACC", Location = new Point(410, 210), Size = new Size(140, 21) };
            cb_SNL_ACC = new ComboBox { Name = "cb_SNL_ACC", Location = new Point(40, 237), Size = new Size(140, 21) };
            cb_OVF_ACC = new ComboBox { Name = "cb_OVF_ACC", Location = new Point(225, 237), Size = new Size(140, 21) };
            cb_STP_ACC = new ComboBox { Name = "cb_STP_ACC", Location = new Point(410, 237), Size = new Size(140, 21) };
            button38 = new Button { Name = "button38", Location = new Point(5, 272), Size = new Size(560, 25), FlatStyle = FlatStyle.Flat, TabStop = false };
            cb_EV1_ON = new ComboBox { Name = "cb_EV1_ON", Location = new Point(45, 322), Size = new Size(100, 21) };
            cb_EV2_ON = new ComboBox { Name = "cb_EV2_ON", Location = new Point(150, 322), Size = new Size(100, 21) };
            cb_EV3_ON = new ComboBox { Name = "cb_EV3_ON", Location = new Point(255, 322), Size = new Size(100, 21) };
            cb_EV4_ON = new ComboBox { Name = "cb_EV4_ON", Location = new Point(360, 322), Size = new Size(100, 21) };
            cb_EV1_OFF = new ComboBox { Name = "cb_EV1_OFF", Location = new Point(45, 349), Size = new Size(100, 21) };
            cb_EV2_OFF = new ComboBox { Name = "cb_EV2_OFF", Location = new Point(150, 349), Size = new Size(100, 21) };
            cb_EV3_OFF = new ComboBox { Name = "cb_EV3_OFF", Location = new Point(255, 349), Size = new Size(100, 21) };
            cb_EV4_OFF = new ComboBox { Name = "cb_EV4_OFF", Location = new Point(360, 349), Size = new Size(100, 21) };
            but_READ2_Parameter = new Button { Name = "but_READ2_Parameter", Location = new Point(5, 390), Size = new Size(110, 25) };
            but_WRITE2_Parameter = new Button { Name = "but_WRITE2_Parameter", Location = new Point(120, 390), Size = new Size(110, 25) };

            // Home page.
            panel_Home = new Panel { Name = "panel_Home", Dock = DockStyle.Fill, AutoScroll = true };
            button25 = new Button { Name = "button25", Location = new Point(5, 5), Size = new Size(560, 25), FlatStyle = FlatStyle.Flat, TabStop = false };
            cb_homePA04_X = new ComboBox { Name = "cb_homePA04_X", Location = new Point(50, 35), Size = new Size(400, 21) };
            cb_homePA04_Y = new ComboBox { Name = "cb_homePA04_Y", Location = new Point(50, 62), Size = new Size(400, 21) };
            cb_homePA04_Z = new ComboBox { Name = "cb_homePA04_Z", Location = new Point(50, 89), Size = new Size(400, 21) };
            button26 = new Button { Name = "button26", Location = new Point(5, 122), Size = new Size(560, 25), FlatStyle = FlatStyle.Flat, TabStop = false };
            tb_Home_PA08 = new TextBox { Name = "tb_Home_PA08", Location = new Point(50, 152), Size = new Size(100, 20), Tag = "5", Text = "100" };
            tb_Home_PA09 = new TextBox { Name = "tb_Home_PA09", Location = new Point(215, 152), Size = new Size(100, 20), Tag = "6", Text = "20" };
            button27 = new Button { Name = "button27", Location = new Point(5, 185), Size = new Size(560, 25), FlatStyle = FlatStyle.Flat, TabStop = false };
            rb_HomeStart = new RadioButton { Name = "rb_HomeStart", Location = new Point(5, 214), Size = new Size(250, 22) };
            rb_homeStop = new RadioButton { Name = "rb_homeStop", Location = new Point(260, 214), Size = new Size(250, 22), Checked = true };
            cb_Home_PRi = new ComboBox { Name = "cb_Home_PRi", Location = new Point(50, 241), Size = new Size(100, 21) };
            cb_Home_ACC = new ComboBox { Name = "cb_Home_ACC", Location = new Point(50, 268), Size = new Size(200, 21) };
            cb_Home_DEC = new ComboBox { Name = "cb_Home_DEC", Location = new Point(50, 295), Size = new Size(200, 21) };
            cb_Home_DLY = new ComboBox { Name = "cb_Home_DLY", Location = new Point(50, 322), Size = new Size(200, 21) };
            tb_Homebigdata_PE02 = new TextBox { Name = "tb_Homebigdata_PE02", Location = new Point(50, 350), Size = new Size(100, 20), Tag = "11", Text = "0" };
            but_READ3_Home = new Button { Name = "but_READ3_Home", Location = new Point(5, 390), Size = new Size(110, 25) };
            but_WRITE3_Home = new Button { Name = "but_WRITE3_Home", Location = new Point(120, 390), Size = new Size(110, 25) };

            // PR path page: the entry's title, type and the page of its type.
            panel6 = new Panel { Name = "panel6", Dock = DockStyle.Fill, AutoScroll = true };
            btn_typemode = new Button { Name = "btn_typemode", Location = new Point(5, 5), Size = new Size(250, 25), Text = "PR#01TYPE路徑型式", TextAlign = ContentAlignment.MiddleLeft };
            btn_PR64up = new Button { Name = "btn_PR64up", Location = new Point(260, 5), Size = new Size(80, 25) };
            but_PR64down = new Button { Name = "but_PR64down", Location = new Point(345, 5), Size = new Size(80, 25) };
            btn_division = new Button { Name = "btn_division", Location = new Point(430, 5), Size = new Size(130, 25) };
            cb_typechoose = new ComboBox { Name = "cb_typechoose", Location = new Point(5, 37), Size = new Size(250, 21) };
            lab_PE03 = new Label { Name = "lab_PE03", Location = new Point(265, 40), AutoSize = true, Text = "PE03:0x00000000" };
            lab_PE04 = new Label { Name = "lab_PE04", Location = new Point(425, 40), AutoSize = true, Text = "PE04:0" };
            tab_PR64 = new TabControl { Name = "tab_PR64", Location = new Point(5, 65), Size = new Size(560, 310), Appearance = TabAppearance.FlatButtons, SizeMode = TabSizeMode.Fixed, ItemSize = new Size(0, 1) };
            btn_READ4 = new Button { Name = "btn_READ4", Location = new Point(570, 65), Size = new Size(110, 25) };
            btn_WRITE4_writedata = new Button { Name = "btn_WRITE4_writedata", Location = new Point(570, 95), Size = new Size(110, 25) };
            tB_runPATH = new TextBox { Name = "tB_runPATH", Location = new Point(5, 388), Size = new Size(50, 20), Text = "1" };
            btn_runPATH_Write = new Button { Name = "btn_runPATH_Write", Location = new Point(60, 385), Size = new Size(100, 25) };
            btn_stopPATH_Write = new Button { Name = "btn_stopPATH_Write", Location = new Point(165, 385), Size = new Size(100, 25) };
            ck_showPATH = new CheckBox { Name = "ck_showPATH", Location = new Point(280, 387), Size = new Size(180, 22) };
            lab_showPATH = new Label { Name = "lab_showPATH", Location = new Point(465, 390), AutoSize = true, Text = "0" };

            tabPage_TYPE0 = new TabPage { Name = "tabPage_TYPE0" };
            tabPage_TYPE1 = new TabPage { Name = "tabPage_TYPE1" };
            panel5 = new Panel { Name = "panel5", Location = new Point(5, 5), Size = new Size(500, 24) };
            Radbtn1_opt1No = new RadioButton { Name = "Radbtn1_opt1No", Location = new Point(0, 2), Size = new Size(240, 20), Checked = true };
            Radbtn1_opt1YES = new RadioButton { Name = "Radbtn1_opt1YES", Location = new Point(245, 2), Size = new Size(240, 20) };
            panel7 = new Panel { Name = "panel7", Location = new Point(5, 30), Size = new Size(500, 24) };
            Radbtn1_opt2No = new RadioButton { Name = "Radbtn1_opt2No", Location = new Point(0, 2), Size = new Size(240, 20), Checked = true };
            Radbtn1_opt2YES = new RadioButton { Name = "Radbtn1_opt2YES", Location = new Point(245, 2), Size = new Size(240, 20) };
            panel8 = new Panel { Name = "panel8", Location = new Point(5, 55), Size = new Size(500, 24) };
            Radbtn1_opt3rpm = new RadioButton { Name = "Radbtn1_opt3rpm", Location = new Point(0, 2), Size = new Size(240, 20), Checked = true };
            Radbtn1_opt3PPS = new RadioButton { Name = "Radbtn1_opt3PPS", Location = new Point(245, 2), Size = new Size(240, 20) };
            cb1_16PenACC = new ComboBox { Name = "cb1_16PenACC", Location = new Point(50, 85), Size = new Size(200, 21) };
            cb1_16PenDEC = new ComboBox { Name = "cb1_16PenDEC", Location = new Point(50, 112), Size = new Size(200, 21) };
            cb1_16PenDLY = new ComboBox { Name = "cb1_16PenDLY", Location = new Point(50, 139), Size = new Size(200, 21) };
            tb1_bigdata = new TextBox { Name = "tb1_bigdata", Location = new Point(50, 166), Size = new Size(150, 20), Text = "0", Tag = "12" };

            tabPage_TYPE2 = new TabPage { Name = "tabPage_TYPE2" };
            panel9 = new Panel { Name = "panel9", Location = new Point(5, 5), Size = new Size(500, 24) };
            Radbtn2_opt1No = new RadioButton { Name = "Radbtn2_opt1No", Location = new Point(0, 2), Size = new Size(240, 20), Checked = true };
            Radbtn2_opt1YES = new RadioButton { Name = "Radbtn2_opt1YES", Location = new Point(245, 2), Size = new Size(240, 20) };
            panel11 = new Panel { Name = "panel11", Location = new Point(5, 30), Size = new Size(500, 24) };
            Radbtn2_opt2No = new RadioButton { Name = "Radbtn2_opt2No", Location = new Point(0, 2), Size = new Size(240, 20), Checked = true };
            Radbtn2_opt2YES = new RadioButton { Name = "Radbtn2_opt2YES", Location = new Point(245, 2), Size = new Size(240, 20) };
            // panel10 holds only these three; the encoder reads the two digits their texts start with.
            panel10 = new Panel { Name = "panel10", Location = new Point(5, 55), Size = new Size(500, 24) };
            Radbtn2_00 = new RadioButton { Name = "Radbtn2_00", Location = new Point(0, 2), Size = new Size(160, 20), Text = "00", Checked = true };
            Radbtn2_01 = new RadioButton { Name = "Radbtn2_01", Location = new Point(165, 2), Size = new Size(160, 20), Text = "01" };
            Radbtn2_10 = new RadioButton { Name = "Radbtn2_10", Location = new Point(330, 2), Size = new Size(160, 20), Text = "10" };
            cb2_16PenACC = new ComboBox { Name = "cb2_16PenACC", Location = new Point(50, 85), Size = new Size(200, 21) };
            cb2_16PenDEC = new ComboBox { Name = "cb2_16PenDEC", Location = new Point(50, 112), Size = new Size(200, 21) };
            cb2_16PenSPD = new ComboBox { Name = "cb2_16PenSPD", Location = new Point(50, 139), Size = new Size(200, 21) };
            cb2_16PenDLY = new ComboBox { Name = "cb2_16PenDLY", Location = new Point(50, 166), Size = new Size(200, 21) };
            tb2_bigdata = new TextBox { Name = "tb2_bigdata", Location = new Point(50, 193), Size = new Size(150, 20), Text = "0", Tag = "12" };

            tabPage_TYPE7 = new TabPage { Name = "tabPage_TYPE7" };
            Radbtn7_opt1No = new RadioButton { Name = "Radbtn7_opt1No", Location = new Point(5, 7), Size = new Size(240, 20), Checked = true };
            Radbtn7_opt1YES = new RadioButton { Name = "Radbtn7_opt1YES", Location = new Point(250, 7), Size = new Size(240, 20) };
            cb7_16PenDLY = new ComboBox { Name = "cb7_16PenDLY", Location = new Point(50, 35), Size = new Size(200, 21) };
            cb7_bigdata = new ComboBox { Name = "cb7_bigdata", Location = new Point(50, 62), Size = new Size(100, 21) };

            tabPage_TYPE8 = new TabPage { Name = "tabPage_TYPE8" };
            panel12 = new Panel { Name = "panel12", Location = new Point(5, 5), Size = new Size(500, 24) };
            Radbtn8_opt1NO = new RadioButton { Name = "Radbtn8_opt1NO", Location = new Point(0, 2), Size = new Size(240, 20), Checked = true };
            Radbtn8_opt1YES = new RadioButton { Name = "Radbtn8_opt1YES", Location = new Point(245, 2), Size = new Size(240, 20) };
            panel13 = new Panel { Name = "panel13", Location = new Point(5, 30), Size = new Size(500, 24) };
            Radbtn8_opt2NO = new RadioButton { Name = "Radbtn8_opt2NO", Location = new Point(0, 2), Size = new Size(240, 20), Checked = true };
            Radbtn8_opt2YES = new RadioButton { Name = "Radbtn8_opt2YES", Location = new Point(245, 2), Size = new Size(240, 20) };
            panel14 = new Panel { Name = "panel14", Location = new Point(5, 55), Size = new Size(500, 24) };
            Radbtn8_opt3NO = new RadioButton { Name = "Radbtn8_opt3NO", Location = new Point(0, 2), Size = new Size(240, 20), Checked = true };
            Radbtn8_opt3YES = new RadioButton { Name = "Radbtn8_opt3YES", Location = new Point(245, 2), Size = new Size(240, 20) };
            // The six groups GroupNumber counts; the encoder sends index + 1.
            cb_type8_group = new ComboBox { Name = "cb_type8_group", Location = new Point(50, 85), Size = new Size(75, 21) };
            cb_type8_group.Items.AddRange(new object[] { "PA", "PB", "PC", "PD", "PE", "PF" });
            cb_type8_number = new ComboBox { Name = "cb_type8_number", Location = new Point(130, 85), Size = new Size(60, 21) };
            cb8_16PenDLY = new ComboBox { Name = "cb8_16PenDLY", Location = new Point(50, 112), Size = new Size(200, 21) };
            cb8_bigdata = new ComboBox { Name = "cb8_bigdata", Location = new Point(50, 139), Size = new Size(200, 21) };
            cb8_bigdata.Items.AddRange(new object[] { "Constant", "Parameter" });
            // The value box and the group / number pair share one place (cb8_bigdata shows one).
            panel20 = new Panel { Name = "panel20", Location = new Point(47, 164), Size = new Size(250, 24) };
            tb8_bigdata_panelADD = new TextBox { Name = "tb8_bigdata_panelADD", Location = new Point(3, 2), Size = new Size(150, 20), Text = "0", Tag = "12" };
            cb_type8_group_panelADD = new ComboBox { Name = "cb_type8_group_panelADD", Location = new Point(3, 2), Size = new Size(75, 21), Visible = false };
            cb_type8_group_panelADD.Items.AddRange(new object[] { "PA", "PB", "PC", "PD", "PE", "PF" });
            cb_type8_number_panelADD = new ComboBox { Name = "cb_type8_number_panelADD", Location = new Point(83, 2), Size = new Size(60, 21), Visible = false };

            tabPage_TYPEA = new TabPage { Name = "tabPage_TYPEA" };
            panel15 = new Panel { Name = "panel15", Location = new Point(5, 5), Size = new Size(500, 24) };
            RadbtnA_opt1No = new RadioButton { Name = "RadbtnA_opt1No", Location = new Point(0, 2), Size = new Size(240, 20), Checked = true };
            RadbtnA_opt1YES = new RadioButton { Name = "RadbtnA_opt1YES", Location = new Point(245, 2), Size = new Size(240, 20) };
            panel16 = new Panel { Name = "panel16", Location = new Point(5, 30), Size = new Size(500, 24) };
            RadbtnA_opt2No = new RadioButton { Name = "RadbtnA_opt2No", Location = new Point(0, 2), Size = new Size(240, 20), Checked = true };
            RadbtnA_opt2YES = new RadioButton { Name = "RadbtnA_opt2YES", Location = new Point(245, 2), Size = new Size(240, 20) };
            // panel17 holds only these three; the encoder reads the digit their texts start with.
            panel17 = new Panel { Name = "panel17", Location = new Point(5, 55), Size = new Size(500, 24) };
            RadbtnA_0 = new RadioButton { Name = "RadbtnA_0", Location = new Point(0, 2), Size = new Size(160, 20), Text = "0", Checked = true };
            RadbtnA_1 = new RadioButton { Name = "RadbtnA_1", Location = new Point(165, 2), Size = new Size(160, 20), Text = "1" };
            RadbtnA_2 = new RadioButton { Name = "RadbtnA_2", Location = new Point(330, 2), Size = new Size(160, 20), Text = "2" };
            panel18 = new Panel { Name = "panel18", Location = new Point(5, 80), Size = new Size(500, 24) };
            RadbtnA_opt4_0 = new RadioButton { Name = "RadbtnA_opt4_0", Location = new Point(0, 2), Size = new Size(240, 20), Checked = true };
            RadbtnA_opt4_1 = new RadioButton { Name = "RadbtnA_opt4_1", Location = new Point(245, 2), Size = new Size(240, 20) };
            panel19 = new Panel { Name = "panel19", Location = new Point(5, 105), Size = new Size(500, 24) };
            RadbtnA_opt5No = new RadioButton { Name = "RadbtnA_opt5No", Location = new Point(0, 2), Size = new Size(240, 20), Checked = true };
            RadbtnA_opt5YES = new RadioButton { Name = "RadbtnA_opt5YES", Location = new Point(245, 2), Size = new Size(240, 20) };
            cbA_16PenACC = new ComboBox { Name = "cbA_16PenACC", Location = new Point(50, 135), Size = new Size(200, 21) };
            cbA_16PenDEC = new ComboBox { Name = "cbA_16PenDEC", Location = new Point(50, 162), Size = new Size(200, 21) };
            cbA_16PenSPD = new ComboBox { Name = "cbA_16PenSPD", Location = new Point(50, 189), Size = new Size(200, 21) };
            cbA_16PenDLY = new ComboBox { Name = "cbA_16PenDLY", Location = new Point(50, 216), Size = new Size(200, 21) };
            tbA_bigdata = new TextBox { Name = "tbA_bigdata", Location = new Point(50, 243), Size = new Size(150, 20), Text = "0", Tag = "12" };
            tb_degree = new TextBox { Name = "tb_degree", Location = new Point(260, 243), Size = new Size(70, 20), Text = "0" };
            btn_Degree2pulse = new Button { Name = "btn_Degree2pulse", Location = new Point(335, 241), Size = new Size(150, 25) };

            // cb_typechoose: item j is the page tabpage_PR64[j]; character 1 of its text is the type.
            cb_typechoose.Items.AddRange(new object[] { "00", "01", "02", "03", "07", "08", "0A" });

            foreach (ToolStripButton button in new ToolStripButton[] { tbNewParameterFile, tbOpenParameterFile, tbSaveParameterFile, tbReadAllParameter, tbWriteParameters })
                button.DisplayStyle = ToolStripItemDisplayStyle.Image;
            foreach (ComboBox comboBox in new ComboBox[] { cb_PL_ACC, cb_NL_ACC, cb_SPL_ACC, cb_SNL_ACC, cb_OVF_ACC, cb_STP_ACC,
                cb_EV1_ON, cb_EV2_ON, cb_EV3_ON, cb_EV4_ON, cb_EV1_OFF, cb_EV2_OFF, cb_EV3_OFF, cb_EV4_OFF,
                cb_homePA04_X, cb_homePA04_Y, cb_homePA04_Z, cb_Home_PRi, cb_Home_ACC, cb_Home_DEC, cb_Home_DLY, cb_typechoose,
                cb1_16PenACC, cb1_16PenDEC, cb1_16PenDLY, cb2_16PenACC, cb2_16PenDEC, cb2_16PenSPD, cb2_16PenDLY, cb7_16PenDLY, cb7_bigdata,
                cb_type8_group, cb_type8_number, cb8_16PenDLY, cb8_bigdata, cb_type8_group_panelADD, cb_type8_number_panelADD,
                cbA_16PenACC, cbA_16PenDEC, cbA_16PenSPD, cbA_16PenDLY })
            {
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                comboBox.DrawMode = DrawMode.OwnerDrawFixed;
                comboBox.DrawItem += Combobox_DrawItem;
            }
            // Missing art: blank placeholders for the ten entry icons.
            for (int i = 0; i < 10; i++)
                imageList1.Images.Add(new Bitmap(16, 16));

            // Caption labels: parameter and field abbreviations, the same in every language.
            Control[][] captions = {
                new Control[] { panel_Parameter, caption("PA06", 5, 61), caption("PA07", 170, 61), caption("PL", 5, 213), caption("NL", 190, 213),
                    caption("SPL", 375, 213), caption("SNL", 5, 240), caption("OVF", 190, 240), caption("STP", 375, 240),
                    caption("EV1", 45, 304), caption("EV2", 150, 304), caption("EV3", 255, 304), caption("EV4", 360, 304),
                    caption("ON", 5, 325), caption("OFF", 5, 352) },
                new Control[] { panel_Home, caption("X", 5, 38), caption("Y", 5, 65), caption("Z", 5, 92), caption("PA08", 5, 155),
                    caption("PA09", 170, 155), caption("PRi", 5, 244), caption("ACC", 5, 271), caption("DEC", 5, 298), caption("DLY", 5, 325),
                    caption("PE02", 5, 353) },
                new Control[] { tabPage_TYPE1, caption("ACC", 5, 88), caption("DEC", 5, 115), caption("DLY", 5, 142), caption("DATA", 5, 169) },
                new Control[] { tabPage_TYPE2, caption("ACC", 5, 88), caption("DEC", 5, 115), caption("SPD", 5, 142), caption("DLY", 5, 169), caption("DATA", 5, 196) },
                new Control[] { tabPage_TYPE7, caption("DLY", 5, 38), caption("PR#", 5, 65) },
                new Control[] { tabPage_TYPE8, caption("PAR", 5, 88), caption("DLY", 5, 115), caption("DATA", 5, 142) },
                new Control[] { tabPage_TYPEA, caption("ACC", 5, 138), caption("DEC", 5, 165), caption("SPD", 5, 192), caption("DLY", 5, 219),
                    caption("DATA", 5, 246), caption("deg", 225, 246) } };
            foreach (Control[] row in captions)
                for (int i = 1; i < row.Length; i++)
                    row[0].Controls.Add(row[i]);

            // Nesting.
            toolStrip1.Items.AddRange(new ToolStripItem[] { tbNewParameterFile, tbOpenParameterFile, tbSaveParameterFile, tbReadAllParameter, tbWriteParameters });
            panel1.Controls.AddRange(new Control[] { btn_left31, btn_left32, btn_left33 });
            panel2.Controls.AddRange(new Control[] { btn_left21, btn_left22, btn_left23, btn_left24 });
            panel3.Controls.AddRange(new Control[] { btn_left11, btn_left12, btn_left13 });
            panel4.Controls.Add(btn_PR01);
            splitContainer1.Panel1.AutoScroll = true;
            splitContainer1.Panel1.Controls.AddRange(new Control[] { btn_homeSet, panel1, btn_OtherParaSet, panel2, btn_SpeedSet, panel3, btn_Pr64, panel4 });
            panel_48pen.Controls.AddRange(new Control[] { btn_accelerateTime, btn_delayTime, btn_interSpeedSet, but_READ1_speedtime, but_WRITE1_speedtime });
            tab_SpeedTimeSet.Controls.Add(panel_48pen);
            panel_Parameter.Controls.AddRange(new Control[] { button35, lab_ServoOFFsetGearRatio, tb_PA06, tb_PA07, button36, ck_Plimit, tb_PF86, ck_Nlimit, tb_PF87,
                button37, cb_PL_ACC, cb_NL_ACC, cb_SPL_ACC, cb_SNL_ACC, cb_OVF_ACC, cb_STP_ACC,
                button38, cb_EV1_ON, cb_EV2_ON, cb_EV3_ON, cb_EV4_ON, cb_EV1_OFF, cb_EV2_OFF, cb_EV3_OFF, cb_EV4_OFF, but_READ2_Parameter, but_WRITE2_Parameter });
            tabPage1.Controls.Add(panel_Parameter);
            panel_Home.Controls.AddRange(new Control[] { button25, cb_homePA04_X, cb_homePA04_Y, cb_homePA04_Z, button26, tb_Home_PA08, tb_Home_PA09,
                button27, rb_HomeStart, rb_homeStop, cb_Home_PRi, cb_Home_ACC, cb_Home_DEC, cb_Home_DLY, tb_Homebigdata_PE02, but_READ3_Home, but_WRITE3_Home });
            tabPage2.Controls.Add(panel_Home);
            panel5.Controls.AddRange(new Control[] { Radbtn1_opt1No, Radbtn1_opt1YES });
            panel7.Controls.AddRange(new Control[] { Radbtn1_opt2No, Radbtn1_opt2YES });
            panel8.Controls.AddRange(new Control[] { Radbtn1_opt3rpm, Radbtn1_opt3PPS });
            tabPage_TYPE1.Controls.AddRange(new Control[] { panel5, panel7, panel8, cb1_16PenACC, cb1_16PenDEC, cb1_16PenDLY, tb1_bigdata });
            panel9.Controls.AddRange(new Control[] { Radbtn2_opt1No, Radbtn2_opt1YES });
            panel11.Controls.AddRange(new Control[] { Radbtn2_opt2No, Radbtn2_opt2YES });
            panel10.Controls.AddRange(new Control[] { Radbtn2_00, Radbtn2_01, Radbtn2_10 });
            tabPage_TYPE2.Controls.AddRange(new Control[] { panel9, panel11, panel10, cb2_16PenACC, cb2_16PenDEC, cb2_16PenSPD, cb2_16PenDLY, tb2_bigdata });
            tabPage_TYPE7.Controls.AddRange(new Control[] { Radbtn7_opt1No, Radbtn7_opt1YES, cb7_16PenDLY, cb7_bigdata });
            panel12.Controls.AddRange(new Control[] { Radbtn8_opt1NO, Radbtn8_opt1YES });
            panel13.Controls.AddRange(new Control[] { Radbtn8_opt2NO, Radbtn8_opt2YES });
            panel14.Controls.AddRange(new Control[] { Radbtn8_opt3NO, Radbtn8_opt3YES });
            panel20.Controls.AddRange(new Control[] { tb8_bigdata_panelADD, cb_type8_group_panelADD, cb_type8_number_panelADD });
            tabPage_TYPE8.Controls.AddRange(new Control[] { panel12, panel13, panel14, cb_type8_group, cb_type8_number, cb8_16PenDLY, cb8_bigdata, panel20 });
            panel15.Controls.AddRange(new Control[] { RadbtnA_opt1No, RadbtnA_opt1YES });
            panel16.Controls.AddRange(new Control[] { RadbtnA_opt2No, RadbtnA_opt2YES });
            panel17.Controls.AddRange(new Control[] { RadbtnA_0, RadbtnA_1, RadbtnA_2 });
            panel18.Controls.AddRange(new Control[] { RadbtnA_opt4_0, RadbtnA_opt4_1 });
            panel19.Controls.AddRange(new Control[] { RadbtnA_opt5No, RadbtnA_opt5YES });
            tabPage_TYPEA.Controls.AddRange(new Control[] { panel15, panel16, panel17, panel18, panel19, cbA_16PenACC, cbA_16PenDEC, cbA_16PenSPD, cbA_16PenDLY,
                tbA_bigdata, tb_degree, btn_Degree2pulse });
            tab_PR64.TabPages.AddRange(new TabPage[] { tabPage_TYPE0, tabPage_TYPE1, tabPage_TYPE2, tabPage_TYPE7, tabPage_TYPE8, tabPage_TYPEA });
            panel6.Controls.AddRange(new Control[] { btn_typemode, btn_PR64up, but_PR64down, btn_division, cb_typechoose, lab_PE03, lab_PE04, tab_PR64,
                btn_READ4, btn_WRITE4_writedata, tB_runPATH, btn_runPATH_Write, btn_stopPATH_Write, ck_showPATH, lab_showPATH });
            tabMainPage3.Controls.Add(panel6);
            tab_MainPanel.TabPages.AddRange(new TabPage[] { tab_SpeedTimeSet, tabPage1, tabPage2, tabMainPage3 });
            splitContainer1.Panel2.Controls.Add(tab_MainPanel);

            // Events.
            tbNewParameterFile.Click += tbNewParameterFile_Click;
            tbOpenParameterFile.Click += tbOpenParameterFile_Click;
            tbSaveParameterFile.Click += tbSaveParameterFile_Click;
            tbReadAllParameter.Click += tbReadAllParameter_Click;
            tbWriteParameters.Click += tbWriteParameters_Click;
            timer_CursorWait.Tick += timer_CursorWait_Tick;
            foreach (Button button in new Button[] { btn_SpeedSet, btn_OtherParaSet, btn_homeSet, btn_Pr64 })
                button.Click += btn_Left_Click;
            foreach (Button button in new Button[] { btn_left11, btn_left12, btn_left13, btn_left21, btn_left22, btn_left23, btn_left24, btn_left31, btn_left32, btn_left33 })
                button.Click += btn_small_left_Click;
            foreach (Button button in new Button[] { btn_accelerateTime, btn_delayTime, btn_interSpeedSet })
                button.Click += btn_MainSpeedSet_Click;
            btn_PR01.Click += btnPRi_showTabPR64_Click;
            panel_48pen.Leave += panel_48pen_Leave;
            panel_Parameter.Leave += panel_Parameter_Leave;
            panel_Home.Leave += panel_Home_Leave;
            but_READ1_speedtime.Click += but_READ1_speedtime_Click;
            but_WRITE1_speedtime.Click += btn_WRITE1speedtime_Click;
            but_READ2_Parameter.Click += but_READ2_Parameter_Click;
            but_WRITE2_Parameter.Click += but_WRITE2_Parameter_Click;
            but_READ3_Home.Click += but_READ3_Home_Click;
            but_WRITE3_Home.Click += but_WRITE3_Home_Click;
            btn_READ4.Click += btn_READ4_Click;
            btn_WRITE4_writedata.Click += btn_WRITE4_writedata_Click;
            btn_runPATH_Write.Click += btn_runPATH_Write_Click;
            btn_stopPATH_Write.Click += btn_stopPATH_Write_Click;
            btn_PR64up.Click += btn_PR64up_Click;
            but_PR64down.Click += but_PR64down_Click;
            btn_division.Click += btn_division_Click;
            btn_Degree2pulse.Click += btn_Degree2pulse_Click;
            ck_showPATH.CheckedChanged += ck_showPATH_Read_CheckedChanged;
            ck_Plimit.CheckedChanged += ck_Plimit_CheckedChanged;
            ck_Nlimit.CheckedChanged += ck_Nlimit_CheckedChanged;
            cb_typechoose.SelectedIndexChanged += cb_typechoose_SelectedIndexChanged;
            cb_type8_group.SelectedIndexChanged += cb_type8_group_SelectedIndexChanged;
            cb_type8_group_panelADD.SelectedIndexChanged += cb_type8_group_panelADD_SelectedIndexChanged;
            cb8_bigdata.SelectedIndexChanged += cb8_bigdata_SelectedIndexChanged;
            cb_homePA04_X.SelectedIndexChanged += cb_homePA04_X_SelectedIndexChanged;
            cb_homePA04_Y.SelectedIndexChanged += cb_homePA04_Y_SelectedIndexChanged;
            btn_typemode.TextChanged += Remember_PR64WriteData_btnTextChanged;
            foreach (TextBox textBox in new TextBox[] { tb_PA06, tb_PA07, tb_PF86, tb_PF87, tb_Home_PA08, tb_Home_PA09, tb_Homebigdata_PE02,
                tb1_bigdata, tb2_bigdata, tb8_bigdata_panelADD, tbA_bigdata, tb_degree })
                textBox.TextChanged += ColorChange_TextChanged;
            foreach (TextBox textBox in new TextBox[] { tb_PA06, tb_PA07, tb_PF86, tb_PF87, tb_Home_PA08, tb_Home_PA09, tb_Homebigdata_PE02,
                tb1_bigdata, tb2_bigdata, tb8_bigdata_panelADD, tbA_bigdata })
                textBox.Validating += tb_Validating;
            FormClosed += PrMode_FormClosed;

            Name = "PrMode";
            ClientSize = new Size(880, 620);
            Controls.Add(splitContainer1);
            Controls.Add(toolStrip1);
            splitContainer1.SplitterDistance = 185;
        }

        private static Label caption(string text, int x, int y)
        {
            return new Label { Text = text, Location = new Point(x, y), AutoSize = true };
        }
        #endregion

        internal ToolStrip toolStrip1;
        internal ToolStripButton tbNewParameterFile, tbOpenParameterFile, tbSaveParameterFile, tbReadAllParameter, tbWriteParameters;
        internal Timer timer_CursorWait;
        internal ToolTip Tip_CursorWait;
        internal ImageList imageList1;
        internal ErrorProvider errorProvider1;
        internal OpenFileDialog openFileDialog;
        internal SaveFileDialog saveFileDialog;
        internal SplitContainer splitContainer1;
        internal Panel panel1, panel2, panel3, panel4, panel5, panel6, panel7, panel8, panel9, panel10, panel11, panel12, panel13, panel14,
            panel15, panel16, panel17, panel18, panel19, panel20, panel_48pen, panel_Parameter, panel_Home;
        internal Button btn_homeSet, btn_OtherParaSet, btn_SpeedSet, btn_Pr64,
            btn_left11, btn_left12, btn_left13, btn_left21, btn_left22, btn_left23, btn_left24, btn_left31, btn_left32, btn_left33,
            btn_accelerateTime, btn_delayTime, btn_interSpeedSet, but_READ1_speedtime, but_WRITE1_speedtime,
            button25, button26, button27, button35, button36, button37, button38,
            but_READ2_Parameter, but_WRITE2_Parameter, but_READ3_Home, but_WRITE3_Home,
            btn_typemode, btn_PR64up, but_PR64down, btn_division, btn_READ4, btn_WRITE4_writedata,
            btn_runPATH_Write, btn_stopPATH_Write, btn_Degree2pulse;
        internal MyButton btn_PR01;
        internal TabControl tab_MainPanel, tab_PR64;
        internal TabPage tab_SpeedTimeSet, tabPage1, tabPage2, tabMainPage3,
            tabPage_TYPE0, tabPage_TYPE1, tabPage_TYPE2, tabPage_TYPE7, tabPage_TYPE8, tabPage_TYPEA;
        internal ComboBox cb_PL_ACC, cb_NL_ACC, cb_SPL_ACC, cb_SNL_ACC, cb_OVF_ACC, cb_STP_ACC,
            cb_EV1_ON, cb_EV2_ON, cb_EV3_ON, cb_EV4_ON, cb_EV1_OFF, cb_EV2_OFF, cb_EV3_OFF, cb_EV4_OFF,
            cb_homePA04_X, cb_homePA04_Y, cb_homePA04_Z, cb_Home_PRi, cb_Home_ACC, cb_Home_DEC, cb_Home_DLY, cb_typechoose,
            cb1_16PenACC, cb1_16PenDEC, cb1_16PenDLY, cb2_16PenACC, cb2_16PenDEC, cb2_16PenSPD, cb2_16PenDLY, cb7_16PenDLY, cb7_bigdata,
            cb_type8_group, cb_type8_number, cb8_16PenDLY, cb8_bigdata, cb_type8_group_panelADD, cb_type8_number_panelADD,
            cbA_16PenACC, cbA_16PenDEC, cbA_16PenSPD, cbA_16PenDLY;
        internal TextBox tb_PA06, tb_PA07, tb_PF86, tb_PF87, tb_Home_PA08, tb_Home_PA09, tb_Homebigdata_PE02,
            tb1_bigdata, tb2_bigdata, tb8_bigdata_panelADD, tbA_bigdata, tb_degree, tB_runPATH;
        internal RadioButton Radbtn1_opt1No, Radbtn1_opt1YES, Radbtn1_opt2No, Radbtn1_opt2YES, Radbtn1_opt3rpm, Radbtn1_opt3PPS,
            Radbtn2_opt1No, Radbtn2_opt1YES, Radbtn2_opt2No, Radbtn2_opt2YES, Radbtn2_00, Radbtn2_01, Radbtn2_10,
            Radbtn7_opt1No, Radbtn7_opt1YES,
            Radbtn8_opt1NO, Radbtn8_opt1YES, Radbtn8_opt2NO, Radbtn8_opt2YES, Radbtn8_opt3NO, Radbtn8_opt3YES,
            RadbtnA_opt1No, RadbtnA_opt1YES, RadbtnA_opt2No, RadbtnA_opt2YES, RadbtnA_0, RadbtnA_1, RadbtnA_2,
            RadbtnA_opt4_0, RadbtnA_opt4_1, RadbtnA_opt5No, RadbtnA_opt5YES, rb_HomeStart, rb_homeStop;
        internal CheckBox ck_showPATH, ck_Plimit, ck_Nlimit;
        internal Label lab_PE03, lab_PE04, lab_showPATH, lab_ServoOFFsetGearRatio;
    }
}
