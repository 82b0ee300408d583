using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>
    /// An element of the tape markup. Content may be text, other elements, attributes (the *Attr
    /// classes), sequences of these, or null (left out).
    /// </summary>
    public abstract class TagElement : XElement
    {
        protected TagElement(string name, params object[] content)
            : base(name, content)
        {
        }
    }
}
