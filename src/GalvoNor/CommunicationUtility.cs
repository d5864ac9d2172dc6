/*
 * Finds the INI configuration files for each servo type under the application base directory and
 * reads entries from them. An item's value is a comma-separated list of fields, and the INDEX
 * constants give the position of each field. GetConfigurationItemValue reads through the Kernel32
 * INI API when both section and key are given, and otherwise scans the file's lines itself.
 * GetConfigurationItemName does a reverse lookup by scanning lines. A missing file makes either
 * lookup return an empty string.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace GalvoNor
{
    [Serializable]
    internal static class CommunicationUtility
    {
        #region get configuration

        /// <summary>
        /// Kernel32 INI reader used by GetConfigurationItemValue when both names are given; the
        /// value is written into the StringBuilder and is limited by nSize.
        /// </summary>
        [DllImport("Kernel32", CharSet = CharSet.Unicode)]
        private static extern bool GetPrivateProfileString(
            string lpApplicationName,
            string lpKeyName,
            string lpDefault,
            StringBuilder lpReturnedString,
            int nSize,
            string lpFileName);

        /// <summary>
        /// A relative prefix: a servo type name and EXT_CONFIG_FILE are appended to it, and the
        /// result is joined to the base directory.
        /// </summary>
        public static readonly string DEFAULT_CONFIG_FILE_PATH = "Communication\\Configuration\\CommunicationParameterSettiings_";
        public static readonly string BASE_CONVERT_CONFIG_FILE_NAME = "SDA";
        public static readonly string EXT_CONFIG_FILE = ".ini";

        public static readonly string MARK_CONFIG_SECTION_LEFT = "[";
        public static readonly string MARK_CONFIG_SECTION_RIGHT = "]";

        public static readonly string SPLITTER_CONFIG_ITEM = "=";
        public static readonly string SPLITTER_CONFIG_ITEM_VALUE = ",";

        /// <summary>
        /// Positions of fields within the comma-separated value, passed as itemIndex to
        /// GetConfigurationItemValue.
        /// </summary>
        public const int INDEX_CONFIG_ITEM_VALUE_ADDRESS = 0;
        public const int INDEX_CONFIG_ITEM_VALUE_WORDS_LENGTH = 1;
        public const int INDEX_CONFIG_ITEM_VALUE_INITIAL_VALUE = 2;
        public const int INDEX_CONFIG_ITEM_VALUE_UNIT = 3;
        public const int INDEX_CONFIG_ITEM_VALUE_RANGE = 4;
        public const int INDEX_CONFIG_ITEM_VALUE_ABBREVIATION = 5;
        public const int INDEX_CONFIG_ITEM_VALUE_DESCRIPTION = 6;
        public const int INDEX_CONFIG_ITEM_VALUE_NEED_REBOOT = 7;
        public const int INDEX_CONFIG_ITEM_VALUE_READONLY_AT_SERVO_ON = 8;

        /// <summary>
        /// The file name comes from the enum member name of GlobalVariable.ServoType. For SDH the
        /// relative part is "Communication\Configuration\CommunicationParameterSettiings_SDH.ini".
        /// </summary>
        public static string GetConfigurationFilePath()
        {
            StringBuilder filePathBuilder = new StringBuilder(DEFAULT_CONFIG_FILE_PATH);
            filePathBuilder.Append(GlobalVariable.ServoType.ToString());
            filePathBuilder.Append(EXT_CONFIG_FILE);
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filePathBuilder.ToString());
        }

        /// <summary>
        /// Same as GetConfigurationFilePath but always uses the SDA name, whatever the current
        /// servo type is.
        /// </summary>
        public static string GetBaseConfigurationFilePath()
        {
            StringBuilder filePathBuilder = new StringBuilder(DEFAULT_CONFIG_FILE_PATH);
            filePathBuilder.Append(BASE_CONVERT_CONFIG_FILE_NAME);
            filePathBuilder.Append(EXT_CONFIG_FILE);
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filePathBuilder.ToString());
        }

        /// <summary>
        /// Returns the key of the first line in scope that contains "=" and contains itemValue as a
        /// substring anywhere on the line, the key part included; returns empty when nothing
        /// matches.
        /// </summary>
        public static string GetConfigurationItemName(string filePath, string sectionName, string itemValue)
        {
            if (!File.Exists(filePath))
                return string.Empty;

            sectionName = string.IsNullOrEmpty(sectionName) ? string.Empty : new StringBuilder(MARK_CONFIG_SECTION_LEFT).Append(sectionName).Append(MARK_CONFIG_SECTION_RIGHT).ToString();
            string[] settingsLines = File.ReadAllLines(filePath);
            // With no section, matching starts at the first line; otherwise it starts on the line
            // after the exact "[section]" header.
            bool isStartCount = string.IsNullOrEmpty(sectionName);
            string tempString = string.Empty;
            for (int c = 0; c < settingsLines.Length; c++)
            {
                tempString = settingsLines[c].Trim();

                if (string.IsNullOrEmpty(tempString))
                    continue;

                if (isStartCount)
                {
                    // Once matching has started it never stops, so lines in later sections are
                    // searched as well.
                    if (tempString.Contains(SPLITTER_CONFIG_ITEM)
                        && tempString.Contains(itemValue))
                    {
                        // Text before the first "="; because empty entries are removed, a line
                        // beginning with "=" returns the text after it instead.
                        return tempString.Split(new string[] { SPLITTER_CONFIG_ITEM }, StringSplitOptions.RemoveEmptyEntries)[0];
                    }
                }
                else
                {
                    // The header must equal the trimmed line exactly, so "[ Name ]" with inner
                    // spaces does not match "Name".
                    isStartCount = string.IsNullOrEmpty(sectionName) ? true : tempString.Equals(sectionName);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns field itemIndex of the item's comma-separated value with all double quotes
        /// removed; for a value 0100,1,0,"ms" and itemIndex 3 it returns ms. Any exception gives an
        /// empty string.
        /// </summary>
        public static string GetConfigurationItemValue(string filePath, string sectionName, string itemName, int itemIndex)
        {
            if (!File.Exists(filePath))
                return string.Empty;

            try
            {
                string result = string.Empty;
                if (!string.IsNullOrEmpty(sectionName) && !string.IsNullOrEmpty(itemName))
                {
                    StringBuilder sb = new StringBuilder(1024);
                    // A null default means an absent key leaves the buffer empty, so the result
                    // stays empty.
                    GetPrivateProfileString(sectionName, itemName, null , sb, sb.Capacity, filePath);
                    result = sb.ToString().Trim();
                }
                else
                {

                    sectionName = string.IsNullOrEmpty(sectionName) ? string.Empty : new StringBuilder(MARK_CONFIG_SECTION_LEFT).Append(sectionName).Append(MARK_CONFIG_SECTION_RIGHT).ToString();
                    string[] settingsLines = File.ReadAllLines(filePath);
                    bool isStartCount = string.IsNullOrEmpty(sectionName);
                    string tempString = string.Empty;
                    string[] resultTokens;
                    for (int c = 0; c < settingsLines.Length; c++)
                    {
                        tempString = settingsLines[c].Trim();

                        if (string.IsNullOrEmpty(tempString))
                            continue;

                        if (isStartCount)
                        {
                            // Every matching line overwrites result, so the last match in scope
                            // wins, and the value is the text after the last "=".
                            if (tempString.Contains(SPLITTER_CONFIG_ITEM)
                                && tempString.Contains(itemName))
                            {
                                resultTokens = tempString.Split(new string[] { SPLITTER_CONFIG_ITEM }, StringSplitOptions.None);
                                result = resultTokens[resultTokens.Length - 1];
                            }
                        }
                        else
                        {
                            isStartCount = string.IsNullOrEmpty(sectionName) ? true : tempString.Equals(sectionName);
                        }
                    }
                }
                if (!string.IsNullOrEmpty(result))
                {
                    // An itemIndex beyond the number of fields throws here; the catch below turns
                    // that into an empty string.
                    return result.Split(new string[] { SPLITTER_CONFIG_ITEM_VALUE }, StringSplitOptions.None)[itemIndex].Replace("\"", string.Empty);
                }
            }
            catch (Exception ex)
            {
                // The exception is discarded, and the method falls through to return an empty
                // string.
                ex.ToString();
            }
            return string.Empty;
        }

        #endregion get configuration
    }
}
