using System.Drawing;
using System.Windows.Forms;

namespace GalvoNor.FunctionDlg
{
    partial class AutoGainTuningForm
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Left: panelBase (gain, computed results, notch, auto notch). Middle: auto detection
        /// (response, servo on, jog, positioning) and the PA02 work area. Right: the prompt.
        /// The constructor rearranges this for SDH/SDAP and SDB.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelBase = new Panel { Name = "panelBase", Location = new Point(0, 0), Size = new Size(370, 647) };
            this.groupBox1 = new GroupBox { Name = "groupBox1", Text = "增益設定", Location = new Point(5, 3), Size = new Size(360, 108) };
            this.label1 = new Label { Name = "label1", Text = "剛性保持", Location = new Point(10, 22), AutoSize = true };
            this.cbRigidHolding = new ComboBox { Name = "cbRigidHolding", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 19), Size = new Size(100, 21) };
            this.cbRigidHolding.Items.AddRange(new object[] { "低", "中", "高" });
            this.label2 = new Label { Name = "label2", Text = "頻寬", Location = new Point(10, 50), AutoSize = true };
            this.ntbBandwidth = new EUControl.NumericalTextBox { Name = "ntbBandwidth", Text = "100", Location = new Point(110, 47), Size = new Size(100, 21) };
            this.ntbBandwidth.Leave += new System.EventHandler(this.ntbBandwidth_Leave);
            this.label3 = new Label { Name = "label3", Text = "Hz", Location = new Point(215, 50), AutoSize = true };
            this.label4 = new Label { Name = "label4", Text = "負載慣量比", Location = new Point(10, 78), AutoSize = true };
            this.ftbInertiaRatio = new EUControl.FloatNumericalTextBox { Name = "ftbInertiaRatio", Text = "4", Location = new Point(110, 75), Size = new Size(100, 21) };
            this.ftbInertiaRatio.Leave += new System.EventHandler(this.ftbInertiaRatio_Leave);
            this.label5 = new Label { Name = "label5", Text = "倍", Location = new Point(215, 78), AutoSize = true };
            this.groupBox1.Controls.AddRange(new Control[] { label1, cbRigidHolding, label2, ntbBandwidth, label3, label4, ftbInertiaRatio, label5 });

            // Computed gains (left) and the drive's values (right), in the order of ntbComputeResults.
            this.groupBox3 = new GroupBox { Name = "groupBox3", Text = "增益計算結果", Location = new Point(5, 113), Size = new Size(360, 212) };
            this.label25 = new Label { Name = "label25", Text = "計算值", Location = new Point(110, 16), AutoSize = true };
            this.label26 = new Label { Name = "label26", Text = "驅動器值", Location = new Point(220, 16), AutoSize = true };
            this.groupBox3.Controls.AddRange(new Control[] { label25, label26 });
            this.label6 = new Label { Name = "label6" };
            this.label7 = new Label { Name = "label7" };
            this.label18 = new Label { Name = "label18" };
            this.label19 = new Label { Name = "label19" };
            this.label20 = new Label { Name = "label20" };
            this.label21 = new Label { Name = "label21" };
            this.ntbPB06 = new EUControl.NumericalTextBox { Name = "ntbPB06" };
            this.ntbPB07 = new EUControl.NumericalTextBox { Name = "ntbPB07" };
            this.ntbPB05 = new EUControl.NumericalTextBox { Name = "ntbPB05" };
            this.ntbPB08 = new EUControl.NumericalTextBox { Name = "ntbPB08" };
            this.ntbPB09 = new EUControl.NumericalTextBox { Name = "ntbPB09" };
            this.ntbPB03 = new EUControl.NumericalTextBox { Name = "ntbPB03" };
            this.labPB06 = new Label { Name = "labPB06" };
            this.labPB07 = new Label { Name = "labPB07" };
            this.labPB05 = new Label { Name = "labPB05" };
            this.labPB08 = new Label { Name = "labPB08" };
            this.labPB09 = new Label { Name = "labPB09" };
            this.labPB03 = new Label { Name = "labPB03" };
            addParameterRows(groupBox3, new string[] { "PB06", "PB07", "PB05", "PB08", "PB09", "PB03" }, new Label[] { label6, label7, label18, label19, label20, label21 },
                new TextBox[] { ntbPB06, ntbPB07, ntbPB05, ntbPB08, ntbPB09, ntbPB03 }, new Label[] { labPB06, labPB07, labPB05, labPB08, labPB09, labPB03 }, 10, 36, 110, 220, 100);
            this.btnCompute = new Button { Name = "btnCompute", Text = "計算", Location = new Point(10, 180), Size = new Size(100, 26) };
            this.btnUpload = new Button { Name = "btnUpload", Text = "讀取驅動器", Location = new Point(115, 180), Size = new Size(110, 26) };
            this.btnWriteToDriver_Gain = new Button { Name = "btnWriteToDriver_Gain", Text = "寫入驅動器", Location = new Point(230, 180), Size = new Size(110, 26) };
            this.groupBox3.Controls.AddRange(new Control[] { btnCompute, btnUpload, btnWriteToDriver_Gain });

            this.groupBox7 = new GroupBox { Name = "groupBox7", Text = "陷波濾波器", Location = new Point(5, 327), Size = new Size(360, 104) };
            this.label30 = new Label { Name = "label30" };
            this.label31 = new Label { Name = "label31" };
            this.label32 = new Label { Name = "label32" };
            this.label33 = new Label { Name = "label33" };
            this.ntbPB01 = new EUControl.NumericalTextBox { Name = "ntbPB01" };
            this.ntbPB02 = new EUControl.NumericalTextBox { Name = "ntbPB02" };
            this.ntbPB21 = new EUControl.NumericalTextBox { Name = "ntbPB21" };
            this.ntbPB22 = new EUControl.NumericalTextBox { Name = "ntbPB22" };
            this.labPB01 = new Label { Name = "labPB01" };
            this.labPB02 = new Label { Name = "labPB02" };
            this.labPB21 = new Label { Name = "labPB21" };
            this.labPB22 = new Label { Name = "labPB22" };
            addParameterRows(groupBox7, new string[] { "PB01", "PB02" }, new Label[] { label30, label31 }, new TextBox[] { ntbPB01, ntbPB02 }, new Label[] { labPB01, labPB02 }, 10, 20, 50, 115, 55);
            addParameterRows(groupBox7, new string[] { "PB21", "PB22" }, new Label[] { label32, label33 }, new TextBox[] { ntbPB21, ntbPB22 }, new Label[] { labPB21, labPB22 }, 180, 20, 220, 285, 60);
            this.btnWriteToDriver_Notch = new Button { Name = "btnWriteToDriver_Notch", Text = "寫入驅動器", Location = new Point(230, 70), Size = new Size(110, 26) };
            this.groupBox7.Controls.Add(btnWriteToDriver_Notch);

            // Auto notch: LanguageChanged relabels each child by its name.
            this.lab_AutonotchTitle = new Label { Name = "lab_AutonotchTitle", Text = "自動陷波", Location = new Point(55, 437), AutoSize = true };
            this.panel_Autonotch = new Panel { Name = "panel_Autonotch", BorderStyle = BorderStyle.FixedSingle, Location = new Point(5, 455), Size = new Size(360, 190) };
            this.lab_notchPB01 = new Label { Name = "lab_notchPB01", Text = "PB01", Location = new Point(10, 12), Size = new Size(150, 18) };
            this.lab_notchPB02 = new Label { Name = "lab_notchPB02", Text = "PB02", Location = new Point(10, 40), Size = new Size(150, 18) };
            this.lab_notchPB21 = new Label { Name = "lab_notchPB21", Text = "PB21", Location = new Point(10, 68), Size = new Size(150, 18) };
            this.label37 = new Label { Name = "label37", Text = "PB22", Location = new Point(10, 96), Size = new Size(150, 18) };
            this.tb_notchShowPB01 = new TextBox { Name = "tb_notchShowPB01", ReadOnly = true, Location = new Point(165, 10), Size = new Size(70, 21) };
            this.tb_notchShowPB02 = new TextBox { Name = "tb_notchShowPB02", ReadOnly = true, Location = new Point(165, 38), Size = new Size(70, 21) };
            this.tb_notchShowPB21 = new TextBox { Name = "tb_notchShowPB21", ReadOnly = true, Location = new Point(165, 66), Size = new Size(70, 21) };
            this.tb_notchShowPB22 = new TextBox { Name = "tb_notchShowPB22", ReadOnly = true, Location = new Point(165, 94), Size = new Size(70, 21) };
            this.btn_PB27to1 = new Button { Name = "btn_PB27to1", Text = "PB27=1", Location = new Point(10, 124), Size = new Size(225, 26) };
            this.label39 = new Label { Name = "label39", Text = "PB28", Location = new Point(10, 162), Size = new Size(150, 18) };
            this.nb_notchPB28 = new EUControl.NumericalTextBox { Name = "nb_notchPB28", Location = new Point(165, 159), Size = new Size(70, 21) };
            this.btn_PB28write = new Button { Name = "btn_PB28write", Text = "寫入", Location = new Point(240, 157), Size = new Size(55, 26) };
            this.panel_Autonotch.Controls.AddRange(new Control[] { lab_notchPB01, tb_notchShowPB01, lab_notchPB02, tb_notchShowPB02, lab_notchPB21, tb_notchShowPB21,
                label37, tb_notchShowPB22, btn_PB27to1, label39, nb_notchPB28, btn_PB28write });
            this.panelBase.Controls.AddRange(new Control[] { groupBox1, groupBox3, groupBox7, lab_AutonotchTitle, panel_Autonotch });

            this.ckAutoDetect = new CheckBox { Name = "ckAutoDetect", Text = "自動偵測", Location = new Point(375, 14), AutoSize = true };
            this.panelAutoDetect = new Panel { Name = "panelAutoDetect", Location = new Point(375, 35), Size = new Size(270, 343) };
            this.label36 = new Label { Name = "label36", Text = "響應等級", Location = new Point(5, 6), AutoSize = true };
            this.cbRespond = new ComboBox { Name = "cbRespond", Location = new Point(80, 3), Size = new Size(60, 21) };
            this.cbRespond.Items.AddRange(new object[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15" });
            this.cbRespond.Text = "5";
            this.btnServoOn = new Button { Name = "btnServoOn", Text = "啟動伺服", ImageAlign = ContentAlignment.MiddleLeft, Location = new Point(5, 28), Size = new Size(130, 26) };
            this.labAlarm = new Label { Name = "labAlarm", Location = new Point(140, 33), Size = new Size(125, 18) };

            // Jog; the third row (S curve) is hidden on SDB.
            this.groupBox4 = new GroupBox { Name = "groupBox4", Text = "寸動", Location = new Point(5, 57), Size = new Size(260, 122) };
            this.btnForwardJog = new Button { Name = "btnForwardJog", Text = "正轉", Location = new Point(8, 16), Size = new Size(70, 26) };
            this.btnReverseJog = new Button { Name = "btnReverseJog", Text = "反轉", Location = new Point(83, 16), Size = new Size(70, 26) };
            this.tableLayoutPanel1 = new TableLayoutPanel { Name = "tableLayoutPanel1", ColumnCount = 1, RowCount = 4, Location = new Point(8, 44), Size = new Size(245, 76) };
            this.panel37 = new Panel { Name = "panel37" };
            this.panel36 = new Panel { Name = "panel36" };
            this.panel35 = new Panel { Name = "panel35" };
            this.panel34 = new Panel { Name = "panel34" };
            this.label8 = new Label { Name = "label8" };
            this.label10 = new Label { Name = "label10" };
            this.label12 = new Label { Name = "label12" };
            this.label14 = new Label { Name = "label14" };
            this.ntbAccTime = new EUControl.NumericalTextBox { Name = "ntbAccTime" };
            this.ntbDecTime = new EUControl.NumericalTextBox { Name = "ntbDecTime" };
            this.ntbSCurveTime = new EUControl.NumericalTextBox { Name = "ntbSCurveTime" };
            this.ntbJogSpeed = new EUControl.NumericalTextBox { Name = "ntbJogSpeed" };
            this.label9 = new Label { Name = "label9" };
            this.label11 = new Label { Name = "label11" };
            this.label13 = new Label { Name = "label13" };
            this.label15 = new Label { Name = "label15" };
            Panel[] jogRows = { panel37, panel36, panel35, panel34 };
            Label[] jogCaptions = { label8, label10, label12, label14 }, jogUnits = { label9, label11, label13, label15 };
            TextBox[] jogInputs = { ntbAccTime, ntbDecTime, ntbSCurveTime, ntbJogSpeed };
            string[] jogCaptionTexts = { "加速時間", "減速時間", "S曲線時間", "寸動速度" }, jogUnitTexts = { "ms", "ms", "ms", "rpm" };
            for (int i = 0; i < jogRows.Length; i++)
            {
                this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 19F));
                jogRows[i].Dock = DockStyle.Fill;
                jogRows[i].Margin = new Padding(0);
                jogCaptions[i].Text = jogCaptionTexts[i];
                jogCaptions[i].Location = new Point(0, 2);
                jogCaptions[i].AutoSize = true;
                jogInputs[i].Location = new Point(90, 0);
                jogInputs[i].Size = new Size(60, 19);
                jogUnits[i].Text = jogUnitTexts[i];
                jogUnits[i].Location = new Point(155, 2);
                jogUnits[i].AutoSize = true;
                jogRows[i].Controls.AddRange(new Control[] { jogCaptions[i], jogInputs[i], jogUnits[i] });
                this.tableLayoutPanel1.Controls.Add(jogRows[i], 0, i);
            }
            this.groupBox4.Controls.AddRange(new Control[] { btnForwardJog, btnReverseJog, tableLayoutPanel1 });

            // Positioning: rotation column (panel2, panel4, panel9, panel6) and pulse column
            // (panel3, panel5, panel10, panel7); the wide _forSDH labels replace both on SDH/SDAP.
            this.groupBox5 = new GroupBox { Name = "groupBox5", Text = "定位", Location = new Point(5, 180), Size = new Size(260, 163) };
            this.labPositionPulse1_forSDH = new Label { Name = "labPositionPulse1_forSDH", Text = "0", BorderStyle = BorderStyle.Fixed3D, TextAlign = ContentAlignment.MiddleRight, Location = new Point(70, 30) };
            this.labPositionPulse2_forSDH = new Label { Name = "labPositionPulse2_forSDH", Text = "0", BorderStyle = BorderStyle.Fixed3D, TextAlign = ContentAlignment.MiddleRight, Location = new Point(70, 56) };
            this.labCurrentPositionPulse_forSDH = new Label { Name = "labCurrentPositionPulse_forSDH", Text = "0", BorderStyle = BorderStyle.Fixed3D, TextAlign = ContentAlignment.MiddleRight, Location = new Point(70, 82) };
            this.label16 = new Label { Name = "label16", Text = "圈數", Location = new Point(70, 12), AutoSize = true };
            this.label17 = new Label { Name = "label17", Text = "脈波", Location = new Point(160, 12), AutoSize = true };
            this.btnPosition1 = new Button { Name = "btnPosition1", Text = "位置1", Location = new Point(5, 28), Size = new Size(60, 26) };
            this.btnPosition2 = new Button { Name = "btnPosition2", Text = "位置2", Location = new Point(5, 54), Size = new Size(60, 26) };
            this.label24 = new Label { Name = "label24", Text = "目前位置", Location = new Point(5, 86), AutoSize = true };
            this.label22 = new Label { Name = "label22", Text = "週期", Location = new Point(5, 112), AutoSize = true };
            this.panel2 = new Panel { Name = "panel2", Location = new Point(70, 30), Size = new Size(90, 22) };
            this.panel3 = new Panel { Name = "panel3", Location = new Point(160, 30), Size = new Size(95, 22) };
            this.panel4 = new Panel { Name = "panel4", Location = new Point(70, 56), Size = new Size(90, 22) };
            this.panel5 = new Panel { Name = "panel5", Location = new Point(160, 56), Size = new Size(95, 22) };
            this.panel9 = new Panel { Name = "panel9", Location = new Point(70, 82), Size = new Size(90, 22) };
            this.panel10 = new Panel { Name = "panel10", Location = new Point(160, 82), Size = new Size(95, 22) };
            this.panel6 = new Panel { Name = "panel6", Location = new Point(70, 108), Size = new Size(90, 22) };
            this.panel7 = new Panel { Name = "panel7", Location = new Point(160, 108), Size = new Size(95, 22) };
            this.labPositionRotation1 = new Label { Name = "labPositionRotation1", Text = "0", Dock = DockStyle.Fill, BorderStyle = BorderStyle.Fixed3D, TextAlign = ContentAlignment.MiddleRight };
            this.labPositionPulse1 = new Label { Name = "labPositionPulse1", Text = "0", Dock = DockStyle.Fill, BorderStyle = BorderStyle.Fixed3D, TextAlign = ContentAlignment.MiddleRight };
            this.labPositionRotation2 = new Label { Name = "labPositionRotation2", Text = "0", Dock = DockStyle.Fill, BorderStyle = BorderStyle.Fixed3D, TextAlign = ContentAlignment.MiddleRight };
            this.labPositionPulse2 = new Label { Name = "labPositionPulse2", Text = "0", Dock = DockStyle.Fill, BorderStyle = BorderStyle.Fixed3D, TextAlign = ContentAlignment.MiddleRight };
            this.labCurrentPositionRotation = new Label { Name = "labCurrentPositionRotation", Text = "0", Dock = DockStyle.Fill, BorderStyle = BorderStyle.Fixed3D, TextAlign = ContentAlignment.MiddleRight };
            this.labCurrentPositionPulse = new Label { Name = "labCurrentPositionPulse", Text = "0", Dock = DockStyle.Fill, BorderStyle = BorderStyle.Fixed3D, TextAlign = ContentAlignment.MiddleRight };
            this.ntbTimeCycle = new EUControl.NumericalTextBox { Name = "ntbTimeCycle", Text = "1000", Location = new Point(0, 0), Size = new Size(55, 21) };
            this.label23 = new Label { Name = "label23", Text = "ms", Location = new Point(60, 3), AutoSize = true };
            this.panel2.Controls.Add(labPositionRotation1);
            this.panel3.Controls.Add(labPositionPulse1);
            this.panel4.Controls.Add(labPositionRotation2);
            this.panel5.Controls.Add(labPositionPulse2);
            this.panel9.Controls.Add(labCurrentPositionRotation);
            this.panel10.Controls.Add(labCurrentPositionPulse);
            this.panel7.Controls.AddRange(new Control[] { ntbTimeCycle, label23 });
            this.btnStartPosition = new Button { Name = "btnStartPosition", Text = "啟動(&S)", ImageAlign = ContentAlignment.MiddleLeft, Location = new Point(160, 132), Size = new Size(95, 26) };
            this.groupBox5.Controls.AddRange(new Control[] { labPositionPulse1_forSDH, labPositionPulse2_forSDH, labCurrentPositionPulse_forSDH, panel7, label16, label17,
                btnPosition1, btnPosition2, label24, label22, panel2, panel3, panel4, panel5, panel9, panel10, panel6, btnStartPosition });
            this.panelAutoDetect.Controls.AddRange(new Control[] { label36, cbRespond, btnServoOn, labAlarm, groupBox4, groupBox5 });

            // PA02 work area: mode and servo status, the mode switch, PB06, PB07-PB09 and PA03.
            this.groupBox2 = new GroupBox { Name = "groupBox2", Text = "調整模式 (PA02)", Location = new Point(375, 380), Size = new Size(270, 264) };
            this.panelActivate = new Panel { Name = "panelActivate", Location = new Point(5, 16), Size = new Size(260, 22) };
            this.chkActivate = new CheckBox { Name = "chkActivate", Text = "啟用", Location = new Point(0, 1), AutoSize = true };
            this.panelActivate.Controls.Add(chkActivate);
            this.panelWorkArea = new Panel { Name = "panelWorkArea", Location = new Point(5, 40), Size = new Size(260, 220) };
            this.panelTop = new Panel { Name = "panelTop", Location = new Point(0, 0), Size = new Size(260, 58) };
            this.labTunningMode = new Label { Name = "labTunningMode", BorderStyle = BorderStyle.FixedSingle, TextAlign = ContentAlignment.MiddleCenter, Location = new Point(0, 2), Size = new Size(125, 24) };
            this.labServoStatus = new Label { Name = "labServoStatus", BorderStyle = BorderStyle.FixedSingle, TextAlign = ContentAlignment.MiddleCenter, Location = new Point(132, 2), Size = new Size(125, 24) };
            this.comboAutoManualSwitch = new ComboBox { Name = "comboAutoManualSwitch", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(0, 31), Size = new Size(125, 21) };
            this.comboAutoManualSwitch.SelectedIndexChanged += new System.EventHandler(this.comboAutoManualSwitch_SelectedIndexChanged);
            this.comAutoManualSwitch = new Button { Name = "comAutoManualSwitch", Text = "切換", Location = new Point(132, 29), Size = new Size(125, 26) };
            this.panelTop.Controls.AddRange(new Control[] { labTunningMode, labServoStatus, comboAutoManualSwitch, comAutoManualSwitch });
            this.panelCenter = new Panel { Name = "panelCenter", Location = new Point(0, 60), Size = new Size(260, 160) };
            this.panelPb06 = new Panel { Name = "panelPb06", Location = new Point(0, 0), Size = new Size(260, 28) };
            this.captionPb06 = new Label { Name = "captionPb06" };
            this.dspPb06 = new Label { Name = "dspPb06" };
            this.texPb06Input = new EUControl.NumericalTextBox { Name = "texPb06Input" };
            addParameterRows(panelPb06, new string[] { "PB06" }, new Label[] { captionPb06 }, new TextBox[] { texPb06Input }, new Label[] { dspPb06 }, 0, 2, 113, 48, 60);
            this.comPb06 = new Button { Name = "comPb06", Text = "寫入", Location = new Point(180, 1), Size = new Size(77, 26) };
            this.panelPb06.Controls.Add(comPb06);
            this.panelPbs = new Panel { Name = "panelPbs", Location = new Point(0, 30), Size = new Size(260, 100) };
            this.captionPb07 = new Label { Name = "captionPb07" };
            this.captionPb08 = new Label { Name = "captionPb08" };
            this.captionPb09 = new Label { Name = "captionPb09" };
            this.dspPb07 = new Label { Name = "dspPb07" };
            this.dspPb08 = new Label { Name = "dspPb08" };
            this.dspPb09 = new Label { Name = "dspPb09" };
            this.texPb07Input = new EUControl.NumericalTextBox { Name = "texPb07Input" };
            this.texPb08Input = new EUControl.NumericalTextBox { Name = "texPb08Input" };
            this.texPb09Input = new EUControl.NumericalTextBox { Name = "texPb09Input" };
            addParameterRows(panelPbs, new string[] { "PB07", "PB08", "PB09" }, new Label[] { captionPb07, captionPb08, captionPb09 },
                new TextBox[] { texPb07Input, texPb08Input, texPb09Input }, new Label[] { dspPb07, dspPb08, dspPb09 }, 0, 2, 113, 48, 60);
            this.comDefault = new Button { Name = "comDefault", Text = "預設值", Location = new Point(113, 74), Size = new Size(62, 26) };
            this.comPbs = new Button { Name = "comPbs", Text = "寫入", Location = new Point(180, 74), Size = new Size(77, 26) };
            this.panelPbs.Controls.AddRange(new Control[] { comDefault, comPbs });
            this.panelPa03 = new Panel { Name = "panelPa03", Location = new Point(0, 132), Size = new Size(260, 28) };
            this.captionPa03 = new Label { Name = "captionPa03", Text = "PA03", Location = new Point(0, 6), AutoSize = true };
            // Items are PA03's values as four hex digits, as updateWorkArea selects them.
            this.comboPa03 = new ComboBox { Name = "comboPa03", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(48, 3), Size = new Size(125, 21) };
            for (int level = 1; level <= 32; level++)
                this.comboPa03.Items.Add(level.ToString("X4"));
            this.comPa03 = new Button { Name = "comPa03", Text = "寫入", Location = new Point(180, 1), Size = new Size(77, 26) };
            this.panelPa03.Controls.AddRange(new Control[] { captionPa03, comboPa03, comPa03 });
            this.panelCenter.Controls.AddRange(new Control[] { panelPb06, panelPbs, panelPa03 });
            this.panelWorkArea.Controls.AddRange(new Control[] { panelTop, panelCenter });
            this.groupBox2.Controls.AddRange(new Control[] { panelActivate, panelWorkArea });

            this.panel28 = new Panel { Name = "panel28", BorderStyle = BorderStyle.FixedSingle, Location = new Point(650, 35), Size = new Size(340, 100) };
            this.labPromptMsg = new Label { Name = "labPromptMsg", Dock = DockStyle.Fill, ForeColor = Color.Red };
            this.panel28.Controls.Add(labPromptMsg);

            this.Name = "AutoGainTuningForm";
            this.ClientSize = new Size(995, 647);
            this.Controls.AddRange(new Control[] { ckAutoDetect, panelAutoDetect, groupBox2, panel28, panelBase });
        }

        /// <summary>
        /// One row a parameter, 24 pixels apart from top: caption at captionX, entry box at
        /// inputX, value label at valueX (width valueWidth).
        /// </summary>
        private static void addParameterRows(Control parent, string[] captions, Label[] captionLabels, TextBox[] inputs, Label[] values,
            int captionX, int top, int inputX, int valueX, int valueWidth)
        {
            for (int i = 0; i < captions.Length; i++)
            {
                int y = top + 24 * i;
                captionLabels[i].Text = captions[i];
                captionLabels[i].Location = new Point(captionX, y + 3);
                captionLabels[i].AutoSize = true;
                inputs[i].Location = new Point(inputX, y);
                inputs[i].Size = new Size(60, 21);
                values[i].Location = new Point(valueX, y);
                values[i].Size = new Size(valueWidth, 21);
                values[i].BorderStyle = BorderStyle.Fixed3D;
                values[i].TextAlign = ContentAlignment.MiddleRight;
                parent.Controls.AddRange(new Control[] { captionLabels[i], inputs[i], values[i] });
            }
        }
        #endregion
    }
}
