/*
 * Reapplies the language file to the parameter list form and switches its controls between online,
 * offline and continuous-communication states. LanguageChanged reads every caption, tooltip,
 * column header, parameter description and message template from the language INI file through
 * GlobalVariable.GetPrivateProfileString. It then rebuilds the open-file and compare message boxes
 * from their previous text and the stored message code lists, so those logs switch language too.
 * OnlineModeChanged sets which read and write buttons are usable, and the continuous-communication
 * handlers reuse it and also lock the file buttons. OnFormClosed waits for any running parameter
 * transfer before the form goes away, and tbNewParameterFile_Click resets the set values to the
 * initial ones after an optional save.
 */
using System;
using System.Text;
using System.Drawing.Printing;
using System.Collections.Generic;
using System.Windows.Forms;
using EUClass;
using SDAClass;
using SDAControl;
using CustomPopManager;

namespace GalvoNor.FunctionDlg
{
    partial class ParameterListForm
    {
        #region  多語系

        /// <summary>
        /// Reloads all language-dependent text from the file at GlobalVariable.LanguageFilePath.
        /// Most keys are read from the ParameterListForm section, parameter descriptions and the
        /// none unit from ParameterDescription, and the helper title from ParameterHelper. A key
        /// that is missing gets the empty default, so its control shows blank text rather than
        /// failing.
        /// </summary>
        public override void LanguageChanged(string filePath)
        {
            base.LanguageChanged(filePath);
            // titleName is taken from Text as it stands after the base call, and the file name is
            // appended only when one is loaded. tbNewParameterFile_Click later puts the caption
            // back to titleName.
            titleName = this.Text;
            if (parameterFileName != "")
                this.Text = titleName + "-" + parameterFileName;
            // One buffer is reused for every lookup. Its capacity of 256 is passed as the size
            // limit, so a translation can be at most 255 characters plus the terminator before it
            // is cut off.
            StringBuilder strBuilder = new StringBuilder(256);
            // The labels, the check box, the buttons and the message tabs take their text from the
            // key of their name.
            foreach (Control control in new Control[] { label1, label2, ckSmallHelper, btnReadAllParameter, btnWriteSingleParameter,
                btnWriteParameters, btnRefreshInitialValue, btnClose, tabPage1, tabPage2 })
            {
                GlobalVariable.GetPrivateProfileString("ParameterListForm", control.Name, "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                control.Text = strBuilder.ToString();
                // The builder is emptied after each read so that every lookup starts from an empty
                // buffer.
                strBuilder.Remove(0, strBuilder.Length);
            }
            foreach (ToolStripItem tsI in toolStrip1.Items)
            {
                // Only tool strip items whose ToolTipText is not null get a translated tooltip,
                // looked up by the item's Name.
                if (tsI.ToolTipText != null)
                {
                    GlobalVariable.GetPrivateProfileString("ParameterListForm", tsI.Name, "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                    tsI.ToolTipText = strBuilder.ToString();
                    strBuilder.Remove(0, strBuilder.Length);
                }
            }
            foreach (ToolStripItem tsI in statusStrip1.Items)
            {
                // Status strip items are keyed by a string Tag rather than by Name. Items without
                // a string Tag keep their current text.
                string str = tsI.Tag as string;
                if (str != null)
                {
                    GlobalVariable.GetPrivateProfileString("ParameterListForm", str, "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                    tsI.Text = strBuilder.ToString();
                    strBuilder.Remove(0, strBuilder.Length);
                }
            }
            // The column header captions are kept in fields so that they can be applied to
            // excelTable1 further down.
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "Parameter", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strParameter = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "Symbol", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strSymbol = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "Description", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strDescription = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "SetValue", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strSetValue = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "InitialValue", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strInitialValue = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "Unit", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strUnit = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "Range", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strRange = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);

            // Each description key is the group symbol followed by the parameter index in the
            // ParameterDescription section. If a group symbol were "A", parameter 12 of that group
            // would read key "A12". ParameterNumbers[i] sets how many keys are read for group i.
            for (int i = 0; i < TotalParameterGroupNumber; i++)
            {
                for (int j = 0; j < ParameterNumbers[i]; j++)
                {
                    GlobalVariable.GetPrivateProfileString("ParameterDescription", ParameterGroupSymbols[i] + j.ToString(), "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                    Descriptions[i][j] = strBuilder.ToString();
                    strBuilder.Remove(0, strBuilder.Length);
                }
            }
            // Only units stored as one of the three none spellings are replaced with the
            // translated "unit" entry. Real units such as physical quantities are left unchanged.
            for (int i = 0; i < TotalParameterGroupNumber; i++)
                for (int j = 0; j < ParameterNumbers[i]; j++)
                    if (Units[i][j] == "無" || Units[i][j] == "None" || Units[i][j] == "无")
                    {
                        GlobalVariable.GetPrivateProfileString("ParameterDescription", "unit", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        Units[i][j] = strBuilder.ToString();
                        strBuilder.Remove(0, strBuilder.Length);
                    }
            // The selected group index is saved before the combo box is cleared and then restored
            // at the end of the rebuild. This works because the same number of groups is added
            // again while the show-hidden flags stay the same.
            int sel = cbGroup.SelectedIndex;
            cbGroup.Items.Clear();
            // The visible groups come first, from keys ParameterGroup0 up to
            // basicParameterGroupNumber-1. Any hidden groups are appended after them, so combo box
            // indices stay in that order.
            for (int i = 0; i < basicParameterGroupNumber; ++i)
            {
                GlobalVariable.GetPrivateProfileString("ParameterListForm", "ParameterGroup" + i.ToString(), "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                cbGroup.Items.Add(strBuilder.ToString());
                strBuilder.Remove(0, strBuilder.Length);
            }
            // Four hidden group names are always read. The first HideParameterGroupNumber_1 of
            // them are shown when bShowHideParameter1 is set, and the rest up to four are added
            // only when bShowHideParameter2 is also set. The second flag has no effect unless the
            // first one is set.
            Int32 count = 4;
            for (int i = 0; i < count; ++i)
            {
                GlobalVariable.GetPrivateProfileString("ParameterListForm", "HideParameterGroup" + i.ToString(), "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                HideParameterGroupNames[i] = strBuilder.ToString();
                strBuilder.Remove(0, strBuilder.Length);
            }
            if (bShowHideParameter1)
            {
                for (int i = 0; i < HideParameterGroupNumber_1; ++i)
                    cbGroup.Items.Add(HideParameterGroupNames[i]);
                if (bShowHideParameter2)
                    for (int i = HideParameterGroupNumber_1; i < count; ++i)
                        cbGroup.Items.Add(HideParameterGroupNames[i]);//把需要顯示的兩個群組顯示
            }
            cbGroup.SelectedIndex = sel;
            // Headers are set only once the table has columns, and only columns 0, 1, 2 and 6 to 9
            // are renamed. The row loop assumes excelTable1.Items lines up one-to-one by index
            // with GetParameterArray(). Each row's description and unit come from that row's
            // Parameter group and number, written to sub-items 1 and 7.
            if (excelTable1.Columns.Count > 0)
            {
                excelTable1.Columns[0].Text = strParameter;
                excelTable1.Columns[1].Text = strSymbol;
                excelTable1.Columns[2].Text = strDescription;
                excelTable1.Columns[6].Text = strSetValue;
                excelTable1.Columns[7].Text = strInitialValue;
                excelTable1.Columns[8].Text = strUnit;
                excelTable1.Columns[9].Text = strRange;

                Parameter[] array = GetParameterArray();
                for (int i = 0; i < array.Length; ++i)
                {
                    Parameter p = array[i];
                    excelTable1.Items[i].SubItems[1].Text = Descriptions[p.Group][p.Number];
                    excelTable1.Items[i].SubItems[7].Text = Units[p.Group][p.Number];
                }
            }
            GlobalVariable.GetPrivateProfileString("ParameterHelper", "HelperTitle", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            smallHelper.Text = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            // The helper's title is set before UpdateSmallHelper runs.
            UpdateSmallHelper();
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "OpenFileToolTipText", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            tabPage1.ToolTipText = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareParameterToolTipText", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            tabPage2.ToolTipText = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "MessageForm", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            // popManager takes its window caption and the tooltips for its hide and auto-hide
            // buttons from the language file as well.
            popManager.Text = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "TSbtnHide", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            popManager.HideToopTipText = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "TSbtnAnchor", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            popManager.AutoHideToopTipText = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "NotCyvalorFile", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            // The remaining strings are message templates. The log rebuild below uses them, and
            // they are kept in fields.
            strNotCyvalorFile = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "ReadEnd", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strReadEnd = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "ReadFailed", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strReadFailed = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "FilePath", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strFilePath = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "StartRead", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strStartRead = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "Exception", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strException = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "HeadetInfoNotMatch", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strHeadetInfoNotMatch = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "ParameterRepeat", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strParameterRepeat = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "HexFormatFalse", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strHexFormatFalse = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "DecFormatFalse", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strDecFormatFalse = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "ParameterOverRange", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strParameterOverRange = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "ParameterLack", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strParameterLack = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "ExcelNotExe", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strExcelNotExe = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "BuildExcelSheetFailed", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strBuildExcelSheetFailed = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "CellBlankSpace", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strCellBlankSpace = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);
            GlobalVariable.GetPrivateProfileString("ParameterListForm", "WordNotExe", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
            strWordNotExe = strBuilder.ToString();
            strBuilder.Remove(0, strBuilder.Length);

            #region 雖然寫的很醜,但無奈語系檔要這樣寫,只過修改起來比較容易
            // The open-file log is rebuilt only if a file has been opened at least once. Its old
            // lines are kept first because some message codes reuse the parameter names and values
            // printed in them.
            if (tbOpenFileMessage.Text != "")//也就是至少開一次檔了
            {
                string[] strResult = tbOpenFileMessage.Lines;
                tbOpenFileMessage.Text = "";
                // The header written here is the same five-line layout as the old log: file path
                // label, path (strResult[1]), blank line, start-read text, blank line. Because of
                // this, the line for the i-th message code is strResult[i + 5].
                tbOpenFileMessage.AppendText(strFilePath + Environment.NewLine);
                tbOpenFileMessage.AppendText(strResult[1] + Environment.NewLine + Environment.NewLine);
                tbOpenFileMessage.AppendText(strStartRead + Environment.NewLine + Environment.NewLine);
                // i counts the codes already processed, so it indexes the matching old log line at
                // offset 5.
                Int32 i = 0;
                foreach (Int32 j in listOpenMsgCode)
                {
                    //listOpenMsgCode  0:係讀寫成功 1:讀寫失敗 2:非shlin檔 3:其他異常 4:阻抗頭checksum錯誤 
                    //5:參數重複 6:錯誤的16進制格式 7:錯誤的10進制格式 8:參數值超出範圍 9:沒有讀寫到某個參數 10:excel沒有安裝
                    //11.convert類轉換失敗inputBox.Text=="" 12:excel.word打開失敗
                    switch (j)
                    {
                        // When success is the only code, no leading newline is added, because the
                        // header already ends with a blank line. When it follows other messages,
                        // it starts on a new line.
                        case 0:
                            if (listOpenMsgCode.Count == 1)
                                tbOpenFileMessage.AppendText(strReadEnd);
                            else
                                tbOpenFileMessage.AppendText(Environment.NewLine + strReadEnd);
                            break;
                        case 1:
                            tbOpenFileMessage.AppendText(Environment.NewLine + strReadFailed);
                            break;
                        case 2:
                            tbOpenFileMessage.AppendText(strNotCyvalorFile + Environment.NewLine + Environment.NewLine + strReadFailed);
                            break;
                        case 3:
                            // For an exception, the text printed in the old log is taken from the
                            // third line from the end. This is the position it had relative to the
                            // trailing failure lines.
                            tbOpenFileMessage.AppendText(strException + Environment.NewLine + strResult[strResult.Length - 3] + Environment.NewLine + Environment.NewLine + strReadFailed);
                            break;
                        case 4:
                            tbOpenFileMessage.AppendText(strHeadetInfoNotMatch + Environment.NewLine + Environment.NewLine + strReadFailed);
                            break;
                        case 5:
                            // Codes 5 to 7 keep the old line up to and including its first ':',
                            // which is the parameter part, and append the translated reason. If
                            // the line has no ':', IndexOf gives -1 and the kept part is empty.
                            tbOpenFileMessage.AppendText(strResult[i + 5].Substring(0, strResult[i + 5].IndexOf(':') + 1) + " " + strParameterRepeat + Environment.NewLine);
                            break;
                        case 6:
                            tbOpenFileMessage.AppendText(strResult[i + 5].Substring(0, strResult[i + 5].IndexOf(':') + 1) + " " + strHexFormatFalse + Environment.NewLine);
                            break;
                        case 7:
                            tbOpenFileMessage.AppendText(strResult[i + 5].Substring(0, strResult[i + 5].IndexOf(':') + 1) + " " + strDecFormatFalse + Environment.NewLine);
                            break;
                        case 8:
                            // For a line such as "A01: too big (0~100)", k is the index of '(' and
                            // m counts the characters up to and including ')'. The result is "A01:
                            // " plus the translated over-range text plus " (0~100)". The old line
                            // must contain both brackets, in order, for Substring to succeed.
                            string temp = strResult[i + 5];
                            int k = temp.IndexOf('(');
                            int m = temp.IndexOf(')') - k + 1;
                            tbOpenFileMessage.AppendText(temp.Substring(0, temp.IndexOf(':') + 1) + " " + strParameterOverRange + " " + temp.Substring(k, m) + Environment.NewLine);
                            break;
                        case 9:
                            tbOpenFileMessage.AppendText(strParameterLack + Environment.NewLine + Environment.NewLine + strReadFailed);
                            break;
                        case 10:
                            tbOpenFileMessage.AppendText(strExcelNotExe + Environment.NewLine + Environment.NewLine + strReadFailed);
                            break;
                        case 11:
                            // The blank-cell message reuses the same bracket extraction as the
                            // over-range case, with the translated blank-cell text in between.
                            temp = strResult[i + 5];
                            k = temp.IndexOf('(');
                            m = temp.IndexOf(')') - k + 1;
                            tbOpenFileMessage.AppendText(temp.Substring(0, temp.IndexOf(':') + 1) + " " + strCellBlankSpace + " " + temp.Substring(k, m) + Environment.NewLine);
                            break;
                        case 12:
                            tbOpenFileMessage.AppendText(strWordNotExe + Environment.NewLine + Environment.NewLine + strReadFailed);
                            break;

                    }
                    // i advances for every code, including those with no matching case, so the
                    // line offset stays in step with listOpenMsgCode.
                    i++;
                }
            }
            // The compare log is rebuilt line by line. Each entry of listCompareMsgCode stands for
            // one line of the old text at the same index.
            if (tbCompareMessage.Text != "")//代表以前比較過舊資料
            {
                string[] strResult = tbCompareMessage.Lines;
                tbCompareMessage.Text = "";
                // i starts at -1 and is increased first, so it equals the index of the current
                // code and of its old line.
                int i = -1;
                foreach (Int32 j in listCompareMsgCode)
                {
                    i++;
                    // Code -1 copies the old line unchanged, so text that has no translation, such
                    // as per-parameter difference lines, survives the rebuild. It has no continue,
                    // but none of the later checks can match -1.
                    if (j == -1)
                    {
                        tbCompareMessage.AppendText(strResult[i] + Environment.NewLine);
                    }
                    if (j == 0)
                    {
                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "ParameterCompareStart", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        tbCompareMessage.AppendText(strBuilder.ToString() + Environment.NewLine);
                        strBuilder.Remove(0, strBuilder.Length);
                        continue;
                    }
                    if (j == 1)
                    {
                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareDefaultValue", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        tbCompareMessage.AppendText(strBuilder.ToString() + Environment.NewLine);
                        strBuilder.Remove(0, strBuilder.Length);
                        continue;
                    }
                    if (j == 2)
                    {
                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareCurrentValue", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        tbCompareMessage.AppendText(strBuilder.ToString() + Environment.NewLine);
                        strBuilder.Remove(0, strBuilder.Length);
                        continue;
                    }
                    // The finished line is the translated finished text, a space, the translated
                    // difference label, and then everything after the first ':' of the old line,
                    // which is the count. If the old line has no ':', only a newline is added.
                    if (j == 3)
                    {
                        string temp;
                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareFinished", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        tbCompareMessage.AppendText(strBuilder.ToString() + " ");
                        strBuilder.Remove(0, strBuilder.Length);
                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "DifferentNumber", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        tbCompareMessage.AppendText(strBuilder.ToString());
                        strBuilder.Remove(0, strBuilder.Length);
                        temp = strResult[i];
                        int k = temp.IndexOf(':');
                        if (k != -1)
                        {
                            temp = temp.Substring(k + 1, temp.Length - k - 1);
                            tbCompareMessage.AppendText(temp + Environment.NewLine);
                        }
                        else
                            tbCompareMessage.AppendText(Environment.NewLine);
                        continue;
                    }
                    if (j == 4)
                    {
                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "StartReadDriverParameter", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        tbCompareMessage.AppendText(strBuilder.ToString() + Environment.NewLine);
                        strBuilder.Remove(0, strBuilder.Length);
                        continue;
                    }
                    if (j == 5)
                    {
                        string temp = strResult[i];
                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareFailedNotRead", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        // The parameter part before the first ':' in the old line is kept, and the
                        // translated could-not-read reason is placed after it.
                        tbCompareMessage.AppendText(temp.Substring(0, temp.IndexOf(':') + 1) + strBuilder.ToString() + Environment.NewLine);
                        strBuilder.Remove(0, strBuilder.Length);
                        continue;
                    }
                    if (j == 6)
                    {
                        string temp;
                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareFinished", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        // The failed-count line starts with spaces equal to the finished text's
                        // length plus one. Its label then lines up under the difference label
                        // written for code 3. The count is again taken from after the first ':' of
                        // the old line.
                        temp = new string(' ', strBuilder.Length + 1);
                        strBuilder.Remove(0, strBuilder.Length);
                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareFailedNumber", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        tbCompareMessage.AppendText(temp + strBuilder.ToString());
                        strBuilder.Remove(0, strBuilder.Length);
                        temp = strResult[i];
                        int k = temp.IndexOf(':');
                        if (k != -1)
                        {
                            temp = temp.Substring(k + 1, temp.Length - k - 1);
                            tbCompareMessage.AppendText(temp + Environment.NewLine);
                        }
                        else
                            tbCompareMessage.AppendText(Environment.NewLine);
                        continue;
                    }
                    if (j == 7)
                    {
                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareCommunicationFailed", "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        tbCompareMessage.AppendText(strBuilder.ToString() + Environment.NewLine);
                        strBuilder.Remove(0, strBuilder.Length);
                    }
                }
            }
            #endregion
        }
        #endregion

        #region 改變線上離線狀態
        // 變更線上離線運轉狀態
        public override void OnlineModeChanged(bool bOnline)
        {
            // Going online enables reading and refreshing. Writing a single value also needs
            // settingValueTextBox.AssignParameter, and writing all parameters needs a loaded
            // parameter file. Going offline disables all four actions, along with their tool strip
            // buttons.
            base.OnlineModeChanged(bOnline);
            if (bOnline)
            {
                btnReadAllParameter.Enabled = tbReadAllParameter.Enabled = true;
                btnWriteSingleParameter.Enabled = settingValueTextBox.AssignParameter;
                btnWriteParameters.Enabled = tbWriteParameters.Enabled = hasParameterFile;
                btnRefreshInitialValue.Enabled = true;
            }
            else
            {
                btnReadAllParameter.Enabled = tbReadAllParameter.Enabled = false;
                btnWriteSingleParameter.Enabled = false;
                btnWriteParameters.Enabled = tbWriteParameters.Enabled = false;
                btnRefreshInitialValue.Enabled = false;
            }
        }

        /// <summary>
        /// While continuous communication runs, the form behaves as if offline, and the new, open
        /// and save file buttons are disabled too.
        /// </summary>
        public override void ContinuingCommunicationFlagIsSet()
        {
            base.ContinuingCommunicationFlagIsSet();
            OnlineModeChanged(false);
            tbNewParameterFile.Enabled = tbOpenParameterFile.Enabled = tbSaveParameterFile.Enabled = false;
        }
        /// <summary>
        /// When continuous communication ends, the online controls are enabled again and new and
        /// open come back. Save is enabled only if a parameter file is loaded.
        /// </summary>
        public override void ContinuingCommunicationFlagIsCleared()
        {
            base.ContinuingCommunicationFlagIsCleared();
            OnlineModeChanged(true);
            tbNewParameterFile.Enabled = tbOpenParameterFile.Enabled = true;
            tbSaveParameterFile.Enabled = hasParameterFile;
        }
        #endregion

        #region 防止界面卡死
        /// <summary>
        /// After the base close handling, the print event handlers are detached from PrintDocument.
        /// If a transfer is still running, EndInvoke blocks until the delegate returns, so closing
        /// can pause briefly. Only after that are the timer stopped and the main form's
        /// continuous-communication flag cleared. The out value from EndInvoke is not used.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            PrintDocument.BeginPrint -= PrintDocument_BeginPrint;
            PrintDocument.PrintPage -= PrintDocument_PrintPage;
            PrintDocument.EndPrint -= PrintDocument_EndPrint;
            if (communicationType != CommunicationType.None)//關閉會等一會,正常是會立即關閉
            {
                if (asyncResult != null)
                {
                    int i;
                    parameterCommunicationDelegate.EndInvoke(out i, asyncResult);
                }
                timer1.Stop();
                GlobalVariable.MainForm.ContinuingCommunicationFlag = false;
            }
        }
        #endregion
         
        #region 工具欄"新建參數檔"按鈕單擊事件
        /// <summary>
        /// When a file is loaded, the user is asked whether to save it first. Cancel stops here,
        /// Yes stops if SaveParameterFile returns false, and No goes ahead without saving.
        /// </summary>
        private void tbNewParameterFile_Click(object sender, EventArgs e)
        {
            if (hasParameterFile)
            {
                DialogResult dialogResult = MessageBox.Show(this, GlobalVariable.MessageString[20], GlobalVariable.MessageBoxTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dialogResult == DialogResult.Cancel || (dialogResult == DialogResult.Yes && SaveParameterFile() == false))
                    return;
            }
            // Only the normal groups, from 0 to NormalParameterGroupNumber-1, have their temporary
            // set values reset to the initial values. Any groups past that keep their current
            // temporary values.
            for (int i = 0; i < NormalParameterGroupNumber; i++)
            {
                for (int j = 0; j < ParameterNumbers[i]; j++)
                {
                    tempSettingValues[i][j] = InitialValues[i][j];
                }
            }
            // The hidden-group flag is cleared and pa42 is set to zero before
            // UpdateParameterContent(true) redraws the table from the reset values.
            IsShowHideParameter1 = false;
            pa42 = 0;
            UpdateParameterContent(true);
            // Clearing parameterFileName means a later LanguageChanged will not append a file
            // name, and the caption goes back to the bare titleName.
            parameterFileName = "";
            Text = titleName;
        }
        #endregion
    }
}
