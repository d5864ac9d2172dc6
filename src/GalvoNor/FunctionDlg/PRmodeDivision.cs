using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace GalvoNor.FunctionDlg
{
    /// <summary>
    /// 分割動作: divides one move into equal steps over consecutive PR entries of the owner,
    /// starting at its current entry. Each step is an incremental positioning entry (type 2, or
    /// type 3 when the steps run on one after another, the last being type 2) with the chosen
    /// speed, acceleration, deceleration and delay presets; the remainder of the division goes
    /// to the last step. The entries are changed in the owner's table only: its write buttons
    /// send them.
    /// </summary>
    internal class PRmodeDivision : Form
    {
        /// <summary> 速度/時間表 (POA, DLY, POV 各16組): set by the owner each time it opens the window </summary>
        public static string[][] PRmode16penACC;

        private readonly PrMode owner;
        private readonly int currentFocus;
        private StringBuilder sb = new StringBuilder(256);

        internal Label lab_Start, lab_StartPath, lab_Count, lab_Distance, lab_ACC, lab_DEC, lab_SPD, lab_DLY;
        internal NumericUpDown nud_Count;
        internal TextBox tb_Distance;
        internal ComboBox cb_ACC, cb_DEC, cb_SPD, cb_DLY;
        internal CheckBox ck_Auto;
        internal Button btn_OK, btn_Cancel;

        public PRmodeDivision(PrMode owner, int currentFocus)
        {
            this.owner = owner;
            // Before any entry is chosen the owner's focus is 0: the division starts at entry 1.
            this.currentFocus = Math.Max(1, currentFocus);
            InitializeComponent();
            lab_StartPath.Text = "PR#" + this.currentFocus.ToString("00");
            nud_Count.Maximum = 64 - this.currentFocus;
            LanguageChanged(GlobalVariable.LanguageFilePath);
        }

        private void InitializeComponent()
        {
            lab_Start = new Label { Name = "lab_Start", Location = new Point(10, 13), AutoSize = true };
            lab_StartPath = new Label { Name = "lab_StartPath", Location = new Point(170, 13), AutoSize = true };
            lab_Count = new Label { Name = "lab_Count", Location = new Point(10, 41), AutoSize = true };
            nud_Count = new NumericUpDown { Name = "nud_Count", Location = new Point(170, 38), Size = new Size(60, 20), Minimum = 1, Value = 2 };
            lab_Distance = new Label { Name = "lab_Distance", Location = new Point(10, 69), AutoSize = true };
            tb_Distance = new TextBox { Name = "tb_Distance", Location = new Point(170, 66), Size = new Size(120, 20), Text = "0" };
            lab_ACC = new Label { Name = "lab_ACC", Location = new Point(10, 97), AutoSize = true };
            cb_ACC = new ComboBox { Name = "cb_ACC", Location = new Point(170, 94), Size = new Size(200, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            lab_DEC = new Label { Name = "lab_DEC", Location = new Point(10, 125), AutoSize = true };
            cb_DEC = new ComboBox { Name = "cb_DEC", Location = new Point(170, 122), Size = new Size(200, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            lab_SPD = new Label { Name = "lab_SPD", Location = new Point(10, 153), AutoSize = true };
            cb_SPD = new ComboBox { Name = "cb_SPD", Location = new Point(170, 150), Size = new Size(200, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            lab_DLY = new Label { Name = "lab_DLY", Location = new Point(10, 181), AutoSize = true };
            cb_DLY = new ComboBox { Name = "cb_DLY", Location = new Point(170, 178), Size = new Size(200, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            ck_Auto = new CheckBox { Name = "ck_Auto", Location = new Point(10, 206), Size = new Size(360, 22), Checked = true };
            btn_OK = new Button { Name = "btn_OK", Location = new Point(170, 236), Size = new Size(95, 25) };
            btn_Cancel = new Button { Name = "btn_Cancel", Location = new Point(275, 236), Size = new Size(95, 25) };
            btn_OK.Click += btn_OK_Click;
            btn_Cancel.Click += delegate { Close(); };
            FormClosed += delegate { owner.pRmodeDivision = null; };

            Name = "PRmodeDivision";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            ClientSize = new Size(385, 272);
            Controls.AddRange(new Control[] { lab_Start, lab_StartPath, lab_Count, nud_Count, lab_Distance, tb_Distance, lab_ACC, cb_ACC,
                lab_DEC, cb_DEC, lab_SPD, cb_SPD, lab_DLY, cb_DLY, ck_Auto, btn_OK, btn_Cancel });
        }

        /// <summary>
        /// 變更語言: the title from key PRmodeDivision, each label, check box and button from the
        /// key of its name in [PRmodeDivision]; an empty lookup keeps the text.
        /// </summary>
        public void LanguageChanged(string filePath)
        {
            GlobalVariable.GetPrivateProfileString("PRmodeDivision", "PRmodeDivision", "", sb, sb.Capacity, filePath);
            Text = sb.ToString();
            foreach (Control control in Controls)
            {
                if (!(control is Label || control is Button || control is CheckBox))
                    continue;
                GlobalVariable.GetPrivateProfileString("PRmodeDivision", control.Name, "", sb, sb.Capacity, filePath);
                if (sb.ToString() != "")
                    control.Text = sb.ToString();
            }
        }

        /// <summary>
        /// The lists are filled once the owner has handed over its speed table (after Show).
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            BeginInvoke(new MethodInvoker(fillPresets));
        }

        private void fillPresets()
        {
            if (PRmode16penACC == null)
                return;
            // Same texts as the owner's lists: POA for ACC and DEC, POV for speed, DLY for delay.
            ComboBox[] comboBoxes = { cb_ACC, cb_DEC, cb_SPD, cb_DLY };
            string[] heads = { "POA", "POA", "SPD", "DLY" };
            int[] rows = { 0, 0, 2, 1 };
            int[] firstPF = { 49, 49, 33, 65 };
            for (int i = 0; i < comboBoxes.Length; i++)
            {
                comboBoxes[i].Items.Clear();
                for (int j = 0; j < 16; j++)
                    comboBoxes[i].Items.Add(heads[i] + (j + 1).ToString().PadLeft(2, '0') + ": " + PRmode16penACC[rows[i]][j] + " (PF" + (firstPF[i] + j) + ")");
                comboBoxes[i].SelectedIndex = 0;
            }
        }

        private void btn_OK_Click(object sender, EventArgs e)
        {
            int distance;
            if (!int.TryParse(tb_Distance.Text, out distance) || cb_ACC.SelectedIndex < 0)
                return;
            int count = (int)nud_Count.Value;
            int step = distance / count;
            for (int k = 0; k < count; k++)
            {
                int entry = currentFocus + k;
                string type = (ck_Auto.Checked && k < count - 1) ? "3" : "2";
                // As PR_32bitDecide_Control2Matrix lays out types 2 and 3: DLY, SPD, DEC, ACC, then
                // the option digit (command 10 = incremental, weight 4: 8) and the type.
                owner.PR64WriteData[0][entry - 1] = "00" + cb_DLY.SelectedIndex.ToString("X1") + cb_SPD.SelectedIndex.ToString("X1")
                    + cb_DEC.SelectedIndex.ToString("X1") + cb_ACC.SelectedIndex.ToString("X1") + "8" + type;
                int value = k < count - 1 ? step : distance - step * (count - 1);
                owner.PR64WriteData[1][entry - 1] = Convert.ToString(value, 16).PadLeft(8, '0');
            }
            owner.PR63_Imageshow();
            owner.PR64_Matrix2Control(currentFocus.ToString("00"));
            Close();
        }
    }
}
