/*
 * UI tests for AutoGainTuningForm, run against a serial servo simulator shared through an xUnit
 * fixture. Each test builds a MainForm, opens the form through its menu and finds controls by name
 * through the Ui helpers. Some tests check input normalisation and relabelling. Others set
 * simulator registers and wait for the form to show them, or change the mode combo and read back
 * what the drive received. Static state such as GlobalVariable.ServoType, the language and
 * Settings.Default.Online is changed and then restored for later tests.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GalvoNor.FunctionDlg;
using GalvoNor.Properties;
using Xunit;

namespace GalvoNor.Tests
{
    /// <summary>
    /// Tests in one xUnit collection share a single fixture instance and do not run in parallel
    /// with each other, so only one test uses the simulator at a time.
    /// </summary>
    [Collection(ServoSimulatorFixture.Collection)]
    public class AutoGainTuningTests
    {
        // SDA addresses of PA-02, PA-03, the servo status and PB-06 (PB-07 to PB-09 follow).
        private const int PA02 = 0x0302, PA03 = 0x0304, SERVO_STATUS = 0x0200, PB06 = 0x0435;
        private readonly ServoSimulatorFixture drive;

        public AutoGainTuningTests(ServoSimulatorFixture drive)
        {
            this.drive = drive;
        }

        private static void leave(Control control)
        {
            // Calling the protected OnLeave raises the Leave handlers without moving focus, which
            // lets a test check one box at a time.
            typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void BandwidthAndInertiaRatioEntriesAreNormalisedOnLeave()
        {
            // SDH and SDAP hide these entries; SDA shows them.
            ServoTypes saved = GlobalVariable.ServoType;
            // The servo type is set before MainForm and the dialog are built, and restored in
            // finally.
            GlobalVariable.ServoType = ServoTypes.SDA;
            try
            {
                using (MainForm mainForm = new MainForm())
                {
                    AutoGainTuningForm form = Ui.Open<AutoGainTuningForm>(mainForm, "menuAutoGainTuning");
                    TextBox bandwidth = Ui.Find<TextBox>(form, "ntbBandwidth");
                    TextBox inertiaRatio = Ui.Find<TextBox>(form, "ftbInertiaRatio");
                    // Each pair is an entry and its expected text: empty becomes 100, and leading
                    // zeros are dropped.
                    foreach (string[] entry in new[] { new[] { "", "100" }, new[] { "007", "7" } })
                    {
                        bandwidth.Text = entry[0];
                        leave(bandwidth);
                        Assert.Equal(entry[1], bandwidth.Text);
                    }
                    // Empty becomes 4 and a trailing zero is dropped. Answering clicks OK on any
                    // message box and returns the messages, so an empty list means no warning
                    // appeared.
                    foreach (string[] entry in new[] { new[] { "", "4" }, new[] { "4.50", "4.5" } })
                    {
                        inertiaRatio.Text = entry[0];
                        Assert.Empty(Ui.Answering(DialogResult.OK, () => leave(inertiaRatio)));
                        Assert.Equal(entry[1], inertiaRatio.Text);
                    }

                    // Not a number: the warning, the text stays and the box keeps the focus.
                    bandwidth.Focus();
                    inertiaRatio.Text = "abc";
                    Assert.Equal(new[] { GlobalVariable.MessageString[58] }, Ui.Answering(DialogResult.OK, () => leave(inertiaRatio)));
                    Assert.Equal("abc", inertiaRatio.Text);
                    // Pending messages are processed so any queued focus change has run before
                    // ActiveControl is read.
                    Application.DoEvents();
                    Assert.Same(inertiaRatio, form.ActiveControl);
                }
            }
            finally
            {
                GlobalVariable.ServoType = saved;
            }
        }

        [Fact]
        public void LanguageSwitchRelabelsTheForm()
        {
            // The language is restored and reloaded in finally, so later tests see the original
            // strings.
            string saved = Settings.Default.CurrentLanguage;
            try
            {
                using (MainForm mainForm = new MainForm())
                {
                    AutoGainTuningForm form = Ui.Open<AutoGainTuningForm>(mainForm, "menuAutoGainTuning");
                    // Switching language on the main form relabels the dialog that is already
                    // open.
                    Ui.ChooseLanguage(mainForm, "en-US");
                    Assert.Equal("Auto gain tuning", form.Text);
                    Assert.Equal("Auto notch", Ui.Find<Label>(form, "lab_AutonotchTitle").Text);
                    Assert.Equal("PB01 notch frequency 1", Ui.Find<Label>(form, "lab_notchPB01").Text);
                    Assert.Equal("Servo on", Ui.Find<Button>(form, "btnServoOn").Text);
                    Assert.Equal("&Start", Ui.Find<Button>(form, "btnStartPosition").Text);
                    Assert.Equal(new[] { "manual", "auto", "semi-auto" }, Ui.Find<ComboBox>(form, "comboAutoManualSwitch").Items.Cast<string>());

                    Ui.ChooseLanguage(mainForm, "zh-TW");
                    Assert.Equal("自動增益調整", form.Text);
                    Assert.Equal("啟動伺服", Ui.Find<Button>(form, "btnServoOn").Text);
                    Assert.Equal(new[] { "手動", "自動", "半自動" }, Ui.Find<ComboBox>(form, "comboAutoManualSwitch").Items.Cast<string>());
                }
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
            drive.Online(0);
            Settings.Default.Online = true;
            using (MainForm mainForm = new MainForm())
            {
                AutoGainTuningForm form = Ui.Open<AutoGainTuningForm>(mainForm, "menuAutoGainTuning");
                string[] names = { "ckAutoDetect", "btnWriteToDriver_Gain", "btnWriteToDriver_Notch", "btnUpload" };
                Assert.All(names, name => Assert.True(Ui.Find<Control>(form, name).Enabled, name));
                // Clicking menuOnline while online switches the setting off, which the next
                // assertion confirms.
                Ui.Menu(mainForm, "menuCommunication").DropDownItems["menuOnline"].PerformClick();
                Assert.False(Settings.Default.Online);
                Assert.All(names, name => Assert.False(Ui.Find<Control>(form, name).Enabled, name));
            }
            // Online is set back to true for the tests that follow.
            Settings.Default.Online = true;
        }

        /// <summary>Opens the form online against the simulator with chkActivate as given.</summary>
        private void withDrive(bool activate, Action<AutoGainTuningForm> job)
        {
            drive.Online(0);
            Settings.Default.Online = true;
            using (MainForm mainForm = new MainForm())
            {
                AutoGainTuningForm form = Ui.Open<AutoGainTuningForm>(mainForm, "menuAutoGainTuning");
                // Tests that wait for the form to pick up register values pass true; tests that
                // change the mode from the combo pass false.
                Ui.Find<CheckBox>(form, "chkActivate").Checked = activate;
                job(form);
            }
        }

        // PA02, the mode shown, and which of panelPbs, panelPa03 and panelPb06 are enabled.
        [Fact]
        public void WorkAreaShowsTheDrivesTuningModeStatusAndParameters()
        {
            // These registers are seeded before the form opens: the status is 1, PB-06 to PB-09
            // are 10, 20, 30 and 40, and PA-03 is 0x000B.
            drive.Set(SERVO_STATUS, 1);
            for (int i = 0; i < 4; i++)
                drive.Set(PB06 + i, 10 * (i + 1));
            drive.Set(PA03, 0x000B);
            withDrive(true, form =>
            {
                Label mode = Ui.Find<Label>(form, "labTunningMode");
                // Each row holds a PA-02 value, the mode label expected for it, and whether
                // panelPbs, panelPa03 and panelPb06 are enabled. 0 enables only panelPbs, 2 only
                // panelPa03, and 3 both panelPa03 and panelPb06.
                foreach (object[] row in new[] { new object[] { 0, "手動調整", true, false, false }, new object[] { 2, "自動調整", false, true, false },
                    new object[] { 3, "半自動調整", false, true, true } })
                {
                    drive.Set(PA02, (int)row[0]);
                    // Pump waits until the label matches. If it gives up, the Assert that follows
                    // reports the text that was actually shown.
                    Ui.Pump(() => mode.Text == (string)row[1]);
                    Assert.Equal(row[1], mode.Text);
                    Assert.Equal(new[] { row[2], row[3], row[4] }, new[] { "panelPbs", "panelPa03", "panelPb06" }.Select(name => (object)Ui.Find<Panel>(form, name).Enabled));
                    Assert.Equal("伺服啟動", Ui.Find<Label>(form, "labServoStatus").Text);
                    Assert.Equal(new[] { "10", "20", "30", "40" }, new[] { "dspPb06", "dspPb07", "dspPb08", "dspPb09" }.Select(name => Ui.Find<Label>(form, name).Text));
                    Assert.Equal("20", Ui.Find<TextBox>(form, "texPb07Input").Text);
                    // PA-03 is shown as four hex digits.
                    Assert.Equal("000B", Ui.Find<ComboBox>(form, "comboPa03").SelectedItem);
                }
            });
        }

        // In place of the simulator, a drive that answers every read with 3, every other time with a
        // space for a digit ("0 03", its checksum still right): each read is repeated and shows 3.
        [Fact]
        public void AReplyThatIsNotHexIsReadAgain()
        {
            // The simulator is stopped so this thread can open the drive-side port itself.
            drive.StopSimulator();
            bool done = false;
            Thread answering = new Thread(() =>
            {
                using (SerialPort line = new SerialPort(drive.DrivePortNames[0]) { ReadTimeout = 100 })
                {
                    line.Open();
                    // The 100 ms read timeout lets the loop check done regularly even when no
                    // request arrives.
                    for (int replies = 0; !done;)
                    {
                        try
                        {
                            line.ReadLine();
                            line.Write(replies++ % 2 == 0 ? ":0103020 03F7\r\n" : ":0103020003F7\r\n");
                        }
                        catch (TimeoutException)
                        {
                        }
                    }
                }
            });
            answering.Start();
            try
            {
                withDrive(true, form =>
                {
                    // Every read answers 3, so PA-02 reads as 3 and shows the semi-auto label.
                    // Likewise, PB-09 shows 3.
                    Assert.True(Ui.Pump(() => Ui.Find<Label>(form, "labTunningMode").Text == "半自動調整"));
                    Assert.Equal("3", Ui.Find<Label>(form, "dspPb09").Text);
                });
            }
            finally
            {
                // The thread is stopped and joined before the simulator restarts, so the port is
                // closed before the simulator reopens it.
                done = true;
                answering.Join();
                drive.StartSimulator();
            }
        }

        [Fact]
        public void ChoosingAModeWritesPA02AndTheDisplayFollows()
        {
            drive.Set(PA02, 0);
            withDrive(false, form =>
            {
                // The log is taken once here so the later check only covers traffic caused by the
                // selection.
                drive.TakeLog();
                Ui.Find<ComboBox>(form, "comboAutoManualSwitch").SelectedIndex = 2;
                Assert.Equal(3, drive.Get(PA02));
                Assert.Contains("< :010603020003F1", drive.TakeLog());
                Assert.Equal("半自動調整", Ui.Find<Label>(form, "labTunningMode").Text);
                Assert.True(Ui.Find<Panel>(form, "panelPb06").Enabled);
            });
        }

        [Fact]
        public void AFailedModeWriteShowsTheError()
        {
            withDrive(false, form =>
            {
                // The simulator stops after the form has opened, so the mode write gets no answer.
                // The expected message is the text of a default TimeoutException.
                drive.StopSimulator();
                try
                {
                    List<string> messages = Ui.Answering(DialogResult.OK, () => Ui.Find<ComboBox>(form, "comboAutoManualSwitch").SelectedIndex = 1);
                    Assert.Equal(new[] { new TimeoutException().Message }, messages);
                }
                finally
                {
                    drive.StartSimulator();
                }
            });
        }

        // PA02 0 and 1 show index 0 (manual), 2 and 3 index 1 and 2; index 0, 1, 2 write 0, 2, 3.
        [Fact]
        public void ModeMapsToTheComboIndexAndBack()
        {
            withDrive(true, form =>
            {
                ComboBox modes = Ui.Find<ComboBox>(form, "comboAutoManualSwitch");
                // indexOf maps a PA-02 value to the combo index it should show.
                int[] indexOf = { 0, 0, 1, 2 };
                // Each value moves the selection away from the last one.
                foreach (int pa02 in new[] { 0, 3, 1, 2 })
                {
                    drive.Set(PA02, pa02);
                    Ui.Pump(() => modes.SelectedIndex == indexOf[pa02]);
                    Assert.Equal(indexOf[pa02], modes.SelectedIndex);
                }
                // Writes are checked with chkActivate cleared, as in the other write test.
                Ui.Find<CheckBox>(form, "chkActivate").Checked = false;
                int[] written = { 0, 2, 3 };
                // The loop left index 1, for PA-02 = 2. Counting down from 2 changes the selection
                // at every step, so every assignment raises a change and triggers a write.
                for (int index = 2; index >= 0; index--)
                {
                    modes.SelectedIndex = index;
                    Assert.Equal(written[index], drive.Get(PA02));
                }
            });
        }
    }
}
