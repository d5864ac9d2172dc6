/*
 * Moves servo parameter values between the form's tables and the drive, then repaints the
 * parameter grid. ParameterCommunication does one of four passes. It reads every parameter into
 * tempSettingValues, writes changed or all values from settingValues, or sends a reset command.
 * Each pass covers the normal groups first, then the extra groups unlocked by a code read from the
 * drive or by the show flags. UpdateParameterContent copies tempSettingValues into settingValues,
 * sets parameterChangedFlags and redraws the rows that GetParameterArray picks for the current
 * view, so tempSettingValues must be filled first. IsParameterRead and IsParameterWrite decide
 * access from the pa42 field and the servo type.
 */
namespace GalvoNor.FunctionDlg
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    internal partial class ParameterListForm : FunctionForm
    {
        /// <summary>
        /// Runs the pass chosen by type and returns false at the first failed drive call, with
        /// errMsg set; items already read or written in that pass stay as they are. Address strings
        /// are hex such as "0x0611": the upper byte (0x06) goes out as the station and the lower
        /// byte (0x11) as the address. Values travel as ASCII hex text, four characters per word.
        /// Only the read and compare cases change _pa42.
        /// </summary>
        private bool ParameterCommunication(CommunicationType type, out int _pa42)
        {
            int i;
            int iStationAddress;
            string strRange;
            int iAddress;
            int iWordNo;
            int iLength;
            int iIndex;
            byte[] bWriteData;
            int iParameterCount = 0;
            // One slot per parameter across all groups, so the list of held-back names can never
            // run past the end.
            string[] strCmds = new string[this.ParameterNumbers.Sum()];
            string[] strCmdNos = new string[this.ParameterNumbers.Sum()];
            string strBoxValue = "";
            string strMessage = "";

            // Write and refresh passes hand back the current field unchanged; only the read branch
            // below overwrites it.
            _pa42 = this.pa42;      

            switch (type)
            {
                case CommunicationType.ReadAllParameter:
                case CommunicationType.CompareParameter:
                    // The buffer is resized for each parameter to four bytes per word, and after
                    // the loop it is reused for the four-byte code read.
                    byte[] bReadData = new byte[4];
                    int iParameterNumber = 0;
                    // Normal groups are read in index order, and the first failed drive call ends
                    // the whole read.
                    for (int i_m = 0; i_m < NormalParaGroNum_m[(int)GlobalVariable.ServoType]; i_m++)
                    {
                        for (int j_m = 0; j_m < this.ParameterNumbers[i_m]; j_m++)
                        {
                            string strAddress = this.Address[i_m][j_m];
                            string strWord = this.Word[i_m][j_m];
                            // Rows with no address are skipped and keep their previous temporary
                            // value.
                            if (string.IsNullOrEmpty(strAddress))
                            {
                                continue;
                            }
                            short address = 0;
                            short wordCount = 0;
                            // Address and word count are both parsed as hex; if either fails, the
                            // parameter is skipped without ending the pass.
                            if (short.TryParse(strAddress.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out address) && short.TryParse(strWord, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out wordCount))
                            {  
                                // Four ASCII hex characters per word: a one-word parameter reads 4
                                // bytes, a two-word parameter reads 8.
                                int j = 4;
                                j *= wordCount;
                                Array.Resize(ref bReadData, j);
                                // On failure the compare case returns the raw error text. Only the
                                // full read puts the group symbol and two-digit number (for
                                // example -05) in front of it.
                                if (!Communication.DSPtoPC(address / 0x100, address % 0x100, ref bReadData, 0, j, out errMsg, false))
                                {
                                    if (type == CommunicationType.ReadAllParameter)
                                    {
                                        errMsg = GlobalVariable.MessageString[23] + " " + ParameterGroupSymbols[i_m] + "-" + (j_m + 1).ToString("D2") + " " + GlobalVariable.MessageString[11] + "==>" + errMsg;
                                    }
                                    return false;
                                }

                                // The flag is fixed at false, so the conversion below runs after
                                // every successful read.
                                bool BackupDataErrorFlag = false;

                                if (!BackupDataErrorFlag)
                                {
                                    // k always comes out as 4 here, so the call gets offsets 0 and
                                    // 4 with a length of 4, the two word-sized halves of the
                                    // buffer.
                                    int k = j / wordCount;
                                    this.swapArrayItems(bReadData, 0, k, k);

                                    strRange = this.Ranges[i_m][j_m];
                                    // An empty range stores an empty string, and a range ending in
                                    // 'h' keeps the characters as read. Any other range turns the
                                    // hex text into a decimal string: "00FF" becomes "255", and
                                    // "FFFFFFFF" becomes "-1" because parsing eight hex digits as
                                    // int wraps into the sign bit.
                                    if (strRange == "")
                                    {
                                        tempSettingValues[i_m][j_m] = "";
                                    }
                                    else if (strRange[strRange.Length - 1] == 'h')
                                    {
                                        tempSettingValues[i_m][j_m] = Encoding.ASCII.GetString(bReadData);
                                    }
                                    else
                                    {
                                        tempSettingValues[i_m][j_m] = int.Parse(Encoding.ASCII.GetString(bReadData), System.Globalization.NumberStyles.HexNumber).ToString();
                                    }
                                }
                            }
                        }
                        iParameterNumber += this.ParameterNumbers[i_m];
                    }

                    // After the normal groups, four bytes from station 0x04, address 0x11 supply
                    // the code passed back through _pa42.
                    if (Communication.DSPtoPC(0x04, 0x11, ref bReadData, 0, 4, out errMsg))
                    {
                        // Text "0000" to "0006" gives 0–6, "0075" gives 0x75 and "00E8" gives
                        // 0xE8; any other text gives 0. Only 0x75 and 0xE8 unlock the extra-group
                        // reads below.
                        if (bReadData[0] == '0' && bReadData[1] == '0' && bReadData[2] == '0' &&
                            (bReadData[3] >= '0' && bReadData[3] <= '6'))
                        {
                            _pa42 = bReadData[3] - '0';
                        }
                        else if (bReadData[0] == '0' && bReadData[1] == '0' && bReadData[2] == '7' && bReadData[3] == '5')
                        {
                            _pa42 = 0x75;
                        }
                        else if (bReadData[0] == '0' && bReadData[1] == '0' && bReadData[2] == 'E' && bReadData[3] == '8')
                        {
                            _pa42 = 0xE8;
                        }
                        else
                        {
                            _pa42 = 0;
                        }
                    }
                    else
                    {
                        if (type == CommunicationType.ReadAllParameter)
                        {
                            // No single parameter failed here, so the message names the last
                            // parameter of the last normal group. It uses
                            // NormalParameterGroupNumber, not the per-servo-type count that bounds
                            // the loops.
                            errMsg = GlobalVariable.MessageString[23] + " " + ParameterGroupSymbols[NormalParameterGroupNumber - 1] + "-" + this.ParameterNumbers[NormalParameterGroupNumber - 1].ToString("D2") + " " + GlobalVariable.MessageString[11] + "==>" + errMsg;
                        }
                        return false;
                    }
                    
                    // 0x75 adds the first block of extra groups and 0xE8 adds both blocks; i is
                    // the exclusive end index. For example, with 8 normal groups and blocks of 2
                    // and 3, 0x75 reads groups 8–9 and 0xE8 reads groups 8–12.
                    if (_pa42 == 0x75 || _pa42 == 0xE8)
                    {
                        i = NormalParaGroNum_m[(int)GlobalVariable.ServoType] + HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType];
                        if (_pa42 == 0xE8)
                        {
                            i = NormalParaGroNum_m[(int)GlobalVariable.ServoType] + HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType] + HideParaGroNum2_Matrix[(int)GlobalVariable.ServoType];
                        }

                        iParameterNumber = 0;
                        for (int i_m = NormalParaGroNum_m[(int)GlobalVariable.ServoType]; i_m < i; i_m++)
                        {
                            for (int j_m = 0; j_m < this.ParameterNumbers[i_m]; j_m++)
                            {
                                string strAddress = this.Address[i_m][j_m];
                                string strWord = this.Word[i_m][j_m];
                                if (string.IsNullOrEmpty(strAddress))
                                {
                                    continue;
                                }

                                short address;
                                short wordCount;
                                // An address or word count that won't parse skips the parameter,
                                // the same as in the normal loop.
                                if (!short.TryParse(strAddress.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out address) ||
                                    !short.TryParse(strWord, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out wordCount))
                                {
                                    continue;
                                }
                                
                                int j = 4;
                                j *= wordCount;
                                Array.Resize(ref bReadData, j);
                                
                                // Unlike the normal loop, these reads get no half swap before
                                // conversion.
                                if (Communication.DSPtoPC(address / 0x100, address % 0x100, ref bReadData, 0, j, out errMsg, false))
                                {
                                    bool flag = false;
                                    // Only the first four bytes are checked, and they must be
                                    // uppercase hex digits '0'–'9' or 'A'–'F'. Otherwise the
                                    // parameter keeps its last value and the read goes on.
                                    for (int k_m = 0; k_m < 4; k_m++)
                                    {
                                        if ((bReadData[k_m] < '0' || bReadData[k_m] > '9') && (bReadData[k_m] < 'A' || bReadData[k_m] > 'F'))
                                        {
                                            flag = true;
                                            break;
                                        }
                                    }
                                    if (!flag)
                                    {
                                        strRange = this.Ranges[i_m][j_m];
                                        if (strRange == "")
                                        {
                                            tempSettingValues[i_m][j_m] = "";
                                        }
                                        else if (strRange[strRange.Length - 1] == 'h')
                                        {
                                            tempSettingValues[i_m][j_m] = Encoding.ASCII.GetString(bReadData);
                                        }
                                        else
                                        {
                                            // Same range rules as the normal groups, but the
                                            // decimal conversion parses a 16-bit short: "FFFF"
                                            // becomes "-1", and any value above 0x7FFF comes out
                                            // negative.
                                            tempSettingValues[i_m][j_m] = short.Parse(Encoding.ASCII.GetString(bReadData), System.Globalization.NumberStyles.HexNumber).ToString();
                                        }
                                    }
                                }
                                else
                                {
                                    if (type == CommunicationType.ReadAllParameter)
                                    {
                                        errMsg = GlobalVariable.MessageString[23] + " " + ParameterGroupSymbols[i_m] + "-" + (j_m + 1).ToString("D2") + " " + GlobalVariable.MessageString[11] + "==>" + errMsg;
                                    }
                                    return false;
                                }
                            }
                            iParameterNumber += this.ParameterNumbers[i_m];
                        }
                    }
                    // Reaching here means every drive call in the read succeeded; skipped rows and
                    // rejected byte patterns don't count as failures.
                    return true;

                // Writes only parameters whose changed flag is set, taking values from
                // settingValues. Normal groups go first, then the extra groups if the show flags
                // allow.
                case CommunicationType.WriteChangedParameter:
                    bWriteData = new byte[4];
                    iParameterNumber = 0;
                    for (int i_m = 0; i_m < NormalParaGroNum_m[(int)GlobalVariable.ServoType]; i_m++)
                    {
                        for (int j_m = 0; j_m < this.ParameterNumbers[i_m]; j_m++)
                        {
                            if (parameterChangedFlags[i_m][j_m])
                            {
                                strRange = Ranges[i_m][j_m];
                                if (strRange != "")
                                {
                                    // The attribute table holds two flags per parameter. When the
                                    // odd one (index j_m*2+1) is set and Check_ServoOnStatus is
                                    // true, the value is not written. Instead it is rolled back to
                                    // tempSettingValues on screen and in settingValues, and its
                                    // name is queued for the warning.
                                    if (parameterAttributeFlags[i_m][j_m * 2 + 1] && Check_ServoOnStatus())
                                    {
                                        parameterChangedFlags[i_m][j_m] = false;

                                        // Only the row that shows this parameter, if the group or
                                        // category on screen lists it, is reset.
                                        foreach (SDAControl.ExcelTable.ExcelTableItem row in excelTable1.Items)
                                        {
                                            if (row.Text == ParameterGroupSymbols[i_m] + "-" + (j_m + 1).ToString("D2"))
                                            {
                                                // Sub-item 5 holds the setting value. Going back to
                                                // the visual-style colour drops any custom colour,
                                                // such as the red set after a file load.
                                                SDAControl.ExcelTable.ExcelTableItem.ExcelTableSubItem subItem = row.SubItems[5];
                                                subItem.UseVisualStyleForeColor = true;
                                                subItem.Text = tempSettingValues[i_m][j_m];
                                            }
                                        }
                                        // settingValues goes back to the last read value, so the
                                        // held-back edit is dropped rather than kept pending.
                                        settingValues[i_m][j_m] = tempSettingValues[i_m][j_m];

                                        // Groups 0–2 map to PA, PB and PC, and every later group
                                        // is reported as PD. The name arrays hold one entry per
                                        // parameter, so every skipped one fits.
                                        switch (i_m)
                                        {
                                            case 0:
                                                strCmds[iParameterCount] = "PA";
                                                break;

                                            case 1:
                                                strCmds[iParameterCount] = "PB";
                                                break;

                                            case 2:
                                                strCmds[iParameterCount] = "PC";
                                                break;

                                            default:
                                                strCmds[iParameterCount] = "PD";
                                                break;
                                        }
                                        // The number is not padded, so the warning reads like PA5,
                                        // while error messages use the two-digit group-symbol
                                        // form.
                                        strCmdNos[iParameterCount] = (j_m + 1).ToString();
                                        iParameterCount++;
                                    }
                                    else
                                    {
                                        // Writable path: the value comes from settingValues, not
                                        // from tempSettingValues.
                                        strBoxValue = settingValues[i_m][j_m];
                                        string strAddress = this.Address[i_m][j_m];

                                        // Characters 2–3 and 4–5 of "0x0611" give station 0x06 and
                                        // address 0x11. The string must have the 0x prefix and at
                                        // least six characters.
                                        iStationAddress = int.Parse(strAddress.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                                        iAddress = int.Parse(strAddress.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);                                       
                                        // The word count is parsed as decimal here, unlike the hex
                                        // parse in the read path; both agree for the values 1 and
                                        // 2 handled below.
                                        iWordNo = int.Parse(Word[i_m][j_m]);

                                        // An empty value is not sent, and its changed flag stays
                                        // set.
                                        if (!string.IsNullOrEmpty(strBoxValue))
                                        {
                                            // The parameter at group index 5, index 81 is never
                                            // written by this loop, and its flag stays set.
                                            if (i_m != 5 || j_m != 81)
                                            {
                                                // A one-word numeric value becomes four hex digits,
                                                // and the Substring keeps the last four so negatives
                                                // wrap. For example, -1 gives "FFFFFFFF" and then
                                                // "FFFF", while 100 gives "0064".
                                                if ((strRange[strRange.Length - 1] != 'h') && (iWordNo == 1))
                                                {
                                                    strBoxValue = int.Parse(strBoxValue).ToString("X4");
                                                    strBoxValue = strBoxValue.Substring(strBoxValue.Length - 4, 4);
                                                }
                                                // A two-word value becomes eight digits, for example
                                                // 100000 gives "000186A0". Ranges ending in 'h' are
                                                // sent as typed.
                                                if ((strRange[strRange.Length - 1] != 'h') && (iWordNo == 2))
                                                {
                                                    strBoxValue = int.Parse(strBoxValue).ToString("X8");
                                                }
                                                
                                              
                                                // Each char is cast to one byte, giving the ASCII
                                                // hex text that the drive exchanges.
                                                bWriteData = new byte[strBoxValue.Length];
                                                for (int k_m = 0; k_m < strBoxValue.Length; k_m++)
                                                {
                                                    bWriteData[k_m] = (byte)(strBoxValue[k_m]);
                                                }

                                                iLength = 4 * iWordNo;
                                                // For a two-word frame, the halves go through
                                                // swapArrayItems and the buffer grows to 14 bytes.
                                                // The eight value bytes then move up to positions
                                                // 6–13, and six fixed prefix bytes fill positions
                                                // 0–5.
                                                if (iWordNo == 2)
                                                {
                                                    iIndex = iLength / iWordNo;
                                                    this.swapArrayItems(bWriteData, 0, iIndex, iIndex);
                                                    Array.Resize(ref bWriteData, iLength + 6);
                                                    // The copy runs top-down because the source (0–7)
                                                    // and target (6–13) overlap at 6–7. Copying upward
                                                    // would overwrite bytes 6 and 7 before they are
                                                    // moved.
                                                    for (int k_m = 13; k_m > 5; k_m--)
                                                    {
                                                        bWriteData[k_m] = bWriteData[k_m - 6];
                                                    }
                                                    bWriteData[0] = 0x30;
                                                    bWriteData[1] = 0x30;
                                                    bWriteData[2] = 0x30;
                                                    bWriteData[3] = 0x32;
                                                    bWriteData[4] = 0x30;
                                                    bWriteData[5] = 0x34;
                                                }

                                                // Success clears the changed flag. Failure stops the
                                                // pass with the group and number in errMsg, and the
                                                // parameters after it are not sent.
                                                if (Communication.PCtoDSP(iStationAddress, iAddress, ref bWriteData, 0, iLength, out errMsg, false))
                                                {
                                                    parameterChangedFlags[i_m][j_m] = false;
                                                }
                                                else
                                                {
                                                    errMsg = GlobalVariable.MessageString[26] + " " + ParameterGroupSymbols[i_m] + "-" + (j_m + 1).ToString("D2") + " " + GlobalVariable.MessageString[11] + "==>" + errMsg;
                                                    return false;
                                                }
                                            }
                                        }                                     
                                    }
                                }
                            }
                        }
                        iParameterNumber += this.ParameterNumbers[i_m];
                    }

                    // Each held-back parameter gets its own line followed by a blank line, and
                    // MessageString[86] ends the text. The modal box blocks until it is closed.
                    if (iParameterCount > 0)
                    {
                        for (int i_m = 0; i_m < iParameterCount; i_m++)
                        {
                            strMessage = strMessage + strCmds[i_m] + strCmdNos[i_m] + " " + GlobalVariable.MessageString[89] + '\n' + '\n';
                        }

                        System.Windows.Forms.MessageBox.Show(strMessage + GlobalVariable.MessageString[86], GlobalVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }

                    // Extra groups are written only when shown, and bShowHideParameter2 widens the
                    // range only together with bShowHideParameter1. This loop skips the servo-on
                    // hold-back, the empty-value check and the group 5 index 81 exclusion used in
                    // the normal loop.
                    if (bShowHideParameter1)
                    {
                        i = NormalParaGroNum_m[(int)GlobalVariable.ServoType] + HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType];
                        if (bShowHideParameter2)
                        {
                            i = NormalParaGroNum_m[(int)GlobalVariable.ServoType] + HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType] + HideParaGroNum2_Matrix[(int)GlobalVariable.ServoType];
                        }
                       
                        iParameterNumber = 0;
                        for (int i_m = NormalParaGroNum_m[(int)GlobalVariable.ServoType]; i_m < i; i_m++)
                        {
                            for (int j_m = 0; j_m < this.ParameterNumbers[i_m]; j_m++)
                            {
                                if (parameterChangedFlags[i_m][j_m])
                                {
                                    strRange = Ranges[i_m][j_m];
                                    if (strRange != "")
                                    {                                       
                                        strBoxValue = settingValues[i_m][j_m];
                                        string strAddress = this.Address[i_m][j_m];

                                        iStationAddress = int.Parse(strAddress.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                                        iAddress = int.Parse(strAddress.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                                        iWordNo = int.Parse(Word[i_m][j_m]);

                                     
                                        if ((strRange[strRange.Length - 1] != 'h') && (iWordNo == 1))
                                        {
                                            strBoxValue = int.Parse(strBoxValue).ToString("X4");
                                            strBoxValue = strBoxValue.Substring(strBoxValue.Length - 4, 4);
                                        }
                                        if ((strRange[strRange.Length - 1] != 'h') && (iWordNo == 2))
                                        {
                                            strBoxValue = int.Parse(strBoxValue).ToString("X8");
                                        }

                                        bWriteData = new byte[strBoxValue.Length];
                                        for (int k_m = 0; k_m < strBoxValue.Length; k_m++)
                                        {
                                            bWriteData[k_m] = (byte)(strBoxValue[k_m]);
                                        }

                                        iLength = 4 * iWordNo;
                                        if (iWordNo == 2)
                                        {
                                            iIndex = iLength / iWordNo;
                                            this.swapArrayItems(bWriteData, 0, iIndex, iIndex);
                                            Array.Resize(ref bWriteData, iLength + 6);
                                            for (int k_m = 13; k_m > 5; k_m--)
                                            {
                                                bWriteData[k_m] = bWriteData[k_m - 6];
                                            }
                                            bWriteData[0] = 0x30;
                                            bWriteData[1] = 0x30;
                                            bWriteData[2] = 0x30;
                                            bWriteData[3] = 0x32;
                                            bWriteData[4] = 0x30;
                                            bWriteData[5] = 0x34;
                                        }

                                        if (Communication.PCtoDSP(iStationAddress, iAddress, ref bWriteData, 0, iLength, out errMsg, false))
                                        {
                                            parameterChangedFlags[i_m][j_m] = false;
                                        }
                                        else
                                        {
                                            errMsg = GlobalVariable.MessageString[26] + " " + ParameterGroupSymbols[i_m] + "-" + (j_m + 1).ToString("D2") + " " + GlobalVariable.MessageString[11] + "==>" + errMsg;
                                            return false;
                                        }
                                    }
                                }
                            }
                            iParameterNumber += this.ParameterNumbers[i_m];
                        }
                    }
                    return true;

                // Sends every parameter that has a range and is readable under the current pa42,
                // whatever its changed flag, and clears the flag on each success.
                case CommunicationType.WriteAllParameter:
                    bWriteData = new byte[4];
                    iParameterNumber = 0;
                    for (int i_m = 0; i_m < NormalParaGroNum_m[(int)GlobalVariable.ServoType]; i_m++)
                    {
                        for (int j_m = 0; j_m < this.ParameterNumbers[i_m]; j_m++)
                        {
                            strRange = Ranges[i_m][j_m];
                            // IsParameterRead uses the pa42 field, not any _pa42 value produced by
                            // a read.
                            if (strRange != "" && IsParameterRead(new Parameter(i_m, j_m)))
                            {
                                strBoxValue = settingValues[i_m][j_m];                          
                                string strAddress = this.Address[i_m][j_m];

                                iStationAddress = int.Parse(strAddress.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                                iAddress = int.Parse(strAddress.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

                                iWordNo = int.Parse(Word[i_m][j_m]);
                                // Prints the raw address string, the station byte and the word
                                // count to the console for each parameter.
                                Console.WriteLine(string.Format ("{0},{1},{2}", strAddress, iStationAddress, iWordNo)); 
                                if (!string.IsNullOrEmpty(strBoxValue))
                                {
                                    if (i_m != 5 || j_m != 81)
                                    {
                                        if ((strRange[strRange.Length - 1] != 'h') && (iWordNo == 1))
                                        {
                                            strBoxValue = int.Parse(strBoxValue).ToString("X4");
                                            strBoxValue = strBoxValue.Substring(strBoxValue.Length - 4, 4);
                                        }
                                        if ((strRange[strRange.Length - 1] != 'h') && (iWordNo == 2))
                                        {
                                            strBoxValue = int.Parse(strBoxValue).ToString("X8");
                                        }
                             
                                        bWriteData = new byte[strBoxValue.Length];
                                        for (int k_m = 0; k_m < strBoxValue.Length; k_m++)
                                        {
                                            bWriteData[k_m] = (byte)(strBoxValue[k_m]);
                                        }

                                        iLength = 4 * iWordNo;
                                        if (iWordNo == 2)
                                        {
                                            iIndex = iLength / iWordNo;
                                            this.swapArrayItems(bWriteData, 0, iIndex, iIndex);
                                            Array.Resize(ref bWriteData, iLength + 6);
                                            for (int k_m = 13; k_m > 5; k_m--)
                                            {
                                                bWriteData[k_m] = bWriteData[k_m - 6];
                                            }
                                            bWriteData[0] = 0x30;
                                            bWriteData[1] = 0x30;
                                            bWriteData[2] = 0x30;
                                            bWriteData[3] = 0x32;
                                            bWriteData[4] = 0x30;
                                            bWriteData[5] = 0x34;
                                        }

                                        if (Communication.PCtoDSP(iStationAddress, iAddress, ref bWriteData, 0, iLength, out errMsg, false))
                                        {
                                            parameterChangedFlags[i_m][j_m] = false;

                                            // With CommunicationDevice set to 1, each successful
                                            // write is followed by a 1 ms pause before the next
                                            // one.
                                            if(Properties.Settings.Default.CommunicationDevice == 1)
                                            {
                                                Thread.Sleep(1);
                                            }
                                         
                                        }
                                        else
                                        {                                           
                                            errMsg = GlobalVariable.MessageString[26] + " " + ParameterGroupSymbols[i_m] + "-" + (j_m + 1).ToString("D2") + " " + GlobalVariable.MessageString[11] + "==>" + errMsg;
                                            return false;
                                        }
                                    }
                                }                               
                            }
                        }

                        iParameterNumber += this.ParameterNumbers[i_m];
                    }

                    // This servo-on warning comes after the normal-group writes have all been
                    // sent; this pass holds nothing back the way the changed-only pass does.
                    if (Check_ServoOnStatus())
                    {
                        System.Windows.Forms.MessageBox.Show(GlobalVariable.MessageString[87] + '\n' + GlobalVariable.MessageString[86], GlobalVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }

                    // Extra groups follow the same show-flag rule; again there is no empty-value
                    // check and no group 5 index 81 exclusion.
                    if (bShowHideParameter1)
                    {
                        i = NormalParaGroNum_m[(int)GlobalVariable.ServoType] + HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType];
                        if (bShowHideParameter2)
                        {
                            i = NormalParaGroNum_m[(int)GlobalVariable.ServoType] + HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType] + HideParaGroNum2_Matrix[(int)GlobalVariable.ServoType];
                        }
                      

                        iParameterNumber = 0;
                        for (int i_m = NormalParaGroNum_m[(int)GlobalVariable.ServoType]; i_m < i; i_m++)
                        {
                            for (int j_m = 0; j_m < this.ParameterNumbers[i_m]; j_m++)
                            {
                                strRange = Ranges[i_m][j_m];
                                if (strRange != "" && IsParameterRead(new Parameter(i_m, j_m)))
                                {
                                    strBoxValue = settingValues[i_m][j_m];                          
                                    string strAddress = this.Address[i_m][j_m];

                                    iStationAddress = int.Parse(strAddress.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                                    iAddress = int.Parse(strAddress.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                                    iWordNo = int.Parse(Word[i_m][j_m]);
                              
                                    if ((strRange[strRange.Length - 1] != 'h') && (iWordNo == 1))
                                    {
                                        strBoxValue = int.Parse(strBoxValue).ToString("X4");
                                        strBoxValue = strBoxValue.Substring(strBoxValue.Length - 4, 4);
                                    }
                                    if ((strRange[strRange.Length - 1] != 'h') && (iWordNo == 2))
                                    {
                                        strBoxValue = int.Parse(strBoxValue).ToString("X8"); 
                                    }

                                    bWriteData = new byte[strBoxValue.Length];
                                    for (int k_m = 0; k_m < strBoxValue.Length; k_m++)
                                    {
                                        bWriteData[k_m] = (byte)(strBoxValue[k_m]);
                                    }

                                    iLength = 4 * iWordNo;
                                    if (iWordNo == 2)
                                    {
                                        iIndex = iLength / iWordNo;
                                        this.swapArrayItems(bWriteData, 0, iIndex, iIndex);
                                        Array.Resize(ref bWriteData, iLength + 6);
                                        for (int k_m = 13; k_m > 5; k_m--)
                                        {
                                            bWriteData[k_m] = bWriteData[k_m - 6];
                                        }
                                        bWriteData[0] = 0x30;
                                        bWriteData[1] = 0x30;
                                        bWriteData[2] = 0x30;
                                        bWriteData[3] = 0x32;
                                        bWriteData[4] = 0x30;
                                        bWriteData[5] = 0x34;
                                    }

                                    if (Communication.PCtoDSP(iStationAddress, iAddress, ref bWriteData, 0, iLength, out errMsg, false))
                                    {
                                        parameterChangedFlags[i_m][j_m] = false;

                                        if (Properties.Settings.Default.CommunicationDevice == 1)
                                        {
                                            Thread.Sleep(1);
                                        }                                       
                                    }
                                    else
                                    {                                  
                                        errMsg = GlobalVariable.MessageString[26] + " " + ParameterGroupSymbols[i_m] + "-" + (j_m + 1).ToString("D2") + " " + GlobalVariable.MessageString[11] + "==>" + errMsg;
                                        return false;
                                    }
                                }
                            }
                            iParameterNumber += this.ParameterNumbers[i_m];
                        }
                    }
                    return true;

                // The reset is refused while Check_ServoOnStatus is true, and the refusal text is
                // put in front of whatever errMsg already held.
                case CommunicationType.RefreshInitialValue:
                    if (Check_ServoOnStatus())
                    {
                        errMsg = GlobalVariable.MessageString[88] + '\n' + GlobalVariable.MessageString[86] + errMsg;
                        return false;
                    }

                    // A fixed four-byte command sent to station 0x06, address 0x21.
                    byte[] bWData = new byte[4] { 0x31, 0x45, 0x41, 0x35 };
                    if (Communication.PCtoDSP(0x06, 0x21, ref bWData, 0, 4, out errMsg))
                    {
                        // On success the settings are left unchanged and only the flags are
                        // updated: each readable parameter is flagged when its current value
                        // differs from InitialValues. The loop bound is
                        // NormalParameterGroupNumber.
                        for (int i_m = 0; i_m < NormalParameterGroupNumber; i_m++)
                        {
                            for (int j_m = 0; j_m < this.ParameterNumbers[i_m]; j_m++)
                            {                               
                                if (IsParameterRead(new Parameter(i_m, j_m)))
                                {                                   
                                    parameterChangedFlags[i_m][j_m] = (settingValues[i_m][j_m] == InitialValues[i_m][j_m]) ? false : true;                                   
                                }
                            }
                        }

                        // Blocks the calling thread for 3 seconds after the command, then returns
                        // true.
                        Thread.Sleep(3000);                 
                    }
                    else
                    {
                        errMsg = GlobalVariable.MessageString[77] + "==>" + errMsg;
                        return false;
                    }                
                    return true;

                // Any other type does nothing and returns false without touching errMsg.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Makes the temporary values current and redraws the rows of the current view. With
        /// bOpenFile, every flag in the shown group range is set, so the next changed-only write
        /// sends them all, and each row turns red. Without it, the flags are cleared and rows are
        /// marked by read and write access. Either way HasParameterFile becomes true, the editor
        /// closes and the grid scrolls to the top.
        /// </summary>
        private void UpdateParameterContent(bool bOpenFile)
        {
            // Same group range as the write paths: the normal groups, plus the first extra block
            // when shown, plus the second block only when both flags are set.
            int groupCount = NormalParaGroNum_m[(int)GlobalVariable.ServoType];
            if (bShowHideParameter1)
            {
                groupCount += HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType];
                if (bShowHideParameter2)
                {
                    groupCount += HideParaGroNum2_Matrix[(int)GlobalVariable.ServoType];
                }
            }

            for (int i = 0; i < groupCount; i++)
            {
                for (int j = 0; j < this.ParameterNumbers[i]; j++)
                {
                    // Groups outside this range keep their earlier settingValues.
                    settingValues[i][j] = tempSettingValues[i][j];
                }
            }

            // The rows to redraw come from the current group or category view.
            Parameter[] parArray = GetParameterArray();
            Parameter parameter;
            SDAControl.ExcelTable.ExcelTableItem.ExcelTableSubItem subItem;
            if (bOpenFile)
            {
                for (int i = 0; i < groupCount; ++i)
                {
                    // SetAll on each group's bit array marks every parameter in the range as
                    // changed.
                    this.parameterChangedFlags[i].SetAll(true);
                }

                // j counts table rows and advances only for shown parameters, so the table must
                // list the view's parameters in the same order, with the same SDB exclusions.
                int j = 0;
                for (int k = 0; k < parArray.Length; ++k)
                {
                    parameter = parArray[k];
                    // For SDB, group 0 numbers 3, 7–10 and 14–37 and group 2 numbers 13 and 27–30
                    // have no row, so they are skipped without advancing j.
                    if (GlobalVariable.ServoType == ServoTypes.SDB && ((parameter.Group == 0 && (parameter.Number == 3 || (parameter.Number >= 7 && parameter.Number <= 10) || (parameter.Number >= 14 && parameter.Number <= 37))) || (parameter.Group == 2 && (parameter.Number == 13 || (parameter.Number >= 27 && parameter.Number <= 30)))))
                    {
                        continue;
                    }
                    else
                    {
                        // ImageIndex -1 clears the marker image, and the red text marks the loaded
                        // value.
                        this.excelTable1.Items[j].SubItems[4].ImageIndex = -1;
                        subItem = this.excelTable1.Items[j].SubItems[5];
                        subItem.UseVisualStyleForeColor = false;
                        subItem.ForeColor = Color.Red;
                        subItem.Text = settingValues[parameter.Group][parameter.Number];
                        ++j;
                    }
                }
            }
            else
            {
                for (int i = 0; i < groupCount; ++i)
                {
                    this.parameterChangedFlags[i].SetAll(false);
                }

                int j = 0;
                bool isRead, isWrite;
                for (int k = 0; k < parArray.Length; ++k)
                {
                    parameter = parArray[k];
                    if (GlobalVariable.ServoType == ServoTypes.SDB && ((parameter.Group == 0 && (parameter.Number == 3 || (parameter.Number >= 7 && parameter.Number <= 10) || (parameter.Number >= 14 && parameter.Number <= 37))) || (parameter.Group == 2 && (parameter.Number == 13 || (parameter.Number >= 27 && parameter.Number <= 30)))))
                    {
                        continue;
                    }
                    else
                    {
                        // A parameter that is readable but not writable shows image 0. An
                        // unreadable one is greyed out, and both still show their value.
                        isRead = this.IsParameterRead(new Parameter(parameter.Group, parameter.Number));
                        isWrite = this.IsParameterWrite(new Parameter(parameter.Group, parameter.Number));
                        if (isRead && !isWrite)
                        {
                            this.excelTable1.Items[j].SubItems[4].ImageIndex = 0;
                        }
                        else
                        {
                            this.excelTable1.Items[j].SubItems[4].ImageIndex = -1;
                        }
                        subItem = this.excelTable1.Items[j].SubItems[5];
                        if (!isRead)
                        {
                            subItem.UseVisualStyleForeColor = false;
                            subItem.ForeColor = Color.Gray;
                        }
                        else
                        {
                            subItem.UseVisualStyleForeColor = true;
                        }
                        subItem.Text = settingValues[parameter.Group][parameter.Number];
                        ++j;
                    }
                }
            }
            HasParameterFile = true;
            HideSettingValueTextBox();
            // Point.Empty scrolls the grid back to its top-left corner.
            this.excelTable1.ScrollPosition = Point.Empty;
        }

        /// <summary>
        /// An SDH rule that locks group 0 numbers 30–32 is checked first. After that the key is
        /// pa42 plus 16 times ServoType/2, using integer division, so types 0 and 1 add nothing and
        /// types 2 and 3 add 16. Keys 0–6 and 16–22 limit access by group, and any other key,
        /// including 0x75 and 0xE8, allows writing. For example, pa42 2 gives key 2 on type 0,
        /// allowing groups 0–1, but key 18 on type 2, allowing groups 0–3.
        /// </summary>
        private bool IsParameterWrite(Parameter parameter)
        {
            if (GlobalVariable.ServoType == ServoTypes.SDH && parameter.Group == 0 && parameter.Number <= 32 && parameter.Number >= 30)
            {
                return false;
            }
            // Keys 5, 6 and 22 allow only group 0 number 41; keys 3 and 4 allow only group 0; key
            // 1 bars only group 3.
            switch (pa42 + ((int)GlobalVariable.ServoType / 2 * 16))
            {
                default:
                    break;
                case 0:
                    break;
                case 1:
                    if (parameter.Group == 3) return false;
                    break;
                case 2:
                    // An empty branch means allowed; only the else returns false.
                    if (parameter.Group <= 1){}
                    else
                    {
                        return false;
                    }
                    break;
                case 3:
                case 4:
                    if (parameter.Group == 0){
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case 5:
                case 6:
                    if (parameter.Group == 0 && parameter.Number == 41)
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case 16:
                    break;
                case 17:
                    if (parameter.Group <= 4)
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case 18:
                    if (parameter.Group <= 3)
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case 19:
                    if (parameter.Group <= 2)
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case 20:
                    if (parameter.Group <= 1)
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case 21:
                    if (parameter.Group <= 0)
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case 22:
                    if (parameter.Group == 0 && parameter.Number == 41)
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Uses the same key as IsParameterWrite but has no SDH exception and differs at keys 3–6:
        /// keys 3 and 6 allow only group 0, while keys 4 and 5 allow everything. Taken with
        /// IsParameterWrite, key 4 means read all but write only group 0, and key 6 means read
        /// group 0 but write only number 41.
        /// </summary>
        private bool IsParameterRead(Parameter parameter)
        {
            switch (pa42 + ((int)GlobalVariable.ServoType / 2 * 16))
            {
                default:
                    break;
                case 0:
                    break;
                case 1:
                    if (parameter.Group == 3) return false;
                    break;
                case 2:
                    if (parameter.Group <= 1){}
                    else
                    {
                        return false;
                    }
                    break;
                case 3:
                case 6:
                    if (parameter.Group == 0){}
                    else
                    {
                        return false;
                    }
                    break;
                case 4:
                case 5:
                    break;
                case 16:
                    break;
                case 17:
                    if (parameter.Group <= 4)
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case 18:
                    if (parameter.Group <= 3)
                    {

                    }
                    else
                    {
                        return false;
                    }
                    break;
                case 19:
                    if (parameter.Group <= 2)
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case 20:
                    if (parameter.Group <= 1)
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case 21:
                    if (parameter.Group <= 0)
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case 22:
                    if (parameter.Group == 0 && parameter.Number == 41)
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Picks the parameters shown for curParGroupIndex. Positions below the normal group count
        /// list that whole group. Positions at or past this servo type's combo item count map back
        /// to a group by subtracting 9, or 12 on SDH, so position 20 gives group 11, or 8 on SDH.
        /// Positions in between pick a category list, several of them chosen per servo-type pair by
        /// ServoType/2, and null comes back when no case matches.
        /// </summary>
        private Parameter[] GetParameterArray()
        {
            Parameter[] parameterArray = null;

            // Indexes below the normal group count map directly to group and parameter.
            if (this.curParGroupIndex < NormalParaGroNum_m[(int)GlobalVariable.ServoType])
            {
                parameterArray = new Parameter[this.ParameterNumbers[this.curParGroupIndex]];
                for (int i = 0; i < parameterArray.Length; i++)
                {
                    parameterArray[i] = new Parameter(this.curParGroupIndex, i);
                }

                return parameterArray;
            }
           
            else if (this.curParGroupIndex >= this.cbGroupItems[(int)GlobalVariable.ServoType].Length)
            {
                int groupIndex = this.curParGroupIndex - 9;
                if (GlobalVariable.ServoType == ServoTypes.SDH)
                {
                    groupIndex -= 3;
                }
                parameterArray = new Parameter[this.ParameterNumbers[groupIndex]];
                for (int i = 0; i < parameterArray.Length; i++)
                {
                    parameterArray[i] = new Parameter(groupIndex, i);
                }
                return parameterArray;
            }          
            else
            {
                // The first category position maps to PARAM_INDEX_VELOCITY, and each later
                // position maps to the next numbered case.
                int parameterGroupIndex = this.curParGroupIndex - NormalParaGroNum_m[(int)GlobalVariable.ServoType] +PARAM_INDEX_VELOCITY;

                switch (parameterGroupIndex)
                {
                    case PARAM_INDEX_VELOCITY:
                        return this.VelocityParameters;

                    case 5:
                        return this.TorqueParameters[(int)GlobalVariable.ServoType / 2];

                    case 6:
                        return this.PositionParameters[(int)GlobalVariable.ServoType / 2];

                    case 7:
                        return this.SuppressParameters[(int)GlobalVariable.ServoType / 2];

                    case 8:
                        return this.GainParameters[(int)GlobalVariable.ServoType / 2];

                    case 9:
                        return this.IOPinParameters[(int)GlobalVariable.ServoType / 2];

                    case 10:
                        return this.CommunicationParameters;

                    case 11:
                        return this.MonitorParameters;

                    case 12:
                        return this.OtherParameters[(int)GlobalVariable.ServoType / 2];

                    case 13:
                        return this.AutoNotchParameters;

                    case 14:
                        return this.CloseLoopParameters;

                    case 15:
                        return this.GantryParameters;
                }
            }
            return parameterArray;
        }

        /// <summary>
        /// Closes the inline editor: the panel is hidden, the editor's Parameter is reset to (-1,
        /// -1) so it refers to no real parameter, and single-parameter writing is disabled.
        /// </summary>
        private void HideSettingValueTextBox()
        {
            this.settingValuePanel.Visible = false;
            this.settingValueTextBox.Parameter = new Parameter(-1, -1);
            this.btnWriteSingleParameter.Enabled = false;
        }
    }
}
