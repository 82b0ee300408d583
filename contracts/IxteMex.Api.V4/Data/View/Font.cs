using System;

namespace IxteMex.Api.V4.Data.View
{
    /// <summary>
    /// A font: family, size and style.
    /// </summary>
    [Serializable]
    public sealed class Font
    {
        public Font(string fontFamily, float size, FontStyle style)
        {
            FontFamily = fontFamily;
            Size = size;
            Style = style;
        }

        public string FontFamily { get; private set; }

        public float Size { get; private set; }

        public FontStyle Style { get; private set; }
    }
}
