/*
 * Reads and writes servo drive tuning parameters from a WinForms dialog and keeps the dialog in
 * step with the drive's PA02 value. The constructor rearranges controls for the connected servo
 * type and registers ReadDSPState with the main form's background poll. While chkActivate is
 * checked, the poll's callback turns each PA02 reading into a combo selection and a work-area
 * layout. PA02 0 and 1 show manual mode, 2 auto and 3 semi-auto, and the value decides which
 * parameter panels are enabled. getServoParameter and setServoParameter exchange each value as
 * four ASCII hex characters at an address split into a high and a low byte. LanguageChanged
 * reloads captions and mode names from the language file, and the communication-state overrides
 * enable or disable the write, upload and auto-detect controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;

namespace GalvoNor.FunctionDlg
{
    internal partial class AutoGainTuningForm : FunctionForm
    {
        /// <summary>
        /// Set only by setTuningModeDisplay from a PA02 reading; it starts as Manual until the
        /// first reading arrives.
        /// </summary>
        private AutoGainTuningForm.TunningModes tuningMode = AutoGainTuningForm.TunningModes.Manual;
        /// <summary>
        /// Set only by setServoStatusDisplay: On for a status reading of 1 and Off for anything
        /// else.
        /// </summary>
        private ServoStatus servoStatus;
        /// <summary>
        /// LanguageChanged replaces these captions. btnServoOn.Text is compared with strServoOn
        /// there to tell which of the two captions the button showed before the switch.
        /// </summary>
        private string strServoOn="啟動伺服";
        private string strServoOff = "關閉伺服"; 
        private string strStartup="啟動(&S)";
        private string strStop="停止(&S)";
        private Bitmap bmpStart;
        private Bitmap bmpStop;
        private bool bAutoDectect = false;
        private bool bJogging = false;
        private bool bStartup = false;
        private int uploadTime = 0;
        private int[] gainParametercommand = new int[] { 0x32, 0x33, 0x31, 0x34, 0x35, 0x2F, 0x2D, 0x2E, 0x041, 0x042 };
        private int prePulse1 = 0, prePulse2 = 0;
        private bool bPositioning = false;
        private bool bRestartPosition = false;
        private bool bPosiiton1 = true;
        /// <summary>
        /// Fixed when the form is created, from the servo type: 40 for SDH and 1 for every other
        /// type.
        /// </summary>
        private int intAllowRotation = GlobalVariable.ServoType == ServoTypes.SDH ? 40 : 1;
        private int sleepTime;
        private bool bPositionFinished = false;
        private bool bRespondSelectedChanged = false;
        private string manualInertiaRatio = "4";

        /// <summary>
        /// Passed to the main form's async communication, which calls ReadDSPState as its read and
        /// hands the resulting bytes to the callback registered in the constructor.
        /// </summary>
        private MainForm.StartCommunicationDelegate startCommunicationDelegate = null;
        private IAsyncResult asyncResult = null;

        private string[] showParameter;
        private string errMsg;
        /// <summary>
        /// The constructor fills this array and labDriverValues in the same PB order, so index i
        /// names the same parameter in both; showParameter gets the same length.
        /// </summary>
        private EUControl.NumericalTextBox[] ntbComputeResults;
        private Label[] labDriverValues;

        // Set by LanguageChanged.
        private string TUNNING_MODE_MANUAL, TUNNING_MODE_AUTO, TUNNING_MODE_SEMI_AUTO;
        private string SERVO_STATUS_ON, SERVO_STATUS_OFF;
        private static readonly Color COLOR_TUNNING_MODE = Color.LightSkyBlue;
        private static readonly Color COLOR_SERVO_STATUS = Color.LightGreen;
        private static readonly Color COLOR_AUTO_MANUAL_SWITCH = Color.Khaki;
        private static readonly Color COLOR_WRITE_BUTTON = Color.LightSalmon;
        private static readonly Color COLOR_DISABLE = SystemColors.Control;
        // SDA addresses (group << 8 | command) of PA-02 and PA-03 (their low word), ServoStatus and
        // PB-06 in the configuration files.
        private const short ADDRESS_PA02 = 0x0302;
        /// <summary>
        /// An address is split into high and low bytes when it is sent. For example, 0x0435 goes
        /// out as group 0x04, command 0x35. updatePbDisplay reads PB06 through PB09 at ADDRESS_PB06
        /// + 0 to + 3.
        /// </summary>
        private const short ADDRESS_PA03 = 0x0304;
        private const short ADDRESS_SERVO_STATUS = 0x0200;
        private const short ADDRESS_PB06 = 0x0435;

        /// <summary>
        /// The order matches comboAutoManualSwitch: index 0 is Manual, 1 is Auto and 2 is SemiAuto.
        /// </summary>
        private enum TunningModes { Manual, Auto, SemiAuto }
        private enum ServoStatus { On, Off }

        #region Controls
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private ComboBox cbRigidHolding;
        private Label label1;
        private Label label2;
        private EUControl.NumericalTextBox ntbBandwidth;
        private Label label3;
        private Label label4;
        private Label label5;
        private CheckBox ckAutoDetect;
        private Panel panelAutoDetect;
        private Button btnServoOn;
        private Label labAlarm;
        private GroupBox gbControlParameter;
        private ErrorProvider errorProvider1;
        private GroupBox groupBox4;
        private Button btnForwardJog;
        private Button btnReverseJog;
        private GroupBox groupBox5;
        private Label label16;
        private Label label17;
        private Button btnPosition1;
        private Label labPositionPulse2;
        private Label labPositionRotation2;
        private Button btnPosition2;
        private Label labPositionPulse1;
        private Label labPositionRotation1;
        private Label label23;
        private EUControl.NumericalTextBox ntbTimeCycle;
        private Label label22;
        private Panel panel1;
        private Button btnStartPosition;
        private Panel panel3;
        private Panel panel2;
        private Panel panel5;
        private Panel panel4;
        private Panel panel7;
        private Panel panel6;
        private Label label24;
        private Panel panel10;
        private Label labCurrentPositionPulse;
        private Panel panel9;
        private Label labCurrentPositionRotation;
        private Panel panel8;
        private GroupBox groupBox6;
        private Panel panel11;
        private Label label27;
        private TextBox tbEstInertiaRatio;
        private Button btnDownload;
        private Timer timer1;
        private Button btnCompute;
        private GroupBox groupBox3;
        private Label label6;
        private Label label18;
        private Label label7;
        private Label label20;
        private Label label19;
        private Label label21;
        private Panel panel17;
        private Panel panel16;
        private Panel panel15;
        private Panel panel14;
        private Panel panel13;
        private Panel panel12;
        private Label label25;
        private Panel panel18;
        private Panel panel19;
        private Button btnWriteToDriver_Gain;
        private Button btnUpload;
        private Panel panel21;
        private Panel panel20;
        private Label label26;
        private Label labPB06;
        private Panel panel22;
        private Panel panel27;
        private Label labPB03;
        private Panel panel26;
        private Label labPB09;
        private Panel panel25;
        private Label labPB08;
        private Panel panel24;
        private Label labPB05;
        private Panel panel23;
        private Label labPB07;
        private EUControl.NumericalTextBox ntbPB03;
        private EUControl.NumericalTextBox ntbPB09;
        private EUControl.NumericalTextBox ntbPB08;
        private EUControl.NumericalTextBox ntbPB05;
        private EUControl.NumericalTextBox ntbPB07;
        private EUControl.NumericalTextBox ntbPB06;
        private EUControl.FloatNumericalTextBox ftbInertiaRatio;
        private Label label28;
        private TextBox tbEstBandwidth;
        private Panel panel29;
        private Label label29;
        private Label label34;
        private Label label35;
        private ComboBox cbRespond;
        private Label label36;
        private GroupBox groupBox8;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel34;
        private Label label15;
        private EUControl.NumericalTextBox ntbJogSpeed;
        private Label label14;
        private Panel panel35;
        private Label label13;
        private EUControl.NumericalTextBox ntbSCurveTime;
        private Label label12;
        private Panel panel36;
        private Label label11;
        private EUControl.NumericalTextBox ntbDecTime;
        private Label label10;
        private Panel panel37;
        private Label label9;
        private EUControl.NumericalTextBox ntbAccTime;
        private Label label8;
        private Timer timerServoStatus;
        private Label labPositionPulse1_forSDH;
        private Label labCurrentPositionPulse_forSDH;
        private Label labPositionPulse2_forSDH;
        private Panel panel_Autonotch;
        private Button btn_PB27to1;
        private Label lab_notchPB21;
        private Label lab_notchPB02;
        private Label lab_notchPB01;
        private TextBox tb_notchShowPB22;
        private TextBox tb_notchShowPB21;
        private TextBox tb_notchShowPB02;
        private TextBox tb_notchShowPB01;
        private Label label37;
        private GroupBox groupBox7;
        private Button btnWriteToDriver_Notch;
        private Panel panel49;
        private Panel panel43;
        private Label labPB22;
        private Panel panel42;
        private Label labPB21;
        private Panel panel41;
        private Label labPB02;
        private Panel panel40;
        private Label labPB01;
        private Panel panel39;
        private EUControl.NumericalTextBox ntbPB22;
        private EUControl.NumericalTextBox ntbPB21;
        private EUControl.NumericalTextBox ntbPB02;
        private EUControl.NumericalTextBox ntbPB01;
        private Panel panel33;
        private Label label33;
        private Panel panel32;
        private Label label32;
        private Panel panel31;
        private Label label31;
        private Panel panel30;
        private Label label30;
        private Panel panelBase;
        private Panel panelWorkArea;
        private GroupBox groupBox2;
        private Panel panelCenter;
        private Panel panelPa03;
        private Panel panel48;
        private Button comPa03;
        private Panel panel46;
        private Label texPa03Input;
        private ComboBox comboPa03;
        private Label captionPa03;
        private Panel panelPbs;
        private GroupBox groupBox10;
        private Panel panel67;
        private Panel panel68;
        private Button comDefault;
        private Panel panel69;
        private Label label49;
        private Panel panel64;
        private Panel panel65;
        private Button comPbs;
        private Panel panel66;
        private Label label47;
        private Panel panel61;
        private Panel panel62;
        private Label dspPb09;
        private Panel panel63;
        private EUControl.NumericalTextBox texPb09Input;
        private Label captionPb09;
        private Panel panel58;
        private Panel panel59;
        private Label dspPb08;
        private Panel panel60;
        private EUControl.NumericalTextBox texPb08Input;
        private Label captionPb08;
        private Panel panel55;
        private Panel panel57;
        private Label dspPb07;
        private Panel panel56;
        private EUControl.NumericalTextBox texPb07Input;
        private Label captionPb07;
        private Panel panelPb06;
        private Panel panel51;
        private Button comPb06;
        private Panel panel52;
        private Label dspPb06;
        private Panel panel53;
        private EUControl.NumericalTextBox texPb06Input;
        private Label captionPb06;
        private Panel panel38;
        private Panel panelBottom;
        private Panel panelTop;
        private Button comAutoManualSwitch;
        private ComboBox comboAutoManualSwitch;
        private GroupBox groupBox9;
        private Label labServoStatus;
        private Label labTunningMode;
        private Panel panelActivate;
        private CheckBox chkActivate;
        private Panel panel44;
        private Panel panel28;
        private Label labPromptMsg;
        private Label lab_AutonotchTitle;
        private Label label39;
        private Button btn_PB28write;
        private EUControl.NumericalTextBox nb_notchPB28;
        #endregion

        public AutoGainTuningForm()
            : base("AutoGainTuningForm")
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //SDH 和 SCH回饋方式不同換，以致於位置回饋的脈波顯示有所差異...已經無顯示絕對脈波數了
            labPositionPulse1_forSDH.Visible = labPositionPulse2_forSDH.Visible = labCurrentPositionPulse_forSDH.Visible = false;
            // SDH and SDAP show the pulse labels in place of the rotation labels, each sized to
            // span from panel2's left edge to panel3's right edge. They also get a 1–32 respond
            // list defaulting to 10, and they hide the compute, upload and gain groups in a
            // smaller form.
            if ((GlobalVariable.ServoType == ServoTypes.SDH)||(GlobalVariable.ServoType == ServoTypes.SDAP))
            {
                labPositionPulse1_forSDH.Size = labPositionPulse2_forSDH.Size = labCurrentPositionPulse_forSDH.Size =
                    new Size(panel3.Right - panel2.Left, panel2.Height);
                labPositionPulse1_forSDH.Visible = labPositionPulse2_forSDH.Visible = labCurrentPositionPulse_forSDH.Visible = true ;
                label16.Visible = labPositionRotation1.Visible = labPositionRotation2.Visible = labCurrentPositionRotation.Visible
                    = panel9.Visible = false;
                panel7.Location = panel6.Location;
                cbRespond.Items.Clear();
                cbRespond.Items.AddRange(new string[]{"1","2","3","4","5","6","7","8","9","10",
                "11","12","13","14","15","16","17","18","19","20","21","22","23","24","25",
                "26","27","28","29","30","31","32"});
                cbRespond.Text = "10";

                panelBase.Visible = groupBox1.Visible = btnCompute.Visible = btnUpload.Visible = groupBox3.Visible = groupBox7.Visible = false;
                ClientSize = new System.Drawing.Size(650, 647);
                ckAutoDetect.Location = new Point(375, 14);
                panelAutoDetect.Location = new Point(375, 35);
                panel28.Size = new Size(370, 100);
                panel28.Location = new Point(2, 530);
                // A WinForms control has one parent, so adding panel_Autonotch to the form's
                // Controls moves it out of its designer container and lets it stay visible while
                // the groups above are hidden.
                Controls.Add(panel_Autonotch);
                panel_Autonotch.Size = new Size(300, 420);
                panel_Autonotch.BringToFront();
                panel_Autonotch.Top = 40;
                panel_Autonotch.Left = 30;
                Controls.Add(lab_AutonotchTitle);
                // Puts the title just above the moved panel, 4 pixels above its top edge and 50
                // pixels in from its left edge.
                lab_AutonotchTitle.Top = panel_Autonotch.Top - lab_AutonotchTitle.Height - 4;
                lab_AutonotchTitle.Left = panel_Autonotch.Left + 50;
            }
            if (GlobalVariable.ServoType == ServoTypes.SDB)
            {
                // For SDB the third row of the jog table layout is collapsed to zero height, so
                // its controls take no space.
                tableLayoutPanel1.RowStyles[2].Height = 0.0F;
            }

            bmpStart = Properties.Resources.cd_go;
            bmpStop = Properties.Resources.stop;

            btnStartPosition.Image = bmpStart;
            btnServoOn.Image = bmpStart;

            cbRigidHolding.SelectedIndex = 1;
            // ReadDSPState runs on the poll. The anonymous callback below receives its two bytes.
            startCommunicationDelegate = new MainForm.StartCommunicationDelegate(ReadDSPState);
            // The poll reads PA02; while chkActivate is checked its value is applied.
            GlobalVariable.MainForm.AddAsyncCommunication(this, startCommunicationDelegate, delegate(byte[] data)
            {
                // The data holds the two bytes of a short, and -1 means the read failed. Both
                // calls below return at once on a negative value, so a failed poll leaves the
                // display unchanged.
                short pa02 = BitConverter.ToInt16(data, 0);
                if (chkActivate.Checked)
                {
                    // Selects the combo before the work area is rebuilt.
                    // initializeComboAutoManaulSwitch detaches the change handler while it does
                    // this, so a poll never writes PA02 back to the drive.
                    initializeComboAutoManaulSwitch(pa02);
                    updateWorkArea(pa02);
                }
            });

            // Result boxes start empty. Their order matches labDriverValues below.
            ntbComputeResults = new EUControl.NumericalTextBox[] { ntbPB06, ntbPB07, ntbPB05, ntbPB08, ntbPB09, ntbPB03, ntbPB01, ntbPB02, ntbPB21, ntbPB22 };
            showParameter = new string[ntbComputeResults.Length];
            foreach (EUControl.NumericalTextBox ntb in ntbComputeResults)
            {
                ntb.Text = "";
            }

            labDriverValues = new Label[] { labPB06, labPB07, labPB05, labPB08, labPB09, labPB03, labPB01, labPB02, labPB21, labPB22 };

            // The work area stays disabled and grayed until a PA02 reading arrives through the
            // poll or LanguageChanged.
            setWorkAreaEnabled(false);
        }

        #region LanguageChanged
        public override void LanguageChanged(string filePath)
         {
            // 覆蓋基底FunctionForm中的LanguageChanged方法
            base.LanguageChanged(filePath); 

            System.Text.StringBuilder sbResult = new System.Text.StringBuilder(256);
            int intResult;

            // The autonotch title is read from filePath, while the servo, start and mode captions
            // further down come from GlobalVariable.LanguageFilePath.
            GlobalVariable.GetPrivateProfileString("AutoGainTuningForm", "lab_AutonotchTitle", "", sbResult, sbResult.Capacity, filePath);
            lab_AutonotchTitle.Text = sbResult.ToString();
            sbResult.Remove(0, sbResult.Length);

            // Each control in the autonotch panel is looked up under its own Name as the key. An
            // empty result leaves that control's current text in place, and the builder is cleared
            // before the next key.
            for (intResult = 0; intResult < panel_Autonotch.Controls.Count; intResult++)
            {
                Control autonotchControl = panel_Autonotch.Controls[intResult];
                GlobalVariable.GetPrivateProfileString("AutoGainTuningForm", autonotchControl.Name, "", sbResult, sbResult.Capacity, filePath);
                if (sbResult.ToString() != "")
                {
                    autonotchControl.Text = sbResult.ToString();
                }
                sbResult.Remove(0, sbResult.Length);
            }
            
            // This must be tested before strServoOn is replaced. Afterwards the button still shows
            // the old-language caption and would no longer match.
            bool isServoOn = btnServoOn.Text == strServoOn;
            GlobalVariable.GetPrivateProfileString("AutoGainTuningForm", "ServoOn", "", sbResult, sbResult.Capacity, GlobalVariable.LanguageFilePath);
            strServoOn = sbResult.ToString(); sbResult.Remove(0, sbResult.Length);

            GlobalVariable.GetPrivateProfileString("AutoGainTuningForm", "ServoOff", "", sbResult, sbResult.Capacity, GlobalVariable.LanguageFilePath);
            strServoOff = sbResult.ToString();  sbResult.Remove(0, sbResult.Length);

            if (isServoOn)
            {
                btnServoOn.Text = strServoOn;
            }
            else
            {
                btnServoOn.Text = strServoOff;
            }

            GlobalVariable.GetPrivateProfileString("AutoGainTuningForm", "Startup", "", sbResult, sbResult.Capacity, GlobalVariable.LanguageFilePath);
            strStartup = sbResult.ToString();   sbResult.Remove(0, sbResult.Length);
            GlobalVariable.GetPrivateProfileString("AutoGainTuningForm", "Stop", "", sbResult, sbResult.Capacity, GlobalVariable.LanguageFilePath);
            strStop = sbResult.ToString();      sbResult.Remove(0, sbResult.Length);

            // bStartup decides which of the two new captions the start button shows, so a running
            // positioning keeps its Stop caption.
            if (bStartup)
            {
                btnStartPosition.Text = strStop;
            }
            else
            {
                btnStartPosition.Text = strStartup;
            }

            // The prompt is refreshed only while auto-detect is active. Otherwise its text is left
            // as is.
            if (bAutoDectect)
            {
                labPromptMsg.Text = GlobalVariable.MessageString[72];
            }

            GlobalVariable.GetPrivateProfileString("AutoGainTuningForm", "TUNNING_MODE_MANUAL", "", sbResult, sbResult.Capacity, GlobalVariable.LanguageFilePath);
            TUNNING_MODE_MANUAL = sbResult.ToString(); 
            sbResult.Remove(0, sbResult.Length);
            
            GlobalVariable.GetPrivateProfileString("AutoGainTuningForm", "TUNNING_MODE_AUTO", "", sbResult, sbResult.Capacity, GlobalVariable.LanguageFilePath);
            TUNNING_MODE_AUTO = sbResult.ToString();
            sbResult.Remove(0, sbResult.Length);

            GlobalVariable.GetPrivateProfileString("AutoGainTuningForm", "TUNNING_MODE_SEMI_AUTO", "", sbResult, sbResult.Capacity, GlobalVariable.LanguageFilePath);
            TUNNING_MODE_SEMI_AUTO = sbResult.ToString();
            sbResult.Remove(0, sbResult.Length);

            GlobalVariable.GetPrivateProfileString("AutoGainTuningForm", "SERVO_STATUS_OFF", "", sbResult, sbResult.Capacity, GlobalVariable.LanguageFilePath);
            SERVO_STATUS_OFF = sbResult.ToString();
            sbResult.Remove(0, sbResult.Length);

            GlobalVariable.GetPrivateProfileString("AutoGainTuningForm", "SERVO_STATUS_ON", "", sbResult, sbResult.Capacity, GlobalVariable.LanguageFilePath);
            SERVO_STATUS_ON = sbResult.ToString();
            sbResult.Remove(0, sbResult.Length);

            // Clearing the items leaves no selection, and
            // comboAutoManualSwitch_SelectedIndexChanged returns for index -1. The new items are
            // '|'-separated, and their order must follow the Manual, Auto, Semi-auto index
            // mapping.
            comboAutoManualSwitch.Items.Clear();
            GlobalVariable.GetPrivateProfileString("AutoGainTuningForm", "comboAutoManualSwitch", "", sbResult, sbResult.Capacity, GlobalVariable.LanguageFilePath);
            // RemoveEmptyEntries drops empty pieces. For example, "A||B|C" gives three items, and
            // a missing key gives an empty list.
            comboAutoManualSwitch.Items.AddRange(sbResult.ToString().Split(new char[]{'|'},StringSplitOptions.RemoveEmptyEntries));
            sbResult.Remove(0, sbResult.Length);

            // 畫面剛開啟的時候不會顯示正確的資訊...初始化的時候還沒有取得正確的語言檔資訊...
            if (chkActivate.Checked)
            {
                // Reads PA02 directly rather than waiting for the next poll, so the mode and servo
                // texts just loaded appear at once. A negative result means the read failed.
                short pa02 = getServoParameter(ADDRESS_PA02);
                if (pa02 >= 0)
                {
                    updateWorkArea(pa02);
                }
            }
        }
        #endregion


        #region 連線改變的處理
        public override void OnlineModeChanged(bool bOnline)
        {
            // auto-detect, both write buttons and upload can be used only while online.
            base.OnlineModeChanged(bOnline);
            ckAutoDetect.Enabled = bOnline;
            btnWriteToDriver_Gain.Enabled = btnWriteToDriver_Notch.Enabled = btnUpload.Enabled = bOnline;
        }
      
        // 伺服之前以啟動連續通訊功能，這時候不可啟動測量命令，需配合連續通訊停止...
        public override void ContinuingCommunicationFlagIsSet()
        {
             // auto-detect is disabled only if it is unchecked. A checked box stays enabled so it
             // can still be turned off.
             if (!ckAutoDetect.Checked)
             {
                  ckAutoDetect.Enabled = false;
             }

             btnWriteToDriver_Gain.Enabled = btnWriteToDriver_Notch.Enabled = btnUpload.Enabled = false;
        }

        // 因為連續監控機制，導致所連成線關閉，此處重新設定
        public override void ContinuingCommunicationFlagIsCleared()
        {
            // Re-enables auto-detect, both write buttons and upload when continuous communication
            // stops.
            ckAutoDetect.Enabled = true;
            btnWriteToDriver_Gain.Enabled = btnWriteToDriver_Notch.Enabled = btnUpload.Enabled = true;
        }
        #endregion

        #region FormClosing and FormClose
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Whatever the base class decided, closing is never cancelled.
            e.Cancel = false;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Setting Checked to false raises CheckedChanged, so any handler bound to the
            // auto-detect box also runs when the form closes.
            if (ckAutoDetect.Checked) ckAutoDetect.Checked = false;
        }
        #endregion

        /// <summary>
        /// First resets everything to disabled and gray, then re-enables the work area and colors
        /// the mode, status and switch controls. After that, PA02 picks the panels: 0 or 1 enables
        /// the PB panel, 2 the PA03 panel, and 3 both PB06 and PA03. Any other value falls back to
        /// fully disabled, and only the enabled panels' write buttons get the write color.
        /// </summary>
        private void setWorkAreaEnabled(short pa02)
        {
            setWorkAreaEnabled(false);

            panelWorkArea.Enabled = true;
            panelPb06.Enabled = false;
            panelPa03.Enabled = false;
            panelPbs.Enabled = false;

            labTunningMode.BackColor = COLOR_TUNNING_MODE;
            labServoStatus.BackColor = COLOR_SERVO_STATUS;
            comAutoManualSwitch.BackColor = COLOR_AUTO_MANUAL_SWITCH;

            switch (pa02)
            {
                case 0:
                case 1:
                    panelPbs.Enabled = true;
                    comPbs.BackColor = comDefault.BackColor = COLOR_WRITE_BUTTON;
                    break;
                case 2:
                    panelPa03.Enabled = true;
                    comPa03.BackColor = COLOR_WRITE_BUTTON;
                    break;
                case 3:
                    panelPb06.Enabled = true;
                    comPb06.BackColor = COLOR_WRITE_BUTTON;

                    panelPa03.Enabled = true;
                    comPa03.BackColor = COLOR_WRITE_BUTTON;
                    break;
                default:
                    setWorkAreaEnabled(false);
                    break;
            }
        }

        /// <summary>
        /// true colors all four write buttons and the status controls. false grays them all. Both
        /// set panelWorkArea.Enabled to match.
        /// </summary>
        private void setWorkAreaEnabled(bool enabled)
        {
            if (enabled)
            {
                labTunningMode.BackColor = COLOR_TUNNING_MODE;
                labServoStatus.BackColor = COLOR_SERVO_STATUS;
                comAutoManualSwitch.BackColor = COLOR_AUTO_MANUAL_SWITCH;
                comPa03.BackColor = comPb06.BackColor = comPbs.BackColor = comDefault.BackColor = COLOR_WRITE_BUTTON;
            }
            else
            {
                labTunningMode.BackColor = labServoStatus.BackColor = comAutoManualSwitch.BackColor 
                = comPa03.BackColor = comPb06.BackColor = comPbs.BackColor = comDefault.BackColor = COLOR_DISABLE;
            }

            panelWorkArea.Enabled = enabled;
        }

        private void setTuningModeDisplay(short pa02)
        {
           string mode = string.Empty;
           TunningModes modes = TunningModes.Manual;
           // 0 and 1 both mean manual, 2 auto and 3 semi-auto. Any other value, including a failed
           // read of -1, shows the manual text and stores Manual.
           switch (pa02)
           {
               case 0:
               case 1:
                   mode = TUNNING_MODE_MANUAL;
                    break;
               case 2:
                   mode = TUNNING_MODE_AUTO;
                    modes = TunningModes.Auto;
                   break;
               case 3:
                   mode = TUNNING_MODE_SEMI_AUTO;
                   modes = TunningModes.SemiAuto;
                   break;
               default:
                   mode = TUNNING_MODE_MANUAL;
                   break;
           }

           labTunningMode.Text = mode;

           tuningMode=modes;
        }

        private void setServoStatusDisplay(short servoStatusValue)
        {
            string status=string.Empty ;
            ServoStatus servoStatus = ServoStatus.Off;
            // Only 1 counts as on. 0, -1 from a failed read and any other value show the off text.
            switch (servoStatusValue)
            {
                case 0:
                    status = SERVO_STATUS_OFF;
                    break;
                case 1:
                    status = SERVO_STATUS_ON;
                    servoStatus = ServoStatus.On;
                    break;

                default:
                    status = SERVO_STATUS_OFF;
                    break;
            }

            labServoStatus.Text = status;
            this.servoStatus = servoStatus;
        }

        /// <summary>
        /// A negative PA02 is a failed read and changes nothing. Otherwise the panels, PB values,
        /// mode text, servo status and PA03 are refreshed in that order, and each getServoParameter
        /// call is its own drive read.
        /// </summary>
        private void updateWorkArea(short pa02)
        {
            if (pa02 < 0)
                return;

            setWorkAreaEnabled(pa02);

            updatePbDisplay();

            setTuningModeDisplay(pa02);

            setServoStatusDisplay(getServoParameter(ADDRESS_SERVO_STATUS));

            // PA03 is matched as four uppercase hex digits, so 0x0102 looks for the item "0102". A
            // failed read of -1 formats as "FFFF".
            comboPa03.SelectedItem = getServoParameter(ADDRESS_PA03).ToString("X4");
        }

        private void initializeComboAutoManaulSwitch(short pa02)
        {
            if (pa02 < 0)
                return;

            // Detached so that setting SelectedIndex below does not run
            // comboAutoManualSwitch_SelectedIndexChanged and write PA02 back. It is reattached
            // after the assignment.
            comboAutoManualSwitch.SelectedIndexChanged -= comboAutoManualSwitch_SelectedIndexChanged;
            int index = 0;

            // PA02 0 or 1 becomes index 0, 2 becomes 1 and 3 becomes 2. Other values select index
            // 0.
            switch (pa02)
            {
                case 0:
                case 1: 
                    index=0; 
                break;
                case 2: 
                    index=1; 
                break;
                case 3: 
                    index=2; 
                break;
                default: 
                    index=0; 
                break;
            }

            comboAutoManualSwitch.SelectedIndex = index;
            comboAutoManualSwitch.SelectedIndexChanged += comboAutoManualSwitch_SelectedIndexChanged;
        }

        private void updatePbDisplay()
        {
            // Index i pairs PB06+i's display label with its input box.
            Label[] lab=new Label[]{dspPb06,dspPb07 ,dspPb08 ,dspPb09 };
            TextBox[] tb=new TextBox[]{texPb06Input,texPb07Input ,texPb08Input ,texPb09Input };
            for (int i = 0; i < lab.Length;i++ )
            {
                // Each value is read from the drive and shown in both the label and the input box.
                // A failed read shows "-1" in both.
                lab[i].Text = tb[i].Text = getServoParameter((short)(ADDRESS_PB06 + i)).ToString();
            }
        }

        private short getServoParameter(short address, int retry = 0)
        {
            this.errMsg = string.Empty;

            // The drive answers with four ASCII characters.
            byte[] buf = new byte[4];
            // h is the high byte (group) and l the low byte (command). For example, 0x0302 gives h
            // = 3 and l = 2.
            int h = address >> 8;
            int l = (byte)address;

            try
            {
                if (Communication.DSPtoPC(h, l, ref buf, 0, buf.Length, out this.errMsg))
                {
                    for (int i = 0; i < buf.Length; i++)
                    {
                        // The reply must be exactly four uppercase hex digits, '0'-'9' or 'A'-'F'.
                        // Lowercase letters or any other byte fail this check, and the parameter
                        // is read again, at most twice more; then the read fails.
                        if ((buf[i] < (int)'0' || buf[i] > (int)'9') && (buf[i] < (int)'A' || buf[i] > (int)'F'))
                        {
                            return retry < 2 ? getServoParameter(address, retry + 1) : (short)-1;
                        }
                    }
                    // Parsed as 16-bit hex. "00FF" gives 255, while "8000" to "FFFF" give negative
                    // values, and "FFFF" gives -1, the same value returned on failure.
                    return short.Parse(Encoding.ASCII.GetString(buf), System.Globalization.NumberStyles.HexNumber);
                }
            }
            catch (Exception e)
            {
                // Any exception from the read or parse ends at the -1 return below.
                e.ToString();
            }

            return -1;
        }

        private void setServoParameter(short address, short value)
        {
            //wait for Async
            if (GlobalVariable.AsyncResult != null)
            {
                // Blocks the calling thread until the pending asynchronous operation in
                // GlobalVariable.AsyncResult completes, so the write is sent after it.
                if (!GlobalVariable.AsyncResult.IsCompleted)
                    GlobalVariable.AsyncResult.AsyncWaitHandle.WaitOne();
            }

            this.errMsg = string.Empty;
            // Split the same way as in getServoParameter: the high byte is the group and the low
            // byte the command.
            int h = address >> 8;
            int l = (byte)address;

            try
            {
                // The value is sent as four uppercase hex ASCII characters. 3 becomes "0003" and
                // -1 becomes "FFFF". Nothing is returned, so callers read the value back to see
                // the result.
                byte[] buf = Encoding.ASCII.GetBytes(value.ToString("X4"));
                if (!Communication.PCtoDSP(h, l, ref buf, 0, buf.Length, out this.errMsg))
                {
                    // Report a failed write here. An exception is reported in the catch below.
                    ConnectingFailed(this.errMsg);
                    return;
                }

            }
            catch (Exception e)
            {
                // An exception thrown during the write is shown in the same warning box as a
                // failed write.
                ConnectingFailed(e.Message);
            }
        }              
        
        /// <summary>
        /// The background poll's read: PA02 as two bytes, -1 when the read failed.
        /// </summary>
        private byte[] ReadDSPState()
        {
            return BitConverter.GetBytes(getServoParameter(ADDRESS_PA02));
        }

        private void ConnectingFailed(string errMsg)
        {
            // A modal warning owned by this form. It blocks until the user dismisses it.
            MessageBox.Show(this, errMsg, GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void comboAutoManualSwitch_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the items (LanguageChanged) leaves no selection: nothing to write.
            if (comboAutoManualSwitch.SelectedIndex < 0)
                return;
            // Index 0, 1 and 2 write PA02 = 0, 2 and 3, the inverse of initializeComboAutoManaulSwitch.
            setServoParameter(ADDRESS_PA02, (short)(comboAutoManualSwitch.SelectedIndex == 0 ? 0 : comboAutoManualSwitch.SelectedIndex + 1));
            // PA02 is read back from the drive rather than taken from the combo, so the work area
            // shows the mode the drive actually holds.
            updateWorkArea(getServoParameter(ADDRESS_PA02));
        }

        private void ntbBandwidth_Leave(object sender, EventArgs e)
        {
            // An empty bandwidth becomes 100. Other text is re-formatted as an integer, so "007"
            // becomes "7".
            if (ntbBandwidth.Text == "")
            {
                ntbBandwidth.Text = "100";
            }
            else
            {
                ntbBandwidth.Text = (int.Parse(ntbBandwidth.Text)).ToString();
            }
        }

        private void ftbInertiaRatio_Leave(object sender, EventArgs e)
        {
            // An empty ratio becomes "4". Parsable text is re-formatted, so "4.50" becomes "4.5".
            // Unparsable text shows message 58, puts focus back on the box and returns before
            // manualInertiaRatio is changed.
            if (ftbInertiaRatio.Text == "")
            {
                ftbInertiaRatio.Text = "4";
            }
            else
            {
                double result;
                if (double.TryParse(ftbInertiaRatio.Text, out result))
                {
                    ftbInertiaRatio.Text = result.ToString();
                }
                else
                {
                    MessageBox.Show(this, GlobalVariable.MessageString[58],
                    GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                    ftbInertiaRatio.Focus();
                    return;
                }
            }
            // Holds the last accepted inertia ratio text, "4" until the user enters another.
            manualInertiaRatio = ftbInertiaRatio.Text;
        } 
    }
}
