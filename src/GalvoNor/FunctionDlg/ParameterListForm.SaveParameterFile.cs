/*
 * Exports the form's parameter table to a file in one of four formats, picked by extension: a
 * binary value dump, a fixed-width text report, an Excel workbook or a Word document.
 * saveParameterFile is the single entry point. It first stores the supplied values in
 * settingValues, and every writer then reads that field together with the per-group arrays
 * (ParameterNumbers, ParameterGroupSymbols, Symbols, InitialValues, Units, Ranges, Descriptions)
 * and the infoHeader rows. The seven column headings are built once and shared by the text, Excel
 * and Word writers. The two Office writers drive a visible application through late-bound COM
 * calls, release every intermediate object, and quit the application only when the export fails.
 */
namespace GalvoNor.FunctionDlg
{
    using GalvoNor;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;

    internal partial class ParameterListForm : FunctionForm
    {
        /// <summary>
        /// Writes the current parameter table to filename, in a format picked by its extension:
        /// ".par" is a binary backup, ".txt" an aligned report, ".xls" an Excel workbook and ".doc"
        /// a Word document. Returns true only when the chosen writer finishes. On failure
        /// errorMessage holds the exception text or a localized message. The extension match is
        /// exact and case-sensitive, so ".PAR", ".xlsx" or no extension writes nothing and returns
        /// false with an empty errorMessage. parameterValues is indexed [group][index]. It, Ranges,
        /// InitialValues, Symbols, Units and Descriptions must all cover every group and per-group
        /// count used below, or an index throws inside the writer.
        /// </summary>
        protected bool saveParameterFile(string filename, string[][] parameterValues, out string errorMessage)
        {
            // errorMessage is an out parameter, so it must be assigned on every path. Starting it
            // empty means the early returns and the unmatched-extension path hand back no text;
            // only a caught exception or an Office start-up check fills it.
            errorMessage = string.Empty;
            // A null or empty name, or null values, return false before settingValues is touched
            // and leave errorMessage empty.
            if (string.IsNullOrEmpty(filename))
            {
                return false;
            }
            if (parameterValues == null)
            {
                return false;
            }
            // Stored before the extension is checked, so the field is replaced even when nothing
            // gets written.
            this.settingValues = parameterValues;
            string[] columnHeaders = new string[7];
            // Only the exact "en-US" culture name gets the fixed English headings; every other
            // language uses the localized strings. The seven headings map one to one onto the
            // seven columns of every format, so a new column means growing this array and every
            // bound of 7 below.
            if (GlobalVariable.CurrentLanguage == "en-US")
            {
                // These fixed headings appear unchanged in all three readable formats. The text
                // report wraps each one in brackets on a heading line, Excel writes them into row
                // 1 of every group sheet, and Word repeats them on the heading row of every group.
                columnHeaders[0] = "Pr.";
                columnHeaders[1] = "Symbol";
                columnHeaders[2] = "Value";
                columnHeaders[3] = "Default";
                columnHeaders[4] = "Unit";
                columnHeaders[5] = "Range";
                columnHeaders[6] = "Description";
            }
            else
            {
                // The str fields hold the localized heading texts. The text report builds its
                // heading line by string concatenation, so a null one prints as an empty bracket
                // pair there.
                columnHeaders[0] = this.strParameter;
                columnHeaders[1] = this.strSymbol;
                columnHeaders[2] = this.strSetValue;
                columnHeaders[3] = this.strInitialValue;
                columnHeaders[4] = this.strUnit;
                columnHeaders[5] = this.strRange;
                columnHeaders[6] = this.strDescription;
            }
            // result stays false unless a branch reaches its own success assignment, so an
            // unmatched extension, an early return and any caught exception all return false.
            bool result = false;
            // Path.GetExtension returns the final dot and what follows it. For example
            // "backup.old.par" gives ".par", and a name with no dot gives an empty string, which
            // matches no case, so the method falls through and returns false.
            switch (Path.GetExtension(filename))
            {
                // The binary branch needs only ParameterNumbers and settingValues. It ignores
                // Ranges entirely, so parameters with an empty range text are still written as
                // their stored strings, unlike the readable formats.
                case ".par":
                    try
                    {
                        // FileMode.Create truncates an existing file. An exception part-way leaves
                        // a partial file and returns false.
                        using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                        {
                            // Disposing the BinaryWriter flushes it and closes the FileStream
                            // under it; the outer using still closes the stream if the writer
                            // cannot be created.
                            using (BinaryWriter writer = new BinaryWriter(stream))
                            {
                                // BinaryWriter.Write(string) writes a length-prefixed UTF-8
                                // string. The file starts with a fixed signature and the
                                // three-part assembly version (for example "1.2.3"), then an empty
                                // string, then every value. No count is stored, so a reader must
                                // already know the group count and per-group counts and read
                                // strings in the same group-then-index order, or every later value
                                // shifts.
                                StringBuilder builder = new StringBuilder("Synorel Driver");
                                // Version.ToString(3) yields major.minor.build and drops the
                                // revision, and a single space separates it from the fixed
                                // signature text, so the first string reads as that signature, a
                                // space and the three-part version.
                                builder.Append(" ").Append(Assembly.GetExecutingAssembly().GetName().Version.ToString(3));
                                writer.Write(builder.ToString());
                                // This empty string fills one string slot that a reader has to
                                // consume before the first value.
                                writer.Write("");
                                // The group count comes from NormalParameterGroupNumber, the same
                                // bound the text and Word writers use. The Excel writer instead
                                // takes its count from NormalParaGroNum_m for the current servo
                                // type.
                                for (int i = 0; i < NormalParameterGroupNumber; i++)
                                {
                                    // ParameterNumbers[i] sets how many strings group i
                                    // contributes. A null element in settingValues makes
                                    // BinaryWriter.Write(string) throw ArgumentNullException,
                                    // which the catch below turns into a false result with the
                                    // exception text.
                                    for (int m = 0; m < this.ParameterNumbers[i]; m++)
                                    {
                                        // Values go out as stored text, without the "0x" prefix
                                        // the other formats add for hex parameters.
                                        writer.Write(this.settingValues[i][m]);
                                    }
                                }
                                // Success is recorded only after every group and every value has
                                // been written without an exception.
                                result = true;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // Only the exception's Message reaches the caller; its type and stack
                        // trace are not passed on.
                        errorMessage = exception.Message;
                    }
                    break;

                // The text report is a listing for reading: a title line, the header-information
                // block framed by separator lines, then one small table per group, each followed
                // by a blank line.
                case ".txt":
                    try
                    {
                        using (FileStream textStream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                        {
                            // StreamWriter built on a stream with no encoding argument writes
                            // UTF-8 without a byte order mark, so localized headings and
                            // descriptions keep their characters.
                            using (StreamWriter textWriter = new StreamWriter(textStream))
                            {
                                // indent is five spaces and starts every non-blank line of the
                                // report, so the whole listing sits five columns in from the left
                                // edge.
                                string indent = "     ";
                                StringBuilder titleBuilder = new StringBuilder(indent);
                                // CurrentServoSeries is read from the application settings at
                                // export time, so the title follows the series selected then. For
                                // a series text S the title reads "     S Parameter" followed by a
                                // space and the three-part version.
                                titleBuilder.Append(GalvoNor.Properties.Settings.Default.CurrentServoSeries);
                                titleBuilder.Append(" Parameter");
                                titleBuilder.Append(" ").Append(Assembly.GetExecutingAssembly().GetName().Version.ToString(3));
                                textWriter.WriteLine(titleBuilder.ToString());
                                // The bracketed section name, the notice sentence and both
                                // separator lines are fixed English text in every language; only
                                // the prompt line under them comes from the language file.
                                textWriter.WriteLine(indent + "[Header Information]");
                                textWriter.WriteLine(indent + "===========================================================================================");
                                textWriter.WriteLine(indent + "This is the Header Information of this file, Don't change this sheet! ");
                                // The 256-character buffer cuts off a longer prompt from the
                                // language file, and a missing key yields an empty line.
                                StringBuilder promptBuilder = new StringBuilder(0x100);
                                // The section and key names are fixed, and the file comes from
                                // LanguageFilePath, so this prompt follows the active language
                                // file rather than the CurrentLanguage test that chooses the
                                // headings.
                                GlobalVariable.GetPrivateProfileString("ParameterListForm", "HeaderInformationPrompt", "", promptBuilder, promptBuilder.Capacity, GlobalVariable.LanguageFilePath);
                                textWriter.WriteLine(indent + promptBuilder.ToString());
                                promptBuilder.Remove(0, promptBuilder.Length);
                                textWriter.WriteLine(indent + "-------------------------------------------------------------------------------------------");
                                // Each header row is written as its fields right-aligned to width
                                // 10 and comma-separated, with the last field ending the line. A
                                // row with no fields makes lastColumn -1, which throws and turns
                                // the export into a failure.
                                int length = this.infoHeader.GetLength(0);
                                // infoHeader is jagged, so each row may have its own field count.
                                // Example: a row {"A", "BC"} prints after the indent as nine
                                // spaces and "A", a comma, then eight spaces and "BC" and a line
                                // break.
                                for (int j = 0; j < length; j++)
                                {
                                    textWriter.Write(indent);
                                    // lastColumn holds the index of the final field, which is kept
                                    // out of the inner loop so the line ends without a trailing
                                    // comma.
                                    int lastColumn = this.infoHeader[j].Length - 1;
                                    for (int n = 0; n < lastColumn; n++)
                                    {
                                        // PadLeft only pads, so a field longer than ten characters
                                        // is printed whole and shifts every later field on that
                                        // row to the right.
                                        textWriter.Write(this.infoHeader[j][n].PadLeft(10) + ",");
                                    }
                                    // Appending Environment.NewLine by hand gives the same line
                                    // break that WriteLine would add.
                                    textWriter.Write(this.infoHeader[j][lastColumn].PadLeft(10) + Environment.NewLine);
                                }
                                textWriter.WriteLine(indent + "===========================================================================================");
                                // This blank line separates the header block from the first
                                // group's heading line.
                                textWriter.WriteLine();
                                // k selects both the group's data arrays and its symbol, so every
                                // label in a group table starts with that group's symbol.
                                for (int k = 0; k < NormalParameterGroupNumber; k++)
                                {
                                    // A heading line comes before every group, so each group reads
                                    // as its own table.
                                    textWriter.WriteLine(indent + "  [" + columnHeaders[0] + "]  [" + columnHeaders[1] + "]  [" + columnHeaders[2] + "]  [" + columnHeaders[3] + "]  [" + columnHeaders[4] + "]  [    " + columnHeaders[5] + "    ]  [" + columnHeaders[6] + "]");
                                    // Every parameter of the group is printed here; the text
                                    // report has no reserved-number skipping, which exists only in
                                    // the Excel and Word writers.
                                    for (int paramIndex = 0; paramIndex < this.ParameterNumbers[k]; paramIndex++)
                                    {
                                        string valueText;
                                        string defaultText;
                                        // Ranges decides formatting as well as content: its last
                                        // character picks hex display. For example a range text
                                        // ending in "FFFFh" marks a hex parameter, while one
                                        // ending in a digit does not.
                                        string rangeText = this.Ranges[k][paramIndex];
                                        // An empty range text gives blank value and default
                                        // columns. A range ending in 'h' marks a hex parameter,
                                        // and both value and default get a "0x" prefix; for
                                        // example, a stored "1A" prints "0x1A".
                                        if (rangeText == "")
                                        {
                                            valueText = "";
                                            defaultText = "";
                                        }
                                        else if (rangeText[rangeText.Length - 1] == 'h')
                                        {
                                            valueText = "0x" + this.settingValues[k][paramIndex];
                                            defaultText = "0x" + this.InitialValues[k][paramIndex];
                                        }
                                        else
                                        {
                                            // Decimal values are printed exactly as stored, with
                                            // no parsing, so a non-numeric value cannot make this
                                            // format fail, unlike the Excel branch, which converts
                                            // such values to numbers.
                                            valueText = this.settingValues[k][paramIndex];
                                            defaultText = this.InitialValues[k][paramIndex];
                                        }
                                        // This test repeats the heading test but only chooses
                                        // between two column layouts; the data printed in each
                                        // column is the same in both.
                                        if (GlobalVariable.CurrentLanguage == "en-US")
                                        {
                                            // Labels are the group symbol plus the 1-based index
                                            // in two digits: index 0 gives "-01" and index 9 gives
                                            // "-10", while index 99 gives three digits. PadLeft
                                            // and PadRight only pad and never truncate, so a
                                            // longer field pushes the later columns right. The two
                                            // language branches use different widths.
                                            textWriter.WriteLine(indent + ("  " + this.ParameterGroupSymbols[k] + "-" + (paramIndex + 1).ToString("D2")).PadRight(7) + "  " + this.Symbols[k][paramIndex].PadRight(8) + "  " + valueText.PadLeft(7) + "  " + defaultText.PadLeft(9) + "  " + this.Units[k][paramIndex].PadRight(8) + "  " + rangeText.PadLeft(13) + "  " + this.Descriptions[k][paramIndex]);
                                        }
                                        else
                                        {
                                            // The leading literal is the same five spaces as
                                            // indent.
                                            textWriter.WriteLine("     " + ("  " + this.ParameterGroupSymbols[k] + "-" + (paramIndex + 1).ToString("D2")).PadRight(8) + "  " + this.Symbols[k][paramIndex].PadRight(6) + "  " + valueText.PadLeft(8) + "  " + defaultText.PadLeft(8) + "  " + this.Units[k][paramIndex].PadRight(8) + "  " + rangeText.PadLeft(12) + "  " + this.Descriptions[k][paramIndex]);
                                        }
                                    }
                                    // Writing an empty string with WriteLine gives just a line
                                    // break, leaving one blank line after each group's table.
                                    textWriter.WriteLine("");
                                }
                                // result is set inside the using blocks, after the last group has
                                // been written.
                                result = true;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        errorMessage = exception.Message;
                    }
                    break;

                case ".xls":
                {
                    // Excel is reached by late binding through its ProgID, so every property and
                    // method is called by name through InvokeMember. Each intermediate COM object
                    // is released explicitly so the Excel process can exit once its last reference
                    // is gone.
                    bool excelFailed = false;
                    // Type.Missing is passed wherever an optional Excel argument should take
                    // Excel's own default.
                    object missing = Type.Missing;
                    // Every COM reference starts as null, so the finally block can tell exactly
                    // which ones were obtained before a return or an exception.
                    object excelApp = null;
                    object workbooks = null;
                    object workbook = null;
                    object worksheets = null;
                    object[] values = new object[7];
                    // sheets keeps the original seven-slot array even after values is reassigned
                    // below. It holds one worksheet per group plus the header sheet, so at most
                    // six groups fit. Writing sheets[i + 1] past the end throws, and the export
                    // reports failure.
                    object[] sheets = values;
                    // range, cell, font and cellInterior are reused for every cell and are
                    // released and reset to null right after each use, so at most one of each is
                    // live if an exception reaches the finally block.
                    object range = null;
                    object cell = null;
                    object font = null;
                    object cellInterior = null;
                    object[] parameters = null;
                    try
                    {
                        // This overload of GetTypeFromProgID returns null instead of throwing when
                        // the ProgID is not registered, which the next test relies on.
                        Type excelType = Type.GetTypeFromProgID("Excel.Application");
                        // If Excel is not registered (null type) or fails to start, the method
                        // reports strExcelNotExe and returns before anything is written.
                        if (excelType == null)
                        {
                            // string.Format with an empty argument array returns the localized
                            // text unchanged as long as it holds no format placeholders.
                            errorMessage = string.Format(this.strExcelNotExe, new object[0]);
                            // Returning from inside try still runs the finally block; nothing has
                            // been created yet, so it releases nothing and does not try to quit
                            // Excel.
                            return false;
                        }
                        // If CreateInstance itself throws, the catch below records the exception
                        // text; the null test that follows only covers a null result.
                        excelApp = Activator.CreateInstance(excelType);
                        if (excelApp == null)
                        {
                            errorMessage = string.Format(this.strExcelNotExe, new object[0]);
                            return false;
                        }
                        // Excel stays visible, and on success it is left open with the new
                        // workbook for the user.
                        values = new object[] { true };
                        parameters = values;
                        // Visible is set before the workbook is created, so the user watches Excel
                        // build it and keeps the window when the export succeeds.
                        excelApp.GetType().InvokeMember("Visible", BindingFlags.SetProperty, null, excelApp, parameters);
                        // Workbooks is kept in its own variable so the finally block can release
                        // it separately from the workbook.
                        workbooks = excelApp.GetType().InvokeMember("Workbooks", BindingFlags.GetProperty, null, excelApp, null);
                        // -4167 is xlWBATWorksheet: a new workbook with exactly one worksheet,
                        // which becomes the first group's sheet.
                        values = new object[] { -4167 };
                        parameters = values;
                        workbook = workbooks.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, workbooks, parameters);
                        // FileInfo.Exists is read once, before anything is saved, and that same
                        // answer steers both the early save and the final one, even though the
                        // early SaveAs creates the file when it did not exist.
                        FileInfo info = new FileInfo(filename);
                        // The save is split in two so the workbook ends up at filename either way.
                        // For a new file, this SaveAs binds the workbook to the path and the final
                        // Save writes it. For an existing file, only the final SaveAs targets it.
                        // The 1 in the seventh SaveAs slot is the access mode xlNoChange.
                        if (info.Exists)
                        {
                            workbook.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, workbook, null);
                        }
                        else
                        {
                            // The twelve slots follow Workbook.SaveAs's positional parameters.
                            // Only the file name and the access mode are given; every other slot
                            // is Type.Missing and takes Excel's default.
                            values = new object[] { filename, missing, missing, missing, missing, missing, 1, missing, missing, missing, missing, missing };
                            parameters = values;
                            workbook.GetType().InvokeMember("SaveAs", BindingFlags.InvokeMethod, null, workbook, parameters);
                        }
                        values = new object[] { true };
                        parameters = values;
                        // Saved = true marks the workbook clean, so closing Excel does not prompt.
                        workbook.GetType().InvokeMember("Saved", BindingFlags.SetProperty, null, workbook, parameters);
                        // Worksheets stays live until the finally block because every new sheet,
                        // including the header sheet, is added through it.
                        worksheets = workbook.GetType().InvokeMember("Worksheets", BindingFlags.GetProperty, null, workbook, null);
                        values = new object[] { 1 };
                        parameters = values;
                        // Item(1) is the single sheet of the new workbook. A null result stops the
                        // export with strBuildExcelSheetFailed.
                        sheets[0] = worksheets.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, worksheets, parameters);
                        // The first sheet is tested before the group loop dereferences sheets[i]
                        // on its first pass.
                        if (sheets[0] == null)
                        {
                            errorMessage = string.Format(this.strBuildExcelSheetFailed, new object[0]);
                            return false;
                        }
                        // The sheet count comes from NormalParaGroNum_m for the current servo
                        // type, while ParameterNumbers[i] gives each sheet's row count.
                        for (int i = 0; i < NormalParaGroNum_m[(int) GlobalVariable.ServoType]; i++)
                        {
                            object sheet = sheets[i];
                            // Sheet names are the group symbol plus "-XX"; for a symbol S the
                            // sheet is named "S-XX". If Excel rejects a name, for example a
                            // duplicate, the call throws and the export reports failure.
                            values = new object[] { this.ParameterGroupSymbols[i] + "-XX" };
                            parameters = values;
                            sheet.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, sheet, parameters);
                            // Cells returns a range over the whole sheet; every later Item(row,
                            // column) call on it picks one cell by 1-based row and column.
                            range = sheet.GetType().InvokeMember("Cells", BindingFlags.GetProperty, null, sheet, null);
                            // Row 1 holds the seven bold headings on a yellow fill.
                            // ColorTranslator.ToOle converts the colour to the OLE value Excel
                            // expects.
                            for (int j = 0; j < 7; j++)
                            {
                                // Heading j goes to row 1, column j + 1, so the seven headings
                                // fill columns A to G in the same order as the columnHeaders
                                // array.
                                values = new object[] { 1, j + 1 };
                                parameters = values;
                                cell = range.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, range, parameters);
                                values = new object[] { true };
                                parameters = values;
                                font = cell.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, cell, null);
                                font.GetType().InvokeMember("Bold", BindingFlags.SetProperty, null, font, parameters);
                                values = new object[] { 3 };
                                parameters = values;
                                cell.GetType().InvokeMember("HorizontalAlignment", BindingFlags.SetProperty, null, cell, parameters);
                                cellInterior = cell.GetType().InvokeMember("Interior", BindingFlags.GetProperty, null, cell, null);
                                values = new object[] { ColorTranslator.ToOle(Color.Yellow) };
                                parameters = values;
                                cellInterior.GetType().InvokeMember("Color", BindingFlags.SetProperty, null, cellInterior, parameters);
                                values = new object[] { columnHeaders[j] };
                                parameters = values;
                                // Value2 is set last, after the bold font, alignment and fill, and
                                // holds the heading text itself.
                                cell.GetType().InvokeMember("Value2", BindingFlags.SetProperty, null, cell, parameters);
                                // Font, Interior and the cell wrapper are released right after
                                // use, children first; otherwise each pass leaves live references
                                // that keep Excel running.
                                Marshal.ReleaseComObject(cellInterior);
                                cellInterior = null;
                                Marshal.ReleaseComObject(font);
                                font = null;
                                Marshal.ReleaseComObject(cell);
                                cell = null;
                            }
                            // Setting the width on a row-1 cell changes the whole column. The
                            // description column becomes six times its width and the range column
                            // twice.
                            values = new object[] { 1, 7 };
                            parameters = values;
                            cell = range.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, range, parameters);
                            // ColumnWidth is read from the sheet's current default and multiplied,
                            // so the result scales with that default. For example a default of
                            // 8.43 gives about 50.58 for the description column and 16.86 for the
                            // range column.
                            double columnWidth = (double) cell.GetType().InvokeMember("ColumnWidth", BindingFlags.GetProperty, null, cell, null);
                            values = new object[] { columnWidth * 6.0 };
                            parameters = values;
                            cell.GetType().InvokeMember("ColumnWidth", BindingFlags.SetProperty, null, cell, parameters);
                            Marshal.ReleaseComObject(cell);
                            cell = null;
                            values = new object[] { 1, 6 };
                            parameters = values;
                            cell = range.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, range, parameters);
                            // The range column is read fresh, so it doubles its own current width,
                            // independent of the description column's new width.
                            columnWidth = (double) cell.GetType().InvokeMember("ColumnWidth", BindingFlags.GetProperty, null, cell, null);
                            values = new object[] { columnWidth * 2.0 };
                            parameters = values;
                            cell.GetType().InvokeMember("ColumnWidth", BindingFlags.SetProperty, null, cell, parameters);
                            Marshal.ReleaseComObject(cell);
                            cell = null;
                            // k runs over every parameter of group i, reserved ones included,
                            // because each one still gets a labelled row in the sheet.
                            for (int k = 0; k < this.ParameterNumbers[i]; k++)
                            {
                                // For SDB, some group 0 and group 2 numbers are reserved. Their
                                // row keeps only the label and the fixed reserved text in column
                                // 7. The Word export skips the same number sets, so both tests
                                // must stay in step with each other and with the 0x22 row count
                                // there.
                                bool reserved = false;
                                // Parameter(i, k) is created only to read its Group and Number for
                                // the reserved tests that follow.
                                Parameter parameter = new Parameter(i, k);
                                if (GlobalVariable.ServoType == ServoTypes.SDB)
                                {
                                    if ((parameter.Group == 0) && (((parameter.Number == 3) || ((parameter.Number >= 7) && (parameter.Number <= 10))) || ((parameter.Number >= 14) && (parameter.Number <= 0x25))))
                                    {
                                        reserved = true;
                                    }
                                    if ((parameter.Group == 2) && ((parameter.Number == 13) || ((parameter.Number >= 0x1b) && (parameter.Number <= 30))))
                                    {
                                        reserved = true;
                                    }
                                }
                                // Data starts under the headings, so index k lands on row k + 2.
                                int row = k + 2;
                                // Column 1 always receives the label, even on a reserved row, so
                                // every sheet lists the full numbering.
                                values = new object[] { row, 1 };
                                parameters = values;
                                cell = range.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, range, parameters);
                                values = new object[] { this.ParameterGroupSymbols[i] + "-" + (k + 1).ToString("D2") };
                                parameters = values;
                                cell.GetType().InvokeMember("Value2", BindingFlags.SetProperty, null, cell, parameters);
                                Marshal.ReleaseComObject(cell);
                                cell = null;
                                if (!reserved)
                                {
                                    // Columns 2 to 6 are written only for rows that are not
                                    // reserved, so a reserved row shows just its label and the
                                    // reserved text.
                                    values = new object[] { row, 2 };
                                    parameters = values;
                                    cell = range.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, range, parameters);
                                    values = new object[] { 3 };
                                    parameters = values;
                                    cell.GetType().InvokeMember("HorizontalAlignment", BindingFlags.SetProperty, null, cell, parameters);
                                    values = new object[] { this.Symbols[i][k] };
                                    parameters = values;
                                    cell.GetType().InvokeMember("Value2", BindingFlags.SetProperty, null, cell, parameters);
                                    Marshal.ReleaseComObject(cell);
                                    cell = null;
                                    // rangeText is read once and drives both the value cell and
                                    // the default cell of this row.
                                    string rangeText = this.Ranges[i][k];
                                    values = new object[] { row, 3 };
                                    parameters = values;
                                    cell = range.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, range, parameters);
                                    // values is rebuilt as a one-slot array, which exactly one of
                                    // the three cases below fills.
                                    values = new object[1];
                                    // Value and default follow the same rule as the text report:
                                    // an empty range gives an empty cell, and a trailing 'h' gives
                                    // "0x" text. Anything else goes through Convert.ToInt32, so
                                    // Excel stores a number. A value that is not a whole number
                                    // within Int32 range throws, and the whole export reports
                                    // failure.
                                    if (rangeText == "")
                                    {
                                        values[0] = "";
                                    }
                                    else if (rangeText[rangeText.Length - 1] == 'h')
                                    {
                                        values[0] = "0x" + this.settingValues[i][k];
                                    }
                                    else
                                    {
                                        // Convert.ToInt32 on a string parses with the current
                                        // culture and accepts surrounding white space and a
                                        // leading sign. For example "-25" becomes the number -25,
                                        // a null value becomes 0, and "1.5" throws
                                        // FormatException.
                                        values[0] = Convert.ToInt32(this.settingValues[i][k]);
                                    }
                                    parameters = values;
                                    cell.GetType().InvokeMember("Value2", BindingFlags.SetProperty, null, cell, parameters);
                                    Marshal.ReleaseComObject(cell);
                                    cell = null;
                                    values = new object[] { row, 4 };
                                    parameters = values;
                                    cell = range.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, range, parameters);
                                    values = new object[1];
                                    if (rangeText == "")
                                    {
                                        values[0] = "";
                                    }
                                    else if (rangeText[rangeText.Length - 1] == 'h')
                                    {
                                        values[0] = "0x" + this.InitialValues[i][k];
                                    }
                                    else
                                    {
                                        // Defaults go through the same conversion, so a null
                                        // default is stored as 0, while a fractional or
                                        // out-of-range default ends the export with a failure.
                                        values[0] = Convert.ToInt32(this.InitialValues[i][k]);
                                    }
                                    parameters = values;
                                    cell.GetType().InvokeMember("Value2", BindingFlags.SetProperty, null, cell, parameters);
                                    Marshal.ReleaseComObject(cell);
                                    cell = null;
                                    values = new object[] { row, 5 };
                                    parameters = values;
                                    cell = range.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, range, parameters);
                                    values = new object[] { this.Units[i][k] };
                                    parameters = values;
                                    cell.GetType().InvokeMember("Value2", BindingFlags.SetProperty, null, cell, parameters);
                                    Marshal.ReleaseComObject(cell);
                                    cell = null;
                                    values = new object[] { row, 6 };
                                    parameters = values;
                                    cell = range.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, range, parameters);
                                    // Column 6 gets Ranges[i][k] again rather than the local
                                    // rangeText; both hold the same string here.
                                    values = new object[] { this.Ranges[i][k] };
                                    parameters = values;
                                    // This is the only Value2 call given a culture. InvokeMember
                                    // hands that culture to the binder for converting the
                                    // argument, and here it is fixed to "zh-TW" whatever the
                                    // current language is.
                                    cell.GetType().InvokeMember("Value2", BindingFlags.SetProperty, null, cell, parameters, new System.Globalization.CultureInfo("zh-TW"));
                                    Marshal.ReleaseComObject(cell);
                                    cell = null;
                                }
                                // Column 7 is written for every row: the reserved text on a
                                // reserved row and the description on all others.
                                values = new object[] { row, 7 };
                                parameters = values;
                                cell = range.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, range, parameters);
                                values = new object[] { reserved ? "預備" : this.Descriptions[i][k] };
                                parameters = values;
                                cell.GetType().InvokeMember("Value2", BindingFlags.SetProperty, null, cell, parameters);
                                Marshal.ReleaseComObject(cell);
                                cell = null;
                            }
                            // range belongs to the current sheet, so it is released before the
                            // next sheet is added; each pass then starts with range null.
                            Marshal.ReleaseComObject(range);
                            range = null;
                            // Adding with the After argument set to the current sheet places the
                            // new sheet next in line, so sheets stay in group order. The sheet
                            // added after the last group becomes the header sheet.
                            values = new object[] { missing, sheets[i], missing, missing };
                            parameters = values;
                            // After the last group this call adds one more sheet, which becomes
                            // the header sheet. With n groups, sheets[n] is that sheet.
                            sheets[i + 1] = worksheets.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, worksheets, parameters);
                            if (sheets[i + 1] == null)
                            {
                                errorMessage = string.Format(this.strBuildExcelSheetFailed, new object[0]);
                                return false;
                            }
                        }
                        // The same servo-type count that bounds the group loop selects the sheet
                        // added last, the header sheet.
                        object headerSheet = sheets[NormalParaGroNum_m[(int) GlobalVariable.ServoType]];
                        values = new object[] { "Header Information" };
                        parameters = values;
                        headerSheet.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, headerSheet, parameters);
                        range = headerSheet.GetType().InvokeMember("Cells", BindingFlags.GetProperty, null, headerSheet, null);
                        // "@" formats every cell of the header sheet as text, so header fields
                        // keep their exact characters instead of being turned into numbers or
                        // dates.
                        values = new object[] { "@" };
                        parameters = values;
                        range.GetType().InvokeMember("NumberFormatLocal", BindingFlags.SetProperty, null, range, parameters);
                        // Header rows go to sheet rows from 1 and fields to columns from 1, with
                        // no padding or separators, unlike the text report.
                        for (int l = 0; l < this.infoHeader.GetLength(0); l++)
                        {
                            for (int col = 0; col < this.infoHeader[l].Length; col++)
                            {
                                values = new object[] { l + 1, col + 1 };
                                parameters = values;
                                cell = range.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, range, parameters);
                                values = new object[] { this.infoHeader[l][col] };
                                parameters = values;
                                cell.GetType().InvokeMember("Value2", BindingFlags.SetProperty, null, cell, parameters);
                                Marshal.ReleaseComObject(cell);
                                cell = null;
                            }
                        }
                        // These three cells in column 6 (notice, localized prompt, title) are
                        // written after the header rows, so they overwrite any header field at
                        // rows 1 to 3 of that column.
                        values = new object[] { 1, 6 };
                        parameters = values;
                        cell = range.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, range, parameters);
                        values = new object[] { "This is the Header Information of this file, Don't change this sheet!" };
                        parameters = values;
                        cell.GetType().InvokeMember("Value2", BindingFlags.SetProperty, null, cell, parameters);
                        Marshal.ReleaseComObject(cell);
                        cell = null;
                        // The prompt is read from the language file again here, with the same
                        // 256-character buffer as the text report.
                        StringBuilder promptValue = new StringBuilder(0x100);
                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "HeaderInformationPrompt", "", promptValue, promptValue.Capacity, GlobalVariable.LanguageFilePath);
                        values = new object[] { 2, 6 };
                        parameters = values;
                        cell = range.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, range, parameters);
                        values = new object[] { promptValue.ToString() };
                        parameters = values;
                        cell.GetType().InvokeMember("Value2", BindingFlags.SetProperty, null, cell, parameters);
                        Marshal.ReleaseComObject(cell);
                        cell = null;
                        values = new object[] { 3, 6 };
                        parameters = values;
                        cell = range.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, range, parameters);
                        // The title text is the same as the text report's title, but without the
                        // leading indent.
                        StringBuilder titleBuilder = new StringBuilder(GalvoNor.Properties.Settings.Default.CurrentServoSeries);
                        titleBuilder.Append(" Parameter");
                        titleBuilder.Append(" ").Append(Assembly.GetExecutingAssembly().GetName().Version.ToString(3));
                        values = new object[] { titleBuilder.ToString() };
                        parameters = values;
                        cell.GetType().InvokeMember("Value2", BindingFlags.SetProperty, null, cell, parameters);
                        Marshal.ReleaseComObject(cell);
                        cell = null;
                        Marshal.ReleaseComObject(range);
                        range = null;
                        // Activating the first group sheet makes it the one shown when the file
                        // opens.
                        sheets[0].GetType().InvokeMember("Activate", BindingFlags.InvokeMethod, null, sheets[0], null);
                        if (info.Exists)
                        {
                            values = new object[] { filename, missing, missing, missing, missing, missing, 1, missing, missing, missing, missing, missing };
                            parameters = values;
                            workbook.GetType().InvokeMember("SaveAs", BindingFlags.InvokeMethod, null, workbook, parameters);
                        }
                        else
                        {
                            workbook.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, workbook, null);
                        }
                        values = new object[] { true };
                        parameters = values;
                        // Saved is set again after the final write, so closing the still-open
                        // workbook later does not bring up a save prompt.
                        workbook.GetType().InvokeMember("Saved", BindingFlags.SetProperty, null, workbook, parameters);
                        // result is set only after the final save; on success the finally block
                        // releases the references but leaves Excel running with the workbook open.
                        result = true;
                    }
                    catch (Exception exception)
                    {
                        // excelFailed drives the clean-up: only a failed export quits Excel.
                        excelFailed = true;
                        errorMessage = exception.Message;
                    }
                    finally
                    {
                        // Releases run child first and are null-checked, so whatever the try
                        // reached before throwing is freed once.
                        if (font != null)
                        {
                            Marshal.ReleaseComObject(font);
                            font = null;
                        }
                        if (cell != null)
                        {
                            Marshal.ReleaseComObject(cell);
                            cell = null;
                        }
                        if (range != null)
                        {
                            Marshal.ReleaseComObject(range);
                            range = null;
                        }
                        if (cellInterior != null)
                        {
                            Marshal.ReleaseComObject(cellInterior);
                            cellInterior = null;
                        }
                        // Loops over all seven slots; slots never filled stay null and are
                        // skipped.
                        for (int m = 0; m < sheets.Length; m++)
                        {
                            if (sheets[m] != null)
                            {
                                Marshal.ReleaseComObject(sheets[m]);
                                sheets[m] = null;
                            }
                        }
                        if (worksheets != null)
                        {
                            Marshal.ReleaseComObject(worksheets);
                            worksheets = null;
                        }
                        if (workbook != null)
                        {
                            Marshal.ReleaseComObject(workbook);
                            workbook = null;
                        }
                        if (workbooks != null)
                        {
                            Marshal.ReleaseComObject(workbooks);
                            workbooks = null;
                        }
                        if (excelApp != null)
                        {
                            if (excelFailed)
                            {
                                try
                                {
                                    // UserControl = false hands the instance back to automation so
                                    // Quit can close it. Errors while quitting are ignored so the
                                    // original errorMessage survives.
                                    values = new object[] { false };
                                    parameters = values;
                                    excelApp.GetType().InvokeMember("UserControl", BindingFlags.SetProperty, null, excelApp, parameters);
                                    excelApp.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, excelApp, null);
                                }
                                catch
                                {
                                }
                            }
                            // The application reference is released last, after every object that
                            // was obtained from it.
                            Marshal.ReleaseComObject(excelApp);
                            excelApp = null;
                        }
                    }
                    break;
                }
                case ".doc":
                {
                    // Uses the same late-binding scheme as the Excel branch. Word stays open on
                    // success and is closed without saving only after a failure.
                    bool wordFailed = false;
                    // missing fills every optional Word argument that should take Word's own
                    // default.
                    object missing = Type.Missing;
                    object wordApp = null;
                    object documents = null;
                    object document = null;
                    object template = null;
                    object content = null;
                    object paragraphs = null;
                    object paragraph = null;
                    object range = null;
                    object font = null;
                    object format = null;
                    object bookmarks = null;
                    object table = null;
                    object tables = null;
                    object columns = null;
                    object column = null;
                    object cell = null;
                    object headerTable = null;
                    object shading = null;
                    object bookmark = null;
                    // values and parameters start as null; many calls in this branch pass new
                    // inline arrays instead of reusing them.
                    object[] values = null;
                    object[] parameters = null;
                    try
                    {
                        // As with Excel, a null type means Word is not registered, and the method
                        // returns with the localized strWordNotExe text.
                        Type wordType = Type.GetTypeFromProgID("Word.Application");
                        if (wordType == null)
                        {
                            errorMessage = string.Format(this.strWordNotExe, new object[0]);
                            return false;
                        }
                        // If CreateInstance throws, the catch below records that exception's text;
                        // the null test covers only a null result.
                        wordApp = Activator.CreateInstance(wordType);
                        if (wordApp == null)
                        {
                            errorMessage = string.Format(this.strWordNotExe, new object[0]);
                            return false;
                        }
                        // Word is made visible before the document is created, so the user sees it
                        // being filled and keeps it open on success.
                        wordApp.GetType().InvokeMember("Visible", BindingFlags.SetProperty, null, wordApp, new object[] { true });
                        documents = wordApp.GetType().InvokeMember("Documents", BindingFlags.GetProperty, null, wordApp, null);
                        values = new object[] { missing, missing, missing, missing };
                        parameters = values;
                        // Documents.Add with four missing arguments creates a new blank document
                        // based on the default template.
                        document = documents.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, documents, parameters);
                        // Marking the attached template as saved keeps Word from asking to save it
                        // on exit.
                        template = document.GetType().InvokeMember("AttachedTemplate", BindingFlags.GetProperty, null, document, null);
                        template.GetType().InvokeMember("Saved", BindingFlags.SetProperty, null, template, new object[] { true });
                        // SaveAs overwrites an existing file; if that throws (the file is locked or
                        // read-only), the export fails with its message. The final Save at the end
                        // writes the finished content.
                        values = new object[] { filename, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing };
                        parameters = values;
                        // Only the file name is given; the fifteen other SaveAs slots take Word's
                        // defaults.
                        document.GetType().InvokeMember("SaveAs", BindingFlags.InvokeMethod, null, document, parameters);
                        // Marking the document saved right after SaveAs keeps Word from prompting
                        // if it is closed before the final Save.
                        document.GetType().InvokeMember("Saved", BindingFlags.SetProperty, null, document, new object[] { true });
                        // Content is the range of the whole document; its Paragraphs collection is
                        // used to append the title paragraph.
                        content = document.GetType().InvokeMember("Content", BindingFlags.GetProperty, null, document, null);
                        paragraphs = content.GetType().InvokeMember("Paragraphs", BindingFlags.GetProperty, null, content, null);
                        // The title paragraph is bold 24 pt with 16 pt after it, centred;
                        // Alignment 1 is wdAlignParagraphCenter.
                        paragraph = paragraphs.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, paragraphs, new object[] { missing });
                        range = paragraph.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, paragraph, null);
                        font = range.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, range, null);
                        font.GetType().InvokeMember("Bold", BindingFlags.SetProperty, null, font, new object[] { 1 });
                        font.GetType().InvokeMember("Size", BindingFlags.SetProperty, null, font, new object[] { 24f });
                        format = paragraph.GetType().InvokeMember("Format", BindingFlags.GetProperty, null, paragraph, null);
                        format.GetType().InvokeMember("SpaceAfter", BindingFlags.SetProperty, null, format, new object[] { 16f });
                        StringBuilder titleBuilder = new StringBuilder(GalvoNor.Properties.Settings.Default.CurrentServoSeries);
                        titleBuilder.Append(" Parameter");
                        titleBuilder.Append(" ").Append(Assembly.GetExecutingAssembly().GetName().Version.ToString(3));
                        // Setting Text on the paragraph's range fills it with the title: the
                        // series text, " Parameter", a space and the three-part version.
                        range.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, range, new object[] { titleBuilder.ToString() });
                        format = range.GetType().InvokeMember("ParagraphFormat", BindingFlags.GetProperty, null, range, null);
                        format.GetType().InvokeMember("Alignment", BindingFlags.SetProperty, null, format, new object[] { 1 });
                        // The title objects are released child first, content last, so only the
                        // document-level objects are still held when the table work starts.
                        Marshal.ReleaseComObject(format);
                        format = null;
                        Marshal.ReleaseComObject(font);
                        font = null;
                        Marshal.ReleaseComObject(range);
                        range = null;
                        Marshal.ReleaseComObject(paragraph);
                        paragraph = null;
                        Marshal.ReleaseComObject(paragraphs);
                        paragraphs = null;
                        Marshal.ReleaseComObject(content);
                        content = null;
                        // "\endofdoc" is Word's predefined bookmark for the end of the document.
                        // Each table is added there, after what is already written.
                        string bookmarkName = "\\endofdoc";
                        // Bookmarks and Tables are fetched once and kept until the finally block,
                        // because both are used again for the header table.
                        bookmarks = document.GetType().InvokeMember("Bookmarks", BindingFlags.GetProperty, null, document, null);
                        tables = document.GetType().InvokeMember("Tables", BindingFlags.GetProperty, null, document, null);
                        bookmark = bookmarks.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, bookmarks, new object[] { bookmarkName });
                        range = bookmark.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, bookmark, null);
                        // A single table holds all groups: one heading row per group plus one row
                        // per parameter. For SDB, 34 (0x22) reserved parameters get no row. Group
                        // 0 excludes 1 + 4 + 24 numbers (3, 7 to 10, 14 to 37) and group 2
                        // excludes 1 + 4 (13, 27 to 30), matching the skip tests in the row loop.
                        // If those tests change without this count, the table ends with empty rows
                        // or runs out of rows.
                        int rowCount = this.normalParameterSum;
                        if (GlobalVariable.ServoType == ServoTypes.SDB)
                        {
                            rowCount -= 0x22;
                        }
                        // Tables.Add takes the anchor range, the row count and 7 columns. For
                        // example, with normalParameterSum at 30 and three groups on a type other
                        // than SDB, the table has 30 + 3 = 33 rows.
                        tables.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, tables, new object[] { range, rowCount + NormalParameterGroupNumber, 7, missing, missing });
                        Marshal.ReleaseComObject(range);
                        range = null;
                        Marshal.ReleaseComObject(bookmark);
                        bookmark = null;
                        // The parameter table is the document's first table.
                        table = tables.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, tables, new object[] { 1 });
                        // Columns is held so each column can be fetched by its 1-based index,
                        // first to read widths and then to set them.
                        columns = table.GetType().InvokeMember("Columns", BindingFlags.GetProperty, null, table, null);
                        int columnCount = 7;
                        // width collects the default column widths in points before any of them is
                        // changed.
                        float width = 0f;
                        // The default column widths are summed first. Columns 1 to 6 are then
                        // fixed at 30 + 40 + 40 + 40 + 40 + 60 = 250 pt, and column 7 gets the
                        // rest, so the table keeps its original total width. A column whose width
                        // read throws adds nothing to the sum.
                        for (int c = 1; c <= columnCount; c++)
                        {
                            try
                            {
                                column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { c });
                                width += (float) column.GetType().InvokeMember("Width", BindingFlags.GetProperty, null, column, null);
                                Marshal.ReleaseComObject(column);
                                column = null;
                            }
                            catch (Exception)
                            {
                            }
                        }
                        column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { 1 });
                        column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, new object[] { 30f });
                        Marshal.ReleaseComObject(column);
                        column = null;
                        column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { 2 });
                        column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, new object[] { 40f });
                        Marshal.ReleaseComObject(column);
                        column = null;
                        column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { 3 });
                        column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, new object[] { 40f });
                        Marshal.ReleaseComObject(column);
                        column = null;
                        column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { 4 });
                        column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, new object[] { 40f });
                        Marshal.ReleaseComObject(column);
                        column = null;
                        column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { 5 });
                        column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, new object[] { 40f });
                        Marshal.ReleaseComObject(column);
                        column = null;
                        column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { 6 });
                        column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, new object[] { 60f });
                        Marshal.ReleaseComObject(column);
                        column = null;
                        column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { 7 });
                        // Example: seven default columns of 63 pt sum to 441 pt, so the
                        // description column gets 441 minus 250, or 191 pt.
                        column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, new object[] { width - 250f });
                        Marshal.ReleaseComObject(column);
                        column = null;
                        Marshal.ReleaseComObject(columns);
                        columns = null;
                        // headerRow is the heading row of the current group and currentRow the
                        // last row written. Each group advances currentRow once for its heading,
                        // so it equals headerRow whenever parameters start. Example: a first group
                        // of 3 parameters uses row 1 for headings and rows 2 to 4 for values, and
                        // the next heading goes to row 5.
                        int headerRow = 1;
                        int currentRow = 0;
                        for (int group = 0; group < NormalParameterGroupNumber; group++)
                        {
                            currentRow++;
                            for (int col = 1; col <= columnCount; col++)
                            {
                                // The seven headings are written again for every group, each cell
                                // bold 10 pt, centred, on a light grey background.
                                cell = table.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, table, new object[] { headerRow, col });
                                range = cell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, cell, null);
                                font = range.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, range, null);
                                font.GetType().InvokeMember("Bold", BindingFlags.SetProperty, null, font, new object[] { 1 });
                                font.GetType().InvokeMember("Size", BindingFlags.SetProperty, null, font, new object[] { 10f });
                                format = range.GetType().InvokeMember("ParagraphFormat", BindingFlags.GetProperty, null, range, null);
                                format.GetType().InvokeMember("Alignment", BindingFlags.SetProperty, null, format, new object[] { 1 });
                                shading = range.GetType().InvokeMember("Shading", BindingFlags.GetProperty, null, range, null);
                                // 0xE0E0E0 has three equal bytes, so it is the same light grey in
                                // either byte order.
                                shading.GetType().InvokeMember("BackgroundPatternColor", BindingFlags.SetProperty, null, shading, new object[] { 0xe0e0e0 });
                                range.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, range, new object[] { columnHeaders[col - 1] });
                                Marshal.ReleaseComObject(shading);
                                shading = null;
                                Marshal.ReleaseComObject(format);
                                format = null;
                                Marshal.ReleaseComObject(font);
                                font = null;
                                Marshal.ReleaseComObject(range);
                                range = null;
                                Marshal.ReleaseComObject(cell);
                                cell = null;
                            }
                            // The first cell of the heading row is then selected, which moves
                            // Word's selection there; nothing later in this branch reads the
                            // selection.
                            cell = table.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, table, new object[] { headerRow, 1 });
                            range = cell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, cell, null);
                            range.GetType().InvokeMember("Select", BindingFlags.InvokeMethod, null, range, null);
                            Marshal.ReleaseComObject(range);
                            range = null;
                            Marshal.ReleaseComObject(cell);
                            cell = null;
                            // row only counts iterations, one per parameter. paramIndex names the
                            // parameter and advances on every pass, including skipped reserved
                            // ones, which take no table row.
                            int paramIndex = 0;
                            // lastRow bounds the loop by the group's full parameter count, so the
                            // loop makes ParameterNumbers[group] passes whether or not some of
                            // them are skipped.
                            int lastRow = headerRow + this.ParameterNumbers[group];
                            for (int row = headerRow + 1; row <= lastRow; row++)
                            {
                                Parameter parameter = new Parameter(group, paramIndex);
                                if (GlobalVariable.ServoType == ServoTypes.SDB)
                                {
                                    if ((parameter.Group == 0) && (((parameter.Number == 3) || ((parameter.Number >= 7) && (parameter.Number <= 10))) || ((parameter.Number >= 14) && (parameter.Number <= 0x25))))
                                    {
                                        // A reserved parameter advances paramIndex but not
                                        // currentRow, so the next written parameter takes the row
                                        // this one would have used.
                                        paramIndex++;
                                        continue;
                                    }
                                    if ((parameter.Group == 2) && ((parameter.Number == 13) || ((parameter.Number >= 0x1b) && (parameter.Number <= 30))))
                                    {
                                        paramIndex++;
                                        continue;
                                    }
                                }
                                // currentRow, not the loop variable row, picks the table row, so
                                // written rows stay next to each other across skipped parameters.
                                currentRow++;
                                cell = table.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, table, new object[] { currentRow, 1 });
                                range = cell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, cell, null);
                                font = range.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, range, null);
                                font.GetType().InvokeMember("Size", BindingFlags.SetProperty, null, font, new object[] { 10f });
                                format = range.GetType().InvokeMember("ParagraphFormat", BindingFlags.GetProperty, null, range, null);
                                // Alignment 0 left-aligns the label, while value, default, unit
                                // and range are right-aligned further on.
                                format.GetType().InvokeMember("Alignment", BindingFlags.SetProperty, null, format, new object[] { 0 });
                                // The label uses paramIndex + 1, so a skipped parameter's number
                                // is missing from the labels too; skipping index 2 makes the
                                // labels jump from "-02" to "-04".
                                range.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, range, new object[] { this.ParameterGroupSymbols[group] + "-" + (paramIndex + 1).ToString("D2") });
                                Marshal.ReleaseComObject(format);
                                format = null;
                                Marshal.ReleaseComObject(font);
                                font = null;
                                Marshal.ReleaseComObject(range);
                                range = null;
                                Marshal.ReleaseComObject(cell);
                                cell = null;
                                string rangeText = this.Ranges[group][paramIndex];
                                // A parameter with an empty range text gets only its label and
                                // description, and columns 2 to 6 stay blank. Value, default, unit
                                // and range are right-aligned (Alignment 2). Hex parameters get
                                // the "0x" prefix, as in the other formats.
                                if (rangeText != "")
                                {
                                    // isHex is decided once per row and used for both the value
                                    // cell and the default cell.
                                    bool isHex = rangeText[rangeText.Length - 1] == 'h';
                                    cell = table.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, table, new object[] { currentRow, 2 });
                                    range = cell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, cell, null);
                                    font = range.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, range, null);
                                    font.GetType().InvokeMember("Size", BindingFlags.SetProperty, null, font, new object[] { 10f });
                                    format = range.GetType().InvokeMember("ParagraphFormat", BindingFlags.GetProperty, null, range, null);
                                    // The symbol is centred (Alignment 1), unlike the
                                    // right-aligned columns that follow it.
                                    format.GetType().InvokeMember("Alignment", BindingFlags.SetProperty, null, format, new object[] { 1 });
                                    range.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, range, new object[] { this.Symbols[group][paramIndex] });
                                    Marshal.ReleaseComObject(format);
                                    format = null;
                                    Marshal.ReleaseComObject(font);
                                    font = null;
                                    Marshal.ReleaseComObject(range);
                                    range = null;
                                    Marshal.ReleaseComObject(cell);
                                    cell = null;
                                    cell = table.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, table, new object[] { currentRow, 3 });
                                    range = cell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, cell, null);
                                    font = range.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, range, null);
                                    font.GetType().InvokeMember("Size", BindingFlags.SetProperty, null, font, new object[] { 10f });
                                    format = range.GetType().InvokeMember("ParagraphFormat", BindingFlags.GetProperty, null, range, null);
                                    format.GetType().InvokeMember("Alignment", BindingFlags.SetProperty, null, format, new object[] { 2 });
                                    if (isHex)
                                    {
                                        range.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, range, new object[] { "0x" + this.settingValues[group][paramIndex] });
                                    }
                                    else
                                    {
                                        range.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, range, new object[] { this.settingValues[group][paramIndex] });
                                    }
                                    Marshal.ReleaseComObject(format);
                                    format = null;
                                    Marshal.ReleaseComObject(font);
                                    font = null;
                                    Marshal.ReleaseComObject(range);
                                    range = null;
                                    Marshal.ReleaseComObject(cell);
                                    cell = null;
                                    cell = table.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, table, new object[] { currentRow, 4 });
                                    range = cell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, cell, null);
                                    font = range.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, range, null);
                                    font.GetType().InvokeMember("Size", BindingFlags.SetProperty, null, font, new object[] { 10f });
                                    format = range.GetType().InvokeMember("ParagraphFormat", BindingFlags.GetProperty, null, range, null);
                                    format.GetType().InvokeMember("Alignment", BindingFlags.SetProperty, null, format, new object[] { 2 });
                                    if (isHex)
                                    {
                                        range.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, range, new object[] { "0x" + this.InitialValues[group][paramIndex] });
                                    }
                                    else
                                    {
                                        range.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, range, new object[] { this.InitialValues[group][paramIndex] });
                                    }
                                    Marshal.ReleaseComObject(format);
                                    format = null;
                                    Marshal.ReleaseComObject(font);
                                    font = null;
                                    Marshal.ReleaseComObject(range);
                                    range = null;
                                    Marshal.ReleaseComObject(cell);
                                    cell = null;
                                    cell = table.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, table, new object[] { currentRow, 5 });
                                    range = cell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, cell, null);
                                    font = range.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, range, null);
                                    font.GetType().InvokeMember("Size", BindingFlags.SetProperty, null, font, new object[] { 10f });
                                    format = range.GetType().InvokeMember("ParagraphFormat", BindingFlags.GetProperty, null, range, null);
                                    format.GetType().InvokeMember("Alignment", BindingFlags.SetProperty, null, format, new object[] { 2 });
                                    range.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, range, new object[] { this.Units[group][paramIndex] });
                                    Marshal.ReleaseComObject(format);
                                    format = null;
                                    Marshal.ReleaseComObject(font);
                                    font = null;
                                    Marshal.ReleaseComObject(range);
                                    range = null;
                                    Marshal.ReleaseComObject(cell);
                                    cell = null;
                                    cell = table.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, table, new object[] { currentRow, 6 });
                                    range = cell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, cell, null);
                                    font = range.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, range, null);
                                    font.GetType().InvokeMember("Size", BindingFlags.SetProperty, null, font, new object[] { 10f });
                                    format = range.GetType().InvokeMember("ParagraphFormat", BindingFlags.GetProperty, null, range, null);
                                    format.GetType().InvokeMember("Alignment", BindingFlags.SetProperty, null, format, new object[] { 2 });
                                    // The range column prints rangeText as it is, including the
                                    // trailing 'h' that marks a hex parameter.
                                    range.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, range, new object[] { rangeText });
                                    Marshal.ReleaseComObject(format);
                                    format = null;
                                    Marshal.ReleaseComObject(font);
                                    font = null;
                                    Marshal.ReleaseComObject(range);
                                    range = null;
                                    Marshal.ReleaseComObject(cell);
                                    cell = null;
                                }
                                cell = table.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, table, new object[] { currentRow, 7 });
                                range = cell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, cell, null);
                                font = range.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, range, null);
                                font.GetType().InvokeMember("Size", BindingFlags.SetProperty, null, font, new object[] { 10f });
                                format = range.GetType().InvokeMember("ParagraphFormat", BindingFlags.GetProperty, null, range, null);
                                // The description is left-aligned and written for every parameter
                                // that gets a row, including those with an empty range text.
                                format.GetType().InvokeMember("Alignment", BindingFlags.SetProperty, null, format, new object[] { 0 });
                                range.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, range, new object[] { this.Descriptions[group][paramIndex] });
                                Marshal.ReleaseComObject(format);
                                format = null;
                                Marshal.ReleaseComObject(font);
                                font = null;
                                Marshal.ReleaseComObject(range);
                                range = null;
                                Marshal.ReleaseComObject(cell);
                                cell = null;
                                // paramIndex advances once at the end of each written row,
                                // matching the advance in the skip paths, so it always names the
                                // next parameter.
                                paramIndex++;
                            }
                            // The next group's heading goes directly after this group's last
                            // written row.
                            headerRow = currentRow + 1;
                        }
                        // The bookmark range is fetched again because the earlier one was released
                        // and the end of the document now lies past the table.
                        bookmark = bookmarks.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, bookmarks, new object[] { bookmarkName });
                        range = bookmark.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, bookmark, null);
                        // Selecting the end range moves the insertion point past the parameter
                        // table before the header heading is added.
                        range.GetType().InvokeMember("Select", BindingFlags.InvokeMethod, null, range, null);
                        content = document.GetType().InvokeMember("Content", BindingFlags.GetProperty, null, document, null);
                        paragraphs = content.GetType().InvokeMember("Paragraphs", BindingFlags.GetProperty, null, content, null);
                        // Paragraphs.Add with the end range appends the "Header Information"
                        // heading after the table, styled like the document title.
                        paragraph = paragraphs.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, paragraphs, new object[] { range });
                        Marshal.ReleaseComObject(range);
                        range = null;
                        Marshal.ReleaseComObject(bookmark);
                        bookmark = null;
                        range = paragraph.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, paragraph, null);
                        font = range.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, range, null);
                        font.GetType().InvokeMember("Bold", BindingFlags.SetProperty, null, font, new object[] { 1 });
                        font.GetType().InvokeMember("Size", BindingFlags.SetProperty, null, font, new object[] { 24f });
                        format = paragraph.GetType().InvokeMember("Format", BindingFlags.GetProperty, null, paragraph, null);
                        format.GetType().InvokeMember("SpaceAfter", BindingFlags.SetProperty, null, format, new object[] { 16f });
                        // The heading text is fixed English and does not follow CurrentLanguage.
                        range.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, range, new object[] { "Header Information" });
                        format = range.GetType().InvokeMember("ParagraphFormat", BindingFlags.GetProperty, null, range, null);
                        format.GetType().InvokeMember("Alignment", BindingFlags.SetProperty, null, format, new object[] { 1 });
                        Marshal.ReleaseComObject(format);
                        format = null;
                        Marshal.ReleaseComObject(font);
                        font = null;
                        Marshal.ReleaseComObject(range);
                        range = null;
                        Marshal.ReleaseComObject(paragraph);
                        paragraph = null;
                        Marshal.ReleaseComObject(paragraphs);
                        paragraphs = null;
                        Marshal.ReleaseComObject(content);
                        content = null;
                        // The end-of-document bookmark is fetched a third time, now past the new
                        // heading, to anchor the header table.
                        bookmark = bookmarks.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, bookmarks, new object[] { bookmarkName });
                        range = bookmark.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, bookmark, null);
                        // The header table gets one extra first row for the notice, so header row
                        // i goes to table row i + 2. A header row with more than seven fields
                        // throws, and the export reports failure.
                        tables.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, tables, new object[] { range, this.infoHeader.GetLength(0) + 1, 7, missing, missing });
                        // The header table is the second table, after the parameter table.
                        headerTable = tables.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, tables, new object[] { 2 });
                        Marshal.ReleaseComObject(range);
                        range = null;
                        Marshal.ReleaseComObject(bookmark);
                        bookmark = null;
                        Marshal.ReleaseComObject(bookmarks);
                        bookmarks = null;
                        // The header table gets the same column widths as the parameter table,
                        // with column 7 again taking whatever width remains.
                        columns = headerTable.GetType().InvokeMember("Columns", BindingFlags.GetProperty, null, headerTable, null);
                        columnCount = 7;
                        width = 0f;
                        for (int c = 1; c <= columnCount; c++)
                        {
                            try
                            {
                                column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { c });
                                width += (float) column.GetType().InvokeMember("Width", BindingFlags.GetProperty, null, column, null);
                                Marshal.ReleaseComObject(column);
                                column = null;
                            }
                            catch (Exception)
                            {
                            }
                        }
                        column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { 1 });
                        column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, new object[] { 30f });
                        Marshal.ReleaseComObject(column);
                        column = null;
                        column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { 2 });
                        column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, new object[] { 40f });
                        Marshal.ReleaseComObject(column);
                        column = null;
                        column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { 3 });
                        column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, new object[] { 40f });
                        Marshal.ReleaseComObject(column);
                        column = null;
                        column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { 4 });
                        column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, new object[] { 40f });
                        Marshal.ReleaseComObject(column);
                        column = null;
                        column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { 5 });
                        column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, new object[] { 40f });
                        Marshal.ReleaseComObject(column);
                        column = null;
                        column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { 6 });
                        column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, new object[] { 60f });
                        Marshal.ReleaseComObject(column);
                        column = null;
                        column = columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, new object[] { 7 });
                        column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, new object[] { width - 250f });
                        Marshal.ReleaseComObject(column);
                        column = null;
                        Marshal.ReleaseComObject(columns);
                        columns = null;
                        // This is the same 256-character prompt read as in the other formats, from
                        // the same section and key.
                        StringBuilder promptBuilder = new StringBuilder(0x100);
                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "HeaderInformationPrompt", "", promptBuilder, promptBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        // Notice and prompt share the first row's last cell, separated by a line
                        // break; the other cells of that row stay empty.
                        cell = headerTable.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, headerTable, new object[] { 1, 7 });
                        range = cell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, cell, null);
                        font = range.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, range, null);
                        font.GetType().InvokeMember("Bold", BindingFlags.SetProperty, null, font, new object[] { 1 });
                        font.GetType().InvokeMember("Size", BindingFlags.SetProperty, null, font, new object[] { 10f });
                        // 0x80 equals wdColorDarkRed.
                        font.GetType().InvokeMember("Color", BindingFlags.SetProperty, null, font, new object[] { 0x80 });
                        format = range.GetType().InvokeMember("ParagraphFormat", BindingFlags.GetProperty, null, range, null);
                        format.GetType().InvokeMember("Alignment", BindingFlags.SetProperty, null, format, new object[] { 0 });
                        range.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, range, new object[] { "This is the Header Information of this file, Don't change this sheet!" + Environment.NewLine + promptBuilder.ToString() });
                        Marshal.ReleaseComObject(format);
                        format = null;
                        Marshal.ReleaseComObject(font);
                        font = null;
                        Marshal.ReleaseComObject(range);
                        range = null;
                        Marshal.ReleaseComObject(cell);
                        cell = null;
                        // Header fields are written as plain text with Word's default formatting,
                        // row i into table row i + 2 and field j into column j + 1.
                        for (int i = 0; i < this.infoHeader.GetLength(0); i++)
                        {
                            for (int j = 0; j < this.infoHeader[i].Length; j++)
                            {
                                cell = headerTable.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, headerTable, new object[] { i + 2, j + 1 });
                                range = cell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, cell, null);
                                range.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, range, new object[] { this.infoHeader[i][j] });
                                Marshal.ReleaseComObject(range);
                                range = null;
                                Marshal.ReleaseComObject(cell);
                                cell = null;
                            }
                        }
                        // This Save writes everything to the path bound by the earlier SaveAs.
                        document.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, document, null);
                        document.GetType().InvokeMember("Saved", BindingFlags.SetProperty, null, document, new object[] { true });
                        // result becomes true only after the final Save and the Saved flag have
                        // both succeeded.
                        result = true;
                    }
                    catch (Exception exception)
                    {
                        wordFailed = true;
                        errorMessage = exception.Message;
                    }
                    finally
                    {
                        // On success the objects still held here are tables, table, headerTable
                        // and template, besides the document objects handled further down; after a
                        // failure it is whatever the try had obtained.
                        if (font != null)
                        {
                            Marshal.ReleaseComObject(font);
                            font = null;
                        }
                        if (format != null)
                        {
                            Marshal.ReleaseComObject(format);
                            format = null;
                        }
                        if (shading != null)
                        {
                            Marshal.ReleaseComObject(shading);
                            shading = null;
                        }
                        if (column != null)
                        {
                            Marshal.ReleaseComObject(column);
                            column = null;
                        }
                        if (columns != null)
                        {
                            Marshal.ReleaseComObject(columns);
                            columns = null;
                        }
                        if (range != null)
                        {
                            Marshal.ReleaseComObject(range);
                            range = null;
                        }
                        if (cell != null)
                        {
                            Marshal.ReleaseComObject(cell);
                            cell = null;
                        }
                        if (bookmark != null)
                        {
                            Marshal.ReleaseComObject(bookmark);
                            bookmark = null;
                        }
                        if (bookmarks != null)
                        {
                            Marshal.ReleaseComObject(bookmarks);
                            bookmarks = null;
                        }
                        if (headerTable != null)
                        {
                            Marshal.ReleaseComObject(headerTable);
                            headerTable = null;
                        }
                        if (tables != null)
                        {
                            Marshal.ReleaseComObject(tables);
                            tables = null;
                        }
                        if (table != null)
                        {
                            Marshal.ReleaseComObject(table);
                            table = null;
                        }
                        if (paragraph != null)
                        {
                            Marshal.ReleaseComObject(paragraph);
                            paragraph = null;
                        }
                        if (paragraphs != null)
                        {
                            Marshal.ReleaseComObject(paragraphs);
                            paragraphs = null;
                        }
                        if (content != null)
                        {
                            Marshal.ReleaseComObject(content);
                            content = null;
                        }
                        if (template != null)
                        {
                            Marshal.ReleaseComObject(template);
                            template = null;
                        }
                        if (wordApp != null)
                        {
                            // On failure, the partial document is saved, closed, and Word is quit
                            // with 0 (wdDoNotSaveChanges) so no prompt blocks the exit. Errors
                            // here are swallowed to keep the original message.
                            if (wordFailed)
                            {
                                try
                                {
                                    if (document != null)
                                    {
                                        document.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, document, null);
                                        document.GetType().InvokeMember("Saved", BindingFlags.SetProperty, null, document, new object[] { true });
                                        document.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, document, new object[] { 0, missing, missing });
                                        Marshal.ReleaseComObject(document);
                                        document = null;
                                    }
                                    wordApp.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, wordApp, new object[] { 0, missing, missing });
                                }
                                catch
                                {
                                }
                            }
                            // document and documents are released here, so the null checks after
                            // this block skip them and each is released once.
                            if (document != null)
                            {
                                Marshal.ReleaseComObject(document);
                                document = null;
                            }
                            if (documents != null)
                            {
                                Marshal.ReleaseComObject(documents);
                                documents = null;
                            }
                            // wordApp is released only after the document objects it owns.
                            Marshal.ReleaseComObject(wordApp);
                            wordApp = null;
                        }
                        if (document != null)
                        {
                            Marshal.ReleaseComObject(document);
                            document = null;
                        }
                        if (documents != null)
                        {
                            Marshal.ReleaseComObject(documents);
                            documents = null;
                        }
                    }
                    break;
                }
            }
            // Every branch that does not return early ends here; the value is true only when that
            // branch's writer finished.
            return result;
        }
    }
}
