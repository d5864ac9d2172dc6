/*
 * Tests ServoParameterHandler and the parameter list form: the bounds of group and value lookups,
 * new files, group selection, checks in the value editor, saving and opening .par and .txt files,
 * relabeling, the hex helper panel, and, against the simulated drive, reading, writing, comparing
 * and refreshing parameters. ParameterListParts reaches the form's private fields, handlers and
 * nested types by reflection and calls them the way the form's own events would, so tests can
 * drive the form without real clicks or its dialogs. Both test classes create a MainForm, because
 * the form asks it whether a long exchange is running. The drive tests share the simulator's
 * collection and reset the registers that later tests read.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GalvoNor.FunctionDlg;
using SDAControl;
using Xunit;

namespace GalvoNor.Tests
{
    /// <summary>
    /// The parameter list form's private parts, reached as its own handlers reach them.
    /// </summary>
    internal static class ParameterListParts
    {
        /// <summary>
        /// Covers members of every visibility, instance or static, because the tests reach private
        /// ones.
        /// </summary>
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Get<T>(object target, string name)
        {
            // Walks from the runtime type up through its base types, because GetField does not
            // return private fields declared on a base class; MissingFieldException is thrown if
            // no type declares the name.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, All);
                if (field != null)
                    return (T)field.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        public static void Set(object target, string name, object value)
        {
            // Looks only on ParameterListForm, so the field must be declared there.
            typeof(ParameterListForm).GetField(name, All).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            // Matches by name and parameter count only; Single throws if no method, or more than
            // one overload, has that count.
            MethodInfo method = typeof(ParameterListForm).GetMethods(All).Where(m => m.Name == name && m.GetParameters().Length == args.Length).Single();
            return method.Invoke(target, args);
        }

        public static object Enum(string type, string value)
        {
            // Parses a value of one of the form's nested enums, such as CommunicationType, from
            // its name.
            return System.Enum.Parse(typeof(ParameterListForm).GetNestedType(type, All), value);
        }

        public static object Parameter(int group, int number)
        {
            // Builds the form's nested Parameter type from a group and a number, both zero-based:
            // (0, 9) is PA-10.
            return Activator.CreateInstance(typeof(ParameterListForm).GetNestedType("Parameter", All), group, number);
        }

        /// <summary>
        /// Clicks the set value of row <paramref name="row"/> of the shown group, as the mouse does.
        /// </summary>
        public static void ClickValue(ParameterListForm form, int row)
        {
            ExcelTable table = Get<ExcelTable>(form, "excelTable1");
            // y is the middle of the row: header height, plus the row index times the row height,
            // plus half a row; with a 20-pixel header and 18-pixel rows, row 3 gives 20 + 54 + 9 =
            // 83, and x is always 500.
            int y = table.HeaderStyles.Height + row * table.RowStyles.Height + table.RowStyles.Height / 2;
            // The MouseDown handler is called directly with a single left click, as the control's
            // event would call it.
            Call(form, "excelTable1_MouseDown", table, new MouseEventArgs(MouseButtons.Left, 1, 500, y, 0));
        }

        public static string Cell(ParameterListForm form, int row, int column)
        {
            return Get<ExcelTable>(form, "excelTable1").Items[row].SubItems[column].Text;
        }

        /// <summary>
        /// Runs one exchange with the drive as the buttons start it (after their dialog): the
        /// type, the busy flag and timer1, whose ticks finish it.
        /// </summary>
        public static void Exchange(ParameterListForm form, string type)
        {
            // The wait ends when the type has gone back to None, which happens once timer1's ticks
            // have finished the exchange; after 60 s the assertion fails with the given message.
            Set(form, "communicationType", Enum("CommunicationType", type));
            GlobalVariable.MainForm.ContinuingCommunicationFlag = true;
            Get<Timer>(form, "timer1").Start();
            Assert.True(Ui.Pump(() => Get<object>(form, "communicationType").ToString() == "None", 60000), "the exchange did not finish");
        }
    }

    /// <summary>
    /// Tests that never touch the drive; xUnit builds a MainForm for each test and disposes it
    /// through Dispose.
    /// </summary>
    public class ParameterListTests : IDisposable
    {
        // excelTable1_MouseDown asks the main form whether a long exchange runs
        private readonly MainForm mainForm = new MainForm();

        public void Dispose()
        {
            mainForm.Dispose();
        }

        private static string language(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language", name + ".ini");
        }

        [Fact]
        public void HandlerGivesGroupsAndValuesWithinTheirBounds()
        {
            using (ServoParameterHandler handler = new ServoParameterHandler())
            {
                // The name PX and the group index 8 name no group, so the lengths are −1 and the
                // value lists are empty.
                Assert.Equal(-1, handler.GetParameterLength("PX"));
                Assert.Equal(-1, handler.GetParameterLength(8));
                Assert.Empty(handler.GetParameterValues("PX", 0, 1));
                // Group 0 has 45 values, so start 44 with count 1 is the last valid request, while
                // start −1, start 45, or start 44 with count 2 runs outside the group.
                Assert.Empty(handler.GetParameterValues(0, -1, 1));
                Assert.Empty(handler.GetParameterValues(0, 45, 1));
                Assert.Empty(handler.GetParameterValues(0, 44, 2));
                Assert.Single(handler.GetParameterValues(0, 44, 1));
            }
        }

        [Fact]
        public void NewParameterFileShowsTheInitialValuesAsChanged()
        {
            using (ParameterListForm form = new ParameterListForm())
            {
                form.Show();
                // Before any file is loaded, the value cell of row 9 (PA-10) is empty.
                Assert.Equal("", ParameterListParts.Cell(form, 9, 5));
                ParameterListParts.Call(form, "tbNewParameterFile_Click", null, EventArgs.Empty);
                ExcelTable.ExcelTableItem.ExcelTableSubItem value = ParameterListParts.Get<ExcelTable>(form, "excelTable1").Items[9].SubItems[5];
                // A new file fills in the initial value 100 and draws it red, without the
                // visual-style colour, to mark it as differing; saving becomes enabled.
                Assert.Equal("100", value.Text);
                Assert.False(value.UseVisualStyleForeColor);
                Assert.Equal(System.Drawing.Color.Red, value.ForeColor);
                Assert.True(ParameterListParts.Get<ToolStripButton>(form, "tbSaveParameterFile").Enabled);
            }
        }

        [Fact]
        public void GroupComboShowsTheChosenGroupOrFunction()
        {
            using (ParameterListForm form = new ParameterListForm())
            {
                form.Show();
                ComboBox cbGroup = ParameterListParts.Get<ComboBox>(form, "cbGroup");
                // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so the
                // handler is called by hand; index 4 shows group PE with 98 rows, and index 12
                // lists only PC-20 to PC-23.
                Assert.Equal(18, cbGroup.Items.Count);
                cbGroup.SelectedIndex = 4;
                ParameterListParts.Call(form, "cbGroup_SelectionChangeCommitted", cbGroup, EventArgs.Empty);
                ExcelTable table = ParameterListParts.Get<ExcelTable>(form, "excelTable1");
                Assert.Equal(98, table.Items.Count);
                Assert.Equal("PE-03", table.Items[2].Text);
                cbGroup.SelectedIndex = 12;
                ParameterListParts.Call(form, "cbGroup_SelectionChangeCommitted", cbGroup, EventArgs.Empty);
                Assert.Equal(new[] { "PC-20", "PC-21", "PC-22", "PC-23" }, table.Items.Select(i => i.Text));
            }
        }

        [Fact]
        public void EditorChecksFormatAndRangeOfHexAndDecimalValues()
        {
            using (ParameterListForm form = new ParameterListForm())
            {
                TextBox editor = ParameterListParts.Get<TextBox>(form, "settingValueTextBox");
                // ValidataSettingValue hands back its error message through an out parameter,
                // which Invoke leaves in args[0].
                MethodInfo validate = editor.GetType().GetMethod("ValidataSettingValue");
                PropertyInfo parameter = editor.GetType().GetProperty("Parameter");
                // check sets the parameter and the text and then validates; it returns "ok:" plus
                // the text as the editor left it, so a rewrite like 007 to 7 shows, or else the
                // error message.
                Func<int, int, string, string> check = (group, number, text) =>
                {
                    parameter.SetValue(editor, ParameterListParts.Parameter(group, number));
                    editor.Text = text;
                    object[] args = { null };
                    bool ok = (bool)validate.Invoke(editor, args);
                    return ok ? "ok:" + editor.Text : (string)args[0];
                };
                string[] message = GlobalVariable.MessageString;
                // PA-10 decimal 1-2000, PA-09 -100000-100000: canonical form, range, format
                Assert.Equal("ok:7", check(0, 9, "007"));
                // 2001 is just above the 2000 limit of PA-10 and gives the range message, 18.
                Assert.Equal(message[18], check(0, 9, "2001"));
                Assert.Equal("ok:-35", check(0, 8, "-35"));
                Assert.Equal(message[46], check(0, 8, "5-3"));
                // PA-12 two-word hex 0-11h: eight digits, each within its limit digit
                Assert.Equal(message[93], check(0, 11, "11"));
                // A two-word hex value needs all eight digits; in 00000020 the 2 sits in a digit
                // whose limit is 1, which gives the range message.
                Assert.Equal("ok:00000011", check(0, 11, "00000011"));
                Assert.Equal(message[18], check(0, 11, "00000020"));
                // PB-01 one-word hex 0-111h: four digits
                Assert.Equal(message[19], check(1, 0, "11"));
                // A one-word hex value needs exactly four digits; 11 is too short and gives
                // message 19.
                Assert.Equal("ok:0101", check(1, 0, "0101"));
                // PC-24 on SDH: only digit 5 and the decimal pair 6-7 are checked
                Assert.Equal("ok:FFFF0063", check(2, 23, "ffff0063"));
                Assert.Equal(message[18], check(2, 23, "00000064"));
            }
        }

        [Fact]
        public void HandlerSavesAndOpensParAndTxtFiles()
        {
            string directory = Path.Combine(Path.GetTempPath(), "galvonor-par-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                using (ServoParameterHandler writer = new ServoParameterHandler())
                using (ServoParameterHandler reader = new ServoParameterHandler())
                {
                    // Each group array is cloned, so the edits below change only this copy.
                    string[][] values = writer.GetNewParameterValues().Select(g => (string[])g.Clone()).ToArray();
                    values[0][8] = "-35";
                    values[0][11] = "00000011";
                    values[1][0] = "0101";
                    // values[5][86] gets −2147483647 so the round trip covers a signed value at
                    // the edge of 32 bits.
                    values[5][86] = "-2147483647";
                    foreach (string extension in new[] { ".par", ".txt" })
                    {
                        string file = Path.Combine(directory, "set" + extension);
                        Assert.True(writer.SaveParameterFile(file, values, out string message), message);
                        Assert.True(reader.OpenParameterFile(file, out message), message);
                        for (int group = 0; group < 6; group++)
                            Assert.Equal(values[group], reader.GetAllParameterValues()[group]);
                        // Changing the reader's value after each round means the next round passes
                        // only if that file is actually read, not because values are left over
                        // from the previous round.
                        reader.GetAllParameterValues()[0][8] = "0";
                    }
                }
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void OpenRejectsForeignBadAndIncompleteFiles()
        {
            string directory = Path.Combine(Path.GetTempPath(), "galvonor-par-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                using (ServoParameterHandler handler = new ServoParameterHandler())
                {
                    string good = Path.Combine(directory, "good.txt");
                    Assert.True(handler.SaveParameterFile(good, handler.GetAllParameterValues(), out string message), message);
                    // open rewrites the third token of the one line whose first token is id, or
                    // blanks that line when value is null, then saves the copy and opens it.
                    string[] lines = File.ReadAllLines(good);
                    // the value of parameter id replaced, or its line dropped
                    Func<string, string, string, bool> open = (name, id, value) =>
                    {
                        string file = Path.Combine(directory, name);
                        File.WriteAllLines(file, lines.Select(l =>
                        {
                            string[] tokens = l.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (tokens.Length < 3 || tokens[0] != id)
                                return l;
                            tokens[2] = value;
                            return value == null ? "" : string.Join(" ", tokens);
                        }));
                        return handler.OpenParameterFile(file, out message);
                    };
                    string strReadFailed = ParameterListParts.Get<string>(handler, "strReadFailed");

                    // out of range: the initial value is taken and the file still opens
                    Assert.True(open("range.txt", "PA-10", "3000"));
                    Assert.Equal("100", handler.GetParameterValues("PA", 9, 1)[0]);
                    // A value inside the range replaces the one in effect.
                    Assert.True(open("value.txt", "PA-10", "1999"));
                    Assert.Equal("1999", handler.GetParameterValues("PA", 9, 1)[0]);
                    // A bad hex value fails the whole open, the message ends with strReadFailed,
                    // and the values in effect stay as they were (1999 remains).
                    Assert.False(open("hex.txt", "PA-12", "0xZZ"));
                    Assert.EndsWith(strReadFailed, message);
                    Assert.Equal("1999", handler.GetParameterValues("PA", 9, 1)[0]);
                    Assert.False(open("dec.txt", "PA-13", "abc"));
                    // A missing parameter fails with strParameterLack, then a blank line, then
                    // strReadFailed.
                    Assert.False(open("lack.txt", "PA-13", null));
                    Assert.Equal(ParameterListParts.Get<string>(handler, "strParameterLack") + Environment.NewLine + Environment.NewLine + strReadFailed, message);
                    // Replacing the text "806," with "807," on every line makes the header
                    // disagree, and opening fails with strHeadetInfoNotMatch.
                    File.WriteAllLines(Path.Combine(directory, "header.txt"), lines.Select(l => l.Replace("806,", "807,")));
                    Assert.False(handler.OpenParameterFile(Path.Combine(directory, "header.txt"), out message));
                    Assert.StartsWith(ParameterListParts.Get<string>(handler, "strHeadetInfoNotMatch"), message);

                    string foreign = Path.Combine(directory, "foreign.par");
                    // A .par file that starts with another program's string fails with
                    // strNotCyvalorFile, and two stray bytes fail with strException.
                    using (BinaryWriter writer = new BinaryWriter(File.Create(foreign)))
                        writer.Write("Other program");
                    Assert.False(handler.OpenParameterFile(foreign, out message));
                    Assert.StartsWith(ParameterListParts.Get<string>(handler, "strNotCyvalorFile"), message);
                    File.WriteAllBytes(foreign, new byte[] { 0x20, 0x41 });
                    Assert.False(handler.OpenParameterFile(foreign, out message));
                    Assert.StartsWith(ParameterListParts.Get<string>(handler, "strException"), message);
                    // A file with an unknown extension that does not exist fails with an empty
                    // message.
                    Assert.False(handler.OpenParameterFile(Path.ChangeExtension(foreign, ".abc"), out message));
                    Assert.Equal("", message);
                }
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void OpenTakesATextFileWithTheHiddenGroups()
        {
            string directory = Path.Combine(Path.GetTempPath(), "galvonor-par-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                // the handler writes every group, the hidden PG and PH included
                string file = Path.Combine(directory, "all.txt");
                using (ServoParameterHandler handler = new ServoParameterHandler())
                {
                    string[][] values = handler.GetNewParameterValues();
                    values[0][9] = "1500";
                    Assert.True(handler.SaveParameterFile(file, values, out string message), message);
                }
                using (ParameterListForm form = new ParameterListForm())
                {
                    form.Show();
                    // The open dialog starts in this directory, and Answering handles the dialog
                    // the click opens, given the saved file and OK.
                    GalvoNor.Properties.Settings.Default.OpenParameterFileDirectory = directory;
                    Ui.Answering(DialogResult.OK, () => ParameterListParts.Call(form, "tbOpenParameterFile_Click", null, EventArgs.Empty), null, file);
                    // Row 9 (PA-10) shows the 1500 that was saved, so a text file that includes
                    // the hidden groups still opens.
                    Assert.Equal("1500", ParameterListParts.Cell(form, 9, 5));
                }
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void LanguageSwitchRelabelsTheForm()
        {
            string saved = GalvoNor.Properties.Settings.Default.CurrentLanguage;
            using (ParameterListForm form = new ParameterListForm())
            {
                // the menu tells its MDI children; this form stands alone, so it is told the same
                Action<string> choose = tag =>
                {
                    Ui.ChooseLanguage(mainForm, tag);
                    // LanguageFilePath points at the ini file of the language just chosen, which
                    // the form reads its labels from.
                    form.LanguageChanged(GlobalVariable.LanguageFilePath);
                };
                form.Show();
                try
                {
                    choose("en-US");
                    Assert.Equal("Parameter list", form.Text);
                    Assert.Equal("Read all", ParameterListParts.Get<Button>(form, "btnReadAllParameter").Text);
                    Assert.Equal("Open parameter file", ParameterListParts.Get<ToolStripButton>(form, "tbOpenParameterFile").ToolTipText);
                    // Group entries join the group code and its translated name with a colon.
                    Assert.Equal("PA:Basic settings", ParameterListParts.Get<ComboBox>(form, "cbGroup").Items[0]);
                    ExcelTable table = ParameterListParts.Get<ExcelTable>(form, "excelTable1");
                    Assert.Equal("Value", table.Columns[6].Text);
                    Assert.Equal("Position loop gain", table.Items[9].SubItems[1].Text);
                    // Column 7 of the first row shows a translated word, so cell text is reloaded
                    // as well as headers and buttons.
                    Assert.Equal("None", table.Items[0].SubItems[7].Text);
                    choose("zh-TW");
                    Assert.Equal("讀取全部", ParameterListParts.Get<Button>(form, "btnReadAllParameter").Text);
                    Assert.Equal("無", table.Items[0].SubItems[7].Text);
                }
                finally
                {
                    GalvoNor.Properties.Settings.Default.CurrentLanguage = saved;
                    GlobalVariable.LoadLanguage();
                }
            }
        }

        [Fact]
        public void SmallHelperShowsTheDigitsOfAHexParameter()
        {
            using (ParameterListForm form = new ParameterListForm())
            {
                form.Show();
                // With the helper on and a new file loaded, clicking the value of row 3 (PA-04)
                // opens the panel.
                ParameterListParts.Get<CheckBox>(form, "ckSmallHelper").Checked = true;
                ParameterListParts.Call(form, "tbNewParameterFile_Click", null, EventArgs.Empty);
                MessagePanel helper = ParameterListParts.Get<MessagePanel>(form, "smallHelper");
                ParameterListParts.ClickValue(form, 3);
                Assert.True(helper.Visible);
                StringBuilder line = new StringBuilder(256);
                // The expected line is read with the Windows profile API from key HelperPA-04_2 in
                // the ParameterHelper section of the current language file.
                GlobalVariable.GetPrivateProfileString("ParameterHelper", "HelperPA-04_2", "", line, line.Capacity, GlobalVariable.LanguageFilePath);
                Assert.StartsWith("PA-04" + Environment.NewLine, helper.Message);
                Assert.Contains(line + Environment.NewLine, helper.Message);
                // Clicking row 4 hides the panel again.
                ParameterListParts.ClickValue(form, 4);
                Assert.False(helper.Visible);
            }
        }
    }

    /// <summary>
    /// Tests that exchange data with the simulated drive. The constructor puts the drive online in
    /// ASCII mode and clears 0x0411 (pa42) and 0x0200 (the servo-on state), which some tests set to
    /// 1.
    /// </summary>
    [Collection(ServoSimulatorFixture.Collection)]
    public class ParameterListDriveTests : IDisposable
    {
        private readonly ServoSimulatorFixture drive;
        private readonly MainForm mainForm = new MainForm();

        public ParameterListDriveTests(ServoSimulatorFixture drive)
        {
            this.drive = drive;
            drive.Online(0);
            drive.Set(0x0411, 0);
            drive.Set(0x0200, 0);
        }

        public void Dispose()
        {
            mainForm.Dispose();
        }

        [Fact]
        public void HandlerReadsAndWritesAllParameters()
        {
            using (ServoParameterHandler handler = new ServoParameterHandler())
            {
                string events = "";
                // Both events append to one string, so the expected order is checked: read; before
                // written;.
                handler.ParameterReadComplete += delegate { events += "read;"; };
                handler.ParameterWriteComplete += delegate { events += "written;"; };
                // 0x0312 holds PA-10 and 0x0430 holds PB-01, so the read must show them as 1234
                // and 0007.
                drive.Set(0x0312, 1234);
                drive.Set(0x0430, 0x0007);
                handler.StartReadAllParameters();
                Assert.True(Ui.Pump(() => events == "read;", 60000));
                Assert.Equal("1234", handler.GetParameterValues("PA", 9, 1)[0]);
                Assert.Equal("0007", handler.GetParameterValues("PB", 0, 1)[0]);
                // The busy flag is released once the read completes.
                Assert.False(mainForm.ContinuingCommunicationFlag);

                string[][] values = handler.GetNewParameterValues().Select(g => (string[])g.Clone()).ToArray();
                values[0][9] = "1500";
                values[5][86] = "-2147483647";
                // 0x0408A2 is not involved here: 0x08A2 holds PF-82, set to 3 so the test can see
                // that the write leaves it untouched.
                drive.Set(0x08A2, 3);
                handler.StartWriteAllParameters(values);
                Assert.True(Ui.Pump(() => events == "read;written;", 60000));
                // Writing the new-file values sets PA-10 to 1500 and PB-01 back to 0, and the
                // −2147483647 of values[5][86] is 0x80000001, stored as low word 0x0001 at 0x08AC
                // and high word 0x8000 at 0x08AD.
                Assert.Equal(1500, drive.Get(0x0312));
                Assert.Equal(0, drive.Get(0x0430));
                Assert.Equal(0x0001, drive.Get(0x08AC));
                Assert.Equal(0x8000, drive.Get(0x08AD));
                // PF-82 is the PR trigger: never written with the parameters
                Assert.Equal(3, drive.Get(0x08A2));
            }
        }

        [Fact]
        public void FormWritesOneValueThenTheChangedOnes()
        {
            using (ParameterListForm form = new ParameterListForm())
            {
                form.Show();
                ParameterListParts.Call(form, "tbNewParameterFile_Click", null, EventArgs.Empty);
                TextBox editor = ParameterListParts.Get<TextBox>(form, "settingValueTextBox");
                // Clicking row 9 puts the editor on PA-10; after the single write, its cell goes
                // back to the normal colour and no longer counts as changed.
                ParameterListParts.ClickValue(form, 9);
                editor.Text = "1234";
                ParameterListParts.Call(form, "btnWriteSingleParameter_Click", null, EventArgs.Empty);
                Assert.Equal(1234, drive.Get(0x0312));
                Assert.True(ParameterListParts.Get<ExcelTable>(form, "excelTable1").Items[9].SubItems[5].UseVisualStyleForeColor);

                // after a read only the edited values count as changed
                drive.Set(0x0310, 0);
                drive.Set(0x0316, 0);
                // With 0x0310 and 0x0316 cleared on the drive, the read loads 0 for rows 8 and 11
                // (PA-09 and PA-12), so the edits below count as changes.
                ParameterListParts.Exchange(form, "ReadAllParameter");
                Assert.Equal("1234", ParameterListParts.Cell(form, 9, 5));
                ParameterListParts.ClickValue(form, 8);
                editor.Text = "-35";
                ParameterListParts.ClickValue(form, 11);
                editor.Text = "00000011";
                // Clicking row 0 moves the editor off row 11, which commits the text typed there.
                ParameterListParts.ClickValue(form, 0);
                drive.TakeLog();
                ParameterListParts.Exchange(form, "WriteChangedParameter");
                string log = drive.TakeLog();
                // Only two multi-register writes (function 0x10) go out, one per edited parameter;
                // −35 is 0xFFFFFFDD, stored as 0xFFDD then 0xFFFF, and 00000011 becomes 0x0011.
                Assert.Equal(2, log.Split('\n').Count(l => l.Contains("< :0110")));
                Assert.Equal(0xFFDD, drive.Get(0x0310));
                Assert.Equal(0xFFFF, drive.Get(0x0311));
                Assert.Equal(0x0011, drive.Get(0x0316));
            }
        }

        /// <summary>Writes the changed values of a new file with the servo on; returns the warning.</summary>
        private string writeNewFileWithTheServoOn(ParameterListForm form)
        {
            // Sets 0x0200 to 1 so the drive reports servo on, then calls ParameterCommunication
            // directly, which must return true and raise exactly one message box, whose text is
            // returned.
            form.Show();
            ParameterListParts.Call(form, "tbNewParameterFile_Click", null, EventArgs.Empty);
            drive.Set(0x0200, 1);
            object[] args = { ParameterListParts.Enum("CommunicationType", "WriteChangedParameter"), 0 };
            return Ui.Answering(DialogResult.OK, () => Assert.True((bool)ParameterListParts.Call(form, "ParameterCommunication", args))).Single();
        }

        [Fact]
        public void WriteWithTheServoOnNamesEverySkippedParameter()
        {
            using (ParameterListForm form = new ParameterListForm())
            {
                // PA-01 and PD-01 to PD-15 cannot be written while the servo is on
                string message = writeNewFileWithTheServoOn(form);
                // The message names parameters without the dash, PA1 first and PD15 among them.
                Assert.StartsWith("PA1 ", message);
                Assert.Contains("PD15 ", message);
            }
        }

        [Fact]
        public void WriteWithTheServoOnResetsOnlyTheRowsOfTheSkippedParameters()
        {
            using (ParameterListForm form = new ParameterListForm())
            {
                writeNewFileWithTheServoOn(form);
                // Row 1 is PA-02, which is not among the skipped parameters, so it keeps 00000002.
                Assert.Equal("00000002", ParameterListParts.Cell(form, 1, 5));
            }
        }

        [Fact]
        public void CompareWithTheDriveListsTheDifferences()
        {
            using (ParameterListForm form = new ParameterListForm())
            {
                form.Show();
                ParameterListParts.Call(form, "tbNewParameterFile_Click", null, EventArgs.Empty);
                // PA-10 and PB-01 on the drive differ from the new file's 100 and 0x0000; each
                // line pads both values to a fixed width and shows hex values with a 0x prefix.
                drive.Set(0x0312, 1000);
                drive.Set(0x0430, 0x0007);
                // pa42 1 keeps the 87 parameters of PF from being read; the last line counts them
                drive.Set(0x0411, 1);
                ParameterListParts.Exchange(form, "CompareParameter");
                string text = ParameterListParts.Get<TextBox>(form, "tbCompareMessage").Text;
                Assert.Contains("PA-10:       100 <==>       1000", text);
                Assert.Contains("PB-01:    0x0000 <==>     0x0007", text);
                Assert.EndsWith(" 87" + Environment.NewLine, text);
            }
        }

        [Fact]
        public void RefreshInitialValuesCommandsTheDriveAndMarksTheDifferences()
        {
            using (ParameterListForm form = new ParameterListForm())
            {
                form.Show();
                ParameterListParts.Call(form, "tbNewParameterFile_Click", null, EventArgs.Empty);
                ParameterListParts.Get<string[][]>(form, "settingValues")[0][9] = "1500";
                // 0x0621 is cleared so the command that RefreshInitialValue writes there can be
                // seen; it must hold 0x1EA5 afterwards.
                drive.Set(0x0621, 0);
                object[] args = { ParameterListParts.Enum("CommunicationType", "RefreshInitialValue"), 0 };
                Assert.True((bool)ParameterListParts.Call(form, "ParameterCommunication", args));
                Assert.Equal(0x1EA5, drive.Get(0x0621));
                // After the refresh, PA-10's 1500 differs from the initial value and is flagged,
                // while PA-09, left alone, is not.
                System.Collections.BitArray[] changed = ParameterListParts.Get<System.Collections.BitArray[]>(form, "parameterChangedFlags");
                Assert.True(changed[0][9]);
                Assert.False(changed[0][8]);
            }
        }
    }
}
