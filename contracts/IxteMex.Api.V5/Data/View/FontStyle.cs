using System;

namespace IxteMex.Api.V5.Data.View
{
    /// <summary>
    /// Font style.
    /// </summary>
    [Flags]
    public enum FontStyle
    {
        None = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
    }
}
