using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>The number of columns a cell spans.</summary>
    public class ColSpanAttr : XAttribute
    {
        public ColSpanAttr(int columns)
            : base("colspan", columns)
        {
        }
    }
}
