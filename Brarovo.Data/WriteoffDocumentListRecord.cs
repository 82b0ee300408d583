/*
 * Represents a write-off document row in lists, adding a single expense account to
 * EditableDocumentListRecord. The constructor forwards the twenty shared arguments unchanged and
 * stores accountTo last. The protected constructor leaves accountTo null.
 */
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Строка в списке документа списания
    /// </summary>
    [DataClassAttribute("WriteoffDocumentListRecord")]
    public class WriteoffDocumentListRecord : EditableDocumentListRecord
    {
        /// <summary>
        /// The only account field this class holds; any other accounts come from the base record.
        /// </summary>
        private Account accountTo;

        protected WriteoffDocumentListRecord()
            : base()
        { }

        /// <summary>
        /// The first twenty parameters must match EditableDocumentListRecord's constructor in order
        /// and type.
        /// </summary>
        public WriteoffDocumentListRecord(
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
            Account accountTo)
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
            this.accountTo = accountTo;
        }

        /// <summary>
        /// Счет Расхода
        /// </summary>
        public Account AccountTo
        {
            get
            {
                return accountTo;
            }
            set
            {
                // No null check, so a row may carry no expense account.
                accountTo = value;
            }
        }
    }
}
