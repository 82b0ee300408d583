using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>The vertical alignment of a column's cells when a row takes several lines.</summary>
    public class VAlignAttr : XAttribute
    {
        public static readonly VAlignAttr Top = new VAlignAttr("top");
        public static readonly VAlignAttr Bottom = new VAlignAttr("bottom");

        private VAlignAttr(string value)
            : base("valign", value)
        {
        }
    }
}
