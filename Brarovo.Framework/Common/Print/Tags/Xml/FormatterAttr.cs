using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>What to do with text too wide for its place: split it into lines, or cut it.</summary>
    public class FormatterAttr : XAttribute
    {
        public static readonly FormatterAttr Split = new FormatterAttr("split");
        public static readonly FormatterAttr Cut = new FormatterAttr("cut");

        private FormatterAttr(string value)
            : base("formatter", value)
        {
        }
    }
}
