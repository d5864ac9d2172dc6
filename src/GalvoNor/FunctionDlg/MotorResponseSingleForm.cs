/*
 * Captures motor response data from a servo drive through a chain of command steps and plots the
 * result as a figure. Start encodes the selected channel items into a hex string and runs
 * RetrieveData asynchronously through a delegate. timer1 polls that call on the UI thread and
 * either starts the next step or, once bRetrieveFinished is set, turns CH_data_matrix into scaled
 * series. The worker and the UI share process, Channel_Number, readDataNum, CH_data_matrix and
 * errMsg. A new step is started only after EndInvoke has returned for the previous one. Stop, form
 * close, a finished capture and a failed step each end in Initial, which resets that state and
 * stops the timer.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using System.Drawing;

namespace GalvoNor.FunctionDlg
{
	/// <summary>
	/// 此為馬達響應圖單一擷取視窗類別
	/// </summary>

	public class MotorResponseSingleForm : SDAPlotForm.PlotForm, IFunctionForm
	{
		#region 元件

		/// <summary>
		/// Owns toolTip1 and timer1, so disposing it in Dispose also disposes those two.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnIncreaseSampling;
		private System.Windows.Forms.TrackBar trackBar1;
		private System.Windows.Forms.Button btnDecreaseSampling;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label labSampling;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.Panel panelCh1;
		private System.Windows.Forms.ComboBox cbRetrieveItem1;
		private EUControl.ColorComboBox ccbLineColor1;
		private System.Windows.Forms.Label labColor1;
		private System.Windows.Forms.Label labItem1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.CheckBox ckDoubleBuffer;
		private System.Windows.Forms.Panel panelCh2;
		private System.Windows.Forms.Label labColor2;
		private System.Windows.Forms.Label labItem2;
		private EUControl.ColorComboBox ccbLineColor2;
		private System.Windows.Forms.ComboBox cbRetrieveItem2;
		private System.Windows.Forms.Panel panelCh3;
		private System.Windows.Forms.Label labColor3;
		private System.Windows.Forms.Label labItem3;
		private EUControl.ColorComboBox ccbLineColor3;
		private System.Windows.Forms.ComboBox cbRetrieveItem3;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown nudTriggerValue;
		private System.Windows.Forms.ComboBox cbTriggerType;
		private System.Windows.Forms.CheckBox ckMergeChannel;
		private System.Windows.Forms.Panel panelCh4;
		private System.Windows.Forms.Label labColor4;
		private System.Windows.Forms.Label labItem4;
		private EUControl.ColorComboBox ccbLineColor4;
		private System.Windows.Forms.ComboBox cbRetrieveItem4;

		#endregion

		#region 欄位

		/// <summary>
		/// Matches the signature of RetrieveData, so BeginInvoke can run one capture step off the
		/// UI thread and EndInvoke can return its success flag.
		/// </summary>
		private delegate bool RetrieveDataDelegate(string item, int triggerType, int triggerValue, bool bDoubleBuffer, int sampling);

		/// <summary>
		/// Samples per channel buffer. SDA uses this length, and SDH and SDAP use it or twice it.
		/// The timer's plot length must match whichever length step 6 allocates.
		/// </summary>
		private static readonly int BUF_SIZE_SDA = 512;
		private static readonly int BUF_SIZE_SDB = 256;

		/// <summary>
		/// Two hex characters per channel slot: eight characters when four channels are visible,
		/// four otherwise. RetrieveData and timer1_Tick both count slots as ChannelItem.Length / 2.
		/// </summary>
		private string ChannelItem;

		private System.Drawing.Bitmap bmpStartPush;
		private System.Drawing.Bitmap bmpStartPop;
		private System.Drawing.Bitmap bmpStopPush;
		private System.Drawing.Bitmap bmpStopPop;

		/// <summary>
		/// True from a successful start until Initial or stop. It blocks a second start and decides
		/// whether ContinuingCommunicationFlagIsSet disables the buttons.
		/// </summary>
		private bool bBtnStartPush;
		/// <summary>
		/// Starts true, so pressing stop before any capture returns at once.
		/// </summary>
		private bool bBtnStopPush = true;

		private CustomPopManager.PopManager popManager;

		/// <summary>
		/// Created once in the constructor and reused for every BeginInvoke and EndInvoke pair.
		/// </summary>
		private RetrieveDataDelegate retrieveDataDelegate;
		/// <summary>
		/// Null whenever no step is pending. Stop and close test it before calling EndInvoke.
		/// </summary>
		private IAsyncResult asyncResult;

		/// <summary>
		/// Current step of RetrieveData, from 0 to 8. Any other value makes RetrieveData return
		/// false.
		/// </summary>
		private int process;
		private bool bRetrieveFinished;
		/// <summary>
		/// Samples already stored for the current channel. It also picks the block sub-command in
		/// step 8.
		/// </summary>
		private int readDataNum;
		private int[] data_ch1;
		private int[] data_ch2;
		/// <summary>
		/// One sample buffer per channel slot, allocated in step 6: two rows on SDA and SDB, four
		/// on SDH and SDAP. Row Di lines up with slot Di of ChannelItem.
		/// </summary>
		private int[][] CH_data_matrix;
		/// <summary>
		/// Slot being read in steps 7 and 8. It only moves forward until Initial sets it back to 0.
		/// </summary>
		private int Channel_Number;

		/// <summary>
		/// Indexed by the same slot number as ChannelItem, so the plot loop can read the selection
		/// and the line color of slot Di.
		/// </summary>
		private ComboBox[] cbChannelItem;
		private EUControl.ColorComboBox[] ChannelColor;

		/// <summary>
		/// Zero-based row into DSPDefine.ChannelUserScales, set by step 0 and used when the values
		/// are scaled for the plot.
		/// </summary>
		private int indexDriverType;

		/// <summary>
		/// Number of entries the item drop-downs rebuild with. The Shift handler switches it
		/// between 28 and the full table length.
		/// </summary>
		private int RetrieveItem_Display_Size = 28;

		/// <summary>
		/// Default texts that LanguageChanged may replace. They are used for the sampling label and
		/// the axis captions.
		/// </summary>
		private string strSampling = "取樣時間";
		private string strTime = "時間";
		private string strValue = "數值";
		private string strResponse = "響應圖";

		/// <summary>
		/// Written by the worker through the out argument of each Communication call, and shown by
		/// the tick handler when a step returns false.
		/// </summary>
		private string errMsg = "";

		#endregion

		#region Dispose

		/// <summary>
		/// The four button bitmaps are disposed here, so they must be set in the constructor before
		/// the form is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			if (disposing)
			{
				bmpStartPop.Dispose();
				bmpStartPush.Dispose();
				bmpStopPop.Dispose();
				bmpStopPush.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region InitializeComponent

		/// <summary>
		/// Builds the layout. Every control sits on panel1, which the constructor later hands to
		/// the PopManager. The four item combos share one DropDown handler, and timer1 ticks every
		/// 1 ms to poll the pending step.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MotorResponseSingleForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.panelCh4 = new System.Windows.Forms.Panel();
			this.labColor4 = new System.Windows.Forms.Label();
			this.labItem4 = new System.Windows.Forms.Label();
			this.ccbLineColor4 = new EUControl.ColorComboBox();
			this.cbRetrieveItem4 = new System.Windows.Forms.ComboBox();
			this.ckMergeChannel = new System.Windows.Forms.CheckBox();
			this.panelCh3 = new System.Windows.Forms.Panel();
			this.labColor3 = new System.Windows.Forms.Label();
			this.labItem3 = new System.Windows.Forms.Label();
			this.ccbLineColor3 = new EUControl.ColorComboBox();
			this.cbRetrieveItem3 = new System.Windows.Forms.ComboBox();
			this.panelCh2 = new System.Windows.Forms.Panel();
			this.labColor2 = new System.Windows.Forms.Label();
			this.labItem2 = new System.Windows.Forms.Label();
			this.ccbLineColor2 = new EUControl.ColorComboBox();
			this.cbRetrieveItem2 = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.nudTriggerValue = new System.Windows.Forms.NumericUpDown();
			this.cbTriggerType = new System.Windows.Forms.ComboBox();
			this.ckDoubleBuffer = new System.Windows.Forms.CheckBox();
			this.btnStop = new System.Windows.Forms.Button();
			this.btnStart = new System.Windows.Forms.Button();
			this.panel3 = new System.Windows.Forms.Panel();
			this.labSampling = new System.Windows.Forms.Label();
			this.btnDecreaseSampling = new System.Windows.Forms.Button();
			this.btnIncreaseSampling = new System.Windows.Forms.Button();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.panelCh1 = new System.Windows.Forms.Panel();
			this.labColor1 = new System.Windows.Forms.Label();
			this.labItem1 = new System.Windows.Forms.Label();
			this.ccbLineColor1 = new EUControl.ColorComboBox();
			this.cbRetrieveItem1 = new System.Windows.Forms.ComboBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.windowLatticeContainer.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panelCh4.SuspendLayout();
			this.panelCh3.SuspendLayout();
			this.panelCh2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudTriggerValue)).BeginInit();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			this.panel2.SuspendLayout();
			this.panelCh1.SuspendLayout();
			this.SuspendLayout();
			//
			// windowLatticeContainer
			//
			this.windowLatticeContainer.Controls.Add(this.panel1);
			this.windowLatticeContainer.Location = new System.Drawing.Point(0, 73);
			this.windowLatticeContainer.Size = new System.Drawing.Size(492, 493);
			//
			// tabStrip1
			//
			this.tabStrip1.Size = new System.Drawing.Size(492, 24);
			//
			// panel1
			//
			this.panel1.AutoScroll = true;
			this.panel1.BackColor = System.Drawing.Color.FromArgb(80, 45, 60);
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.panelCh4);
			this.panel1.Controls.Add(this.ckMergeChannel);
			this.panel1.Controls.Add(this.panelCh3);
			this.panel1.Controls.Add(this.panelCh2);
			this.panel1.Controls.Add(this.label7);
			this.panel1.Controls.Add(this.label5);
			this.panel1.Controls.Add(this.label4);
			this.panel1.Controls.Add(this.nudTriggerValue);
			this.panel1.Controls.Add(this.cbTriggerType);
			this.panel1.Controls.Add(this.ckDoubleBuffer);
			this.panel1.Controls.Add(this.btnStop);
			this.panel1.Controls.Add(this.btnStart);
			this.panel1.Controls.Add(this.panel3);
			this.panel1.Controls.Add(this.btnDecreaseSampling);
			this.panel1.Controls.Add(this.btnIncreaseSampling);
			this.panel1.Controls.Add(this.trackBar1);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Controls.Add(this.panelCh1);
			this.panel1.Location = new System.Drawing.Point(12, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(377, 500);
			this.panel1.TabIndex = 1;
			//
			// panelCh4
			//
			this.panelCh4.BackColor = System.Drawing.Color.Gray;
			this.panelCh4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelCh4.Controls.Add(this.labColor4);
			this.panelCh4.Controls.Add(this.labItem4);
			this.panelCh4.Controls.Add(this.ccbLineColor4);
			this.panelCh4.Controls.Add(this.cbRetrieveItem4);
			this.panelCh4.Location = new System.Drawing.Point(15, 336);
			this.panelCh4.Name = "panelCh4";
			this.panelCh4.Size = new System.Drawing.Size(342, 70);
			this.panelCh4.TabIndex = 14;
			//
			// labColor4
			//
			this.labColor4.Location = new System.Drawing.Point(3, 37);
			this.labColor4.Name = "labColor4";
			this.labColor4.Size = new System.Drawing.Size(77, 20);
			this.labColor4.TabIndex = 2;
			this.labColor4.Tag = "SeriesColor";
			this.labColor4.Text = "線條顏色:";
			this.labColor4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// labItem4
			//
			this.labItem4.Location = new System.Drawing.Point(3, 11);
			this.labItem4.Name = "labItem4";
			this.labItem4.Size = new System.Drawing.Size(77, 20);
			this.labItem4.TabIndex = 0;
			this.labItem4.Tag = "RetrieveItem";
			this.labItem4.Text = "擷取項目:";
			this.labItem4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// ccbLineColor4
			//
			this.ccbLineColor4.BackColor = System.Drawing.Color.FromArgb(0, 64, 0);
			this.ccbLineColor4.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.ccbLineColor4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ccbLineColor4.FormattingEnabled = true;
			this.ccbLineColor4.Location = new System.Drawing.Point(86, 34);
			this.ccbLineColor4.Name = "ccbLineColor4";
			this.ccbLineColor4.Size = new System.Drawing.Size(119, 23);
			this.ccbLineColor4.TabIndex = 3;
			//
			// cbRetrieveItem4
			//
			this.cbRetrieveItem4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbRetrieveItem4.Font = new System.Drawing.Font("新細明體", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
			this.cbRetrieveItem4.FormattingEnabled = true;
			this.cbRetrieveItem4.IntegralHeight = false;
			this.cbRetrieveItem4.Location = new System.Drawing.Point(86, 8);
			this.cbRetrieveItem4.MaxDropDownItems = 20;
			this.cbRetrieveItem4.Name = "cbRetrieveItem4";
			this.cbRetrieveItem4.Size = new System.Drawing.Size(235, 21);
			this.cbRetrieveItem4.TabIndex = 1;
			this.cbRetrieveItem4.DropDown += new System.EventHandler(this.cbRetrieveItem_DropDown);
			//
			// ckMergeChannel
			//
			this.ckMergeChannel.AutoSize = true;
			this.ckMergeChannel.ForeColor = System.Drawing.Color.White;
			this.ckMergeChannel.Location = new System.Drawing.Point(15, 110);
			this.ckMergeChannel.Name = "ckMergeChannel";
			this.ckMergeChannel.Size = new System.Drawing.Size(72, 16);
			this.ckMergeChannel.TabIndex = 13;
			this.ckMergeChannel.Tag = "MergeChannel";
			this.ckMergeChannel.Text = "合併通道";
			this.ckMergeChannel.UseVisualStyleBackColor = true;
			//
			// panelCh3
			//
			this.panelCh3.BackColor = System.Drawing.Color.LightGray;
			this.panelCh3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelCh3.Controls.Add(this.labColor3);
			this.panelCh3.Controls.Add(this.labItem3);
			this.panelCh3.Controls.Add(this.ccbLineColor3);
			this.panelCh3.Controls.Add(this.cbRetrieveItem3);
			this.panelCh3.Location = new System.Drawing.Point(15, 268);
			this.panelCh3.Name = "panelCh3";
			this.panelCh3.Size = new System.Drawing.Size(342, 70);
			this.panelCh3.TabIndex = 6;
			//
			// labColor3
			//
			this.labColor3.Location = new System.Drawing.Point(3, 37);
			this.labColor3.Name = "labColor3";
			this.labColor3.Size = new System.Drawing.Size(77, 20);
			this.labColor3.TabIndex = 2;
			this.labColor3.Tag = "SeriesColor";
			this.labColor3.Text = "線條顏色:";
			this.labColor3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// labItem3
			//
			this.labItem3.Location = new System.Drawing.Point(3, 11);
			this.labItem3.Name = "labItem3";
			this.labItem3.Size = new System.Drawing.Size(77, 20);
			this.labItem3.TabIndex = 0;
			this.labItem3.Tag = "RetrieveItem";
			this.labItem3.Text = "擷取項目:";
			this.labItem3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// ccbLineColor3
			//
			this.ccbLineColor3.BackColor = System.Drawing.Color.FromArgb(255, 128, 0);
			this.ccbLineColor3.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.ccbLineColor3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ccbLineColor3.FormattingEnabled = true;
			this.ccbLineColor3.Location = new System.Drawing.Point(86, 34);
			this.ccbLineColor3.Name = "ccbLineColor3";
			this.ccbLineColor3.Size = new System.Drawing.Size(119, 23);
			this.ccbLineColor3.TabIndex = 3;
			//
			// cbRetrieveItem3
			//
			this.cbRetrieveItem3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbRetrieveItem3.Font = new System.Drawing.Font("新細明體", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
			this.cbRetrieveItem3.FormattingEnabled = true;
			this.cbRetrieveItem3.IntegralHeight = false;
			this.cbRetrieveItem3.Location = new System.Drawing.Point(86, 8);
			this.cbRetrieveItem3.MaxDropDownItems = 20;
			this.cbRetrieveItem3.Name = "cbRetrieveItem3";
			this.cbRetrieveItem3.Size = new System.Drawing.Size(235, 21);
			this.cbRetrieveItem3.TabIndex = 1;
			this.cbRetrieveItem3.DropDown += new System.EventHandler(this.cbRetrieveItem_DropDown);
			//
			// panelCh2
			//
			this.panelCh2.BackColor = System.Drawing.Color.Gray;
			this.panelCh2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelCh2.Controls.Add(this.labColor2);
			this.panelCh2.Controls.Add(this.labItem2);
			this.panelCh2.Controls.Add(this.ccbLineColor2);
			this.panelCh2.Controls.Add(this.cbRetrieveItem2);
			this.panelCh2.Location = new System.Drawing.Point(15, 200);
			this.panelCh2.Name = "panelCh2";
			this.panelCh2.Size = new System.Drawing.Size(342, 70);
			this.panelCh2.TabIndex = 6;
			//
			// labColor2
			//
			this.labColor2.Location = new System.Drawing.Point(3, 37);
			this.labColor2.Name = "labColor2";
			this.labColor2.Size = new System.Drawing.Size(77, 20);
			this.labColor2.TabIndex = 2;
			this.labColor2.Tag = "SeriesColor";
			this.labColor2.Text = "線條顏色:";
			this.labColor2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// labItem2
			//
			this.labItem2.Location = new System.Drawing.Point(3, 11);
			this.labItem2.Name = "labItem2";
			this.labItem2.Size = new System.Drawing.Size(77, 20);
			this.labItem2.TabIndex = 0;
			this.labItem2.Tag = "RetrieveItem";
			this.labItem2.Text = "擷取項目:";
			this.labItem2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// ccbLineColor2
			//
			this.ccbLineColor2.BackColor = System.Drawing.Color.FromArgb(20, 20, 80);
			this.ccbLineColor2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.ccbLineColor2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ccbLineColor2.FormattingEnabled = true;
			this.ccbLineColor2.Location = new System.Drawing.Point(86, 34);
			this.ccbLineColor2.Name = "ccbLineColor2";
			this.ccbLineColor2.Size = new System.Drawing.Size(119, 23);
			this.ccbLineColor2.TabIndex = 3;
			//
			// cbRetrieveItem2
			//
			this.cbRetrieveItem2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbRetrieveItem2.Font = new System.Drawing.Font("新細明體", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
			this.cbRetrieveItem2.FormattingEnabled = true;
			this.cbRetrieveItem2.IntegralHeight = false;
			this.cbRetrieveItem2.Location = new System.Drawing.Point(86, 8);
			this.cbRetrieveItem2.MaxDropDownItems = 20;
			this.cbRetrieveItem2.Name = "cbRetrieveItem2";
			this.cbRetrieveItem2.Size = new System.Drawing.Size(235, 21);
			this.cbRetrieveItem2.TabIndex = 1;
			this.cbRetrieveItem2.DropDown += new System.EventHandler(this.cbRetrieveItem_DropDown);
			//
			// label7
			//
			this.label7.AutoSize = true;
			this.label7.ForeColor = System.Drawing.Color.White;
			this.label7.Location = new System.Drawing.Point(224, 463);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(24, 12);
			this.label7.TabIndex = 12;
			this.label7.Text = "rpm";
			//
			// label5
			//
			this.label5.AutoSize = true;
			this.label5.ForeColor = System.Drawing.Color.White;
			this.label5.Location = new System.Drawing.Point(31, 463);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(56, 12);
			this.label5.TabIndex = 10;
			this.label5.Tag = "TriggerValue";
			this.label5.Text = "觸發數值:";
			//
			// label4
			//
			this.label4.AutoSize = true;
			this.label4.ForeColor = System.Drawing.Color.White;
			this.label4.Location = new System.Drawing.Point(31, 437);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(56, 12);
			this.label4.TabIndex = 8;
			this.label4.Tag = "TriggerMethod";
			this.label4.Text = "觸發條件:";
			//
			// nudTriggerValue
			//
			this.nudTriggerValue.BackColor = System.Drawing.Color.LightGray;
			this.nudTriggerValue.Enabled = false;
			this.nudTriggerValue.Location = new System.Drawing.Point(129, 461);
			this.nudTriggerValue.Maximum = new decimal(new int[] { 5000, 0, 0, 0 });
			this.nudTriggerValue.Minimum = new decimal(new int[] { 5000, 0, 0, -2147483648 });
			this.nudTriggerValue.Name = "nudTriggerValue";
			this.nudTriggerValue.Size = new System.Drawing.Size(89, 22);
			this.nudTriggerValue.TabIndex = 11;
			this.nudTriggerValue.Value = new decimal(new int[] { 20, 0, 0, 0 });
			//
			// cbTriggerType
			//
			this.cbTriggerType.BackColor = System.Drawing.Color.LightGray;
			this.cbTriggerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTriggerType.FormattingEnabled = true;
			this.cbTriggerType.Items.AddRange(new object[] {
				"立即觸發",
				"上緣觸發",
				"下緣觸發"});
			this.cbTriggerType.Location = new System.Drawing.Point(129, 434);
			this.cbTriggerType.Name = "cbTriggerType";
			this.cbTriggerType.Size = new System.Drawing.Size(119, 20);
			this.cbTriggerType.TabIndex = 9;
			this.cbTriggerType.SelectedIndexChanged += new System.EventHandler(this.cbTriggerType_SelectedIndexChanged);
			//
			// ckDoubleBuffer
			//
			this.ckDoubleBuffer.AutoSize = true;
			this.ckDoubleBuffer.ForeColor = System.Drawing.Color.White;
			this.ckDoubleBuffer.Location = new System.Drawing.Point(15, 414);
			this.ckDoubleBuffer.Name = "ckDoubleBuffer";
			this.ckDoubleBuffer.Size = new System.Drawing.Size(108, 16);
			this.ckDoubleBuffer.TabIndex = 7;
			this.ckDoubleBuffer.Tag = "DoubleBuffer";
			this.ckDoubleBuffer.Text = "擷取雙倍資料量";
			this.toolTip1.SetToolTip(this.ckDoubleBuffer, "是否要將擷取的資料量變為雙倍。");
			this.ckDoubleBuffer.UseVisualStyleBackColor = true;
			this.ckDoubleBuffer.Visible = false;
			//
			// btnStop
			//
			this.btnStop.BackColor = System.Drawing.Color.FromArgb(80, 60, 100);
			this.btnStop.Location = new System.Drawing.Point(186, 94);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new System.Drawing.Size(32, 32);
			this.btnStop.TabIndex = 4;
			this.toolTip1.SetToolTip(this.btnStop, "停止擷取。");
			this.btnStop.UseVisualStyleBackColor = false;
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			//
			// btnStart
			//
			this.btnStart.BackColor = System.Drawing.Color.FromArgb(80, 60, 100);
			this.btnStart.Location = new System.Drawing.Point(155, 94);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(32, 32);
			this.btnStart.TabIndex = 3;
			this.toolTip1.SetToolTip(this.btnStart, "開始擷取。");
			this.btnStart.UseVisualStyleBackColor = false;
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			//
			// panel3
			//
			this.panel3.Controls.Add(this.labSampling);
			this.panel3.Location = new System.Drawing.Point(99, 68);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(176, 23);
			this.panel3.TabIndex = 4;
			//
			// labSampling
			//
			this.labSampling.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labSampling.ForeColor = System.Drawing.Color.White;
			this.labSampling.Location = new System.Drawing.Point(0, 0);
			this.labSampling.Name = "labSampling";
			this.labSampling.Size = new System.Drawing.Size(176, 23);
			this.labSampling.TabIndex = 0;
			this.labSampling.Text = "取樣時間 = 0.1 ms";
			this.labSampling.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// btnDecreaseSampling
			//
			this.btnDecreaseSampling.BackColor = System.Drawing.Color.FromArgb(80, 60, 100);
			this.btnDecreaseSampling.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnDecreaseSampling.BackgroundImage")));
			this.btnDecreaseSampling.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.btnDecreaseSampling.Location = new System.Drawing.Point(73, 39);
			this.btnDecreaseSampling.Name = "btnDecreaseSampling";
			this.btnDecreaseSampling.Size = new System.Drawing.Size(24, 23);
			this.btnDecreaseSampling.TabIndex = 0;
			this.toolTip1.SetToolTip(this.btnDecreaseSampling, "減少取樣時間。");
			this.btnDecreaseSampling.UseVisualStyleBackColor = false;
			this.btnDecreaseSampling.Click += new System.EventHandler(this.btnDecreaseSampling_Click);
			//
			// btnIncreaseSampling
			//
			this.btnIncreaseSampling.BackColor = System.Drawing.Color.FromArgb(80, 60, 100);
			this.btnIncreaseSampling.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnIncreaseSampling.BackgroundImage")));
			this.btnIncreaseSampling.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.btnIncreaseSampling.Location = new System.Drawing.Point(275, 39);
			this.btnIncreaseSampling.Name = "btnIncreaseSampling";
			this.btnIncreaseSampling.Size = new System.Drawing.Size(24, 23);
			this.btnIncreaseSampling.TabIndex = 2;
			this.toolTip1.SetToolTip(this.btnIncreaseSampling, "增加取樣時間。");
			this.btnIncreaseSampling.UseVisualStyleBackColor = false;
			this.btnIncreaseSampling.Click += new System.EventHandler(this.btnIncreaseSampling_Click);
			//
			// trackBar1
			//
			this.trackBar1.Location = new System.Drawing.Point(99, 37);
			this.trackBar1.Maximum = 1000;
			this.trackBar1.Minimum = 1;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(176, 45);
			this.trackBar1.TabIndex = 1;
			this.trackBar1.TickFrequency = 50;
			this.trackBar1.Value = 1;
			this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
			//
			// panel2
			//
			this.panel2.Controls.Add(this.label1);
			this.panel2.Location = new System.Drawing.Point(99, 4);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(176, 32);
			this.panel2.TabIndex = 0;
			//
			// label1
			//
			this.label1.BackColor = System.Drawing.Color.FromArgb(64, 40, 64);
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.ForeColor = System.Drawing.Color.White;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(176, 32);
			this.label1.TabIndex = 0;
			this.label1.Tag = "ControlPanel";
			this.label1.Text = "控制面板";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// panelCh1
			//
			this.panelCh1.BackColor = System.Drawing.Color.LightGray;
			this.panelCh1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelCh1.Controls.Add(this.labColor1);
			this.panelCh1.Controls.Add(this.labItem1);
			this.panelCh1.Controls.Add(this.ccbLineColor1);
			this.panelCh1.Controls.Add(this.cbRetrieveItem1);
			this.panelCh1.Location = new System.Drawing.Point(15, 132);
			this.panelCh1.Name = "panelCh1";
			this.panelCh1.Size = new System.Drawing.Size(342, 70);
			this.panelCh1.TabIndex = 5;
			//
			// labColor1
			//
			this.labColor1.Location = new System.Drawing.Point(3, 38);
			this.labColor1.Name = "labColor1";
			this.labColor1.Size = new System.Drawing.Size(77, 20);
			this.labColor1.TabIndex = 2;
			this.labColor1.Tag = "SeriesColor";
			this.labColor1.Text = "線條顏色:";
			this.labColor1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// labItem1
			//
			this.labItem1.Location = new System.Drawing.Point(3, 12);
			this.labItem1.Name = "labItem1";
			this.labItem1.Size = new System.Drawing.Size(77, 20);
			this.labItem1.TabIndex = 0;
			this.labItem1.Tag = "RetrieveItem";
			this.labItem1.Text = "擷取項目:";
			this.labItem1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// ccbLineColor1
			//
			this.ccbLineColor1.BackColor = System.Drawing.Color.Red;
			this.ccbLineColor1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.ccbLineColor1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ccbLineColor1.FormattingEnabled = true;
			this.ccbLineColor1.Location = new System.Drawing.Point(86, 35);
			this.ccbLineColor1.Name = "ccbLineColor1";
			this.ccbLineColor1.Size = new System.Drawing.Size(119, 23);
			this.ccbLineColor1.TabIndex = 3;
			//
			// cbRetrieveItem1
			//
			this.cbRetrieveItem1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbRetrieveItem1.Font = new System.Drawing.Font("新細明體", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
			this.cbRetrieveItem1.FormattingEnabled = true;
			this.cbRetrieveItem1.IntegralHeight = false;
			this.cbRetrieveItem1.Location = new System.Drawing.Point(86, 9);
			this.cbRetrieveItem1.MaxDropDownItems = 20;
			this.cbRetrieveItem1.Name = "cbRetrieveItem1";
			this.cbRetrieveItem1.Size = new System.Drawing.Size(235, 21);
			this.cbRetrieveItem1.TabIndex = 1;
			this.cbRetrieveItem1.DropDown += new System.EventHandler(this.cbRetrieveItem_DropDown);
			//
			// toolTip1
			//
			this.toolTip1.IsBalloon = true;
			this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			this.toolTip1.ToolTipTitle = "提示文字";
			//
			// timer1
			//
			this.timer1.Interval = 1;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			//
			// MotorResponseSingleForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.ClientSize = new System.Drawing.Size(492, 566);
			this.Name = "MotorResponseSingleForm";
			this.ShowIcon = false;
			this.Text = "馬達響應圖(單一擷取)";
			this.windowLatticeContainer.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panelCh4.ResumeLayout(false);
			this.panelCh3.ResumeLayout(false);
			this.panelCh2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudTriggerValue)).EndInit();
			this.panel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			this.panel2.ResumeLayout(false);
			this.panelCh1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

        #region  建構元

        /// <summary>
        /// 建構元
        /// </summary>

        public MotorResponseSingleForm()
        {
            // 初始化元件
            InitializeComponent();

            // Places the form at the top-left corner of its container.
            this.Location = Point.Empty;

            this.Font = GlobalVariable.CurrentFont;

            panel1.Font = GlobalVariable.CurrentFont;

            // Only the three known settings resize label1. Any other value keeps the designer
            // font.
            switch (GalvoNor.Properties.Settings.Default.CurrentFont)
            {
                case "Small":

                    label1.Font = new Font("Arial", 14F, FontStyle.Bold);

                    break;

                case "Regular":

                    label1.Font = new Font("Arial", 18F, FontStyle.Bold);

                    break;

                case "Big":

                    label1.Font = new Font("Arial", 22F, FontStyle.Bold);

                    break;
            }

			// 設定按鈕影像

			bmpStartPop = GalvoNor.Properties.Resources.graphStartOff;
			// These four bitmaps are disposed in Dispose, so they must be assigned here before the
			// form can be disposed.
			bmpStartPush = GalvoNor.Properties.Resources.graphStartOn;
			bmpStopPop = GalvoNor.Properties.Resources.graphStopOff;
			bmpStopPush = GalvoNor.Properties.Resources.graphStopOn;

			// 宣告委派

			retrieveDataDelegate = new RetrieveDataDelegate(RetrieveData);

			// 設定按鈕影像

			btnStart.Image = bmpStartPop;
			// The images start in the idle state, matching bBtnStopPush = true.
			btnStop.Image = bmpStopPush;

			// 設定通道擷取項目控制項、線條顏色控制項陣列
			cbChannelItem = new ComboBox[4] { cbRetrieveItem1, cbRetrieveItem2, cbRetrieveItem3, cbRetrieveItem4 };
			// Element order must follow the channel slot order used in ChannelItem and
			// CH_data_matrix.
			ChannelColor = new EUControl.ColorComboBox[4] { ccbLineColor1, ccbLineColor2, ccbLineColor3, ccbLineColor4 };
			// 設定通道擷取項目

			string[] channelRetrieveItems = DSPDefine.ChannelRetrieveItems[((int)GlobalVariable.ServoType) / 2];

			// The table row comes from the integer value of ServoType divided by 2, so two enum
			// values that differ only in the lowest bit share one list.
			cbRetrieveItem1.Items.AddRange(channelRetrieveItems);
			cbRetrieveItem2.Items.AddRange(channelRetrieveItems);
			cbRetrieveItem3.Items.AddRange(channelRetrieveItems);
			cbRetrieveItem4.Items.AddRange(channelRetrieveItems);

			// Index 0 is the "no item" entry. Start refuses to run when all four are 0, and a slot
			// encoded as "00" is skipped.
			cbRetrieveItem1.SelectedIndex = 0;
			cbRetrieveItem2.SelectedIndex = 0;
			cbRetrieveItem3.SelectedIndex = 0;
			cbRetrieveItem4.SelectedIndex = 0;

			// Immediate trigger. The SelectedIndexChanged handler then keeps nudTriggerValue
			// disabled.
			cbTriggerType.SelectedIndex = 0;

            // SDA and SDB use only two channels. The hidden panels make cbRetrieveItem3 and
            // cbRetrieveItem4 report Visible false, so start builds a four-character ChannelItem.
            if (GlobalVariable.ServoType == ServoTypes.SDA || GlobalVariable.ServoType == ServoTypes.SDB)
            {
                this.panelCh3.Visible = this.panelCh4.Visible = false;

                label4.Location = new Point(31, 412);
                label5.Location = new Point(31, 443);
                label7.Location = new Point(244, 443);

                nudTriggerValue.Location = new Point(124, 441);
                cbTriggerType.Location = new Point(124, 409);
            }

			// 初使化POP資通訊

			this.Controls.Remove(panel1);
			CustomPopManager.PopManager.PopManagerInformation popManagerInfo;

			popManagerInfo = new CustomPopManager.PopManager.PopManagerInformation(this, panel1);

			popManagerInfo.Text = "控制面板";
            popManagerInfo.Image = global::GalvoNor.Properties.Resources.CalculatorHS;

			popManager = new CustomPopManager.PopManager(popManagerInfo);
            popManager.ZorderControl = 0;
            popManager.ZorderPopPanel = 2;


			// 事件處理器

			GlobalVariable.ShiftKeyDownChanged += new EventHandler(GlobalVariable_ShiftKeyDownChanged);
		}

		#endregion

        #region  取樣時間控制項

        private void trackBar1_ValueChanged(object sender, System.EventArgs e)
		{
			// For example, a value of 15 shows "1.5 ms".
			labSampling.Text = strSampling + " = " + (trackBar1.Value / 10.0).ToString("F1") + " ms";
		}

		/// <summary>
		/// TrackBar throws when Value is set outside Minimum to Maximum, so both buttons check the
		/// bound first. Each step raises ValueChanged, which refreshes the label.
		/// </summary>
		private void btnIncreaseSampling_Click(object sender, System.EventArgs e)
		{
			if (trackBar1.Value < trackBar1.Maximum)
				trackBar1.Value++;
		}

		private void btnDecreaseSampling_Click(object sender, System.EventArgs e)
		{
			if (trackBar1.Value > trackBar1.Minimum)
				trackBar1.Value--;
		}

		#endregion

		#region 觸發數值控制項

		private void cbTriggerType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A trigger value only means something for edge triggers, so immediate triggering
			// disables the field.
			nudTriggerValue.Enabled = cbTriggerType.SelectedIndex != 0;
		}

        #endregion

        #region 開始按鈕

        private void btnStart_Click(object sender, System.EventArgs e)
		{
			// 若正在執行命令則直接離開

			if (bBtnStartPush)	return;

			// 確認至少選取一個項目擷取

			if (cbRetrieveItem1.SelectedIndex == 0 && cbRetrieveItem2.SelectedIndex == 0 && cbRetrieveItem3.SelectedIndex == 0 && cbRetrieveItem4.SelectedIndex == 0)
			{
				// Nothing has been disabled or started yet, so the form stays idle.
				MessageBox.Show(this, GlobalVariable.MessageString[(int)AppMessageBox.需至少選取一個擷取項目], GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// These inputs stay locked while a capture runs because the tick handler reads them
			// again to start each step and to label, scale and time the plot.
			btnDecreaseSampling.Enabled = btnIncreaseSampling.Enabled = false;
			trackBar1.Enabled = false;
            panelCh1.Enabled = panelCh2.Enabled = panelCh3.Enabled = panelCh4.Enabled = false;
			cbTriggerType.Enabled = nudTriggerValue.Enabled = false;


			// These flags block a second start or stop while a capture is running, and
			// ContinuingCommunicationFlagIsSet checks them as well.
			bBtnStartPush = true;
			btnStart.Image = bmpStartPush;

			bBtnStopPush = false;
			btnStop.Image = bmpStopPop;

            // Cleared again on stop, on close, on completion and on failure.
            GlobalVariable.MainForm.ContinuingCommunicationFlag = true;

			// 建立擷取項目
            if (cbRetrieveItem1.Visible && cbRetrieveItem2.Visible && cbRetrieveItem3.Visible && cbRetrieveItem4.Visible)
            {
                // Each channel is encoded as the selected index in two hex digits, and "00" means
                // unused. On SDA and SDB channels 3 and 4 are hidden, so only 4 characters are
                // sent.
                ChannelItem = cbRetrieveItem1.SelectedIndex.ToString("X2") + cbRetrieveItem2.SelectedIndex.ToString("X2") + cbRetrieveItem3.SelectedIndex.ToString("X2") + cbRetrieveItem4.SelectedIndex.ToString("X2");
            }
            else
            {
                // For example, item 1 at index 5 and item 2 at index 0 give "0500", where the
                // second slot is unused.
                ChannelItem = cbRetrieveItem1.SelectedIndex.ToString("X2") + cbRetrieveItem2.SelectedIndex.ToString("X2");
            }

			// 執行

			asyncResult = retrieveDataDelegate.BeginInvoke(ChannelItem, cbTriggerType.SelectedIndex, (int)nudTriggerValue.Value, ckDoubleBuffer.Checked, trackBar1.Value, null, null);

			// 啟動計時器

			timer1.Start();
		}
		#endregion

		#region 停止按鈕

		/// <summary>
		/// Runs for both a user click and the simulated click from timer1_Tick.
		/// </summary>
		private void btnStop_Click(object sender, System.EventArgs e)
		{
			// 若正在執行命令則直接離開

			if (bBtnStopPush)	return;

			// Undoes the locking done in start. The trigger value field follows the same rule as
			// cbTriggerType_SelectedIndexChanged.
			btnDecreaseSampling.Enabled = btnIncreaseSampling.Enabled = true;
			trackBar1.Enabled = true;
			panelCh1.Enabled = panelCh2.Enabled = panelCh3.Enabled = panelCh4.Enabled = true;

			cbTriggerType.Enabled = true;
			nudTriggerValue.Enabled = cbTriggerType.SelectedIndex != 0;

			bBtnStartPush = false;
			btnStart.Image = bmpStartPop;

			bBtnStopPush = true;
			btnStop.Image = bmpStopPush;

			// 終止命令對話直
			if (asyncResult != null)
			{
				// EndInvoke blocks until the step in progress finishes, so no step is still
				// running when the state is reset.
				retrieveDataDelegate.EndInvoke(asyncResult);

				// Initial resets the step state and stops the timer, so the next start begins
				// again at step 0.
				Initial();

                GlobalVariable.MainForm.ContinuingCommunicationFlag = false;
			}
		}
		#endregion

		#region GlobalVariable.ShiftKeyDownChanged 事件處理器

		/// <summary>
		/// GlobalVariable類別中, 所定義的 ShiftKeyDownChanges 事件處理器
		/// </summary>

		private void GlobalVariable_ShiftKeyDownChanged(object sender, EventArgs e)
		{
			// Only the size changes here. The list is rebuilt the next time a drop-down opens.
			if (GlobalVariable.IsShiftKeyDown)
			{
				// Holding Shift shows the full item list. Otherwise the drop-down shows only the
				// first 28 items.
				RetrieveItem_Display_Size = DSPDefine.ChannelRetrieveItems[((int)GlobalVariable.ServoType) / 2].Length;
			}
			else
			{
				RetrieveItem_Display_Size = 28;
			}
		}

		#endregion

		#region 通道擷取項目控制項 DropDown 事件處理器

        /* ＊注意＊： 此事件處理器，處理器為 panelCh1, panelCh2, panelCh3, panelCh4 的 cbRetrieveItem1
		 *			cbRetrieveItem2,cbRetrieveItem3, cbRetrieveItem4 事件
		 */
				
		private void cbRetrieveItem_DropDown(object sender, System.EventArgs e)
		{
			// Capacity 256 caps the length of each language string that is read.
			StringBuilder sb = new StringBuilder(256);

			if (!(sender is ComboBox))
				return;

			ComboBox cb = (ComboBox)sender;

			// Without the table or a positive size there is nothing to build, so the current items
			// are kept.
			if (DSPDefine.ChannelRetrieveItems == null)
				return;

			if (RetrieveItem_Display_Size <= 0)
				return;

			// 讀取通道擷取項目

			string[] tempRetrieveItems = DSPDefine.ChannelRetrieveItems[((int)GlobalVariable.ServoType) / 2];

			// RetrieveItem_Display_Size must not be larger than the table length, or Array.Copy throws.
			object[] channelRetrieveItems = new object[RetrieveItem_Display_Size];

			// Copies only the first RetrieveItem_Display_Size entries of the table.
			System.Array.Copy (
				tempRetrieveItems,
				0,
				channelRetrieveItems,
				0,
				RetrieveItem_Display_Size
				);

			// 替換文字以擷取語系檔

			int tmpIndex = cb.SelectedIndex;


            // This stops at the first missing language key or at the end of the list, so any item
            // without a key keeps the text from the table.
            for (int i = 0; GlobalVariable.GetPrivateProfileString("ChannelRetrieveItem", "RetrieveItem" + i, "", sb, sb.Capacity, GlobalVariable.LanguageFilePath) && i < channelRetrieveItems.Length; i++)
            {
                    // Index i of the language file replaces entry i, so key order must match the
                    // table order.
                    channelRetrieveItems[i] = sb.ToString();

                    // Cleared so that the next read does not append to this text.
                    sb.Remove(0, sb.Length);
            }


			// Clearing resets SelectedIndex to -1, which is why tmpIndex was saved first.
			cb.Items.Clear();

			cb.Items.AddRange(channelRetrieveItems);

			// 判斷如果原先選擇項目存在，則設定 cb.SelectedIndex = tmpIndex, 否則設為第一個項目

			if (cb.Items.Count > tmpIndex)
			{
				// For example, index 30 stays selected while Shift keeps 40 items, but after a
				// rebuild with 28 items it falls back to 0, the "no item" entry.
				cb.SelectedIndex = tmpIndex;
			}
			else
			{
				cb.SelectedIndex = cb.Items.Count > 0 ? 0 : -1;
			}
		}

		#endregion
		
		#region timer1 Tick 事件處理器

		/// <summary>
		/// Runs on the UI thread, so it can touch controls and call EndInvoke without cross-thread
		/// access.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// The timer polls the background call every tick. EndInvoke is called exactly once for
			// each BeginInvoke here or in stop and close.
			if (asyncResult.IsCompleted == true)
			{
				// 完成擷取, 取出跨執行緒的函式傳回值(bool)
				
				if (retrieveDataDelegate.EndInvoke(asyncResult) == true)
				{
					// 命令執行完成
					// 判斷是否完成擷取資料

					if (bRetrieveFinished == true)
					{
						// 將資料轉換為圖表資料
                        int unusedChannelNumber = 0;

                        // This counts slots equal to "00", the same way RetrieveData does, so the
                        // plot length matches the buffers allocated in step 6.
                        for (int i = 0; i < ChannelItem.Length/2; i++)
                        {
                            // A two-character substring contains "00" only when it equals "00".
                            if(ChannelItem.Substring(i*2, 2).Contains("00"))
                            {
                                unusedChannelNumber++;
                            }
                        }

                        // Only the length chosen below matters here, because each channel gets a
                        // fresh array of that length before filling.
                        SDAClass.PointD[] xydata=null;

                        // The same choice as step 6 in RetrieveData, so xydata.Length equals the
                        // length of each CH_data_matrix row.
                        if ((int)GlobalVariable.ServoType == (int)ServoTypes.SDA)
                        {
                            xydata = new SDAClass.PointD[BUF_SIZE_SDA];
                        }
                        else if (GlobalVariable.ServoType == ServoTypes.SDB)
                        {
                            xydata = new SDAClass.PointD[BUF_SIZE_SDB];
                        }
                        else
                        {
                            if (GlobalVariable.ServoType == ServoTypes.SDH || GlobalVariable.ServoType == ServoTypes.SDAP)
                            {
                                if (unusedChannelNumber >= 2)
                                {
                                    xydata = new SDAClass.PointD[2 * BUF_SIZE_SDA];
                                }
                                else
                                {
                                    xydata = new SDAClass.PointD[BUF_SIZE_SDA];
                                }
                            }
                            else
                            {
                                xydata = new SDAClass.PointD[BUF_SIZE_SDA];
                            }
                        }


						// The chart is made before the loop so that merge mode can put every
						// series on this one chart.
						SDAPlotForm.Figure figure = new SDAPlotForm.Figure();
						SDAPlotForm.Chart chart = new SDAPlotForm.Chart();

                        string strUnit;
                        double time_scale;
                        // The track bar value is in units of 0.1 ms. For example, 512 samples at a
                        // value of 20 span 1024 ms, so the axis switches to seconds and uses a
                        // step of 0.002 s.
                        if (xydata.Length * trackBar1.Value*0.1 >= 1000)
                        {
                            strUnit = strTime + "(sec)";
                            time_scale = trackBar1.Value * 0.1 * 1E-3;
                        }
                        else {
                            strUnit = strTime + "(ms)";
                            time_scale = trackBar1.Value * 0.1;  
                        }


                        // 設定文字資訊及資料
                        for (int Di = 0; Di < ChannelItem.Length / 2; Di++)
                        {
                            // A slot left at index 0 has no data and gets no chart or series.
                            if (cbChannelItem[Di].SelectedIndex != 0)
                            {
                                // With merge turned on, every selected channel shares the first
                                // chart. Otherwise each channel gets its own chart.
                                if (ckMergeChannel.Checked == true && figure.Charts.Count == 0)
                                {
                                    figure.Charts.Add(chart);
                                }
                                else if (ckMergeChannel.Checked == false)
                                {
                                    // Without merge, each selected channel replaces chart with a
                                    // new one, and the font and series settings below go to that
                                    // chart.
                                    chart = new SDAPlotForm.Chart();

                                    figure.Charts.Add(chart);
                                }

                                figure.Text = strUnit;
                                chart.DescriptionY =  strValue; //標題

                                chart.XAxisFontProperty =
                                new EUClass.FontProperty(chart.ScaleFontProperty.Name, 8, chart.ScaleFontProperty.Style);

                                chart.YAxisFontProperty =
                                    new EUClass.FontProperty(chart.ScaleFontProperty.Name, 8, chart.ScaleFontProperty.Style);

                                // 計算轉換比例
                                int indexChannelRetrieveItem = cbChannelItem[Di].SelectedIndex - 1;

                                // The raw value is read as fixed point with Q fractional bits and
                                // then multiplied by the user scale. For example, with Q = 12, a
                                // raw value of 4096 gives 1.0 times the user scale.
                                double scale =
                                        Math.Pow(2, -DSPDefine.ChannelQFormats[((int)GlobalVariable.ServoType) / 2][indexChannelRetrieveItem])
                                        * DSPDefine.ChannelUserScales[indexDriverType, indexChannelRetrieveItem];

                                // The previous array's length carries the buffer length chosen
                                // above on to each channel.
                                xydata = new SDAClass.PointD[xydata.Length];
                                for (int i = 0; i < xydata.Length; i++)
                                {
                                    // With a track bar value of 1, time_scale is 0.1 ms, so sample
                                    // 10 is placed at 1.0 ms.
                                    xydata[i] = new SDAClass.PointD(i * time_scale, CH_data_matrix[Di][i] * scale);
                                }

                                SDAPlotForm.Series series = new SDAPlotForm.Series(xydata);

                                // The legend shows the item text as it reads in the combo,
                                // including any language text.
                                series.LineName = cbChannelItem[Di].Text;
                                // The line color is the color combo's BackColor.
                                series.LineColor = ChannelColor[Di].BackColor;

                                chart.ScaleFontProperty = new EUClass.FontProperty(chart.ScaleFontProperty.Name, 8, chart.ScaleFontProperty.Style);
                                chart.LegendFontProperty = new EUClass.FontProperty(chart.ScaleFontProperty.Name, 8, chart.ScaleFontProperty.Style);

                                chart.Add(series);
                            }
                        }

						
						
						// One figure holds all charts of this capture.
						this.AddFigure(figure);

						// asyncResult is cleared first so that the simulated stop below does not
						// call EndInvoke a second time on a call that has already ended.
						asyncResult = null;

						// 模擬 btnStop 按下
						
						btnStop_Click(btnStop, System.EventArgs.Empty);
						
						Initial();

						// The control panel is hidden after a successful capture so the new figure
						// can be seen.
						popManager.Hide();

                        GlobalVariable.MainForm.ContinuingCommunicationFlag = false;
					}

					// 若擷取尚未完成, 則執行下一次擷取
					else
					{
						// The capture is not finished yet, so the next step is started with the
						// same arguments.
						asyncResult = retrieveDataDelegate.BeginInvoke(ChannelItem, cbTriggerType.SelectedIndex, (int)nudTriggerValue.Value, ckDoubleBuffer.Checked, trackBar1.Value, null, null);
					}
				}
				else
				{
					// Cleared before the simulated stop for the same reason as on success, because
					// EndInvoke has already run.
					asyncResult = null;
					
					// 模擬 btnStop 按下
					
					btnStop_Click(btnStop, EventArgs.Empty);
					
					Initial();

					// errMsg holds the message from the step that failed.
					MessageBox.Show(this, GlobalVariable.MessageString[(int)AppMessageBox.命令無法完成通訊] + " ==> " + errMsg, GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    GlobalVariable.MainForm.ContinuingCommunicationFlag = false;
				}
			}
		}
		#endregion

		#region Thread function

        /// <summary>
        /// Runs one step of the capture exchange per call and keeps its place in process, so the
        /// timer calls it again and again until bRetrieveFinished is set or a call returns false.
        /// Initial() puts process back to 0 for the next capture.
        /// </summary>
        private bool RetrieveData(string item, int triggerType, int triggerValue, bool bDoubleBuffer, int sampling)
		{
			byte[] sendData;
			byte[] receiveData;
			string strData;
			int unusedChannelNumber;

			switch (process)
			{
				// 讀取驅動器型號, cmd = 2, subCmd = 0x51

				case 0:
					// A four-character reply: "00" followed by two hex digits.
					receiveData = new byte[4];

					if (!Communication.DSPtoPC(2, 0x51, ref receiveData, 0, 4, out errMsg))
						return false;

					// The reply must be "00" followed by two hex digits. The value is decremented
					// to a zero-based row of ChannelUserScales. If the reply or the index is out
					// of range, true is still returned and this step runs again.
					if (receiveData[0] == '0' && receiveData[1] == '0'
						&& int.TryParse(Encoding.ASCII.GetString(receiveData, 2, 2), System.Globalization.NumberStyles.HexNumber, null, out indexDriverType))
					{
						// For example, the reply "0003" parses to 3 and becomes row 2.
						indexDriverType--;

						if (indexDriverType >= 0 && indexDriverType < DSPDefine.ChannelUserScales.GetLength(0))
						{
							process = 1;
						}
					}

					return true;

				// 傳送擷取項目, cmd = 5, subCmd = 0x09

				case 1:
					// On SDH and SDAP the second pair of slots is placed in the first four bytes
					// and the first pair after them, and the eight go out as a two-word block write
					// (low word, high word) behind its "000204".
					sendData = new byte[item.Length];

					// On these types item has four characters, and they are sent in order.
					if (GlobalVariable.ServoType == ServoTypes.SDA || GlobalVariable.ServoType == ServoTypes.SDB)
					{
						sendData[0] = (byte)item[0];
						sendData[1] = (byte)item[1];
						sendData[2] = (byte)item[2];
						sendData[3] = (byte)item[3];
					}

					if (GlobalVariable.ServoType == ServoTypes.SDH || GlobalVariable.ServoType == ServoTypes.SDAP)
					{
						sendData[4] = (byte)item[0];
						sendData[5] = (byte)item[1];
						sendData[6] = (byte)item[2];
						sendData[7] = (byte)item[3];
						sendData[0] = (byte)item[4];
						sendData[1] = (byte)item[5];
						sendData[2] = (byte)item[6];
						sendData[3] = (byte)item[7];
						// For example, the slots "01020304" are reordered to "03040102" before the
						// prefix is added.
						sendData = Encoding.ASCII.GetBytes("000204" + Encoding.ASCII.GetString(sendData));
					}

					// process moves on before the send. If the send fails, the tick handler runs
					// Initial, which puts process back to 0.
					process = 2;

					return Communication.PCtoDSP(5, 0x09, ref sendData, 0, item.Length, out errMsg);

				// 設定觸發模式, cmd = 5, subCmd = 0x10

				case 2:
					sendData = new byte[4];

					// The first two characters are always '0'.
					sendData[0] = sendData[1] = (byte)'0';

					// The trigger index is sent as one hex digit: 0 is immediate, 1 is rising
					// edge, 2 is falling edge.
					strData = triggerType.ToString("X1");

					// For example, a rising edge trigger gives "0011".
					sendData[2] = (byte)strData[0];
					sendData[3] = (byte)'1';

					unusedChannelNumber = 0;

					for (int i = 0; i < item.Length / 2; i++)
					{
						if (item.Substring(i * 2, 2).Contains("00"))
						{
							unusedChannelNumber++;
						}
					}

					if (GlobalVariable.ServoType == ServoTypes.SDH || GlobalVariable.ServoType == ServoTypes.SDAP)
					{
						// On SDH and SDAP with fewer than two unused slots, the last byte is sent
						// as '0' instead of '1'.
						if (unusedChannelNumber < 2)
						{
							// For example, SDH with "01020300" has one unused slot, so rising edge
							// sends "0010".
							sendData[3] = (byte)'0';
						}
					}

					process = 3;

					return Communication.PCtoDSP(5, 0x10, ref sendData, 0, 4, out errMsg);

				// 設定取樣時間, cmd = 5, subCmd = 0x11

				case 3:
					sendData = new byte[4];

					// The sampling time is sent as four ASCII hex digits in 0.1 ms units. The
					// track bar maximum of 1000 gives "03E8".
					strData = sampling.ToString("X4");

					// For example, a track bar value of 15 gives "000F".
					for (int i = 0; i < 4; i++)
					{
						sendData[i] = (byte)strData[i];
					}

					process = 4;

					return Communication.PCtoDSP(5, 0x11, ref sendData, 0, 4, out errMsg);

				// 設定觸發數值, cmd = 5, subCmd = 0x12

				case 4:
					sendData = new byte[4];

					// A negative value formats to eight hex digits, so only the last four are
					// kept, which is the 16-bit two's complement. For example, -20 gives
					// "FFFFFFEC", which becomes "FFEC".
					strData = triggerValue.ToString("X4");
					// A positive value keeps its own four digits. For example, 20 gives "0014".
					strData = strData.Substring(strData.Length - 4, 4);

					for (int i = 0; i < 4; i++)
					{
						sendData[i] = (byte)strData[i];
					}

					process = 5;

					return Communication.PCtoDSP(5, 0x12, ref sendData, 0, 4, out errMsg);

				// 開始擷取, cmd = 5, subCmd = 0x13

				case 5:
					sendData = new byte[4];

					// Sends "0001".
					sendData[0] = sendData[1] = sendData[2] = (byte)'0';
					sendData[3] = (byte)'1';

					process = 6;

					return Communication.PCtoDSP(5, 0x13, ref sendData, 0, 4, out errMsg);

				// 配置資料緩衝區並檢查擷取狀態, cmd = 2, subCmd = 0x30

				case 6:
					// Counts the slots whose two characters are "00". On SDH and SDAP, two or more
					// such slots double the buffer length to 2 * BUF_SIZE_SDA.
					unusedChannelNumber = 0;

					for (int i = 0; i < item.Length / 2; i++)
					{
						if (item.Substring(i * 2, 2).Contains("00"))
						{
							unusedChannelNumber++;
						}
					}

					if (GlobalVariable.ServoType == ServoTypes.SDA)
					{
						// This step can repeat while the status is polled, and each repeat
						// allocates the buffers again.
						CH_data_matrix = new int[2][] { new int[BUF_SIZE_SDA], new int[BUF_SIZE_SDA] };
					}
					else if (GlobalVariable.ServoType == ServoTypes.SDB)
					{
						CH_data_matrix = new int[2][] { new int[BUF_SIZE_SDB], new int[BUF_SIZE_SDB] };
					}
					else if (GlobalVariable.ServoType == ServoTypes.SDH || GlobalVariable.ServoType == ServoTypes.SDAP)
					{
						int bufferSize = unusedChannelNumber >= 2 ? 2 * BUF_SIZE_SDA : BUF_SIZE_SDA;

						CH_data_matrix = new int[4][] { new int[bufferSize], new int[bufferSize], new int[bufferSize], new int[bufferSize] };
					}

					receiveData = new byte[4];

					// Polls the drive status. The step moves on only when the reply is "0001"; any
					// other reply repeats this step on the next tick.
					if (!Communication.DSPtoPC(2, 0x30, ref receiveData, 0, 4, out errMsg))
						return false;

					// Any reply other than "0001" leaves process at 6.
					if (receiveData[0] == '0' && receiveData[1] == '0' && receiveData[2] == '0' && receiveData[3] == '1')
					{
						process = 7;
					}

					return true;

				// 設定通道擷取資料開始位址, cmd = 5, subCmd = 0x14

				case 7:
					// Channel_Number counts from 0 up to the number of two-character slots in
					// item. Once it passes the last slot, the capture is done.
					if (Channel_Number >= item.Length / 2)
					{
						// Reached when the last slots are all "00" and are skipped one step at a
						// time.
						bRetrieveFinished = true;
						return true;
					}

					// A slot of "00" means no item was selected for that channel, so it is skipped
					// and no data is read for it.
					if (item.Substring(Channel_Number * 2, 2) == "00")
					{
						// Moves on one slot per call, and the next tick checks the following slot.
						Channel_Number++;
						process = 7;
						return true;
					}

					sendData = new byte[4];

					if (GlobalVariable.ServoType == ServoTypes.SDA || GlobalVariable.ServoType == ServoTypes.SDB)
					{
						// For example, channel 1 sends "1111" on these types.
						sendData[0] = (byte)('0' + Channel_Number);
						sendData[1] = (byte)('0' + Channel_Number);
						sendData[2] = (byte)('0' + Channel_Number);
						sendData[3] = (byte)('0' + Channel_Number);
					}

					if (GlobalVariable.ServoType == ServoTypes.SDH || GlobalVariable.ServoType == ServoTypes.SDAP)
					{
						sendData[0] = (byte)'0';
						sendData[1] = (byte)'0';
						sendData[2] = (byte)'0';
						// For example, channel 1 sends "0001" on these types.
						sendData[3] = (byte)('0' + Channel_Number);
					}

					process = 8;
					// The block counter starts again for each channel, so sub-commands begin again
					// at 0xA1.
					readDataNum = 0;

					return Communication.PCtoDSP(5, 0x14, ref sendData, 0, 4, out errMsg);

				// 通道資料擷取, cmd = 2, subCmd = 0xA1 起

				case 8:
					// Row length minus samples already read. A row of 512 with 504 read leaves 8.
					int remainNum = CH_data_matrix[Channel_Number].Length - readDataNum;
					int readNum = remainNum > 14 ? 14 : remainNum;

					// Eight ASCII characters per sample.
					receiveData = new byte[readNum * 8];

					// Each request returns up to 14 samples, and the sub-command is 0xA1 plus the
					// block index. For example, 512 samples take 37 requests with sub-commands
					// 0xA1 to 0xC5: 36 full blocks of 14 (504 samples) and a last block of 8.
					if (!Communication.DSPtoPC(2, 0xA1 + readDataNum / 14, ref receiveData, 0, receiveData.Length, out errMsg))
						return false;

					try
					{
						// Each sample is 8 ASCII hex characters, the low word first and then the
						// high word. For example, "FFFF0000" gives 0x0000FFFF.
						for (int byteIndex = 0, dataIndex = 0; byteIndex < receiveData.Length - 4; byteIndex += 8, dataIndex++)
						{
							// The loop condition stops once fewer than 8 characters are left, so
							// each pass reads two full four-character words.
							ushort lowWord = ushort.Parse(Encoding.ASCII.GetString(receiveData, byteIndex, 4), System.Globalization.NumberStyles.HexNumber);
							ushort highWord = ushort.Parse(Encoding.ASCII.GetString(receiveData, byteIndex + 4, 4), System.Globalization.NumberStyles.HexNumber);

							// Joining the two words into an int lets a high word of 0x8000 or more
							// come out negative.
							CH_data_matrix[Channel_Number][readDataNum + dataIndex] = highWord << 16 | lowWord;
						}

						// readDataNum grows by one block at a time until it equals the row length.
						readDataNum += readNum;

						// When a channel is full, the step either ends the capture or goes back to
						// step 7 for the next channel slot.
						if (readDataNum == CH_data_matrix[Channel_Number].Length)
						{
							// The last slot ends the capture. Otherwise step 7 chooses the next
							// slot and may skip unused ones.
							if (Channel_Number >= item.Length / 2 - 1)
							{
								bRetrieveFinished = true;
							}
							else
							{
								Channel_Number++;
								process = 7;
							}
						}
					}
					catch (Exception ex)
					{
						// A reply that is not hex turns into a failed step, and the tick handler
						// then shows this message.
						errMsg = ex.Message;
						return false;
					}

					return true;

				default:
					// Any unknown process value counts as a failed step.
					return false;
			}
		}

		#endregion
		#region OnLoad
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// Set again after the base load, which could have changed it.
			this.Location = Point.Empty;

			// 初使化語系檔

			if (GlobalVariable.CurrentLanguage != "zh-TW")
			{
				// The designer texts are already in Chinese, so the language file is only applied
				// for other languages.
				LanguageChanged (GlobalVariable.LanguageFilePath);
			}

			// Shows the control panel that the constructor handed to the PopManager.
			popManager.Show();
		}
		#endregion
		#region OnFormClosed
		protected override void OnFormClosed (FormClosedEventArgs e)
		{
			base.OnFormClosed (e);

			// A new delegate with the same target and method compares equal, so this removes the
			// handler added in the constructor.
			GlobalVariable.ShiftKeyDownChanged -= new EventHandler(GlobalVariable_ShiftKeyDownChanged);
			
			// 終止命令對話直
			
			if (asyncResult != null)
			{
				// Blocks until a running step returns, so no step is still running after the form
				// has closed.
				retrieveDataDelegate.EndInvoke (asyncResult);
				
				Initial ();

                GlobalVariable.MainForm.ContinuingCommunicationFlag = false;
			}
		}
		#endregion
        #region Initial variables

        /// <summary>
        /// Resets every piece of per-capture state and the button images, and stops polling.
        /// Re-enabling the inputs is left to btnStop_Click.
        /// </summary>
        private void Initial()
		{
			bBtnStartPush = false;
			bBtnStopPush = true;

			asyncResult = null;

			process = 0;

			Channel_Number = 0;

			bRetrieveFinished = false;

			readDataNum = 0;
			data_ch1 = null;
			data_ch2 = null;

			btnStart.Image = bmpStartPop;
			btnStop.Image = bmpStopPush;

			// Stopping the timer ends the polling, so no tick reads asyncResult after it was
			// cleared.
			timer1.Stop();
		}

		#endregion

		#region Render control on language

		public void LanguageChanged (string filePath)
		{
			// 切換語系檔

			StringBuilder sb = new StringBuilder(256);
			
			// Lets the base plot form translate its own parts under this form's section name.
			base.LanguageChanged(filePath, "MotorResponseSingleForm");

			SDAPlotForm.Component.PlotPanel.strMessageTitle = GlobalVariable.MessageBoxTitle;

			SDAPlotForm.PlotForm.strMessageTitle = GlobalVariable.MessageBoxTitle;

			GlobalVariable.GetPrivateProfileString("MotorResponseSingleForm", "MotorResponseSingleForm", "", sb, sb.Capacity, filePath);
			
			this.Text = sb.ToString();

			sb.Remove(0, sb.Length);

			GlobalVariable.GetPrivateProfileString("MotorResponseSingleForm", "ToolTipTitle", "", sb, sb.Capacity, filePath);

			toolTip1.ToolTipTitle = sb.ToString();

			sb.Remove(0, sb.Length);

			GlobalVariable.GetPrivateProfileString("MotorResponseSingleForm", "strSampling", "", sb, sb.Capacity, filePath);

			strSampling = sb.ToString();

			sb.Remove(0, sb.Length);

			GlobalVariable.GetPrivateProfileString("MotorResponseSingleForm", "strTime", "", sb, sb.Capacity, filePath);

			strTime = sb.ToString();

			sb.Remove(0, sb.Length);

			GlobalVariable.GetPrivateProfileString("MotorResponseSingleForm", "strValue", "", sb, sb.Capacity, filePath);

			strValue = sb.ToString();

			sb.Remove(0, sb.Length);

			GlobalVariable.GetPrivateProfileString("MotorResponseSingleForm", "strResponse", "", sb, sb.Capacity, filePath);

			strResponse = sb.ToString();

			sb.Remove(0, sb.Length);

			// Rebuilt now so the label uses the new strSampling at once instead of waiting for the
			// track bar to move.
			labSampling.Text = strSampling + " = " + (trackBar1.Value / 10.0).ToString("F1") + " ms";

			// Translates every tagged control and tooltip inside panel1.
			ControlOnLanguage(panel1, sb);

			// 替換通道擷取項目文字

			int intIndex;

			// Replaces item text in place. It stops at the first missing key or at
			// RetrieveItem_Display_Size, whichever comes first.
			for (intIndex = 0; GlobalVariable.GetPrivateProfileString("ChannelRetrieveItem", "RetrieveItem" + intIndex, "", sb, sb.Capacity, filePath) && intIndex < RetrieveItem_Display_Size; intIndex++)
			{
				// Replaces texts in place so the items keep their indices, which ChannelItem and
				// the scale tables depend on.
				cbRetrieveItem1.Items[intIndex] = sb.ToString();
				cbRetrieveItem2.Items[intIndex] = sb.ToString();
				cbRetrieveItem3.Items[intIndex] = sb.ToString();
				cbRetrieveItem4.Items[intIndex] = sb.ToString();
				sb.Remove(0, sb.Length);
			}

			// 替換觸發模式文字

			int selectedIndex = cbTriggerType.SelectedIndex;

			// Clearing drops the selection, so the saved index is set again after the new names
			// are added.
			cbTriggerType.Items.Clear();

			// Trigger names are read until the first missing key, and then the previous selection
			// is restored.
			for (intIndex = 0; GlobalVariable.GetPrivateProfileString("MotorResponseSingleForm", "TriggerType" + intIndex, "", sb, sb.Capacity, filePath); intIndex++)
			{
				cbTriggerType.Items.Add(sb.ToString());
				sb.Remove(0, sb.Length);
			}

			cbTriggerType.SelectedIndex = selectedIndex;

			// PopManager
			GlobalVariable.GetPrivateProfileString("MotorResponseSingleForm", "ControlPanel", "", sb, sb.Capacity, filePath);            
			// The PopManager caption is translated separately because panel1's controls do not
			// include it.
			popManager.Text = sb.ToString();
			sb.Remove(0, sb.Length);
		}

		/// <summary>
		/// Walks the whole control tree. The Tag names the language key for the text, and "TS" plus
		/// the control name is the key for the tooltip.
		/// </summary>
		private void ControlOnLanguage(Control ctrlParent, StringBuilder sb)
		{
			foreach (Control control in ctrlParent.Controls)
			{
				// Controls with no Tag or a non-string Tag keep their text.
				string tagString = control.Tag as string;

				if (tagString != null)
				{
					GlobalVariable.GetPrivateProfileString("MotorResponseSingleForm", tagString, "", sb, sb.Capacity, GlobalVariable.LanguageFilePath);
					control.Text = sb.ToString();
					sb.Remove(0, sb.Length);
				}

				tagString = toolTip1.GetToolTip(control);
                // Only controls that already have a tooltip are translated, so no empty tooltips
                // are added.
                if (tagString != null && tagString != "" && control.Name != "")
				{
					GlobalVariable.GetPrivateProfileString("MotorResponseSingleForm", "TS" + control.Name, "", sb, sb.Capacity, GlobalVariable.LanguageFilePath);
					toolTip1.SetToolTip(control, sb.ToString());
					sb.Remove(0, sb.Length);
				}

				if (control.Controls.Count != 0)
				{
					// Recurses into child panels such as panelCh1 to panelCh4 and panel3.
					ControlOnLanguage(control, sb);
				}
			}
		}

		#endregion

		#region IFunctionForm 成員

		/// <summary>
		/// 連線狀態改變時, 呼叫此函式若 bOnline 為 true, 則設定 UI 項目為可使用
		/// </summary>
		/// <param name="bOnline"></param>
		public void OnlineModeChanged(bool bOnline)
		{
			// Enables or disables both buttons together according to bOnline.
			this.btnStart.Enabled = this.btnStop.Enabled = bOnline;
		}

        public void ContinuingCommunicationFlagIsSet()
        {
            // During a capture this form keeps its own buttons and leaves them enabled.
            if (!bBtnStartPush)
            {
                this.btnStart.Enabled = false;

                this.btnStop.Enabled = false;
            }
        }

        public void ContinuingCommunicationFlagIsCleared()
        {
            // Both buttons are enabled again. bBtnStartPush and bBtnStopPush still block a start
            // or stop that does not fit the current state.
            this.btnStart.Enabled = true;

            this.btnStop.Enabled = true;
        }

        #endregion
    }
}
