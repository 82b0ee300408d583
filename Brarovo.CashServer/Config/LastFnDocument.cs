using System;
using System.Xml.Serialization;

namespace Brarovo.CashServer.Config
{
    /// <summary>
    /// Номер последнего фискального документа в определённом заказе
    /// на определённой кассе
    /// </summary>
    [XmlRoot("LastFnDocument")]
    public sealed class LastFnDocument
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; a deserialized record keeps the
        /// number found in the XML, or zero if the element is absent.
        /// </summary>
        public LastFnDocument()
        {
        }

        public LastFnDocument(Guid cashRegisterId, Guid orderId)
        {
            CashRegisterId = cashRegisterId;
            OrderId = orderId;
            // A new record starts at -1, meaning no fiscal document has yet been printed for this
            // order on this register.
            FnDocumentNumber = -1;
        }

        /// <summary>
        /// Id кассы
        /// </summary>
        [XmlElement("CashRegisterId")]
        public Guid CashRegisterId { get; set; }

        /// <summary>
        /// Id заказа
        /// </summary>
        [XmlElement("OrderId")]
        public Guid OrderId { get; set; }

        /// <summary>
        /// Номер последнего фискального документа
        /// </summary>
        [XmlElement("FnDocumentNumber")]
        public Int32 FnDocumentNumber { get; set; }
    }
}
