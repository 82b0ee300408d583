using System;

namespace IxteMex.Api.Data.Print
{
    [Serializable]
    public class Document
    {
        public System.Xml.Linq.XElement Markup { get; set; }
    }
}
