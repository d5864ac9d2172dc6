/*
 * Event handlers for the parameter list form. They compare, print and preview parameters, rebuild
 * the parameter table for a group, edit one setting value in place, and read or write parameters
 * on the drive. The long operations (compare with the drive, read all, write many, refresh initial
 * values) only start here: each sets communicationType, raises
 * GlobalVariable.MainForm.ContinuingCommunicationFlag and starts timer1. Handlers that change the
 * selection first check the in-place editor; if it holds a parameter and ValidataSettingValue
 * fails, they stop or undo the change. A single write turns the setting value into hex characters
 * and sends those bytes with Communication.PCtoDSP.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using SDAControl;
using CustomPopManager;




namespace GalvoNor.FunctionDlg {
    internal partial class ParameterListForm : FunctionForm {
        #region Private Method
        /// <summary>
        /// Runs a comparison chosen in CompareParameterDlg and writes its report to
        /// tbCompareMessage on the second tab. Every line appended to the report also adds one
        /// entry to listCompareMsgCode. Lines taken from the language file get codes 0 to 4, and
        /// blank lines or per-parameter lines get -1, so the two stay in step line by line.
        /// </summary>
        private void tbCompareParameter_Click(object sender, EventArgs e) {
            using (Dialog.CompareParameterDlg parameterDlg = new Dialog.CompareParameterDlg()) {
                if (parameterDlg.ShowDialog() == DialogResult.OK) {
                    // The in-place editor is hidden before the report starts, so an open edit does
                    // not stay on screen over the table.
                    HideSettingValueTextBox();

                    // 显示比较消息
                    popManager.Show();
                    tabControl1.SelectedIndex = 1;
                    tbCompareMessage.Text = "";
                    listCompareMsgCode.Clear();

                    // One 256-character buffer is reused for every language-file lookup. It is
                    // emptied after each read so the next message does not follow the old text.
                    StringBuilder strBuilder = new StringBuilder(256);
                    GlobalVariable.GetPrivateProfileString("ParameterListForm", "ParameterCompareStart",
                        "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                    tbCompareMessage.Text = strBuilder.ToString() + Environment.NewLine;
                    strBuilder.Remove(0, strBuilder.Length);
                    listCompareMsgCode.Add(0);

                    if (parameterDlg.IsCompareInitialValue) {
                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareDefaultValue",
                            "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        tbCompareMessage.AppendText(strBuilder.ToString() + Environment.NewLine);
                        strBuilder.Remove(0, strBuilder.Length);
                        listCompareMsgCode.Add(1);

                        tbCompareMessage.AppendText(Environment.NewLine);
                        listCompareMsgCode.Add(-1);

                        // The groups compared are the normal groups for the servo type, plus the
                        // first hidden set if it is shown, plus the second hidden set only when
                        // both flags are set. For example, with 5 normal, 2 and 1 hidden groups,
                        // the count is 5, 7 or 8. The same count is used by every print and
                        // preview handler below.
                        int differentCount = 0;
                        int groupCount = NormalParaGroNum_m[(int)GlobalVariable.ServoType];
                        if (bShowHideParameter1) {
                            groupCount += HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType];
                            if (bShowHideParameter2) {
                                groupCount += HideParaGroNum2_Matrix[(int)GlobalVariable.ServoType];
                            }
                        }
                        for (int group = 0; group < groupCount; group++) {
                            for (int number = 0; number < ParameterNumbers[group]; number++) {
                                // Values are compared as strings, so two strings that differ only
                                // in format count as a difference.
                                if (settingValues[group][number]
                                    != InitialValues[group][number]) {
                                    string range = Ranges[group][number];
                                    // The prefix has the form symbol-NN:, with the zero-based
                                    // number shown from one and padded to two digits. For example,
                                    // number 2 gives "-03:".
                                    string prefixOfParameterName = ParameterGroupSymbols[group]
                                        + "-" + (number + 1).ToString("D2") + ":";
                                    // A range string ending in 'h' marks a hexadecimal parameter,
                                    // so both values get a "0x" prefix before they are padded
                                    // right-aligned to 10 characters.
                                    if (range[range.Length - 1] == 'h') {
                                        tbCompareMessage.AppendText(prefixOfParameterName
                                            + ("0x" + settingValues[group][number]).PadLeft(10)
                                            + " <==> "
                                            + ("0x" + InitialValues[group][number]).PadLeft(10)
                                            + Environment.NewLine);
                                    } else {
                                        tbCompareMessage.AppendText(prefixOfParameterName
                                            + settingValues[group][number].PadLeft(10)
                                            + " <==> "
                                            + InitialValues[group][number].PadLeft(10)
                                            + Environment.NewLine);
                                    }
                                    listCompareMsgCode.Add(-1);
                                    ++differentCount;
                                }
                            }
                        }

                        // A blank separator is added only when at least one difference was listed,
                        // so an empty result goes straight to the summary line.
                        if (differentCount != 0) {
                            tbCompareMessage.AppendText(Environment.NewLine);
                            listCompareMsgCode.Add(-1);
                        }

                        GlobalVariable.GetPrivateProfileString("ParameterListForm",
                            "CompareFinished", "",
                            strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        // The summary line joins the "finished" text, the "different number" text
                        // and the count, and its code 3 marks that whole line.
                        tbCompareMessage.AppendText(strBuilder.ToString() + " ");
                        strBuilder.Remove(0, strBuilder.Length);
                        GlobalVariable.GetPrivateProfileString("ParameterListForm",
                            "DifferentNumber", "",
                            strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        tbCompareMessage.AppendText(strBuilder.ToString() + " "
                            + differentCount + Environment.NewLine);
                        strBuilder.Remove(0, strBuilder.Length);
                        listCompareMsgCode.Add(3);
                    } else {
                        // Comparing with the values on the drive only writes the header lines
                        // here. Setting the mode, the continuing-communication flag and timer1
                        // starts the drive read; no values are compared in this method.
                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareCurrentValue",
                            "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        tbCompareMessage.AppendText(strBuilder.ToString() + Environment.NewLine);
                        strBuilder.Remove(0, strBuilder.Length);
                        listCompareMsgCode.Add(2);

                        tbCompareMessage.AppendText(Environment.NewLine);
                        listCompareMsgCode.Add(-1);

                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "StartReadDriverParameter",
                            "", strBuilder, strBuilder.Capacity, GlobalVariable.LanguageFilePath);
                        tbCompareMessage.AppendText(strBuilder.ToString() + Environment.NewLine);
                        strBuilder.Remove(0, strBuilder.Length);
                        listCompareMsgCode.Add(4);

                        tbCompareMessage.AppendText(Environment.NewLine);
                        listCompareMsgCode.Add(-1);

                        communicationType = CommunicationType.CompareParameter;
                        GlobalVariable.MainForm.ContinuingCommunicationFlag = true;
                        timer1.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Prints every parameter in the shown groups directly on the printer chosen in
        /// printDialog1. bPreviewPrint is cleared so the print path knows this is not a preview.
        /// </summary>
        private void tbPrintAllParameter_Click(object sender, EventArgs e) {
            if (printDialog1.ShowDialog() == DialogResult.OK) {
                bPreviewPrint = false;

                // printParameters holds the rows to print only while Print runs. It is cleared
                // first, and the finally block clears it again even when printing throws.
                printParameters.Clear();
                int groupCount = NormalParaGroNum_m[(int)GlobalVariable.ServoType];
                if (bShowHideParameter1) {
                    groupCount += HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType];
                    if (bShowHideParameter2) {
                        groupCount += HideParaGroNum2_Matrix[(int)GlobalVariable.ServoType];
                    }
                }
                for (int group = 0; group < groupCount; group++) {
                    for (int number = 0; number < ParameterNumbers[group]; number++) {
                        printParameters.Add(new Parameter(group, number));
                    }
                }
                try {
                    // Mono's preview leaves its own controller on the document; a direct print
                    // sets the printer's back.
                    PrintDocument.PrintController = new StandardPrintController();
                    PrintDocument.Print();
                } catch (Exception exception) {
                    MessageBox.Show(this, exception.Message, GlobalVariable.MessageBoxTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                } finally {
                    printParameters.Clear();
                }
            }
        }

        /// <summary>
        /// Same as printing all parameters, but a row is added only when its setting value string
        /// differs from its initial value. If nothing differs, Print still runs with an empty list.
        /// </summary>
        private void tbPrintDifferentParameter_Click(object sender, EventArgs e) {
            if (printDialog1.ShowDialog() == DialogResult.OK) {
                bPreviewPrint = false;

                printParameters.Clear();
                int groupCount = NormalParaGroNum_m[(int)GlobalVariable.ServoType];
                if (bShowHideParameter1) {
                    groupCount += HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType];
                    if (bShowHideParameter2) {
                        groupCount += HideParaGroNum2_Matrix[(int)GlobalVariable.ServoType];
                    }
                }
                for (int group = 0; group < groupCount; group++) {
                    for (int number = 0; number < ParameterNumbers[group]; number++) {
                        if (settingValues[group][number] != InitialValues[group][number]) {
                            printParameters.Add(new Parameter(group, number));
                        }
                    }
                }
                try {
                    // Mono's preview leaves its own controller on the document; a direct print
                    // sets the printer's back.
                    PrintDocument.PrintController = new StandardPrintController();
                    PrintDocument.Print();
                } catch (Exception exception) {
                    MessageBox.Show(this, exception.Message, GlobalVariable.MessageBoxTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                } finally {
                    printParameters.Clear();
                }
            }
        }

        /// <summary>
        /// Fills printParameters with every shown parameter and opens printPreviewDialog1 with
        /// bPreviewPrint set. The list is cleared when the dialog closes or an exception is
        /// reported.
        /// </summary>
        private void tbPreviewPrintAllParameter_Click(object sender, EventArgs e) {
            try {
                bPreviewPrint = true;

                printParameters.Clear();
                int groupCount = NormalParaGroNum_m[(int)GlobalVariable.ServoType];
                if (bShowHideParameter1) {
                    groupCount += HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType];
                    if (bShowHideParameter2) {
                        groupCount += HideParaGroNum2_Matrix[(int)GlobalVariable.ServoType];
                    }
                }
                for (int group = 0; group < groupCount; group++) {
                    for (int number = 0; number < ParameterNumbers[group]; number++) {
                        printParameters.Add(new Parameter(group, number));
                    }
                }
                printPreviewDialog1.ShowDialog();
            } catch (Exception exception) {
                MessageBox.Show(this, exception.Message, GlobalVariable.MessageBoxTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            } finally {
                printParameters.Clear();
            }
        }

        /// <summary>
        /// Preview of only the parameters whose setting value differs from the initial value. It
        /// has the same list lifetime and error handling as the full preview.
        /// </summary>
        private void tbPreviewPrintDifferentParameter_Click(object sender, EventArgs e) {
            try {
                bPreviewPrint = true;

                printParameters.Clear();
                int groupCount = NormalParaGroNum_m[(int)GlobalVariable.ServoType];
                if (bShowHideParameter1) {
                    groupCount += HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType];
                    if (bShowHideParameter2) {
                        groupCount += HideParaGroNum2_Matrix[(int)GlobalVariable.ServoType];
                    }
                }
                for (int group = 0; group < groupCount; group++) {
                    for (int number = 0; number < ParameterNumbers[group]; number++) {
                        if (settingValues[group][number] != InitialValues[group][number]) {
                            printParameters.Add(new Parameter(group, number));
                        }
                    }
                }
                printPreviewDialog1.ShowDialog();
            } catch (Exception exception) {
                MessageBox.Show(this, exception.Message, GlobalVariable.MessageBoxTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            } finally {
                printParameters.Clear();
            }
        }

        /// <summary>
        /// Rebuilds excelTable1 for the newly chosen group. If the editor holds a parameter whose
        /// value fails validation, the combo box goes back to curParGroupIndex and the table is
        /// left as it was.
        /// </summary>
        private void cbGroup_SelectionChangeCommitted(object sender, EventArgs e) {
            if (settingValueTextBox.AssignParameter && !ValidataSettingValue()) {
                cbGroup.SelectedIndex = curParGroupIndex;
                return;
            }
            curParGroupIndex = cbGroup.SelectedIndex;
            excelTable1.Items.Clear();
            foreach (Parameter parameter in GetParameterArray()) {
                // For the SDB servo type, some zero-based entries are left out of the table: group
                // 0 numbers 3, 7-10 and 14-37, and group 2 numbers 13 and 27-30. These show as 04,
                // 08-11, 15-38 and 14, 28-31.
                if (GlobalVariable.ServoType == ServoTypes.SDB
                    && ((parameter.Group == 0
                    && (parameter.Number == 3
                     || (parameter.Number >= 7 && parameter.Number <= 10)
                     || (parameter.Number >= 14 && parameter.Number <= 37)))
                    || (parameter.Group == 2
                    && (parameter.Number == 13
                     || (parameter.Number >= 27 && parameter.Number <= 30))))) {
                    continue;
                }

                var eti = new ExcelTable.ExcelTableItem();
                // The row text symbol-NN is parsed back into a group and number by
                // excelTable1_MouseDown. Its format and the group symbols must stay in step with
                // that parser.
                eti.Text = ParameterGroupSymbols[parameter.Group] + "-"
                    + (parameter.Number + 1).ToString("D2");

                var etsi = new ExcelTable.ExcelTableItem.ExcelTableSubItem();
                etsi.Text = Symbols[parameter.Group][parameter.Number];
                eti.SubItems.Add(etsi);

                etsi = new ExcelTable.ExcelTableItem.ExcelTableSubItem();
                etsi.Text = Descriptions[parameter.Group][parameter.Number];
                eti.SubItems.Add(etsi);

                etsi = new ExcelTable.ExcelTableItem.ExcelTableSubItem();
                // parameterAttributeFlags stores two flags per parameter, at indexes 2n and 2n+1.
                // Each flag only sets an icon in its own column.
                if (parameterAttributeFlags[parameter.Group][parameter.Number*2]) {
                    etsi.ImageIndex = 2;
                }
                eti.SubItems.Add(etsi);

                etsi = new ExcelTable.ExcelTableItem.ExcelTableSubItem();
                if (parameterAttributeFlags[parameter.Group][parameter.Number * 2 + 1]) {
                    etsi.ImageIndex = 1;
                }
                eti.SubItems.Add(etsi);

                // Sub-item order is symbol, description, two attribute icons, read marker, setting
                // value, initial value, unit, range. The setting value is sub-item 5, which
                // btnWriteSingleParameter_Click changes by that index.
                if (hasParameterFile) {
                    bool parameterReadFlag = IsParameterRead(parameter);
                    bool parameterWriteFlag = IsParameterWrite(parameter);

                    etsi = new ExcelTable.ExcelTableItem.ExcelTableSubItem();
                    // The marker icon appears only for parameters that can be read but not
                    // written.
                    if (parameterReadFlag && !parameterWriteFlag) {
                        etsi.ImageIndex = 0;
                    }
                    eti.SubItems.Add(etsi);

                    etsi = new ExcelTable.ExcelTableItem.ExcelTableSubItem();
                    // The setting value is grey when the parameter cannot be read. It is red when
                    // the parameter can be written and has a pending change in
                    // parameterChangedFlags.
                    if (!parameterReadFlag) {
                        etsi.UseVisualStyleForeColor = false;
                        etsi.ForeColor = Color.Gray;
                    } else if (parameterWriteFlag && parameterChangedFlags[parameter.Group][parameter.Number]) {
                        etsi.UseVisualStyleForeColor = false;
                        etsi.ForeColor = Color.Red;
                    }
                    etsi.Text = settingValues[parameter.Group][parameter.Number];
                    eti.SubItems.Add(etsi);
                } else {
                    // Without a parameter file, two empty sub-items keep the column count the
                    // same, so initial value, unit and range stay in their columns.
                    etsi = new ExcelTable.ExcelTableItem.ExcelTableSubItem();
                    eti.SubItems.Add(etsi);

                    etsi = new ExcelTable.ExcelTableItem.ExcelTableSubItem();
                    eti.SubItems.Add(etsi);
                }

                etsi = new ExcelTable.ExcelTableItem.ExcelTableSubItem();
                etsi.Text = InitialValues[parameter.Group][parameter.Number];
                eti.SubItems.Add(etsi);

                etsi = new ExcelTable.ExcelTableItem.ExcelTableSubItem();
                etsi.Text = Units[parameter.Group][parameter.Number];
                eti.SubItems.Add(etsi);

                etsi = new ExcelTable.ExcelTableItem.ExcelTableSubItem();
                etsi.Text = Ranges[parameter.Group][parameter.Number];
                eti.SubItems.Add(etsi);


                excelTable1.Items.Add(eti);
            }
            // When the change is committed from an open drop-down, focus moves to the table so
            // keyboard use goes on in the list.
            if (cbGroup.DroppedDown) {
                excelTable1.Focus();
            }
        }

        /// <summary>
        /// Opens the in-place editor on the clicked row. It does nothing without a parameter file,
        /// during a communication, while the main form's continuing-communication flag is set, or
        /// when the current edit fails validation.
        /// </summary>
        private void excelTable1_MouseDown(object sender, MouseEventArgs e) {
            popManager.Hide();
            if (!hasParameterFile) {
                return;
            }

            if (communicationType != CommunicationType.None) {
                return;
            }
            // The editor's parameter is captured before validation so that a click on the row
            // already being edited can be found and ignored below.
            Parameter tempParameter = settingValueTextBox.Parameter;
            if (settingValueTextBox.AssignParameter && !ValidataSettingValue()) {
                return;
            }

            ExcelTable.ExcelTableHitTestInfo info = excelTable1.HitTest(e.Location);
            if (info.IsTitleRow) {
                return;
            }

            if (info.Item != null) {
                Parameter parameter = new Parameter(-1, -1);
                // The row text is split at its first '-'. The part before it is matched to an
                // index in ParameterGroupSymbols, and the digits after it, minus one, give the
                // number. For example, "P2-05" becomes the index of "P2" and number 4. If no
                // symbol matches, Group stays -1.
                int separator = info.Item.Text.IndexOf('-');
                string groSymbol = info.Item.Text.Substring(0, separator);
                for (int index = 0; index < TotalParameterGroupNumber; index++) {
                    if (groSymbol == ParameterGroupSymbols[index]) {
                        parameter.Group = index;
                        break;
                    }
                }
                parameter.Number = int.Parse(info.Item.Text.Substring(separator + 1,
                    info.Item.Text.Length - separator - 1)) - 1;
                // Rows that cannot be written, or that have an empty range string, cannot be
                // edited.
                if (!IsParameterWrite(parameter) || Ranges[parameter.Group][parameter.Number] == "") {
                    return;
                }
                if (GlobalVariable.MainForm.ContinuingCommunicationFlag) {
                    return;
                }
                if (tempParameter.Group != -1 && parameter.Group == tempParameter.Group
                    && parameter.Number == tempParameter.Number) {
                    return;
                }

                settingValueTextBox.Parameter = parameter;
                settingValueTextBox.ParameterIndex = info.ItemIndex;

                // The editor is placed at the current scroll offset. Hex values are fully selected
                // so typing replaces them; decimal values put the caret at the end.
                ShowSettingValueTextBox(excelTable1.ScrollPosition);
                settingValueTextBox.Focus();
                if (settingValueTextBox.ParameterType == NumericalType.Hexadecimal) {
                    settingValueTextBox.SelectionStart = 0;
                    settingValueTextBox.SelectionLength = settingValueTextBox.TextLength;
                } else {
                    settingValueTextBox.SelectionStart = settingValueTextBox.TextLength;
                }
            }
        }

        /// <summary>
        /// While a parameter is being edited, the editor is moved with each scroll. The new scroll
        /// value is negated and passed as the vertical offset.
        /// </summary>
        private void excelTable1_ScrollBarScroll(object sender, ScrollEventArgs e) {
            if (settingValueTextBox.AssignParameter) {
                ShowSettingValueTextBox(new Point(0, -e.NewValue));
            }
        }

        private void settingValueTextBox_ParameterChanged(object sender, EventArgs e) {
            UpdateSmallHelper();
        }

        /// <summary>
        /// smallHelper is shown only when ckSmallHelper is checked, the editor panel is visible and
        /// the edited parameter is hexadecimal. When the box is unchecked, nothing changes here,
        /// because ckSmallHelper_CheckedChanged has already hidden the helper.
        /// </summary>
        private void settingValuePanel_VisibleChanged(object sender, EventArgs e) {
            if (ckSmallHelper.Checked) {
                if (settingValuePanel.Visible) {
                    smallHelper.Visible = settingValueTextBox.ParameterType == NumericalType.Hexadecimal;
                } else {
                    smallHelper.Visible = false;
                }
            }
        }

        private void ckSmallHelper_CheckedChanged(object sender, EventArgs e) {
            if (ckSmallHelper.Checked) {
                if (settingValuePanel.Visible) {
                    smallHelper.Visible = settingValueTextBox.ParameterType == NumericalType.Hexadecimal;
                } else {
                    smallHelper.Visible = false;
                }
            } else {
                smallHelper.Visible = false;
            }
        }

        private void btnClose_Click(object sender, EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Owner-draws the tabs. The first two get fixed background colours and images 3 and 4;
        /// other tabs keep the system background and have no image.
        /// </summary>
        private void tabControl1_DrawItem(object sender, DrawItemEventArgs e) {
            Color backColor = e.BackColor;

            Image image = null;
            switch (e.Index) {
                case 0:
                    backColor = Color.FromArgb(235, 220, 220);
                    image = imageList1.Images[3];
                    break;
                case 1:
                    backColor = Color.FromArgb(220, 220, 240);
                    image = imageList1.Images[4];
                    break;
                default:
                    break;
            }

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;

            using (Brush brush = new SolidBrush(backColor)) {
                e.Graphics.FillRectangle(brush, e.Bounds);
                Rectangle rect = e.Bounds;
                // The text starts 18 pixels in, leaving room for the image drawn 2 pixels from the
                // left. The image is centred vertically, so with a bounds height of 22 and a
                // 16-pixel image, its top is 3 pixels down.
                rect.X += 18;
                rect.Width -= 18;
                e.Graphics.DrawString(tabControl1.TabPages[e.Index].Text, e.Font,
                    Brushes.Black, rect, format);
                if (image != null) {
                    e.Graphics.DrawImage(image, new Point(e.Bounds.Left + 2,
                        e.Bounds.Top + (e.Bounds.Height - image.Height) / 2));
                }
            }
            format.Dispose();
        }

        /// <summary>
        /// Starts reading all parameters. The editor is hidden so that no edit stays open while the
        /// values are replaced.
        /// </summary>
        private void btnReadAllParameter_Click(object sender, EventArgs e) {
            popManager.Hide();
            communicationType = CommunicationType.ReadAllParameter;
            GlobalVariable.MainForm.ContinuingCommunicationFlag = true;
            HideSettingValueTextBox();
            timer1.Start();
        }

        /// <summary>
        /// Writes the edited parameter to the drive at once. The parameter and row index are
        /// captured before validation, which works on the editor's current parameter.
        /// </summary>
        private void btnWriteSingleParameter_Click(object sender, EventArgs e) {
            popManager.Hide();

            Parameter tempParameter = settingValueTextBox.Parameter;
            int tempIndex = settingValueTextBox.ParameterIndex;

            bool isDecimal = settingValueTextBox.ParameterType == NumericalType.Decimalism;

            if (ValidataSettingValue()) {
                // If an earlier asynchronous operation is still running, the UI thread blocks here
                // until it completes, so the write does not run alongside it.
                if (GlobalVariable.AsyncResult != null
                    && !GlobalVariable.AsyncResult.IsCompleted) {
                    GlobalVariable.AsyncResult.AsyncWaitHandle.WaitOne();
                }

                // The write is refused when the parameter's second attribute flag is set and
                // Check_ServoOnStatus returns true. The edit is then undone: the changed flag is
                // cleared, and the cell and settingValues are reset to tempSettingValues.
                if (parameterAttributeFlags[tempParameter.Group][tempParameter.Number * 2 + 1]
                    && Check_ServoOnStatus()) {
                    parameterChangedFlags[tempParameter.Group][tempParameter.Number] = false;
                    ExcelTable.ExcelTableItem.ExcelTableSubItem item = excelTable1.Items[tempIndex].SubItems[5];
                    item.UseVisualStyleForeColor = true;
                    item.Text = tempSettingValues[tempParameter.Group][tempParameter.Number];
                    settingValues[tempParameter.Group][tempParameter.Number] = tempSettingValues[tempParameter.Group][tempParameter.Number];
                    MessageBox.Show(GlobalVariable.MessageString[85] + '\n',
                            GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                string settingVal = settingValues[tempParameter.Group][tempParameter.Number];
                string addr_str = Address[tempParameter.Group][tempParameter.Number];
                // The address string is read as two hex bytes from characters 2-3 and 4-5. For
                // example, "0x0105" gives addr_hi 1 and addr_lo 5.
                int addr_hi = int.Parse(addr_str.Substring(2, 2),System.Globalization.NumberStyles.HexNumber);
                int addr_lo = int.Parse(addr_str.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                int word = int.Parse(Word[tempParameter.Group][tempParameter.Number]);
                Console.WriteLine("{0},{1},{2}", addr_str, addr_hi, word);
                // Decimal values become fixed-width hex text. One word uses four digits, taking
                // the last four so that negatives keep their low 16 bits: 100 gives "0064" and -1
                // gives "FFFF". Two words use eight digits. Hex values are sent as typed.
                if (isDecimal) {
                    if (word == 1) {
                        settingVal = int.Parse(settingVal).ToString("X4");
                        settingVal = settingVal.Substring(settingVal.Length - 4, 4);
                    }
                    if (word == 2) {
                        settingVal = int.Parse(settingVal).ToString("X8");
                    }
                }

                int length;
                byte[] buf;
                length = settingVal.Length;
                buf = new byte[length];
                // Each character becomes one byte, so buf holds the hex digits as text, not as
                // binary values.
                for (int i = 0; i < settingVal.Length; i++) {
                    buf[i] = (byte)settingVal[i];
                }

                // length is the number of characters to send: four per 16-bit word, so 4 or 8.
                length = 4 * word;//字长，一个字四个字节
                if (word == 2) {
                    // 如果是32位数据，则需要长字节序，
                    // 将数据转成长字节序格式：高低16位数据顺序颠倒
                    int two_byte_len = length / word;
                    // With 8 characters, two_byte_len is 4, so the two 4-character halves swap
                    // places. For example, "00012345" becomes "23450001".
                    swapArrayItems(buf, 0, two_byte_len, two_byte_len);

                    //makeup必要的前缀数据'000204'
                    Array.Resize(ref buf, length + 6);
                    // The eight data bytes move from indexes 0-7 to 6-13. The loop runs downward
                    // so each byte is read before it is overwritten. The six freed bytes then take
                    // the prefix characters.
                    for (int i = 13; i > 5; i--) {
                        buf[i] = buf[i - 6];
                    }
                    buf[0] = (byte)'0';
                    buf[1] = (byte)'0';
                    buf[2] = (byte)'0';
                    buf[3] = (byte)'2';
                    buf[4] = (byte)'0';
                    buf[5] = (byte)'4';
                }

                // On success, only the changed flag and the red colour of sub-item 5 are reset;
                // the text in the cell is left as it is.
                if (Communication.PCtoDSP(addr_hi, addr_lo, ref buf, 0,
                     length, out errMsg, false)) {
                    parameterChangedFlags[tempParameter.Group][tempParameter.Number] = false;
                    ExcelTable.ExcelTableItem.ExcelTableSubItem item = excelTable1.Items[tempIndex].SubItems[5];
                    item.UseVisualStyleForeColor = true;
                } else {
                    // IsStopTickEvent is raised while the error box is open and lowered after the
                    // user closes it.
                    GlobalVariable.IsStopTickEvent = true;
                    MessageBox.Show(this, ParameterGroupSymbols[tempParameter.Group]
                        + "-" + (tempParameter.Number + 1).ToString("D2")
                        + " " + GlobalVariable.MessageString[25] + "==>" + errMsg,
                        GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    GlobalVariable.IsStopTickEvent = false;
                }
            }
        }

        /// <summary>
        /// Offers writing either only the changed parameters or all of them. This goes ahead when
        /// no parameter is being edited, or when the current edit passes validation.
        /// </summary>
        private void btnWriteParameters_Click(object sender, EventArgs e) {
            popManager.Hide();
            if (!settingValueTextBox.AssignParameter || ValidataSettingValue()) {
                using (Dialog.WriteParameterDlg dlg = new Dialog.WriteParameterDlg()) {
                    if (dlg.ShowDialog() == DialogResult.OK) {
                        if (dlg.IsWriteChangedParameter) {
                            communicationType = CommunicationType.WriteChangedParameter;
                        } else {
                            communicationType = CommunicationType.WriteAllParameter;
                        }
                        GlobalVariable.MainForm.ContinuingCommunicationFlag = true;
                        timer1.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the initial values only after the user confirms in the OK/Cancel prompt. The
        /// editor is hidden before the operation starts.
        /// </summary>
        private void btnRefreshInitialValue_Click(object sender, EventArgs e) {
            popManager.Hide();
            if (MessageBox.Show(this, GlobalVariable.MessageString[27],
                GlobalVariable.MessageBoxTitle,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {
                communicationType = CommunicationType.RefreshInitialValue;
                GlobalVariable.MainForm.ContinuingCommunicationFlag = true;
                HideSettingValueTextBox();
                timer1.Start();
            }
        }
        #endregion
        #region swap () 交换矩阵指定位置的值
        /// <summary>
        /// Swaps two ranges of the same length inside one array, using a temporary array of the
        /// element type found at srcIndex. For example, [a,b,c,d,e,f,g,h] with src 0, dst 4 and
        /// length 4 becomes [e,f,g,h,a,b,c,d].
        /// </summary>
        public void swapArrayItems(Array array, int srcIndex, int dstIndex, int length) {
            // A null array, a negative argument or a range that goes past the end makes the method
            // return without changing anything.
            if (array == null || length < 0 || srcIndex < 0 || dstIndex < 0) {
                return;
            }
            if (srcIndex + length > array.Length || dstIndex + length > array.Length
                || length > array.Length) {
                return;
            }
            // The first range is saved, the second is copied over it, and then the saved copy is
            // written to the second range. Any exception from these steps is caught, and the
            // method returns normally.
            try {
                Array tempArray;
                tempArray = Array.CreateInstance(array.GetValue(srcIndex).GetType(), length);
                Array.Copy(array, srcIndex, tempArray, 0, length);

                Array.Copy(array, dstIndex, array, srcIndex, length);

                Array.Copy(tempArray, 0, array, dstIndex, length);
            } catch (Exception e) {
                e.ToString();
            }
        }
        #endregion
    }
}
