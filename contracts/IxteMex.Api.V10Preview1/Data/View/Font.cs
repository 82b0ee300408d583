namespace IxteMex.Api.Data.View
{
    /// <summary>
    /// A section label's font. Size and style carry the section editor's values as they are
    /// (typed as in the V9 contract: the editor's font type is not declared in any folder yet).
    /// </summary>
    public class Font
    {
        public Font(string fontFamily, object size, object style)
        {
            FontFamily = fontFamily;
            Size = size;
            Style = style;
        }

        public string FontFamily { get; set; }
        public object Size { get; set; }
        public object Style { get; set; }
    }
}
