/*
 * Two VAT invoice kinds, registered under the data-class name VatInvoiceType.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass("VatInvoiceType")]
    public enum VatInvoiceType {
        EXPOSED_BY_PRODUCTS,
        CONSOLIDATED_BY_TAX_CATEGORIES
    }
}
