using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.Tags
{
    /// <summary>A tag of the virtual tape markup, known by its element name.</summary>
    public abstract class TagBase : ITag
    {
        protected TagBase(string name)
        {
            Name = name;
        }

        /// <summary>The name of the markup element.</summary>
        public string Name { get; }

        /// <summary>True for the root element of a tape document.</summary>
        public static bool IsRootDocTag(XElement element) => element != null && element.Name.LocalName == TagDoc.Instance.Name;

        /// <summary>True for an element of text in one of the fonts.</summary>
        public static bool IsTextTag(XElement element) => element != null && TagFont.IsFontName(element.Name.LocalName);

        public override string ToString() => Name;
    }
}
