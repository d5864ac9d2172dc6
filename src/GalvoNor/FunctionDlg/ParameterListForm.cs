using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SDAClass;
using SDAControl;
using System.Drawing.Printing;
using CustomPopManager;
using System.Resources;

namespace GalvoNor.FunctionDlg
{
    /// <summary>
    /// 参数列表 FORM。
    /// </summary>
    internal partial class ParameterListForm : FunctionForm
    {
        #region 界面控件
        /// <summary>
        /// Designer container. It is disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripButton tbOpenParameterFile;
        private ToolStripButton tbSaveParameterFile;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tbReadAllParameter;
        private ToolStripButton tbWriteParameters;
        private ToolStripButton tbCompareParameter;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton tbPrintAllParameter;
        private ToolStripButton tbPreviewPrintAllParameter;
        private ToolStripButton tbPrintDifferentParameter;
        private ToolStripButton tbPreviewPrintDifferentParameter;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel toolStripStatusLabel2;
        private ToolStripStatusLabel toolStripStatusLabel3;
        private ToolStripStatusLabel toolStripStatusLabel4;
        private ToolStripStatusLabel toolStripStatusLabel5;
        private ToolStripStatusLabel toolStripStatusLabel6;
        private ToolStripStatusLabel toolStripStatusLabel7;
        private Label label1;
        private Label label2;
        private ComboBox cbGroup;
        private CheckBox ckSmallHelper;
        private SDAControl.ExcelTable excelTable1;
        private ImageList imageList1;
        private Panel panel1;
        private Button btnReadAllParameter;
        private Button btnWriteSingleParameter;
        private Button btnWriteParameters;
        private Button btnRefreshInitialValue;
        private Button btnClose;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TextBox tbOpenFileMessage;
        private TabPage tabPage2;
        private TextBox tbCompareMessage;
        /// <summary>
        /// Disposed explicitly in Dispose rather than through components.
        /// </summary>
        private PrintDialog printDialog1;
        /// <summary>
        /// Disposed explicitly in Dispose together with printDialog1.
        /// </summary>
        private PrintPreviewDialog printPreviewDialog1;
        private Timer timer1;
        private ToolStripButton tbNewParameterFile;
        #endregion

        #region 私有定义
        private const Int32 PARAM_INDEX_VELOCITY = 4;

        /// <summary>
        /// Static, so one counter is shared by every instance of this form. It keeps its value when
        /// the form is closed and opened again.
        /// </summary>
        static Int64 timesCount = 0;

        private const Int32 HideParameterGroupNumber_1 = 1;
        private const Int32 HideParameterGroupNumber_2 = 3;

        /// <summary>
        /// 打印文件。
        /// </summary>
        private static PrintDocument PrintDocument = new PrintDocument();

        /// <summary>
        /// Jagged string array; each row may have its own length.
        /// </summary>
        private string[][] cbGroupItems;

        private string _pa43;

        /// <summary>
        /// 普通参数所包含的组数。
        /// </summary>
        private static Int32 NormalParameterGroupNumber;
        /// <summary>
        /// Static like the other group-count fields, so its contents outlive any one form instance.
        /// </summary>
        private static Int32[] NormalParaGroNum_m = { 4, 4, 6, 5 };

        /// <summary>
        /// 其他相关参数所包含的组数。
        /// </summary>
        private static Int32[] OtherRelatedParaGroNum = { 9, 9, 12, 9 };
        /// <summary>
        /// 第1套隐藏参数第一组包含的参数数量。
        /// </summary>
        private static Int32[] HideParaGroNum1_Matrix = { 1, 1, 1, 1 };
        /// <summary>
        /// 第2套隐藏参数第一组包含的参数数量。
        /// </summary>
        private static Int32[] HideParaGroNum2_Matrix = { 3, 3, 1, 1 };

        /// <summary>
        /// 参数组总数。
        /// </summary>
        private static Int32 TotalParameterGroupNumber;

        /// <summary>
        /// 组名称名头。
        /// </summary>
        private readonly string[] ParameterGroupSymbols;

        /// <summary>
        /// 参数个数。
        /// </summary>
        private Int32[] ParameterNumbers;

        /// <summary>
        /// 隐藏参数组名。
        /// </summary>
        private readonly string[] HideParameterGroupNames;

        /// <summary>
        /// 隐藏参数组名的集合。
        /// </summary>
        private readonly string[,] HideParaGroNames_Matrix;

        /// <summary>
        /// get_StringFromResource( "strParameter" )。
        /// </summary>
        private string strParameter;

        /// <summary>
        /// get_StringFromResource( "strSymbol" )。
        /// </summary>
        private string strSymbol;

        /// <summary>
        /// get_StringFromResource( "strDescription" )。
        /// </summary>
        private string strDescription;

        /// <summary>
        /// get_StringFromResource( "strSetValue" )。
        /// </summary>
        private string strSetValue;

        /// <summary>
        /// get_StringFromResource( "strInitialValue" )。
        /// </summary>
        private string strInitialValue;

        /// <summary>
        /// get_StringFromResource( "strUnit" )。
        /// </summary>
        private string strUnit;

        /// <summary>
        /// get_StringFromResource( "strRange" )。
        /// </summary>
        private string strRange;

        /// <summary>
        /// strNotCyvalorFile = get_StringFromResource( "strNotCyvalorFile" )。
        /// </summary>
        private string strNotCyvalorFile;

        /// <summary>
        /// strReadEnd = get_StringFromResource( "strReadEnd" )。
        /// </summary>
        private string strReadEnd;

        /// <summary>
        /// strReadFailed = get_StringFromResource( "strReadFailed" )。
        /// </summary>
        private string strReadFailed;

        /// <summary>
        /// 文件存储路径。strFilePath = get_StringFromResource( "strFilePath" )。
        /// </summary>
        private string strFilePath;

        /// <summary>
        /// strStartRead = get_StringFromResource( "strStartRead" )。
        /// </summary>
        private string strStartRead;

        /// <summary>
        /// strException = get_StringFromResource( "strException" )。
        /// </summary>
        private string strException;

        /// <summary>
        /// strHeadetInfoNotMatch = get_StringFromResource( "strHeadetInfoNotMatch" )。
        /// </summary>
        private string strHeadetInfoNotMatch;

        /// <summary>
        /// strParameterRepeat = get_StringFromResource( "strParameterRepeat" )。
        /// </summary>
        private string strParameterRepeat;

        /// <summary>
        /// strHexFormatFalse = get_StringFromResource( "strHexFormatFalse" )。
        /// </summary>
        private string strHexFormatFalse;

        /// <summary>
        /// strDecFormatFalse = get_StringFromResource( "strDecFormatFalse" )。
        /// </summary>
        private string strDecFormatFalse;

        /// <summary>
        /// strParameterOverRange = get_StringFromResource( "strParameterOverRange" )。
        /// </summary>
        private string strParameterOverRange;

        /// <summary>
        /// strParameterLack = get_StringFromResource( "strParameterLack" )。
        /// </summary>
        private string strParameterLack;

        /// <summary>
        /// 提示未安装Excel。strExcelNotExe = get_StringFromResource( "strExcelNotExe" )。
        /// </summary>
        private string strExcelNotExe;

        /// <summary>
        /// strBuildExcelSheetFailed = get_StringFromResource( "strBuildExcelSheetFailed" )。
        /// </summary>
        private string strBuildExcelSheetFailed;

        /// <summary>
        /// strCellBlankSpace = get_StringFromResource( "strCellBlankSpace" )。
        /// </summary>
        private string strCellBlankSpace;

        /// <summary>
        /// 未安装word。strWordNotExe = get_StringFromResource( "strWordNotExe" )。
        /// </summary>
        private string strWordNotExe;

        /// <summary>
        /// Jagged array: each row can hold a different number of entries, so the length of every
        /// row must be read separately rather than taken from the first row.
        /// </summary>
        private string[][] Symbols;

        private string[][] Address;

        private string[][] Descriptions;

        /// <summary>
        /// Jagged like Symbols; rows may differ in length.
        /// </summary>
        private string[][] InitialValues;

        private string[][] Units;

        private string[][] Ranges;

        private string[][] Word;

        /// <summary>
        /// 参数信息描述。
        /// </summary>
        private Parameter[] CommunicationParameters;

        /// <summary>
        /// IO端子设定的参数列表。
        /// </summary>
        private Parameter[][] IOPinParameters;

        /// <summary>
        /// 速度控制增益参数列表。
        /// </summary>
        private Parameter[] VelocityParameters;

        /// <summary>
        /// 转矩 参数。
        /// </summary>
        private Parameter[][] TorqueParameters;

        /// <summary>
        /// 位置  参数。
        /// </summary>
        private Parameter[][] PositionParameters;

        /// <summary>
        /// 制振设定相关参数。
        /// </summary>
        private Parameter[][] SuppressParameters;

        /// <summary>
        /// 增益切换相关参数。
        /// </summary>
        private Parameter[][] GainParameters;

        /// <summary>
        /// monitor参数。
        /// </summary>
        private Parameter[] MonitorParameters;

        /// <summary>
        /// 其他相关参数。
        /// </summary>
        private Parameter[][] OtherParameters;

        // Vibration Setting 
        /// <summary>
        /// 自动抑制参数。
        /// </summary>
        private Parameter[] AutoNotchParameters;

        /// <summary>
        /// 半闭环参数。
        /// </summary>
        private Parameter[] CloseLoopParameters;

        /// <summary>
        /// 同步参数。
        /// </summary>
        private Parameter[] GantryParameters;

        /// <summary>
        /// 参数数组集合（代表伺服控制器的参数属性集合）。
        /// </summary>
        private BitArray[] parameterAttributeFlags;

        /// <summary>
        /// 当前参数组的索引。根据这个找到当前要读取的参数。
        /// </summary>
        private Int32 curParGroupIndex;

        /// <summary>
        /// 参数值的二维数组集（伺服控制器的参数值集合）。
        /// </summary>
        private string[][] settingValues;

        /// <summary>
        /// 参数的临时值集合。
        /// </summary>
        private string[][] tempSettingValues;

        /// <summary>
        /// 带路径的文件名。
        /// </summary>
        private string parameterFileName;

        /// <summary>
        /// 窗口标题。
        /// </summary>
        private string titleName;

        /// <summary>
        /// 参数文件是否存在。
        /// </summary>
        private bool hasParameterFile;

        private Int32 pa42;

        /// <summary>
        /// 参数属性标志符。
        /// </summary>
        private BitArray[] parameterChangedFlags;

        /// <summary>
        /// settingValueTextBox的Panel.
        /// </summary>
        private Panel settingValuePanel;

        /// <summary>
        /// settingValuePanel中的SetValueTextBox.
        /// </summary>
        private SetValueTextBox settingValueTextBox;

        /// <summary>
        /// 小助手面板。
        /// </summary>
        private SDAControl.MessagePanel smallHelper;

        /// <summary>
        /// popManager.
        /// </summary>
        private PopManager popManager;

        /// <summary>
        /// listOpenMsgCode。
        /// </summary>
        private List<Int32> listOpenMsgCode;

        /// <summary>
        /// listCompareMsgCode。
        /// </summary>
        private List<Int32> listCompareMsgCode;

        /// <summary>
        /// infoHeader.
        /// </summary>
        private string[][] infoHeader;

        /// <summary>
        /// normalParameterSum
        /// </summary>
        private Int32 normalParameterSum;

        /// <summary>
        /// 普通使用参数的参数组个数。
        /// </summary>
        private Int32 basicParameterGroupNumber;

        /// <summary>
        /// 是否对用户显示第1套隐藏参数。
        /// </summary>
        private bool bShowHideParameter1; // Hide for users


        /// <summary>
        /// 是否对用户显示第2套隐藏参数。
        /// </summary>
        private bool bShowHideParameter2; // Hide for users

        /// <summary>
        /// Print文档的参数。
        /// </summary>
        private List<Parameter> printParameters = new List<Parameter>();

        /// <summary>
        /// 打印参数的Print Preview窗口是否显示。
        /// </summary>
        private bool bPreviewPrint = false;

        /// <summary>
        /// 当前打印窗口打印时所在的页码。
        /// </summary>
        private Int32 currentPrintPageNumber = 0;

        /// <summary>
        ///  当前打印窗口打印时对应参数的索引号。
        /// </summary>
        private Int32 currentPrintParameterIndex;

        /// <summary>
        /// 通讯方式
        /// </summary>
        CommunicationType communicationType = CommunicationType.None;

        /// <summary>
        /// A BeginInvoke made through this field has to be finished with EndInvoke on this same
        /// delegate instance, using the IAsyncResult kept in asyncResult. Replacing the field while
        /// a call is pending loses the instance that must end it.
        /// </summary>
        private ParameterCommunicationDelegate parameterCommunicationDelegate;

        /// <summary>
        /// 异步调用返回值
        /// </summary>
        private IAsyncResult asyncResult = null; // 异步调用返回值

        /// <summary>
        /// 通讯时的错误信息。
        /// </summary>
        private string errMsg;

        private EventHandler parameterReadComplete;
        private EventHandler parameterWriteComplete;
        private EventHandler parameterCommunicationError;
        #endregion



        #region 构造函数


        /// <summary>
        /// Cleans up the components container and the two print dialogs. Managed objects are
        /// released only when disposing is true; on the finalizer path (disposing false) other
        /// managed objects may already be finalized and must not be touched.
        /// </summary>
        protected override void Dispose( Boolean disposing )
        {
            // Container built by the designer. It can be null when no designer component was ever
            // added to it, so it is checked before use.
            if ( disposing && components != null ) components.Dispose();
            // The print dialogs are disposed by hand here, apart from the components container,
            // and only on the managed path for the same reason as above.
            if ( disposing )
            {
                // Disposing a dialog frees its own resources only; the PrintDocument it refers to
                // is a static field shared by every instance of this form and is not disposed
                // here.
                printDialog1.Dispose();
                printPreviewDialog1.Dispose();
            }
            // The base class runs last, so the window handle and child controls are still alive
            // while the fields above are released.
            base.Dispose( disposing );
        }
        #endregion
    }
}
