using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GalvoNor;
using GalvoNor.Properties;
using Xunit;

namespace GalvoNor.Tests
{
    public class LanguageTests
    {
        private static readonly string profile = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "data", "Profile.ini");

        [Fact]
        public void LanguageMenuRelabelsMainFormAndReloadsMessages()
        {
            string saved = Settings.Default.CurrentLanguage;
            try
            {
                using (MainForm mainForm = new MainForm())
                {
                    ToolStripMenuItem menuLanguage = (ToolStripMenuItem)mainForm.MainMenuStrip.Items["menuLanguage"];
                    menuLanguage.DropDownItems.Cast<ToolStripItem>().First(i => (string)i.Tag == "en-US").PerformClick();
                    Assert.Equal("Servo drive configuration", mainForm.Text);
                    Assert.Equal("Language", menuLanguage.Text);
                    Assert.Equal("The communication port is not open", GlobalVariable.MessageString[2]);

                    menuLanguage.DropDownItems.Cast<ToolStripItem>().First(i => (string)i.Tag == "zh-TW").PerformClick();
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

        [Fact]
        public void ProfileStringFollowsTheWindowsRules()
        {
            StringBuilder sb = new StringBuilder(64);
            // case-insensitive section and key; '\' in the path reads as '/'
            Assert.True(GlobalVariable.GetPrivateProfileString("SECTION", "key", "", sb, sb.Capacity, profile.Replace('/', '\\')));
            Assert.Equal("Value text", sb.ToString());
            Assert.True(GlobalVariable.GetPrivateProfileString("Section", "中文", "", sb, sb.Capacity, profile));
            Assert.Equal("繁體中文", sb.ToString());
            Assert.True(GlobalVariable.GetPrivateProfileString("Section", "Quoted", "", sb, sb.Capacity, profile));
            Assert.Equal("quoted", sb.ToString());
            // absent: the default, and false when the default is empty; the buffer is overwritten
            Assert.True(GlobalVariable.GetPrivateProfileString("Section", "Missing", "fallback", sb, sb.Capacity, profile));
            Assert.Equal("fallback", sb.ToString());
            Assert.False(GlobalVariable.GetPrivateProfileString("Other", "Key", "", sb, sb.Capacity, profile));
            Assert.Equal("", sb.ToString());
            Assert.False(GlobalVariable.GetPrivateProfileString("Section", "Key", "", sb, sb.Capacity, profile + ".absent"));
            // truncated to the buffer, NUL included
            StringBuilder small = new StringBuilder(6);
            GlobalVariable.GetPrivateProfileString("Section", "Key", "", small, small.Capacity, profile);
            Assert.Equal("Value", small.ToString());
        }
    }
}
