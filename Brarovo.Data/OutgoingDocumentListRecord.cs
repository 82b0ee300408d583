/*
 * Represents one row of a distribution document list. The twenty shared document columns go to
 * EditableDocumentListRecord. This class adds the store, revenue and expense accounts, session and
 * cash numbers, total cost and two difference flags. The constructor sets only the store and the
 * two accounts; the other five fields keep their type defaults (0, 0, 0m, false, false) until set.
 * ReturnedInvoiceListRecord and SalesDocumentListRecord build on this class by forwarding all
 * twenty-three arguments.
 */
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Строка в списке распределительного документа
    /// </summary>
    [DataClassAttribute("OutgoingDocumentListRecord")]
    public class OutgoingDocumentListRecord : EditableDocumentListRecord
    {
        private Store store;
        private Account revenueAccount;
        private Account expenseAccount;
        
        /// <summary>
        /// The five fields marked with a default value have no initializer, so their defaults are
        /// those of their types.
        /// </summary>
        [HasDefaultValueAttribute]
        private int sessionNumber;
        [HasDefaultValueAttribute]
        private int cashNumber;
        /// <summary>
        /// Unlike the nullable base sums, this is a non-nullable decimal, so a cost of 0 cannot be
        /// told apart from a cost that was never filled.
        /// </summary>
        [HasDefaultValueAttribute]
        private decimal totalCost;
        /// <summary>
        /// Set independently of hasCostDifference; nothing here links the two flags.
        /// </summary>
        [HasDefaultValueAttribute]
        private bool hasDifference;
        [HasDefaultValueAttribute]
        private bool hasCostDifference;
        
        protected OutgoingDocumentListRecord() : base()
        {
        }

        /// <summary>
        /// The store parameter is separate from storeFrom and storeTo, which go to the base. The
        /// constructor does not derive one from the others.
        /// </summary>
        public OutgoingDocumentListRecord(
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
            Account expenseAccount)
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
                disableUserSaving)
        {
            // Stored after the base constructor, with no null checks.
            this.store = store;
            this.revenueAccount = revenueAccount;
            this.expenseAccount = expenseAccount;
        }

        /// <summary>
        /// Склад
        /// </summary>
        public Store Store
        {
            get
            {
                return store;
            }
            set
            {
                store = value;
            }
        }
        /// <summary>
        /// Счет прихода
        /// </summary>
        public Account RevenueAccount
        {
            get
            {
                return revenueAccount;
            }
            set
            {
                revenueAccount = value;
            }
        }
        
        /// <summary>
        /// Счет расхода
        /// </summary>
        public Account ExpenseAccount
        {
            get
            {
                return expenseAccount;
            }
            set
            {
                expenseAccount = value;
            }
        }

        /// <summary>
        /// Номер смены
        /// </summary>
        public int SessionNumber
        {
            get
            {
                return sessionNumber;
            }
            set
            {
                sessionNumber = value;
            }
        }

        /// <summary>
        /// Номер кассы
        /// </summary>
        public int CashNumber
        {
            get
            {
                return cashNumber;
            }
            set
            {
                cashNumber = value;
            }
        }

        /// <summary>
        /// Себестоиомость
        /// </summary>
        public decimal TotalCost
        {
            get
            {
                return totalCost;
            }
            set
            {
                totalCost = value;
            }
        }

        /// <summary>
        /// Расхождения
        /// </summary>
        public bool HasDifference
        {
            get
            {
                return hasDifference;
            }
            set
            {
                hasDifference = value;
            }
        }

        /// <summary>
        /// Расхождения
        /// </summary>
        public bool HasCostDifference
        {
            get
            {
                return hasCostDifference;
            }
            set
            {
                hasCostDifference = value;
            }
        }
    }
}
