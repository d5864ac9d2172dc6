using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GalvoNor.FunctionDlg;
using GalvoNor.Properties;
using Xunit;

namespace GalvoNor.Tests
{
    public class AutoGainTuningTests
    {
        /// <summary>Runs job on a MainForm and the form opened from its function menu, as the program does.</summary>
        internal static void WithForm(Action<MainForm, AutoGainTuningForm> job)
        {
            using (MainForm mainForm = new MainForm())
            {
                mainForm.Show();
                Menu(mainForm, "menuFunction").DropDownItems["menuAutoGainTuning"].PerformClick();
                job(mainForm, mainForm.MdiChildren.OfType<AutoGainTuningForm>().Single());
            }
        }

        internal static ToolStripMenuItem Menu(MainForm mainForm, string name)
        {
            return (ToolStripMenuItem)mainForm.MainMenuStrip.Items[name];
        }

        internal static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Runs action, closing each message box it opens (none may wait for a click under Xvfb);
        /// gives back their texts.
        /// </summary>
        internal static List<string> ClosingMessageBoxes(Action action)
        {
            List<string> texts = new List<string>();
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        // Mono's MessageBoxForm keeps its text here.
                        texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }

        private static void leave(Control control)
        {
            typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void BandwidthAndInertiaRatioEntriesAreNormalisedOnLeave()
        {
            // SDH and SDAP hide these entries; SDA shows them.
            ServoTypes saved = GlobalVariable.ServoType;
            GlobalVariable.ServoType = ServoTypes.SDA;
            try
            {
                WithForm((mainForm, form) =>
                {
                    TextBox bandwidth = Find<TextBox>(form, "ntbBandwidth");
                    TextBox inertiaRatio = Find<TextBox>(form, "ftbInertiaRatio");
                    foreach (string[] entry in new[] { new[] { "", "100" }, new[] { "007", "7" } })
                    {
                        bandwidth.Text = entry[0];
                        leave(bandwidth);
                        Assert.Equal(entry[1], bandwidth.Text);
                    }
                    foreach (string[] entry in new[] { new[] { "", "4" }, new[] { "4.50", "4.5" } })
                    {
                        inertiaRatio.Text = entry[0];
                        Assert.Empty(ClosingMessageBoxes(() => leave(inertiaRatio)));
                        Assert.Equal(entry[1], inertiaRatio.Text);
                    }

                    // Not a number: the warning, the text stays and the box keeps the focus.
                    bandwidth.Focus();
                    inertiaRatio.Text = "abc";
                    Assert.Equal(new[] { GlobalVariable.MessageString[58] }, ClosingMessageBoxes(() => leave(inertiaRatio)));
                    Assert.Equal("abc", inertiaRatio.Text);
                    Application.DoEvents();
                    Assert.Same(inertiaRatio, form.ActiveControl);
                });
            }
            finally
            {
                GlobalVariable.ServoType = saved;
            }
        }

        [Fact]
        public void LanguageSwitchRelabelsTheForm()
        {
            string saved = Settings.Default.CurrentLanguage;
            try
            {
                WithForm((mainForm, form) =>
                {
                    ToolStripMenuItem menuLanguage = Menu(mainForm, "menuLanguage");
                    menuLanguage.DropDownItems.Cast<ToolStripItem>().First(i => (string)i.Tag == "en-US").PerformClick();
                    Assert.Equal("Auto gain tuning", form.Text);
                    Assert.Equal("Auto notch", Find<Label>(form, "lab_AutonotchTitle").Text);
                    Assert.Equal("PB01 notch frequency 1", Find<Label>(form, "lab_notchPB01").Text);
                    Assert.Equal("Servo on", Find<Button>(form, "btnServoOn").Text);
                    Assert.Equal("&Start", Find<Button>(form, "btnStartPosition").Text);
                    Assert.Equal(new[] { "manual", "auto", "semi-auto" }, Find<ComboBox>(form, "comboAutoManualSwitch").Items.Cast<string>());

                    menuLanguage.DropDownItems.Cast<ToolStripItem>().First(i => (string)i.Tag == "zh-TW").PerformClick();
                    Assert.Equal("自動增益調整", form.Text);
                    Assert.Equal("啟動伺服", Find<Button>(form, "btnServoOn").Text);
                    Assert.Equal(new[] { "手動", "自動", "半自動" }, Find<ComboBox>(form, "comboAutoManualSwitch").Items.Cast<string>());
                });
            }
            finally
            {
                Settings.Default.CurrentLanguage = saved;
                GlobalVariable.LoadLanguage();
            }
        }

        [Fact]
        public void GoingOfflineDisablesTheWriteAndDetectControls()
        {
            bool saved = Settings.Default.Online;
            try
            {
                WithForm((mainForm, form) =>
                {
                    ToolStripMenuItem menuCommunication = Menu(mainForm, "menuCommunication");
                    string[] names = { "ckAutoDetect", "btnWriteToDriver_Gain", "btnWriteToDriver_Notch", "btnUpload" };
                    if (!Settings.Default.Online)
                        menuCommunication.DropDownItems["menuOnline"].PerformClick();
                    Assert.All(names, name => Assert.True(Find<Control>(form, name).Enabled, name));
                    menuCommunication.DropDownItems["menuOnline"].PerformClick();
                    Assert.False(Settings.Default.Online);
                    Assert.All(names, name => Assert.False(Find<Control>(form, name).Enabled, name));
                });
            }
            finally
            {
                Settings.Default.Online = saved;
                Settings.Default.Save();
            }
        }
    }
}
