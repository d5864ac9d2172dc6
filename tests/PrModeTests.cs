/*
 * Drives the PR mode form through MainForm's menu and checks its path editor, conversions,
 * division dialog, language switch, file toolbar and input validation without a drive. A second
 * class repeats the form's read and write jobs against the shared simulated drive and checks its
 * registers and request log. Session opens the form and closes it again. Click moves the editor
 * between entries, which also stores the shown entry's controls into PR64WriteData. Each test
 * starts from a fresh Session, so no edits carry over between tests. Registers are written and
 * read as 32-bit pairs, low word first.
 */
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
    /// <summary>
    /// The PR mode form as the program opens it (MainForm's menu), its jobs without a drive and
    /// the rules its entries and tables rest on.
    /// </summary>
    public class PrModeTests
    {
        /// <summary>
        /// MainForm with the form open. Closing the form ends its entry in MainForm's poll (under
        /// Mono neither disposing nor closing MainForm closes its children, and its poll goes on).
        /// </summary>
        internal sealed class Session : IDisposable
        {
            public readonly MainForm MainForm = new MainForm();
            public readonly PrMode Form;

            public Session(bool pathPage = true)
            {
                // Offline is set before the form opens, so the form starts with no drive link;
                // RunAndStopAPathAndShowTheCurrentOne turns it on only for its own steps.
                Settings.Default.Online = false;
                // Opens the form the way a user does, through MainForm's menu item, so it is
                // parented and polled as in the program.
                Form = Ui.Open<PrMode>(MainForm, "menuPrMode");
                if (pathPage)
                    Form.btn_Pr64.PerformClick();
            }

            public void Dispose()
            {
                // The form must be closed before MainForm is disposed, because disposing MainForm
                // does not end the form's entry in the poll.
                Form.Close();
                MainForm.Dispose();
            }
        }

        /// <summary>
        /// Entry buttons sit in panel4 in entry order, so entry n is control n - 1. Clicking stores
        /// the shown entry's controls into PR64WriteData and then shows entry n.
        /// </summary>
        internal static void Click(PrMode form, int entry)
        {
            ((Button)form.panel4.Controls[entry - 1]).PerformClick();
        }

        [Fact]
        public void PathEditorKeepsEditsAcrossEntriesAndSteps()
        {
            using (Session session = new Session())
            {
                PrMode form = session.Form;
                // The session opens on entry 1, and clicking 3 stores entry 1 first. Entry n shows
                // its word as PE(2n+1), so entry 3 shows PE07.
                Click(form, 3);
                Assert.StartsWith("PR#03", form.btn_typemode.Text);
                Assert.StartsWith("PE07:", form.lab_PE03.Text);
                form.cb_typechoose.SelectedIndex = 2;
                Assert.Same(form.tabPage_TYPE2, form.tab_PR64.SelectedTab);
                form.Radbtn2_01.Checked = true;
                form.cb2_16PenACC.SelectedIndex = 3;
                form.tb2_bigdata.Text = "1000";

                // Stepping down stores entry 3: "00000342" as its word and 1000 as hex 000003e8 as
                // its data. Entry 4 was never edited, so its type box reads 0.
                form.but_PR64down.PerformClick();
                Assert.StartsWith("PR#04", form.btn_typemode.Text);
                Assert.Equal("00000342", form.PR64WriteData[0][2]);
                Assert.Equal("000003e8", form.PR64WriteData[1][2]);
                // The button text shows the stored type. The trailing asterisk marks that the
                // entry was edited in the form.
                Assert.StartsWith("[PR#03] T:2", form.panel4.Controls[2].Text);
                Assert.EndsWith("*", form.panel4.Controls[2].Text);
                Assert.Equal(0, form.cb_typechoose.SelectedIndex);

                // Stepping back up decodes entry 3's stored words into every control, including
                // the radio button, the ACC choice and the data box.
                form.btn_PR64up.PerformClick();
                Assert.StartsWith("PR#03", form.btn_typemode.Text);
                Assert.Equal(2, form.cb_typechoose.SelectedIndex);
                Assert.True(form.Radbtn2_01.Checked);
                Assert.Equal(3, form.cb2_16PenACC.SelectedIndex);
                Assert.Equal("1000", form.tb2_bigdata.Text);

                // The path header shows the entry of the title, not entry 1.
                form.cb_typechoose.SelectedIndex = 0;
                // The type was changed on screen but not stored. Showing the path page again
                // reloads the entry named in the title, so type 2 returns.
                form.btn_Pr64.PerformClick();
                form.btn_Pr64.PerformClick();
                Assert.Equal(2, form.cb_typechoose.SelectedIndex);
            }
        }

        [Fact]
        public void DegreesConvertToPulsesOfOneTurn()
        {
            using (Session session = new Session())
            {
                PrMode form = session.Form;
                // Index 6 is the type whose data box is tbA_bigdata.
                form.cb_typechoose.SelectedIndex = 6;
                form.tb_degree.Text = "90";
                form.btn_Degree2pulse.PerformClick();
                // 90 degrees gives 1048576, a quarter of one turn, so a turn is 4194304 pulses.
                Assert.Equal("1048576", form.tbA_bigdata.Text);
                // Text that is not a number leaves the previous result unchanged.
                form.tb_degree.Text = "x";
                form.btn_Degree2pulse.PerformClick();
                Assert.Equal("1048576", form.tbA_bigdata.Text);
            }
        }

        [Fact]
        public void DivisionFillsConsecutiveEntriesFromTheCurrentOne()
        {
            using (Session session = new Session())
            {
                PrMode form = session.Form;
                Click(form, 5);
                // The division dialog opens as an MDI child of MainForm. DoEvents lets it show
                // before its controls are read.
                form.btn_division.PerformClick();
                Application.DoEvents();
                PRmodeDivision division = form.pRmodeDivision;
                Assert.Contains(division, session.MainForm.MdiChildren);
                Assert.Equal("PR#05", division.lab_StartPath.Text);
                // The ACC list is labelled with the speed table's values, here POA02 as 200 from
                // PF50.
                Assert.Equal("POA02: 200 (PF50)", division.cb_ACC.Items[1]);
                division.nud_Count.Value = 3;
                division.tb_Distance.Text = "1000";
                division.cb_ACC.SelectedIndex = 1;
                division.cb_SPD.SelectedIndex = 2;
                // 1000 over 3 entries gives 333, 333 and then 334, so the last entry takes the
                // remainder. That is 0x14d, 0x14d and 0x14e, written from entry 5 onward, and the
                // last word differs from the others.
                division.btn_OK.PerformClick();

                // Confirming releases the dialog reference held by the form.
                Assert.Null(form.pRmodeDivision);
                Assert.Equal(new[] { "00020183", "00020183", "00020182" }, form.PR64WriteData[0].Skip(4).Take(3));
                Assert.Equal(new[] { "0000014d", "0000014d", "0000014e" }, form.PR64WriteData[1].Skip(4).Take(3));
                Assert.Equal("[PR#07] T:2", form.panel4.Controls[6].Text);
                Assert.Equal(3, form.cb_typechoose.SelectedIndex);
                Assert.Equal("333", form.tb2_bigdata.Text);
                Assert.True(form.Radbtn2_10.Checked);
            }
        }

        [Fact]
        public void LanguageSwitchRelabelsTheFormAndKeepsTheEntries()
        {
            // The language is a saved setting shared with other tests, so it is restored and
            // reloaded even when an assertion fails.
            string saved = Settings.Default.CurrentLanguage;
            try
            {
                using (Session session = new Session())
                {
                    PrMode form = session.Form;
                    form.cb_typechoose.SelectedIndex = 6;
                    // Clicking stores entry 1 as the type at index 6 with defaults, word
                    // "0000000A". Entry 2 is then shown in the title.
                    Click(form, 2);
                    // Switching language relabels captions, tooltips, list items and radio texts
                    // in place, with the form still open.
                    Ui.ChooseLanguage(session.MainForm, "en-US");

                    Assert.Equal("PR mode", form.Text);
                    Assert.Equal("Home settings", form.btn_homeSet.Text);
                    Assert.Equal("Read all parameters from the drive", form.tbReadAllParameter.ToolTipText);
                    Assert.Equal("PR#02  TYPE Settings", form.btn_typemode.Text);
                    Assert.Equal("01 Speed control", form.cb_typechoose.Items[1]);
                    Assert.Equal("None", form.cb_EV1_ON.Items[0]);
                    Assert.Equal("10 Incremental", form.Radbtn2_10.Text);
                    // The stored table is not touched by relabelling.
                    Assert.Equal("0000000A", form.PR64WriteData[0][0]);

                    Ui.ChooseLanguage(session.MainForm, "zh-TW");
                    Assert.Equal("原點復歸設定", form.btn_homeSet.Text);
                    Assert.Equal("PR#02  TYPE路徑型式", form.btn_typemode.Text);
                    Assert.Equal("0000000A", form.PR64WriteData[0][0]);
                }
            }
            finally
            {
                Settings.Default.CurrentLanguage = saved;
                GlobalVariable.LoadLanguage();
            }
        }

        [Fact]
        public void EntryWordsEncodeTheControlsOfEachType()
        {
            using (Session session = new Session())
            {
                PrMode form = session.Form;
                // type 1: trigger bits 4/2/1, ACC, DEC, a 0, DLY
                form.cb_typechoose.SelectedIndex = 1;
                // The type 1 word "00205351" reads from its low digit up: type 1, then trigger
                // digit 5 (4 for opt1 YES plus 1 for PPS, 2 left clear), ACC 3, DEC 5, a 0, DLY 2.
                // The data -1 is stored as the 32-bit two's complement ffffffff.
                form.Radbtn1_opt1YES.Checked = form.Radbtn1_opt3PPS.Checked = true;
                form.cb1_16PenACC.SelectedIndex = 3;
                form.cb1_16PenDEC.SelectedIndex = 5;
                form.cb1_16PenDLY.SelectedIndex = 2;
                form.tb1_bigdata.Text = "-1";
                Click(form, 2);
                Assert.Equal("00205351", form.PR64WriteData[0][0]);
                Assert.Equal("ffffffff", form.PR64WriteData[1][0]);
                // type 7: speed-mode bit and delay; the data is the target entry
                form.cb_typechoose.SelectedIndex = 4;
                form.Radbtn7_opt1YES.Checked = true;
                // Type 7 is 7 in the low digit, the speed-mode bit gives digit 1 = 1, and DLY 15
                // gives digit F. The data word is the chosen target entry, 12 as 0000000c, and it
                // is also kept in the entry button's Tag.
                form.cb7_16PenDLY.SelectedIndex = 15;
                form.cb7_bigdata.SelectedIndex = 12;
                Click(form, 3);
                Assert.Equal("00F00017", form.PR64WriteData[0][1]);
                Assert.Equal("0000000c", form.PR64WriteData[1][1]);
                Assert.Equal("12", form.panel4.Controls[1].Tag);
                // type 8: mark mode, delay, group, number, probe bits; a parameter as data
                form.cb_typechoose.SelectedIndex = 5;
                // For type 8 the data word comes from the chosen parameter group and number, not
                // from a typed value.
                form.Radbtn8_opt3YES.Checked = true;
                form.cb_type8_group.SelectedIndex = 2;
                form.cb_type8_number.SelectedItem = "07";
                form.cb8_bigdata.SelectedIndex = 1;
                form.cb_type8_group_panelADD.SelectedIndex = 1;
                form.cb_type8_number_panelADD.SelectedItem = "12";
                Click(form, 4);
                Assert.Equal("04030748", form.PR64WriteData[0][2]);
                Assert.Equal("000000d4", form.PR64WriteData[1][2]);
                // type A: stop mode, DLY, SPD, DEC, ACC, direction and option bits
                form.cb_typechoose.SelectedIndex = 6;
                form.RadbtnA_2.Checked = form.RadbtnA_opt1YES.Checked = form.RadbtnA_opt5YES.Checked = form.RadbtnA_opt4_1.Checked = true;
                form.cbA_16PenSPD.SelectedIndex = 10;
                // 4194303 is one pulse short of a full turn and is stored as 003fffff.
                form.tbA_bigdata.Text = "4194303";
                Click(form, 5);
                Assert.Equal("050A009A", form.PR64WriteData[0][3]);
                Assert.Equal("003fffff", form.PR64WriteData[1][3]);

                // decoding: each word back into the controls of its type
                Click(form, 1);
                Assert.Equal(1, form.cb_typechoose.SelectedIndex);
                Assert.True(form.Radbtn1_opt1YES.Checked && form.Radbtn1_opt2No.Checked && form.Radbtn1_opt3PPS.Checked);
                Assert.Equal(new[] { 3, 5, 2 }, new[] { form.cb1_16PenACC.SelectedIndex, form.cb1_16PenDEC.SelectedIndex, form.cb1_16PenDLY.SelectedIndex });
                Assert.Equal("-1", form.tb1_bigdata.Text);
                // The decoded data also appears in entry 1's second register label, PE04.
                Assert.Equal("PE04:-1", form.lab_PE04.Text);
                Click(form, 3);
                Assert.Equal(5, form.cb_typechoose.SelectedIndex);
                Assert.Equal(new object[] { 2, "07", 1, 1, "12" }, new object[] { form.cb_type8_group.SelectedIndex, form.cb_type8_number.Text,
                    form.cb8_bigdata.SelectedIndex, form.cb_type8_group_panelADD.SelectedIndex, form.cb_type8_number_panelADD.Text });
                Assert.True(form.Radbtn8_opt3YES.Checked && form.Radbtn8_opt1NO.Checked);
                Click(form, 4);
                Assert.True(form.RadbtnA_2.Checked && form.RadbtnA_opt1YES.Checked && form.RadbtnA_opt2No.Checked && form.RadbtnA_opt5YES.Checked && form.RadbtnA_opt4_1.Checked);
                Assert.Equal(10, form.cbA_16PenSPD.SelectedIndex);
                Assert.Equal("4194303", form.tbA_bigdata.Text);
                // type 8 data-mode digits 0 to 3 all mean a plain value
                form.PR64WriteData[0][5] = "01010108";
                form.PR64WriteData[1][5] = "000001f4";
                Click(form, 6);
                Assert.Equal(0, form.cb8_bigdata.SelectedIndex);
                Assert.Equal("500", form.tb8_bigdata_panelADD.Text);
            }
        }

        [Fact]
        public void DecodingRefusesEntriesOutOfRange()
        {
            using (Session session = new Session())
            {
                PrMode form = session.Form;
                // a jump past entry 63, a group digit of 7, an option digit past the radio buttons
                form.PR64WriteData[0][9] = "00000007";
                form.PR64WriteData[1][9] = "00000050";
                form.PR64WriteData[0][10] = "00770108";
                form.PR64WriteData[0][11] = "000000F2";
                // Each refused entry raises one message box. Answering collects the texts in order
                // and answers each one OK.
                List<string> messages = Ui.Answering(DialogResult.OK, delegate
                {
                    // PR64_Matrix2Control takes the entry number as text. A refused target leaves
                    // the list at its first item.
                    form.PR64_Matrix2Control("10");
                    Assert.Equal(0, form.cb7_bigdata.SelectedIndex);
                    form.PR64_Matrix2Control("11");
                    Assert.Equal(0, form.cb_type8_group.SelectedIndex);
                    form.PR64_Matrix2Control("12");
                });
                // The three refusals give messages 100, 101 and 102, one for each kind of fault.
                Assert.Equal(new[] { GlobalVariable.MessageString[100], GlobalVariable.MessageString[101], GlobalVariable.MessageString[102] }, messages);
            }
        }

        [Fact]
        public void Type8EntryOfAnotherGroupKeepsItsNumber()
        {
            using (Session session = new Session())
            {
                PrMode form = session.Form;
                form.cb_typechoose.SelectedIndex = 5;
                // Entry 1 is stored as type 8 in group 4, number 50. Entry 2 then shows group 0
                // before the editor moves back to entry 1.
                form.cb_type8_group.SelectedIndex = 4;
                form.cb_type8_number.SelectedItem = "50";
                Click(form, 2);
                form.cb_typechoose.SelectedIndex = 5;
                form.cb_type8_group.SelectedIndex = 0;
                // Decoding entry 1 sets its own group before its number, so the number 50 is found
                // without a message.
                Assert.Empty(Ui.Answering(DialogResult.OK, () => Click(form, 1)));
                Assert.Equal(4, form.cb_type8_group.SelectedIndex);
                Assert.Equal("50", form.cb_type8_number.Text);
            }
        }

        [Fact]
        public void ToolbarSavesStartsNewAndOpensAParameterFile()
        {
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prmode-" + Guid.NewGuid().ToString("N") + ".par");
            try
            {
                using (Session session = new Session())
                {
                    PrMode form = session.Form;
                    // Entry 10 is set to type 1 with data 500 and stored by moving to entry 11, so
                    // the saved file holds it.
                    Click(form, 10);
                    form.cb_typechoose.SelectedIndex = 1;
                    form.tb1_bigdata.Text = "500";
                    Click(form, 11);
                    // Answering also fills the given file dialog with the path, so the save runs
                    // without user input.
                    Ui.Answering(DialogResult.OK, form.tbSaveParameterFile.PerformClick, form.saveFileDialog, file);
                    Assert.True(System.IO.File.Exists(file));

                    // Answering No to the prompt from New skips saving and still clears the table,
                    // so entry 10 returns to zero and its button shows type 0.
                    Ui.Answering(DialogResult.No, form.tbNewParameterFile.PerformClick);
                    Assert.Equal("00000000", form.PR64WriteData[0][9]);
                    Assert.Equal("[PR#10] T:0", form.panel4.Controls[9].Text);

                    // Opening the file restores entry 10's word and data and relabels its button.
                    Ui.Answering(DialogResult.OK, form.tbOpenParameterFile.PerformClick, form.openFileDialog, file);
                    Assert.Equal("00000001", form.PR64WriteData[0][9]);
                    Assert.Equal("000001f4", form.PR64WriteData[1][9]);
                    Assert.StartsWith("[PR#10] T:1", form.panel4.Controls[9].Text);
                }
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void ASaveThatFailsIsReported()
        {
            // The path points into a folder that does not exist, so the save must fail.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prmode-" + Guid.NewGuid().ToString("N"), "United.par");
            using (Session session = new Session())
            {
                List<string> messages = Ui.Answering(DialogResult.OK, session.Form.tbSaveParameterFile.PerformClick, session.Form.saveFileDialog, file);
                // The failure is shown as exactly one message, and no file appears.
                Assert.Single(messages);
                Assert.False(System.IO.File.Exists(file));
            }
        }

        [Fact]
        public void ValuesOutsideTheirRangeAreRefused()
        {
            // false keeps the session on the form's first page instead of the path editor.
            using (Session session = new Session(false))
            {
                PrMode form = session.Form;
                form.btn_OtherParaSet.PerformClick();
                // PA06 accepts up to 67108864. One more fails validation with message 18, the
                // range message.
                form.tb_PA06.Text = "67108865";
                Assert.False(form.ValidateChildren());
                Assert.Equal(GlobalVariable.MessageString[18], form.errorProvider1.GetError(form.tb_PA06));
                form.tb_PA06.Text = "67108864";
                // Text that is not a number gives message 46 instead.
                form.tb_PA07.Text = "abc";
                Assert.False(form.ValidateChildren());
                Assert.Equal(GlobalVariable.MessageString[46], form.errorProvider1.GetError(form.tb_PA07));
                form.tb_PA07.Text = "1";
                // Once both values are valid, validation passes and both error texts are cleared.
                Assert.True(form.ValidateChildren());
                Assert.Equal("", form.errorProvider1.GetError(form.tb_PA06));
                Assert.Equal("", form.errorProvider1.GetError(form.tb_PA07));
                // the speed table: POV01 takes 1 to 6000
                form.btn_SpeedSet.PerformClick();
                form.btn_interSpeedSet.PerformClick();
                // The last group panel holds the POV boxes, and its first row's text box is POV01.
                TextBox pov01 = (TextBox)form.panel_48pen.Controls.OfType<Panel>().Last().Controls[0].Controls[0];
                pov01.Text = "6001";
                Assert.False(form.ValidateChildren());
                Assert.Equal(GlobalVariable.MessageString[18], form.errorProvider1.GetError(pov01));
            }
        }
    }

    /// <summary>
    /// The PR mode form's jobs against the simulated drive. Each runs under Answering, so a
    /// message box (a failed exchange) is answered and fails the test instead of blocking it.
    /// </summary>
    [Collection(ServoSimulatorFixture.Collection)]
    public class PrModeDriveTests
    {
        /// <summary>
        /// The fixture is shared by the whole collection. Each test sets it online as drive 0 in
        /// the constructor, because xUnit builds a new instance per test.
        /// </summary>
        private readonly ServoSimulatorFixture drive;

        public PrModeDriveTests(ServoSimulatorFixture drive)
        {
            this.drive = drive;
            drive.Online(0);
        }

        private static void run(Action action)
        {
            // Any message box means a failed exchange, so the list of answered boxes must be
            // empty.
            Assert.Empty(Ui.Answering(DialogResult.OK, action));
        }

        /// <summary>A 32-bit value as the drive holds it: low word at address, high word above.</summary>
        private void set32(int address, int value)
        {
            drive.Set(address, value & 0xFFFF);
            drive.Set(address + 1, (value >> 16) & 0xFFFF);
        }

        private int get32(int address)
        {
            // Reads the pair back in the same layout as set32: high word shifted up 16 bits, OR'ed
            // with the low word.
            return drive.Get(address + 1) << 16 | drive.Get(address);
        }

        private static int count(string log, string frameStart)
        {
            // Counts the log lines holding "< " followed by the frame start, so only requests that
            // begin with that text are counted.
            return log.Split('\n').Count(line => line.Contains("< " + frameStart));
        }

        /// <summary>The simulator's log until it holds expected requests starting so (it comes a little late).</summary>
        private string logUntil(string frameStart, int expected)
        {
            // The log is accumulated across takes, since each TakeLog call returns only what has
            // arrived since the last one.
            string log = "";
            // Waits up to 50 rounds of 50 ms. If the count is never reached, the log is returned
            // anyway, so the caller's assertion reports the shortfall.
            for (int i = 0; i < 50 && count(log += drive.TakeLog(), frameStart) < expected; i++)
                System.Threading.Thread.Sleep(50);
            return log;
        }

        private static TextBox speedBox(PrMode form, int index)
        {
            // Boxes come in three group panels of 16. Index 35, for example, is group 2, row 3,
            // and each row's text box is its first control.
            Panel group = form.panel_48pen.Controls.OfType<Panel>().ElementAt(index / 16);
            return (TextBox)group.Controls[index % 16].Controls[0];
        }

        [Fact]
        public void SpeedTimeTableReadsAndWritesBackAnEdit()
        {
            using (PrModeTests.Session session = new PrModeTests.Session(false))
            {
                PrMode form = session.Form;
                form.btn_SpeedSet.PerformClick();
                // PF49 at 0x0860 is POA01, the first box. The log is emptied first so that only
                // this job's requests are counted.
                set32(0x0860, 1234);
                drive.TakeLog();
                run(form.but_READ1_speedtime.PerformClick);
                // A read sends one request per box, 48 in all.
                Assert.Equal(48, count(logUntil(":010308", 48), ":010308"));
                Assert.Equal("1234", speedBox(form, 0).Text);

                // Box 2 is POA03 (PF51, 0x0864). Writing sends all 48 boxes, so the unedited POA01
                // keeps 1234.
                speedBox(form, 2).Text = "555";
                run(form.but_WRITE1_speedtime.PerformClick);
                Assert.Equal(48, count(logUntil(":011008", 48), ":011008"));
                Assert.Equal(555, get32(0x0864));
                Assert.Equal(1234, get32(0x0860));
            }
        }

        [Fact]
        public void SpeedTableBoxesMapToTheirPfRegisters()
        {
            // boxes 0-15 POA (PF49-PF64), 16-31 DLY (PF65-PF80), 32-47 POV (PF33-PF48); PFn is at 0x0800 + 2(n - 1)
            int[] firstPf = { 49, 65, 33 };
            using (PrModeTests.Session session = new PrModeTests.Session(false))
            {
                PrMode form = session.Form;
                form.btn_SpeedSet.PerformClick();
                for (int pf = 33; pf <= 80; pf++)
                    set32(0x0800 + 2 * (pf - 1), 70000 + pf);
                run(form.but_READ1_speedtime.PerformClick);
                for (int i = 0; i < 48; i++)
                    Assert.Equal((70000 + firstPf[i / 16] + i % 16).ToString(), speedBox(form, i).Text);
            }
        }

        [Fact]
        public void OtherParametersWriteSkipsTheGearRatioWhileTheServoIsOn()
        {
            using (PrModeTests.Session session = new PrModeTests.Session(false))
            {
                PrMode form = session.Form;
                form.btn_OtherParaSet.PerformClick();
                // 0x030A and 0x030C are read into PA06 and PA07.
                set32(0x030A, 10);
                set32(0x030C, 3);
                // The word's hex digits from the low end are 1, 2, 0, 3, 0, 6, 0, 5. Digits 0 to 3
                // fill PL, NL, SPL and SNL, digit 5 fills OVF and digit 7 fills STP, so the result
                // is 1, 2, 0, 3, 6, 5.
                set32(0x08A0, 0x50603021);
                run(form.but_READ2_Parameter.PerformClick);
                Assert.Equal("10", form.tb_PA06.Text);
                Assert.Equal("3", form.tb_PA07.Text);
                Assert.Equal(new[] { 1, 2, 0, 3, 6, 5 }, new[] { form.cb_PL_ACC, form.cb_NL_ACC, form.cb_SPL_ACC, form.cb_SNL_ACC, form.cb_OVF_ACC, form.cb_STP_ACC }.Select(c => c.SelectedIndex));

                form.tb_PA06.Text = "20";
                form.tb_PA07.Text = "7";
                // With 0x0200 set to 1 the write sends PA06 but leaves PA07 at 3. 0x0200 is reset
                // in finally so the shared simulator is left in its first state.
                drive.Set(0x0200, 1);
                try
                {
                    run(form.but_WRITE2_Parameter.PerformClick);
                    Assert.Equal(20, get32(0x030A));
                    Assert.Equal(3, get32(0x030C));
                }
                finally
                {
                    drive.Set(0x0200, 0);
                }
                // Once 0x0200 is 0, PA07 is written. The ACC word written back equals the word
                // read, so reading and writing the six boxes round-trips.
                run(form.but_WRITE2_Parameter.PerformClick);
                Assert.Equal(7, get32(0x030C));
                Assert.Equal(0x50603021, get32(0x08A0));
            }
        }

        [Fact]
        public void HomeSettingsReadAndWrite()
        {
            using (PrModeTests.Session session = new PrModeTests.Session(false))
            {
                PrMode form = session.Form;
                // 0x102 fills X, Y and Z from its low hex digits: 2, 0, 1.
                set32(0x0306, 0x102);
                set32(0x030E, 200);
                // The low byte gives PRi 5, the next digits give ACC 3 and DEC 0, digit 5 gives
                // DLY 2, and the top digit 1 selects start. 0x0702 holds the signed data, -10.
                set32(0x0700, 0x10200305);
                set32(0x0702, -10);
                run(form.but_READ3_Home.PerformClick);
                Assert.Equal(new[] { 2, 0, 1 }, new[] { form.cb_homePA04_X.SelectedIndex, form.cb_homePA04_Y.SelectedIndex, form.cb_homePA04_Z.SelectedIndex });
                Assert.Equal("200", form.tb_Home_PA08.Text);
                Assert.Equal(new[] { 5, 3, 0, 2 }, new[] { form.cb_Home_PRi.SelectedIndex, form.cb_Home_ACC.SelectedIndex, form.cb_Home_DEC.SelectedIndex, form.cb_Home_DLY.SelectedIndex });
                Assert.True(form.rb_HomeStart.Checked);
                Assert.Equal("-10", form.tb_Homebigdata_PE02.Text);

                form.tb_Home_PA08.Text = "300";
                form.cb_Home_PRi.SelectedIndex = 7;
                form.rb_homeStop.Checked = true;
                // With PRi 7 and stop selected, the word becomes 0x00200307. Only the low byte and
                // the top digit change, and the signed data is written back unchanged.
                run(form.but_WRITE3_Home.PerformClick);
                Assert.Equal(300, get32(0x030E));
                Assert.Equal(0x00200307, get32(0x0700));
                Assert.Equal(-10, get32(0x0702));
            }
        }

        [Fact]
        public void PathEntryWritesAndReadsItsTwoWords()
        {
            using (PrModeTests.Session session = new PrModeTests.Session())
            {
                PrMode form = session.Form;
                PrModeTests.Click(form, 3);
                form.cb_typechoose.SelectedIndex = 2;
                form.Radbtn2_01.Checked = true;
                form.tb2_bigdata.Text = "10000";
                // Entry n's two words are at 0x0700 + 4n, so entry 3 uses 0x070C and 0x070E. After
                // the write the label shows the word in hex.
                run(form.btn_WRITE4_writedata.PerformClick);
                Assert.Equal(0x42, get32(0x070C));
                Assert.Equal(10000, get32(0x070E));
                Assert.Equal("PE07:0x00000042", form.lab_PE03.Text);

                // entry 50 lies in the second bank: group 8, offset 4
                set32(0x0804, 0x00205351);
                set32(0x0806, 500);
                PrModeTests.Click(form, 50);
                Assert.StartsWith("PF03:", form.lab_PE03.Text);
                // The read decodes the word into the controls and also stores it in the table.
                run(form.btn_READ4.PerformClick);
                Assert.Equal(1, form.cb_typechoose.SelectedIndex);
                Assert.Equal("500", form.tb1_bigdata.Text);
                Assert.Equal("00205351", form.PR64WriteData[0][49]);
            }
        }

        [Fact]
        public void RunAndStopAPathAndShowTheCurrentOne()
        {
            using (PrModeTests.Session session = new PrModeTests.Session())
            {
                PrMode form = session.Form;
                // The path run and stop buttons work only while online, so the flag is turned on
                // here and cleared in finally.
                Settings.Default.Online = true;
                try
                {
                    form.tB_runPATH.Text = "5";
                    // Running path 5 writes 5 to 0x08A2, and stopping writes 1000 to the same
                    // register.
                    run(form.btn_runPATH_Write.PerformClick);
                    Assert.Equal(5, get32(0x08A2));
                    run(form.btn_stopPATH_Write.PerformClick);
                    Assert.Equal(1000, get32(0x08A2));

                    drive.Set(0x08A2, 23);
                    form.ck_showPATH.Checked = true;
                    // With the box checked, the form polls 0x08A2 and shows its value. Pump waits
                    // up to 3000 ms for the label to change.
                    run(() => Ui.Pump(() => form.lab_showPATH.Text == "23", 3000));
                    Assert.Equal("23", form.lab_showPATH.Text);
                }
                finally
                {
                    Settings.Default.Online = false;
                }
            }
        }

        [Fact]
        public void ToolbarReadsAllParametersIntoTheForm()
        {
            using (PrModeTests.Session session = new PrModeTests.Session())
            {
                PrMode form = session.Form;
                // Entry 10's words and POA03 are given values to check that reading everything
                // reaches both the path table and the speed table.
                set32(0x0728, 0x351);
                set32(0x072A, 500);
                set32(0x0864, 555);
                run(delegate
                {
                    form.tbReadAllParameter.PerformClick();
                    // Reading everything runs in the background while ContinuingCommunicationFlag
                    // is set, so the test pumps messages until it clears, up to 24 s.
                    Ui.Pump(() => !session.MainForm.ContinuingCommunicationFlag, 24000);
                });
                Assert.False(session.MainForm.ContinuingCommunicationFlag);
                Assert.Equal("00000351", form.PR64WriteData[0][9]);
                Assert.Equal("000001f4", form.PR64WriteData[1][9]);
                Assert.Equal("[PR#10] T:1", form.panel4.Controls[9].Text);
                Assert.Equal("555", speedBox(form, 2).Text);
            }
        }

        [Fact]
        public void ToolbarWritesTablesParametersHomeAndEveryEntry()
        {
            using (PrModeTests.Session session = new PrModeTests.Session())
            {
                PrMode form = session.Form;
                // Entry 10 is stored as a type 7 jump to 12. Entry 62 is set to type 1 with data
                // -5 but stays shown, so the write takes it from the controls.
                PrModeTests.Click(form, 10);
                form.cb_typechoose.SelectedIndex = 4;
                form.cb7_bigdata.SelectedIndex = 12;
                PrModeTests.Click(form, 62);
                form.cb_typechoose.SelectedIndex = 1;
                form.tb1_bigdata.Text = "-5";
                set32(0x0860, 0);
                drive.TakeLog();
                // Writing everything ends with one message, 108. The speed table and PA08 get the
                // form's own values, 200 and 100, because nothing was read first.
                List<string> messages = Ui.Answering(DialogResult.OK, form.tbWriteParameters.PerformClick);
                Assert.Equal(new[] { GlobalVariable.MessageString[108] }, messages);
                Assert.Equal(200, get32(0x0860));
                Assert.Equal(100, get32(0x030E));
                Assert.Equal(7, get32(0x0728));
                Assert.Equal(12, get32(0x072A));
                // entry 62: group 8, offset 4 * 13
                Assert.Equal(1, get32(0x0834));
                Assert.Equal(-5, get32(0x0836));
                // 48 table entries, 5 other parameters (the limits unchecked), 5 home, the current entry twice, 63 entries twice
                Assert.Equal(186, count(logUntil(":0110", 186), ":0110"));
            }
        }

        [Fact]
        public void ToolbarWritesAFileWhosePathWordLacksLeadingZeros()
        {
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prmode-" + Guid.NewGuid().ToString("N") + ".par");
            try
            {
                using (PrModeTests.Session session = new PrModeTests.Session())
                {
                    PrMode form = session.Form;
                    // Entry 49 is the first in the PF range, at 0x0800.
                    form.PR64WriteData[0][48] = "00205351";
                    Ui.Answering(DialogResult.OK, form.tbSaveParameterFile.PerformClick, form.saveFileDialog, file);
                    // the file with entry 49's word as "205351"
                    List<string> values = new List<string>();
                    // The file is a run of length-prefixed strings, the format
                    // BinaryWriter.Write(string) produces. It is read in full and rewritten with
                    // entry 49's word shortened to "205351".
                    using (System.IO.BinaryReader reader = new System.IO.BinaryReader(System.IO.File.OpenRead(file)))
                        while (reader.BaseStream.Position < reader.BaseStream.Length)
                            values.Add(reader.ReadString());
                    using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(System.IO.File.Create(file)))
                        foreach (string value in values)
                            writer.Write(value == "00205351" ? "205351" : value);

                    Ui.Answering(DialogResult.OK, form.tbOpenParameterFile.PerformClick, form.openFileDialog, file);
                    // After opening the edited file, writing everything still sends the full value
                    // 0x00205351, so a word without leading zeros is read as the same number.
                    Assert.Equal(new[] { GlobalVariable.MessageString[108] }, Ui.Answering(DialogResult.OK, form.tbWriteParameters.PerformClick));
                    Assert.Equal(0x00205351, get32(0x0800));
                }
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }
    }
}
