/*
 * Runs the inline editor for a parameter table's setting-value column and checks parameter values
 * loaded from a file. A panel holding the text box is placed over a row using the row index, row
 * height, header height and the table's scroll position, and the table is scrolled until that row
 * is fully in view. Edits are validated into settingValues, shown in red, and flagged in
 * parameterChangedFlags. Values read from a file go into tempSettingValues, and each rejection
 * adds a code to listOpenMsgCode and a line to tbOpenFileMessage. Protected helpers set a
 * communication mode and start timer1 for whole-table reads and writes, and events report read,
 * write and error outcomes.
 */
namespace GalvoNor.FunctionDlg
{
    using CustomPopManager;
    using SDAClass;
    using SDAControl;
    using GalvoNor;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;

    internal partial class ParameterListForm : FunctionForm
    {
        /// <summary>
        /// Both accessors are marked Synchronized, so adding and removing handlers lock on this
        /// instance. OnParameterReadComplete raises the event through the backing field.
        /// </summary>
        protected event EventHandler ParameterReadComplete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.parameterReadComplete += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.parameterReadComplete -= value; }
        }

        /// <summary>
        /// Uses the same synchronized accessor pattern. OnParameterWriteComplete raises it.
        /// </summary>
        protected event EventHandler ParameterWriteComplete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.parameterWriteComplete += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.parameterWriteComplete -= value; }
        }

        /// <summary>
        /// Uses the same synchronized accessor pattern. OnParameterCommunicationError raises it.
        /// </summary>
        protected event EventHandler ParameterCommunicationError
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.parameterCommunicationError += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.parameterCommunicationError -= value; }
        }

        /// <summary>
        /// Places the editor panel over the edited row for a given scroll position. The panel is
        /// clipped at the header edge but not at the bottom edge.
        /// </summary>
        private void ShowSettingValueTextBox(Point scrollPos)
        {
            // The row's top in client pixels. The scroll Y is added here, and
            // SelectSettingValueTextBox writes back its negation, so the value read is the
            // negative of the offset that is set. For example, index 4, row height 20, scroll Y
            // -60 and header 25 give 80 - 60 + 25 = 45.
            int rowTop = ((this.settingValueTextBox.ParameterIndex * this.excelTable1.RowStyles.Height) + scrollPos.Y) + this.excelTable1.HeaderStyles.Height;
            // The editor is hidden when the whole row is under the header (its bottom is at or
            // above the header's bottom) or when the row starts at or below the client area's
            // bottom.
            if (((rowTop + this.settingValueTextBox.Height) <= this.excelTable1.HeaderStyles.Height) || (rowTop >= this.excelTable1.ClientSize.Height))
            {
                this.settingValuePanel.Visible = false;
            }
            else
            {
                if (rowTop < this.excelTable1.HeaderStyles.Height)
                {
                    // Rows of the row hidden under the header. For example, rowTop = 15 with a
                    // 25-pixel header gives hiddenHeight = 10, so the panel is 10 pixels shorter and the
                    // box sits at -10.
                    int hiddenHeight = this.excelTable1.HeaderStyles.Height - rowTop;
                    this.settingValuePanel.Top = this.excelTable1.HeaderStyles.Height;
                    this.settingValuePanel.Height = this.settingValueTextBox.Height - hiddenHeight;
                    this.settingValueTextBox.Top = -hiddenHeight;
                }
                else
                {
                    this.settingValuePanel.Top = rowTop;
                    this.settingValuePanel.Height = this.settingValueTextBox.Height;
                    this.settingValueTextBox.Top = 0;
                }
                this.settingValuePanel.Visible = true;
            }
            // The single-write button follows the Online setting every time this runs, whether the
            // panel was shown or hidden.
            this.btnWriteSingleParameter.Enabled = Properties.Settings.Default.Online;
        }

        /// <summary>
        /// Scrolls the table so the edited row is fully visible below the header, then focuses the
        /// editor. It reads ParameterIndex, so the editor must already be assigned to a row.
        /// </summary>
        private void SelectSettingValueTextBox()
        {
            int num;
            Point scrollPosition = this.excelTable1.ScrollPosition;
            if (this.settingValuePanel.Visible)
            {
                // The panel is clipped, so the row is partly under the header. The clipped part
                // is measured, the panel restored to full height, and the table scrolled back by
                // that part so the whole row shows under the header.
                if (this.settingValuePanel.Height < this.settingValueTextBox.Height)
                {
                    num = this.settingValueTextBox.Height - this.settingValuePanel.Height;
                    this.settingValuePanel.Height = this.settingValueTextBox.Height;
                    this.settingValueTextBox.Location = Point.Empty;
                    this.excelTable1.ScrollPosition = new Point(-scrollPosition.X, (-scrollPosition.Y - num));
                }
                else
                {
                    // The panel is full height here, so the row may instead run past the bottom
                    // edge.
                    int rowTop = ((this.settingValueTextBox.ParameterIndex * this.excelTable1.RowStyles.Height) + scrollPosition.Y) + this.excelTable1.HeaderStyles.Height;
                    if ((rowTop + this.excelTable1.RowStyles.Height) > this.excelTable1.ClientSize.Height)
                    {
                        // This is the overflow past the bottom. For example, rowTop 190, row
                        // height 20 and client height 200 give num = 10, so the table scrolls down
                        // 10 and the panel moves up 10 to stay on the row.
                        num = ((rowTop + this.excelTable1.RowStyles.Height) - this.excelTable1.ClientSize.Height);
                        this.excelTable1.ScrollPosition = new Point(-scrollPosition.X, (-scrollPosition.Y + num));
                        this.settingValuePanel.Top -= num;
                    }
                }
            }
            else
            {
                // The panel was hidden, so the row is above the header or below the view. The
                // panel and box are reset to full height before the row is scrolled in.
                this.settingValuePanel.Height = this.settingValueTextBox.Height;
                this.settingValueTextBox.Location = Point.Empty;
                // num is reused here as the row's top, computed the same way as in
                // ShowSettingValueTextBox.
                num = ((this.settingValueTextBox.ParameterIndex * this.excelTable1.RowStyles.Height) + scrollPosition.Y) + this.excelTable1.HeaderStyles.Height;
                if (num < this.excelTable1.HeaderStyles.Height)
                {
                    // The table scrolls up by the gap between the row's top and the header's
                    // bottom, so the row lands directly under the header.
                    this.excelTable1.ScrollPosition = new Point(-scrollPosition.X, (-scrollPosition.Y - (this.excelTable1.HeaderStyles.Height - num)));
                    this.settingValuePanel.Top = this.excelTable1.HeaderStyles.Height;
                }
                else
                {
                    // Otherwise the row is made the last fully visible one. For example, client
                    // height 200 and row height 20 give lastRowTop 180, and a rowTop of 260
                    // scrolls the table down by 80.
                    int lastRowTop = this.excelTable1.ClientSize.Height - this.excelTable1.RowStyles.Height;
                    this.excelTable1.ScrollPosition = new Point(-scrollPosition.X, (-scrollPosition.Y + (num - lastRowTop)));
                    this.settingValuePanel.Top = lastRowTop;
                }
                this.settingValuePanel.Visible = true;
            }
            this.settingValueTextBox.Focus();
            // Hex values are replaced as a whole, so all text is selected. Decimal values put the
            // caret at the end for appending.
            if (this.settingValueTextBox.ParameterType == NumericalType.Hexadecimal)
            {
                this.settingValueTextBox.SelectionStart = 0;
                this.settingValueTextBox.SelectionLength = this.settingValueTextBox.TextLength;
            }
            else
            {
                this.settingValueTextBox.SelectionStart = this.settingValueTextBox.TextLength;
            }
        }

        /// <summary>
        /// Commits the editor's text if the text box's own check passes. On success the editor is
        /// hidden and true is returned, even when the text equals the stored value. On failure a
        /// message is shown, the editor is reselected so editing can continue, and false is
        /// returned.
        /// </summary>
        private bool ValidataSettingValue()
        {
            string errorMsg;
            if (this.settingValueTextBox.ValidataSettingValue(out errorMsg))
            {
                // Only a real change updates the stored value, the red cell and the changed flag.
                // Re-entering the same text leaves all three as they were.
                if (this.settingValues[this.settingValueTextBox.Parameter.Group][this.settingValueTextBox.Parameter.Number] != this.settingValueTextBox.Text)
                {
                    this.settingValues[this.settingValueTextBox.Parameter.Group][this.settingValueTextBox.Parameter.Number] = this.settingValueTextBox.Text;
                    // Sub-item 5 is the cell that shows the setting value. Its red colour is what
                    // ProcessAfterRefreshInitialValue later keeps or resets.
                    ExcelTable.ExcelTableItem.ExcelTableSubItem item = this.excelTable1.Items[this.settingValueTextBox.ParameterIndex].SubItems[5];
                    item.UseVisualStyleForeColor = false;
                    item.ForeColor = Color.Red;
                    item.Text = this.settingValueTextBox.Text;
                    this.parameterChangedFlags[this.settingValueTextBox.Parameter.Group][this.settingValueTextBox.Parameter.Number] = true;
                }
                this.HideSettingValueTextBox();
                return true;
            }
            MessageBox.Show(this, errorMsg, GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            this.SelectSettingValueTextBox();
            return false;
        }

        /// <summary>
        /// Builds the help popup for the edited parameter. Decimal parameters and an unassigned
        /// editor show no help.
        /// </summary>
        private void UpdateSmallHelper()
        {
            if (!this.settingValueTextBox.AssignParameter || (this.settingValueTextBox.ParameterType == NumericalType.Decimalism))
            {
                this.smallHelper.Message = "";
                this.smallHelper.Visible = false;
            }
            else
            {
                StringBuilder builder = new StringBuilder(256);
                StringBuilder helperText = new StringBuilder();
                // The first help line is the group symbol and the 1-based, two-digit number. For
                // example, Number 4 prints as "05".
                helperText.Append(this.ParameterGroupSymbols[this.settingValueTextBox.Parameter.Group] + "-" + (this.settingValueTextBox.Parameter.Number + 1).ToString("D2") + Environment.NewLine);
                // The initial value gets a "0x" prefix because only hexadecimal parameters reach
                // this branch.
                helperText.Append(this.strInitialValue + ": 0x" + this.InitialValues[this.settingValueTextBox.Parameter.Group][this.settingValueTextBox.Parameter.Number] + Environment.NewLine);
                // The keys are numbered from 0 after this prefix, such as "_0", "_1" and so on.
                // The loop reads them in order and stops at the first index for which the profile
                // read returns false.
                string keyPrefix = "Helper" + this.ParameterGroupSymbols[this.settingValueTextBox.Parameter.Group] + "-" + (this.settingValueTextBox.Parameter.Number + 1).ToString("D2") + "_";
                int keyIndex = 0;
                while (GlobalVariable.GetPrivateProfileString("ParameterHelper", keyPrefix + keyIndex, "", builder, builder.Capacity, GlobalVariable.LanguageFilePath))
                {
                    // A stored literal backslash-n entry becomes an empty line in the help text.
                    if (builder.ToString() == @"\n")
                    {
                        helperText.Append(Environment.NewLine);
                    }
                    else
                    {
                        helperText.Append(builder.ToString() + Environment.NewLine);
                    }
                    // The builder is cleared so the next key's text is not appended to this one.
                    builder.Remove(0, builder.Length);
                    keyIndex++;
                }
                this.smallHelper.Message = helperText.ToString();
                // The help shows only when its checkbox is ticked and the editor panel is on
                // screen. Its message is still refreshed when it stays hidden.
                this.smallHelper.Visible = this.ckSmallHelper.Checked && this.settingValuePanel.Visible;
            }
        }

        /// <summary>
        /// Checks one value read from a parameter file and stores it in tempSettingValues. A range
        /// string ending in 'h' marks a hexadecimal parameter. A format error adds code 6 (hex) or
        /// 7 (decimal), stores nothing and returns false. An out-of-range value stores the initial
        /// value instead, adds code 8 and still returns true. For hex ranges with a servo type
        /// other than the four tested, nothing is stored and true is returned.
        /// </summary>
        private bool SettingValueFromOpenParameterFile(int groupIndex, int number, string strPrRange, string strVal)
        {
            if (strPrRange[strPrRange.Length - 1] == 'h')
            {
                if ((GlobalVariable.ServoType == ServoTypes.SDB) || (GlobalVariable.ServoType == ServoTypes.SAN))
                {
                    // Uppercasing lets "0x" and lowercase digits through. The value must then be
                    // exactly "0X" followed by 4 digits. For example, "0x00ff" becomes "0X00FF",
                    // and its digits are "00FF".
                    strVal = strVal.ToUpper();
                    if (((strVal.Length != 6) || (strVal[0] != '0')) || (strVal[1] != 'X'))
                    {
                        this.listOpenMsgCode.Add(6);
                        this.tbOpenFileMessage.AppendText(this.ParameterGroupSymbols[groupIndex] + "-" + (number + 1).ToString("D2") + ": " + this.strHexFormatFalse + Environment.NewLine);
                        return false;
                    }
                    string hexDigits = strVal.Substring(2, 4);
                    for (int index = 0; index < 4; index++)
                    {
                        // Each character must be 0-9 or A-F. Uppercasing has already turned a-f
                        // into A-F.
                        if (((hexDigits[index] < '0') || (hexDigits[index] > '9')) && ((hexDigits[index] < 'A') || (hexDigits[index] > 'F')))
                        {
                            this.listOpenMsgCode.Add(6);
                            this.tbOpenFileMessage.AppendText(this.ParameterGroupSymbols[groupIndex] + "-" + (number + 1).ToString("D2") + ": " + this.strHexFormatFalse + Environment.NewLine);
                            return false;
                        }
                    }
                    // Out-of-range values fall back to the initial value, and the message shows
                    // both values, as in "0x1234 ==> 0x0000".
                    if (this.CheckParameterSetValueRange(strPrRange, hexDigits))
                    {
                        this.tempSettingValues[groupIndex][number] = hexDigits;
                    }
                    else
                    {
                        this.tempSettingValues[groupIndex][number] = this.InitialValues[groupIndex][number];
                        this.listOpenMsgCode.Add(8);
                        this.tbOpenFileMessage.AppendText(this.ParameterGroupSymbols[groupIndex] + "-" + (number + 1).ToString("D2") + ": " + this.strParameterOverRange + " (0x" + hexDigits + " ==> 0x" + this.InitialValues[groupIndex][number] + ")" + Environment.NewLine);
                    }
                }
                // These servo types accept either 4 or 8 hex digits, so the string is 6 or 10
                // characters long including "0X".
                if ((GlobalVariable.ServoType == ServoTypes.SDH) || (GlobalVariable.ServoType == ServoTypes.SDAP))
                {
                    strVal = strVal.ToUpper();
                    if ((((strVal.Length != 6) && (strVal.Length != 10)) || (strVal[0] != '0')) || (strVal[1] != 'X'))
                    {
                        this.listOpenMsgCode.Add(6);
                        this.tbOpenFileMessage.AppendText(this.ParameterGroupSymbols[groupIndex] + "-" + (number + 1).ToString("D2") + ": " + this.strHexFormatFalse + Environment.NewLine);
                        return false;
                    }
                    // Everything after "0X" is kept, so a 10-character value yields 8 digits.
                    string hexDigits = strVal.Substring(2, strVal.Length - 2);
                    for (int num2 = 0; num2 < hexDigits.Length; num2++)
                    {
                        if (((hexDigits[num2] < '0') || (hexDigits[num2] > '9')) && ((hexDigits[num2] < 'A') || (hexDigits[num2] > 'F')))
                        {
                            this.listOpenMsgCode.Add(6);
                            this.tbOpenFileMessage.AppendText(this.ParameterGroupSymbols[groupIndex] + "-" + (number + 1).ToString("D2") + ": " + this.strHexFormatFalse + Environment.NewLine);
                            return false;
                        }
                    }
                    if (this.CheckParameterSetValueRange(strPrRange, hexDigits))
                    {
                        this.tempSettingValues[groupIndex][number] = hexDigits;
                    }
                    else
                    {
                        this.tempSettingValues[groupIndex][number] = this.InitialValues[groupIndex][number];
                        this.listOpenMsgCode.Add(8);
                        this.tbOpenFileMessage.AppendText(this.ParameterGroupSymbols[groupIndex] + "-" + (number + 1).ToString("D2") + ": " + this.strParameterOverRange + " (0x" + hexDigits + " ==> 0x" + this.InitialValues[groupIndex][number] + ")" + Environment.NewLine);
                    }
                }
            }
            else
            {
                int val;
                // Decimal values must parse as an int, and the stored text is the parsed number's
                // own string. For example, "+05" is stored as "5".
                if (int.TryParse(strVal, out val))
                {
                    if (this.CheckParameterSetValueRange(strPrRange, val))
                    {
                        this.tempSettingValues[groupIndex][number] = val.ToString();
                    }
                    else
                    {
                        this.tempSettingValues[groupIndex][number] = this.InitialValues[groupIndex][number];
                        this.listOpenMsgCode.Add(8);
                        this.tbOpenFileMessage.AppendText(this.ParameterGroupSymbols[groupIndex] + "-" + (number + 1).ToString("D2") + ": " + this.strParameterOverRange + " (" + val + " ==> " + this.InitialValues[groupIndex][number] + ")" + Environment.NewLine);
                    }
                }
                else
                {
                    this.listOpenMsgCode.Add(7);
                    this.tbOpenFileMessage.AppendText(this.ParameterGroupSymbols[groupIndex] + "-" + (number + 1).ToString("D2") + ": " + this.strDecFormatFalse + Environment.NewLine);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks a hex value against a hex range. The strings "0x", "h" and "H" are removed, the
        /// range is split on '-', '~' or space, and its first and last parts become the bounds. For
        /// example, "0x0000~0x00FF" gives bounds 0 and 255, and the value "0080" (128) passes.
        /// Using only the first and last parts tolerates spaces around the separator. An empty
        /// input or any failed parse returns false.
        /// </summary>
        private bool CheckParameterSetValueRange(string _strRange, string strVal)
        {
            if (string.IsNullOrEmpty(_strRange) || string.IsNullOrEmpty(strVal))
            {
                return false;
            }
            string[] strArray = _strRange.Replace("0x", "").Replace("h", "").Replace("H", "").Trim().Split(new char[] { '-', '~', ' ' });
            long minValue = 0L;
            long maxValue = 0L;
            if (!long.TryParse(strArray[0].Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out minValue))
            {
                return false;
            }
            if (!long.TryParse(strArray[strArray.Length - 1].Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out maxValue))
            {
                return false;
            }
            long value = 0L;
            // The value is parsed as a long, so 8-digit values up to FFFFFFFF fit. Both bounds are
            // inclusive.
            if (!long.TryParse(strVal.Replace("0x", "").Replace("h", "").Replace("H", "").Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }
            if ((value < minValue) || (value > maxValue))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks a decimal value against a range of the form min-max, with both bounds inclusive.
        /// </summary>
        private bool CheckParameterSetValueRange(string _strRange, int val)
        {
            if (string.IsNullOrEmpty(_strRange))
            {
                return false;
            }
            _strRange = _strRange.Replace("0x", "").Replace("h", "").Replace("H", "");
            // The search for '-' starts at index 1, so a minus sign on the lower bound is not
            // taken as the separator. For example, "-100-100" splits at index 4 into "-100" and
            // "100".
            int index = _strRange.IndexOf('-', 1);
            string minText = _strRange.Substring(0, index);
            string maxText = _strRange.Substring(index + 1, _strRange.Length - (index + 1));
            int minValue = 0;
            int maxValue = 0;
            if (!int.TryParse(minText, out minValue))
            {
                return false;
            }
            if (!int.TryParse(maxText, out maxValue))
            {
                return false;
            }
            return ((val >= minValue) && (val <= maxValue));
        }

        /// <summary>
        /// Recolours the setting cells after initial values are refreshed, but only while a basic
        /// parameter group is shown. Cells in the default colour or red turn red if their changed
        /// flag is set and return to the default colour otherwise. Cells in any other colour are
        /// left alone. The table's rows are matched by index to the entries from GetParameterArray.
        /// </summary>
        private void ProcessAfterRefreshInitialValue()
        {
            if (this.curParGroupIndex < this.basicParameterGroupNumber)
            {
                Parameter[] parameterArray = this.GetParameterArray();
                int index = 0;
                while (index < this.excelTable1.Items.Count)
                {
                    ExcelTable.ExcelTableItem.ExcelTableSubItem item = this.excelTable1.Items[index].SubItems[5];
                    if (item.UseVisualStyleForeColor || item.ForeColor == Color.Red)
                    {
                        if (this.parameterChangedFlags[parameterArray[index].Group][parameterArray[index].Number])
                        {
                            item.UseVisualStyleForeColor = false;
                            item.ForeColor = Color.Red;
                        }
                        else
                        {
                            item.UseVisualStyleForeColor = true;
                        }
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Reads four status bytes from the drive. The ASCII text "0000" returns false and "0001"
        /// returns true. Any other reply or a failed read shows a message and also returns false,
        /// so false alone does not tell "off" from an error.
        /// </summary>
        private bool Check_ServoOnStatus()
        {
            byte[] BUF = new byte[4];
            if (Communication.DSPtoPC(2, 0, ref BUF, 0, 4, out this.errMsg))
            {
                if (((BUF[0] == 0x30) && (BUF[1] == 0x30)) && ((BUF[2] == 0x30) && (BUF[3] == 0x30)))
                {
                    return false;
                }
                if (((BUF[0] == 0x30) && (BUF[1] == 0x30)) && ((BUF[2] == 0x30) && (BUF[3] == 0x31)))
                {
                    return true;
                }
                // An unexpected reply is reported with message 3 in front of errMsg.
                this.errMsg = GlobalVariable.MessageString[3] + this.errMsg;
                MessageBox.Show(this, this.errMsg, GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            // A failed read is reported with message 11 in front of the error text from DSPtoPC.
            this.errMsg = GlobalVariable.MessageString[11] + this.errMsg;
            MessageBox.Show(this, this.errMsg, GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }

        /// <summary>
        /// Any control wired to this handler hides the popup manager's popup when clicked.
        /// </summary>
        private void Control_Click(object sender, EventArgs e)
        {
            this.popManager.Hide();
        }

        /// <summary>
        /// Returns a fixed help topic key for this form.
        /// </summary>
        protected override string Help_Path
        {
            get { return "servo_manual_parameter"; }
        }

        /// <summary>
        /// Raises ParameterReadComplete with empty EventArgs only when a handler is attached.
        /// </summary>
        protected virtual void OnParameterReadComplete()
        {
            if (this.parameterReadComplete != null)
            {
                this.parameterReadComplete(this, new EventArgs());
            }
        }

        protected virtual void OnParameterWriteComplete()
        {
            if (this.parameterWriteComplete != null)
            {
                this.parameterWriteComplete(this, new EventArgs());
            }
        }

        protected virtual void OnParameterCommunicationError()
        {
            if (this.parameterCommunicationError != null)
            {
                this.parameterCommunicationError(this, new EventArgs());
            }
        }

        /// <summary>
        /// OnLoad is called directly first, so the form's load logic runs before the copy. Each
        /// group's initial values are then copied into settingValues. A group is skipped when
        /// either array is null or their lengths differ.
        /// </summary>
        protected void initializeParameterValues()
        {
            this.OnLoad(new EventArgs());
            for (int i = 0; i < this.InitialValues.Length; i++)
            {
                if ((this.InitialValues[i] != null) && (this.settingValues[i] != null) && (this.InitialValues[i].Length == this.settingValues[i].Length))
                {
                    Array.Copy(this.InitialValues[i], 0, this.settingValues[i], 0, this.InitialValues[i].Length);
                }
            }
        }

        /// <summary>
        /// The communication mode and the main form's continuing-communication flag are both set
        /// before timer1 starts.
        /// </summary>
        protected void startReadAllParameters()
        {
            this.communicationType = CommunicationType.ReadAllParameter;
            GlobalVariable.MainForm.ContinuingCommunicationFlag = true;
            this.timer1.Start();
        }

        /// <summary>
        /// The caller's array becomes settingValues by reference, not as a copy. A null array makes
        /// this call do nothing, so no write is started.
        /// </summary>
        protected void startWriteAllParameters(string[][] parameterValues)
        {
            if (parameterValues == null)
            {
                return;
            }
            this.settingValues = parameterValues;
            this.communicationType = CommunicationType.WriteAllParameter;
            GlobalVariable.MainForm.ContinuingCommunicationFlag = true;
            this.timer1.Start();
        }

        /// <summary>
        /// Returns -1 when there is no ParameterNumbers array or the index is outside it. Otherwise
        /// it returns that group's stored count.
        /// </summary>
        protected int getParameterLength(int groupIndex)
        {
            if ((this.ParameterNumbers == null) || (groupIndex < 0) || (groupIndex >= this.ParameterNumbers.Length))
            {
                return -1;
            }
            return this.ParameterNumbers[groupIndex];
        }

        /// <summary>
        /// Returns the form's own symbol array, not a copy, or an empty array when there is none.
        /// </summary>
        protected string[] getParameterGroupNames()
        {
            if (this.ParameterGroupSymbols == null)
            {
                return new string[0];
            }
            return this.ParameterGroupSymbols;
        }
    }
}
