/*
 * Builds a two-column form in code, with one caption and one entry per setting and the OK/Cancel
 * row spanning both columns. It fills the choices, loads the current settings, then sets captions
 * from the language file, keyed by each control's Name. Nothing is written while editing:
 * OnFormClosing copies every field back and saves only when the dialog closes with OK. Combo
 * indexes are stored directly as the setting values, so the order in which items are added must
 * match what the settings mean; for example, device index 1 is USB.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GalvoNor.Properties;

namespace GalvoNor.Dialog
{
    /// <summary>
    /// 通訊設定: the device (RS232 or USB), the serial port (free text, so a Linux device path can
    /// be typed), baud rate, Modbus mode, serial frame format (ModbusProtocol indexes
    /// MainForm.FrameFormats) and station, saved in the settings on OK.
    /// </summary>
    internal class CommunicationSettingsDialog : Form
    {
        /// <summary>
        /// Rates are saved as values but shown by index, and this array's order links the two. For
        /// example, index 5 saves 115200.
        /// </summary>
        private static readonly int[] boundrates = { 4800, 9600, 19200, 38400, 57600, 115200 };

        private readonly ComboBox comboDevice = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Name = "comboDevice" };
        private readonly TextBox textComPort = new TextBox { Name = "textComPort" };
        private readonly ComboBox comboBoundrate = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Name = "comboBoundrate" };
        private readonly ComboBox comboModbusMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Name = "comboModbusMode" };
        private readonly ComboBox comboModbusProtocol = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Name = "comboModbusProtocol" };
        /// <summary>
        /// Modbus station addresses run from 1 to 247. Assigning a saved Station outside this range
        /// throws when the dialog is built.
        /// </summary>
        private readonly NumericUpDown numericStation = new NumericUpDown { Minimum = 1, Maximum = 247, Name = "numericStation" };
        // FlatStyle.System: Mono draws no text at all on a standard button whose text is Chinese.
        private readonly Button buttonOK = new Button { Name = "buttonOK", DialogResult = DialogResult.OK, FlatStyle = FlatStyle.System };
        private readonly Button buttonCancel = new Button { Name = "buttonCancel", DialogResult = DialogResult.Cancel, FlatStyle = FlatStyle.System };

        public CommunicationSettingsDialog()
        {
            Name = "CommunicationSettingsDialog";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(380, 220);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;

            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // These are parallel arrays: row i gets fields[i] as its input and a caption named
            // labels[i]. Those Names are later the keys looked up in the language file.
            Control[] fields = { comboDevice, textComPort, comboBoundrate, comboModbusMode, comboModbusProtocol, numericStation };
            string[] labels = { "labelDevice", "labelComPort", "labelBoundrate", "labelModbusMode", "labelModbusProtocol", "labelStation" };
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i].Dock = DockStyle.Fill;
                table.Controls.Add(new Label { Name = labels[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                table.Controls.Add(fields[i], 1, i);
            }
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            // In a right-to-left flow the first control added sits rightmost, so Cancel ends up at
            // the right with OK to its left.
            buttons.Controls.AddRange(new Control[] { buttonCancel, buttonOK });
            table.Controls.Add(buttons, 0, fields.Length);
            table.SetColumnSpan(buttons, 2);
            Controls.Add(table);

            comboDevice.Items.AddRange(new object[] { "RS232", "USB" });
            foreach (int boundrate in boundrates)
                comboBoundrate.Items.Add(boundrate);
            comboModbusMode.Items.AddRange(new object[] { "ASCII", "RTU" });
            comboModbusProtocol.Items.AddRange(MainForm.FrameFormats);

            // Indexes are set only after the items exist. A saved index past the item count, such
            // as CommunicationDevice 2, throws here.
            comboDevice.SelectedIndex = Settings.Default.CommunicationDevice;
            textComPort.Text = Settings.Default.ComPort;
            // A saved rate missing from the list gives IndexOf -1, which is clamped to 0. For
            // example, 14400 opens as 4800.
            comboBoundrate.SelectedIndex = Math.Max(0, Array.IndexOf(boundrates, Settings.Default.Boundrate));
            comboModbusMode.SelectedIndex = Settings.Default.ModbusMode;
            comboModbusProtocol.SelectedIndex = Settings.Default.ModbusProtocol;
            numericStation.Value = Settings.Default.Station;

            // One buffer is reused for every lookup, and its capacity of 256 is passed as the size
            // limit for each read.
            StringBuilder sb = new StringBuilder(256);
            foreach (Control control in new Control[] { this, buttonOK, buttonCancel })
                control.Text = languageText(control.Name, sb);
            // Only the labels are relabelled. The input controls keep their own items and text.
            foreach (Control control in table.Controls)
            {
                if (control is Label)
                    control.Text = languageText(control.Name, sb);
            }
        }

        /// <summary>
        /// Reads the CommunicationSettingsDialog section of the language file, using the control's
        /// Name as the key, and returns the buffer's contents.
        /// </summary>
        private static string languageText(string key, StringBuilder sb)
        {
            GlobalVariable.GetPrivateProfileString("CommunicationSettingsDialog", key, "", sb, sb.Capacity, GlobalVariable.LanguageFilePath);
            return sb.ToString();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The base call runs first so FormClosing handlers still see the event. Closing by
            // Cancel, Escape or the title bar leaves the settings untouched.
            base.OnFormClosing(e);
            if (DialogResult != DialogResult.OK)
                return;
            Settings.Default.CommunicationDevice = comboDevice.SelectedIndex;
            // Surrounding spaces are trimmed so a typed port name or device path is stored bare.
            Settings.Default.ComPort = textComPort.Text.Trim();
            Settings.Default.Boundrate = boundrates[comboBoundrate.SelectedIndex];
            Settings.Default.ModbusMode = comboModbusMode.SelectedIndex;
            Settings.Default.ModbusProtocol = comboModbusProtocol.SelectedIndex;
            Settings.Default.Station = (int)numericStation.Value;
            // All six fields are persisted together, and only after every assignment has
            // succeeded.
            Settings.Default.Save();
        }
    }
}
