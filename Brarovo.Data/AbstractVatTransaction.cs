/*
 * Abstract accounting transaction that adds an optional VAT percent to AccountingTransaction.
 * Neither constructor takes the percent, so it is null until NdsPercent is set.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /**
     * Абстрактная бухгалтерская проводка (VAT - Value Added Tax)
     */
    [DataClass( "AbstractVatTransaction" )]
    [PublicAPI]
    public abstract class AbstractVatTransaction : AccountingTransaction
    {
        /**
         * The VAT percent applied to the transaction.
         */
        decimal? ndsPercent;

        protected AbstractVatTransaction()
        {
        }

        /// <summary>
        /// Forwards all thirteen arguments to AccountingTransaction in the same order; none of them
        /// sets ndsPercent.
        /// </summary>
        protected AbstractVatTransaction( Guid id, DepartmentEntity department, DateTime date, ProductSize productSize, TransactionType type, AccountingTransactionPart from,
          AccountingTransactionPart to, decimal? sum, string num, Guid? documentId, Guid? documentItemId, string comment, Guid? sessionId )
            : base( id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId )
        {
        }

        /// <summary>
        /// Minimal form with only the id, date, type and the two transaction parts.
        /// </summary>
        protected AbstractVatTransaction( Guid id, DateTime date, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to )
            : base( id, date, type, from, to )
        {
        }

        /// <see cref="ndsPercent"/>
        public decimal? NdsPercent
        {
            get { return ndsPercent; }
            set { ndsPercent = value; }
        }
    }
}
