using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("EgaisOutgoingInvoiceType")]
    public enum EgaisOutgoingInvoiceType {
        /// <summary>
        /// Наша отправленная накладная.
        /// </summary>
        WB_INVOICE_FROM_ME,
        /// <summary>
        /// Наш возврат нам.
        /// </summary>
        WB_RETURN_TO_ME,
        /// <summary>
        /// Пришедшая нам накладная.
        /// </summary>
        WB_INVOICE_TO_ME,
        /// <summary>
        /// Отправленный нами возврат.
        /// </summary>
        WB_RETURN_FROM_ME,
        /// <summary>
        /// Внутреннее договорное.
        /// </summary>
        WB_INTERNAL,
    }
}
