/*
 * Checks that choosing a language from the main form's menu relabels the form and the menu and
 * reloads GlobalVariable.MessageString, first in English and then in traditional Chinese. The
 * saved language is written back and reloaded in finally, because the setting and the message
 * table are global and other tests compare text in them.
 */
using System.Linq;
using System.Windows.Forms;
using GalvoNor;
using GalvoNor.Properties;
using Xunit;

namespace GalvoNor.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void LanguageMenuRelabelsMainFormAndReloadsMessages()
        {
            string saved = Settings.Default.CurrentLanguage;
            try
            {
                using (MainForm mainForm = new MainForm())
                {
                    ToolStripMenuItem menuLanguage = Ui.Menu(mainForm, "menuLanguage");
                    // The expected strings are compared exactly, so they must match the entries in
                    // the language files.
                    Ui.ChooseLanguage(mainForm, "en-US");
                    Assert.Equal("Servo drive configuration", mainForm.Text);
                    Assert.Equal("Language", menuLanguage.Text);
                    Assert.Equal("The communication port is not open", GlobalVariable.MessageString[2]);

                    Ui.ChooseLanguage(mainForm, "zh-TW");
                    Assert.Equal("語言", menuLanguage.Text);
                    Assert.Equal("通訊埠尚未開啟", GlobalVariable.MessageString[2]);
                }
            }
            finally
            {
                Settings.Default.CurrentLanguage = saved;
                GlobalVariable.LoadLanguage();
            }
        }
    }
}
