/*
 * Converts between the PR-mode dialog's controls and strings of hex digits held in the shared
 * matrices, and moves those strings to and from the drive through Communication.DSPtoPC and
 * PCtoDSP. PR_32bitDecide_Control2Matrix packs one path entry into a command word and a position
 * word. The Parameter_ and Home_ pairs pack and unpack rows 1 and 3 of HomeAndParameter_WriteData.
 * Each click handler first waits for any pending GlobalVariable.AsyncResult. Each 32-bit value
 * travels as eight ASCII hex characters, low four before high four, and is swapped back on read. A
 * failed transfer shows a message while IsStopTickEvent is raised, and most handlers stop at the
 * first failure.
 */
#region Using Area
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Media;
#endregion

namespace GalvoNor.FunctionDlg
{
    internal partial class PrMode : FunctionForm
    {

        #region 建位元模式專屬副程式auto swith (字串格式 -> 矩陣值)
        /// <summary>
        /// Builds the eight-digit command word, the position word and two helper values for the
        /// path entry now shown, choosing the layout by the type character in cb_typechoose. Each
        /// combo box adds its SelectedIndex as one hex digit, so indexes 0 to 15 keep every digit
        /// one character wide. Check boxes are merged into one digit with weights 4, 2 and 1. A
        /// type that matches no case keeps the default command, the default mark and a switch
        /// figure of "0".
        /// </summary>
        private void PR_32bitDecide_Control2Matrix(out string strwritedata, out string bigdata,
                                                          out string type, out string switchfigure, out string jumpPath)
        {
            // The second character of the combo text is the type, so a text whose second character
            // is "3" takes the shared 2/3 branch. Text shorter than two characters makes Substring
            // throw.
            string typecho = cb_typechoose.Text.Substring(1, 1);
            string strToPen, strToACC, strToDEC, strToSPD, strToDLY;
            string strToCommand = "00000000"; //7的strToCommand不同
            string strToMark = "00000000";
            string strSwitchFigure = "0";//--> 0~9之交换格式 ff為不交換
            // Stays "0" except for type 7, which sets it to the selected jump target index.
            string jumppath = "0";

            int typeint, i;
            Control temp;
            RadioButton Radtemp;

            switch (typecho)
            {
                #region PR mode 0
                case "0":
                    strToCommand = "00000000";
                    strSwitchFigure = "ff";
                    break;
                #endregion

                #region PR mode 1
                case "1":

                    #region DI/DO及回應
                    // PPS has weight 4, option 2 weight 2 and option 1 weight 1, giving 0 to 7 as
                    // one lowercase hex digit. For example, PPS and option 1 checked give 5.
                    string strToDITrigMode = Convert.ToString((Convert.ToInt16(Radbtn1_opt3PPS.Checked) * 4) + Convert.ToInt16(Radbtn1_opt2YES.Checked) * 2 + Convert.ToInt16(Radbtn1_opt1YES.Checked), 16);
                    #endregion

                    #region 加減速及延遲時間
                    strToACC = cb1_16PenACC.SelectedIndex.ToString("X1");
                    strToDEC = cb1_16PenDEC.SelectedIndex.ToString("X1");
                    strToDLY = cb1_16PenDLY.SelectedIndex.ToString("X1");

                    #endregion

                    // From the left: two zeros, delay, a zero, decel, accel, trigger digit, type.
                    // For example, DLY 3, DEC 2, ACC 1 and trigger 5 give "00302151".
                    strToCommand = "00" + strToDLY + "0" + strToDEC + strToACC + strToDITrigMode + typecho;
                    // The decimal text is turned into hex. A negative value comes out as
                    // eight-digit two's complement (-1 gives "ffffffff"), and non-numeric text
                    // throws FormatException.
                    strToMark = System.Convert.ToString(int.Parse(tb1_bigdata.Text), 16);
                    // A decimal string from 0 to 3: option 2 has weight 2 and option 1 weight 1.
                    strSwitchFigure = ((2 * Convert.ToInt16(Radbtn1_opt2YES.Checked)) + Convert.ToInt16(Radbtn1_opt1YES.Checked)).ToString();
                    break;
                #endregion
                #region PR mode 2 3
                case "2": //Absulute
                case "3": //relative

                    // Stays 0 if no radio button in panel10 is checked.
                    typeint = 0;

                    //由第幾個drive加第幾個encoder
                    for (i = 0; i < panel10.Controls.Count; i++)
                    {
                        temp = panel10.Controls[i]; Radtemp = temp as RadioButton;
                        // The checked button's text gives two digits, combined as first*2+second,
                        // so a text starting "11" gives 3. If several are checked, the last one in
                        // control order wins.
                        if (Radtemp.Checked)
                            typeint = (short.Parse(Radtemp.Text.Substring(0, 1)) * 2) + short.Parse(Radtemp.Text.Substring(1, 1));
                    }

                    #region 速度及延遲時間(加減速10ms精度因使用硬體程式)

                    // One hex digit per selected index for acceleration, deceleration, speed and
                    // delay.
                    strToACC = cb2_16PenACC.SelectedIndex.ToString("X1");
                    strToDEC = cb2_16PenDEC.SelectedIndex.ToString("X1");
                    strToSPD = cb2_16PenSPD.SelectedIndex.ToString("X1");
                    strToDLY = cb2_16PenDLY.SelectedIndex.ToString("X1");
                    #endregion

                    #region DI/DO及回應
                    // typeint takes the upper two bits (weight 4) and the two option flags the
                    // lower two. So typeint 3 with both options checked gives 15, written "F".
                    string strToImDOtype = ((typeint * 4) + (Convert.ToInt16(Radbtn2_opt2YES.Checked) * 2) + (Convert.ToInt16(Radbtn2_opt1YES.Checked))).ToString("X1");
                    #endregion

                    #region 位置
                    // The position goes from decimal text to hex, the same way as in type 1.
                    strToMark = System.Convert.ToString(int.Parse(tb2_bigdata.Text), 16);
                    #endregion

                    // From the left: two zeros, delay, speed, decel, accel, combined DO digit,
                    // type. For example, DLY 1, SPD 4, DEC 2, ACC 2, DO digit F and type 3 give
                    // "001422F3".
                    strToCommand = "00" + strToDLY + strToSPD + strToDEC + strToACC + strToImDOtype + typecho;

                    #region 位置指令交換設定
                    // Absolute uses option 2 at weight 4 plus option 1, giving 0, 1, 4 or 5.
                    // Relative adds 2, giving 2, 3, 6 or 7, so the two types never share a value.
                    if (typecho == "2")
                        strSwitchFigure = ((System.Convert.ToInt16(Radbtn2_opt2YES.Checked) * 4) + Convert.ToInt16(Radbtn2_opt1YES.Checked)).ToString();
                    else if (typecho == "3")
                        strSwitchFigure = ((System.Convert.ToInt16(Radbtn2_opt2YES.Checked) * 4) + Convert.ToInt16(Radbtn2_opt1YES.Checked) + 2).ToString();
                    #endregion

                    break;
                #endregion
                #region PR mode 7
                case "7":

                    #region DI/DO及回應
                    // The speed mode digit is 1 when option 1 is checked, else 0.
                    string strTo7_SpeedMode = Convert.ToInt16(Radbtn7_opt1YES.Checked).ToString("X1");
                    #endregion
                    #region 延遲時間
                    strToDLY = cb7_16PenDLY.SelectedIndex.ToString("X1");
                    #endregion

                    // From the left: two zeros, delay, three zeros, speed-mode digit, type. For
                    // example, DLY 2 and speed mode 1 give "00200017".
                    strToCommand = "00" + strToDLY + "000" + strTo7_SpeedMode + typecho;

                    // The mark is the selected jump target index in lowercase hex, so index 20
                    // gives "14".
                    strToMark = System.Convert.ToString(cb7_bigdata.SelectedIndex, 16);
                    // Yields 8 or 9, values that no other case here produces.
                    strSwitchFigure = (8 + Convert.ToInt16(Radbtn7_opt1YES.Checked)).ToString();

                    #region 跳點編號
                    // The same index in decimal, so index 20 stays "20".
                    jumppath = cb7_bigdata.SelectedIndex.ToString();
                    #endregion

                    break;
                #endregion
                #region PR mode 8
                case "8":

                    #region DI/DO及回應
                    // The three probe flags, weighted 4, 2 and 1, in one hex digit.
                    string strToProbeType = Convert.ToString(Convert.ToInt16(Radbtn8_opt3YES.Checked) * 4 + Convert.ToInt16(Radbtn8_opt2YES.Checked) * 2 + Convert.ToInt16(Radbtn8_opt1YES.Checked), 16);
                    #endregion

                    #region port 和指令

                    string strToInput1Type = cb_type8_number.Text;
                    // The group is stored one-based, so index 0 becomes "1".
                    string strToGroupStatus = (cb_type8_group.SelectedIndex + 1).ToString("X1");
                    #endregion

                    #region 延遲時間及位置模式判斷
                    strToDLY = cb8_16PenDLY.SelectedIndex.ToString("X1");
                    // The mark mode index times 4: index 0 gives "0" and index 1 gives "4". Only
                    // these two strings are handled below; any other value leaves the mark at its
                    // default.
                    string strToMarkMode = (cb8_bigdata.SelectedIndex * 0x4).ToString("X1");
                    #endregion


                    // The type 8 layout has no ACC, DEC or speed digits. Instead it carries the
                    // input number text and group+1, then the delay and mark mode below the top
                    // "0". cb_type8_number.Text is the two-digit item number, so the word has
                    // eight digits.
                    strToCommand = "0" + strToMarkMode + strToDLY + strToGroupStatus + strToInput1Type + strToProbeType + typecho;
                    #region 位置指令交換設定
                    // A value from 0 to 3: option 2 has weight 2 and option 1 weight 1.
                    strSwitchFigure = ((Convert.ToInt16(Radbtn8_opt2YES.Checked)) * 2 + Convert.ToInt16(Radbtn8_opt1YES.Checked)).ToString();
                    #endregion
                    // Mode "0" takes the position from the decimal text box.
                    if (strToMarkMode == "0")
                    {
                        strToMark = System.Convert.ToString(int.Parse(tb8_bigdata_panelADD.Text), 16);
                    }
                    else if (strToMarkMode == "4")
                    {
                        // Mode "4" joins the one-based group and the number text as decimal and
                        // reads them as one number. For example, group index 1 and number "05"
                        // give "205", stored as "cd".
                        strToMark = ((cb_type8_group_panelADD.SelectedIndex+1).ToString()) + cb_type8_number_panelADD.Text;
                        strToMark=System.Convert.ToString(int.Parse(strToMark), 16);
                        
                    }
                    break;
                #endregion
                #region PR mode A
                case "A":

                    // Stays 0 when no radio button in panel17 is checked. Otherwise it is the
                    // first character of the checked button's text.
                    typeint = 0;

                    for (i = 0; i < panel17.Controls.Count; i++)
                    {
                        temp = panel17.Controls[i]; Radtemp = temp as RadioButton;
                        if (Radtemp.Checked)
                            typeint = short.Parse(Radtemp.Text.Substring(0, 1));
                    }

                    #region 速度及延遲時間(加減速10ms精度因使用硬體程式)

                    strToACC = cbA_16PenACC.SelectedIndex.ToString("X1");
                    strToDEC = cbA_16PenDEC.SelectedIndex.ToString("X1");
                    strToSPD = cbA_16PenSPD.SelectedIndex.ToString("X1");
                    strToDLY = cbA_16PenDLY.SelectedIndex.ToString("X1");
                    #endregion

                    #region DI/DO及回應
                    // The same combination as types 2 and 3: typeint at weight 4, option 2 at
                    // weight 2, option 1 at weight 1.
                    string strToImDOtypePA = ((typeint * 4) + (Convert.ToInt16(RadbtnA_opt2YES.Checked) * 2) + (Convert.ToInt16(RadbtnA_opt1YES.Checked))).ToString("X1");
                    #endregion

                    #region 停止型態
                    // Stop mode digit: option 5 at weight 4 plus option 4_1 at weight 1, giving 0,
                    // 1, 4 or 5.
                    string strSP_Mode = (Convert.ToInt16(RadbtnA_opt5YES.Checked) * 4 + Convert.ToInt16(RadbtnA_opt4_1.Checked)).ToString("X1");
                    #endregion

                    #region 位置
                    strToMark = System.Convert.ToString(int.Parse(tbA_bigdata.Text), 16);
                    #endregion

                    // From the left: zero, stop mode, delay, speed, decel, accel, DO digit, type
                    // "A". Unlike types 2 and 3, the second digit is the stop mode.
                    strToCommand = "0" + strSP_Mode + strToDLY + strToSPD + strToDEC + strToACC + strToImDOtypePA + typecho;

                    #region 位置指令交換設定
                    // A value from 0 to 7: option 2 has weight 4, option 5 weight 2 and option 1
                    // weight 1.
                    strSwitchFigure = ((4 * Convert.ToInt16(RadbtnA_opt2YES.Checked)) + 2 * (Convert.ToInt16(RadbtnA_opt5YES.Checked)) + Convert.ToInt16(RadbtnA_opt1YES.Checked)).ToString();
                    #endregion
                    break;
                #endregion
            }
            //回傳值
            strwritedata = strToCommand;
            // Only the mark is padded to eight digits; the command gets its length from its fixed
            // layout. Convert.ToString gives lowercase hex while X1 gives uppercase, and the later
            // hex parses accept both.
            bigdata = strToMark.PadLeft(8, '0');
            type = typecho;
            switchfigure = strSwitchFigure;
            jumpPath = jumppath;

        }
        #endregion

        #region Parameter control -> matrix

        #region Parameter_Control2Matrix
        /// <summary>
        /// Fills row 1 of HomeAndParameter_WriteData from the parameter controls, one string per
        /// register. Row 0 holds the matching addresses, which the read and write handlers use.
        /// </summary>
        private void Parameter_Control2Matrix()
        {
            // Entries 0 to 3 are decimal text turned into unpadded hex. The write handler pads
            // them to eight characters.
            HomeAndParameter_WriteData[1][0] = System.Convert.ToString(int.Parse(tb_PA06.Text), 16);
            HomeAndParameter_WriteData[1][1] = System.Convert.ToString(int.Parse(tb_PA07.Text), 16);
            HomeAndParameter_WriteData[1][2] = System.Convert.ToString(int.Parse(tb_PF86.Text), 16);
            HomeAndParameter_WriteData[1][3] = System.Convert.ToString(int.Parse(tb_PF87.Text), 16);

            string PL_ACCchage = System.Convert.ToString(cb_PL_ACC.SelectedIndex, 16);
            string NL_ACCchage = System.Convert.ToString(cb_NL_ACC.SelectedIndex, 16);
            string SPL_ACCchage = System.Convert.ToString(cb_SPL_ACC.SelectedIndex, 16);
            string SNL_ACCchage = System.Convert.ToString(cb_SNL_ACC.SelectedIndex, 16);
            string OFV_ACCchage = System.Convert.ToString(cb_OVF_ACC.SelectedIndex, 16);
            string STP_ACCchage = System.Convert.ToString(cb_STP_ACC.SelectedIndex, 16);

            // Eight digits, right to left: PL, NL, SPL, SNL, zero, OVF, zero, STP. These match
            // positions 7, 6, 5, 4, 2 and 0 read back by Parameter_Matrix2Control. For example, PL
            // 1, NL 2, SPL 3, SNL 4, OVF 5 and STP 6 give "60504321".
            HomeAndParameter_WriteData[1][4] = STP_ACCchage + "0" + OFV_ACCchage + "0" + SNL_ACCchage + SPL_ACCchage + NL_ACCchage + PL_ACCchage;

            string EV1_ONchage = System.Convert.ToString(cb_EV1_ON.SelectedIndex, 16);
            string EV2_ONchage = System.Convert.ToString(cb_EV2_ON.SelectedIndex, 16);
            string EV3_ONchage = System.Convert.ToString(cb_EV3_ON.SelectedIndex, 16);
            string EV4_ONchage = System.Convert.ToString(cb_EV4_ON.SelectedIndex, 16);

            // After padding, EV1 is the last character and EV4 the fifth. For example, EV1 to EV4
            // indexes of 1, 2, 3 and 4 give "00004321".
            HomeAndParameter_WriteData[1][5] = (EV4_ONchage + EV3_ONchage + EV2_ONchage + EV1_ONchage).PadLeft(8, '0');

            string EV1_OFFchage = System.Convert.ToString(cb_EV1_OFF.SelectedIndex, 16);
            string EV2_OFFchage = System.Convert.ToString(cb_EV2_OFF.SelectedIndex, 16);
            string EV3_OFFchage = System.Convert.ToString(cb_EV3_OFF.SelectedIndex, 16);
            string EV4_OFFchage = System.Convert.ToString(cb_EV4_OFF.SelectedIndex, 16);
            HomeAndParameter_WriteData[1][6] = (EV4_OFFchage + EV3_OFFchage + EV2_OFFchage + EV1_OFFchage).PadLeft(8, '0');
        }
        #endregion

        #region Parameter_Matrix2Control
        /// <summary>
        /// Reverses Parameter_Control2Matrix. Entries 4 to 6 must hold at least eight characters,
        /// or Substring throws.
        /// </summary>
        private void Parameter_Matrix2Control()
        {
            // Turns hex back into decimal text. An eight-digit value with the top bit set, such as
            // "FFFFFFFF", parses to a negative int (-1).
            tb_PA06.Text = int.Parse(HomeAndParameter_WriteData[1][0], NumberStyles.HexNumber).ToString();
            tb_PA07.Text = int.Parse(HomeAndParameter_WriteData[1][1], NumberStyles.HexNumber).ToString();
            tb_PF86.Text = int.Parse(HomeAndParameter_WriteData[1][2], NumberStyles.HexNumber).ToString();
            tb_PF87.Text = int.Parse(HomeAndParameter_WriteData[1][3], NumberStyles.HexNumber).ToString();

            // Each combo index comes from one hex digit at the position Parameter_Control2Matrix
            // wrote it to. Positions 1 and 3 hold the zero fillers and are not read.
            cb_PL_ACC.SelectedIndex = int.Parse(HomeAndParameter_WriteData[1][4].Substring(7, 1), NumberStyles.HexNumber);
            cb_NL_ACC.SelectedIndex = int.Parse(HomeAndParameter_WriteData[1][4].Substring(6, 1), NumberStyles.HexNumber);
            cb_SPL_ACC.SelectedIndex = int.Parse(HomeAndParameter_WriteData[1][4].Substring(5, 1), NumberStyles.HexNumber);
            cb_SNL_ACC.SelectedIndex = int.Parse(HomeAndParameter_WriteData[1][4].Substring(4, 1), NumberStyles.HexNumber);
            cb_OVF_ACC.SelectedIndex = int.Parse(HomeAndParameter_WriteData[1][4].Substring(2, 1), NumberStyles.HexNumber);
            cb_STP_ACC.SelectedIndex = int.Parse(HomeAndParameter_WriteData[1][4].Substring(0, 1), NumberStyles.HexNumber);

            cb_EV1_ON.SelectedIndex = int.Parse(HomeAndParameter_WriteData[1][5].Substring(7, 1), NumberStyles.HexNumber);
            cb_EV2_ON.SelectedIndex = int.Parse(HomeAndParameter_WriteData[1][5].Substring(6, 1), NumberStyles.HexNumber);
            cb_EV3_ON.SelectedIndex = int.Parse(HomeAndParameter_WriteData[1][5].Substring(5, 1), NumberStyles.HexNumber);
            cb_EV4_ON.SelectedIndex = int.Parse(HomeAndParameter_WriteData[1][5].Substring(4, 1), NumberStyles.HexNumber);

            cb_EV1_OFF.SelectedIndex = int.Parse(HomeAndParameter_WriteData[1][6].Substring(7, 1), NumberStyles.HexNumber);
            cb_EV2_OFF.SelectedIndex = int.Parse(HomeAndParameter_WriteData[1][6].Substring(6, 1), NumberStyles.HexNumber);
            cb_EV3_OFF.SelectedIndex = int.Parse(HomeAndParameter_WriteData[1][6].Substring(5, 1), NumberStyles.HexNumber);
            cb_EV4_OFF.SelectedIndex = int.Parse(HomeAndParameter_WriteData[1][6].Substring(4, 1), NumberStyles.HexNumber);

        }
        #endregion
        #endregion

        #region Home control -> matrix
        /// <summary>
        /// Fills row 3 of HomeAndParameter_WriteData from the homing controls, in the layout that
        /// Home_Matrix2Control reads back.
        /// </summary>
        private void Home_Control2Matrix()
        {
            string PA04_Xchage, PA04_Ychage;
            string PA04_Zchage;
            PA04_Xchage = cb_homePA04_X.SelectedIndex.ToString();
            PA04_Ychage = cb_homePA04_Y.SelectedIndex.ToString();
            PA04_Zchage = cb_homePA04_Z.SelectedIndex.ToString();
            // Writes the three indexes as decimal digits Z, Y, X and left-pads them, so X sits at
            // position 7, Y at 6 and Z at 5. Indexes 0 to 9 keep one character each; for example,
            // X 1, Y 2 and Z 0 give "00000021".
            HomeAndParameter_WriteData[3][0] = (PA04_Zchage + PA04_Ychage + PA04_Xchage).PadLeft(8, '0');

            // Decimal text to unpadded hex, as in the parameter row.
            HomeAndParameter_WriteData[3][1] = System.Convert.ToString(int.Parse(tb_Home_PA08.Text), 16);
            HomeAndParameter_WriteData[3][2] = System.Convert.ToString(int.Parse(tb_Home_PA09.Text), 16);
            string PRichg, ACCchg, DECchg, DLYchg, Trigchg;
            // Only the PR index takes two hex digits, which allows indexes up to 255; for example,
            // 12 becomes "0c".
            PRichg = System.Convert.ToString(cb_Home_PRi.SelectedIndex, 16).PadLeft(2, '0');
            ACCchg = System.Convert.ToString(cb_Home_ACC.SelectedIndex, 16);
            DECchg = System.Convert.ToString(cb_Home_DEC.SelectedIndex, 16);
            DLYchg = System.Convert.ToString(cb_Home_DLY.SelectedIndex, 16);
            // "1" when rb_HomeStart is checked, else "0".
            Trigchg = System.Convert.ToString(Convert.ToInt16(rb_HomeStart.Checked));
            // From the left: start flag, zero, delay, zero, decel, accel, two PR digits. For
            // example, start checked, DLY 3, DEC 2, ACC 1 and PR 12 give "1030210c".
            HomeAndParameter_WriteData[3][3] = Trigchg + "0" + DLYchg + "0" + DECchg + ACCchg + PRichg;

            HomeAndParameter_WriteData[3][4] = System.Convert.ToString(int.Parse(tb_Homebigdata_PE02.Text), 16);

        }
        #endregion

        #region Home control <- matrix
        /// <summary>
        /// Unpacks row 3 into the homing controls using the character positions from
        /// Home_Control2Matrix. Entries 0 and 3 must hold eight characters.
        /// </summary>
        private void Home_Matrix2Control()
        {
            cb_homePA04_X.SelectedIndex = int.Parse(HomeAndParameter_WriteData[3][0].Substring(7, 1), System.Globalization.NumberStyles.HexNumber);
            cb_homePA04_Y.SelectedIndex = int.Parse(HomeAndParameter_WriteData[3][0].Substring(6, 1), System.Globalization.NumberStyles.HexNumber);
            cb_homePA04_Z.SelectedIndex = int.Parse(HomeAndParameter_WriteData[3][0].Substring(5, 1), System.Globalization.NumberStyles.HexNumber);
            tb_Home_PA08.Text = int.Parse(HomeAndParameter_WriteData[3][1], System.Globalization.NumberStyles.HexNumber).ToString();
            tb_Home_PA09.Text = int.Parse(HomeAndParameter_WriteData[3][2], System.Globalization.NumberStyles.HexNumber).ToString();
            // The two-digit PR field at positions 6 and 7 is parsed as one hex number.
            cb_Home_PRi.SelectedIndex = int.Parse(HomeAndParameter_WriteData[3][3].Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
            cb_Home_ACC.SelectedIndex = int.Parse(HomeAndParameter_WriteData[3][3].Substring(5, 1), System.Globalization.NumberStyles.HexNumber);
            cb_Home_DEC.SelectedIndex = int.Parse(HomeAndParameter_WriteData[3][3].Substring(4, 1), System.Globalization.NumberStyles.HexNumber);
            cb_Home_DLY.SelectedIndex = int.Parse(HomeAndParameter_WriteData[3][3].Substring(2, 1), System.Globalization.NumberStyles.HexNumber);
            int startFlag = int.Parse(HomeAndParameter_WriteData[3][3].Substring(0, 1), System.Globalization.NumberStyles.HexNumber);

            // Any start digit other than 1 selects the stop button.
            if (startFlag == 1)
            {
                rb_HomeStart.Checked = true;
            }
            else
            { rb_homeStop.Checked = true; }
            tb_Homebigdata_PE02.Text = int.Parse(HomeAndParameter_WriteData[3][4].ToString(), System.Globalization.NumberStyles.HexNumber).ToString();

        }
        #endregion

        #region Speedtime read and write events
        /// <summary>
        /// Reads each register listed in tb_speedwrite_Offset into its text box, then calls
        /// Speedtime_Control2Matrix.
        /// </summary>
        private void but_READ1_speedtime_Click(object sender, System.EventArgs e)
        {

            // If an earlier asynchronous operation is still running, this blocks the UI thread on
            // its wait handle until it finishes, so the transfers below do not overlap it. The
            // other handlers begin with the same wait.
            if (GlobalVariable.AsyncResult != null)
                if (!GlobalVariable.AsyncResult.IsCompleted)
                    GlobalVariable.AsyncResult.AsyncWaitHandle.WaitOne();




            string strECMessage; byte[] bReadData = new byte[8];
            int i;

            for (i = 0; i < tb_speedwrite.Length; i++)
            {
                // Uses group 8 with offset tb_speedwrite_Offset[i]. The eight bytes read back are
                // decoded as ASCII hex characters.
                if (Communication.DSPtoPC(8, (int)tb_speedwrite_Offset[i], ref bReadData, 0, 8, out strECMessage, false))
                {
                    string strTemp; strTemp = System.Text.Encoding.ASCII.GetString(bReadData);
                    // The first four characters are the low half and the last four the high half,
                    // so they are swapped into normal order. For example, "1170" + "0001" becomes
                    // "00011170", which is 70000.
                    strTemp = strTemp.Substring(4, 4) + strTemp.Substring(0, 4);

                    tb_speedwrite[i].Text = "";
                    // Clearing the box and forcing a repaint before the new value is set means the
                    // box is redrawn empty, even when the value has not changed.
                    tb_speedwrite[i].Refresh();
                    tb_speedwrite[i].Text = int.Parse(strTemp, System.Globalization.NumberStyles.HexNumber).ToString();
                    tb_speedwrite[i].ForeColor = Color.Black;
                }
                else
                {
                    // The flag is raised only while the modal message box is open. Returning here
                    // leaves earlier boxes updated and later ones untouched, and skips
                    // Speedtime_Control2Matrix.
                    GlobalVariable.IsStopTickEvent = true;
                    MessageBox.Show(GlobalVariable.MessageString[103] + strECMessage,
                                    GlobalVariable.MessageBoxTitle,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    GlobalVariable.IsStopTickEvent = false;
                    return;
                }
            }
            Speedtime_Control2Matrix();
        }

        private void btn_WRITE1speedtime_Click(object sender, System.EventArgs e)
        {
            if (GlobalVariable.AsyncResult != null)
                if (!GlobalVariable.AsyncResult.IsCompleted)
                    GlobalVariable.AsyncResult.AsyncWaitHandle.WaitOne();


            string strECMessage;
            byte[] bDataToServo;
            int i;

            #region 表格轉換成數值(32bit)
            // The array is sized by the box count, but the two loops below index boxes 0 to 47
            // directly, so at least 48 boxes are needed.
            string[] strRegisterData = new string[tb_speedwrite.Length];

            for (i = 0; i < 32; i++)
            {
                // Boxes 0 to 31 hold integers. X8 gives eight uppercase hex digits, with negative
                // values in two's complement.
                strRegisterData[i] = int.Parse(tb_speedwrite[i].Text).ToString("X8");
            }
            for (i = 32; i < 48; i++)
            {
                // Boxes 32 to 47 may hold decimals, and the cast to int drops the fraction toward
                // zero, so "12.7" is sent as 12.
                strRegisterData[i] = ((int)Decimal.Parse(tb_speedwrite[i].Text)).ToString("X8");
            }
            #endregion

            #region 網路通訊Write
            for (i = 0; i < tb_speedwrite.Length; i++)
            {
                // Each frame is 14 bytes: a fixed six-byte prefix, then the low four hex
                // characters, then the high four. For example, "00011170" is sent as "1170"
                // followed by "0001".
                bDataToServo = new byte[14];
                bDataToServo[0] = 48; bDataToServo[1] = 48;
                bDataToServo[2] = 48; bDataToServo[3] = 50;
                bDataToServo[4] = 48; bDataToServo[5] = 52;
                for (int j = 0; j < 4; j++)
                {
                    bDataToServo[j + 6] = (byte)strRegisterData[i][j + 4];
                }
                for (int j = 0; j < 4; j++)
                {
                    bDataToServo[j + 10] = (byte)strRegisterData[i][j];
                }
                // Writes to group 8 at the same offset the read handler uses for this box.
                if (Communication.PCtoDSP(8, (int)tb_speedwrite_Offset[i], ref bDataToServo, 0, 8, out strECMessage, false))
                {
                    tb_speedwrite[i].ForeColor = Color.Black;
                }
                else
                {
                    // As in the read handler, the first failure stops the loop. Boxes already
                    // written stay black and the matrix is not refreshed.
                    GlobalVariable.IsStopTickEvent = true;
                    MessageBox.Show(GlobalVariable.MessageString[104] + strECMessage,
                                    GlobalVariable.MessageBoxTitle,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    GlobalVariable.IsStopTickEvent = false;
                    return;
                }
            }
            #endregion

            Speedtime_Control2Matrix();
        }


        #endregion

        #region  PR64 Read/Write+matrix交換
        /// <summary>
        /// Reads the command and position words of the path entry chosen by btn_typemode into
        /// PR64WriteData, shows them in the two labels and reloads the entry's controls.
        /// </summary>
        private void btn_READ4_Click(object sender, System.EventArgs e)
        {
            if (GlobalVariable.AsyncResult != null)
                if (!GlobalVariable.AsyncResult.IsCompleted)
                    GlobalVariable.AsyncResult.AsyncWaitHandle.WaitOne();


            string strECMessage;
            // The entry number is the two characters at positions 3 and 4 of the button text, so
            // "05" gives 5. It must be at least 1, because it indexes PR64WriteData at pr64int -
            // 1.
            int pr64int = (System.Convert.ToInt16(btn_typemode.Text.Substring(3, 2)));
            // Stores the current controls' encoding in the form's shared str fields. The values
            // read below go into PR64WriteData instead.
            PR_32bitDecide_Control2Matrix(out strWRITEDATA, out strBIGDATA, out strTYPE, out strSwitchFigure, out strJumpPath);

            // Entries are split into blocks of 49: the block number is added to group 7, and the
            // remainder picks four offsets per entry. For example, entry 5 uses group 7 with
            // offsets 20 and 22, and entry 50 uses group 8 with offsets 4 and 6.
            int cycle = pr64int / 49;
            int cyc1 = pr64int % 49;

            #region 網路通訊Write

            byte[] bReadData = new byte[8];
            if (Communication.DSPtoPC((7 + cycle), (cyc1 * 4) + 0, ref bReadData, 0, 8, out strECMessage, false))
            {
                string RegisterHexValue; RegisterHexValue = System.Text.Encoding.ASCII.GetString(bReadData);
                // Swapped from low-then-high into normal order, as in the speed read.
                RegisterHexValue = RegisterHexValue.Substring(4, 4) + RegisterHexValue.Substring(0, 4);

                PR64WriteData[0][pr64int - 1] = RegisterHexValue;
                // The label keeps its first five characters as a caption and shows the command
                // word in hex after "0x".
                lab_PE03.Text = lab_PE03.Text.Substring(0, 5) + "0x" + RegisterHexValue;
            }
            else
            {
                GlobalVariable.IsStopTickEvent = true;
                MessageBox.Show(GlobalVariable.MessageString[105] + pr64int.ToString() + strECMessage,
                                GlobalVariable.MessageBoxTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                GlobalVariable.IsStopTickEvent = false;
                return;
            }

            // Offset +2 holds the position word of the same entry.
            if (Communication.DSPtoPC((7 + cycle), (cyc1 * 4) + 2, ref bReadData, 0, 8, out strECMessage, false))
            {
                string RegisterHexValue; RegisterHexValue = System.Text.Encoding.ASCII.GetString(bReadData);
                RegisterHexValue = RegisterHexValue.Substring(4, 4) + RegisterHexValue.Substring(0, 4);

                PR64WriteData[1][pr64int - 1] = RegisterHexValue;
                // The position is shown in decimal, so a word with the top bit set prints as
                // negative.
                lab_PE04.Text = lab_PE04.Text.Substring(0, 5) + int.Parse(RegisterHexValue, System.Globalization.NumberStyles.HexNumber).ToString();
                // EntryMatchesDrive is set only after the position word has been read as well.
                EntryMatchesDrive = true;
            }
            #endregion


            // Runs even when the position read failed, with no message shown; the controls are
            // then reloaded from whatever PR64WriteData already held.
            PR64_Matrix2Control(btn_typemode.Text.Substring(3, 2));

            // Every type's position box turns black.
            tb1_bigdata.ForeColor = tb2_bigdata.ForeColor = tb8_bigdata_panelADD.ForeColor = tbA_bigdata.ForeColor = Color.Black;
        }

        /// <summary>
        /// Encodes the current controls, stores the result in PR64WriteData, and writes the command
        /// word and then the position word to the entry's two registers.
        /// </summary>
        private void btn_WRITE4_writedata_Click(object sender, System.EventArgs e)
        {
            if (GlobalVariable.AsyncResult != null)
                if (!GlobalVariable.AsyncResult.IsCompleted)
                    GlobalVariable.AsyncResult.AsyncWaitHandle.WaitOne();



            string strECMessage; byte[] bDataToServo;

            int pr64int = (System.Convert.ToInt16(btn_typemode.Text.Substring(3, 2)));
            PR_32bitDecide_Control2Matrix(out strWRITEDATA, out strBIGDATA, out strTYPE, out strSwitchFigure, out strJumpPath);

            #region 參數暫存
            // The matrix is updated before sending, so it holds the new values even if the write
            // then fails.
            PR64WriteData[0][pr64int - 1] = strWRITEDATA;
            PR64WriteData[1][pr64int - 1] = strBIGDATA;
            #endregion



            #region 網路通訊Write

            // Sends the command word as built. Characters 0 to 7 must exist, which each type
            // layout provides when every field is one digit (two for type 8's number text).
            string writedata, bigdata; writedata = PR64WriteData[0][pr64int - 1];
            // Parsing and reformatting gives eight uppercase digits; for example, "ffffff9c"
            // (-100) becomes "FFFFFF9C".
            bigdata = (int.Parse(PR64WriteData[1][pr64int - 1], System.Globalization.NumberStyles.HexNumber)).ToString("X8");

            bDataToServo = new byte[14];
            bDataToServo[0] = 48; bDataToServo[1] = 48;
            bDataToServo[2] = 48; bDataToServo[3] = 50;
            bDataToServo[4] = 48; bDataToServo[5] = 52;
            for (int j = 0; j < 4; j++)
            {
                bDataToServo[j + 6] = (byte)writedata[j + 4];
            }
            for (int j = 0; j < 4; j++)
            {
                bDataToServo[j + 10] = (byte)writedata[j];
            }
            // The same block and offset arithmetic as in the read handler.
            int cycle = pr64int / 49;
            int cyc1 = pr64int % 49;

            // The command word goes to offset +0.
            if (Communication.PCtoDSP((7 + cycle), (cyc1 * 4) + 0, ref bDataToServo, 0, 8, out strECMessage, false))
            {
                tb1_bigdata.ForeColor = tb2_bigdata.ForeColor = tb8_bigdata_panelADD.ForeColor = tbA_bigdata.ForeColor = Color.Black;
                lab_PE03.Text = lab_PE03.Text.Substring(0, 5) + "0x" + writedata;
            }
            else
            {
                GlobalVariable.IsStopTickEvent = true;
                MessageBox.Show(GlobalVariable.MessageString[105] + pr64int.ToString() + strECMessage,
                                GlobalVariable.MessageBoxTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                GlobalVariable.IsStopTickEvent = false;
                // Returning here means the position word is not written after a failed command
                // write.
                return;
            }

            // The buffer is reused: the prefix is rewritten and every data byte is overwritten
            // with the position characters.
            bDataToServo[0] = 48; bDataToServo[1] = 48;
            bDataToServo[2] = 48; bDataToServo[3] = 50;
            bDataToServo[4] = 48; bDataToServo[5] = 52;
            for (int j = 0; j < 4; j++)
            {
                bDataToServo[j + 6] = (byte)bigdata[j + 4];
            }
            for (int j = 0; j < 4; j++)
            {
                bDataToServo[j + 10] = (byte)bigdata[j];
            }
            // The position word goes to offset +2, and only its success sets EntryMatchesDrive.
            if (Communication.PCtoDSP((7 + cycle), (cyc1 * 4) + 2, ref bDataToServo, 0, 8, out strECMessage, false))
            {
                // Shows the position in decimal, so "FFFFFF9C" appears as -100.
                lab_PE04.Text = lab_PE04.Text.Substring(0, 5) + int.Parse(bigdata, System.Globalization.NumberStyles.HexNumber).ToString();
                EntryMatchesDrive = true;
            }
            else
            {
                GlobalVariable.IsStopTickEvent = true;
                MessageBox.Show(GlobalVariable.MessageString[105] + pr64int.ToString() + strECMessage,
                                GlobalVariable.MessageBoxTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                GlobalVariable.IsStopTickEvent = false;
            }
            #endregion

        }


        private void ck_showPATH_Read_CheckedChanged(object sender, System.EventArgs e)
        {

        }

        #endregion

        #region PR path 停止/連續
        /// <summary>
        /// Writes a fixed 14-byte frame to group 8, offset 162, the same register the run button
        /// writes.
        /// </summary>
        private void btn_stopPATH_Write_Click(object sender, System.EventArgs e)
        {
            if (GlobalVariable.AsyncResult != null)
                if (!GlobalVariable.AsyncResult.IsCompleted)
                    GlobalVariable.AsyncResult.AsyncWaitHandle.WaitOne();


            string strECMessage;
            byte[] bDataToServo = new byte[14];

            #region 網路通訊Write
            bDataToServo[0] = 48; bDataToServo[1] = 48;
            bDataToServo[2] = 48; bDataToServo[3] = 50;
            bDataToServo[4] = 48; bDataToServo[5] = 52;
            bDataToServo[6] = 48; bDataToServo[7] = 51; bDataToServo[8] = 69;
            bDataToServo[9] = 56; bDataToServo[10] = 48; bDataToServo[11] = 48;
            bDataToServo[12] = 48; bDataToServo[13] = 48;

            // Success needs no action; only a failure is reported.
            if (Communication.PCtoDSP(8, 162, ref bDataToServo, 0, 8, out strECMessage, false))
            {
            }
            else
            {
                GlobalVariable.IsStopTickEvent = true;
                MessageBox.Show(GlobalVariable.MessageString[106] + strECMessage,
                                GlobalVariable.MessageBoxTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                GlobalVariable.IsStopTickEvent = false;
            }
            #endregion

        }

        /// <summary>
        /// Writes the path number from tB_runPATH to group 8, offset 162.
        /// </summary>
        private void btn_runPATH_Write_Click(object sender, System.EventArgs e)
        {
            if (GlobalVariable.AsyncResult != null)
                if (!GlobalVariable.AsyncResult.IsCompleted)
                    GlobalVariable.AsyncResult.AsyncWaitHandle.WaitOne();


            string strECMessage;
            byte[] bDataToServo = new byte[14];

            #region 網路通訊Write
            bDataToServo[0] = 48; bDataToServo[1] = 48;
            bDataToServo[2] = 48; bDataToServo[3] = 50;
            bDataToServo[4] = 48; bDataToServo[5] = 52;
            // Decimal text becomes four hex digits placed as the low half; for example, 12 gives
            // "000C". Only four characters are copied, so the number should lie between 0 and
            // 65535.
            string aa = (int.Parse(tB_runPATH.Text)).ToString("X4");
            for (int i = 0; i < 4; i++)
            {
                bDataToServo[i + 6] = (byte)aa[i];
            }
            // The high half is four fixed bytes.
            bDataToServo[10] = 48; bDataToServo[11] = 48;
            bDataToServo[12] = 48; bDataToServo[13] = 48;

            if (Communication.PCtoDSP(8, 162, ref bDataToServo, 0, 8, out strECMessage, false))
            {
            }
            else
            {
                GlobalVariable.IsStopTickEvent = true;
                MessageBox.Show(GlobalVariable.MessageString[106] + strECMessage,
                                GlobalVariable.MessageBoxTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                GlobalVariable.IsStopTickEvent = false;
            }
            #endregion

        }
        #endregion

        #region Parameter control read and write events
        /// <summary>
        /// Packs the parameter controls into row 1, then writes each entry to the register whose
        /// address sits at the same index in row 0.
        /// </summary>
        private void but_WRITE2_Parameter_Click(object sender, System.EventArgs e)
        {
            if (GlobalVariable.AsyncResult != null)
                if (!GlobalVariable.AsyncResult.IsCompleted)
                    GlobalVariable.AsyncResult.AsyncWaitHandle.WaitOne();


            string strECMessage;
            Parameter_Control2Matrix();

            // Row 0's length sets how many entries are sent, so row 1 must have at least as many.
            for (int i = 0; i < HomeAndParameter_WriteData[0].Length; i++)
            {
                // Entry 1 is skipped while Check_ServoOnStatus returns true. Entries 2 and 3 are
                // skipped when their limit check box is cleared.
                if (Check_ServoOnStatus() && i == 1)
                {
                    continue;
                }
                if (ck_Plimit.Checked == false && i == 2)
                {
                    continue;
                }
                else if (ck_Nlimit.Checked == false && i == 3)
                {
                    continue;
                }
                else
                {
                    // Pads the unpadded hex of entries 0 to 3 to eight characters before splitting
                    // it into low and high halves.
                    string data = HomeAndParameter_WriteData[1][i].PadLeft(8, '0');

                    byte[] bDataToServo = new byte[14];
                    bDataToServo[0] = 48; bDataToServo[1] = 48;
                    bDataToServo[2] = 48; bDataToServo[3] = 50;
                    bDataToServo[4] = 48; bDataToServo[5] = 52;
                    for (int j = 0; j < 4; j++)
                    {
                        bDataToServo[j + 6] = (byte)data[j + 4];
                    }
                    for (int j = 0; j < 4; j++)
                    {
                        bDataToServo[j + 10] = (byte)data[j];
                    }

                    #region 網路通訊Write
                    // Characters 2-3 and 4-5 of the row 0 entry give the group and the offset in
                    // hex. For example, an entry whose characters 2 to 5 are "0306" goes to group
                    // 3, offset 6.
                    int address1 = int.Parse(HomeAndParameter_WriteData[0][i].Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                    int address2 = int.Parse(HomeAndParameter_WriteData[0][i].Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

                    if (Communication.PCtoDSP(address1, address2, ref bDataToServo, 0, 8, out strECMessage, false))
                    {
                        // Any successful entry turns all four boxes black, even when the entry
                        // written belongs to none of them.
                        tb_PA06.ForeColor = tb_PA07.ForeColor = tb_PF86.ForeColor = tb_PF87.ForeColor = Color.Black;
                    }
                    else
                    {
                        // A failure stops the loop, so later entries are not sent.
                        GlobalVariable.IsStopTickEvent = true;
                        MessageBox.Show(GlobalVariable.MessageString[107] + strECMessage,
                                        GlobalVariable.MessageBoxTitle,
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        GlobalVariable.IsStopTickEvent = false;
                        return;
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Reads every register listed in row 0 into row 1, then unpacks row 1 into the controls.
        /// </summary>
        private void but_READ2_Parameter_Click(object sender, System.EventArgs e)
        {
            if (GlobalVariable.AsyncResult != null)
                if (!GlobalVariable.AsyncResult.IsCompleted)
                    GlobalVariable.AsyncResult.AsyncWaitHandle.WaitOne();


            string strECMessage;

            for (int i = 0; i < HomeAndParameter_WriteData[0].Length; i++)
            {
                byte[] bReadData = new byte[8];
                int j, k;
                #region 數位訊號轉換及網路通訊Write
                j = int.Parse(HomeAndParameter_WriteData[0][i].Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                k = int.Parse(HomeAndParameter_WriteData[0][i].Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

                #region 網路通訊Write

                if (Communication.DSPtoPC(j, k, ref bReadData, 0, 8, out strECMessage, false))
                {
                    string strTemp; strTemp = System.Text.Encoding.ASCII.GetString(bReadData);
                    // Swapped into normal order as in the other reads, giving the eight characters
                    // Parameter_Matrix2Control expects.
                    strTemp = strTemp.Substring(4, 4) + strTemp.Substring(0, 4);
                    HomeAndParameter_WriteData[1][i] = strTemp;
                }
                else
                {
                    GlobalVariable.IsStopTickEvent = true;
                    MessageBox.Show(GlobalVariable.MessageString[107] + strECMessage,
                                    GlobalVariable.MessageBoxTitle,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    GlobalVariable.IsStopTickEvent = false;
                    // Returning skips Parameter_Matrix2Control, so row 1 holds the entries already
                    // read while the controls still show the old values.
                    return;
                }
                #endregion
                #endregion
            }
            Parameter_Matrix2Control();
            tb_PA06.ForeColor = tb_PA07.ForeColor = tb_PF86.ForeColor = tb_PF87.ForeColor = Color.Black;

        }
        #endregion
    }
}
