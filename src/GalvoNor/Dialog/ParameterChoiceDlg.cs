using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace GalvoNor.Dialog
{
    /// <summary>
    /// A small modal dialog offering two choices and OK/Cancel. Its texts come from the
    /// [ParameterListForm] section of the language file: the caption under the dialog's name,
    /// the choices under their radio buttons' names, the buttons under btnOK and btnCancel.
    /// </summary>
    internal class ParameterChoiceDlg : Form
    {
        protected readonly RadioButton rbFirst = new RadioButton();
        protected readonly RadioButton rbSecond = new RadioButton();
        private readonly Button btnOK = new Button { Name = "btnOK", DialogResult = DialogResult.OK };
        private readonly Button btnCancel = new Button { Name = "btnCancel", DialogResult = DialogResult.Cancel };

        protected ParameterChoiceDlg(string name, string firstName, string secondName)
        {
            Name = name;
            rbFirst.Name = firstName;
            rbSecond.Name = secondName;
            rbFirst.Checked = true;
            rbFirst.SetBounds(20, 15, 300, 24);
            rbSecond.SetBounds(20, 45, 300, 24);
            btnOK.SetBounds(130, 85, 90, 28);
            btnCancel.SetBounds(230, 85, 90, 28);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(340, 125);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { rbFirst, rbSecond, btnOK, btnCancel });
            foreach (Control control in new Control[] { this, rbFirst, rbSecond, btnOK, btnCancel })
            {
                StringBuilder text = new StringBuilder(256);
                GlobalVariable.GetPrivateProfileString("ParameterListForm", control.Name, "", text, text.Capacity, GlobalVariable.LanguageFilePath);
                control.Text = text.ToString();
            }
        }
    }

    /// <summary>
    /// Asks whether to compare the parameters with their initial values or with the drive's.
    /// </summary>
    internal class CompareParameterDlg : ParameterChoiceDlg
    {
        public CompareParameterDlg() : base("CompareParameterDlg", "rbCompareInitialValue", "rbCompareDriveValue") { }

        public bool IsCompareInitialValue
        {
            get { return rbFirst.Checked; }
        }
    }

    /// <summary>
    /// Asks whether to write only the changed parameters or all of them.
    /// </summary>
    internal class WriteParameterDlg : ParameterChoiceDlg
    {
        public WriteParameterDlg() : base("WriteParameterDlg", "rbWriteChangedParameter", "rbWriteAllParameter") { }

        public bool IsWriteChangedParameter
        {
            get { return rbFirst.Checked; }
        }
    }
}
