using System;
using System.Xml.Linq;

namespace IxteMex.Api.Data.Print
{
    public class Document
    {
        /// <summary>The document markup: the root element of the print document.</summary>
        public XElement Markup { get; set; }

        public static implicit operator Document(XElement markup)
        {
            return markup == null ? null : new Document { Markup = markup };
        }

        public static implicit operator XElement(Document document)
        {
            return document?.Markup;
        }

        /// <summary>Builds a document from the markup of an XML document.</summary>
        public static Document Parse(XDocument document)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));
            return new Document { Markup = document.Root };
        }

        public override string ToString()
        {
            return Markup?.ToString();
        }

        /// <summary>Wraps the markup into an XML document.</summary>
        public XDocument ToXDocument()
        {
            return new XDocument(Markup);
        }
    }
}
