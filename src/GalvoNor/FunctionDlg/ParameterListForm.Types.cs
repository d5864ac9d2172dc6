/*-------------------------------------------------------------------------
 * 檔名：ParameterListForm.cs
 * 功能：Parameter List 的共用 Dialog
 *------------------------------------------------------------------------*/
using System;
using System.Windows.Forms;

namespace GalvoNor.FunctionDlg
{
    /// <summary>
    /// 共用 Dialog
    /// </summary>
    internal partial class ParameterListForm : FunctionForm
    {
        #region 取得參數值
        /// <summary>
        /// Returns the form's settingValues, or an empty jagged array when none are loaded, so
        /// callers can read its length without a null check.
        /// </summary>
        protected string[][] getParameterValues()
        {
            if (this.settingValues == null)
                return new string[0][];
            else
                return this.settingValues;
        }

        /// <summary>
        /// Same pattern for InitialValues: an empty jagged array stands in for null.
        /// </summary>
        protected string[][] getNewParameterValues()
        {
            if (this.InitialValues == null)
                return new string[0][];
            else
                return this.InitialValues;
        }
        #endregion

        #region 結構
        /// <summary>
        /// Identifies one parameter by group index and by its index within that group;
        /// SetValueTextBox uses (-1, -1) to mean no parameter is assigned.
        /// </summary>
        private struct Parameter
        {
            #region Constructor
            public Parameter(int _group, int _number)
            {
                group = _group;
                number = _number;
            }
            #endregion

            #region 變數和屬性

            #region Group屬性

            private int group;
            public int Group
            {
                get { return group; }
                set { group = value; }
            }
            #endregion

            #region Number屬性

            private int number;
            public int Number
            {
                get { return number; }
                set { number = value; }
            }
            #endregion
            #endregion
        }
        #endregion

        #region 類別
        /// <summary>
        /// Edit box for one parameter value. Assigning Parameter reads the owner's range and word
        /// count to pick decimal or hex mode and its limits. OnKeyPress then filters keys for that
        /// mode, and ValidataSettingValue checks the finished text against the limits.
        /// </summary>
        private class SetValueTextBox : TextBox
        {
            #region 建構值
            public SetValueTextBox(ParameterListForm _owner)
                : base()
            {
                owner = _owner;
                // Letters the user types are shown upper-case.
                this.CharacterCasing = CharacterCasing.Upper;
                this.TextAlign = HorizontalAlignment.Right;
            }
            #endregion

            /// <summary>
            /// A key that fails every check is swallowed by setting Handled. With no parameter
            /// assigned every key passes. Backspace and digits always pass; '-' passes only in
            /// decimal mode when the range allows negatives; a-f and A-F pass only in hex mode.
            /// </summary>
            protected override void OnKeyPress(KeyPressEventArgs e)
            {
                base.OnKeyPress(e);

                if (parameter.Group == -1)
                    return;
                if (e.KeyChar == (char)Keys.Back)
                    return;
                if (e.KeyChar >= '0' && e.KeyChar <= '9')
                    return;
                switch (numericalType)
                {
                    case NumericalType.Decimalism:
                        if (this.canNagative && e.KeyChar == '-')
                            return;
                        break;
                    case NumericalType.Hexadecimal:
                        if((e.KeyChar >= 'a' && e.KeyChar <= 'f') || (e.KeyChar >= 'A' && e.KeyChar <= 'F'))
                            return;
                        break;
                    default:
                        break;
                }
                e.Handled = true;
            }

            #region 變數和屬性

            #region ParameterChange事件
            public event EventHandler ParameterChanged;
            #endregion

            #region AssignParameter
            /// <summary>
            /// True once a parameter other than the (-1, -1) placeholder has been assigned.
            /// </summary>
            public bool AssignParameter
            {
                get
                {
                    return parameter.Group != -1;
                }
            }
            #endregion

            #region Parameter
            /// <summary>
            /// Starts as Decimalism, the enum default, until a hex parameter is assigned.
            /// </summary>
            private NumericalType numericalType;
            private Parameter parameter = new Parameter(-1, -1);
            public Parameter Parameter
            {
                get
                {
                    return parameter;
                }
                set
                {
                    // 若Group或Number有一個是小於0的話,則歸零
                    if (value.Group < 0 || value.Number < 0)
                    {
                        value.Group = -1;
                        value.Number = -1;
                    }

                    // 若Group大於或等於ParameterListForm的類別型態常數欄位宣告的TotalParameterGroupNumber值的話,則引發例外
                    if (value.Group >= TotalParameterGroupNumber)
                        throw new Exception("SetValueTextBox的Parameter屬性的Group不能大於或等於" + TotalParameterGroupNumber);

                    // 若Number大於或等於指定Group的參數的個數(由owner.ParameterNumbers[value.Group]取得)的話,則引發例外
                    if (value.Group != -1 && value.Number >= owner.ParameterNumbers[value.Group])
                        throw new Exception("SetValueTextBox的Parameter屬性的Number不能大於或等於指定參數群組的參數的個數(" + owner.ParameterNumbers[value.Group] + ")");

                    // 若Group或Number有不一樣的話
                    if (value.Group != parameter.Group || value.Number != parameter.Number)
                    {
                        // Assigning the same parameter again does nothing: the text is not
                        // reloaded and no event is raised.
                        parameter = value;
                        if (parameter.Group >= 0)
                        {
                            // A range is "min-max", and a trailing 'h' marks it as hex. The '-'
                            // search starts at index 1, so a leading minus on min is not taken as
                            // the separator: for "-100-100" the index is 4, giving min -100 and
                            // max 100.
                            string rangeString = owner.Ranges[parameter.Group][parameter.Number];
                            int index = rangeString.IndexOf('-',1);
                            // Hex digit count is the word count times 4: word "1" gives 4 and word
                            // "2" gives 8.
                            int digit = int.Parse(owner.Word[parameter.Group][parameter.Number]) * 4;
                            char type = rangeString[rangeString.Length - 1];
                            if (type == 'h')
                            {
                                numericalType = NumericalType.Hexadecimal;
                                this.MaxLength = 8;
                                string minLimit = rangeString.Substring(0, index).PadLeft(digit, '0');
                                // The max substring leaves out the trailing 'h'. Both limits are
                                // padded with leading zeros to the digit count: "0-FFh" with one
                                // word gives "0000" and "00FF".
                                string maxLimit = rangeString.Substring(index + 1, rangeString.Length - (index + 1 + 1)).PadLeft(digit, '0');
                                for (int i = 0; i < maxLimit.Length; i++)
                                {
                                    // The limits are stored one character per position, so hex
                                    // input is later checked digit by digit.
                                    chMinValues[i] = minLimit[i];
                                    chMaxValues[i] = maxLimit[i];
                                }
                            }
                            else
                            {
                                numericalType = NumericalType.Decimalism;
                                // Eleven characters fit a sign plus ten digits.
                                this.MaxLength = 11;// -2147483648
                                string minLimit = rangeString.Substring(0, index);
                                string maxLimit = rangeString.Substring(index + 1, rangeString.Length - (index + 1));
                                minValue = long.Parse(minLimit);
                                maxValue = long.Parse(maxLimit);
                                // Negative input is allowed only when the lower limit itself
                                // starts with '-'.
                                if (rangeString[0] == '-')
                                {
                                    canNagative = true;
                                }
                                else
                                {
                                    canNagative = false;
                                }
                            }
                            // The box shows the owner's current stored value for this parameter.
                            this.Text = owner.settingValues[parameter.Group][parameter.Number];
                        }
                        else
                        {
                            this.Text = "";
                        }

                        // 引發ParameterChange事件(在此更改父Control的Parameter資訊)
                        if (ParameterChanged != null)
                            ParameterChanged(this, EventArgs.Empty);
                    }
                }
            }
            #endregion

            #region ParameterIndex
            /// <summary>
            /// Stored as given; the setter does no checking.
            /// </summary>
            private int parameterIndex = 0;
            public int ParameterIndex
            {
                get
                {
                    return parameterIndex;
                }
                set
                {
                    parameterIndex = value;
                }
            }
            #endregion

            #region ParameterType
            public NumericalType ParameterType
            {
                get
                {
                    return numericalType;
                }
            } 
            #endregion
            #endregion
            #region ValidataSettingValue
            /// <summary>
            /// Scratch values for the two-digit comparison in the one parameter that is checked in
            /// its own way below.
            /// </summary>
            private long Text67;
            private long chMinValues67;
            private long chMaxValues67;
            /// <summary>
            /// Returns true with an empty errorMsg when the text is acceptable; otherwise returns
            /// false with a message taken from GlobalVariable.MessageString. Empty text puts back
            /// the stored value and counts as valid.
            /// </summary>
            public bool ValidataSettingValue(out string errorMsg)
            {
                errorMsg = "";

                if (parameter.Group == -1)
                    return true;

                if (this.Text == "")
                {
                    this.Text = owner.settingValues[parameter.Group][parameter.Number];
                    return true;
                }
                
                switch (numericalType)
                {
                    case NumericalType.Decimalism:
                        long numerical;
                        if (long.TryParse(this.Text, out numerical))
                        {
                            // The parsed number is written back, so "007" becomes "7" before the
                            // range check; both limits are inclusive.
                            this.Text = numerical.ToString();
                            if (numerical < minValue || numerical > maxValue)
                            {
                                errorMsg = GlobalVariable.MessageString[18];
                                return false;
                            }
                        }
                        else
                        {
                            errorMsg = GlobalVariable.MessageString[46];
                            return false;
                        }
                        break;
                    case NumericalType.Hexadecimal:
                        // Hex input needs its exact length, 4 characters for one word and 8 for
                        // two; nothing pads shorter input.
                        if (this.Text.Length != 4 && owner.Word[parameter.Group][parameter.Number] == "1")
                        {
                            errorMsg = GlobalVariable.MessageString[19];
                            return false;
                        }
                        if (this.Text.Length != 8 && owner.Word[parameter.Group][parameter.Number] == "2")
                        {
                            errorMsg = GlobalVariable.MessageString[93];
                            return false;
                        }
                        // For this one SDH parameter, only digit 5 and the decimal pair at digits
                        // 6-7 are checked against the limits. Digits 0-4 are left unchecked. A
                        // pair that is not two decimal digits is out of range.
                        if (parameter.Group == 2 && parameter.Number == 23 && GlobalVariable.ServoType == ServoTypes.SDH)
                        {
                            this.Text = this.Text.ToUpperInvariant();
                            char changeChar = this.Text[6];
                            if (!long.TryParse(changeChar.ToString() + this.Text[7].ToString(), out Text67))
                            {
                                errorMsg = GlobalVariable.MessageString[18];
                                return false;
                            }
                            // Digits 6-7 of both limits are read as a decimal pair and compared as
                            // numbers, so "09" lies within "00" to "12".
                            long.TryParse(chMinValues[6].ToString() + chMinValues[7].ToString(), out chMinValues67);
                            long.TryParse(chMaxValues[6].ToString() + chMaxValues[7].ToString(), out chMaxValues67);
                            if (Text67 < chMinValues67 || Text67 > chMaxValues67)
                            {
                                errorMsg = GlobalVariable.MessageString[18];
                                return false;
                            }
                            // Digit 5 is compared by character code against the limit characters
                            // at the same position.
                            if (this.Text[5] < chMinValues[5] || this.Text[5] > chMaxValues[5])
                            {
                                errorMsg = GlobalVariable.MessageString[18];
                                return false;
                            }
                        }
                        else
                        {
                            // Every character is compared with the limit digits at its own
                            // position, each position on its own; with limits "0000" to "00FF",
                            // "0100" fails at position 1 because '1' is greater than '0'. Digits
                            // sort below letters in character code, so '9' < 'A' holds.
                            this.Text = this.Text.ToUpperInvariant();
                            for (int i = 0; i < this.Text.Length; i++)
                            {
                                if (this.Text[i] < chMinValues[i] || this.Text[i] > chMaxValues[i])
                                {
                                    errorMsg = GlobalVariable.MessageString[18];
                                    return false;
                                }
                            }
                        }
                        break;
                }
                return true;
            }
            #endregion

            #region 宣告用於External之Parameter Validata and Widow/Linux Flag

            #region 宣告用於External之Parameter Validata and Widow/Linux Flag變數和屬性
            /// <summary>
            /// Per-position hex limit characters, filled when a hex parameter is assigned; eight
            /// slots match the longest hex length.
            /// </summary>
            private char[] chMinValues = new char[8];
            private char[] chMaxValues = new char[8];

            /// <summary>
            /// Inclusive decimal limits, parsed from the range string when a decimal parameter is
            /// assigned.
            /// </summary>
            private long minValue;
            private long maxValue;
            private bool canNagative;
            #endregion
            #endregion

            #region 宣告件構和解構函式用到的變數和屬性

            #region 宣告Owner屬性
            /// <summary>
            /// The owner form supplies Ranges, Word, ParameterNumbers and settingValues, all
            /// indexed by group and then by number.
            /// </summary>
            private ParameterListForm owner;
            #endregion
            #endregion
        }
        #endregion

        #region 列舉
        /// <summary>
        /// 參數輸入的數字系統型態
        /// </summary>
        private enum NumericalType { Decimalism, Hexadecimal }
        /// <summary>
        /// 表示資料傳送的方式
        /// </summary>
        private enum CommunicationType { None, ReadAllParameter, WriteChangedParameter, WriteAllParameter, RefreshInitialValue, CompareParameter }
        /// <summary>
        /// The header rows of a saved file (infoHeader), in the order they are written; Num is their count.
        /// </summary>
        private enum eSubBookType { eP0, eP1, eP2, eP3, eP4, A, E, F, G, H, U, Num }
        #endregion

        #region 委派
        /// <summary>
        /// Runs one kind of transfer, returns whether it succeeded, and gives an error code through
        /// the out parameter.
        /// </summary>
        private delegate bool ParameterCommunicationDelegate(CommunicationType type, out int errorCode);
        #endregion
    }
}
