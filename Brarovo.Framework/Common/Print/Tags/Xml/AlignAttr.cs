using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>The horizontal alignment of a column's cells.</summary>
    public class AlignAttr : XAttribute
    {
        public static readonly AlignAttr Left = new AlignAttr(TagAttributes.LEFT);
        public static readonly AlignAttr Center = new AlignAttr(TagAttributes.CENTER);
        public static readonly AlignAttr Right = new AlignAttr(TagAttributes.RIGHT);

        private AlignAttr(string value)
            : base("align", value)
        {
        }
    }
}
