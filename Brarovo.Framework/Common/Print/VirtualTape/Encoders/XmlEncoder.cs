using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Brarovo.Framework.Common.Print.Tags;

namespace Brarovo.Framework.Common.Print.VirtualTape.Encoders
{
    /// <summary>Turns a laid-out tape into the XML document a device takes (the Xml markup encoding).</summary>
    public sealed class XmlEncoder
    {
        /// <summary>
        /// A doc element holding a copy of each line of <paramref name="formattedDocument"/> (an
        /// element named after its font), every character XML cannot carry left out of the text,
        /// so the document can always be written out.
        /// </summary>
        public XElement Encode(XElement formattedDocument)
        {
            return new XElement(TagDoc.Instance.Name,
                formattedDocument.Elements().Select(line => new XElement(line.Name, line.Attributes(), ValidXmlText(line.Value))));
        }

        private static string ValidXmlText(string text) => new string(text.Where(XmlConvert.IsXmlChar).ToArray());
    }
}
