using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>A column one character wide that keeps its neighbours apart.</summary>
    public class SpaceColumn : Column
    {
        public SpaceColumn()
            : base(new XAttribute("width", 1))
        {
        }
    }
}
