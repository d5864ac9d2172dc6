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
        /// <summary>Opens the form through MainForm's menu item, on its PR path page.</summary>
        internal static PrMode Open(MainForm mainForm, bool pathPage = true)
        {
            mainForm.Show();
            ToolStripMenuItem menuFunction = (ToolStripMenuItem)mainForm.MainMenuStrip.Items["menuFunction"];
            menuFunction.DropDownItems["menuPrMode"].PerformClick();
            PrMode form = (PrMode)mainForm.MdiChildren.Single(child => child is PrMode);
            if (pathPage)
                form.btn_Pr64.PerformClick();
            return form;
        }

        internal static void Click(PrMode form, int entry)
        {
            ((Button)form.panel4.Controls[entry - 1]).PerformClick();
        }

        /// <summary>
        /// Runs action while a timer answers each message box with result (and picks path in a
        /// file dialog); returns the texts of the message boxes.
        /// </summary>
        internal static List<string> Answering(DialogResult result, Action action, FileDialog fileDialog = null, string path = null)
        {
            List<string> texts = new List<string>();
            const BindingFlags field = BindingFlags.NonPublic | BindingFlags.Instance;
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        if (open.GetType().Name == "MessageBoxForm" && open.Visible)
                        {
                            texts.Add((string)open.GetType().GetField("msgbox_text", field).GetValue(open));
                            open.DialogResult = result;
                        }
                    }
                    // Mono's file dialog: its file name box and its open / save button.
                    if (fileDialog != null && ((Form)typeof(FileDialog).GetField("form", field).GetValue(fileDialog)).Visible)
                    {
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", field).GetValue(fileDialog)).Text = path;
                        ((Button)typeof(FileDialog).GetField("openSaveButton", field).GetValue(fileDialog)).PerformClick();
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }

        [Fact]
        public void PathEditorKeepsEditsAcrossEntriesAndSteps()
        {
            using (MainForm mainForm = new MainForm())
            {
                PrMode form = Open(mainForm);
                Click(form, 3);
                Assert.StartsWith("PR#03", form.btn_typemode.Text);
                Assert.StartsWith("PE07:", form.lab_PE03.Text);
                form.cb_typechoose.SelectedIndex = 2;
                Assert.Same(form.tabPage_TYPE2, form.tab_PR64.SelectedTab);
                form.Radbtn2_01.Checked = true;
                form.cb2_16PenACC.SelectedIndex = 3;
                form.tb2_bigdata.Text = "1000";

                form.but_PR64down.PerformClick();
                Assert.StartsWith("PR#04", form.btn_typemode.Text);
                Assert.Equal("00000342", form.PR64WriteData[0][2]);
                Assert.Equal("000003e8", form.PR64WriteData[1][2]);
                Assert.StartsWith("[PR#03] T:2", form.panel4.Controls[2].Text);
                Assert.EndsWith("*", form.panel4.Controls[2].Text);
                Assert.Equal(0, form.cb_typechoose.SelectedIndex);

                form.btn_PR64up.PerformClick();
                Assert.StartsWith("PR#03", form.btn_typemode.Text);
                Assert.Equal(2, form.cb_typechoose.SelectedIndex);
                Assert.True(form.Radbtn2_01.Checked);
                Assert.Equal(3, form.cb2_16PenACC.SelectedIndex);
                Assert.Equal("1000", form.tb2_bigdata.Text);

                // The path header shows the entry of the title, not entry 1.
                form.cb_typechoose.SelectedIndex = 0;
                form.btn_Pr64.PerformClick();
                form.btn_Pr64.PerformClick();
                Assert.Equal(2, form.cb_typechoose.SelectedIndex);
            }
        }

        [Fact]
        public void DegreesConvertToPulsesOfOneTurn()
        {
            using (MainForm mainForm = new MainForm())
            {
                PrMode form = Open(mainForm);
                form.cb_typechoose.SelectedIndex = 6;
                form.tb_degree.Text = "90";
                form.btn_Degree2pulse.PerformClick();
                Assert.Equal("1048576", form.tbA_bigdata.Text);
                form.tb_degree.Text = "x";
                form.btn_Degree2pulse.PerformClick();
                Assert.Equal("1048576", form.tbA_bigdata.Text);
            }
        }

        [Fact]
        public void DivisionFillsConsecutiveEntriesFromTheCurrentOne()
        {
            using (MainForm mainForm = new MainForm())
            {
                PrMode form = Open(mainForm);
                Click(form, 5);
                form.btn_division.PerformClick();
                Application.DoEvents();
                PRmodeDivision division = form.pRmodeDivision;
                Assert.Contains(division, mainForm.MdiChildren);
                Assert.Equal("PR#05", division.lab_StartPath.Text);
                Assert.Equal("POA02: 200 (PF50)", division.cb_ACC.Items[1]);
                division.nud_Count.Value = 3;
                division.tb_Distance.Text = "1000";
                division.cb_ACC.SelectedIndex = 1;
                division.cb_SPD.SelectedIndex = 2;
                division.btn_OK.PerformClick();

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
            string saved = Settings.Default.CurrentLanguage;
            try
            {
                using (MainForm mainForm = new MainForm())
                {
                    PrMode form = Open(mainForm);
                    form.cb_typechoose.SelectedIndex = 6;
                    Click(form, 2);
                    ToolStripMenuItem menuLanguage = (ToolStripMenuItem)mainForm.MainMenuStrip.Items["menuLanguage"];
                    menuLanguage.DropDownItems.Cast<ToolStripItem>().First(i => (string)i.Tag == "en-US").PerformClick();

                    Assert.Equal("PR mode", form.Text);
                    Assert.Equal("Home settings", form.btn_homeSet.Text);
                    Assert.Equal("Read all parameters from the drive", form.tbReadAllParameter.ToolTipText);
                    Assert.Equal("PR#02  TYPE Settings", form.btn_typemode.Text);
                    Assert.Equal("01 Speed control", form.cb_typechoose.Items[1]);
                    Assert.Equal("None", form.cb_EV1_ON.Items[0]);
                    Assert.Equal("10 Incremental", form.Radbtn2_10.Text);
                    Assert.Equal("0000000A", form.PR64WriteData[0][0]);

                    menuLanguage.DropDownItems.Cast<ToolStripItem>().First(i => (string)i.Tag == "zh-TW").PerformClick();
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
            using (MainForm mainForm = new MainForm())
            {
                PrMode form = Open(mainForm);
                // type 1: trigger bits 4/2/1, ACC, DEC, a 0, DLY
                form.cb_typechoose.SelectedIndex = 1;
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
                form.cb7_16PenDLY.SelectedIndex = 15;
                form.cb7_bigdata.SelectedIndex = 12;
                Click(form, 3);
                Assert.Equal("00F00017", form.PR64WriteData[0][1]);
                Assert.Equal("0000000c", form.PR64WriteData[1][1]);
                Assert.Equal("12", form.panel4.Controls[1].Tag);
                // type 8: mark mode, delay, group, number, probe bits; a parameter as data
                form.cb_typechoose.SelectedIndex = 5;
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
            }
        }

        [Fact]
        public void DecodingRefusesEntriesOutOfRange()
        {
            using (MainForm mainForm = new MainForm())
            {
                PrMode form = Open(mainForm);
                // a jump past entry 63, a group digit of 7, an option digit past the radio buttons
                form.PR64WriteData[0][9] = "00000007";
                form.PR64WriteData[1][9] = "00000050";
                form.PR64WriteData[0][10] = "00770108";
                form.PR64WriteData[0][11] = "000000F2";
                List<string> messages = Answering(DialogResult.OK, delegate
                {
                    form.PR64_Matrix2Control("10");
                    Assert.Equal(0, form.cb7_bigdata.SelectedIndex);
                    form.PR64_Matrix2Control("11");
                    Assert.Equal(0, form.cb_type8_group.SelectedIndex);
                    form.PR64_Matrix2Control("12");
                });
                Assert.Equal(new[] { GlobalVariable.MessageString[100], GlobalVariable.MessageString[101], GlobalVariable.MessageString[102] }, messages);
            }
        }

        [Fact]
        public void ValuesOutsideTheirRangeAreRefused()
        {
            using (MainForm mainForm = new MainForm())
            {
                PrMode form = Open(mainForm, false);
                form.btn_OtherParaSet.PerformClick();
                form.tb_PA06.Text = "67108865";
                Assert.False(form.ValidateChildren());
                Assert.Equal(GlobalVariable.MessageString[18], form.errorProvider1.GetError(form.tb_PA06));
                form.tb_PA06.Text = "67108864";
                form.tb_PA07.Text = "abc";
                Assert.False(form.ValidateChildren());
                Assert.Equal(GlobalVariable.MessageString[46], form.errorProvider1.GetError(form.tb_PA07));
                form.tb_PA07.Text = "1";
                Assert.True(form.ValidateChildren());
                Assert.Equal("", form.errorProvider1.GetError(form.tb_PA06));
                Assert.Equal("", form.errorProvider1.GetError(form.tb_PA07));
                // the speed table: POV01 takes 1 to 6000
                form.btn_SpeedSet.PerformClick();
                form.btn_interSpeedSet.PerformClick();
                TextBox pov01 = (TextBox)form.panel_48pen.Controls.OfType<Panel>().Last().Controls[0].Controls[0];
                pov01.Text = "6001";
                Assert.False(form.ValidateChildren());
                Assert.Equal(GlobalVariable.MessageString[18], form.errorProvider1.GetError(pov01));
            }
        }
    }
}
