/*
 * Loads the drive parameter table from the configuration file into per-group arrays, and controls
 * which parameter groups and toolbar commands the form offers. initializeParameterSettings reads
 * the file line by line until the "Others" section. Each section header starts a new group, and
 * each item line is split into fields that fill parallel per-group lists, later stored as arrays
 * indexed by group and then by parameter. HasParameterFile enables or disables the file, write,
 * compare and print commands together. The two show-hide properties append extra group names to
 * the end of cbGroup or strip them off again, with level-2 groups placed after level-1 groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Globalization;
using GalvoNor.Dialog;

using System.Linq;



namespace GalvoNor.FunctionDlg
{
    partial class ParameterListForm : FunctionForm
    {
        /// <summary>
        /// Setting this is the single switch for every command that needs loaded parameter data, so
        /// the buttons stay in step with whether a file is present.
        /// </summary>
        private bool HasParameterFile
        {
            get { return hasParameterFile; }
            set
            {
                hasParameterFile = value;
                tbSaveParameterFile.Enabled = hasParameterFile;
                // Writing also needs the Online setting, which is read only when this setter runs;
                // a later change to Online does not update these two buttons until
                // HasParameterFile is assigned again.
                tbWriteParameters.Enabled = btnWriteParameters.Enabled = hasParameterFile && Properties.Settings.Default.Online;
                tbCompareParameter.Enabled = hasParameterFile;
                tbPrintAllParameter.Enabled = tbPreviewPrintAllParameter.Enabled = hasParameterFile;
                tbPrintDifferentParameter.Enabled = tbPreviewPrintDifferentParameter.Enabled = hasParameterFile;
            }
        }

        /// <summary>
        /// Adds or removes the level-1 hidden groups at the end of cbGroup; the combo holds
        /// basicParameterGroupNumber ordinary groups first.
        /// </summary>
        private bool IsShowHideParameter1
        {
            get
            {
                return bShowHideParameter1;
            }
            set
            {
                // The guard stops a repeated assignment from adding the same group names twice, or
                // from removing items that are already gone.
                if (bShowHideParameter1 != value)
                {
                    bShowHideParameter1 = value;
                    if (bShowHideParameter1)
                    {
                        // Appends HideParaGroNum1_Matrix[type] names, taken from row ServoType of
                        // the name matrix starting at column 0.
                        for (int i = 0; i < HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType]; i++)
                        {
                            cbGroup.Items.Add(HideParaGroNames_Matrix[(int)GlobalVariable.ServoType, i]);
                        }
                    }
                    else
                    {
                        // Sets the field directly instead of using IsShowHideParameter2. The
                        // removal loop below starts at basicParameterGroupNumber, so it also
                        // removes any level-2 items, which sit after the level-1 ones.
                        bShowHideParameter2 = false;
                        //Move the "Select Parameter Group" back to "General"
                        if (cbGroup.SelectedIndex >= basicParameterGroupNumber)
                        {
                            // The selection is moved before removal so the combo never keeps a
                            // selected item that is about to disappear.
                            cbGroup.SelectedIndex = 0;
                            // Setting SelectedIndex from code does not raise
                            // SelectionChangeCommitted, so the handler is called by hand to
                            // refresh the page for the first group.
                            cbGroup_SelectionChangeCommitted(cbGroup, EventArgs.Empty);
                        }
                        //Remove hide item from group compo
                        for (int i = cbGroup.Items.Count - 1; i >= basicParameterGroupNumber; i--)
                        {
                            // Removes items from the end backwards so the indices still to be
                            // visited stay valid.
                            cbGroup.Items.RemoveAt(i);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds or removes the level-2 hidden groups, which come after the basic and level-1 groups
        /// in cbGroup.
        /// </summary>
        private bool IsShowHideParameter2
        {
            get
            {
                return bShowHideParameter2;
            }
            set
            {
                if (bShowHideParameter2 != value)
                {
                    bShowHideParameter2 = value;
                    int i = 0;
                    if (bShowHideParameter2)
                    {
                        // Appends HideParaGroNum2_Matrix[type] names from the same servo-type row
                        // of the name matrix.
                        for (i = 1; i <= HideParaGroNum2_Matrix[(int)GlobalVariable.ServoType]; i++)
                        {
                            cbGroup.Items.Add(HideParaGroNames_Matrix[(int)GlobalVariable.ServoType, i]);
                        }
                    }
                    else
                    {
                        //Move the "Select Parameter Group" back to "General"
                        int comIndex = basicParameterGroupNumber + HideParaGroNum1_Matrix[(int)GlobalVariable.ServoType];
                        // Level-2 items start at basic + level-1 count. For example, with 5 basic
                        // groups and 3 level-1 groups, comIndex is 8, so selecting index 8 or
                        // above resets to group 0, and items 8 onward are removed.
                        if (cbGroup.SelectedIndex >= comIndex)
                        {
                            cbGroup.SelectedIndex = 0;
                            // Called by hand because the programmatic SelectedIndex change does
                            // not raise this event.
                            cbGroup_SelectionChangeCommitted(cbGroup, EventArgs.Empty);  
                        }
                        //Remove hide item from group compo
                        for (int j = cbGroup.Items.Count - 1; j >= comIndex; j--)
                        {
                            // Removes from the back so the earlier level-1 items keep their
                            // positions.
                            cbGroup.Items.RemoveAt(j);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses the configuration file into the Address, InitialValues, Units, Ranges, Symbols,
        /// Descriptions, Word, parameterAttributeFlags and ParameterNumbers arrays. Each outer
        /// array has one entry per section header before "Others".
        /// </summary>
        private void initializeParameterSettings()
        {
            // If the file is missing, nothing below runs, and the fields and group counters keep
            // whatever values they already had.
            string CurrentFilePath = CommunicationUtility.GetConfigurationFilePath();
            if (File.Exists(CurrentFilePath))
            {
                List<string[]> Address_temp = new List<string[]>();
                List<string[]> InitialValues_temp = new List<string[]>();
                List<string[]> Units_temp = new List<string[]>();
                List<string[]> Ranges_temp = new List<string[]>();
                List<string[]> Symbols_temp = new List<string[]>();
                List<string[]> Descriptions_temp = new List<string[]>();
                List<string[]> Word_temp = new List<string[]>();
                List<BitArray> parameterAttributeFlags_temp = new List<BitArray>();
                List<string> t_Address = null;
                List<string> t_InitialValues = null;
                List<string> t_Units = null;
                List<string> t_Ranges = null;
                List<string> t_Symbols = null;
                List<string> t_Descriptions = null;
                List<string> t_Word = null;
                List<bool> t_parameterAttributeFlags = null;
                // Both counters are rebuilt from zero and rise together, one per section header.
                NormalParameterGroupNumber = 0;
                TotalParameterGroupNumber = 0;
                List<int> ParameterNumbers_temp = new List<int>();

                // Each item line is split once on the item splitter, and the part after it is
                // split again into fields on the value splitter.
                string[] splitterForItem = new string[] { CommunicationUtility.SPLITTER_CONFIG_ITEM };
                string[] splitterForItemValue = new string[] { CommunicationUtility.SPLITTER_CONFIG_ITEM_VALUE };

                string[] lines = File.ReadAllLines(CurrentFilePath);
                

                for (int i = 0; i < lines.Length; i++)
                {
                    // A header that names "Others" ends parsing, so that section and anything
                    // after it are never loaded.
                    if (lines[i].Contains(CommunicationUtility.MARK_CONFIG_SECTION_LEFT) &&
                        lines[i].Contains("Others") &&
                         lines[i].Contains(CommunicationUtility.MARK_CONFIG_SECTION_RIGHT))
                    {
                        break; 
                    }

                    // Blank lines are skipped; they neither end a group nor count as a parameter.
                    if (!String.IsNullOrEmpty(lines[i]))
                    {
                        // A header closes the group being filled by pushing each working list into
                        // its outer list, then opens fresh lists for the next group.
                        if (lines[i].Contains(CommunicationUtility.MARK_CONFIG_SECTION_LEFT) &&
                             lines[i].Contains(CommunicationUtility.MARK_CONFIG_SECTION_RIGHT))
                        {
                            // The working lists are null only before the first header, so the
                            // first header pushes nothing.
                            if (t_Address != null)
                            {
                                Address_temp.Add(t_Address.ToArray());
                            }

                            if (t_InitialValues != null)
                            {
                                InitialValues_temp.Add(t_InitialValues.ToArray());
                            }

                            if (t_Units != null)
                            {
                                Units_temp.Add(t_Units.ToArray());
                            }

                            if (t_Ranges != null)
                            {
                                Ranges_temp.Add(t_Ranges.ToArray());
                            }

                            if (t_Symbols != null)
                            {
                                Symbols_temp.Add(t_Symbols.ToArray());
                            }

                            if (t_Descriptions != null)
                            {
                                Descriptions_temp.Add(t_Descriptions.ToArray());
                            }

                            if (t_parameterAttributeFlags != null)
                            {
                                parameterAttributeFlags_temp.Add(new BitArray(t_parameterAttributeFlags.ToArray()));
                            }

                            if (t_Word != null)
                            {
                                Word_temp.Add(t_Word.ToArray());
                            }

                            // All working lists are created together, so every outer list gets the
                            // same number of groups, and index g refers to the same group in all
                            // of them.
                            t_Address = new List<string>();
                            t_InitialValues = new List<string>();
                            t_Units = new List<string>();
                            t_Ranges = new List<string>();
                            t_Symbols = new List<string>();
                            t_Descriptions = new List<string>();
                            t_Word = new List<string>();
                            t_parameterAttributeFlags = new List<bool>();
                            NormalParameterGroupNumber++;
                            TotalParameterGroupNumber++;

                            // Starts the parameter count for the new group; item lines below
                            // increment the last entry.
                            ParameterNumbers_temp.Add(0);
                        }
                        else if (lines[i].Contains(CommunicationUtility.SPLITTER_CONFIG_ITEM))
                        {
                            // The option flags default to false if their fields are missing or
                            // cannot be parsed as bool.
                            bool t_OptionT_bool_temp = false;
                            bool t_OptionS_bool_temp = false;

                            try
                            {
                                // Takes the text after the first item splitter and splits it into
                                // fields. Field 0 is the address, 1 the word, 2 the initial value,
                                // 3 the unit, 4 the range, 5 the symbol, 6 the description, and 7
                                // and 8 the two option flags.
                                string[] tempString = lines[i].Split(splitterForItem, StringSplitOptions.None)[1].Split(splitterForItemValue, StringSplitOptions.None);


                                #region Check file layout well and get well-written value
                                #region Section 1: Parameter address
                                // Every field has its double quotes removed before it is stored.
                                if (t_Address != null)
                                {
                                    t_Address.Add((tempString[0]).Replace("\"", String.Empty));
                                }
                                #endregion
                                #region Section 2: Parameter Initial value
                                if (t_InitialValues != null)
                                {
                                    if (i == 10)
                                    {
                                        switch (Properties.Settings.Default.CurrentServoSeries)
                                        {
                                            case "SDH-010A2":
                                            case "SDH-020A2":
                                            case "SDH-040A2":
                                                t_InitialValues.Add("100");
                                                break;
                                            case "SDH-075A2":
                                            case "SDH-050A2":
                                            case "SDH-100A2":
                                            case "SDH-100A2-T":
                                                t_InitialValues.Add("40");
                                                break;
                                            case "SDH-150A2":
                                            case "SDH-200A2":
                                            case "SDH-350A2":
                                            case "SDH-150A2-T":
                                            case "SDH-200A2-T":
                                            case "SDH-300A2-T":
                                                t_InitialValues.Add("13");
                                                break;
                                            case "SDH-500A2":
                                            case "SDH-700A2":
                                                t_InitialValues.Add("8");
                                                break;
                                            default:
                                                t_InitialValues.Add(tempString[2].Replace("\"", String.Empty));
                                                break;
                                        }
                                    }
                                    else if (i == 11)
                                    {
                                        switch (Properties.Settings.Default.CurrentServoSeries)
                                        {
                                            case "SDH-010A2":
                                            case "SDH-020A2":
                                            case "SDH-040A2":
                                                t_InitialValues.Add("20");
                                                break;
                                            case "SDH-075A2":
                                            case "SDH-050A2":
                                            case "SDH-100A2":
                                            case "SDH-100A2-T":
                                                t_InitialValues.Add("40");
                                                break;
                                            case "SDH-150A2":
                                            case "SDH-200A2":
                                            case "SDH-350A2":
                                            case "SDH-150A2-T":
                                            case "SDH-200A2-T":
                                            case "SDH-300A2-T":
                                                t_InitialValues.Add("100");
                                                break;
                                            case "SDH-500A2":
                                            case "SDH-700A2":
                                                t_InitialValues.Add("0");
                                                break;
                                            default:
                                                t_InitialValues.Add(tempString[2].Replace("\"", String.Empty));
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        // Every other line uses field 2 as written, without its
                                        // quotes.
                                        t_InitialValues.Add(tempString[2].Replace("\"", String.Empty));
                                    }
                                }
                                #endregion
                                #region Section 3: Parameter Unit
                                if (t_Units != null)
                                {
                                    t_Units.Add((tempString[3]).Replace("\"", String.Empty));
                                }
                                #endregion
                                #region Section 4: Parameter range
                                if (t_Ranges != null)
                                {
                                    // The range is normalised as text. "min-max" ranges are
                                    // reparsed, and a trailing "h" marks both ends as hexadecimal.
                                    tempString[4] = (tempString[4]).Replace("\"", String.Empty);

                                    string formattedMin = String.Empty,
                                        formattedMax = String.Empty,
                                        formattedRange = String.Empty;

                                    try
                                    {
                                        // A range with no dash, for example a single value or a
                                        // text list, is stored unchanged.
                                        if (tempString[4].Contains("-"))
                                        {
                                            // The search starts at index 1, so a leading minus on
                                            // the minimum is not taken as the separator. For
                                            // example, "-100-100" gives index 4, min "-100" and
                                            // max "100".
                                            int SecondDassIndex = tempString[4].IndexOf('-', 1);
                                            string tempMinString = tempString[4].Substring(0, SecondDassIndex);
                                            string tempMaxString = tempString[4].Substring(SecondDassIndex + 1).Replace("h", "");
                                            if (tempString[4].Contains("h"))
                                            {
                                                // Hex ends are reprinted in uppercase without
                                                // leading zeros, so "0-00ffh" becomes "0-FFh". A
                                                // negative hex minimum fails to parse, and the catch
                                                // then keeps the original text.
                                                formattedMin = string.Format("{0:X}", Int64.Parse(tempMinString, NumberStyles.HexNumber));
                                                formattedMax = string.Format("{0:X}", Int64.Parse(tempMaxString, NumberStyles.HexNumber));
                                                formattedRange = formattedMin + "-" + formattedMax + "h";
                                            }
                                            else
                                            {
                                                // Decimal ends are reparsed to drop leading zeros
                                                // and plus signs, so "+010-0200" becomes "10-200".
                                                formattedMin = Convert.ToInt64(tempMinString).ToString();
                                                formattedMax = Int64.Parse(tempMaxString).ToString();
                                                formattedRange = formattedMin + "-" + formattedMax;
                                            }

                                        }
                                        else
                                        {
                                            formattedRange = tempString[4];
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // Any failure, such as a range starting with "-" that has
                                        // no second dash, keeps the unquoted original text.
                                        formattedRange = tempString[4];
                                    }
                                    t_Ranges.Add(formattedRange);
                                }
                                #endregion
                                #region Section 5 : Parameter symbol
                                if (t_Symbols != null)
                                {
                                    t_Symbols.Add((tempString[5]).Replace("\"", String.Empty));
                                }
                                #endregion
                                #region Section 6 : Description
                                if (t_Descriptions != null)
                                {
                                    t_Descriptions.Add((tempString[6]).Replace("\"", String.Empty));
                                }
                                #endregion
                                #region Section 7 : Parameter attributes

                                // Field 1 is stored in Word, even though this region is labelled
                                // attributes.
                                if (t_Word != null)
                                {
                                    t_Word.Add((tempString[1]).Replace("\"", String.Empty));
                                }
                                #endregion
                                #region Section 8 : Parameter option_T
                                // The two option fields are parsed last and are not stored here;
                                // they go into t_parameterAttributeFlags after the try block, so
                                // their defaults are used if parsing stopped earlier.
                                bool.TryParse((tempString[7]).Replace("\"", String.Empty), out t_OptionT_bool_temp);
                                #endregion
                                #region Section 9 : Parameter option_S
                                bool.TryParse((tempString[8]).Replace("\"", String.Empty), out t_OptionS_bool_temp);
                                #endregion
                                #endregion
                            }
                            catch (Exception exceptionGetSetting)
                            {
                                // When a field index is out of range, filling stops at that field.
                                // Lists filled earlier for this line keep their entry, later lists
                                // get none, and the flags and count below are still added.
                                exceptionGetSetting.ToString();
                            }
                            #region Add parameter attributes to paramaeter option_T and option_S
                            // Two flags are added per parameter, so in the group's BitArray, bit
                            // 2k is option T and bit 2k+1 is option S of parameter k.
                            if (t_parameterAttributeFlags != null)
                            {
                                t_parameterAttributeFlags.Add(t_OptionT_bool_temp);
                                t_parameterAttributeFlags.Add(t_OptionS_bool_temp);
                            }
                            #endregion
                            #region Numbering parameters in this page
                            if (ParameterNumbers_temp != null)
                            {
                                // Counts every item line in the current group, including lines
                                // whose fields failed to parse, so this count can be higher than
                                // the length of a group's field arrays.
                                ParameterNumbers_temp[TotalParameterGroupNumber - 1] = ParameterNumbers_temp[TotalParameterGroupNumber - 1] + 1;
                            }
                            #endregion
                        }
                    }
                }

                //Add the last
                if (t_Address != null)
                {
                    // The last group has no following header to close it, so its lists are pushed
                    // here.
                    Address_temp.Add(t_Address.ToArray());
                }

                if (t_InitialValues != null)
                {
                    InitialValues_temp.Add(t_InitialValues.ToArray());
                }

                if (t_Units != null)
                {
                    Units_temp.Add(t_Units.ToArray());
                }

                if (t_Ranges != null)
                {
                    Ranges_temp.Add(t_Ranges.ToArray());
                }

                if (t_Symbols != null)
                {
                    Symbols_temp.Add(t_Symbols.ToArray());
                }

                if (t_Descriptions != null)
                {
                    Descriptions_temp.Add(t_Descriptions.ToArray());
                }

                if (t_parameterAttributeFlags != null)
                {
                    parameterAttributeFlags_temp.Add(new BitArray(t_parameterAttributeFlags.ToArray()));
                }

                if (t_Word != null)
                {
                    Word_temp.Add(t_Word.ToArray());
                }

                // The arrays are swapped into the fields only once parsing is complete, so readers
                // never see a half-built table.
                Address = Address_temp.ToArray();
                InitialValues = InitialValues_temp.ToArray();
                Units = Units_temp.ToArray();
                Ranges = Ranges_temp.ToArray();
                Symbols = Symbols_temp.ToArray();
                Descriptions = Descriptions_temp.ToArray();
                Word = Word_temp.ToArray();
                parameterAttributeFlags = parameterAttributeFlags_temp.ToArray();
                ParameterNumbers = ParameterNumbers_temp.ToArray();


                // Clears only the local references; the arrays already stored in the fields are
                // unaffected.
                Address_temp = null;
                InitialValues_temp = null;
                Units_temp = null;
                Ranges_temp = null;
                Symbols_temp = null;
                Descriptions_temp = null;
                Word_temp = null;


                t_Address = null;
                t_InitialValues = null;
                t_Units = null;
                t_Ranges = null;
                t_Symbols = null;
                t_Descriptions = null;
                t_Word = null;
                parameterAttributeFlags_temp = null;


                t_parameterAttributeFlags = null;

                ParameterNumbers_temp = null;
                parameterAttributeFlags_temp = null;
            }
        }

        /// <summary>
        /// Runs once per type, so the static PrintDocument's name and margins are shared by every
        /// instance of the form.
        /// </summary>
        static ParameterListForm()
        {
            //Default Printer Settings
            PrintDocument.DocumentName = "Synorel Driver Parameter List";

            // Margins are in hundredths of an inch and given as left, right, top and bottom, so
            // the bottom edge keeps the largest gap.
            System.Drawing.Printing.PageSettings ps = PrintDocument.DefaultPageSettings;
            //format for most type of paper
            // Set as a whole: under Mono reading Margins throws while no printer is installed.
            ps.Margins = new Margins(40, 30, 40, 100);
        }
        /// <summary>
        /// The parameterless constructor delegates to the bool overload with true.
        /// </summary>
        public ParameterListForm()
            : this(true)
        {
        }
    }
}
