namespace IxteMex.Api.Data.View
{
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
