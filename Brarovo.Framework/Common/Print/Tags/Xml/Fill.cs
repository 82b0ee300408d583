using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>Content with the rest of its line filled with the given symbols.</summary>
    public class Fill : TagElement
    {
        public Fill(string symbols, params object[] content)
            : base("fill", new XAttribute(Line.SymbolsAttribute, symbols), content)
        {
        }
    }
}
