/*
 * Moves servo drive parameters between the device, the form's controls and .par files. The shared
 * tables PR64WriteData, HomeAndParameter_WriteData and tb_speedwrite_Text hold eight-digit hex
 * strings (or plain strings) per parameter. Parameterlist2PrModelist fills these tables from
 * allParameterValues and refreshes the tabs, and PrModelist2Parameterlist copies them back before
 * a save. The read and write handlers move single values over Communication.DSPtoPC / PCtoDSP,
 * swapping the two 4-character halves of each 32-bit value. A full read runs in
 * servoParameterHandler and reports back through its completion and error handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace GalvoNor.FunctionDlg
{
    /// <summary>
    /// PR Mode
    /// </summary>
    internal partial class PrMode : FunctionForm
    {
        #region PR64參數


        #region 回零參數
        /// <summary>
        /// Read 回零參數
        /// </summary>
        private void but_READ3_Home_Click(object sender, EventArgs e)
        {
            // Blocks until any pending asynchronous operation stored in GlobalVariable.AsyncResult
            // has finished, so that its device exchanges and the reads below do not overlap.
            if (GlobalVariable.AsyncResult != null && (GlobalVariable.AsyncResult.IsCompleted == false))
            {
                GlobalVariable.AsyncResult.AsyncWaitHandle.WaitOne();
            }
            for (int i = 0; i < HomeAndParameter_WriteData[2].Length; i++)
            {
                byte[] saveBuf = new byte[8];
                // Hex characters 2–3 and 4–5 of the table entry give the two address parts. For
                // example, characters "0312" in those positions give address1 = 3 and address2 =
                // 18.
                int address1 = int.Parse(HomeAndParameter_WriteData[2][i].Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                int address2 = int.Parse(HomeAndParameter_WriteData[2][i].Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                string errMsg;
                if (Communication.DSPtoPC(address1, address2, ref saveBuf, 0, 8, out errMsg, false) == true)
                {
                    string bufdata = System.Text.Encoding.ASCII.GetString(saveBuf);

                    // For example, received "ABCDEFGH" is stored as "EFGHABCD".
                    bufdata = bufdata.Substring(4, 4) + bufdata.Substring(0, 4);  //32 bits互换           
                    HomeAndParameter_WriteData[3][i] = bufdata;
                }
                else
                {
                    // The flag stays raised only while the modal warning is shown. On failure the
                    // handler returns at once, so entries read earlier keep their new values but
                    // the controls are not refreshed.
                    GlobalVariable.IsStopTickEvent = true;
                    MessageBox.Show(GlobalVariable.MessageString[107] + errMsg, GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    GlobalVariable.IsStopTickEvent = false;
                    return;
                }
            }
            // The controls are refreshed only after every entry has been read successfully.
            Home_Matrix2Control();
            tb_Home_PA08.ForeColor = tb_Home_PA09.ForeColor = tb_Homebigdata_PE02.ForeColor = Color.Black;
        }
        /// <summary>
        /// Write 回零參數 
        /// </summary>
        private void but_WRITE3_Home_Click(object sender, EventArgs e)
        {
            if (GlobalVariable.AsyncResult != null && (GlobalVariable.AsyncResult.IsCompleted == false))
            {
                GlobalVariable.AsyncResult.AsyncWaitHandle.WaitOne();
            }
            // Pulls the edited control values into HomeAndParameter_WriteData[3] first, so the
            // device receives what the user sees.
            Home_Control2Matrix();
            for (int i = 0; i < HomeAndParameter_WriteData[2].Length; i++)
            {
                // The buffer holds six fixed ASCII header characters, then the value with its
                // halves swapped. For example, "12345678" is sent as "5678" followed by "1234".
                string data = HomeAndParameter_WriteData[3][i].PadLeft(8, '0');
                byte[] sendbuf = new byte[14];

                sendbuf[0] = (byte)'0';
                sendbuf[1] = (byte)'0';
                sendbuf[2] = (byte)'0';
                sendbuf[3] = (byte)'2';
                sendbuf[4] = (byte)'0';
                sendbuf[5] = (byte)'4';

                for (int k = 0; k < 4; k++)
                    sendbuf[k + 6] = (byte)data[4 + k];
                for (int k = 0; k < 4; k++)
                    sendbuf[k + 10] = (byte)data[k];


                int address1 = int.Parse(HomeAndParameter_WriteData[2][i].Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                int address2 = int.Parse(HomeAndParameter_WriteData[2][i].Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                string errMsg;
                if (Communication.PCtoDSP(address1, address2, ref sendbuf, 0, 8, out errMsg, false) == true)
                {
                    // Only this branch resets the text colours. The first failed entry stops the
                    // loop, and later entries are not sent.
                    tb_Home_PA08.ForeColor = tb_Home_PA09.ForeColor = tb_Homebigdata_PE02.ForeColor = Color.Black;
                }
                else
                {
                    GlobalVariable.IsStopTickEvent = true;
                    MessageBox.Show(GlobalVariable.MessageString[98] + errMsg, GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    GlobalVariable.IsStopTickEvent = false;
                    return;
                }
            }
        }
        #endregion


        /// <summary>
        /// 檢查Servo On Status
        /// </summary>
        private bool Check_ServoOnStatus()
        {
            // Reads four ASCII characters from address 2/0. Only the reply "0001" returns true.
            // The reply "0000", any other reply or a failed read returns false. The shared errMsg
            // field receives the error text.
            byte[] saveBuf = new byte[4];
            if (Communication.DSPtoPC(2, 0, ref saveBuf, 0, 4, out errMsg) == true)
            {
                if ((saveBuf[0] == 0x30) && (saveBuf[1] == 0x30) && (saveBuf[2] == 0x30) && (saveBuf[3] == 0x30))
                {
                    return false;
                }
                if ((saveBuf[0] == 0x30) && (saveBuf[1] == 0x30) && (saveBuf[2] == 0x30) && (saveBuf[3] == 0x31))
                {
                    return true;
                }
                else
                    return false;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 參數數值範圍檢查
        /// </summary>
        private void tb_Validating(object sender, CancelEventArgs e)
        {
            byte[] savebuf = new byte[4];

            string errMsg = "";

            // Refreshes GlobalVariable.PA43 from the device on every validation, as a 4-digit
            // decimal string. If the read fails, the old value stays.
            if (Communication.DSPtoPC(3, 84, ref savebuf, 0, 4, out errMsg, false) == true)
            {
                string str1 = System.Text.Encoding.ASCII.GetString(savebuf);
                int num = int.Parse(str1.Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
                GlobalVariable.PA43 = num.ToString().PadLeft(4, '0');
            }
            long[][] PR_Parameter_Limit = new long[2][];       //參數範圍定義
            PR_Parameter_Limit[0] = new long[]{	//參數最小值
                                1L, 0L, 1L,1L,1L,int.MinValue+1,int.MinValue+1,                         // PA03-09
                                1L,1L,int.MinValue+1,int.MinValue+1,int.MinValue+1,int.MinValue+1,int.MinValue+1,-629145600L   }; //PF84-90,PA45L,PA27
            PR_Parameter_Limit[1] = new long[]{	//參數最大值                              
                                65500L,32767L,6000L,67108864L, 67108864L,int.MaxValue,int.MaxValue, //PA03-09
                                2000L,500L,int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue,629145600L };  //PF84-90,PA45L,PA27


            // The TextBox Tag must hold an index from 0 to 14 into both limit arrays. For example,
            // Tag "1" allows 0..32767, so 40000 sets the range error and cancels.
            TextBox sender1 = sender as TextBox;
            int i = int.Parse(sender1.Tag as string);
            string message = "";
            long inValue;
            if (Int64.TryParse(sender1.Text, out inValue))
            {
                if (inValue < PR_Parameter_Limit[0][i] || inValue > PR_Parameter_Limit[1][i])
                {
                    message = GlobalVariable.MessageString[18];
                    errorProvider1.SetError(sender1, message);
                    // Setting Cancel keeps focus in the box until the value is corrected. A
                    // non-numeric entry is handled the same way below, with a different message.
                    e.Cancel = true;
                }
                else
                {
                    errorProvider1.SetError(sender1, "");
                }
            }
            else
            {
                message = GlobalVariable.MessageString[46];
                errorProvider1.SetError(sender1, message);
                e.Cancel = true;
            }
        }
        /// <summary>
        /// OpenFile - 打开文件按钮事件.
        /// </summary>
        private void tbOpenParameterFile_Click(object sender, EventArgs e)
        {
            openFileDialog.Filter = "Parameter File (*.par)|*.par";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string message;
                // When the file loads, its values replace allParameterValues, are spread into the
                // tables and controls, and the 63 PR images are redrawn.
                if (servoParameterHandler.OpenParameterFile(openFileDialog.FileName, out message) == true)
                {
                    allParameterValues = servoParameterHandler.GetAllParameterValues();
                    Parameterlist2PrModelist();
                    PR63_Imageshow();
                    // Expects the first 63 children of panel4 to be Buttons. Buttons showing image
                    // 0–9 get a trailing " *" marker, which tbWriteParameters_Click trims again
                    // after a download.
                    for (int i = 0; i < 63; i++)
                    {
                        Button c = panel4.Controls[i] as Button;
                        if (c.ImageIndex >= 0 && c.ImageIndex <= 9)
                        {
                            c.Text = c.Text + "           *";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// SaveFile - 保存文件按钮事件.
        /// </summary>
        private void tbSaveParameterFile_Click(object sender, EventArgs e)
        {
            // Flushes only the active tab's controls into the tables; the other tabs already hold
            // their values there. On tab 3, characters 3–4 of btn_typemode.Text give the 1-based
            // PR number, for example "05" selects index 4.
            switch (tab_MainPanel.SelectedIndex)
            {
                case 0:
                    Speedtime_Control2Matrix();
                    break;
                case 1:
                    Parameter_Control2Matrix();
                    break;
                case 2:
                    Home_Control2Matrix();
                    break;
                case 3:
                    int i = short.Parse(btn_typemode.Text.Substring(3, 2));
                    PR_32bitDecide_Control2Matrix(out strWRITEDATA, out strBIGDATA, out strTYPE, out strSwitchFigure, out strJumpPath);
                    PR64WriteData[0][i - 1] = strWRITEDATA;
                    PR64WriteData[1][i - 1] = strBIGDATA;
                    break;
            }
            if (parameterFileName == "")
            {
                // Suggests a default file name when no file has been opened or saved yet.
                saveFileDialog.FileName = "United";
            }
            saveFileDialog.Filter = "Parameter File (*.par)|*.par";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                string message;
                // Starts from the handler's full parameter set and overlays the PR-mode tables on
                // it, so parameters this form does not edit are saved unchanged.
                allParameterValues = servoParameterHandler.GetAllParameterValues();
                PrModelist2Parameterlist();
                if (!servoParameterHandler.SaveParameterFile(saveFileDialog.FileName, allParameterValues, out message))
                    MessageBox.Show(message, GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Inverse of Parameterlist2PrModelist. Hex table entries are stored back as decimal
        /// strings, for example "0000001F" becomes "31". Entries kept as plain strings are copied
        /// as they are.
        /// </summary>
        private void PrModelist2Parameterlist()
        {
            int i;
            // PR 1–48 occupy slots 2..97 of group 4 in pairs: slot 2*i holds the write data and
            // slot 2*i+1 the value. For example, PR 1 uses slots 2 and 3.
            for (i = 1; i <= 48; i++)
            {
                allParameterValues[4][2 * i] = PR64WriteData[0][i - 1];
                allParameterValues[4][(2 * i) + 1] = Convert.ToInt32(PR64WriteData[1][i - 1], 16).ToString();
            }
            // Entries 49–63 continue in group 5, slots 0..29.
            for (i = 0; i < 15; i++)
            {
                allParameterValues[5][2 * i] = PR64WriteData[0][48 + i];
                allParameterValues[5][(2 * i) + 1] = Convert.ToInt32(PR64WriteData[1][48 + i], 16).ToString();
            }
            // The three 16-entry speed/time rows map to group 5 slots 48..63, 64..79 and 32..47.
            for (i = 0; i <= 15; i++)
            {
                allParameterValues[5][48 + i] = tb_speedwrite_Text[0][i];
                allParameterValues[5][64 + i] = tb_speedwrite_Text[1][i];
                allParameterValues[5][32 + i] = tb_speedwrite_Text[2][i];
            }
            allParameterValues[0][5] = Convert.ToInt32(HomeAndParameter_WriteData[1][0], 16).ToString();
            allParameterValues[0][6] = Convert.ToInt32(HomeAndParameter_WriteData[1][1], 16).ToString();
            allParameterValues[5][85] = Convert.ToInt32(HomeAndParameter_WriteData[1][2], 16).ToString();
            allParameterValues[5][86] = Convert.ToInt32(HomeAndParameter_WriteData[1][3], 16).ToString();
            allParameterValues[5][80] = HomeAndParameter_WriteData[1][4];
            allParameterValues[5][82] = HomeAndParameter_WriteData[1][5];
            allParameterValues[5][83] = HomeAndParameter_WriteData[1][6];

            allParameterValues[0][3] = HomeAndParameter_WriteData[3][0];
            allParameterValues[0][7] = Convert.ToInt32(HomeAndParameter_WriteData[3][1], 16).ToString();
            allParameterValues[0][8] = Convert.ToInt32(HomeAndParameter_WriteData[3][2], 16).ToString();
            allParameterValues[4][0] = HomeAndParameter_WriteData[3][3];
            allParameterValues[4][1] = Convert.ToInt32(HomeAndParameter_WriteData[3][4], 16).ToString();
        }
        /// <summary>
        /// 讀取全部參數.
        /// </summary>
        private void tbReadAllParameter_Click(object sender, EventArgs e)
        {
            // Starts an asynchronous read. The result arrives in
            // servoParameterHandler_ParameterReadComplete, which clears this flag again, while
            // timer_CursorWait drives the wait cursor in the meantime.
            GlobalVariable.MainForm.ContinuingCommunicationFlag = true;
            timer_CursorWait.Enabled = true;

            servoParameterHandler.StartReadAllParameters();
        }

        /// <summary>
        /// 寫入全部參數
        /// </summary>
        private void tbWriteParameters_Click(object sender, EventArgs e)
        {
            if (GlobalVariable.AsyncResult != null && (GlobalVariable.AsyncResult.IsCompleted == false))
            {
                GlobalVariable.AsyncResult.AsyncWaitHandle.WaitOne();
            }
            #region PR 主控
            // Each tab writer reports and ends its own failures. Because they return nothing, this
            // method goes on to the PR loop in any case.
            btn_WRITE1speedtime_Click(sender, e);
            but_WRITE2_Parameter_Click(sender, e);
            but_WRITE3_Home_Click(sender, e);
            btn_WRITE4_writedata_Click(sender, e);
            //PR 主控
            int j;
            for (j = 1; j <= 63; j++)
            {
                string writedata = PR64WriteData[0][j - 1];
                // Re-formats the value as 8 uppercase hex digits, so indexing characters 0..7
                // below always works. For example, "ff" becomes "000000FF".
                string bigdata = int.Parse(PR64WriteData[1][j - 1], System.Globalization.NumberStyles.HexNumber).ToString("X8");
                byte[] saveBuf = new byte[14];
                saveBuf[0] = (byte)'0';
                saveBuf[1] = (byte)'0';
                saveBuf[2] = (byte)'0';
                saveBuf[3] = (byte)'2';
                saveBuf[4] = (byte)'0';
                saveBuf[5] = (byte)'4';
                int index;
                for (index = 0; index < 4; index++)
                    saveBuf[6 + index] = (byte)writedata[index + 4];
                for (index = 0; index < 4; index++)
                    saveBuf[10 + index] = (byte)writedata[index];
                // PR j goes to register block 7 + j/49 at offset 4*(j%49), with the value two
                // words further on. Worked: j = 1 gives 7/4, j = 48 gives 7/192, j = 49 gives 8/0,
                // j = 63 gives 8/56.
                int add1 = j / 49;
                int add2 = j % 49; //偏移量
                string errMsg;
                if (Communication.PCtoDSP(7 + add1, 4 * add2, ref saveBuf, 0, 8, out errMsg, false) == true)
                { }
                else
                {
                    GlobalVariable.IsStopTickEvent = true;
                    MessageBox.Show(GlobalVariable.MessageString[105] + j.ToString() + errMsg, GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    GlobalVariable.IsStopTickEvent = false;
                    return;
                }
                // The header is rebuilt and only the 8 data characters are replaced, so the same
                // buffer is reused for the second write.
                saveBuf[0] = (byte)'0';
                saveBuf[1] = (byte)'0';
                saveBuf[2] = (byte)'0';
                saveBuf[3] = (byte)'2';
                saveBuf[4] = (byte)'0';
                saveBuf[5] = (byte)'4';
                for (index = 0; index < 4; index++)
                    saveBuf[6 + index] = (byte)bigdata[index + 4];
                for (index = 0; index < 4; index++)
                    saveBuf[10 + index] = (byte)bigdata[index];
                if (Communication.PCtoDSP(7 + add1, 4 * add2 + 2, ref saveBuf, 0, 8, out errMsg, false) == false)
                {
                    GlobalVariable.IsStopTickEvent = true;
                    MessageBox.Show(GlobalVariable.MessageString[105] + j.ToString() + errMsg, GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    GlobalVariable.IsStopTickEvent = false;
                    return;
                }
            }
            #endregion
            #region 將所有書籤圖示移除           
            // Cuts the " *" markers added by tbOpenParameterFile_Click, keeping the first 11
            // characters of each marked button.
            for (int i = 0; i < 63; i++)
            {
                Button c = panel4.Controls[i] as Button;
                if (c.ImageIndex >= 0 && c.ImageIndex <= 9)
                {
                    c.Text = c.Text.Substring(0, 11);
                }
            }
            #endregion
            // This confirmation is reached only if every PR write succeeded.
            MessageBox.Show(GlobalVariable.MessageString[108], GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        /// <summary>
        /// NewFile - 创建文件按钮事件
        /// </summary>
        private void tbNewParameterFile_Click(object sender, EventArgs e)
        {
            // Yes saves first through the save button, No discards the current values, and Cancel
            // leaves everything unchanged.
            switch (MessageBox.Show(this, GlobalVariable.MessageString[20], GlobalVariable.MessageBoxTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Cancel:
                    return;
                case DialogResult.Yes:
                    tbSaveParameterFile.PerformClick();
                    break;
            }
            // Loads the handler's new-file values and then resets all 63 PR buttons to a zero
            // label, no image and Tag 0.
            allParameterValues = servoParameterHandler.GetNewParameterValues();
            Parameterlist2PrModelist();

            tb1_bigdata.Text = tb2_bigdata.Text = tb8_bigdata_panelADD.Text = tbA_bigdata.Text = "0";
            for (int i = 0; i < 63; i++)
            {
                Button c = panel4.Controls[i] as Button;
                c.Text = c.Text.Substring(0, 10) + "0";
                c.ImageKey = "(無)";
                c.Tag = (object)0;
            }
        }

        /// <summary>
        /// 参数换算整合  2012/12/29
        /// </summary>
        private void Parameterlist2PrModelist()
        {
            // PR64 PR_00 ~ PR_48
            int i;
            // PR 1–48 read pairs from group 4 slots 2..97. Values are turned from decimal into
            // 8-digit lowercase hex; negatives come out as two's complement. For example, 255
            // gives "000000ff" and -1 gives "ffffffff".
            for (i = 1; i < 49; i++)
            {
                PR64WriteData[0][i - 1] =
                       allParameterValues[4][2 * i].PadLeft(8, '0');
                PR64WriteData[1][i - 1] =
                       Convert.ToString(int.Parse(allParameterValues[4][(2 * i) + 1]), 16).PadLeft(8, '0');
            }
            // PR64 PR_49 ~ PR_61
            for (i = 0; i < 15; i++)
            {
                PR64WriteData[0][48 + i] =
                       allParameterValues[5][(2 * i)].PadLeft(8, '0');
                PR64WriteData[1][48 + i] =
                       Convert.ToString(int.Parse(allParameterValues[5][(2 * i) + 1]), 16).PadLeft(8, '0');
            }

            // PR64 PR_62 ~ PR_63
            for (i = 0; i <= 15; i++)
            {
                tb_speedwrite_Text[0][i] = allParameterValues[5][48 + i];
                tb_speedwrite_Text[1][i] = allParameterValues[5][64 + i];
                tb_speedwrite_Text[2][i] = allParameterValues[5][32 + i];
            }
            HomeAndParameter_WriteData[1][0] =
                          Convert.ToString(int.Parse(allParameterValues[0][5]), 16).PadLeft(8, '0');
            HomeAndParameter_WriteData[1][1] =
                Convert.ToString(int.Parse(allParameterValues[0][6]), 16).PadLeft(8, '0');
            HomeAndParameter_WriteData[1][2] =
                Convert.ToString(int.Parse(allParameterValues[5][85]), 16).PadLeft(8, '0');
            HomeAndParameter_WriteData[1][3] =
                Convert.ToString(int.Parse(allParameterValues[5][86]), 16).PadLeft(8, '0');
            HomeAndParameter_WriteData[1][4] =
                allParameterValues[5][80].PadLeft(8, '0');
            HomeAndParameter_WriteData[1][5] =
                allParameterValues[5][82].PadLeft(8, '0');
            HomeAndParameter_WriteData[1][6] =
                allParameterValues[5][83].PadLeft(8, '0');

            HomeAndParameter_WriteData[3][0] =
                allParameterValues[0][3].PadLeft(8, '0');
            HomeAndParameter_WriteData[3][1] =
                Convert.ToString(int.Parse(allParameterValues[0][7]), 16).PadLeft(8, '0');
            HomeAndParameter_WriteData[3][2] =
                Convert.ToString(int.Parse(allParameterValues[0][8]), 16).PadLeft(8, '0');
            HomeAndParameter_WriteData[3][3] =
                allParameterValues[4][0].PadLeft(8, '0');
            HomeAndParameter_WriteData[3][4] =
                Convert.ToString(int.Parse(allParameterValues[4][1]), 16).PadLeft(8, '0');
            // The tables must be complete before the four Matrix2Control calls redraw the tabs.
            // The PR tab shows the entry named by characters 3–4 of btn_typemode.Text.
            Speedtime_Matrix2Control();
            Parameter_Matrix2Control();
            Home_Matrix2Control();
            PR64_Matrix2Control(btn_typemode.Text.Substring(3, 2));
        }


        /// <summary>
        /// ParameterReadComplete - 读取全部参数完成响应事件
        /// </summary>
        private void servoParameterHandler_ParameterReadComplete(object sender, EventArgs e)
        {
            // Runs when the asynchronous read started by tbReadAllParameter_Click completes. It
            // reloads the tables and controls and resets every edited-value colour to black.
            allParameterValues = servoParameterHandler.GetAllParameterValues();
            Parameterlist2PrModelist();

            for (int i = 0; i < panel_48pen.Controls.Count; i++)
            {
                // Walks panel_48pen's Panels and recolours the first child control of each Label
                // found there.
                Control c1 = panel_48pen.Controls[i];
                if (c1 is Panel)
                {
                    for (int j = 0; j < c1.Controls.Count; j++)
                    {
                        Control c2 = c1.Controls[j];
                        if (c2 is Label)
                        {
                            c2.Controls[0].ForeColor = Color.Black;
                        }
                    }
                }
            }
            tb_PA06.ForeColor = tb_PA07.ForeColor = tb_PF86.ForeColor = tb_PF87.ForeColor = Color.Black;
            tb_Home_PA08.ForeColor = tb_Home_PA09.ForeColor = tb_Homebigdata_PE02.ForeColor = Color.Black;
            tb1_bigdata.ForeColor = tb2_bigdata.ForeColor = tb8_bigdata_panelADD.ForeColor = tbA_bigdata.ForeColor = Color.Black;
            PR63_Imageshow();
            // Ends the continuous-communication state set when the read started.
            GlobalVariable.MainForm.ContinuingCommunicationFlag = false;
        }
        /// <summary>
        /// ParameterWriteComplete - 写入全部参数完成响应事件
        /// </summary>
        private void servoParameterHandler_ParameterWriteComplete(object sender, EventArgs e)
        {
        }

        private void servoParameterHandler_ParameterCommunicationError(object sender, EventArgs e)
        {
            // Handles a failed asynchronous transfer by ending the wait cursor, its tip and its
            // timer.
            Tip_CursorWait.Hide(this);
            this.Cursor = Cursors.Default;
            timer_CursorWait.Stop();
        }
        /// <summary>
        ///  增加顯示當前pr
        /// </summary>
        private byte[] ReadCurrentPrPATH()
        {
            // Works together with UpdateCurrentPrPATH. A null return means the device read failed,
            // and the error text is left in the shared errMsg field for the message shown there.
            byte[] saveBuf = new byte[8];

            if (ck_showPATH.Checked)
            {
                if (Communication.DSPtoPC(0x08, 0xA2, ref saveBuf, 0, 8, out errMsg, false) == true)
                {
                    return saveBuf;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // When path display is off, returns ASCII '0' characters without touching the
                // device.
                for (int i = 0; i < saveBuf.Length; i++)
                    saveBuf[i] = (byte)'0';
                return saveBuf;
            }
        }

        private void UpdateCurrentPrPATH(byte[] saveBuf)
        {
            if (ck_showPATH.Checked)
            {
                if (saveBuf == null)
                {
                    GlobalVariable.IsStopTickEvent = true;
                    MessageBox.Show(GlobalVariable.MessageString[106] + errMsg, GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    GlobalVariable.IsStopTickEvent = false;


                    // Unchecking stops further reads after one failure, so the warning is not
                    // repeated.
                    ck_showPATH.Checked = false;
                    return;
                }
                string writedata = System.Text.Encoding.ASCII.GetString(saveBuf);

                // The first 4 ASCII hex characters become a decimal number padded to 5 digits, and
                // only its last two digits are shown. For example, "002A" gives 42, shown as "42",
                // and "0100" gives 256, shown as "56".
                string inputPathStr = int.Parse(writedata.Substring(0, 4), System.Globalization.NumberStyles.HexNumber).ToString().PadLeft(5, '0');
                lab_showPATH.Text = inputPathStr.Substring(inputPathStr.Length - 2, 2);
            }
            else
                lab_showPATH.Text = "0";
        }
        #region FunctionDlg的帮助文件
        /// <summary>
        /// Topic key that the FunctionForm base uses to open this dialog's help.
        /// </summary>
        protected override string Help_Path
        {
            get
            {
                return "servo_manual_control_PRmode";
            }
        }
        #endregion
        #endregion
    }
}
