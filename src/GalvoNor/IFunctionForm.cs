namespace GalvoNor
{
    /// <summary>
    /// 功能視窗: what MainForm tells each of its MDI children.
    /// </summary>
    public interface IFunctionForm
    {
        void LanguageChanged(string filePath);
        void OnlineModeChanged(bool bOnline);
        void ContinuingCommunicationFlagIsSet();
        void ContinuingCommunicationFlagIsCleared();
    }
}
