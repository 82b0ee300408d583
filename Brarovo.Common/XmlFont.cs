namespace Brarovo.Common
{
    /// <summary>
    /// A font stored as XML (for example the font of a restaurant section mark): the family name,
    /// the size in points and the style flags.
    /// </summary>
    public class XmlFont
    {
        public string FontFamily { get; set; }

        /// <summary>
        /// Size in points.
        /// </summary>
        public float Size { get; set; }

        public XmlFontStyle Style { get; set; }
    }
}
