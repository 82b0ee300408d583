using System;
using System.Xml.Serialization;

namespace Brarovo.CashServer.Services.Config
{
    /// <summary>
    /// Данные о ближайшем доступном для поставки номере ФП, и о последней дате обновления информации по поставке
    /// </summary>
    [XmlRoot("VatInvoiceCounterInfo")]
    public sealed class VatInvoiceCounterInfo
    {
        public VatInvoiceCounterInfo()
        {
        }

        /// <summary>
        /// VatInvoiceNumber is left at zero by this constructor.
        /// </summary>
        public VatInvoiceCounterInfo(int cashNumber, DateTime refreshDate)
        {
            CashNumber = cashNumber;
            RefreshDate = refreshDate;
        }

        /// <summary>
        /// Номер кассы
        /// </summary>
        [XmlElement("CashNumber")]
        public int CashNumber { get; set; }

        /// <summary>
        /// Номер следующей ФП
        /// </summary>
        [XmlElement("VatInvoiceNumber")]
        public int VatInvoiceNumber { get; set; }

        /// <summary>
        /// Дата и время обновления информации по поставке
        /// </summary>
        [XmlElement("RefreshDate")]
        public DateTime RefreshDate { get; set; }
    }
}
