/*
 * Extends the outgoing-document row with a nullable discount sum and a nullable cost sum for sales
 * lists. The constructor forwards twenty-three arguments to OutgoingDocumentListRecord and stores
 * the two sums last. selfPriceSum sits beside the inherited non-nullable TotalCost, and this class
 * does not relate the two.
 */
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Строка в списке документа продажи
    /// </summary>
    [DataClassAttribute("SalesDocumentListRecord")]
    public class SalesDocumentListRecord : OutgoingDocumentListRecord
    {
        /// <summary>
        /// Сумма скидки
        /// </summary>
        private decimal? discountSum;
        /// <summary>
        /// Себестоимость
        /// </summary>
        private decimal? selfPriceSum;

        protected SalesDocumentListRecord() : base()
        {
        }

        /// <summary>
        /// discountSum and selfPriceSum are both decimal?, so passing them in the wrong order
        /// compiles without complaint.
        /// </summary>
        public SalesDocumentListRecord(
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
            Store store,
            Account revenueAccount,
            Account expenseAccount,
            decimal? discountSum,
            decimal? selfPriceSum)
            : 
            base(
                documentID,
                date,
                number,
                type,
                processed,
                deleted,
                dateCreated,
                dateModified,
                userCreated,
                userModified,
                comment,
                documentSummary,
                counteragent,
                storeFrom,
                storeTo,
                amount,
                sumWithoutNds,
                sum,
                isAutomatic,
                disableUserSaving,
                store,
                revenueAccount,
                expenseAccount)
        {
            // Stored as given; neither sum is checked against the inherited sum or amount.
            this.discountSum = discountSum;
            this.selfPriceSum = selfPriceSum;
        }

        /// <summary>
        /// Null means no discount value was supplied, which differs from a discount of 0.
        /// </summary>
        public decimal? DiscountSum
        {
            get
            {
                return discountSum;
            }
            set
            {
                discountSum = value;
            }
        }
        public decimal? SelfPriceSum
        {
            get
            {
                return selfPriceSum;
            }
            set
            {
                selfPriceSum = value;
            }
        }
    }
}
