namespace GalvoNor
{
    /// <summary>
    /// 訊息: each member is its index in GlobalVariable.MessageString ([MessageString] of the
    /// language file).
    /// </summary>
    internal enum AppMessageBox
    {
        需至少選取一個擷取項目 = 29,
        命令無法完成通訊 = 30,
    }
}
