using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>A line of repeated symbols across the width (the printer's own when no symbols are given).</summary>
    public class Line : TagElement
    {
        /// <summary>The attribute holding the symbols a line or fill repeats.</summary>
        public const string SymbolsAttribute = "symbols";

        public Line(params object[] content)
            : base("line", content)
        {
        }

        /// <summary>A line of the given symbols (the markup's "symbols" attribute).</summary>
        public Line(string symbols)
            : base("line", new XAttribute(SymbolsAttribute, symbols))
        {
        }
    }
}
