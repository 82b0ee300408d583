using System;
using System.Xml.Linq;

namespace IxteMex.Api.Data.Print
{
    /// <summary>
    /// A piece of printable markup.
    /// </summary>
    [Serializable]
    public sealed class Document
    {
        public XElement Markup { get; set; }

        public static implicit operator Document(XElement markup)
        {
            return markup == null ? null : new Document { Markup = markup };
        }

        public static implicit operator XElement(Document document)
        {
            return document?.Markup;
        }
    }
}
