/*
 * Holds the process-wide state the forms share: the servo type, the serial port and USB driver in
 * use, the language strings and font, and the shift-key state. Static field initializers run
 * first, then the static constructor loads the message strings, so they are filled before any
 * member is first used. LoadLanguage can be called again after the language setting changes. All
 * texts come from one INI file per language, read through the Win32 GetPrivateProfileString.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text;
using GalvoNor.Properties;

namespace GalvoNor
{
    /// <summary>
    /// 全域變數: the state the forms share.
    /// </summary>
    internal static class GlobalVariable
    {
        [DllImport("Kernel32", CharSet = CharSet.Unicode)]
        public static extern bool GetPrivateProfileString(
            string lpApplicationName,
            string lpKeyName,
            string lpDefault,
            StringBuilder lpReturnedString,
            int nSize,
            string lpFileName);

        /// <summary>
        /// Parsed from the saved setting when the class first initializes; Enum.Parse throws if the
        /// saved text is not a ServoTypes name.
        /// </summary>
        public static ServoTypes ServoType = (ServoTypes)Enum.Parse(typeof(ServoTypes), Settings.Default.CurrentServoType);
        public static MainForm MainForm;
        public static IAsyncResult AsyncResult;
        public static bool IsStopTickEvent;
        // Interlocked works on these, so they stay int fields.
        public static int ReadyCommunicationFlag;
        public static int HandleUSBRemovedMessageFlag;
        public static SerialPort RS232 = new SerialPort();
        public static IUsbDriver USB;

        /// <summary>
        /// Filled by LoadLanguage from the keys "0" through "108" of the MessageString section.
        /// </summary>
        public static string[] MessageString = new string[109];
        public static string MessageBoxTitle = string.Empty;
        public static string CurrentLanguage;
        public static string LanguageFilePath;
        /// <summary>
        /// "Small" gives 8 points, "Big" gives 10, and any other setting gives 9.
        /// </summary>
        public static Font CurrentFont = new Font("Arial", Settings.Default.CurrentFont == "Small" ? 8F : Settings.Default.CurrentFont == "Big" ? 10F : 9F);

        public static string PA43 = "0000";
        public static bool bShowHide32bitState;

        public static event EventHandler ShiftKeyDownChanged;
        private static bool isShiftKeyDown;
        public static bool IsShiftKeyDown
        {
            get { return isShiftKeyDown; }
            set
            {
                // Repeated key messages with an unchanged state return here, so subscribers hear
                // only real changes; the sender is null because the class is static.
                if (isShiftKeyDown == value)
                    return;
                isShiftKeyDown = value;
                ShiftKeyDownChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        static GlobalVariable()
        {
            LoadLanguage();
        }

        /// <summary>
        /// Points LanguageFilePath at Language\&lt;CurrentLanguage&gt;.ini and reads the messages
        /// from it.
        /// </summary>
        public static void LoadLanguage()
        {
            CurrentLanguage = Settings.Default.CurrentLanguage;
            LanguageFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language", CurrentLanguage + ".ini");
            // One buffer serves every read; the API cuts a value longer than the 512-character
            // capacity, and a missing key or file yields the empty default.
            StringBuilder sb = new StringBuilder(512);
            for (int i = 0; i < MessageString.Length; i++)
            {
                // The key is the index as text, so slot 5 reads key "5".
                GetPrivateProfileString("MessageString", i.ToString(), "", sb, sb.Capacity, LanguageFilePath);
                MessageString[i] = sb.ToString();
            }
            GetPrivateProfileString("MessageString", "MessageBoxTitle", "", sb, sb.Capacity, LanguageFilePath);
            MessageBoxTitle = sb.ToString();
        }
    }
}
