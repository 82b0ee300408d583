/*
 * Holds the rows of the VAT-invoice report: a list of summary items created empty with the object
 * and filled through the getter, and a detailed list that starts null and is replaced as a whole
 * through its setter.
 */
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Данные письма в сво 845
    /// </summary>
    [DataClass("VatInvoiceReportData")]
    public class VatInvoiceReportData
    {
        [NotNullField, HasDefaultValue]
        private readonly List<VatInvoiceReportItem> items = new List<VatInvoiceReportItem>();
        private List<DetailedVatInvoiceReportItem> detailedItems;

        public List<VatInvoiceReportItem> Items
        {
            get { return items; }
        }

        /// <summary>
        /// Детали 845
        /// </summary>
        public List<DetailedVatInvoiceReportItem> DetailedItems
        {
            get { return detailedItems; }
            set { detailedItems = value; }
        }
    }
}
