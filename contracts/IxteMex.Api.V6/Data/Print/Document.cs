using System;

namespace IxteMex.Api.Data.Print
{
    /// <summary>
    /// A document to print, as markup.
    /// </summary>
    [Serializable]
    public sealed class Document
    {
        public System.Xml.Linq.XElement Markup { get; set; }
    }
}
