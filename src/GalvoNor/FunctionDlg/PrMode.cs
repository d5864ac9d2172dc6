/*
 * Builds and drives the position-mode (PR) settings window: three collapsible groups of sixteen
 * acceleration, delay and speed text boxes, ComboBoxes that list those groups, home-return choices
 * and a column of 63 PR path buttons. The constructor builds these controls and fills the lists
 * from the default tables kept in the fields. OnLoad then applies the saved font size and
 * registers read and update callbacks with the main form. LanguageChanged and the recursive
 * underpanel replace control text with strings read from a language INI file through one shared
 * StringBuilder. Edited text-box values are copied back into tb_speedwrite_Text when focus leaves
 * the speed panel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using EUClass;
using System.Threading;

namespace GalvoNor.FunctionDlg
{
    /// <summary>
    /// 位置模式操作畫面
    /// </summary>
    /// <remarks>
    /// 位置模式操作功能介紹：
    /// 該窗口首先切換為指定的控制模式，無需控制軸，
    /// 隨後所有的操作對象為控制模式。
    /// 可設定減速度之類的參數，然後運行、停止； 每次讀取當前轉速；
    /// 點動以指定的轉速移動，鬆開按鈕停止移動，每次讀取反饋的數據；
    /// 在莫模式下有需要變成的參數，左邊最下面超連結的說明中寫出了哪些參數生效；
    /// 點擊還原按扭恢復參數默認值。
    /// </remarks>
    internal partial class PrMode : FunctionForm
    {
       
        #region ---------- 代碼變更範圍 ----------
        /// <summary>
        /// 初始變更語言檔案
        /// </summary>
        /// <param name="filePath">語言檔路徑</param>
        public override void LanguageChanged(string filePath)
        {
            // Each lookup reads into the shared sb and clears it right after, so the next lookup
            // starts from an empty buffer; a missing key yields the empty default string.
            GlobalVariable.GetPrivateProfileString("PrMode", "PrMode", "", sb, sb.Capacity, filePath);
            this.Text = sb.ToString();
            sb.Remove(0, sb.Length);
            //widowsTitle
            GlobalVariable.GetPrivateProfileString("PrMode","lab_ServoOFFsetGearRatio", "", sb, sb.Capacity, filePath);
            lab_ServoOFFsetGearRatio.Text = sb.ToString();
            sb.Remove(0, sb.Length); 
            // Only tool strip items whose ToolTipText is not null are translated, each looked up
            // by its item name in the "PrMode" section. The lookup reads the file in
            // GlobalVariable.LanguageFilePath rather than the filePath argument.
            foreach (ToolStripItem item in toolStrip1.Items)
            {
                if (item.ToolTipText != null)
                {
                    GlobalVariable.GetPrivateProfileString("PrMode", item.Name, "",
                                                                                sb, sb.Capacity, GlobalVariable.LanguageFilePath);
                    item.ToolTipText = sb.ToString();
                    sb.Remove(0, sb.Length);
                }
                
            }
            // FilePATH must be stored before the loop below, because underpanel reads the file
            // path from this field instead of taking it as a parameter.
            FilePATH = filePath;
                for (int i = 0; i < this.Controls.Count; i++)
                {
                    Control tmp = this.Controls[i];
                    // Buttons placed directly on the form get the looked-up text even when it is
                    // empty, unlike the nested controls handled by underpanel, which keep their
                    // text when the lookup is empty.
                    if (tmp is Button)
                    {
                        GlobalVariable.GetPrivateProfileString("PrMode", tmp.Name, "", sb, sb.Capacity, filePath);
                        tmp.Text = sb.ToString();
                        sb.Remove(0, sb.Length);
                    }
                    else if (tmp is Panel || tmp is SplitContainer || tmp is TabControl || tmp is TabPage)
                    {
                        underpanel(tmp);
                    }
                } 
                #region---------- 代碼變更範圍 ----------
                // The division window is created elsewhere and may still be null here, so it only
                // receives the new language file once it exists.
                if (pRmodeDivision != null)
                {
                    pRmodeDivision.LanguageChanged(filePath);
                } 
                #endregion---------- 代碼變更範圍 ----------
            
        }
        /// <summary>
        /// 使用遞迴改變語系文字
        /// </summary>
        /// <param name="cntl">控制名</param>
        private void underpanel(Control cntl)
        {
            // Walks the controls of one container depth-first and recurses into panels, split
            // containers, tab controls and tab pages, so every nested button, radio button, check
            // box and ComboBox is reached.
            for (int i = 0; i < cntl.Controls.Count; i++)
            {
                Control tmps = cntl.Controls[i];
                //因為btn_PR01會在PrMode[btn_PR01]這行發生錯誤，所以先跳過。
                //為了讓label一致因此使用偷吃步的方式。
                if (tmps is Button || tmps is RadioButton|| tmps is CheckBox)
                {
                    // The constructor gives all 62 generated PR buttons the name "btn_PR01", so
                    // this check skips every PR path button as well as the designer one, and their
                    // "[PR#nn] T:n" text is never replaced.
                    if (tmps.Name != "btn_PR01")
                    {
                        if (tmps.Name=="btn_typemode")
                        {
                                GlobalVariable.GetPrivateProfileString("PrMode", "btn_typemode", "", sb, sb.Capacity, FilePATH);
                                // Keeps the first five characters of the current text (for example
                                // "PR#01" from "PR#01TYPE路徑型式") and appends the translated suffix.
                                // The text must already be at least five characters long or
                                // Substring throws.
                                btn_typemode.Text = btn_typemode.Text.Substring(0, 5) + sb.ToString();
                                sb.Remove(0, sb.Length);
                        }
                        else
                        {
                                GlobalVariable.GetPrivateProfileString("PrMode", tmps.Name, "", sb, sb.Capacity, FilePATH);
                                // An empty lookup leaves the current text in place, so a language
                                // file without a key does not blank the control.
                                if (sb.ToString() != "")
                                {
                                    tmps.Text = sb.ToString();
                                }
                                sb.Remove(0, sb.Length);
                        }
                    }
                }
                else if (tmps is ComboBox)
                {
                    ComboBox cb = (ComboBox)tmps;
                    for (int j = 0; j < cb.Items.Count; j++)
                    {
                        // ComboBox items are looked up as the control name plus "item" plus the
                        // index, e.g. "cb_typechooseitem0" for the first item. Only entries that
                        // are found replace the item, so the item count never changes.
                        GlobalVariable.GetPrivateProfileString("PrMode", tmps.Name + @"item" + j.ToString(), "", sb, sb.Capacity, FilePATH);
                        if (sb.ToString() != "")
                        {
                            cb.Items[j] = sb.ToString();
                        }
                        sb.Remove(0, sb.Length);
                    }
                }
                else if (tmps is Panel || tmps is SplitContainer || tmps is TabControl || tmps is TabPage)
                {
                    underpanel(tmps);
                }
            }
        }


        #endregion

        #region -------- Update發出的通知 -------
            /// <summary> 連線時的動作 </summary>
            /// <param name="bOnline"> true:連線模式 flase:離線模式 </param>
            public void OnlineModeChanged(bool bOnline)
            {
            }
            /// <summary> 啟動通訊時的動作 </summary>
            public void ContinuingCommunicationFlagIsSet()
            {

            }
            /// <summary> 終止通訊時的動作 </summary>
            public void ContinuingCommunicationFlagIsCleared()
            {
                
            }
            #endregion



        #region   -------------  成員變數  -----------
            /// <summary>  參數管理  </summary>
            ServoParameterHandler servoParameterHandler = new ServoParameterHandler();
            /// <summary>  StringBuilder  </summary>
            private System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
           ///<summary> 參數檔的檔名 </summary>
            private string parameterFileName = "";
            ///<summary> 四組速度 / 時間設定的 TextBox </summary>
            private TextBox[] tb_speedwrite=new TextBox [48];
            /// <summary>
            /// PR64控制指令禁用按鈕
            /// </summary>
            private Button[] btn_PR = new Button[64];
            /// <summary>
            /// Type 8 異動(不可異動) PA :4A,4B,... , Thread Flag :87,97,...
            /// </summary>
            private short[] tb_speedwrite_Offset=new short[]{
                                                96, 98, 100,102, 104, 106, 108, 110,
                                                112, 114, 116, 118, 120, 122, 124, 126,
                                                128, 130, 132, 134, 136, 138, 140, 142,
                                                144, 146, 148, 150, 152, 154, 156, 158,                
                                                64,  66,  68,  70,  72,  74,  76,  78,
                                                80,  82,  84,  86,  88,  90,  92,  94
                                                    };
        /// <summary>
        /// 目前PR模式指定式型名稱 string *2 setPR
        /// </summary>
        private string curPRi_btnText = "PR#01TYPE路徑型式";
        /// <summary>
        /// 記錄PR64各組指令名稱
        /// </summary>
        public string[][] PR64WriteData =new string[][]
                                         {new string[64],
                                          new string[64]};
        /// <summary>
        /// 4組加減速時間初始化(MultiLanguage)
        /// </summary>
        private string[][] tb_speedwrite_Text =new string[][]
                                                 {new string[]{"200","200","300","500","600","800",
                                                                    "900","1000","1200","1400","1600","2000",
                                                                    "2500","3000","4000","5000"},
                                                  new string[]{ "0","100","200", "300","500","600", 
                                                                    "800","1000","1200", "1500","2000","2300",
                                                                    "2500","3000","4000","5000"},
                                                  new string[]{ "50","10","200","300","500","800",
                                                                    "1000","1200","1500","1800","2000","2200",
                                                                    "2400","2700","3000","3000"}};
        /// <summary>
        /// Rows pair by index: row 0 (seven entries) with row 1, and row 2 (five entries) with row
        /// 3.
        /// </summary>
        private string[][] HomeAndParameter_WriteData = new string[][]{
                    new string[]{"0x030A","0x030C",  "0x08AA","0x08AC","0x08A0","0x08A4","0x08A6"},
                    new string[]{"00000001","00000001","7FFFFFFF","80000001","00000000","00000000","00000000"},
                    new string[]{"0x0306","0x030E","0x0310","0x0700","0x0702"},
                    new string[]{"00000000","00000064","00000014","00000000","00000000"}};

        /// <summary>
        /// 原點 X 語意說明 [MultiLanguage]
        /// </summary>
        private string[] str_homePA04_X = new string[]{"x=0:正轉方向原點復歸LSP當作復歸原點",
                                    "x=1:反轉方向原點復歸LSN當作復歸原點",
                                    "x=2:正轉方向原點復歸ORGP:OFF=>ON做為復歸原點",
                                    "x=3: 反轉方向原點復歸ORGP:OFF=>ON做為復歸原點",
                                    "x=4: 正轉直接尋找z脈波做為復歸原點",
                                    "x=5: 反轉直接尋找z脈波做為復歸原點",
                                    "x=6: 正轉方向原點復歸ORGP:ON=>OFF做為復歸原點",
                                    "x=7: 反轉方向原點復歸ORGP:ON=>OFF做為復歸原點",
                                    "x=8: 直接定義原點以目前位置當作原點"};
        /// <summary>
        /// 原點 Y 語意說明 [MultiLanguage]
        /// </summary>
        private string[] str_homePA04_Y = new string[]{"y=0 : 返回找Z",
                                    "y=1 : 不返回找Z(往前找Z)",
                                    "y=2 : 一律不找Z"};
        /// <summary>
        /// 原點 Z 語意說明[MultiLanguage]
        /// </summary>
        private string[] str_homePA04_Z = new string[]{"遭遇極限時:z=0:顯示錯誤",
                                    "遭遇極限時:z=1:方向反轉"};
        /// <summary>
        /// Type 8 (暫無) 控制屬性物件調整
        /// </summary>
        private int[] GroupNumber=new int[]{29,43,35,28,98,87};
        private int [] PR64_DATA=new int[]{0,1};
        /// <summary> 語言檔路徑 (underpanel 讀取) </summary>
        private string FilePATH;
        /// <summary> 目前路徑剛由驅動器讀寫過: 下一次切換不標記 "*" </summary>
        private bool EntryMatchesDrive;
        /// <summary> 目前路徑編號 (1~63) </summary>
        private int CurrentFocus;
        /// <summary> 參數檔/驅動器的全部參數值 </summary>
        private string[][] allParameterValues;
        /// <summary> 分割動作視窗 </summary>
        internal PRmodeDivision pRmodeDivision;
        /// <summary> 通訊錯誤訊息 </summary>
        private string errMsg;
        /// <summary> PR_32bitDecide_Control2Matrix 的輸出 </summary>
        private string strWRITEDATA, strBIGDATA, strTYPE, strSwitchFigure, strJumpPath;
        /// <summary>
        /// Left-side section buttons and the panels shown under them; each array is filled in the
        /// constructor in matching order.
        /// </summary>
        private Button[] btn_Left, btn_MainSpeedSet;
        private Panel[] panel_Left, panelfocus;
        /// <summary>
        /// tabpage_MainPanel pairs with btn_Left and panelfocus by index.
        /// </summary>
        private TabPage[] tabpage_MainPanel, tabpage_PR64;
        #endregion
        /// <summary>
        /// 構造函數，註冊命令
        /// </summary>
        public PrMode()
            : base("PrMode")
        {
            // InitializeComponent must run first, since every array below refers to controls the
            // designer creates.
            InitializeComponent();
            //---- 按鈕 ----
            this.btn_Left = new Button[] { btn_SpeedSet, btn_OtherParaSet, 
                                           btn_homeSet,  btn_Pr64
                                         };
            
            this.panel_Left = new Panel[]{panel3,panel2,panel1,panel4 };

            this.tabpage_MainPanel = new TabPage[]{
                                    tab_SpeedTimeSet,tabPage1,tabPage2,tabMainPage3                                   
                                        };
            this.panelfocus = new Panel[] { panel_48pen, panel_Parameter, panel_Home, panel6 };

            // Flat buttons with a fixed item size of 0 by 1 make the tab headers almost invisible,
            // so pages are switched only by code, as at the SelectedIndex assignment further down.
            tab_MainPanel.Appearance = TabAppearance.FlatButtons;
            tab_MainPanel.SizeMode = TabSizeMode.Fixed;
            tab_MainPanel.ItemSize = new Size(0, 1);
            tab_MainPanel.DrawMode = TabDrawMode.OwnerDrawFixed;
            
            //----------------------- PR指令禁用按鈕 -----------------
            for ( int i = 0 ; i < 2 ; i++ )
            {
                   // Both rows of PR64WriteData start as "00000000" for all 64 paths.
                   for ( int j = 0 ; j < 64 ; j++ )
                   {
                       PR64WriteData [ i ] [ j ] = "00000000";
                   }
            }
            // Creates buttons for PR#02 through PR#63 (i = 1..62), stacked one designer-button
            // height apart under btn_PR01. For i = 1 the top is btn_PR01.Height - 1 and the text
            // is "[PR#02] T:0".
            for (int i = 1; i < 63; i++)
            {
              
                btn_PR[i] = new MyButton();
                panel4.Controls.Add(btn_PR[i]);
                btn_PR[i].Location = new Point(2 , -1 + btn_PR01.Height * i);
                btn_PR[i].Name = "btn_PR01";
                btn_PR[i].Size = btn_PR01.Size;
                btn_PR[i].TabIndex=13+i;
                // Tag starts at -1 on every generated button.
                btn_PR[i].Tag = -1;
                btn_PR[i].Text = "[PR#"+ (i+1).ToString().PadLeft(2, '0') +"] T:0";
                btn_PR[i].TextAlign = ContentAlignment.MiddleLeft;
                btn_PR[i].UseVisualStyleBackColor = true;
                btn_PR[i].Click +=new EventHandler( btnPRi_showTabPR64_Click);
                btn_PR[i].ImageList = imageList1;
                btn_PR[i].ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
                

            }
            //----------------------- controlItem --------------------
            panel1.Visible=panel2.Visible=panel3.Visible=panel4.Visible=false;
            // With all four panels hidden, each section button moves up by the heights of the
            // hidden panels above it, so the buttons sit together with no gaps.
            btn_OtherParaSet.Top -= panel1.Height;
            btn_SpeedSet.Top   -=  panel1.Height    + panel2.Height;     
            btn_Pr64.Top       -=  panel1.Height    + panel2.Height    + panel3.Height;     

            #region ---------------- 初始化時間/速度設定頁面 --------------
             // Must run before OnLoad, which moves every entry of tb_speedwrite; the boxes are
             // created only here.
             tabMainPanelInitial();
            #endregion ---------------- 初始化時間/速度設定頁面 --------------

            #region ---------------- 初始化時間/速度設定頁面 --------------

                    // Fills every acceleration, delay and speed ComboBox from the default rows of
                    // tb_speedwrite_Text.
                    Initial_add16penACC();

            #endregion
            #region ---------------- 其他參數設定 (頁面) --------------

                    Initial_other();


            #endregion
            #region -------------- 位置設定 (頁面) ---------------------
            // Setting SelectedIndex assumes the designer has already put items in these
            // ComboBoxes; an empty list would throw.
            cb_typechoose.SelectedIndex = 0;
            
            cb_type8_group.SelectedIndex = 0;

                     cb_type8_group_panelADD.SelectedIndex = 0;

                #region ------------ PRi組-點數 ------------
                cb8_bigdata.SelectedIndex = 0;
                #endregion
            #endregion

                // Opens the third page of tab_MainPanel, since the hidden headers leave the user
                // no way to pick a page here.
                tab_MainPanel.SelectedIndex = 2;

                //---------- 新增 -----------
                servoParameterHandler.ParameterReadComplete += new EventHandler ( servoParameterHandler_ParameterReadComplete );
                // Subscribed once in the constructor; the handlers run when the parameter handler
                // reports a finished read, a finished write or a communication error.
                servoParameterHandler.ParameterWriteComplete += new EventHandler ( servoParameterHandler_ParameterWriteComplete );
                servoParameterHandler.ParameterCommunicationError += new EventHandler ( servoParameterHandler_ParameterCommunicationError );
        
        }
        #region --------  兩種字型切換 -------
        /// <summary>
        /// 載入函數。
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Only "Small" and "Big" change the layout; any other saved font value leaves the
            // designer layout as it is.
            switch (GalvoNor.Properties.Settings.Default.CurrentFont)
            {
                case "Small":
                    Font FontSmall2 = new Font("Arial", 8, FontStyle.Bold);
                    // One chained assignment gives every listed button the same bold 8-point Arial
                    // font object.
                    btn_accelerateTime.Font
                        = btn_delayTime.Font=btn_interSpeedSet.Font
                        = button35.Font =button36.Font =button37.Font =button38.Font
                        = button25.Font =button26.Font =button27.Font
                        = btn_division.Font 
                        = btn_typemode.Font 
                        = btn_SpeedSet.Font = btn_OtherParaSet.Font 
                        = btn_homeSet.Font = btn_Pr64.Font
                        = FontSmall2;
                    Font FontSmall = new Font("Arial", 8, FontStyle.Regular);
                    btn_PR01.Font = FontSmall;
                    // Shifts all 48 value boxes 12 pixels left inside their labels, to fit the
                    // smaller font.
                    for (int i = 0; i < tb_speedwrite.Length; i++)
                    {
                        tb_speedwrite[i].Left -= 12;
                    }
                    #region ------------  共同使用  -------------
                    splitContainer1.SplitterDistance += 2;
                    // The chained assignment reads but_READ1_speedtime.Height + 1 first, then
                    // gives all six read/write buttons that height.
                    but_READ1_speedtime.Height = but_WRITE1_speedtime.Height
                        = but_READ2_Parameter.Height = but_WRITE2_Parameter.Height
                        = but_READ3_Home.Height = but_WRITE3_Home.Height
                        = but_READ1_speedtime.Height + 1;
                    btn_division.Height += 2;
                    panel10.Left -= 15;
                    panel10.Width += 15;
                    btn_PR01.Height += 1;
                    // Keeps the 62 generated PR buttons the same height as btn_PR01, which was
                    // just raised by one pixel. Their Top positions stay where the constructor
                    // placed them.
                    for (int i = 1; i < 63; i++)
                    {
                        btn_PR[i].Height = btn_PR01.Height; 
                    }

                    
                    // Top-level ComboBoxes and radio buttons get the small font directly;
                    // containers are searched recursively by underpanel2.
                    for (int i=0;i<this.Controls.Count;i++)
                    {
                        Control control=this.Controls[i];
                        if (control is ComboBox || control is RadioButton)
	                    {
                            control.Font=new Font("Arial",8,FontStyle.Regular);
	                    }
                        else if (control is Panel || control is SplitContainer || control is TabControl || control is TabPage)
                        {
                            underpanel2(control);
                        }
                    }
                    #endregion
                    break;

                case "Big":
                    for (int i = 0; i < tb_speedwrite.Length; i++)
                    {
                        tb_speedwrite[i].Left += 15;
                        tb_speedwrite[i].Font = new Font("Arial", 11, FontStyle.Regular);
                    }
                    // FontSmall is declared in the "Small" section; switch sections share one
                    // scope, so it can be assigned again here.
                    FontSmall = new Font("Arial", 12, FontStyle.Regular);
                    btn_PR01.Font = FontSmall;

                    break;
            }
            // Registers this form's read and update callbacks with the main form's asynchronous
            // communication, after the layout above is finished.
            GlobalVariable.MainForm.AddAsyncCommunication(this, new MainForm.StartCommunicationDelegate(ReadCurrentPrPATH), new MainForm.EndCommunicationDelegate(UpdateCurrentPrPATH));


        }
        /// <summary>
        /// underpanel2 底下的小表格物件
        /// </summary>
        /// <param name="cntl"></param>
        private void underpanel2(Control cntl)
        {
            // Same depth-first walk as underpanel, but it only sets the 8-point font on ComboBoxes
            // and radio buttons.
            for (int i = 0; i < cntl.Controls.Count; i++)
            {
                Control tmps = cntl.Controls[i];

                if (tmps is ComboBox || tmps is RadioButton)
                {
                    tmps.Font = new Font("Arial", 8, FontStyle.Regular);
                }
                else if (tmps is Panel || tmps is SplitContainer || tmps is TabControl || tmps is TabPage)
                {
                    underpanel2(tmps);
                }
            }
        }
#endregion

        /// <summary>
        /// Builds three panels of sixteen labeled text boxes inside panel_48pen, one under each of
        /// the three group buttons, and wires up every box.
        /// </summary>
        private void tabMainPanelInitial()
        {
            this.btn_MainSpeedSet = new Button[]{
                btn_accelerateTime,
                btn_delayTime,
                btn_interSpeedSet
            };

            Panel[] panel_Main = new Panel[3];
            System.Windows.Forms.Label[] Label_Main = new System.Windows.Forms.Label[16];
            // Each row holds the prefix, padding, "PF", the starting number, the unit and the
            // range text. The label for group i, row j shows the start number plus j; for POA this
            // runs from PF49 to PF64.
            string[][] str = new string[][]{
                    new string[]{"POA",                   "                   " ,"PF","49","ms","(1~65500)"},
                    new string[]{"DLY",                   "                  " , "PF", "65", "ms", "(0~32767)"},
                    new string[] { "POV", "                  ", "PF", "33", "r/min", "(1~6000)" } };
                    //1 preACC
                    //2 delayTime
                    //3 speedDIV1

            for (int i = 0; i < 3; i++)
            {
                // Stacks each button 304 pixels (one panel height) plus its own height below the
                // one before it; the last lines of this method restack them 2 pixels apart once
                // the panels are hidden.
                this.btn_MainSpeedSet[i].Top = 304 * i + btn_MainSpeedSet[i].Height * i;
                panel_Main[i] = new Panel();
                this.panel_48pen.Controls.Add(panel_Main[i]);
                panel_Main[i].Width = btn_accelerateTime.Width;
                panel_Main[i].Height = 304;
                panel_Main[i].Top = btn_MainSpeedSet[i].Bottom;
                panel_Main[i].Left = btn_accelerateTime.Left;
  

                for (int j = 0; j != 16; j++)
                {
                    // Label_Main is reused for every group, so it only holds the last group's
                    // labels. Each label stays owned by its panel.
                    Label_Main[j] = new Label();
                    tb_speedwrite[i * 16 + j] = new TextBox();
                    panel_Main[i].Controls.Add(Label_Main[j]);
                    Label_Main[j].Width = btn_accelerateTime.Width - 3;
                    // For i = 0, j = 0 the text reads "POA01", padding, "PF49", then "ms" and
                    // "(1~65500)"; for j = 15 the number becomes PF64.
                    Label_Main[j].Text = str[i][0] + (j + 1).ToString().PadLeft(2, '0') + str[i][1] + str[i][2]
                        + ((Convert.ToInt16(str[i][3]) + j).ToString()) + "    " + str[i][4] + "    " + str[i][5];
                    Label_Main[j].Height = 18;
                    Label_Main[j].BorderStyle = BorderStyle.FixedSingle;
                    Label_Main[j].Top = (Label_Main[j].Height + 1) * j;
                    Label_Main[j].Left = btn_accelerateTime.Left;

                    // The text box is the label's only child control, which
                    // Speedtime_Control2Matrix depends on when it reads Controls[0].
                    Label_Main[j].Controls.Add(tb_speedwrite[i * 16 + j]);
                    tb_speedwrite[i * 16 + j].Text = tb_speedwrite_Text[i][j];
                    tb_speedwrite[i * 16 + j].ForeColor = Color.Red;
                    tb_speedwrite[i * 16 + j].Left = 50;
                    tb_speedwrite[i * 16 + j].Width = 50;
                    tb_speedwrite[i * 16 + j].MaxLength = 5;
                    // Tag keeps the group number (0, 1 or 2) as a string, so handlers can tell
                    // which row of tb_speedwrite_Text a box belongs to.
                    tb_speedwrite[i * 16 + j].Tag = i.ToString();

                    tb_speedwrite[i * 16 + j].TextChanged +=new EventHandler(ColorChange_TextChanged);
                    tb_speedwrite[i * 16 + j].KeyPress +=new KeyPressEventHandler(NumberOnly_KeyPress);
                    tb_speedwrite[i * 16 + j].Validating += new System.ComponentModel.CancelEventHandler(tb_Validating);
                }
                // Panels start hidden; btn_MainSpeedSet_Click opens and closes them.
                panel_Main[i].Visible = false;
            }
                btn_delayTime.Top = btn_accelerateTime.Bottom + 2;
                btn_interSpeedSet.Top = btn_delayTime.Bottom + 2;
        }
        /// <summary>
        /// 初始化ComboBox和四組速度相同
        /// </summary>
        private void Initial_add16penACC()
        {
            // Every ComboBox in a list receives sixteen items built from the matching row of
            // tb_speedwrite_Text, e.g. "POA01: 200 (PF49)". Selection resets to the first item.
            ComboBox[] cbo_acc = new ComboBox[]{cb1_16PenACC, cb1_16PenDEC,     cb2_16PenACC, cb2_16PenDEC,
                                                cbA_16PenACC, cbA_16PenDEC,     cb_PL_ACC, cb_NL_ACC,
                                                 cb_SPL_ACC, cb_SNL_ACC,     cb_OVF_ACC, cb_STP_ACC,
                                                 cb_Home_ACC,cb_Home_DEC };
            ComboBox[] cbo_dly = new ComboBox[] { cb1_16PenDLY, cb2_16PenDLY, cb7_16PenDLY, cb8_16PenDLY, 
                                                cbA_16PenDLY, cb_Home_DLY };
            ComboBox[] cbo_spe = new ComboBox[] { cb2_16PenSPD, cbA_16PenSPD };
            foreach (ComboBox cbo in cbo_acc)
            {
                cbo.Items.Clear();
                for (int j = 0; j < 16; j++)
                {
                    // The item number j + 1 and the PF number 49 + j are shown side by side, so
                    // POA16 maps to PF64.
                    cbo.Items.Add("POA" + (j + 1).ToString().PadLeft(2, '0') + ": " + tb_speedwrite_Text[0][j] + " (PF" + (49+j) + ")");
                }
                cbo.SelectedIndex = 0;
            }
            foreach (ComboBox cbo in cbo_dly)
            {
                cbo.Items.Clear();
                for (int j = 0; j < 16; j++)
                {
                    cbo.Items.Add("DLY" + (j + 1).ToString().PadLeft(2, '0') + ": " + tb_speedwrite_Text[1][j] + " (PF" + (65 + j) + ")");
                }
                cbo.SelectedIndex = 0;
            }
            foreach (ComboBox cbo in cbo_spe)
            {
                cbo.Items.Clear();
                for (int j = 0; j < 16; j++)
                {
                    cbo.Items.Add("SPD" + (j + 1).ToString().PadLeft(2, '0') + ": " + tb_speedwrite_Text[2][j] + " (PF" + (33 + j) +")");
                }
                cbo.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// 依照type選取acc,dly
        /// </summary>
        /// <param name="index1"></param>
        private void Initial_add16penACC(int index1)
        {
            // Reloads only one family of ComboBoxes; index1 is 1-based: 1 selects the limit and
            // stop list, 2 the home list, 3 the group lists.
            ComboBox[][] cbo_acc = new ComboBox[][]{
                new ComboBox[]{cb_PL_ACC, cb_NL_ACC,     cb_SPL_ACC, cb_SNL_ACC,     cb_OVF_ACC, cb_STP_ACC},
                new ComboBox[]{cb_Home_ACC,cb_Home_DEC},
                new ComboBox[]{cb1_16PenACC, cb1_16PenDEC,     cb2_16PenACC, cb2_16PenDEC,cbA_16PenACC, cbA_16PenDEC }};
            ComboBox[][] cbo_dly = new ComboBox[][] {
                new ComboBox[] { },new ComboBox[] {cb_Home_DLY}, new ComboBox[] { cb1_16PenDLY, cb2_16PenDLY, cb7_16PenDLY, cb8_16PenDLY, cbA_16PenDLY }};
            ComboBox[][] cbo_spe = new ComboBox[][] { new ComboBox[] { }, new ComboBox[] { }, new ComboBox[] { cb2_16PenSPD, cbA_16PenSPD } };
           // Moves to a 0-based index; any value outside 1 to 3 falls through and changes nothing.
           index1--;
            // For index1 = 2, this refills cb_Home_ACC, cb_Home_DEC and cb_Home_DLY, and no speed
            // lists, since that speed entry is empty.
            if (index1 >= 0 && index1 < 3)
            {
                foreach (ComboBox cbo in cbo_acc[index1])
                {
                    cbo.Items.Clear();
                    for (int j = 0; j < 16; j++)
                    {
                        cbo.Items.Add("POA" + (j + 1).ToString().PadLeft(2, '0') + ": " + tb_speedwrite_Text[0][j] + " (PF" + (49 + j) + ")");
                    }
                    cbo.SelectedIndex = 0;
                }
                foreach (ComboBox cbo in cbo_dly[index1])
                {
                    cbo.Items.Clear();
                    for (int j = 0; j < 16; j++)
                    {
                        cbo.Items.Add("DLY" + (j + 1).ToString().PadLeft(2, '0') + ": " + tb_speedwrite_Text[1][j] + " (PF" + (65 + j) + ")");
                    }
                    cbo.SelectedIndex = 0;
                }
                foreach (ComboBox cbo in cbo_spe[index1])
                {
                    cbo.Items.Clear();
                    for (int j = 0; j < 16; j++)
                    {
                        cbo.Items.Add("SPD" + (j + 1).ToString().PadLeft(2, '0') + ": " + tb_speedwrite_Text[2][j] + " (PF" + (33 + j) + ")");
                    }
                    cbo.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// 初始化其他參數設定頁面
        /// </summary>
        private void Initial_other()
        {
                #region  ------------- 原點回歸 ----------------

                    // cb_Home_PRi starts with "0" while cb7_bigdata starts with "PR#00"; both then
                    // add PR#01 through PR#63, giving 64 items each.
                    cb_Home_PRi.Items.Add("0");
                    cb7_bigdata.Items.Add("PR#00");
                     for ( int j = 1 ; j <= 63 ; j++ )
                     {
                         // The "0#" format pads to two digits, so 5 becomes "PR#05".
                         cb7_bigdata.Items.Add("PR#"+j.ToString("0#"));
                         cb_Home_PRi.Items.Add("PR#" + j.ToString("0#"));
                     }
                    cb7_bigdata.SelectedIndex = 0;
                    cb_Home_PRi.SelectedIndex = 0;

                #endregion

                     //-----------PA0-增益(PR) page1-------- Addition setting
                     for (int j = 1; j <= GroupNumber[0]; j++)
                     {
                         // Adds 01 through 29 (GroupNumber[0]), then the four extra numbers below,
                         // giving 33 items in each list.
                         cb_type8_number.Items.Add(j.ToString().PadLeft(2, '0'));
                         cb_type8_number_panelADD.Items.Add(j.ToString().PadLeft(2, '0'));
                     }
                     cb_type8_number.Items.Add("39");
                     cb_type8_number.Items.Add("40");
                     cb_type8_number.Items.Add("42");
                     cb_type8_number.Items.Add("43");
                     cb_type8_number.SelectedIndex = 0;
                  
                     cb_type8_number_panelADD.Items.Add("39");
                     cb_type8_number_panelADD.Items.Add("40");
                     cb_type8_number_panelADD.Items.Add("42");
                     cb_type8_number_panelADD.Items.Add("43");
                     cb_type8_number_panelADD.SelectedIndex = 0;

                #region ----------- 輸出信號 -----------

                     // The eight output-signal lists each get "無" plus PR#51 through PR#63,
                     // fourteen items, with "無" selected.
                     ComboBox[] cb_out = new ComboBox[] { cb_EV1_ON, cb_EV2_ON, cb_EV3_ON, cb_EV4_ON, 
                                                    cb_EV1_OFF, cb_EV2_OFF, cb_EV3_OFF, cb_EV4_OFF };
                     foreach ( ComboBox cbo in cb_out )
                     {
                         cbo.Items.Clear();
                          cbo.Items.Add("無");
                         for (int j = 51; j <= 63; j++)
                         {
                             cbo.Items.Add("PR#" + j.ToString("0#"));
                         }
                         cbo.SelectedIndex = 0;
                     }

                #endregion

                     //-------- 原點回歸屬性(cb) --------
                     cb_homePA04_X.Items.AddRange(str_homePA04_X);
                     cb_homePA04_Y.Items.AddRange(str_homePA04_Y);
                     cb_homePA04_Z.Items.AddRange(str_homePA04_Z);
                     // The chained assignment selects the first item in all three home-return
                     // lists.
                     cb_homePA04_X.SelectedIndex = cb_homePA04_Y.SelectedIndex = cb_homePA04_Z.SelectedIndex = 0;
        }

        /// <summary>
        /// 4組時間、速度所優點控制方式
        /// </summary>
        /// <param name="sender">tsbtn_SpeedWrite1_Click。。。</param>
        /// <param name="e">null</param>
        #region -------  4組加減速時間按鈕切換可讀寫值 ---------
        private void btn_MainSpeedSet_Click(object sender, EventArgs e)
        {
            int index = 0;
            int j = 0;
            // Finds which of the three group buttons was clicked; if the sender is none of them,
            // index stays 0 and the first panel toggles.
            for (int i = 0; i < btn_MainSpeedSet.Length; i++)
            {
                if (btn_MainSpeedSet[i] == sender)
                {
                    index = i;
                }
            }

            // Expects panel_48pen's Panel children to be exactly the three group panels, in
            // creation order; a fourth Panel child would index past btn_MainSpeedSet and throw.
            for (int i = 0; i < panel_48pen.Controls.Count; i++)
            {
                Control control = panel_48pen.Controls[i];
                if (control is Panel)
                {
                    if (j == index)
                    {
                        control.Visible = !control.Visible;
                    }
                    // A visible panel sits just below its button; a hidden one is placed at top 0.
                    control.Top = Convert.ToInt16(control.Visible) * btn_MainSpeedSet[j].Bottom;
                    if (j < 2)
                    {
                        // Each following button sits 2 pixels below the button before it, plus the
                        // panel height if that panel is open. For example, a bottom of 20 with its
                        // panel open places the next button at 20 + 304 + 2 = 326.
                        btn_MainSpeedSet[j + 1].Top = btn_MainSpeedSet[j].Bottom + Convert.ToInt16(control.Visible) * control.Height + 2;
                    }
                    j++;
                }
            }
        }
        #endregion

        private void panel_48pen_Leave(object sender, EventArgs e)
        {
            // Leaving the speed panel copies every edited box back into tb_speedwrite_Text, so
            // ComboBox lists rebuilt later show the new values.
            Speedtime_Control2Matrix();

        }
        /// <summary>
        /// <para>色彩變更，顯示正在編輯</para>
        /// <para>目的:初始化</para>
        /// <list type="bullet"> <para>變數名稱修改原本的foreach </para> </list>
        /// </summary>
        #region -------  時間速度 { 控制項 > 矩陣 } ---------
        private void Speedtime_Control2Matrix()
        {
            // j counts the labels across all panels in order, so it runs from 0 to 47 and matches
            // the i*16+j layout made by tabMainPanelInitial.
            int j = -1;
            for (int i = 0; i < panel_48pen.Controls.Count; i++)
            {
                Control control = panel_48pen.Controls[i];
                if (control is Panel)
                {
                    for (int m = 0; m < control.Controls.Count; m++)
                    {
                        Control c2 = control.Controls[m];
                        if (c2 is Label)
                        {
                            j++;
                            Control c3 = c2.Controls[0];
                            // j / 16 picks the row and j % 16 the entry; e.g. j = 17 writes row 1,
                            // entry 1, the DLY02 value.
                            tb_speedwrite_Text[j / 16][j % 16] = c3.Text;
                        }
                    }
                }
            }
        }
        #endregion
}
}
