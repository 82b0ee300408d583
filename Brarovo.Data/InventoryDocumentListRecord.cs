/*
 * Represents one row of an inventory document in a list. It adds the surplus and shortage
 * accounts, their sums, the set of fined users and an automatic flag to
 * AccountingDocumentListRecord. Unlike the rows built on EditableDocumentListRecord, its base
 * takes eighteen arguments with no isAutomatic or disableUserSaving, so the automatic flag is kept
 * here instead. The constructor never fills finedUsers, so that set stays null until assigned.
 */
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Строка в списке документа инвентаризации
    /// </summary>
    [DataClassAttribute("InventoryDocumentListRecord")]
    public class InventoryDocumentListRecord : AccountingDocumentListRecord
    {
        private Account accountSurplus;
        private Account accountShortage;

        /// <summary>
        /// Surplus and shortage totals are stored separately as given. This class neither nets them
        /// nor derives them from document rows.
        /// </summary>
        private decimal? surplusSum;
        private decimal? shortageSum;

        /// <summary>
        /// As a HashSet, it holds each user at most once by User's Equals and GetHashCode. The
        /// property hands out the live set, so a caller's changes alter this record.
        /// </summary>
        private HashSet<User> finedUsers;

        /// <summary>
        /// Held here because this base constructor has no isAutomatic parameter; it is false after
        /// the protected constructor.
        /// </summary>
        private bool automatic;

        protected InventoryDocumentListRecord()
        {
        }

        /// <summary>
        /// The first eighteen arguments go to the base in order, and the five after them are stored
        /// here.
        /// </summary>
        public InventoryDocumentListRecord(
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
            Account accountSurplus,
            Account accountShortage,
            decimal? surplusSum,
            decimal? shortageSum,
            bool automatic) 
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
                sum)
        {
            this.accountSurplus = accountSurplus;
            this.accountShortage = accountShortage;
            this.surplusSum = surplusSum;
            this.shortageSum = shortageSum;
            this.automatic = automatic;
        }
        
        /// <summary>
        /// Куда списываются излишки
        /// </summary>
        public Account AccountSurplus
        {
            get
            {
                return accountSurplus;
            }
            set
            {
                accountSurplus = value;
            }
        }

        /// <summary>
        /// Откуда списываются недостачи
        /// </summary>
        public Account AccountShortage
        {
            get
            {
                return accountShortage;
            }
            set
            {
                accountShortage = value;
            }
        }
        /// <summary>
        /// Сумма излишков
        /// </summary>
        public decimal? SurplusSum
        {
            get
            {
                return surplusSum;
            }
            set
            {
                surplusSum = value;
            }
        }
        /// <summary>
        /// Сумма недостач
        /// </summary>
        public decimal? ShortageSum
        {
            get
            {
                return shortageSum;
            }
            set
            {
                shortageSum = value;
            }
        }
        /// <summary>
        /// Браки, от кого браки, список
        /// </summary>
        public HashSet<User> FinedUsers
        {
            get
            {
                return finedUsers;
            }
            set
            {
                finedUsers = value;
            }
        }

        /// <summary>
        /// Является ли документ автоматическим
        /// </summary>
        public bool Automatic
        {
            get
            {
                return automatic;
            }
            set
            {
                automatic = value;
            }
        }
    }
}
