using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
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

        private class AsyncCommunication
        {
            public Form Owner;
            public StartCommunicationDelegate Start;
            public EndCommunicationDelegate End;
        }

        private readonly List<AsyncCommunication> asyncCommunications = new List<AsyncCommunication>();
        private AsyncCommunication pendingCommunication;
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
            Application.AddMessageFilter(this);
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

            // Function forms: one menu item each, named as its language key.
            // menuParameterList

            menuFunction.DropDownItems.Add(new ToolStripMenuItem(null, null, delegate { ShowFunctionForm(new FunctionDlg.PrMode()); }) { Name = "menuPrMode" });

            // menuAutoGainTuning

            // menuMotorResponse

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
            owner.FormClosed += delegate { asyncCommunications.Remove(communication); };
        }

        private void timerPoll_Tick(object sender, EventArgs e)
        {
            if (pendingCommunication != null)
            {
                if (!GlobalVariable.AsyncResult.IsCompleted)
                    return;
                AsyncCommunication finished = pendingCommunication;
                pendingCommunication = null;
                byte[] data = finished.Start.EndInvoke(GlobalVariable.AsyncResult);
                if (!finished.Owner.IsDisposed)
                    finished.End(data);
            }
            if (GlobalVariable.IsStopTickEvent || continuingCommunicationFlag || !Settings.Default.Online || asyncCommunications.Count == 0)
                return;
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
        private void menuOnline_Click(object sender, EventArgs e)
        {
            SetOnline(!Settings.Default.Online);
        }

        private void SetOnline(bool bOnline)
        {
            Settings.Default.Online = bOnline;
            Settings.Default.Save();
            menuOnline.Checked = bOnline;
            foreach (Form child in MdiChildren)
                (child as IFunctionForm)?.OnlineModeChanged(bOnline);
        }
        #endregion

        #region Language and servo type
        private void menuLanguageItem_Click(object sender, EventArgs e)
        {
            Settings.Default.CurrentLanguage = (string)((ToolStripItem)sender).Tag;
            Settings.Default.Save();
            GlobalVariable.LoadLanguage();
            LanguageChanged();
            foreach (Form child in MdiChildren)
                (child as IFunctionForm)?.LanguageChanged(GlobalVariable.LanguageFilePath);
        }

        private void LanguageChanged()
        {
            StringBuilder sb = new StringBuilder(256);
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
            if (string.IsNullOrEmpty(item.Name))
                return;
            GlobalVariable.GetPrivateProfileString("MainForm", item.Name, "", sb, sb.Capacity, GlobalVariable.LanguageFilePath);
            item.Text = sb.ToString();
        }

        private void menuServoTypeItem_Click(object sender, EventArgs e)
        {
            string servoType = ((ToolStripItem)sender).Text;
            GlobalVariable.ServoType = (ServoTypes)Enum.Parse(typeof(ServoTypes), servoType);
            Settings.Default.CurrentServoType = servoType;
            Settings.Default.Save();
            LanguageChanged();
        }
        #endregion

        #region Shift key
        public bool PreFilterMessage(ref Message m)
        {
            // WM_KEYDOWN, WM_KEYUP, WM_SYSKEYDOWN, WM_SYSKEYUP
            if (m.Msg >= 0x100 && m.Msg <= 0x105)
                GlobalVariable.IsShiftKeyDown = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
            return false;
        }
        #endregion
    }
}
