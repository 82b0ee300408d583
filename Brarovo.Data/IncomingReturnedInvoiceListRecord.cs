/*
 * Describes an incoming returned invoice in a document list. It builds on the outgoing-document
 * record and adds the caption of the outgoing invoice that is being returned. The public
 * constructor sends the twenty document values, plus a store and the revenue and expense accounts,
 * to the base constructor, and keeps only the caption itself.
 */
using System;
using Brarovo;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Data.Utils;

namespace Brarovo.Data
{
	/// <summary>
	/// Запись о входящей возвратной накладной.
	/// </summary>
    [DataClass("IncomingReturnedInvoiceListRecord")]
	public class IncomingReturnedInvoiceListRecord : OutgoingDocumentListRecord
	{
        /// <summary>
        /// Protected parameterless form for derived classes; with it the caption stays null until
        /// it is set through OutgoingInvoiceCaption.
        /// </summary>
        protected IncomingReturnedInvoiceListRecord() {}

        public IncomingReturnedInvoiceListRecord(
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
			string outgoingInvoiceCaption
            )
            : base(documentID, date, number, type, processed, deleted, 
            dateCreated, dateModified, userCreated, userModified, comment, documentSummary, counteragent, 
            storeFrom, storeTo, amount, sumWithoutNds, sum, isAutomatic, disableUserSaving,
			store, revenueAccount, expenseAccount)
        {
			// Stored after the base call; the field is declared below the constructor, which C#
			// allows because the order of members does not matter.
			this.outgoingInvoiceCaption = outgoingInvoiceCaption;
        }

        private string outgoingInvoiceCaption;
        /// <summary>
        /// Имя исходящей (возвращаемой) накладной
        /// </summary>
	    public string OutgoingInvoiceCaption { get { return outgoingInvoiceCaption; } set { outgoingInvoiceCaption = value; } }
	}
}
