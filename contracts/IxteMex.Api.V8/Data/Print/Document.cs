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
    }
}
