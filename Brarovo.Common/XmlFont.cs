using System.Drawing;

namespace Brarovo.Common
{
    /// <summary>
    /// A font as it is stored in XML (a restaurant section mark keeps its font this way):
    /// family name, size in points and style. Read back with the XML serializer.
    /// </summary>
    public class XmlFont
    {
        public string FontFamily { get; set; }

        public float Size { get; set; }

        public FontStyle Style { get; set; }
    }
}
