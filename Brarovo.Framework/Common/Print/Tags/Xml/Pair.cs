using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>A line with a text at the left and another at the right edge; the right one in bold if asked.</summary>
    public class Pair : TagElement
    {
        public Pair(string left, string right, bool bold = false)
            : base("pair", new XAttribute("left", left ?? string.Empty), new XAttribute("right", right ?? string.Empty),
                bold ? new XAttribute("bold", true) : null)
        {
        }
    }
}
