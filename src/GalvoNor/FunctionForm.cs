using System;
using System.Text;
using System.Windows.Forms;

namespace GalvoNor
{
    /// <summary>
    /// 功能視窗的基底類別. The form's name is its section in the language file, and the key of
    /// the same name holds its caption.
    /// </summary>
    public class FunctionForm : Form, IFunctionForm
    {
        private readonly string formName;

        public FunctionForm() : this("FunctionForm") { }

        public FunctionForm(string formName)
        {
            this.formName = formName;
        }

        protected virtual string Help_Path
        {
            get { return formName; }
        }

        public virtual void LanguageChanged(string filePath)
        {
            StringBuilder sb = new StringBuilder(256);
            GlobalVariable.GetPrivateProfileString(formName, formName, "", sb, sb.Capacity, filePath);
            this.Text = sb.ToString();
        }

        public virtual void OnlineModeChanged(bool bOnline) { }

        public virtual void ContinuingCommunicationFlagIsSet() { }

        public virtual void ContinuingCommunicationFlagIsCleared() { }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LanguageChanged(GlobalVariable.LanguageFilePath);
        }
    }
}
