/*
 * Loads servo parameter values from a file the user picks and stages them in tempSettingValues,
 * the per-group array of value strings. The file is read in one of four formats, chosen by its
 * extension: a binary .par file, a .txt listing, an .xls workbook read through Excel automation,
 * or a .doc table read through Word automation. Each reader appends progress and problem text to
 * tbOpenFileMessage and adds numeric codes to listOpenMsgCode. A reader that reaches its end
 * without a fatal error sets isSucceeded. Only then is the parameter view refreshed, the window
 * title set to the file name and the success code 0 added.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;
using System.Reflection;
using System.Runtime.InteropServices;
using GalvoNor.Properties;

namespace GalvoNor.FunctionDlg
{
    /// <summary>
    /// 参数内容列表窗口
    /// </summary>
    internal partial class ParameterListForm : FunctionForm
    {
        /// <summary>
        /// Click handler for the open-parameter-file button; all the work runs synchronously on the
        /// UI thread. Every early return inside a format branch leaves isSucceeded false and skips
        /// the shared refresh at the end. Finally blocks still close streams or release COM objects
        /// on those returns.
        /// </summary>
        private void tbOpenParameterFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog OpenDialog = new OpenFileDialog())
            {
                // Filter order matters: FilterIndex 1 is .par, 2 is .xls and 3 is .txt, and this
                // 1-based index is what gets stored in the settings and restored on the next open.
                OpenDialog.Filter = "Parameter File (*.par)|*.par|Excel File (*.xls)|*.xls|Text File (*.txt)|*.txt";
                OpenDialog.RestoreDirectory = true;
                // The last folder used is reused only if it still exists, so a deleted or
                // unplugged folder falls back to the dialog's default location instead of failing.
                string directory = Settings.Default.OpenParameterFileDirectory;
                if (Directory.Exists(directory))
                {
                    OpenDialog.InitialDirectory = directory;
                }
                // Restores the file type chosen last time so the dialog opens on the same filter.
                OpenDialog.FilterIndex = Settings.Default.OpenParameterFileTypeIndex;

                // Cancelling the dialog leaves the settings, the message box and the staged values
                // untouched.
                if (OpenDialog.ShowDialog() == DialogResult.OK)
                {
                    // The folder and filter index are saved as soon as a file is chosen, before
                    // the read starts, so they are kept even if the read fails.
                    Settings.Default.OpenParameterFileDirectory = Path.GetDirectoryName(OpenDialog.FileName);
                    Settings.Default.OpenParameterFileTypeIndex = OpenDialog.FilterIndex;
                    Settings.Default.Save();
                   
                    // The extension is lowercased so that, for example, "DATA.PAR" and "data.par"
                    // both reach the ".par" branch; an extension that matches no case reads
                    // nothing and leaves isSucceeded false.
                    string ftype = Path.GetExtension(OpenDialog.FileName);
                    ftype = ftype.ToLower();

                    #region 读入参数文件

                    // Stays false unless a branch finishes reading without a fatal error; it alone
                    // decides whether the staged values are pushed to the display below.
                    bool isSucceeded = false;

                    // Message text and codes are cleared first so they describe only this open
                    // attempt.
                    tbOpenFileMessage.Text = "";
                    listOpenMsgCode.Clear();

                    //窗口显示在最上方
                    popManager.Show();

                    //打开后，默认显示该窗口
                    tabControl1.SelectedIndex = 0;

                    // The message log starts with a label, the chosen path and a start-of-read
                    // line, then each branch appends its own results below.
                    tbOpenFileMessage.AppendText(strFilePath + Environment.NewLine);
                    tbOpenFileMessage.AppendText(OpenDialog.FileName + Environment.NewLine + Environment.NewLine);
                    tbOpenFileMessage.AppendText(strStartRead + Environment.NewLine + Environment.NewLine);

                    //打开文件
                    switch (ftype)
                    {

                        #region *******par档********

                        // Binary format: a sequence of length-prefixed strings as written by
                        // BinaryWriter.Write(string), read back with BinaryReader.ReadString in a
                        // fixed order.
                        case ".par":
                            {
                                FileStream fs = null;
                                BinaryReader br = null;

                                try
                                {
                                    // FileMode.Open throws if the file is missing or locked; the
                                    // exception lands in the catch below and is reported with code
                                    // 3.
                                    fs = new FileStream(OpenDialog.FileName, FileMode.Open);
                                    br = new BinaryReader(fs);

                                    //驱动器档别资料
                                    string strtmp = br.ReadString();
                                    // The first string is an identity check; a file whose first
                                    // string lacks the text "Synorel Driver" is rejected with code
                                    // 2 and nothing is copied into the staged values.
                                    if (!strtmp.Contains("Synorel Driver"))
                                    {
                                        listOpenMsgCode.Add(2);
                                        tbOpenFileMessage.AppendText(strNotCyvalorFile + Environment.NewLine + Environment.NewLine + strReadFailed);
                                        return;
                                    }
                                    // The second string is read only to advance the reader past
                                    // it; its content is not used.
                                    br.ReadString();

                                    //参数内容
                                    for (int i = 0; i < NormalParameterGroupNumber; i++)
                                    {
                                        // Values are read in group-major order,
                                        // ParameterNumbers[i] strings per group, for every one of
                                        // the NormalParameterGroupNumber groups, so the file must
                                        // hold exactly that layout; a file that is too short
                                        // throws at end of stream and is caught with code 3, after
                                        // some values may already have been overwritten.
                                        for (int j = 0; j < ParameterNumbers[i]; j++)
                                        {
                                            tempSettingValues[i][j] = br.ReadString();
                                        }
                                    }

                                    // Values from a .par file are stored as read, without going
                                    // through SettingValueFromOpenParameterFile.
                                    isSucceeded = true;

                                }
                                catch (Exception ex)
                                {
                                    // Code 3 marks an exception during reading; the exception
                                    // message is shown to the user followed by the read-failed
                                    // text.
                                    listOpenMsgCode.Add(3);
                                    tbOpenFileMessage.AppendText(strException + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + strReadFailed);
                                }
                                finally
                                {
                                    // Closing the reader and the stream in finally keeps the file
                                    // from staying locked after an early return or an exception.
                                    if (br != null)
                                    {
                                        br.Close();
                                    }
                                    if (fs != null)
                                    {
                                        fs.Close();
                                        fs.Dispose();
                                    }
                                }

                                break;
                            }

                        #endregion

                        #region *******txt档********

                        // Text format: first a header block that must match infoHeader line by
                        // line, then free-form lines of the form "symbol-number  name  value"
                        // separated by spaces.
                        case ".txt":
                            {
                                FileStream fs = null;
                                StreamReader sr = null;

                                try
                                {
                                    fs = new FileStream(OpenDialog.FileName, FileMode.Open);
                                    sr = new StreamReader(fs);

                                    //找开头资讯
                                    int index = 0;
                                    // Scans forward for consecutive lines that match every row of
                                    // infoHeader in order; index is the header row the next line
                                    // must match. For a three-row header and lines A, B, Z, A, B,
                                    // C, the mismatch at Z resets index to 0 and the match
                                    // completes at the second C.
                                    while (true)
                                    {
                                        string strtmp = sr.ReadLine();
                                        // Reaching end of file before the whole header has been
                                        // matched rejects the file with code 4.
                                        if (strtmp == null)
                                        {
                                            listOpenMsgCode.Add(4);
                                            tbOpenFileMessage.AppendText(strHeadetInfoNotMatch + Environment.NewLine + Environment.NewLine + strReadFailed);
                                            return;
                                        }

                                        strtmp = strtmp.Trim();
                                        // Header lines are comma-separated; each field is trimmed
                                        // before comparison, so "Model , X1" yields the fields
                                        // "Model" and "X1".
                                        string[] strArray = strtmp.Split(new string[] { "," }, StringSplitOptions.None);
                                        // A line with a different field count than the expected
                                        // header row cannot match, so the search restarts at
                                        // header row 0.
                                        if (strArray.Length == infoHeader[index].Length)
                                        {
                                            bool isMatch = true;
                                            for (int i = 0; i < strArray.Length; i++)
                                            {
                                                strArray[i] = strArray[i].Trim();
                                                if (strArray[i] != infoHeader[index][i])
                                                {
                                                    isMatch = false;
                                                    break;
                                                }
                                            }

                                            if (isMatch)
                                            {
                                                index++;
                                                // Once the last header row has matched, the loop
                                                // ends and the reader is positioned on the first
                                                // data line.
                                                if (index == infoHeader.GetLength(0))
                                                {
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                // A partial match is discarded; matching restarts at
                                                // header row 0 with the following line.
                                                index = 0;
                                            }

                                        }
                                        else index = 0;
                                    }

                                    #region 找资料内容

                                    // Every group a line may name gets a flag array, hidden groups
                                    // included.
                                    BitArray[] settingIsCheckeds = new BitArray[NormalParameterGroupNumber];
                                    for (int i = 0; i < NormalParameterGroupNumber; i++)
                                    {
                                        settingIsCheckeds[i] = new BitArray(ParameterNumbers[i]);
                                    }

                                    // pg and pm carry the group and parameter index found in the
                                    // first token of a line over to its value token later in the
                                    // same line; groupParameterCount is the size of that group.
                                    string str;
                                    int groupParameterCount = 0;
                                    bool isSettingNotOK = false;
                                    int pm = 0;
                                    int pg = 0;
                                    // Each remaining line is handled on its own; lines that do not
                                    // parse are skipped, and the loop ends at end of file.
                                    while ((str = sr.ReadLine()) != null)
                                    {
                                        str = str.Trim();
                                        // Splitting on single spaces yields empty strings wherever
                                        // spaces repeat; those are skipped below so that only
                                        // non-empty tokens are counted.
                                        string[] strs = str.Split(new string[] { " " }, StringSplitOptions.None);
                                        int validcount = 0;
                                       
                                        for (int i = 0; i < strs.Length; i++)
                                        {
                                            if (strs[i] != "")
                                            {
                                                #region 字串分割

                                                // validcount counts accepted tokens on this line:
                                                // token 0 is the parameter id, token 1 is passed
                                                // over, and token 2 is the value.
                                                if (validcount == 0)
                                                {
                                                    int index2 = strs[i].IndexOf('-');
                                                    // A token without '-' or ending in '-' is not an id;
                                                    // continue leaves validcount at 0, so the next token
                                                    // on the line is tried as the id instead.
                                                    if (index2 == -1 || index2 + 1 == strs[i].Length)
                                                    {
                                                        continue;
                                                    }

                                                    //parameterGroup
                                                    strs[i] = strs[i].ToUpper();
                                                    string pgStr = strs[i].Substring(0, index2);
                                                    pg = -1;
                                                    // Looks the prefix up among all
                                                    // NormalParameterGroupNumber group symbols; a prefix
                                                    // that matches no symbol leaves pg at -1.
                                                    for (int j = 0; j < NormalParameterGroupNumber; j++)
                                                    {
                                                        if (pgStr == ParameterGroupSymbols[j])
                                                        {
                                                            pg = j;
                                                            groupParameterCount = ParameterNumbers[j];
                                                            break;
                                                        }
                                                    }

                                                    if (pg == -1)
                                                    {
                                                        continue;
                                                    }

                                                    //parameterNumber
                                                    string pmStr = strs[i].Substring(index2 + 1, strs[i].Length - index2 - 1);
                                                    int number;
                                                    if (!int.TryParse(pmStr, out number))
                                                    {
                                                        continue;
                                                    }

                                                    // Numbers in the file are 1-based: for an id whose
                                                    // prefix is the symbol of group 2 and whose number
                                                    // is 05, pg is 2 and pm is 4.
                                                    pm = number - 1;

                                                    // A number outside the group, or a parameter whose
                                                    // range string is empty, ends processing of this
                                                    // line, so its value is ignored.
                                                    if (pm < 0 || pm >= groupParameterCount || Ranges[pg][pm] == "")
                                                    {
                                                        break;
                                                    }

                                                    // A parameter that already received a value is
                                                    // reported with code 5 and its id formatted as
                                                    // symbol-NN; the line is dropped and the first value
                                                    // is kept.
                                                    if (settingIsCheckeds[pg][pm] == true)
                                                    {
                                                        listOpenMsgCode.Add(5);
                                                        tbOpenFileMessage.AppendText(ParameterGroupSymbols[pg] + "-" + (pm + 1).ToString("D2") + ": " + strParameterRepeat + Environment.NewLine);
                                                        break;
                                                    }
                                                }
                                                else if (validcount == 2)
                                                {
                                                    // The third token is handed to
                                                    // SettingValueFromOpenParameterFile with the
                                                    // parameter's range string; a false result marks the
                                                    // whole load as failed, but reading goes on so the
                                                    // remaining lines are still processed.
                                                    if (!SettingValueFromOpenParameterFile(pg, pm, Ranges[pg][pm], strs[i]))
                                                    {
                                                        isSettingNotOK = true;
                                                    }
                                                    // The parameter is marked as seen even when its
                                                    // value was rejected, so a later line with the same
                                                    // id is treated as a repeat.
                                                    settingIsCheckeds[pg][pm] = true;
                                                    break;
                                                }
                                                // Only tokens accepted as part of the id/name/value
                                                // sequence advance the count; skipped tokens do not.
                                                validcount++;
                                                #endregion
                                            }
                                        }
                                    }

                                    // Only the first NormalParaGroNum_m[ServoType] groups are
                                    // checked for completeness; each parameter with a non-empty
                                    // range that never appeared adds code 9. Missing parameters do
                                    // not fail the load, and their staged values are left as they
                                    // were.
                                    for (int i = 0; i < NormalParaGroNum_m[(int)GlobalVariable.ServoType]; i++)
                                    {
                                        for (int j = 0; j < ParameterNumbers[i]; j++)
                                        {
                                            if (settingIsCheckeds[i][j] == false && Ranges[i][j] != "")
                                            {
                                                listOpenMsgCode.Add(9);
                                            }
                                        }
                                    }
                                    // Code 1 records that at least one value was rejected; the
                                    // parameter display is then not refreshed.
                                    if (isSettingNotOK)
                                    {
                                        listOpenMsgCode.Add(1);
                                        tbOpenFileMessage.AppendText(Environment.NewLine + strReadFailed);
                                    }
                                    else
                                    {
                                        isSucceeded = true;
                                    }
                                    #endregion

                                }

                                catch (Exception ex)
                                {
                                    // Any exception during the text read, including I/O errors, is
                                    // reported with code 3 and the exception message.
                                    listOpenMsgCode.Add(3);
                                    tbOpenFileMessage.AppendText(strException + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + strReadFailed);
                                }
                                finally
                                {
                                    // Both the reader and the stream are closed even after an
                                    // early return from the header search.
                                    if (sr != null)
                                    {
                                        sr.Close();
                                        sr.Dispose();
                                    }
                                    if (fs != null)
                                    {
                                        fs.Close();
                                        fs.Dispose();
                                    }
                                }
                                break;
                            }

                        #endregion

                        #region *******xls档*******

                        // Workbook format: one worksheet per visible group, in group order,
                        // followed by an info sheet holding the header. Every Excel object is
                        // accessed by late binding through InvokeMember and kept in a local so the
                        // finally block can release whatever is still held.
                        case ".xls":
                            {
                                Excel.Application xlApp = null;
                                Excel.Workbooks xlBooks = null;
                                Excel.Workbook xlBook = null;
                                Excel.Sheets xlSheets = null;
                                Excel.Worksheet xlSheet = null;
                                Excel.Range xlRows = null;
                                Excel.Range xlColumns = null;
                                Excel.Worksheet xlInfoSheet = null;
                                Excel.Range xlCells = null;
                                Excel.Range xlrange = null;

                                // Type.Missing fills optional COM arguments that should take
                                // Excel's defaults.
                                object m = Type.Missing;

                                try
                                {
                                    // A null type means Excel is not registered on this machine;
                                    // the file is rejected with code 10 before any COM object
                                    // exists.
                                    Type excelObjType = Type.GetTypeFromProgID("Excel.Application");
                                    if (excelObjType == null)
                                    { 
                                        listOpenMsgCode.Add(10);
                                        tbOpenFileMessage.AppendText(strExcelNotExe + Environment.NewLine + Environment.NewLine + strReadFailed);
                                        return;
                                    }
                                   
                                     xlApp = System.Activator.CreateInstance(excelObjType) as Excel.Application;
                                    if (xlApp == null)
                                    {
                                        listOpenMsgCode.Add(10);
                                        tbOpenFileMessage.AppendText(strExcelNotExe + Environment.NewLine + Environment.NewLine + strReadFailed);
                                        return;
                                    }

                                    xlBooks = (Excel.Workbooks)xlApp.GetType().InvokeMember("Workbooks", BindingFlags.GetProperty, null, xlApp, null);
                                    // Arguments for Workbooks._Open in positional order; the
                                    // third, ReadOnly, is true so the workbook is opened without
                                    // being locked for writing.
                                    object[] openArgs = new object[13] { OpenDialog.FileName, m, true, m, m, m, false, m, m, m, m, m, m };

                                    xlBook = (Excel.Workbook)xlBooks.GetType().InvokeMember("_Open", BindingFlags.InvokeMethod, null, xlBooks, openArgs);
                                   
                                    xlSheets = (Excel.Sheets)xlBook.GetType().InvokeMember("Sheets", BindingFlags.GetProperty, null, xlBook, null);
                                    // The workbook needs at least one sheet per visible group plus
                                    // the info sheet; for three visible groups that is four
                                    // sheets, otherwise code 9.
                                    int count = (int)xlSheets.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, xlSheets, null);

                                    if (count < NormalParaGroNum_m[(int)GlobalVariable.ServoType] + 1)
                                    {
                                        listOpenMsgCode.Add(9);
                                        tbOpenFileMessage.AppendText(strParameterLack + Environment.NewLine + Environment.NewLine + strReadFailed);
                                        return;
                                    }

                                    // Sheets.Item is 1-based, so the info sheet sits right after
                                    // the group sheets: with three visible groups it is sheet 4.
                                    object[] args = new object[1]{NormalParaGroNum_m[(int)GlobalVariable.ServoType] + 1};

                                    xlInfoSheet = (Excel.Worksheet)xlSheets.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, xlSheets, args);
                                    xlCells = (Excel.Range)xlInfoSheet.GetType().InvokeMember("Cells", BindingFlags.GetProperty, null, xlInfoSheet, null);

                                    #region 比较文件头
                                    
                                    args = new object[2]; 
                                    
                                    // Each header string infoHeader[i][j] must equal the text of
                                    // cell (row i + 1, column j + 1) on the info sheet, so
                                    // infoHeader[0][0] is compared with A1.
                                    for (int i = 0; i < infoHeader.GetLength(0); i++)
                                    {
                                        for (int j = 0; j < infoHeader[i].Length; j++)
                                        {
                                            args[0] = i + 1;
                                            args[1] = j + 1;
                                            
                                            xlrange = (Excel.Range)xlCells.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, xlCells, args);
                                            // Value2 returns the raw cell value; a blank cell
                                            // gives null, which fails the comparison below.
                                            object tmp = xlrange.GetType().InvokeMember("Value2", BindingFlags.GetProperty, null, xlrange, null);
                                            // Each cell Range is released right after use and the
                                            // variable nulled, so the finally block does not
                                            // release it a second time.
                                            Marshal.ReleaseComObject(xlrange);
                                            xlrange = null;

                                            // The header is compared through ToString, so a
                                            // numeric header cell must print exactly as the
                                            // expected string; any mismatch rejects the file with
                                            // code 4.
                                            if (tmp == null || tmp.ToString() != infoHeader[i][j])
                                            {
                                                listOpenMsgCode.Add(4);
                                                tbOpenFileMessage.AppendText(strHeadetInfoNotMatch + Environment.NewLine + Environment.NewLine + strReadFailed);
                                                return;
                                            }
                                        }
                                    }
                                    // The info sheet's Cells collection is no longer needed once
                                    // the header has matched.
                                    Marshal.ReleaseComObject(xlCells);
                                    xlCells = null;
                                    #endregion

                                    bool isSettingNotOK = false;                          

                                    // Group i is read from sheet i + 1; only the groups visible
                                    // for the current servo type are read, so values of other
                                    // groups keep what they had.
                                    for (int i = 0; i < NormalParaGroNum_m[(int)GlobalVariable.ServoType]; i++)
                                    {
                                        args = new object[1] { i + 1 };//Sheet
                                        xlSheet = (Excel.Worksheet)xlSheets.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, xlSheets, args);
                                        // UsedRange sizes the filled area; it must span at least
                                        // ParameterNumbers[i] + 1 rows, for a header row plus one
                                        // row per parameter, and at least 7 columns, otherwise the
                                        // load stops with code 9.
                                        xlrange = (Excel.Range)xlSheet.GetType().InvokeMember("UsedRange", BindingFlags.GetProperty, null, xlSheet, null);
                                        xlRows = (Excel.Range)xlrange.GetType().InvokeMember("Rows", BindingFlags.GetProperty, null, xlrange, null);
                                        int rowsCount = (int)xlRows.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, xlRows, null);
                                        Marshal.ReleaseComObject(xlRows);
                                        xlRows = null;
                                        xlColumns = (Excel.Range)xlrange.GetType().InvokeMember("Columns", BindingFlags.GetProperty, null, xlrange, null);
                                        int columnsCount = (int)xlColumns.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, xlColumns, null);
                                        Marshal.ReleaseComObject(xlColumns);
                                        xlColumns = null;
                                        Marshal.ReleaseComObject(xlrange);
                                        xlrange = null;

                                        int settingNumber = ParameterNumbers[i];

                                        if (rowsCount < settingNumber + 1 || columnsCount < 7)
                                        {
                                            listOpenMsgCode.Add(9);
                                            tbOpenFileMessage.AppendText(strParameterLack + Environment.NewLine + Environment.NewLine + strReadFailed);
                                            return;
                                        }

                                        // Values come from column C, rows 2 to settingNumber + 1;
                                        // for a group of 20 parameters that is the range C2:C21,
                                        // one row per parameter in order.
                                        args = new object[2]{"C2", "C" + (settingNumber+1)};
                                        xlrange = (Excel.Range)xlSheet.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, xlSheet, args);
                                        // Value2 on a multi-cell range returns a two-dimensional
                                        // object array; its bounds are read instead of assumed,
                                        // and lb2 walks the row dimension while lb1 stays on the
                                        // only column.
                                        object[,] values = (object[,])xlrange.GetType().InvokeMember("Value2", BindingFlags.GetProperty, null, xlrange, null);
                                        Marshal.ReleaseComObject(xlrange);
                                        xlrange = null;
                                        int lb1 = values.GetLowerBound(1);
                                        int ub0 = values.GetUpperBound(0);
                                        int lb2 = values.GetLowerBound(0);
                                       
                                        // k tracks the parameter index in step with the row read
                                        // through lb2.
                                        int k = 0;
                                        for (int j = 0; j < settingNumber; j++)
                                        {
                                            bool isReserved = false;
                                            Parameter p = new Parameter(i, k);
                                            // For the SDB servo type some parameters are treated
                                            // as reserved regardless of their range: Number 3,
                                            // 7–10 and 14–37 in Group 0, and 13 and 27–30 in Group
                                            // 2, as reported by the Parameter built from (i, k).
                                            if (GlobalVariable.ServoType == ServoTypes.SDB)
                                            {
                                                if (p.Group == 0)
                                                {
                                                    if ((p.Number == 3) || (p.Number >= 7 && p.Number <= 10) || (p.Number >= 14 && p.Number <= 37))
                                                    {
                                                        isReserved = true;
                                                    }
                                                }
                                                if (p.Group == 2)
                                                {
                                                    if (p.Number == 13 || (p.Number >= 27 && p.Number <= 30))
                                                    {
                                                        isReserved = true;
                                                    }
                                                }
                                            }
                                            // A reserved parameter, or one whose range string is
                                            // empty, gets an empty staged value and its cell is
                                            // ignored.
                                            string range = isReserved == false ? Ranges[i][k] : "";
                                            if (range == "")
                                            {
                                                tempSettingValues[i][k] = "";     
                                            }
                                            else if (values[lb2, lb1] == null)
                                            {
                                                // A blank cell falls back to the parameter's initial
                                                // value and adds code 11; the message shows the
                                                // substituted value.
                                                tempSettingValues[i][k] = InitialValues[i][k];
                                                listOpenMsgCode.Add(11);
                                                // A range whose last character is 'h' has its
                                                // default shown with a 0x prefix; other ranges show
                                                // it as stored.
                                                if (range[range.Length - 1] == 'h')
                                                {
                                                    tbOpenFileMessage.AppendText(ParameterGroupSymbols[i] + "-" + (k + 1).ToString("D2") + ": " + strCellBlankSpace + " (     ==> 0x" + InitialValues[i][k] + ")" + Environment.NewLine);
                                                }
                                                else
                                                {
                                                    tbOpenFileMessage.AppendText(ParameterGroupSymbols[i] + "-" + (k + 1).ToString("D2") + ": " + strCellBlankSpace + " (     ==> " + InitialValues[i][k] + ")" + Environment.NewLine);
                                                }
                                            }
                                            else if (!SettingValueFromOpenParameterFile(i, k, range, values[lb2, lb1].ToString()))
                                            {
                                                // A rejected value marks the load as failed, but the
                                                // remaining cells are still checked.
                                                isSettingNotOK = true;
                                            }

                                            // Both counters advance together, so the i-th row of
                                            // the array always feeds parameter k.
                                            k++;
                                            lb2++;
                                        }
                                        // Each group sheet is released before the next is fetched,
                                        // so only one sheet reference is held at a time.
                                        Marshal.ReleaseComObject(xlSheet);
                                        xlSheet = null;
                                    }
                                    // Code 1 records that at least one cell value was rejected;
                                    // blank cells alone do not fail the load.
                                    if (isSettingNotOK)
                                    {
                                        listOpenMsgCode.Add(1);
                                        tbOpenFileMessage.AppendText(Environment.NewLine + strReadFailed);
                                    }
                                    else
                                    {
                                        isSucceeded = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any COM or cast failure during the workbook read is reported
                                    // with code 3 and the exception message.
                                    listOpenMsgCode.Add(3);
                                    tbOpenFileMessage.AppendText(strException + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + strReadFailed);
                                }
                                finally
                                {
                                    // Objects are released from the innermost outward, from rows
                                    // and cells up to the application; any variable already nulled
                                    // in the try block is skipped, which avoids releasing the same
                                    // reference twice.
                                    if (xlRows != null)
                                    {
                                        Marshal.ReleaseComObject(xlRows);
                                        xlRows = null;
                                    }
                                    if (xlColumns != null)
                                    {
                                        Marshal.ReleaseComObject(xlColumns);
                                        xlColumns = null;
                                    }
                                    if (xlrange != null)
                                    {
                                        Marshal.ReleaseComObject(xlrange);
                                        xlrange = null;
                                    }
                                    if (xlCells != null)
                                    {
                                        Marshal.ReleaseComObject(xlCells);
                                        xlCells = null;
                                    }
                                    if (xlInfoSheet != null)
                                    {
                                        Marshal.ReleaseComObject(xlInfoSheet);
                                        xlInfoSheet = null;
                                    }
                                    if (xlSheet != null)
                                    {
                                        Marshal.ReleaseComObject(xlSheet);
                                        xlSheet = null;
                                    }
                                    if (xlSheets != null)
                                    {
                                        Marshal.ReleaseComObject(xlSheets);
                                        xlSheets = null;
                                    }
                                    if (xlBook != null)
                                    {
                                        Marshal.ReleaseComObject(xlBook);
                                        xlBook = null;
                                    }
                                    if (xlBooks != null)
                                    {
                                        Marshal.ReleaseComObject(xlBooks);
                                        xlBooks = null;
                                    }
                                    if (xlApp != null)
                                    {
                                        try
                                        {
                                            // UserControl is set to false before Quit so that the
                                            // Excel instance started here shuts down; failures of
                                            // either call are swallowed so the final release of
                                            // the application still runs.
                                            object[] args = new object[1]{false};
                                            xlApp.GetType().InvokeMember("UserControl", BindingFlags.SetProperty, null, xlApp, args);
                                            xlApp.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, xlApp, null);
                                        }
                                        catch { }
                                        Marshal.ReleaseComObject(xlApp);
                                        xlApp = null;
                                    }
                                }
                               
                                break;
                            }

                        #endregion

                        #region *******doc档*******

                        // Word format: table 1 of the document holds the parameters and table 2
                        // the header; the document is read through late-bound calls on plain
                        // object references.
                        case ".doc":
                            {
                                object m = Type.Missing;
                                object WordAppX = null;
                                object wordDocs = null;
                                object wordDoc = null;
                                object wordTables = null;
                                object wordTableI = null;
                                object wordColumns = null;
                                object wordParaTable = null;
                                object wordRows = null;
                                object wordCell = null;
                                object wordRange = null;
                                object[] paras = null;
                               try
                                {
                                    // A null type means Word is not registered on this machine;
                                    // the file is rejected with code 12.
                                    Type WordType = Type.GetTypeFromProgID("Word.Application");
                                    if (WordType == null)
                                    {
                                        listOpenMsgCode.Add(12);
                                        tbOpenFileMessage.AppendText(strWordNotExe + Environment.NewLine + Environment.NewLine + strReadFailed);
                                        return;
                                    }
                                     
                                     WordAppX = System.Activator.CreateInstance(WordType);
                                    if (WordAppX == null)
                                    {
                                        listOpenMsgCode.Add(12);
                                        tbOpenFileMessage.AppendText(strWordNotExe + Environment.NewLine + Environment.NewLine + strReadFailed);
                                        return;
                                    }

                                    wordDocs = WordAppX.GetType().InvokeMember("Documents", BindingFlags.GetProperty, null, WordAppX, null);
                                    // Arguments for Documents.Open in positional order: the third,
                                    // ReadOnly, is true and the twelfth, Visible, is false, so the
                                    // document is opened read-only and not shown.
                                    paras = new object[12] { OpenDialog.FileName, m, true, m, m, m, m, m, m, m, m, false };
                                    wordDoc = wordDocs.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, wordDocs, paras);
                                    wordTables = wordDoc.GetType().InvokeMember("Tables", BindingFlags.GetProperty, null, wordDoc, null);

                                    int count = (int)wordTables.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, wordTables, null);
                                   
                                    // Both tables must exist; a document with fewer than two
                                    // tables is rejected with code 9.
                                    if (count < 2)
                                    {
                                        listOpenMsgCode.Add(9);
                                        tbOpenFileMessage.AppendText(strParameterLack + Environment.NewLine + Environment.NewLine + strReadFailed);
                                        return;
                                    }

                                    // Tables.Item is 1-based, so this fetches the second table,
                                    // the header table.
                                    wordTableI = wordTables.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, wordTables, new object[] { 2 });

                                    wordColumns = wordTableI.GetType().InvokeMember("Columns", BindingFlags.GetProperty, null, wordTableI, null);

                                    int columnsCount = (int)wordColumns.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, wordColumns, null);
                                   
                                    Marshal.ReleaseComObject(wordColumns);
                                    wordColumns = null;
                                    
                                    wordRows = wordTableI.GetType().InvokeMember("Rows", BindingFlags.GetProperty, null, wordTableI, null);
                                    int rowsCount = (int)wordRows.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, wordRows, null);

                                    Marshal.ReleaseComObject(wordRows);
                                    wordRows = null;

                                    // The header table needs a title row plus one row per header
                                    // row and at least 7 columns; otherwise the file is rejected
                                    // with code 4.
                                    if (rowsCount < infoHeader.GetLength(0) + 1 || columnsCount < 7)
                                    {
                                        listOpenMsgCode.Add(4);
                                        tbOpenFileMessage.AppendText(strHeadetInfoNotMatch + Environment.NewLine + Environment.NewLine + strReadFailed);
                                        return;
                                    }

                                   
                                    // sub is a fixed two-character end marker; cell text is cut
                                    // before its first occurrence, so text read from a cell
                                    // without it would make Substring throw and end up as code 3.
                                    string sub = Encoding.ASCII.GetString(new byte[2]{0x0d, 0x07});
                                   
                                    paras = new object[2];

                                    #region 比较文件头
                                    for (int i = 0; i < infoHeader.GetLength(0); i++)
                                    {
                                        for (int j = 0; j < infoHeader[i].Length; j++)
                                        {
                                            // Header row i is compared against table row i + 2,
                                            // skipping the title row, and column j + 1, so
                                            // infoHeader[0][0] is checked against cell (2, 1).
                                            paras[0] = i + 2;
                                            paras[1] = j + 1;
                                            wordCell = wordTableI.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, wordTableI, paras);

                                            wordRange = wordCell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, wordCell, null);
                                            string textI = (string)wordRange.GetType().InvokeMember("Text", BindingFlags.GetProperty, null, wordRange, null);
                                            Marshal.ReleaseComObject(wordRange);
                                            wordRange = null;
                                            Marshal.ReleaseComObject(wordCell);
                                            wordCell = null;

                                            // Cell text is cut at the end marker and trimmed
                                            // before the exact comparison with the header.
                                            textI = textI.Substring(0, textI.IndexOf(sub));
                                            textI = textI.Trim();

                                            if (textI != infoHeader[i][j])
                                            {
                                                listOpenMsgCode.Add(4);
                                                tbOpenFileMessage.AppendText(strHeadetInfoNotMatch + Environment.NewLine + Environment.NewLine + strReadFailed);
                                                return;
                                            }
                                        }
                                    }
                                    #endregion

                                    bool isSettingNotOK = false;

                                    // Table 1 holds every normal group, not only the visible ones;
                                    // it needs normalParameterSum + 4 rows and at least 7 columns,
                                    // otherwise code 9.
                                    wordParaTable = wordTables.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, wordTables, new object[] { 1 });
                                    wordColumns = wordParaTable.GetType().InvokeMember("Columns", BindingFlags.GetProperty, null, wordParaTable, null);
                                    columnsCount = (int)wordColumns.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, wordColumns, null);
                                    Marshal.ReleaseComObject(wordColumns);
                                    wordColumns = null;
                                    wordRows = wordParaTable.GetType().InvokeMember("Rows", BindingFlags.GetProperty, null, wordParaTable, null);
                                    rowsCount = (int)wordRows.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, wordRows, null);
                                    Marshal.ReleaseComObject(wordRows);
                                    wordRows = null;

                                    if (rowsCount < normalParameterSum + 4 || columnsCount < 7)
                                    {
                                        listOpenMsgCode.Add(9);
                                        tbOpenFileMessage.AppendText(strParameterLack + Environment.NewLine + Environment.NewLine + strReadFailed);
                                        return;
                                    }

                                    paras = new object[2];
                                    // writeIn is the row of the current group's title; group i's
                                    // parameter j is read from row writeIn + 1 + j, column 3. With
                                    // groups of 5 and 3 parameters, group 0 uses rows 2–6, writeIn
                                    // then becomes 7, and group 1 uses rows 8–10.
                                    int writeIn = 1;
                                    for (int i = 0; i < NormalParameterGroupNumber; i++)
                                    {
                                        for (int j = 0; j < ParameterNumbers[i]; j++)
                                        {
                                            // Parameters with an empty range are cleared and their
                                            // row is skipped, but they still occupy a row, since
                                            // the row number depends only on j.
                                            string range = Ranges[i][j];
                                            if (range == "")
                                            {
                                                tempSettingValues[i][j] = "";
                                            }
                                            else
                                            {
                                                paras[0] = writeIn + 1 + j;
                                                paras[1] = 3;
                                                wordCell = wordParaTable.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, wordParaTable, paras);

                                                wordRange = wordCell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, wordCell, null);
                                                string text = (string)wordRange.GetType().InvokeMember("Text", BindingFlags.GetProperty, null, wordRange, null);
                                                Marshal.ReleaseComObject(wordRange);
                                                wordRange = null;
                                                Marshal.ReleaseComObject(wordCell);
                                                wordCell = null;

                                                // The value text is cut at the end marker and
                                                // trimmed, so an empty cell yields an empty string.
                                                text = text.Substring(0, text.IndexOf(sub));
                                                text = text.Trim();

                                                // An empty cell falls back to the initial value with
                                                // code 11, the same rule as a blank cell in the
                                                // workbook.
                                                if (text == "")
                                                {
                                                    tempSettingValues[i][j] = InitialValues[i][j];
                                                    listOpenMsgCode.Add(11);
                                                    if (range[range.Length - 1] == 'h')
                                                    {
                                                        tbOpenFileMessage.AppendText(ParameterGroupSymbols[i] + "-" + (j + 1).ToString("D2") + ": " + strCellBlankSpace + " (     ==> 0x" + InitialValues[i][j] + ")" + Environment.NewLine);
                                                    }
                                                    else
                                                    {
                                                        tbOpenFileMessage.AppendText(ParameterGroupSymbols[i] + "-" + (j + 1).ToString("D2") + ": " + strCellBlankSpace + " (     ==> " + InitialValues[i][j] + ")" + Environment.NewLine);
                                                    }
                                                }
                                                else if (!SettingValueFromOpenParameterFile(i, j, range, text))
                                                {
                                                    // A rejected value marks the load as failed; reading
                                                    // continues with the next row.
                                                    isSettingNotOK = true;
                                                }
                                            }
                                        }

                                        // Moves past this group's rows and the title row of the
                                        // next group.
                                        writeIn += ParameterNumbers[i] + 1;
                                    }

                                    // Code 1 records that at least one value was rejected; empty
                                    // cells alone do not fail the load.
                                    if (isSettingNotOK)
                                    {
                                        listOpenMsgCode.Add(1);
                                        tbOpenFileMessage.AppendText(Environment.NewLine + strReadFailed);
                                    }
                                    else
                                    {
                                        isSucceeded = true;
                                    }

                                }

                                catch (Exception ex)
                                {
                                    // Any COM failure or text without the end marker is reported
                                    // with code 3 and the exception message.
                                    listOpenMsgCode.Add(3);
                                    tbOpenFileMessage.AppendText(strException + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + strReadFailed);
                                }
                               
                                finally
                                {
                                    // Table-level objects are released first and nulled, so the
                                    // checks further down skip anything already released.
                                    if (wordRows != null)
                                    {
                                        Marshal.ReleaseComObject(wordRows);
                                        wordRows = null;
                                    }
                                    if (wordColumns != null)
                                    {
                                        Marshal.ReleaseComObject(wordColumns);
                                        wordColumns = null;
                                    }
                                    if (wordRange != null)
                                    {
                                        Marshal.ReleaseComObject(wordRange);
                                        wordRange = null;
                                    }
                                    if (wordCell != null)
                                    {
                                        Marshal.ReleaseComObject(wordCell);
                                        wordCell = null;
                                    }
                                    if (wordParaTable != null)
                                    {
                                        Marshal.ReleaseComObject(wordParaTable);
                                        wordParaTable = null;
                                    }
                                    if (wordTableI != null)
                                    {
                                        Marshal.ReleaseComObject(wordTableI);
                                        wordTableI = null;
                                    }
                                    if (wordTables != null)
                                    {
                                        Marshal.ReleaseComObject(wordTables);
                                        wordTables = null;
                                    }
                                    if (WordAppX != null)
                                    {
                                        // The document is closed and Word quit with 0 as the
                                        // SaveChanges argument, Word's do-not-save value; failures
                                        // are swallowed so the releases after this block still
                                        // run.
                                        try
                                        {
                                            if (wordDoc != null)
                                            {
                                                wordDoc.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, wordDoc, new object[] { 0, m, m });
                                                Marshal.ReleaseComObject(wordDoc);
                                                wordDoc = null;
                                            }
                                            WordAppX.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, WordAppX, new object[] { 0 });
                                        }
                                        catch { }
                                        // Covers the case where Close threw before the document
                                        // reference was released above.
                                        if (wordDoc != null)
                                        {
                                            Marshal.ReleaseComObject(wordDoc);
                                            wordDoc = null;
                                        }
                                        if (wordDocs != null)
                                        {
                                            Marshal.ReleaseComObject(wordDocs);
                                            wordDocs = null;
                                        }
                                        Marshal.ReleaseComObject(WordAppX);
                                        WordAppX = null;
                                    }
                                    // Releases the document references if they are still held at
                                    // this point.
                                    if (wordDoc != null)
                                    {
                                        Marshal.ReleaseComObject(wordDoc);
                                        wordDoc = null;
                                    }
                                    if (wordDocs != null)
                                    {
                                        Marshal.ReleaseComObject(wordDocs);
                                        wordDocs = null;
                                    }
                                }

                                break;
                            }
                           
                        #endregion
                       
                    }

                    // Every failure path either returned early or left isSucceeded false, so the
                    // display and title change only after a read with no fatal error and no
                    // rejected value.
                    if (isSucceeded)
                    {
                        //将诸驱动器参数的显示调回一开始的页面
                        IsShowHideParameter1 = false;
                        // Display state is reset before UpdateParameterContent(true) redraws the
                        // parameter view from the newly staged values.
                        pa42 = 0;
                        UpdateParameterContent(true);

                        // The window title becomes titleName, a dash, and the file name without
                        // extension, for example "title-motorA" for motorA.xls.
                        parameterFileName = Path.GetFileNameWithoutExtension(OpenDialog.FileName);
                        Text = titleName + "-" + parameterFileName;
                       
                        // When warnings or problems were logged, a blank line separates them from
                        // the closing read-complete line.
                        if (listOpenMsgCode.Count == 0)
                        {
                            tbOpenFileMessage.AppendText(strReadEnd);
                        }
                        else
                        {          
                            tbOpenFileMessage.AppendText(Environment.NewLine + strReadEnd);
                        }
                        // Code 0 is appended last to mark a completed load, after any warning
                        // codes such as 9 or 11 from this read.
                        listOpenMsgCode.Add(0);
                    }
                    #endregion
                }
            }
        }
    }
}
