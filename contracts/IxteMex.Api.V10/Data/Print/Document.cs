using System;
using System.Xml.Linq;

namespace IxteMex.Api.Data.Print
{
    /// <summary>A print document: its markup, converted to and from the markup's XML and text.</summary>
    [Serializable]
    public class Document
    {
        public XElement Markup { get; set; }

        public static implicit operator Document(XElement markup)
        {
            return markup == null ? null : new Document { Markup = markup };
        }

        public static implicit operator Document(string markup)
        {
            return markup == null ? null : new Document { Markup = XElement.Parse(markup) };
        }

        public static implicit operator XElement(Document document)
        {
            return document?.Markup;
        }

        public override string ToString()
        {
            return Markup?.ToString();
        }
    }
}
