/*
 * Serializable, immutable pair of XML elements named for before and after a document. The
 * constructor stores both unchecked, so either may be null.
 */
using System;
using System.Xml.Linq;

namespace Brarovo.CashServer.Services.Data
{
    [Serializable]
    public sealed class TextDocumentExtensions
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
