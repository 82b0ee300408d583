/*
 * Describes a supplier invoice in a document list. It adds the supplier's own invoice number, two
 * discrepancy flags, a text form of the invoice, and two nullable checks for on-time delivery and
 * for matching the order. The public constructor passes the same twenty document values up to the
 * base and stores only the supplier number and the general discrepancy flag. The remaining fields
 * are filled through their properties after construction.
 */
using System;
using Brarovo;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Запись о накладной поставщика
    /// </summary>
    [DataClass("IncomingInvoiceListRecord")]
    public class IncomingInvoiceListRecord : EditableDocumentListRecord
    {
        /// <summary>
        /// Starts false and is set only through HasPriceDeviations; it is separate from
        /// hasDifference, which the constructor fills.
        /// </summary>
        [HasDefaultValue]
        private bool hasPriceDeviations;
        private string invoiceIncomingNumber;
        private bool hasDifference;
        private string invoice;
        /// <summary>
        /// Nullable, so a record can hold no answer at all, as distinct from a definite yes or no;
        /// both values stay null unless they are set through their properties.
        /// </summary>
        private bool? deliveryOnTime;
        private bool? matchesToTheOrder;

        /// <summary>
        /// Protected parameterless form for derived classes; it leaves all six fields at their
        /// defaults, while the field initializer in the base still makes the record editable.
        /// </summary>
        protected IncomingInvoiceListRecord() {}

        public IncomingInvoiceListRecord(
            Guid? documentID,
            DateTime? date,
            string number,
            DocumentType type,
            bool processed,
            bool deleted,
            DateTime? dateCreated,
            DateTime? dateModified,
            User userCreated,
            User userModified,
            string comment,
            string documentSummary,
            User counteragent,
            Store storeFrom,
            Store storeTo,
            decimal? amount,
            decimal? sumWithoutNds,
            decimal? sum,
            bool isAutomatic,
            bool disableUserSaving,
            string invoiceIncomingNumber,
            bool hasDifference)
            : base(documentID, date, number, type, processed, deleted, 
            dateCreated, dateModified, userCreated, userModified, comment, documentSummary, counteragent, 
            storeFrom, storeTo, amount, sumWithoutNds, sum, isAutomatic, disableUserSaving)
        {
            // The other four fields are not constructor parameters, so a newly built record has
            // false or null in them.
            this.invoiceIncomingNumber = invoiceIncomingNumber;
            this.hasDifference = hasDifference;
        }

        /// <summary>
        /// Номер накладной поставщика
        /// </summary>
        public string InvoiceIncomingNumber { get { return invoiceIncomingNumber; } set { invoiceIncomingNumber = value; } }
        /// <summary>
        /// Есть расхождения
        /// </summary>
        public bool HasDifference { get { return hasDifference; } set { hasDifference = value; } }
        /// <summary>
        /// Накладная в строковом представлении
        /// </summary>
        public string Invoice { get { return invoice; } set { invoice = value; } }
        /// <summary>
        /// Поставлено в срок
        /// </summary>
        public bool? DeliveryOnTime { get { return deliveryOnTime; } set { deliveryOnTime = value; } }
        /// <summary>
        /// Соответствует заявке
        /// </summary>
        public bool? MatchesToTheOrder { get { return matchesToTheOrder; } set { matchesToTheOrder = value; } }
        /// <summary>
        /// Есть расхождения в ценах
        /// </summary>
        public bool HasPriceDeviations { get { return hasPriceDeviations; } set { hasPriceDeviations = value; } }
    }
}
