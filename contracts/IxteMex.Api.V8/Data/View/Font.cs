using System;

namespace IxteMex.Api.Data.View
{
    /// <summary>
    /// A font: family, em size and style.
    /// </summary>
    [Serializable]
    public class Font
    {
        public Font(string fontFamily, float emSize, FontStyle style)
        {
            FontFamily = fontFamily;
            EmSize = emSize;
            Style = style;
        }

        public string FontFamily { get; set; }

        public float EmSize { get; set; }

        public FontStyle Style { get; set; }
    }
}
