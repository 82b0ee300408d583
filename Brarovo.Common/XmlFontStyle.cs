using System;

namespace Brarovo.Common
{
    /// <summary>
    /// Style flags of an <see cref="XmlFont"/>; they combine, and Regular is none of them.
    /// </summary>
    [Flags]
    public enum XmlFontStyle
    {
        Regular = 0,

        Bold = 1,

        Italic = 2,

        Underlined = 4,

        Strikeout = 8,
    }
}
