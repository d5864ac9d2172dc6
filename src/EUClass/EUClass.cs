using System;
using System.Drawing;
using System.Windows.Forms;

namespace EUClass
{
    /// <summary>
    /// A font described by name, size and style; Font builds it.
    /// </summary>
    [Serializable]
    public class FontProperty
    {
        public FontProperty(string name, float size, FontStyle style)
        {
            Name = name;
            Size = size;
            Style = style;
        }

        public string Name { get; set; }
        public float Size { get; set; }
        public FontStyle Style { get; set; }

        public Font Font
        {
            get { return new Font(Name, Size, Style); }
        }
    }

    /// <summary>
    /// A Button of its own type: ToString gives "EUClass.MyButton, Text: " + Text.
    /// </summary>
    public class MyButton : Button
    {
    }
}
