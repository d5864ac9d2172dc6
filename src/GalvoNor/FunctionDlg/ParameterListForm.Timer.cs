/*
 * Runs one parameter exchange with the servo drive without blocking the UI: the timer's first tick
 * starts parameterCommunicationDelegate asynchronously for the current communicationType, later
 * ticks only poll until the call finishes, and the finishing tick handles the result. Whoever
 * starts timer1 must set communicationType first, because that value is both passed to the call
 * and used to choose the handling afterwards. On success, a read refreshes the grid and the
 * hidden-group flags, a write clears red marks in the grid, a refresh of initial values shows a
 * notice, and a compare prints a per-parameter report into tbCompareMessage. Every finished call,
 * good or bad, ends by releasing MainForm.ContinuingCommunicationFlag, setting communicationType
 * back to None and clearing asyncResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;

using SDAControl;

namespace GalvoNor.FunctionDlg
{
	/// <summary>
	/// 参数一览窗口
	/// </summary>
	internal partial class ParameterListForm : FunctionForm
    {
        /// <summary>
		/// Timer 的 Tick 事件
		/// </summary>
		/// <param name="sender">引发事件的源</param>
		/// <param name="e">包含事件数据的 EventArgs</param>
		private void timer1_Tick(object sender, EventArgs e)
        {
            if (this.asyncResult == null)           // 通信未开始
            {
                int errCode;
                // The errCode given here is discarded; with delegate BeginInvoke/EndInvoke the
                // real out value only arrives through EndInvoke below. Ticks that fall between
                // this one and completion do nothing.
                this.asyncResult = this.parameterCommunicationDelegate.BeginInvoke(this.communicationType,
                    out errCode, null, null);
            }
            else if (this.asyncResult.IsCompleted)  // 完成异步通信
            {
                // The timer is stopped before any result handling, because MessageBox.Show and the
                // callbacks below pump messages, and a running timer could re-enter this method
                // and call EndInvoke a second time on the same result.
                this.timer1.Stop();                 // 停止计时器
                if (this.parameterCommunicationDelegate.EndInvoke(out int errCode, this.asyncResult)) // 通信正常
                {
                    switch (this.communicationType)
                    {
                        case CommunicationType.ReadAllParameter:
                            // Two codes are special: 117 enables only the first hidden group set,
                            // and 232 enables both sets and the global 32-bit state. Both are
                            // turned into 0, so pa42 stores 0 for them. Any other code hides the
                            // first set and keeps its value in pa42.
                            if (errCode == 117) // 允许显示隐藏参数
                            {
                                this.IsShowHideParameter1 = true;
                                this.IsShowHideParameter2 = false;
                                errCode = 0;
                            }
                            else if (errCode == 232) // 参数放在32bit区域
                            {
                                this.IsShowHideParameter1 = true;
                                this.IsShowHideParameter2 = true;
                                GlobalVariable.bShowHide32bitState = true;
                                errCode = 0;
                            }
                            else
                            {
                                this.IsShowHideParameter1 = false;
                                GlobalVariable.bShowHide32bitState = false;
                            }
                            this.pa42 = errCode;

                            // The false argument is passed through to UpdateParameterContent
                            // unchanged. Its meaning is not shown here.
                            this.UpdateParameterContent(false); // 即使有错误也要更新画面内容
                            this.OnParameterReadComplete();     // 执行回调函数
                            break;
                        case CommunicationType.WriteChangedParameter:
                        case CommunicationType.WriteAllParameter:
                            // After a successful write, every cell in column 5 marked red with a
                            // custom colour goes back to the visual-style colour, so no row stays
                            // marked as changed.
                            for (int i = 0; i < this.excelTable1.Items.Count; i++)
                            {
                                SDAControl.ExcelTable.ExcelTableItem.ExcelTableSubItem cellItem = this.excelTable1.Items[i].SubItems[5];
                                if (cellItem.UseVisualStyleForeColor == false && cellItem.ForeColor == Color.Red)
                                {
                                    cellItem.UseVisualStyleForeColor = true;
                                }
                            }
                            this.OnParameterWriteComplete();    // 执行回调函数
                            break;
                        case CommunicationType.RefreshInitialValue:
                            this.ProcessAfterRefreshInitialValue();
                            MessageBox.Show(this, GlobalVariable.MessageString[28], GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        case CommunicationType.CompareParameter:
                            {
                                // Only the groups the form currently shows are compared. For
                                // example, with 6 normal groups, 2 in the first hidden set and 1
                                // in the second, and both show flags set, 9 groups are scanned. If
                                // only the first flag is set, 8 groups are scanned.
                                int groupNum = ParameterListForm.NormalParaGroNum_m[(int)GlobalVariable.ServoType];
                                if (this.bShowHideParameter1 == true)
                                {
                                    groupNum += ParameterListForm.HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType];

                                    if (this.bShowHideParameter2 == true)
                                    {
                                        groupNum += ParameterListForm.HideParaGroNum2_Matrix[(int)GlobalVariable.ServoType];
                                    }
                                }

                                // pa42 holds the compare's own code only while the report is
                                // built. At the end it gets back the value saved here, so a
                                // compare leaves it as the last read set it.
                                int savedPA42 = this.pa42;
                                bool bShowHideState1 = false;
                                bool bShowHideState2 = false;
                                // The same 117/232 decoding as for a read, but the result goes
                                // only into local flags. The form's display flags and the global
                                // 32-bit state stay as they are.
                                if (errCode == 117) // 允许显示隐藏参数
                                {
                                    bShowHideState1 = true;                                    
                                    errCode = 0;
                                }
                                else if (errCode == 232) // 参数放在32bit区域
                                {
                                    bShowHideState1 = true;
                                    bShowHideState2 = true;
                                    errCode = 0;
                                }
                                this.pa42 = errCode;

                                int differentNumber = 0;        // 不同参数的数量
                                int compareFailedNumber = 0;    // 比对失败的参数的数量
                                StringBuilder msgText = new StringBuilder(256); // 用于保存消息字符串，初始化一定的容量，防止中间重新分配内存
                                for (int i = 0; i < groupNum; i++)
                                {
                                    bool bShowHideGroupDisplay;
                                    // Which flag applies depends on where index i falls: normal
                                    // groups always count as displayable, the next block follows
                                    // the first local flag, and the rest follow the second.
                                    if (i < ParameterListForm.NormalParaGroNum_m[(int)GlobalVariable.ServoType])
                                    {
                                        bShowHideGroupDisplay = true;
                                    }
                                    else if (i < ParameterListForm.NormalParaGroNum_m[(int)GlobalVariable.ServoType] + ParameterListForm.HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType])
                                    {
                                        bShowHideGroupDisplay = bShowHideState1;
                                    }
                                    else
                                    {
                                        bShowHideGroupDisplay = bShowHideState2;
                                    }

                                    for (int j = 0; j < this.ParameterNumbers[i]; j++)
                                    {
                                        string rangeText = this.Ranges[i][j];
                                        // Parameters with empty range text are skipped entirely
                                        // and are counted neither as different nor as failed.
                                        if (rangeText != "") // 范围文字不空，才是有效参数，要进行比对
                                        {
                                            // This builds a label such as the group symbol
                                            // followed by "-05:" for j = 4, with the number always
                                            // two digits.
                                            string parameterASCII = ParameterGroupSymbols[i] + "-" + (j + 1).ToString("D2") + ":";
                                            // A parameter is only compared if its group is
                                            // displayable on the device and it has been read.
                                            // Otherwise it is reported as a failure, even when the
                                            // two values happen to match.
                                            if (bShowHideGroupDisplay && this.IsParameterRead(new Parameter(i, j))) // 可以显示且被读取过的参数
                                            {
                                                if (this.settingValues[i][j] != this.tempSettingValues[i][j])
                                                {
                                                    // A range text ending in 'h' marks a hexadecimal
                                                    // value. "0x" is added before padding, so both sides
                                                    // stay right-aligned in 10 characters.
                                                    if (rangeText[rangeText.Length - 1] == 'h') // 十六进制显示
                                                    {
                                                        this.tbCompareMessage.AppendText(parameterASCII + ("0x" + this.settingValues[i][j]).PadLeft(10) + " <==> " + ("0x" + this.tempSettingValues[i][j]).PadLeft(10) + Environment.NewLine);
                                                    }
                                                    else // 十进制显示
                                                    {
                                                        this.tbCompareMessage.AppendText(parameterASCII + this.settingValues[i][j].PadLeft(10) + " <==> " + this.tempSettingValues[i][j].PadLeft(10) + Environment.NewLine);
                                                    }
                                                    
                                                    // listCompareMsgCode gets exactly one code for each
                                                    // line appended to tbCompareMessage: -1 for a
                                                    // difference line or the blank separator, 5 for a
                                                    // parameter not read, 3 for the summary, 6 for the
                                                    // failure count and 7 for a communication failure.
                                                    this.listCompareMsgCode.Add(-1);
                                                    differentNumber++;
                                                }
                                            }
                                            else
                                            {
                                                // The text comes from the language INI file, with an
                                                // empty default if the key is missing. The builder
                                                // is cleared afterwards so the next lookup starts
                                                // empty.
                                                GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareFailedNotRead", "", msgText, msgText.Capacity, GlobalVariable.LanguageFilePath);
                                                this.tbCompareMessage.AppendText(parameterASCII + msgText.ToString() + Environment.NewLine);
                                                msgText.Remove(0, msgText.Length);

                                                this.listCompareMsgCode.Add(5);
                                                compareFailedNumber++;
                                            }
                                        }
                                    }
                                }
                                // A blank line separates the per-parameter lines from the summary,
                                // but only when there is at least one such line.
                                if (differentNumber != 0 || compareFailedNumber != 0)
                                {
                                    this.tbCompareMessage.AppendText(Environment.NewLine);
                                    this.listCompareMsgCode.Add(-1);
                                }

                                GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareFinished", "", msgText, msgText.Capacity, GlobalVariable.LanguageFilePath);
                                // There is no newline here, so this text and the different-count
                                // below form one line and get a single code 3.
                                this.tbCompareMessage.AppendText(msgText.ToString() + " ");
                                msgText.Remove(0, msgText.Length);
                                GlobalVariable.GetPrivateProfileString("ParameterListForm", "DifferentNumber", "", msgText, msgText.Capacity, GlobalVariable.LanguageFilePath);
                                this.tbCompareMessage.AppendText(msgText.ToString() + " " + 
                                    differentNumber.ToString() + Environment.NewLine);  // 打印比对已完成与不同参数的数量
                                msgText.Remove(0, msgText.Length);
                                this.listCompareMsgCode.Add(3);

                                // The failed-count line only appears when at least one parameter
                                // could not be compared.
                                if (compareFailedNumber != 0)
                                {
                                    // The count lines up under the one above: the indent is as
                                    // wide as the finished text and its space.
                                    GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareFinished", "", msgText, msgText.Capacity, GlobalVariable.LanguageFilePath);
                                    String indent = new String(' ', msgText.Length + 1);
                                    msgText.Remove(0, msgText.Length);

                                    GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareFailedNumber", "", msgText, msgText.Capacity, GlobalVariable.LanguageFilePath);
                                    this.tbCompareMessage.AppendText(indent + msgText.ToString() + " " + compareFailedNumber.ToString() + Environment.NewLine);
                                    msgText.Remove(0, msgText.Length);
                                    this.listCompareMsgCode.Add(6);
                                }

                                this.pa42 = savedPA42;
                            }
                            break;
                    }
                }
                else // 通信异常
                {
                    // A failed compare only writes one line to the report and shows no message
                    // box. All other failed types end with a modal message built from errMsg.
                    if (this.communicationType == CommunicationType.CompareParameter) // 比对
                    {
                        StringBuilder msgText = new StringBuilder(256);

                        GlobalVariable.GetPrivateProfileString("ParameterListForm", "CompareCommunicationFailed", "", msgText, msgText.Capacity, GlobalVariable.LanguageFilePath);
                        this.tbCompareMessage.AppendText(msgText.ToString() + Environment.NewLine);
                        msgText.Remove(0, msgText.Length);
                        this.listCompareMsgCode.Add(7);
                    }
                    else
                    {
                        if (this.communicationType == CommunicationType.WriteChangedParameter || 
                            this.communicationType == CommunicationType.WriteAllParameter)
                        {
                            // Row i of excelTable1 is matched to parameterArray[i], so
                            // GetParameterArray must return one entry per grid row in grid order.
                            Parameter[] parameterArray = GetParameterArray();

                            for (int i = 0; i < this.excelTable1.Items.Count; i++)
                            {
                                SDAControl.ExcelTable.ExcelTableItem.ExcelTableSubItem cellItem = this.excelTable1.Items[i].SubItems[5];
                                // After a failed write, a red mark is cleared only when that
                                // parameter's changed flag is false. Parameters still flagged as
                                // changed stay red.
                                if (cellItem.UseVisualStyleForeColor == false && cellItem.ForeColor == Color.Red && 
                                    this.parameterChangedFlags[parameterArray[i].Group][parameterArray[i].Number] == false)
                                {
                                    cellItem.UseVisualStyleForeColor = true;
                                }
                            }
                        }
                        else if (this.communicationType == CommunicationType.RefreshInitialValue)
                        {
                            // ProcessAfterRefreshInitialValue runs on both success and failure of
                            // a refresh. Only the message shown differs.
                            this.ProcessAfterRefreshInitialValue();
                        }

                        MessageBox.Show(this, this.errMsg, GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }

                    // The error callback runs for every failed type, including a compare.
                    this.OnParameterCommunicationError(); // 执行回调函数
                }

                GlobalVariable.MainForm.ContinuingCommunicationFlag = false;    // 比对结束，解放连续通信标识
                this.communicationType = CommunicationType.None;                // 通信过程完成，保证通信类型为None
                // Clearing the result handle means the next tick after the timer is restarted
                // begins a new asynchronous call.
                this.asyncResult = null;
            }
        }
    }
}
