/*
 * Builds the parameter list form's working state in one fixed order, with nothing loaded from a
 * file yet. It first sets up the group symbols, per-group parameter counts, hidden-group names and
 * UI text. It then sizes per-group arrays, empty-string value slots and change-flag bit arrays
 * from those counts, and fills fixed lookup tables of Parameter pairs sorted by topic. Last, it
 * hooks printing, an inline value editor, a helper panel and a PopManager around the tab control.
 * The registerEvents flag decides whether the print, panel-visibility and value-change handlers
 * are attached.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;




using CustomPopManager;
#endregion

namespace GalvoNor.FunctionDlg
{
    //參數列表
    partial class ParameterListForm : FunctionForm
    {
        //建構者Begin ----------------------------------------------------------------|
        //建構者l
        public ParameterListForm(bool registerEvents)
            : base("ParameterListForm")
        {
            // The position in this array is the group index used by every per-group array below,
            // so index 0 is "PA" and index 7 is "PH".
            ParameterGroupSymbols = new string[] { "PA", "PB", "PC", "PD", "PE", "PF", "PG", "PH" };

            // Only the outer array of four is created; each inner array starts null until
            // something assigns it.
            cbGroupItems = new string[4][];

            // Parameter count per group, in the same order as ParameterGroupSymbols: PA has 45
            // slots, PB 30, PE 15. The loops below use these counts to size settingValues,
            // tempSettingValues and parameterChangedFlags, so changing a count resizes that
            // group's storage.
            ParameterNumbers = new int[] { 45, 30, 45, 30, 15, 35, 50, 50 };

            // Labels for the four hidden groups PE to PH, each written as symbol, colon, then a
            // short Chinese description.
            HideParameterGroupNames = new string[] { "PE:測試開發使用", "PF:隱藏內部參數", "PG:隱藏馬達參數", "PH:隱藏測試機參數" };

            // Four rows of four hidden-group labels. Rows 0 and 1 list PE to PH. Rows 2 and 3 list
            // only PG and PH and pad the last two cells with empty strings, because a rectangular
            // array needs every row to have the same length.
            HideParaGroNames_Matrix = new string[,]
                            { 
                                {"PE:測試開發使用","PF:隱藏內部參數","PG:隱藏馬達參數","PH:隱藏測試機參數"},
                                {"PE:測試開發使用","PF:隱藏內部參數","PG:隱藏馬達參數","PH:隱藏測試機參數"},
                                {"PG:隱藏馬達參數","PH:隱藏測試機參數","",""},
                                {"PG:隱藏馬達參數","PH:隱藏測試機參數","",""}
                            };

            // Chinese UI text kept in fields: table column headers, then messages about reading a
            // parameter file (header mismatch, repeated entries, hex or decimal format errors,
            // out-of-range values, missing content, blank cells), and failures to start Excel or
            // Word.
            strParameter = "參數";
            strSymbol = "簡稱";
            strDescription = "說明";
            strSetValue = "設定值";
            strInitialValue = "初始值";
            strUnit = "單位";
            strRange = "範圍";
            strNotCyvalorFile = "這不是範例驅動器的參數檔!";
            strReadEnd = "參數檔讀取完成!";
            strReadFailed = "參數檔讀取失敗!";
            strFilePath = "參數檔案路徑 ==>";
            strStartRead = "開始讀取...";
            strException = "產生例外訊息 ==>";
            strHeadetInfoNotMatch = "無法成功開啟參數檔，因為標頭檔內容不一致!";
            strParameterRepeat = "此參數重複出現! (PS:一律以第一次出現為準!)";
            strHexFormatFalse = "設定值格式不正確!16進位參數設定值的格式必須是0xNNNN(N:為0-9或A-F的字元)";
            strDecFormatFalse = "設定值格式不正確或是設定值太大或太小!";
            strParameterOverRange = "設定值超出範圍，將自動設成出廠預設值!";
            strParameterLack = "參數檔的內容不完整!";
            strExcelNotExe = "Excel不能被啟動!可能電腦並未安裝Office。";
            strBuildExcelSheetFailed = "無法建立Excel的工作頁!";
            strCellBlankSpace = "儲存格內容是空白的，將自動設成出廠預設值!";
            strWordNotExe = "Word不能被啟動!可能電腦並未安裝Office。";

            // Only the outer arrays are allocated here, one slot per group. Their inner arrays are
            // not created anywhere in this constructor.
            Symbols = new string[TotalParameterGroupNumber][];
            Address = new string[TotalParameterGroupNumber][];
            Descriptions = new string[TotalParameterGroupNumber][];
            InitialValues = new string[TotalParameterGroupNumber][];
            Units = new string[TotalParameterGroupNumber][];
            Ranges = new string[TotalParameterGroupNumber][];
            Word = new string[TotalParameterGroupNumber][];
            parameterAttributeFlags = new BitArray[TotalParameterGroupNumber];
            // This runs before the arrays below, which are sized from the group count it reads.
            initializeParameterSettings();
            // These two are created after initializeParameterSettings. The loop below fills one
            // string array per group for each of them.
            settingValues = new string[TotalParameterGroupNumber][];
            tempSettingValues = new string[TotalParameterGroupNumber][];

            parameterFileName = "";
            titleName = "";

            // Each group gets its own BitArray further down, sized to that group's parameter
            // count.
            parameterChangedFlags = new BitArray[TotalParameterGroupNumber];

            // These start as empty lists so message codes can be added later without null checks.
            listOpenMsgCode = new List<int>();
            listCompareMsgCode = new List<int>();

            //取得總群組數
            basicParameterGroupNumber = NormalParaGroNum_m[(int)GlobalVariable.ServoType] + OtherRelatedParaGroNum[(int)GlobalVariable.ServoType];

            // Starts empty, and the page counter starts at 1. The print handlers use them only
            // when registerEvents is true.
            printParameters = new List<Parameter>();
            currentPrintPageNumber = 1;

            // Must come before Add_cbGroup_Item and before the later use of printDialog1,
            // printPreviewDialog1, excelTable1 and tabControl1.
            InitializeComponent();
            Add_cbGroup_Item();

            // Adds up the counts of the first NormalParameterGroupNumber groups. If that number
            // were 4, the total would be 45 + 30 + 45 + 30 = 150.
            normalParameterSum = 0;
            for (int i = 0; i < NormalParameterGroupNumber; i++)            
                normalParameterSum += ParameterNumbers[i];            

            // new BitArray(n) starts with every bit false, so each group begins with no parameter
            // marked as changed. For example, group PE gets 15 bits.
            for (int i = 0; i < TotalParameterGroupNumber; i++)                            
                parameterChangedFlags[i] = new BitArray(ParameterNumbers[i]);            

            //初始化參數值
            for (int i = 0; i < TotalParameterGroupNumber; i++)
            {
                // Both arrays of a group have the same length, ParameterNumbers[i], so a given
                // slot index means the same parameter in the saved values and in the temporary
                // values.
                settingValues[i] = new string[ParameterNumbers[i]];
                tempSettingValues[i] = new string[ParameterNumbers[i]];

                for (int j = 0; j < ParameterNumbers[i]; j++)
                {
                    // Every slot starts as an empty string rather than null, so code that reads an
                    // unfilled slot gets "".
                    settingValues[i][j] = "";
                    tempSettingValues[i][j] = "";
                }
            }    

            //規劃特殊範圍的索引值
            TorqueParameters = new Parameter[2][];
            // Each Parameter is built from two integers. In these tables the first integer only
            // ranges from 0 to 3.
            TorqueParameters[0] = new Parameter[]
                {
                    new Parameter(0, 0), new Parameter(0, 4), new Parameter(2, 4), new Parameter(2, 5), 
                    new Parameter(2, 6), new Parameter(2, 7), new Parameter(2, 8), new Parameter(2, 9),
                    new Parameter(2, 10), new Parameter(2, 11), new Parameter(2, 12), new Parameter(2, 24), 
                    new Parameter(2, 25), new Parameter(2, 26), new Parameter(2, 34)
                };
            // This second variant holds exactly the same fifteen pairs as variant 0.
            TorqueParameters[1] = new Parameter[]
                {
                    new Parameter(0, 0), new Parameter(0, 4), new Parameter(2, 4), new Parameter(2, 5), 
                    new Parameter(2, 6), new Parameter(2, 7), new Parameter(2, 8), new Parameter(2, 9),
                    new Parameter(2, 10), new Parameter(2, 11), new Parameter(2, 12), new Parameter(2, 24), 
                    new Parameter(2, 25), new Parameter(2, 26), new Parameter(2, 34)
                };

            // A single table with no variant index, unlike the torque, position, suppress, gain,
            // I/O pin and other tables.
            VelocityParameters = new Parameter[]
                {
                    new Parameter(0,0), new Parameter(0,4), new Parameter(0,13), new Parameter(1,17), new Parameter(2,4), 
                    new Parameter(2,5), new Parameter(2,6), new Parameter(2,7), new Parameter(2,8), new Parameter(2,9),
                    new Parameter(2,10), new Parameter(2,11), new Parameter(2,24), new Parameter(2,25), 
                    new Parameter(2, 26), new Parameter(2, 34)
                };

            PositionParameters = new Parameter[2][];
            PositionParameters[0] = new Parameter[]
                {
                    new Parameter(0,0), new Parameter(0,3), new Parameter(0,4), new Parameter(0,5), new Parameter(0,6), 
                    new Parameter(0,12), new Parameter(0,13), new Parameter(0,14), new Parameter(0,15), new Parameter(0,16),
                    new Parameter(0,17), new Parameter(0,18), new Parameter(0,19), new Parameter(0,20), new Parameter(0,21),
                    new Parameter(0,22), new Parameter(0,23), new Parameter(0,24), new Parameter(0,25), new Parameter(0,26),
                    new Parameter(0,27), new Parameter(0,28), new Parameter(0,29), new Parameter(0,30), new Parameter(0,31),
                    new Parameter(0,32), new Parameter(0,33), new Parameter(0,34), new Parameter(0,35), new Parameter(0,36),
                    new Parameter(0,37), new Parameter(0,38), 
                    new Parameter(2,24), new Parameter(2,31), new Parameter(2,32), new Parameter(2, 33)
                };
            // Variant 1 matches variant 0 except that it leaves out the pairs (0,30) through
            // (0,37). That gives 28 entries instead of 36.
            PositionParameters[1] = new Parameter[]
                {
                    new Parameter(0,0), new Parameter(0,3), new Parameter(0,4), new Parameter(0,5), new Parameter(0,6), 
                    new Parameter(0,12), new Parameter(0,13), new Parameter(0,14), new Parameter(0,15), new Parameter(0,16),
                    new Parameter(0,17), new Parameter(0,18), new Parameter(0,19), new Parameter(0,20), new Parameter(0,21),
                    new Parameter(0,22), new Parameter(0,23), new Parameter(0,24), new Parameter(0,25), new Parameter(0,26),
                    new Parameter(0,27), new Parameter(0,28), new Parameter(0,29), new Parameter(0,38), 
                    new Parameter(2,24), new Parameter(2,31), new Parameter(2,32), new Parameter(2, 33)
                };

            SuppressParameters = new Parameter[2][];
            SuppressParameters[0] = new Parameter[]
                {
                    new Parameter(1,0), new Parameter(1,1), new Parameter(1,2), new Parameter(1,3), 
                    new Parameter(1,18), new Parameter(1,20), new Parameter(1,21), 
                    new Parameter(2,0), new Parameter(2,1), new Parameter(2,2), new Parameter(3,16)
                };

            // Variant 1 keeps everything in variant 0 and adds (1,19), (1,22) and (1,24) through
            // (1,37). That gives 27 entries instead of 11.
            SuppressParameters[1] = new Parameter[]
                {
                    new Parameter(1,0), new Parameter(1,1), new Parameter(1,2), new Parameter(1,3), 
                    new Parameter(1,18), new Parameter(1,19), new Parameter(1,20), new Parameter(1,21), 
                    new Parameter(1,22), new Parameter(1,24), new Parameter(1,25), new Parameter(1,26),
                    new Parameter(1,27), new Parameter(1,28), new Parameter(1,29), new Parameter(1,30),
                    new Parameter(1,31), new Parameter(1,32), new Parameter(1,33), new Parameter(1,34),
                    new Parameter(1,35), new Parameter(1,36), new Parameter(1,37),
                    new Parameter(2,0), new Parameter(2,1), new Parameter(2,2), new Parameter(3,16)
                };

            GainParameters = new Parameter[2][];
            GainParameters[0] = new Parameter[]
                {
                    new Parameter(0,1), 
                    new Parameter(1,4), new Parameter(1,6), new Parameter(1,7), new Parameter(1,8), 
                    new Parameter(1,9), new Parameter(1,10), new Parameter(1,11), new Parameter(1,12),
                    new Parameter(1,13), new Parameter(1,14), new Parameter(1,15), new Parameter(1,16)
                };

            // Variant 1 adds (0,2) and (1,23) to the thirteen entries of variant 0.
            GainParameters[1] = new Parameter[]
                {
                    new Parameter(0,1), new Parameter(0,2), 
                    new Parameter(1,4), new Parameter(1,6), new Parameter(1,7), new Parameter(1,8), 
                    new Parameter(1,9), new Parameter(1,10), new Parameter(1,11), new Parameter(1,12),
                    new Parameter(1,13), new Parameter(1,14), new Parameter(1,15), new Parameter(1,16),
                    new Parameter(1,23)
                };

            IOPinParameters = new Parameter[2][];
            IOPinParameters[0] = new Parameter[]
                {
                    new Parameter(0,11), 
                    new Parameter(2,15), new Parameter(2,16),
                    new Parameter(3,0), new Parameter(3,1), new Parameter(3,2), new Parameter(3,3),
                    new Parameter(3,4), new Parameter(3,5), new Parameter(3,6), new Parameter(3,7),
                    new Parameter(3,8), new Parameter(3,9), new Parameter(3,10), new Parameter(3,11),
                    new Parameter(3,12), new Parameter(3,13), new Parameter(3,14), new Parameter(3,15),
                    new Parameter(3,16), new Parameter(3,17), new Parameter(3,18), new Parameter(3,19)
                };

            // Variant 1 repeats all of variant 0 and appends (3,20) through (3,26).
            IOPinParameters[1] = new Parameter[]
                {
                    new Parameter(0,11), 
                    new Parameter(2,15), new Parameter(2,16),
                    new Parameter(3,0), new Parameter(3,1), new Parameter(3,2), new Parameter(3,3),
                    new Parameter(3,4), new Parameter(3,5), new Parameter(3,6), new Parameter(3,7),
                    new Parameter(3,8), new Parameter(3,9), new Parameter(3,10), new Parameter(3,11),
                    new Parameter(3,12), new Parameter(3,13), new Parameter(3,14), new Parameter(3,15),
                    new Parameter(3,16), new Parameter(3,17), new Parameter(3,18), new Parameter(3,19),
                    new Parameter(3,20), new Parameter(3,21), new Parameter(3,22), new Parameter(3,23),
                    new Parameter(3,24), new Parameter(3,25), new Parameter(3,26)
                };

            // Like the monitor, auto-notch, close-loop and gantry tables, this is one flat array
            // shared by every case.
            CommunicationParameters = new Parameter[]
                {
                    new Parameter(2, 19), new Parameter(2, 20), new Parameter(2, 21), new Parameter(2, 22)
                };

            MonitorParameters = new Parameter[]
                {
                    new Parameter(2, 13), new Parameter(2, 23), new Parameter(2, 27), new Parameter(2, 28),
                    new Parameter(2, 29), new Parameter(2, 30)
                };

            OtherParameters = new Parameter[2][];
            OtherParameters[0] = new Parameter[]
            {
                new Parameter(0, 39), new Parameter(0, 41), new Parameter(1, 5), new Parameter(1, 13), 
                new Parameter(2, 14), 
                new Parameter(2, 17), new Parameter(2, 18), new Parameter(3, 19)
            };

            // Variant 1 is variant 0 without the (2,14) entry.
            OtherParameters[1] = new Parameter[]
            {
                new Parameter(0, 39), new Parameter(0, 41), new Parameter(1, 5), new Parameter(1, 13), 
                new Parameter(2, 17), new Parameter(2, 18), new Parameter(3, 19)
            };

            // Several pairs here also appear in SuppressParameters and GainParameters. A pair can
            // belong to more than one topic table.
            AutoNotchParameters = new Parameter[] 
            {
                new Parameter(1, 0), new Parameter(1, 1), new Parameter(1, 2),
                new Parameter(1, 7), new Parameter(1, 20), new Parameter(1, 21),
                new Parameter(1, 24), new Parameter(1, 25), new Parameter(1, 26)
            };

            // Overlaps with the torque, velocity, gain and position tables, for example the pair
            // (0,0).
            CloseLoopParameters = new Parameter[]
            {
                new Parameter(0, 0), new Parameter(0, 1), new Parameter(0, 2),
                new Parameter(0, 12), new Parameter(0, 24), new Parameter(0, 25),
                new Parameter(0, 26)
            };

            // Every entry here is in group 0.
            GantryParameters = new Parameter[]
            {
                new Parameter(0, 2), new Parameter(0, 5), new Parameter(0, 12),
                new Parameter(0, 13), new Parameter(0, 23), new Parameter(0, 24),
                new Parameter(0, 25)
            };

            //小冊子設定
            infoHeader = new string[(int)eSubBookType.Num][];

            // Each sub-book type gets three short digit strings, stored in the slot matching its
            // eSubBookType value.
            infoHeader[(int)eSubBookType.eP0] = new string[] { "38", "806", "218" };
            infoHeader[(int)eSubBookType.eP1] = new string[] { "19", "116", "824" };
            infoHeader[(int)eSubBookType.eP2] = new string[] { "39", "976", "008" };
            infoHeader[(int)eSubBookType.eP3] = new string[] { "11", "181", "848" };
            infoHeader[(int)eSubBookType.eP4] = new string[] { "52", "370", "727" };

            infoHeader[(int)eSubBookType.A] = new string[] { "22", "174", "558" };
            infoHeader[(int)eSubBookType.E] = new string[] { "19", "543", "435" };
            infoHeader[(int)eSubBookType.F] = new string[] { "10", "979", "450" };
            infoHeader[(int)eSubBookType.G] = new string[] { "19", "848", "212" };
            infoHeader[(int)eSubBookType.H] = new string[] { "37", "532", "351" };

            infoHeader[(int)eSubBookType.U] = new string[] { "58", "358", "353" };

            // The print dialog and the preview dialog share the same PrintDocument. Printing and
            // previewing therefore go through the same BeginPrint, PrintPage and EndPrint
            // handlers.
            printDialog1.Document = PrintDocument;

            printPreviewDialog1.Document = PrintDocument;

            //registerEvents 是用來區分是不是用複製的View，如果是U介面將不加EVENT
            if (registerEvents)
            {
                // The three print handlers are attached only when registerEvents is true. With
                // false, the document is still assigned to both dialogs but has none of these
                // handlers.
                PrintDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(PrintDocument_BeginPrint);

                PrintDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(PrintDocument_PrintPage);

                PrintDocument.EndPrint += new System.Drawing.Printing.PrintEventHandler(PrintDocument_EndPrint);
            }            

            // Wraps the ParameterCommunication method in a delegate and stores it in a field for
            // later calls.
            parameterCommunicationDelegate = new ParameterCommunicationDelegate(ParameterCommunication);

            // Read after InitializeComponent, so it captures the form caption as it stands at that
            // moment.
            titleName = this.Text;
                                    
            // The inline editor panel starts hidden. It becomes a child of excelTable1, so it is
            // placed relative to that table and not to the form.
            settingValuePanel = new Panel();
            settingValuePanel.Visible = false;
            settingValuePanel.BackColor = Color.White;

            // Without this handler, showing or hiding the panel triggers no response from this
            // form.
            if (registerEvents)
                settingValuePanel.VisibleChanged += new EventHandler(settingValuePanel_VisibleChanged);

            excelTable1.Controls.Add(settingValuePanel);
            
            // The text box receives this form as its constructor argument.
            settingValueTextBox = new SetValueTextBox(this);
            // The width is copied from the panel once, here. The left and right anchors set on the
            // next line then let the text box stretch or shrink as the panel's width changes.
            settingValueTextBox.Width = settingValuePanel.Width;
            settingValueTextBox.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
            settingValueTextBox.BackColor = Color.White;

            // Edits made in the text box reach settingValueTextBox_ParameterChanged only when this
            // handler is attached.
            if (registerEvents)
                settingValueTextBox.ParameterChanged += new EventHandler(settingValueTextBox_ParameterChanged);

            settingValuePanel.Controls.Add(settingValueTextBox);

            // The helper panel starts hidden. It is added directly to the form and then brought to
            // the front of the form's controls, so it sits above them when shown.
            smallHelper = new SDAControl.MessagePanel();
            smallHelper.Text = "小幫手";            
            smallHelper.Font = new Font("Arial", 10F, FontStyle.Bold);
            smallHelper.MessageFont = new Font("Courier New", 9.75F, FontStyle.Bold);  
            smallHelper.Visible = false;
            Controls.Add(smallHelper);
            smallHelper.BringToFront();

            #region PopManager
            // tabControl1 is removed from the form's controls before being handed, together with
            // this form, to PopManagerInformation.
            this.Controls.Remove(tabControl1);

            // Create the PopManager.
            PopManager.PopManagerInformation PMinfo = 
                new PopManager.PopManagerInformation(this, tabControl1);
            // Title text and image for the PopManager are set on the information object before the
            // PopManager is built from it.
            PMinfo.Text = "訊息視窗";
            PMinfo.Image = GalvoNor.Properties.Resources.EditTableHS;


            // After the PopManager is created, its two z-order properties are set to 0 for the
            // control and 1 for the pop panel.
            popManager = new PopManager(PMinfo);            
            popManager.ZorderControl = 0;
            popManager.ZorderPopPanel = 1;
            #endregion
        }
    }
}
