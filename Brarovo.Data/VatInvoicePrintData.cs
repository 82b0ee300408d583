/*
 * Container of two VAT-invoice-data lists, originals and duplicates, created empty with the
 * object; callers fill them by adding to the collections returned by the getters.
 */
using System.Collections.Generic;

using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Контейнер классов, содержащих информацию по счетам-фактурам.
    /// </summary>
    [DataClass("VatInvoicePrintData")]
    public class VatInvoicePrintData
    {
        /// <summary>
        /// Readonly and without a setter, so the list object itself never changes and is never
        /// null; only its contents do.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly ICollection<VatInvoiceData> originalInvoices = new List<VatInvoiceData>();
        [NotNullField, HasDefaultValue]
        private readonly ICollection<VatInvoiceData> duplicatedInvoices = new List<VatInvoiceData>();

        public ICollection<VatInvoiceData> OriginalInvoices
        {
            get { return originalInvoices; }
        }

        public ICollection<VatInvoiceData> DuplicatedInvoices
        {
            get { return duplicatedInvoices; }
        }
    }
}
