/*
 * Event handlers for the PR mode form: the left menu buttons open collapsible panels and the
 * matching main tab, and the PR entry buttons load one entry of PR64WriteData into the
 * type-specific controls. Values move between the in-memory matrices and the controls in both
 * directions. The *_Matrix2Control methods fill controls from the data, while leaving the
 * parameter or home panel, or changing the PR shown in btn_typemode, writes control values back.
 * btn_typemode.Text ("PR#nn" plus a language suffix), curPRi_btnText and CurrentFocus together
 * track which PR entry is shown. The up/down buttons and the division window read that state.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using EUClass;

namespace GalvoNor.FunctionDlg
{
    internal partial class PrMode : FunctionForm
    {
        /// <summary>
        /// Finds which btn_Left entry raised the click and uses its position as the index into
        /// panel_Left, tabpage_MainPanel and panelfocus. Indices 1 to 3 first reload their page
        /// from the matrices, with index 3 using the two PR digits of btn_typemode.Text; for
        /// example "PR#05  TYPE Settings" gives "05". The panel is then toggled, so a second click
        /// collapses it while its tab stays selected.
        /// </summary>
        private void btn_Left_Click(object sender, EventArgs e)
        {
            for (int indexNumber = 0; indexNumber < btn_Left.Length; indexNumber++)
            {
                if (btn_Left[indexNumber] == sender)
                {
                    Initial_add16penACC(indexNumber);

                    if (indexNumber == 1)
                        Parameter_Matrix2Control();
                    else if (indexNumber == 2)
                        Home_Matrix2Control();
                    else if (indexNumber == 3)
                        PR64_Matrix2Control(btn_typemode.Text.Substring(3, 2));

                    panel_Left[indexNumber].Visible = !panel_Left[indexNumber].Visible;
                    tab_MainPanel.SelectedTab = tabpage_MainPanel[indexNumber];
                    panelfocus[indexNumber].Focus();
                }
            }
            // Restacks the menu: Convert.ToInt16 turns each panel's Visible flag into 1 or 0. With
            // panel1 shown, it sits at btn_homeSet.Bottom and btn_OtherParaSet moves down by
            // panel1.Height. With panel1 hidden, its Top becomes 0 and the button sits right under
            // btn_homeSet. Each step reads the Bottom of the button placed just before it, so the
            // order of these lines matters.
            panel1.Top = (Convert.ToInt16(panel1.Visible)) * btn_homeSet.Bottom;
            btn_OtherParaSet.Top = btn_homeSet.Bottom + (Convert.ToInt16(panel1.Visible)) * panel1.Height;
            panel2.Top = (Convert.ToInt16(panel2.Visible)) * btn_OtherParaSet.Bottom;
            btn_SpeedSet.Top = btn_OtherParaSet.Bottom + (Convert.ToInt16(panel2.Visible)) * panel2.Height;
            panel3.Top = (Convert.ToInt16(panel3.Visible)) * btn_SpeedSet.Bottom;
            btn_Pr64.Top = btn_SpeedSet.Bottom + (Convert.ToInt16(panel3.Visible)) * panel3.Height;
            panel4.Top = (Convert.ToInt16(panel4.Visible)) * btn_Pr64.Bottom;
        }

        /// <summary>
        /// Handles the smaller menu buttons. Each button's Tag must hold the main tab index as a
        /// decimal string. The button's position in bt_smallleft, not its Tag, decides whether a
        /// sub-button is also clicked.
        /// </summary>
        private void btn_small_left_Click(object sender, EventArgs e)
        {
            Button[] bt_smallleft = { btn_left11, btn_left12, btn_left13, btn_left21, btn_left22, btn_left23, btn_left24, btn_left31, btn_left32, btn_left33 };
            foreach (Button smalleft in bt_smallleft)
            {
                if (smalleft == sender)
                {
                    Button smallLeftBtn = sender as Button;
                    int indexNumber = int.Parse((string)smallLeftBtn.Tag);

                    // Index 1 and 2 reload the parameter or home controls from the matrices before
                    // the tab is shown, as in btn_Left_Click.
                    Initial_add16penACC(indexNumber);

                    if (indexNumber == 1)
                        Parameter_Matrix2Control();
                    else if (indexNumber == 2)
                        Home_Matrix2Control();
                   
                    tab_MainPanel.SelectedTab = tabpage_MainPanel[indexNumber];
                    panelfocus[indexNumber].Focus();

                    // Only the first three buttons of the list (btn_left11, btn_left12,
                    // btn_left13) go on to click a sub-button. PerformClick runs that button's
                    // Click handlers as if the user had clicked it.
                    int i = Array.IndexOf(bt_smallleft, smalleft);
                    switch (i)
                    {
                        case 0:
                            btn_accelerateTime.PerformClick();
                            break;
                        case 1:
                            btn_delayTime.PerformClick();
                            break;
                        case 2:
                            btn_interSpeedSet.PerformClick();
                            break;
                    }
                }
            }
        }

        #region --- 執行位置控制 ---

        private void cb_typechoose_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo index maps to a tab page: 0 to 3 are types 0 to 3, with types 2 and 3
            // sharing tabPage_TYPE2, then 4 is type 7, 5 is type 8 and 6 is type A.
            // PR64_Matrix2Control uses the same order when it sets cb_typechoose.
            tabpage_PR64 = new TabPage[] { tabPage_TYPE0, tabPage_TYPE1, tabPage_TYPE2, tabPage_TYPE2, tabPage_TYPE7, tabPage_TYPE8, tabPage_TYPEA };
            tab_PR64.SelectedTab = tabpage_PR64[cb_typechoose.SelectedIndex];
        }

        private void btnPRi_showTabPR64_Click(object sender, EventArgs e)
        {
            tab_MainPanel.SelectedTab = tabMainPage3;

            // The old button text is saved before btn_typemode.Text changes, so
            // Remember_PR64WriteData_btnTextChanged can still tell which entry was shown before.
            curPRi_btnText = btn_typemode.Text;
            // The two-digit PR number is cut from sender.ToString() at a fixed offset, so it
            // depends on the sender's type name and text layout. short.Parse below expects two
            // decimal digits there.
            string sentbutton = sender.ToString().Substring(28, 2);
            string languagesetting1 = "  TYPE路徑型式";
            string languagesetting2 = "  TYPE路径型式";
            string languagesetting3 = "  TYPE Settings";
            string languagesetting = "";

            // Only zh-TW, zh-CN and en-US pick a suffix; any other setting leaves the suffix empty
            // and the text is just "PR#nn".
            string currentculture = Properties.Settings.Default.CurrentLanguage.Trim();
            if (currentculture == "zh-TW")
                languagesetting = languagesetting1;
            else if (currentculture == "zh-CN")
                languagesetting = languagesetting2;
            else if (currentculture == "en-US")
                languagesetting = languagesetting3;

            // A new PR number, or a change of language suffix, rewrites btn_typemode and the
            // parameter labels. Reselecting the same entry only reloads the controls.
            if (curPRi_btnText != "PR#" + sentbutton + languagesetting)
            {
                btn_typemode.Text = "PR#" + sentbutton + languagesetting;

                short curSent = short.Parse(sentbutton);
                // Labels name the parameter pair that holds this entry. For entries 1 to 48 the
                // pair is PE(2n+1) and PE(2n+2), so PR#05 gives PE11 and PE12 and PR#48 gives PE97
                // and PE98. Entries above 48 wrap to PF: PR#49 gives PF01 and PF02, and PR#63
                // gives PF29 and PF30.
                if (curSent > 48)
                {
                    lab_PE03.Text = "PF" + ((curSent % 48) * 2 - 1).ToString().PadLeft(2, '0') + ":";
                    lab_PE04.Text = "PF" + ((curSent % 48) * 2).ToString().PadLeft(2, '0') + ":";
                }
                else
                {
                    lab_PE03.Text = "PE" + (curSent * 2 - 1 + 2).ToString().PadLeft(2, '0') + ":";
                    lab_PE04.Text = "PE" + (curSent * 2 + 2).ToString().PadLeft(2, '0') + ":";
                }

                Initial_add16penACC(3);
                PR64_Matrix2Control(sentbutton);
            }
            else
            {
                Initial_add16penACC(3);
                PR64_Matrix2Control(sentbutton);
            }

            // CurrentFocus keeps the 1-based PR number; btn_PR64up_Click, but_PR64down_Click and
            // btn_division_Click start from it.
            CurrentFocus = int.Parse(sentbutton);
        }

        private void Remember_PR64WriteData_btnTextChanged(object sender, EventArgs e)
        {
            // countfoucsindex is the 0-based index of the entry shown before the change, taken
            // from curPRi_btnText. CurrentFocus and curPRi_btnText then move to the new entry.
            int countfoucsindex = short.Parse(curPRi_btnText.Substring(3, 2)) - 1;
            CurrentFocus = int.Parse(btn_typemode.Text.Substring(3, 2));
            curPRi_btnText = btn_typemode.Text;

            // Reads the current control values for the entry that is being left. The data word and
            // the big data are stored into PR64WriteData at that entry's index.
            PR_32bitDecide_Control2Matrix(out strWRITEDATA, out strBIGDATA, out strTYPE, out strSwitchFigure, out strJumpPath);
            // The previous strings are kept so the label can show a change marker only when either
            // word really differs.
            string tmepData1 = PR64WriteData[0][countfoucsindex];
            string tmepData2 = PR64WriteData[1][countfoucsindex];

            PR64WriteData[0][countfoucsindex] = strWRITEDATA;
            PR64WriteData[1][countfoucsindex] = strBIGDATA;

            // Assumes panel4 holds the entry buttons in PR order, so control n-1 is the button for
            // PR n. The first 10 characters of its text are kept and the type character follows
            // them.
            Button entryButton = panel4.Controls[countfoucsindex] as Button;
            // Type 0 and a raised EntryMatchesDrive rewrite the label without the change marker;
            // EntryMatchesDrive is consumed once.
            if (strTYPE == "0")
                entryButton.Text = entryButton.Text.Substring(0, 10) + strTYPE;
            else if (EntryMatchesDrive)
            {
                entryButton.Text = entryButton.Text.Substring(0, 10) + strTYPE;
                EntryMatchesDrive = false;
            }
            else
            {
                // The asterisk is padded with more spaces for larger font settings, likely to keep
                // it at a fixed visual place. Unchanged data, or a font setting other than
                // Regular, Small or Big, leaves the label as it was.
                if (tmepData1 != PR64WriteData[0][countfoucsindex] || tmepData2 != PR64WriteData[1][countfoucsindex])
                    if (Properties.Settings.Default.CurrentFont == "Regular")
                        entryButton.Text = entryButton.Text.Substring(0, 10) + strTYPE + "           *";
                    else if (Properties.Settings.Default.CurrentFont == "Small")
                        entryButton.Text = entryButton.Text.Substring(0, 10) + strTYPE + "                *";
                    else if (Properties.Settings.Default.CurrentFont == "Big")
                        entryButton.Text = entryButton.Text.Substring(0, 10) + strTYPE + "                    *";
            }

            // The button's Tag gets strJumpPath on every save.
            entryButton.Tag = strJumpPath;
            entryButton.Refresh();
            

            // Digits "0" to "9" become the same ImageIndex, and "ff" switches to the "(無)" image
            // key. Any other value leaves the image as it was.
            switch (strSwitchFigure)
            {
                case "0":
                    entryButton.ImageIndex = 0;
                    break;
                case "1":
                    entryButton.ImageIndex = 1;
                    break;
                case "2":
                    entryButton.ImageIndex = 2;
                    break;
                case "3":
                    entryButton.ImageIndex = 3;
                    break;
                case "4":
                    entryButton.ImageIndex = 4;
                    break;
                case "5":
                    entryButton.ImageIndex = 5;
                    break;
                case "6":
                    entryButton.ImageIndex = 6;
                    break;
                case "7":
                    entryButton.ImageIndex = 7;
                    break;
                case "8":
                    entryButton.ImageIndex = 8;
                    break;
                case "9":
                    entryButton.ImageIndex = 9;
                    break;
                case "ff":
                    entryButton.ImageKey = "(無)";
                    break;
            }
        }
        #endregion

        #region --- 軟體限制行程 ---
        /// <summary>
        /// Any edit turns the box's text red; btn_Degree2pulse_Click sets tb_degree back to black
        /// after a successful conversion.
        /// </summary>
        private void ColorChange_TextChanged(object sender, EventArgs e)
        {
            TextBox tmp = sender as TextBox;
            tmp.ForeColor = Color.Red;
        }
        #endregion

        #region --- Type 8 ---
        /// <summary>
        /// Rebuilds the number list for the chosen group as two-digit strings "01" up to
        /// GroupNumber[group]. PR64_Matrix2Control looks for its two hex digits in this list, so
        /// the zero padding must match. Group 0 also gets 39, 40, 42 and 43, and group 1 drops 23.
        /// For example, if GroupNumber[1] were 30, the list would be 01 to 30 without 23. The first
        /// item is then selected.
        /// </summary>
        private void cb_type8_group_SelectedIndexChanged(object sender, EventArgs e)
        {
            int groupIndex = cb_type8_group.SelectedIndex;

            cb_type8_number.Items.Clear();
            for (int i = 1; i <= GroupNumber[groupIndex]; i++)
            {
                cb_type8_number.Items.Add(i.ToString().PadLeft(2, '0'));
            }

            if (groupIndex == 0)
            {
                cb_type8_number.Items.Add("39");
                cb_type8_number.Items.Add("40");
                cb_type8_number.Items.Add("42");
                cb_type8_number.Items.Add("43");
            }
            if (groupIndex == 1)
            {
                cb_type8_number.Items.Remove("23");
            }

            cb_type8_number.SelectedIndex = 0;
        }

        /// <summary>
        /// Same list rules as cb_type8_group_SelectedIndexChanged, applied to the group and number
        /// pair used for the type 8 big-data value.
        /// </summary>
        private void cb_type8_group_panelADD_SelectedIndexChanged(object sender, EventArgs e)
        {
            int groupIndex = cb_type8_group_panelADD.SelectedIndex;

            cb_type8_number_panelADD.Items.Clear();
            for (int i = 1; i <= GroupNumber[groupIndex]; i++)
            {
                cb_type8_number_panelADD.Items.Add(i.ToString().PadLeft(2, '0'));
            }

            if (groupIndex == 0)
            {
                cb_type8_number_panelADD.Items.Add("39");
                cb_type8_number_panelADD.Items.Add("40");
                cb_type8_number_panelADD.Items.Add("42");
                cb_type8_number_panelADD.Items.Add("43");
            }
            if (groupIndex == 1)
            {
                cb_type8_number_panelADD.Items.Remove("23");
            }

            cb_type8_number_panelADD.SelectedIndex = 0;
        }

        /// <summary>
        /// Index 0 means the big data is a plain number typed into tb8_bigdata_panelADD. Any other
        /// index hides the box and shows the group and number combos, moved to fixed Left positions
        /// 3 and 83. PR64_Matrix2Control selects this index from digit 1 of the data word divided
        /// by 4.
        /// </summary>
        private void cb8_bigdata_SelectedIndexChanged(object sender, EventArgs e)
        {
            int fNum = cb8_bigdata.SelectedIndex;
            if (fNum == 0)
            {
                tb8_bigdata_panelADD.Visible = true;
                cb_type8_group_panelADD.Visible = cb_type8_number_panelADD.Visible = false;
            }
            else
            {
                tb8_bigdata_panelADD.Visible = false;
                cb_type8_group_panelADD.Visible = cb_type8_number_panelADD.Visible = true;
                cb_type8_group_panelADD.Left = 3;
                cb_type8_number_panelADD.Left = 83;
            }            
        }
        #endregion

        #region --- 軟體正負限制行程設定 ---
        private void ck_Plimit_CheckedChanged(object sender, EventArgs e)
        {
            // The positive limit value can only be edited while its check box is ticked.
            tb_PF86.Enabled = ck_Plimit.Checked;
        }

        private void ck_Nlimit_CheckedChanged(object sender, EventArgs e)
        {
            // Same rule for the negative limit value.
            tb_PF87.Enabled = ck_Nlimit.Checked;
        }
        #endregion

        #region --- 離開PA00, PA04面版時，自動進行矩陣轉換 ---
        private void panel_Parameter_Leave(object sender, EventArgs e)
        {
            // Writing back on Leave is the counterpart of the Parameter_Matrix2Control call in
            // btn_Left_Click, so edits reach the matrix before another page is loaded.
            Parameter_Control2Matrix();
        }

        private void panel_Home_Leave(object sender, EventArgs e)
        {
            Home_Control2Matrix();
        }

        private void cb_homePA04_X_SelectedIndexChanged(object sender, EventArgs e)
        {
            // X choices 4, 5 and 8 clear and disable Y. Any other choice enables Y and resets it
            // to its first item, so a Y choice made earlier is lost whenever X changes.
            if (cb_homePA04_X.SelectedIndex == 4 || cb_homePA04_X.SelectedIndex == 5 || cb_homePA04_X.SelectedIndex == 8)
            {
                cb_homePA04_Y.Text = "";
                cb_homePA04_Y.Enabled = false;
            }
            else
            {
                cb_homePA04_Y.Enabled = true;
                cb_homePA04_Y.SelectedIndex = 0;
            }

            // In the same way, X choices 0 and 1 clear and disable Z; other choices enable Z and
            // reset it to its first item.
            if (cb_homePA04_X.SelectedIndex == 0 || cb_homePA04_X.SelectedIndex == 1)
            {
                cb_homePA04_Z.Text = "";
                cb_homePA04_Z.Enabled = false;
            }
            else
            {
                cb_homePA04_Z.Enabled = true;
                cb_homePA04_Z.SelectedIndex = 0;
            }
        }

        private void cb_homePA04_Y_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        #endregion

        #region --- FORM GotFocus() ---
        /// <summary>
        /// Accepts only backspace (8), the minus sign (45) and the digits 0 to 9. Any other key is
        /// marked handled, so the text box does not insert it.
        /// </summary>
        private void NumberOnly_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 8) return; //BackSpace
            if (e.KeyChar == 45) return; //Minus

            if (e.KeyChar >= '0' && e.KeyChar <= '9') return;

            e.Handled = true;
        }
        #endregion

        #region --- PR64 operation ---
        /// <summary>
        /// Rebuilds the label and icon of the first 63 entry buttons from PR64WriteData. Digit 7 of
        /// each data word is the type and digit 6 the option bits. One hex digit always pads to
        /// four binary characters, so Substring(2,1) is bit 1 and Substring(3,1) is bit 0.
        /// </summary>
        public void PR63_Imageshow()
        {
            for (int i = 0; i < 63; i++)//PR63
            {
                Button entryButton = panel4.Controls[i] as Button;
                string strSWITCH = PR64WriteData[0][i].Substring(7, 1);
                entryButton.Text = entryButton.Text.Substring(0, 10) + strSWITCH;
                int intOPT = int.Parse(PR64WriteData[0][i].Substring(6, 1), System.Globalization.NumberStyles.HexNumber);
                // Worked values for option 0xB (binary 1011, bit1 = 1, bit0 = 1): type 1 and type
                // 8 give 1*2+1 = 3, type 2 gives 1*4+1 = 5, type 3 gives 7 and type 7 gives 1+8 =
                // 9. Types other than those listed leave the image unchanged.
                switch (strSWITCH)
                {
                    case "0":
                        entryButton.ImageKey = "(無)";
                        break;
                    case "1":
                        entryButton.ImageIndex =
                            int.Parse(Convert.ToString(intOPT, 2).PadLeft(4, '0').Substring(2, 1)) * 2 +
                            int.Parse(Convert.ToString(intOPT, 2).PadLeft(4, '0').Substring(3, 1));
                        break;
                    case "2":
                        entryButton.ImageIndex =
                            int.Parse(Convert.ToString(intOPT, 2).PadLeft(4, '0').Substring(2, 1)) * 4 +
                            int.Parse(Convert.ToString(intOPT, 2).PadLeft(4, '0').Substring(3, 1));
                        break;
                    case "3":
                        entryButton.ImageIndex =
                            int.Parse(Convert.ToString(intOPT, 2).PadLeft(4, '0').Substring(2, 1)) * 4 +
                            int.Parse(Convert.ToString(intOPT, 2).PadLeft(4, '0').Substring(3, 1)) + 2;
                        break;
                    case "7":
                        entryButton.ImageIndex =
                            int.Parse(Convert.ToString(intOPT, 2).PadLeft(4, '0').Substring(3, 1)) + 8;
                        // Type 7 entries store their big data, as an int, in the button's Tag.
                        entryButton.Tag = int.Parse(PR64WriteData[1][i], System.Globalization.NumberStyles.HexNumber);
                        break;
                    case "8":
                        entryButton.ImageIndex =
                          int.Parse(Convert.ToString(intOPT, 2).PadLeft(4, '0').Substring(2, 1)) * 2 +
                          int.Parse(Convert.ToString(intOPT, 2).PadLeft(4, '0').Substring(3, 1));
                        break;
                    case "A":
                        int imageValue =
                             int.Parse(Convert.ToString(intOPT, 2).PadLeft(4, '0').Substring(2, 1)) * 4 +
                             int.Parse(Convert.ToString(intOPT, 2).PadLeft(4, '0').Substring(3, 1));
                        // Type A adds 2 for each 4 in digit 1 of the data word, read as a decimal
                        // digit; for example digit 4 with option 0xB gives 5+2 = 7.
                        imageValue = imageValue + (int.Parse(PR64WriteData[0][i].Substring(1, 1)) / 4) * 2;
                        entryButton.ImageIndex = imageValue;
                        break;
                }
            }
        }

        private void btn_PR64up_Click(object sender, EventArgs e)
        {
            // Moves one entry up and clamps at 1. The entry button is then clicked and focused, so
            // its own Click handlers load that entry.
            if (CurrentFocus > 1)
                CurrentFocus = CurrentFocus - 1;
            else if (CurrentFocus <= 1)
                CurrentFocus = 1;
            else if (CurrentFocus >= 63)
                CurrentFocus = 63;
            Control entryControl = panel4.Controls[CurrentFocus - 1];
            if (entryControl is Button)
            {
                Button entryButton = entryControl as Button;
                entryButton.PerformClick();
                entryButton.Focus();
            }
        }

        private void but_PR64down_Click(object sender, EventArgs e)
        {
            // Moves one entry down within 1 to 63; for example 62 becomes 63, 63 stays 63 and 0 or
            // less becomes 1. The button at index CurrentFocus-1 is then clicked like a user
            // click.
            if (0 < CurrentFocus && CurrentFocus < 63)
                CurrentFocus = CurrentFocus + 1;
            else if (CurrentFocus <= 0)
                CurrentFocus = 1;
            else if (CurrentFocus >= 63)
                CurrentFocus = 63;
            Control entryControl = panel4.Controls[CurrentFocus - 1];
            if (entryControl is Button)
            {
                Button entryButton = entryControl as Button;
                entryButton.PerformClick();
                entryButton.Focus();
            }
        }

        /// <summary>
        /// Polls the main form's communication flag on each tick. While the flag is set, it shows
        /// the wait cursor and a tooltip 10 px right and 30 px below the pointer, placed again on
        /// each tick so it follows the mouse. Once the flag clears, it hides both and stops the
        /// timer, so the timer must be started again for the next wait.
        /// </summary>
        private void timer_CursorWait_Tick(object sender, EventArgs e)
        {
            if (GlobalVariable.MainForm.ContinuingCommunicationFlag)
            {
                this.Cursor = Cursors.WaitCursor;
                Point mousePoint = this.PointToClient(Control.MousePosition);
                mousePoint.X = mousePoint.X + 10;
                mousePoint.Y = mousePoint.Y + 30;
                Tip_CursorWait.Show(GlobalVariable.MessageString[99], this, mousePoint);
            }
            else
            {
                Tip_CursorWait.Hide(this);
                this.Cursor = Cursors.Default;
                timer_CursorWait.Stop();
            }
        }
        #endregion

        #region --- comboBox ---
        private void Combobox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index -1 means there is no item to draw, for example an empty selection, and
            // Items[-1] would throw.
            if (e.Index == -1)
            {
                return;
            }

            ComboBox comboBox = sender as ComboBox;
            string itemText = Convert.ToString(comboBox.Items[e.Index]);
            e.DrawBackground();


            // The brush uses e.ForeColor, so the text color follows the item state that
            // e.DrawBackground used, such as a selected item.
            using (SolidBrush brush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(itemText, e.Font, brush, e.Bounds, StringFormat.GenericDefault);
            }
            e.DrawFocusRectangle();
        }
        #endregion

        #region --- 按下"運轉"按鈕，啟動新視窗"分割動作" ---
        private void btn_division_Click(object sender, EventArgs e)
        {
            // A window named "PRmodeDivision" that is already open is only restored and focused.
            // This return also skips handing over the speed table below.
            foreach (Form item in GlobalVariable.MainForm.MdiChildren)
            {
                if (item.Name == "PRmodeDivision")
                {
                    item.Focus();
                    item.WindowState = FormWindowState.Normal;
                    return;
                }
            }

            // The division form is created once, with the PR number in CurrentFocus at that time,
            // and reused by later clicks.
            if (pRmodeDivision == null)
            {
                pRmodeDivision = new PRmodeDivision(this, CurrentFocus);
                pRmodeDivision.MdiParent = GlobalVariable.MainForm;
                pRmodeDivision.StartPosition = FormStartPosition.CenterScreen;
            }
            pRmodeDivision.Show();
            PRmodeDivision.PRmode16penACC = tb_speedwrite_Text;
        }
        #endregion

        #region --- Degree轉Pulse數 ---
        private void btn_Degree2pulse_Click(object sender, EventArgs e)
        {
            double temp = 0;
            if (!double.TryParse(tb_degree.Text, out temp)) return;

            // Maps a full turn of 360 degrees to 4194303 pulses. For example 90 gives 1048575.75,
            // which the "0" format rounds to 1048576. Text that is not a number returns early and
            // leaves both boxes unchanged.
            tbA_bigdata.Text = (temp / 360 * 4194303).ToString("0");
            tb_degree.ForeColor = Color.Black;
        }
        #endregion

        #region --- PRmode _ Closed ---
        private void PrMode_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closes the division window together with this form, because it was created from
            // here.
            if (pRmodeDivision != null)
                pRmodeDivision.Close(); 
        }
        #endregion

        private void Speedtime_Matrix2Control()
        {
            // The text boxes are one flat list over rows of 16: box i shows row i/16, column i%16,
            // so box 17 shows [1][1]. Clearing first means the final assignment is a real change
            // even when the value is the same. int.Parse drops leading zeros, so "0050" shows as
            // 50.
            for (int i = 0; i < tb_speedwrite.Length; i++)
            {
                tb_speedwrite[i].Text = "";
                tb_speedwrite[i].Refresh();
                tb_speedwrite[i].Text = int.Parse(tb_speedwrite_Text[i / 16][i % 16]).ToString();
            }
        }

        /// <summary>
        /// Loads one PR entry (1-based two-digit string) into the controls. The data word is read
        /// as hex digits by position: 7 type, 6 options, 5 acceleration, 4 deceleration, 3 speed or
        /// group, 2 delay and 1 extra options. The big data is shown in decimal; for example
        /// "000003E8" shows as 1000.
        /// </summary>
        public void PR64_Matrix2Control(string PR64_index)
        {
            string strDATA = PR64WriteData[0][int.Parse(PR64_index) - 1];
            string strBIGDATA = PR64WriteData[1][int.Parse(PR64_index) - 1];

            // The first five characters, such as "PE11:", are kept and the value is appended after
            // them.
            lab_PE03.Text = lab_PE03.Text.Substring(0, 5) + "0x" + strDATA;
            lab_PE04.Text = lab_PE04.Text.Substring(0, 5) + int.Parse(strBIGDATA, System.Globalization.NumberStyles.HexNumber).ToString();

            int intType = int.Parse(strDATA.Substring(7, 1), System.Globalization.NumberStyles.HexNumber);
            int typeCounter = 0;
            // Types 0 to 3 use their own value as the combo index; types 7, 8 and A (10) map to 4,
            // 5 and 6.
            if (intType == 7)
                typeCounter = 4;
            else if (intType == 8)
                typeCounter = 5;
            else if (intType == 10)
                typeCounter = 6;
            else
                typeCounter = intType;
            cb_typechoose.SelectedIndex = typeCounter;

            // A bad digit or an out-of-range index for any control ends loading with message 102.
            // Controls already set keep their new values.
            try
            {
                switch (intType)
                {
                    case 1: // Type 1
                        ulong intOPT1 = ulong.Parse(strDATA.Substring(6, 1), System.Globalization.NumberStyles.HexNumber);
                        RadioButton[] rad1ps = { Radbtn1_opt1No, Radbtn1_opt1YES, Radbtn1_opt2No, Radbtn1_opt2YES, Radbtn1_opt3rpm, Radbtn1_opt3PPS };
                        ulong bitMask1 = 0x0001;
                        // Bits 0, 1 and 2 each pick one radio pair: set picks the second button,
                        // clear picks the first. For example option 5 (binary 101) picks opt1YES,
                        // opt2No and opt3PPS.
                        for (int i = 0; i < 3; i++)
                        {
                            if ((intOPT1 & bitMask1) != 0)
                                rad1ps[2 * i + 1].Checked = true;
                            else
                                rad1ps[2 * i].Checked = true;
                            bitMask1 = bitMask1 << 1;
                        }
                        cb1_16PenACC.SelectedIndex = int.Parse(strDATA.Substring(5, 1), System.Globalization.NumberStyles.HexNumber);

                        cb1_16PenDEC.SelectedIndex = int.Parse(strDATA.Substring(4, 1), System.Globalization.NumberStyles.HexNumber);

                        cb1_16PenDLY.SelectedIndex = int.Parse(strDATA.Substring(2, 1), System.Globalization.NumberStyles.HexNumber);
                        tb1_bigdata.Text = (int.Parse(PR64WriteData[1][int.Parse(PR64_index) - 1], System.Globalization.NumberStyles.HexNumber)).ToString();
                        break;
                    case 2: // Type 2, 3
                    case 3:
                        ulong intOPT2 = ulong.Parse(strDATA.Substring(6, 1), System.Globalization.NumberStyles.HexNumber);
                        var rad2ps = new RadioButton[] { Radbtn2_opt1No, Radbtn2_opt1YES, Radbtn2_opt2No, Radbtn2_opt2YES, Radbtn2_00, Radbtn2_01, Radbtn2_10 };
                        // Bit 0 picks opt1, bit 1 picks opt2 and the value of bits 2 and 3 picks
                        // one of three buttons. For example option 6 (binary 0110) gives opt1No,
                        // opt2YES and Radbtn2_01. Options 12 and above would index past the array
                        // and end in the catch below.
                        rad2ps[intOPT2 % 4 % 2].Checked = true;
                        rad2ps[(intOPT2 % 4 / 2) + 2].Checked = true;
                        rad2ps[intOPT2 / 4 + 4].Checked = true;

                        cb2_16PenACC.SelectedIndex = int.Parse(strDATA.Substring(5, 1), System.Globalization.NumberStyles.HexNumber);

                        cb2_16PenDEC.SelectedIndex = int.Parse(strDATA.Substring(4, 1), System.Globalization.NumberStyles.HexNumber);

                        cb2_16PenDLY.SelectedIndex = int.Parse(strDATA.Substring(2, 1), System.Globalization.NumberStyles.HexNumber);

                        cb2_16PenSPD.SelectedIndex = int.Parse(strDATA.Substring(3, 1), System.Globalization.NumberStyles.HexNumber);

                        tb2_bigdata.Text = (int.Parse(PR64WriteData[1][int.Parse(PR64_index) - 1], System.Globalization.NumberStyles.HexNumber)).ToString();
                        break;
                    case 7: // Type 7             
                        ulong intOPT7 = ulong.Parse(strDATA.Substring(6, 1), System.Globalization.NumberStyles.HexNumber);
                        var rad7ps = new RadioButton[] { Radbtn7_opt1No, Radbtn7_opt1YES };
                        rad7ps[intOPT7 % 2].Checked = true;
                        cb7_16PenDLY.SelectedIndex = int.Parse(strDATA.Substring(2, 1), System.Globalization.NumberStyles.HexNumber);
                        try
                        {
                            // The big data selects a list item directly. A value that does not
                            // parse or is out of range gives message 100 and falls back to the
                            // first item. IsStopTickEvent stays set only while the modal box is
                            // open.
                            cb7_bigdata.SelectedIndex = int.Parse(PR64WriteData[1][int.Parse(PR64_index) - 1], System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {
                            GlobalVariable.IsStopTickEvent = true; // 資料讀取暫停
                            MessageBox.Show(GlobalVariable.MessageString[100], GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            cb7_bigdata.SelectedIndex = 0;
                            GlobalVariable.IsStopTickEvent = false;
                        }
                        break;
                    case 8: // Type 8
                        ulong intOPT8 = ulong.Parse(strDATA.Substring(6, 1), System.Globalization.NumberStyles.HexNumber);
                        var rad8ps = new RadioButton[] { Radbtn8_opt1NO, Radbtn8_opt1YES, Radbtn8_opt2NO, Radbtn8_opt2YES, Radbtn8_opt3NO, Radbtn8_opt3YES };
                        rad8ps[intOPT8 % 4 % 2].Checked = true;
                        rad8ps[intOPT8 % 4 / 2 + 2].Checked = true;
                        rad8ps[intOPT8 / 4 + 4].Checked = true;

                        // Digit 3 is the 1-based group, and 7 or more falls back to group 0 with a
                        // warning. The group is set before the number because the number lookup
                        // below checks cb_type8_number.Items, which
                        // cb_type8_group_SelectedIndexChanged rebuilds from the group.
                        int int81 = int.Parse(strDATA.Substring(3, 1), System.Globalization.NumberStyles.HexNumber);
                        if (int81 < 7) 
                        {
                            cb_type8_group.SelectedIndex = int81 - 1;
                        } 
                        else 
                        {
                            GlobalVariable.IsStopTickEvent = true; 
                            MessageBox.Show(GlobalVariable.MessageString[101], GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            cb_type8_group.SelectedIndex = 0;
                            GlobalVariable.IsStopTickEvent = false;
                        }
                        
                        // Digits 4 and 5 form the number text, such as "12", and must match one of
                        // the zero-padded items in the list.
                        string strGROUP = strDATA.Substring(4, 2);
                        if (cb_type8_number.Items.Contains(strGROUP))
                        {
                            cb_type8_number.SelectedItem = strGROUP;
                        }
                        else
                        {
                            GlobalVariable.IsStopTickEvent = true;
                            MessageBox.Show(GlobalVariable.MessageString[101], GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            cb_type8_number.SelectedIndex = 0;
                            GlobalVariable.IsStopTickEvent = false;
                        }
                        
                        cb8_16PenDLY.SelectedIndex = int.Parse(strDATA.Substring(2, 1), System.Globalization.NumberStyles.HexNumber);

                        int int83 = int.Parse(strDATA.Substring(1, 1), System.Globalization.NumberStyles.HexNumber);
                        // Digit 1 divided by 4 picks the big-data mode: digits 0 to 3 give the
                        // plain number box, and 4 to 7 give the group and number combos.
                        cb8_bigdata.SelectedIndex = int83 / 4;

                        if(int83 / 4 == 0)
                        {
                            tb8_bigdata_panelADD.Text = (int.Parse(PR64WriteData[1][int.Parse(PR64_index) - 1], System.Globalization.NumberStyles.HexNumber)).ToString();
                        }
                        else
                        {
                            // In combo mode, the decimal value of the big data holds the group as
                            // its first digit and the number as the next two. For example 0xC9 =
                            // 201 gives group index 1 and number "01".
                            int temp = int.Parse(PR64WriteData[1][int.Parse(PR64_index) - 1], System.Globalization.NumberStyles.HexNumber);
                            string STRING_LAST = temp.ToString().Substring(0, 1);
                            cb_type8_group_panelADD.SelectedIndex = int.Parse(STRING_LAST) - 1;
                            cb_type8_number_panelADD.SelectedItem = int.Parse(PR64WriteData[1][int.Parse(PR64_index) - 1], System.Globalization.NumberStyles.HexNumber).ToString().Substring(1, 2);
                        }                 
                        break;
                    case 10: // Type A             
                        ulong intOPTA = ulong.Parse(strDATA.Substring(6, 1), System.Globalization.NumberStyles.HexNumber);
                        var radAps = new RadioButton[] { RadbtnA_opt1No, RadbtnA_opt1YES, RadbtnA_opt2No, RadbtnA_opt2YES, RadbtnA_0, RadbtnA_1, RadbtnA_2 };
                        // The option digit is split in the same way as types 2 and 3.
                        radAps[intOPTA % 4 % 2].Checked = true;
                        radAps[intOPTA % 4 / 2 + 2].Checked = true;
                        radAps[intOPTA / 4 + 4].Checked = true;

                        cbA_16PenACC.SelectedIndex = int.Parse(strDATA.Substring(5, 1), System.Globalization.NumberStyles.HexNumber);
            
                        cbA_16PenDEC.SelectedIndex = int.Parse(strDATA.Substring(4, 1), System.Globalization.NumberStyles.HexNumber);
        
                        cbA_16PenDLY.SelectedIndex = int.Parse(strDATA.Substring(2, 1), System.Globalization.NumberStyles.HexNumber);
                        
                        cbA_16PenSPD.SelectedIndex = int.Parse(strDATA.Substring(3, 1), System.Globalization.NumberStyles.HexNumber);

                        // Digit 1 holds two more options: bit 0 picks opt4_0 or opt4_1, and
                        // digit/4 picks opt5No or opt5YES. For example 5 gives opt4_1 and opt5YES.
                        // PR63_Imageshow uses the same digit/4 for the icon.
                        ulong intOPTA0 = ulong.Parse(strDATA.Substring(1, 1), System.Globalization.NumberStyles.HexNumber);

                        var radA0ps = new RadioButton[] { RadbtnA_opt4_0, RadbtnA_opt4_1, RadbtnA_opt5No, RadbtnA_opt5YES };
                        radA0ps[intOPTA0 % 4 % 2].Checked = true;
                        radA0ps[intOPTA0 / 4 + 2].Checked = true;

                        // tbA_bigdata is the same box that btn_Degree2pulse_Click fills with a
                        // pulse count.
                        tbA_bigdata.Text = (int.Parse(PR64WriteData[1][int.Parse(PR64_index) - 1], System.Globalization.NumberStyles.HexNumber)).ToString();
                        break;
                }
            }
            catch
            {
                MessageBox.Show(GlobalVariable.MessageString[102], GlobalVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
