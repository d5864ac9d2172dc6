/*
 * The form builds its menus in code, labels them from the language INI file, and drives the
 * connection through SetOnline, which opens the serial port or USB device, saves the Online
 * setting and tells each IFunctionForm child. A 100 ms timer keeps at most one registered poll in
 * flight: it starts an entry's Start delegate with BeginInvoke, and on a later tick after
 * completion passes the bytes to End on the UI thread. Polling pauses while IsStopTickEvent or
 * ContinuingCommunicationFlag is set, when offline, or when nothing is registered. A message
 * filter keeps GlobalVariable.IsShiftKeyDown current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using GalvoNor.Dialog;
using GalvoNor.Properties;

namespace GalvoNor
{
    /// <summary>
    /// 主視窗: the MDI container of the function forms, with the communication, language and servo
    /// type menus and the background poll the forms register with AddAsyncCommunication.
    /// </summary>
    internal class MainForm : Form, IMessageFilter
    {
        public delegate byte[] StartCommunicationDelegate();
        public delegate void EndCommunicationDelegate(byte[] data);

        /// <summary>
        /// One registration: the owner form, the delegate run off the UI thread and the delegate
        /// that receives its bytes.
        /// </summary>
        private class AsyncCommunication
        {
            public Form Owner;
            public StartCommunicationDelegate Start;
            public EndCommunicationDelegate End;
        }

        private readonly List<AsyncCommunication> asyncCommunications = new List<AsyncCommunication>();
        /// <summary>
        /// Non-null while its Start call is running; that call's IAsyncResult is kept in
        /// GlobalVariable.AsyncResult, and no other call starts until it is collected.
        /// </summary>
        private AsyncCommunication pendingCommunication;
        /// <summary>
        /// Round-robin position; it is advanced before use, so with three entries and a start at 0
        /// the calls go to entries 1, 2, 0, 1 and so on.
        /// </summary>
        private int nextCommunication;
        private bool continuingCommunicationFlag;

        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuFunction, menuCommunication, menuOnline, menuLanguage, menuServoType;
        private Timer timerPoll;

        public MainForm()
        {
            GlobalVariable.MainForm = this;
            InitializeComponent();
            foreach (string language in Settings.Default.Language)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(language, null, menuLanguageItem_Click);
                // "English(en-US)" gives the tag "en-US".
                item.Tag = language.Substring(language.IndexOf('(') + 1).TrimEnd(')');
                menuLanguage.DropDownItems.Add(item);
            }
            foreach (string servoType in Settings.Default.ServoTypes)
                menuServoType.DropDownItems.Add(new ToolStripMenuItem(servoType, null, menuServoTypeItem_Click));
            // Lets PreFilterMessage see key messages bound for any window of this thread.
            Application.AddMessageFilter(this);
            // Runs after both menus are filled, so the added items get their check marks.
            LanguageChanged();
        }

        private void InitializeComponent()
        {
            menuStrip1 = new MenuStrip();
            menuFunction = new ToolStripMenuItem { Name = "menuFunction" };
            menuCommunication = new ToolStripMenuItem { Name = "menuCommunication" };
            menuOnline = new ToolStripMenuItem(null, null, menuOnline_Click) { Name = "menuOnline" };
            menuLanguage = new ToolStripMenuItem { Name = "menuLanguage" };
            menuServoType = new ToolStripMenuItem { Name = "menuServoType" };
            timerPoll = new Timer { Interval = 100 };
            timerPoll.Tick += timerPoll_Tick;
            // The timer is no component of the form: it would poll on after the form is disposed.
            Disposed += delegate { timerPoll.Dispose(); };

            // Function forms: one menu item each, named as its language key.
            menuFunction.DropDownItems.Add(new ToolStripMenuItem(null, null, delegate { ShowFunctionForm(new FunctionDlg.ParameterListForm()); }) { Name = "menuParameterList" });

            menuFunction.DropDownItems.Add(new ToolStripMenuItem(null, null, delegate { ShowFunctionForm(new FunctionDlg.PrMode()); }) { Name = "menuPrMode" });

            menuFunction.DropDownItems.Add(new ToolStripMenuItem(null, null, delegate { ShowFunctionForm(new FunctionDlg.AutoGainTuningForm()); }) { Name = "menuAutoGainTuning" });

            menuFunction.DropDownItems.Add(new ToolStripMenuItem(null, null, delegate { ShowFunctionForm(new FunctionDlg.MotorResponseSingleForm()); }) { Name = "menuMotorResponse" });

            menuCommunication.DropDownItems.Add(new ToolStripMenuItem(null, null, delegate { new CommunicationSettingsDialog().ShowDialog(this); }) { Name = "menuCommunicationSettings" });
            menuCommunication.DropDownItems.Add(menuOnline);
            menuStrip1.Items.AddRange(new ToolStripItem[] { menuFunction, menuCommunication, menuLanguage, menuServoType });

            Name = "MainForm";
            IsMdiContainer = true;
            KeyPreview = true;
            ClientSize = new System.Drawing.Size(1024, 720);
            MainMenuStrip = menuStrip1;
            Controls.Add(menuStrip1);
            timerPoll.Start();
        }

        #region ContinuingCommunicationFlag
        /// <summary>
        /// Set while a form runs a long exchange with the drive; the poll waits and every function
        /// form is told.
        /// </summary>
        public bool ContinuingCommunicationFlag
        {
            get { return continuingCommunicationFlag; }
            set
            {
                // The field is set before the children are told, so a child that reads the
                // property sees the new value; setting the same value again notifies them again.
                continuingCommunicationFlag = value;
                foreach (Form child in MdiChildren)
                {
                    IFunctionForm functionForm = child as IFunctionForm;
                    if (functionForm == null)
                        continue;
                    if (value)
                        functionForm.ContinuingCommunicationFlagIsSet();
                    else
                        functionForm.ContinuingCommunicationFlagIsCleared();
                }
            }
        }
        #endregion

        #region Background poll
        /// <summary>
        /// start runs on a worker by the poll; end gets its bytes on the UI thread. The entry goes
        /// when owner closes.
        /// </summary>
        public void AddAsyncCommunication(Form owner, StartCommunicationDelegate start, EndCommunicationDelegate end)
        {
            AsyncCommunication communication = new AsyncCommunication { Owner = owner, Start = start, End = end };
            asyncCommunications.Add(communication);
            // A closed owner gets no further calls; one already running is still collected, and
            // its End is skipped at the IsDisposed check below.
            owner.FormClosed += delegate { asyncCommunications.Remove(communication); };
        }

        private void timerPoll_Tick(object sender, EventArgs e)
        {
            if (pendingCommunication != null)
            {
                // While the outstanding call runs, the whole tick is skipped, which keeps polls
                // from overlapping.
                if (!GlobalVariable.AsyncResult.IsCompleted)
                    return;
                AsyncCommunication finished = pendingCommunication;
                // Cleared before EndInvoke and End, so if either throws the next tick does not
                // collect the same result a second time.
                pendingCommunication = null;
                // EndInvoke rethrows here, on the UI thread, any exception the Start delegate
                // threw.
                byte[] data = finished.Start.EndInvoke(GlobalVariable.AsyncResult);
                if (!finished.Owner.IsDisposed)
                    finished.End(data);
            }
            // The same tick that collected a result may go on to start the next call.
            if (GlobalVariable.IsStopTickEvent || continuingCommunicationFlag || !Settings.Default.Online || asyncCommunications.Count == 0)
                return;
            // The modulo also brings the index back into range after entries were removed: index 2
            // with two entries left becomes 1.
            nextCommunication = (nextCommunication + 1) % asyncCommunications.Count;
            pendingCommunication = asyncCommunications[nextCommunication];
            GlobalVariable.AsyncResult = pendingCommunication.Start.BeginInvoke(null, null);
        }
        #endregion

        #region Function forms
        private void ShowFunctionForm(Form form)
        {
            form.MdiParent = this;
            form.Show();
            ((IFunctionForm)form).OnlineModeChanged(Settings.Default.Online);
        }
        #endregion

        #region Communication
        /// <summary>
        /// A saved online state opens the port again; if it cannot be opened the program starts
        /// offline, without a message.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (Settings.Default.Online)
                SetOnline(true);
        }

        private void menuOnline_Click(object sender, EventArgs e)
        {
            // Going offline always reports success, so the warning appears only when the port or
            // USB device fails to open.
            if (!SetOnline(!Settings.Default.Online))
            {
                StringBuilder sb = new StringBuilder(256);
                GlobalVariable.GetPrivateProfileString("MainForm", "PortCannotBeOpened", "", sb, sb.Capacity, GlobalVariable.LanguageFilePath);
                // Names the device that failed: "USB" for device 1, otherwise the saved COM port
                // name.
                MessageBox.Show(sb + " " + (Settings.Default.CommunicationDevice == 1 ? "USB" : Settings.Default.ComPort), GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The serial frame formats ModbusProtocol selects: data bits, parity, stop bits.
        /// </summary>
        internal static readonly string[] FrameFormats = { "7,N,2", "7,E,1", "7,O,1", "8,N,2", "8,E,1", "8,O,1" };

        /// <summary>
        /// Opens GlobalVariable.RS232 with the communication settings; false when it cannot be opened.
        /// </summary>
        internal static bool OpenRS232()
        {
            SerialPort port = GlobalVariable.RS232;
            // Closed first so the new settings take effect on a fresh open.
            if (port.IsOpen)
                port.Close();
            // The protocol setting indexes FrameFormats; with "8,E,1" the lines below set 8 data
            // bits, even parity and one stop bit.
            string format = FrameFormats[Settings.Default.ModbusProtocol];
            try
            {
                port.PortName = Settings.Default.ComPort;
                port.BaudRate = Settings.Default.Boundrate;
                port.DataBits = format[0] - '0';
                port.Parity = format[2] == 'E' ? Parity.Even : format[2] == 'O' ? Parity.Odd : Parity.None;
                port.StopBits = format[4] == '2' ? StopBits.Two : StopBits.One;
                port.Open();
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens the USB device of the current servo type as GlobalVariable.USB; false when it cannot be opened.
        /// </summary>
        internal static bool OpenUSB()
        {
            // The previous driver is closed before a new one for the current servo type replaces
            // it.
            GlobalVariable.USB?.Close();
            GlobalVariable.USB = UsbDriverManager.CreateNewUsbDriver(GlobalVariable.ServoType);
            return GlobalVariable.USB.Open();
        }

        /// <summary>
        /// Opens (or closes) the device of the communication settings, saves Settings.Online and
        /// tells the children; false when the device cannot be opened (the program stays offline).
        /// </summary>
        internal bool SetOnline(bool bOnline)
        {
            // Going offline counts as success; otherwise device 1 means USB and any other value
            // the serial port.
            bool opened = !bOnline || (Settings.Default.CommunicationDevice == 1 ? OpenUSB() : OpenRS232());
            if (!bOnline || !opened)
            {
                // Both devices are closed whichever one was chosen, so after a failed open or
                // going offline neither stays open.
                if (GlobalVariable.RS232.IsOpen)
                    GlobalVariable.RS232.Close();
                GlobalVariable.USB?.Close();
                bOnline = false;
            }
            // Saved even after a failed open, so the next start begins offline.
            Settings.Default.Online = bOnline;
            Settings.Default.Save();
            menuOnline.Checked = bOnline;
            foreach (Form child in MdiChildren)
                (child as IFunctionForm)?.OnlineModeChanged(bOnline);
            return opened;
        }
        #endregion

        #region Language and servo type
        private void menuLanguageItem_Click(object sender, EventArgs e)
        {
            // The tag is the language code set in the constructor, which also names the INI file
            // LoadLanguage opens.
            Settings.Default.CurrentLanguage = (string)((ToolStripItem)sender).Tag;
            Settings.Default.Save();
            // The strings must be reloaded before relabelling, or the menus would read the old
            // file.
            GlobalVariable.LoadLanguage();
            LanguageChanged();
            foreach (Form child in MdiChildren)
                (child as IFunctionForm)?.LanguageChanged(GlobalVariable.LanguageFilePath);
        }

        private void LanguageChanged()
        {
            StringBuilder sb = new StringBuilder(256);
            // The window title is key "MainForm" in section "MainForm"; relabel reads the other
            // keys from the same section.
            GlobalVariable.GetPrivateProfileString("MainForm", "MainForm", "", sb, sb.Capacity, GlobalVariable.LanguageFilePath);
            Text = sb.ToString();
            foreach (ToolStripMenuItem menu in new ToolStripMenuItem[] { menuFunction, menuCommunication, menuLanguage, menuServoType })
            {
                relabel(menu, sb);
                foreach (ToolStripItem item in menu.DropDownItems)
                    relabel(item, sb);
            }
            menuOnline.Checked = Settings.Default.Online;
            foreach (ToolStripMenuItem item in menuLanguage.DropDownItems)
                item.Checked = (string)item.Tag == GlobalVariable.CurrentLanguage;
            foreach (ToolStripMenuItem item in menuServoType.DropDownItems)
                item.Checked = item.Text == GlobalVariable.ServoType.ToString();
        }

        private static void relabel(ToolStripItem item, StringBuilder sb)
        {
            // Items without a Name, such as the language and servo entries, keep their text
            // instead of being blanked.
            if (string.IsNullOrEmpty(item.Name))
                return;
            GlobalVariable.GetPrivateProfileString("MainForm", item.Name, "", sb, sb.Capacity, GlobalVariable.LanguageFilePath);
            item.Text = sb.ToString();
        }

        private void menuServoTypeItem_Click(object sender, EventArgs e)
        {
            string servoType = ((ToolStripItem)sender).Text;
            // Parsed before anything is saved, so a text that is not a ServoTypes name throws and
            // leaves the settings unchanged.
            GlobalVariable.ServoType = (ServoTypes)Enum.Parse(typeof(ServoTypes), servoType);
            Settings.Default.CurrentServoType = servoType;
            Settings.Default.Save();
            // Refreshes the check marks so the chosen servo type is ticked.
            LanguageChanged();
        }
        #endregion

        #region Shift key
        public bool PreFilterMessage(ref Message m)
        {
            // WM_KEYDOWN, WM_KEYUP, WM_SYSKEYDOWN, WM_SYSKEYUP
            if (m.Msg >= 0x100 && m.Msg <= 0x105)
                GlobalVariable.IsShiftKeyDown = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
            // Returning false lets every message go on to its window; the filter only observes.
            return false;
        }
        #endregion
    }
}
