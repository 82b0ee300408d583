using Brarovo.CashServer.Services.DataExchange.Serialization.Wcf;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Реквизиты для печати документа по схеме НРЭФД
    /// </summary>
    [ValueObject]
    public sealed class EInvoicePopupResult
    {
        /// <summary>
        /// Проверить на null
        /// </summary>
        public bool IsEmpty => OrganizationDetailsInfo == null;

        /// <summary>
        /// Детали создания необходимого Юр Лица или ИП на стороне front.
        /// </summary>
        public OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

        /// <summary>
        /// Данные о компании, от которой проводится банковская операция. 
        /// </summary>
        public PaCompanyDetails PaCompanyDetails { get; set; }

        /// <summary>
        /// Требуется ли печатать чек
        /// </summary>
        public bool PrintReceiptCheque { get; set; }

        /// <summary>
        /// Платежная операция предполагает раздельный учет НДС.
        /// </summary>
        public bool IsSplitVat { get; set; }

        /// <summary>
        /// No argument is validated, so either details object may be null. The parameterless
        /// constructor leaves both flags false.
        /// </summary>
        public EInvoicePopupResult(
            OrganizationDetailsInfo organizationDetailsInfo,
            PaCompanyDetails paCompanyDetails,
            bool printReceiptCheque,
            bool isSplitVat)
        {
            OrganizationDetailsInfo = organizationDetailsInfo;
            PaCompanyDetails = paCompanyDetails;
            PrintReceiptCheque = printReceiptCheque;
            IsSplitVat = isSplitVat;
        }

        public EInvoicePopupResult()
        {
        }
    }
}
