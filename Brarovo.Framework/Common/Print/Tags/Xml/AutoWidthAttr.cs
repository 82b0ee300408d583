using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>A column as wide as its widest cell; the other columns share what is left.</summary>
    public class AutoWidthAttr : XAttribute
    {
        public AutoWidthAttr()
            : base("autowidth", true)
        {
        }
    }
}
