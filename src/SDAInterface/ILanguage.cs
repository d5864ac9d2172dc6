namespace SDAInterface
{
    /// <summary>
    /// A control whose texts come from a section of a language file.
    /// </summary>
    public interface ILanguage
    {
        void LanguageChanged(string file, string section);
    }
}
