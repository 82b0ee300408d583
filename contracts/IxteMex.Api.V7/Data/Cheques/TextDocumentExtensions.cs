using System;
using System.Xml.Linq;

namespace IxteMex.Api.Data.Cheques
{
    /// <summary>
    /// Markup a plug-in prints before and after a document.
    /// </summary>
    [Serializable]
    public class TextDocumentExtensions
    {
        public TextDocumentExtensions(XElement beforeDocument, XElement afterDocument)
        {
            BeforeDocument = beforeDocument;
            AfterDocument = afterDocument;
        }

        public XElement BeforeDocument { get; }

        public XElement AfterDocument { get; }
    }
}
