/*
 * Runs the motor-response capture form against the simulated drive and checks each plotted series
 * against the samples the drive serves for its channel. The constructor puts the drive online in
 * ASCII mode, sets the servo type to SDH and loads traditional Chinese, because the tests compare
 * labels and messages in that language. served reads the samples the same way the form does, so
 * assertSeries can require every point to be a raw sample times a scale at a fixed time step.
 * Other tests cover the message when no item is chosen, stopping mid-capture, a stopped drive, the
 * limits of the sampling time, the full item list and relabeling.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GalvoNor.FunctionDlg;
using GalvoNor.Properties;
using SDAPlotForm;
using SDAPlotForm.Component;
using Xunit;

namespace GalvoNor.Tests
{
    [Collection(ServoSimulatorFixture.Collection)]
    public class MotorResponseTests
    {
        private readonly ServoSimulatorFixture drive;

        public MotorResponseTests(ServoSimulatorFixture drive)
        {
            this.drive = drive;
            // xUnit builds a new instance for every test, so these settings are applied again
            // before each one, even after another test changed them.
            drive.Online(0);
            GlobalVariable.ServoType = ServoTypes.SDH;
            Settings.Default.Online = true;
            Settings.Default.CurrentLanguage = "zh-TW";
            GlobalVariable.LoadLanguage();
        }

        /// <summary>
        /// Each capture adds one tab to tabStrip1, and the tab's Tag holds the PlotPanel whose
        /// Figure the figure helper returns.
        /// </summary>
        private static TabControl tabs(Control form)
        {
            return Ui.Find<TabControl>(form, "tabStrip1");
        }

        private static Figure figure(Control form, int tab)
        {
            return ((PlotPanel)tabs(form).TabPages[tab].Tag).Figure;
        }

        /// <summary>The samples the drive serves for a channel, read as the form reads them.</summary>
        private static int[] served(int channel, int length)
        {
            // Writing the channel number to group 5 offset 0x14 picks the channel that the
            // following reads return; the "000" prefix fills four characters only for channels 0
            // to 9.
            byte[] select = Encoding.ASCII.GetBytes("000" + channel);
            Assert.True(Communication.PCtoDSP(5, 0x14, ref select, 0, 4, out string errMsg), errMsg);
            int[] samples = new int[length];
            // Samples come in blocks of up to 14 from consecutive offsets starting at 0xA1, eight
            // characters per sample; 1024 samples need 74 blocks, and the last one holds 1024 − 73
            // × 14 = 2 samples.
            for (int block = 0; block * 14 < length; block++)
            {
                byte[] data = new byte[Math.Min(14, length - block * 14) * 8];
                Assert.True(Communication.DSPtoPC(2, 0xA1 + block, ref data, 0, data.Length, out errMsg), errMsg);
                for (int i = 0; i < data.Length / 8; i++)
                {
                    string text = Encoding.ASCII.GetString(data, i * 8, 8);
                    // Each sample is sent as the low word then the high word, so the halves are
                    // swapped before parsing: "FFFEFFFF" becomes "FFFFFFFE", which int.Parse with
                    // HexNumber reads as −2.
                    samples[block * 14 + i] = int.Parse(text.Substring(4, 4) + text.Substring(0, 4), NumberStyles.HexNumber);
                }
            }
            return samples;
        }

        private static void assertSeries(Series series, int channel, double timeStep, double scale)
        {
            // At least one sample must be nonzero, so an all-zero series cannot pass by accident;
            // each X must equal i times the time step and each Y the raw sample times the scale,
            // to nine decimal places.
            int[] raw = served(channel, series.Points.Length);
            Assert.Contains(raw, value => value != 0);
            for (int i = 0; i < raw.Length; i++)
            {
                Assert.Equal(i * timeStep, series.Points[i].X, 9);
                Assert.Equal(raw[i] * scale, series.Points[i].Y, 9);
            }
        }

        // Two channels in bands, then three merged on an edge trigger: a tab each, the series hold
        // the drive's samples scaled (speed: Q0 x 1; current: Q12 x the model's 0.9 A).
        [Fact]
        public void EachCaptureAddsATabWithTheScaledSamplesTheDriveServed()
        {
            using (MainForm mainForm = new MainForm())
            {
                MotorResponseSingleForm form = Ui.Open<MotorResponseSingleForm>(mainForm, "menuMotorResponse");
                // Item 1 on the first channel and item 9 on the second give the speed and the
                // current that the comment above names.
                Ui.Find<ComboBox>(form, "cbRetrieveItem1").SelectedIndex = 1;
                Ui.Find<ComboBox>(form, "cbRetrieveItem2").SelectedIndex = 9;
                drive.TakeLog();
                Ui.Find<Button>(form, "btnStart").PerformClick();
                // The busy flag is held while the capture runs and released once its tab has been
                // added.
                Assert.True(mainForm.ContinuingCommunicationFlag);
                Ui.Pump(() => tabs(form).TabCount == 1);
                Assert.False(mainForm.ContinuingCommunicationFlag);
                // All four items go out: channels 3 and 4 (0000) in the low word, 1 and 2 in the high.
                Assert.Contains("< :0110050900020400000109D1", drive.TakeLog());

                Figure bands = figure(form, 0);
                // Without merging, each channel gets its own chart inside one figure.
                Assert.Equal(2, bands.Charts.Count);
                Assert.Equal("馬達速度 (rpm)", bands.Charts[0].SeriesList.Single().LineName);
                Assert.Equal(1024, bands.Charts[0].SeriesList[0].Points.Length);
                // Speed uses a scale of 1 and current 0.9 / 4096, which is Q12 times the 0.9 A
                // model; both are 0.1 apart on the time axis.
                assertSeries(bands.Charts[0].SeriesList[0], 0, 0.1, 1);
                assertSeries(bands.Charts[1].SeriesList.Single(), 1, 0.1, 0.9 / 4096);

                // The button is found by its « text and clicked before the second capture is set
                // up.
                form.Controls.OfType<Button>().Single(b => b.Text == "\u00AB").PerformClick();
                Ui.Find<ComboBox>(form, "cbRetrieveItem3").SelectedIndex = 3;
                Ui.Find<CheckBox>(form, "ckMergeChannel").Checked = true;
                Ui.Find<ComboBox>(form, "cbTriggerType").SelectedIndex = 1;
                // Trigger type 1 is the rising edge, and the value 500 goes out as a
                // single-register write of 0x01F4 to 0x0512, which the log check below looks for.
                Ui.Find<NumericUpDown>(form, "nudTriggerValue").Value = 500;
                Ui.Find<Button>(form, "btnStart").PerformClick();
                Ui.Pump(() => tabs(form).TabCount == 2);
                Assert.Contains("< :0106051201F4ED", drive.TakeLog());

                Chart merged = figure(form, 1).Charts.Single();
                Assert.Equal(3, merged.SeriesList.Count);
                // Three merged channels give 512 points per series instead of 1024.
                Assert.Equal(512, merged.SeriesList[0].Points.Length);
                assertSeries(merged.SeriesList[0], 0, 0.1, 1);
                // The third channel is scaled by 1/16, unlike speed and current.
                assertSeries(merged.SeriesList[2], 2, 0.1, 1.0 / 16);
                // The tab of the newest capture becomes the selected one.
                Assert.Same(tabs(form).TabPages[1], tabs(form).SelectedTab);
            }
        }

        // Merged with channel 1 unused the chart still comes; 1024 samples at 2 ms switch the time
        // axis to seconds; the model code 0003 (2.6 A) scales a current, negative samples included.
        [Fact]
        public void ScalingFollowsTheModelTheSamplingAndTheMergedChannels()
        {
            // Register 0x0251 holds the model code; 3 gives the 2.6 A of the comment above, and
            // finally puts back 1 for the 0.9 A the other tests expect.
            drive.Set(0x0251, 3);
            try
            {
                using (MainForm mainForm = new MainForm())
                {
                    MotorResponseSingleForm form = Ui.Open<MotorResponseSingleForm>(mainForm, "menuMotorResponse");
                    // Only the second channel is used, which leaves channel 1 empty while merging
                    // is on.
                    Ui.Find<ComboBox>(form, "cbRetrieveItem2").SelectedIndex = 9;
                    Ui.Find<CheckBox>(form, "ckMergeChannel").Checked = true;
                    // Each step of the track bar is 0.1 ms (3 shows as 0.3 ms in the sampling
                    // test), so 20 gives 2 ms; 1024 samples then span about 2 s and the time axis
                    // switches to seconds.
                    Ui.Find<TrackBar>(form, "trackBar1").Value = 20;
                    Ui.Find<Button>(form, "btnStart").PerformClick();
                    Ui.Pump(() => tabs(form).TabCount == 1);

                    Figure merged = figure(form, 0);
                    Assert.EndsWith("(sec)", merged.Text);
                    Series current = merged.Charts.Single().SeriesList.Single();
                    // A negative point shows that the word-swapped parse keeps the sign of the
                    // 32-bit sample.
                    Assert.Contains(current.Points, point => point.Y < 0);
                    assertSeries(current, 1, 0.002, 2.6 / 4096);
                }
            }
            finally
            {
                drive.Set(0x0251, 1);
            }
        }

        [Fact]
        public void StartWithNoItemShowsItsMessage()
        {
            using (MainForm mainForm = new MainForm())
            {
                MotorResponseSingleForm form = Ui.Open<MotorResponseSingleForm>(mainForm, "menuMotorResponse");
                // Answering presses OK on the message box the click raises and returns its text;
                // the capture never starts, so the flag stays false.
                string text = Ui.Answering(DialogResult.OK, () => Ui.Find<Button>(form, "btnStart").PerformClick(), wait: 1000).Single();
                Assert.Equal(GlobalVariable.MessageString[(int)AppMessageBox.需至少選取一個擷取項目], text);
                Assert.False(mainForm.ContinuingCommunicationFlag);
            }
        }

        [Fact]
        public void StopDuringACaptureEndsItAndFreesTheFlag()
        {
            using (MainForm mainForm = new MainForm())
            {
                MotorResponseSingleForm form = Ui.Open<MotorResponseSingleForm>(mainForm, "menuMotorResponse");
                Ui.Find<ComboBox>(form, "cbRetrieveItem1").SelectedIndex = 1;
                drive.TakeLog();
                Ui.Find<Button>(form, "btnStart").PerformClick();
                // Stop is pressed as soon as the log shows the read of the first sample block
                // (function 03, group 02, offset A1), so the capture is still running.
                Ui.Pump(() => drive.Log.Contains("< :010302A1"));
                Ui.Find<Button>(form, "btnStop").PerformClick();
                Assert.False(mainForm.ContinuingCommunicationFlag);
                // After the stop the track bar is enabled again, so the controls locked during a
                // capture come back.
                Assert.True(Ui.Find<TrackBar>(form, "trackBar1").Enabled);
                drive.TakeLog();
                // For 500 ms no further request may reach the drive, and no tab may appear.
                Ui.Pump(() => false, 500);
                Assert.DoesNotContain("< :", drive.TakeLog());
                Assert.Equal(0, tabs(form).TabCount);
            }
        }

        [Fact]
        public void CaptureWithTheDriveStoppedEndsWithItsMessage()
        {
            using (MainForm mainForm = new MainForm())
            {
                MotorResponseSingleForm form = Ui.Open<MotorResponseSingleForm>(mainForm, "menuMotorResponse");
                Ui.Find<ComboBox>(form, "cbRetrieveItem1").SelectedIndex = 1;
                // With the simulator stopped every read times out; the 30 s wait allows for all
                // the retries before the message box appears.
                drive.StopSimulator();
                try
                {
                    string text = Ui.Answering(DialogResult.OK, () => Ui.Find<Button>(form, "btnStart").PerformClick(), wait: 30000).Single();
                    // The message is the communication-failure text, then " ==> ", then the
                    // details.
                    Assert.StartsWith(GlobalVariable.MessageString[(int)AppMessageBox.命令無法完成通訊] + " ==> ", text);
                    Assert.False(mainForm.ContinuingCommunicationFlag);
                    Assert.Equal(0, tabs(form).TabCount);
                }
                finally
                {
                    drive.StartSimulator();
                }
            }
        }

        [Fact]
        public void SamplingTimeStaysWithinOneToAThousand()
        {
            using (MainForm mainForm = new MainForm())
            {
                MotorResponseSingleForm form = Ui.Open<MotorResponseSingleForm>(mainForm, "menuMotorResponse");
                TrackBar trackBar = Ui.Find<TrackBar>(form, "trackBar1");
                Button decrease = Ui.Find<Button>(form, "btnDecreaseSampling"), increase = Ui.Find<Button>(form, "btnIncreaseSampling");
                // Decrease at 1 stays at 1 and two increases reach 3, shown as 0.3 ms; at 1000 an
                // increase stays at 1000, shown as 100.0 ms.
                decrease.PerformClick();
                Assert.Equal(1, trackBar.Value);
                increase.PerformClick();
                increase.PerformClick();
                Assert.Equal(3, trackBar.Value);
                Assert.EndsWith(" = 0.3 ms", Ui.Find<Label>(form, "labSampling").Text);
                trackBar.Value = 1000;
                increase.PerformClick();
                Assert.Equal(1000, trackBar.Value);
                Assert.EndsWith(" = 100.0 ms", Ui.Find<Label>(form, "labSampling").Text);
            }
        }

        [Fact]
        public void ShiftWhileOpeningTheItemListShowsTheFullList()
        {
            using (MainForm mainForm = new MainForm())
            {
                MotorResponseSingleForm form = Ui.Open<MotorResponseSingleForm>(mainForm, "menuMotorResponse");
                ComboBox items = Ui.Find<ComboBox>(form, "cbRetrieveItem1");
                // OnDropDown is protected, so it is called by reflection as opening the list would
                // call it; the list's length then follows GlobalVariable.IsShiftKeyDown.
                MethodInfo onDropDown = typeof(ComboBox).GetMethod("OnDropDown", BindingFlags.NonPublic | BindingFlags.Instance);
                try
                {
                    GlobalVariable.IsShiftKeyDown = true;
                    onDropDown.Invoke(items, new object[] { EventArgs.Empty });
                    // With shift held the list has 32 items, the last one the observer torque
                    // item; without shift it has 28.
                    Assert.Equal(32, items.Items.Count);
                    Assert.Equal("觀測器轉矩 (%)", items.Items[31]);
                }
                finally
                {
                    // The flag is global, so it is cleared even when an assertion fails.
                    GlobalVariable.IsShiftKeyDown = false;
                }
                onDropDown.Invoke(items, new object[] { EventArgs.Empty });
                Assert.Equal(28, items.Items.Count);
            }
        }

        [Fact]
        public void LanguageSwitchRelabelsTheForm()
        {
            try
            {
                using (MainForm mainForm = new MainForm())
                {
                    MotorResponseSingleForm form = Ui.Open<MotorResponseSingleForm>(mainForm, "menuMotorResponse");
                    // Only the English labels are checked, and finally goes back to traditional
                    // Chinese, which the constructor also loads for the other tests.
                    Ui.ChooseLanguage(mainForm, "en-US");
                    Assert.Equal("Motor response (single capture)", form.Text);
                    Assert.Equal("Capture item:", Ui.Find<Label>(form, "labItem3").Text);
                    Assert.Equal("Rising edge", Ui.Find<ComboBox>(form, "cbTriggerType").Items[1]);
                    Assert.Equal("Phase U current (A)", Ui.Find<ComboBox>(form, "cbRetrieveItem4").Items[9]);
                    Assert.StartsWith("Sampling = ", Ui.Find<Label>(form, "labSampling").Text);
                    Assert.Equal("Motor response", Ui.Menu(mainForm, "menuFunction").DropDownItems["menuMotorResponse"].Text);
                }
            }
            finally
            {
                Settings.Default.CurrentLanguage = "zh-TW";
                GlobalVariable.LoadLanguage();
            }
        }
    }
}
