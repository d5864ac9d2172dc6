/*
 * Exposes the parameter list form's protected routines as public members: reading and writing all
 * parameters, opening and saving parameter files, and looking up groups and values. The
 * constructor builds the base with false and then calls initializeParameterValues. The On
 * overrides turn read-complete, write-complete and communication-error notifications into public
 * events. The value getters read the form's loaded settings through getParameterValues and
 * getNewParameterValues, which give empty arrays before anything is loaded.
 */
using System;
using System.Windows.Forms;
using GalvoNor.FunctionDlg;

namespace GalvoNor
{
    #region ServoParameterHandler
    [Serializable]
    internal class ServoParameterHandler : GalvoNor.FunctionDlg.ParameterListForm
    {
        #region ServoParameterHandler 建構子

        /// <summary>
        /// initializeParameterValues runs after the base constructor, so the base form is already
        /// set up when it is called.
        /// </summary>
        public ServoParameterHandler() : base(false)
        {           
            initializeParameterValues();
        }

        #endregion

        #region 宣告事件用的覆寫方法(中繼方法)【override On 事件名稱】
        /// <summary>
        /// Each override raises its event with this handler as the sender; when no handler is
        /// attached, nothing happens.
        /// </summary>
        protected override void OnParameterReadComplete()
        {
            // 引發ParameterReadComplete事件
            if (ParameterReadComplete != null)
                ParameterReadComplete(this, new EventArgs());
        }

        protected override void OnParameterWriteComplete()
        {
            // 引發ParameterWriteComplete事件
            if (ParameterWriteComplete != null)
                ParameterWriteComplete(this, new EventArgs());
        }

        protected override void OnParameterCommunicationError()
        {
            // 引發ParameterCommunicationError事件
            if (ParameterCommunicationError != null)
                ParameterCommunicationError(this, new EventArgs());
        }
        #endregion

        #region 宣告事件
        /// <summary>
        /// 代表ParameterListForm當被Parent窗體呼叫以讀取全站參數緩衝區的值成功之後所引發的事件
        /// </summary>
        public event EventHandler ParameterReadComplete;
        /// <summary>
        /// 代表ParameterListForm當被Parent窗體呼叫以寫入全站參數緩衝區的值成功之後所引發的事件
        /// </summary>
        public event EventHandler ParameterWriteComplete;
        /// <summary>
        /// 代表ParameterListForm當被Parent窗體呼叫以讀取或寫入全站參數緩衝區的值失敗之後所引發的事件
        /// </summary>
        public event EventHandler ParameterCommunicationError;
        #endregion

        #region 公開的非靜態方法、屬性、欄位和事件(給其他類別存取、使用和監聽的成員)

        #region 方法

        #region StartReadAllParameters
        /// <summary>
        /// 啟用非同步讀取所有參數的工作
        /// </summary>
        public void StartReadAllParameters()
        {
            startReadAllParameters();
        }
        #endregion

        #region StartWriteAllParameters
        /// <summary>
        /// 啟用對寫入所有參數
        /// </summary>
        /// <param name="parameterValues">要寫入的所有參數值NxM陣列</param>
        public void StartWriteAllParameters(string[][] parameterValues)
        {
            startWriteAllParameters(parameterValues);
        }
        #endregion

        #region GetParameterGroupIndex
        /// <summary>
        /// 取得指定之參數群組名稱所對應的Index
        /// </summary>
        /// <param name="groupName">要取得參數數量的參數群組名稱</param>
        /// <returns>成功傳回指定值；失敗則傳回-1</returns>
        public int GetParameterGroupIndex(string groupName)
        {
            // A null or empty name returns -1 without searching.
            if (string.IsNullOrEmpty(groupName))
                return -1;

            // A linear, case-sensitive search that skips empty names; when names repeat, the first
            // match wins.
            string[] groupNames = getParameterGroupNames();
            for (int i = 0; i < groupNames.Length; i++)
            {
                if (!string.IsNullOrEmpty(groupNames[i]) && groupNames[i].Equals(groupName))
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion

        #region GetParameterLength
        /// <summary>
        /// 取得指定之參數群組索引值的參數數量
        /// </summary>
        /// <param name="groupName">要取得參數數量的參數群組名稱</param>
        /// <returns>成功傳回指定值；失敗則傳回-1</returns>
        public int GetParameterLength(string groupName)
        {
            // An unknown name reaches the index overload as -1.
            return GetParameterLength(GetParameterGroupIndex(groupName));
        }
        /// <summary>
        /// 取得指定之參數群組索引值的參數數量
        /// </summary>
        /// <param name="groupIndex">參數群組的索引值(從0開始)</param>
        /// <returns>成功傳回指定值；失敗則傳回-1</returns>
        public int GetParameterLength(int groupIndex)
        {
            return getParameterLength(groupIndex);
        }
        #endregion

        #region GetParameterGroupNames
        /// <summary>
        /// 取得ParameterListForm的全部參數群組名稱(群組文字標示)
        /// </summary>
        /// <returns>傳回陣列，若失敗則傳回長度為0的陣列</returns>
        public string[] GetParameterGroupNames()
        {
            return getParameterGroupNames();
        }
        #endregion

        #region OpenParameterFile
        /// <summary>
        /// 開啟舊的全站參數檔(*.sha)
        /// </summary>
        /// <param name="filename">指定的全站參數檔路徑及檔名(*.sha)</param>
        /// <param name="errorMessage">若發生錯誤時，傳回的錯誤訊息字串</param>
        /// <returns>成功傳回true，失敗則傳回false</returns>
        public bool OpenParameterFile(string filename, out string errorMessage)
        {
            return openParameterFile(filename, out errorMessage);
        }
        #endregion

        #region SaveParameterFile
        /// <summary>
        /// 儲存全站參數檔(*.sha)
        /// </summary>
        /// <param name="filename">指定的全站參數檔路徑及檔名(*.sha)</param>
        /// <param name="parameterValues">要儲存在全站參數檔(*.sha)中的所有參數值</param>
        /// <param name="errorMessage">若發生錯誤時，傳回的錯誤訊息字串</param>
        /// <returns>成功傳回true，失敗則傳回false</returns>
        public bool SaveParameterFile(string filename, string[][] parameterValues, out string errorMessage)
        {
            return saveParameterFile(filename, parameterValues, out errorMessage);
        }
        #endregion

        #region GetParameterValues
        /// <summary>
        /// 取出指定的參數群組，並指定開始及要回傳的個數，最後以字串陣列型態回傳，若指定之群組名稱不存在則回傳長度為0的陣列
        /// 若要回傳的個數超過可用的個數，則亦回傳長度為0的陣列。
        /// </summary>
        /// <param name="groupName">參數群組名稱</param>
        /// <param name="index">開始的位置</param>
        /// <param name="length">要回傳的個數</param>
        /// <returns>字串陣列</returns>
        public string[] GetParameterValues(string groupName, int index, int length)
        {
            return GetParameterValues(GetParameterGroupIndex(groupName), index, length);
        }
        /// <summary>
        /// 取出指定的參數群組，並指定開始及要回傳的個數，最後以字串陣列型態回傳，若指定之群組名稱不存在則回傳長度為0的陣列
        /// 若要回傳的個數超過可用的個數，則亦回傳長度為0的陣列。
        /// </summary>
        /// <param name="groupIndex">參數群組索引值</param>
        /// <param name="index">開始的位置</param>
        /// <param name="length">要回傳的個數</param>
        /// <returns>字串陣列</returns>
        public string[] GetParameterValues(int groupIndex, int index, int length)
        {
            #region 若索引值小於0則傳回長度為0的陣列
            // Negative arguments return an empty array right away.
            if (groupIndex < 0 || index < 0 || length < 0)
                return new string[0];
            #endregion

            #region 準備開始取出
            string[][] parameterValues = getParameterValues();
            #region 若要取出的參數群組名稱不存在則傳回長度為0的陣列
            // The outer array holds one entry per group. When nothing is loaded it is empty, so
            // every group index falls here.
            if (groupIndex >= parameterValues.GetLength(0))
                return new string[0];
            #endregion

            #region 若要取出的開始位置大於等於指定Group的參數的個數時則亦回傳長度為0的陣列
            if (index >= parameterValues[groupIndex].Length)
                return new string[0];
            #endregion

            #region 若要取出的範圍超過指定Group的參數的個數時則亦回傳長度為0的陣列
            // Example: with 10 values in a group, index 8 and length 2 copy values 8 and 9, while
            // length 3 gives 11 > 10 and returns an empty array.
            if (length + index > parameterValues[groupIndex].Length)
                return new string[0];
            #endregion

            string[] memberValues = new string[length];
            // The result is a new array, so replacing its elements does not change the stored
            // values.
            Array.Copy(parameterValues[groupIndex], index, memberValues, 0, length);
            #endregion
            return memberValues;
        }
        /// <summary>
        /// 取出全部參數的值
        /// </summary>
        /// <returns>字串陣列</returns>
        public string[][] GetAllParameterValues()
        {
            // Returns the stored jagged array itself, not a copy, so changes made through it reach
            // the form's values.
            return getParameterValues();
        }
        #endregion

        #region GetNewParameterValues

        /// <summary>
        /// Returns the form's InitialValues, or an empty jagged array when there are none.
        /// </summary>
        public string[][] GetNewParameterValues()
        {
            return getNewParameterValues();
        }
        #endregion
        #endregion

        #endregion
    }
    #endregion
}
