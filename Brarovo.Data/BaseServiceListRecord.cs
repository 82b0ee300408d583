/*
 * Carries one row of a service-list document for display in lists. The twenty generic document
 * columns are handed to EditableDocumentListRecord. This class adds the incoming invoice number,
 * revenue account, invoice string, source document number and date, supplier employee and
 * department. The long constructor forwards its first twenty arguments to the base in the same
 * order and stores the remaining seven. IncomingServiceListRecord extends it by the same pattern.
 * All properties are plain get/set with no checks, so any of these fields may be null.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Types;
using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Строка в списке расходной накладной подачи в цех
    /// </summary>
    [DataClassAttribute("BaseServiceListRecord")]
    public class BaseServiceListRecord : EditableDocumentListRecord
    {
        private string invoiceIncomingNumber;
        private Account revenueAccount;
        /// <summary>
        /// Free-form string rather than a document reference; no format is imposed on it.
        /// </summary>
        private string invoice;
        private string docNumber;
        /// <summary>
        /// Null when no source document date is known; nothing ties it to DocNumber being set.
        /// </summary>
        private DateTime? docDate;
        private User supplier;
        private DepartmentEntity department;

        /// <summary>
        /// Creates an empty record whose own fields stay null until the setters are called.
        /// </summary>
        protected BaseServiceListRecord()
            : base()
        { }

        /// <summary>
        /// Parameter order matters here. The first twenty arguments go positionally to the base
        /// constructor, and IncomingServiceListRecord passes all twenty-seven through. Inserting or
        /// reordering a parameter therefore shifts every subclass call, and several neighbours
        /// share the string or User type, so a swap still compiles.
        /// </summary>
        public BaseServiceListRecord(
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
            Account revenueAccount,
            string invoice,
            string docNumber,
            DateTime? docDate,
            User supplier,
            DepartmentEntity department)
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
            // Stored only after the base has initialised the shared columns; none of these seven
            // values is checked for null.
            this.invoiceIncomingNumber = invoiceIncomingNumber;
            this.revenueAccount = revenueAccount;
            this.invoice = invoice;
            this.docNumber = docNumber;
            this.docDate = docDate;
            this.supplier = supplier;
            this.department = department;
        }

        /// <summary>
        /// Входящий номер накладной
        /// </summary>
        public string InvoiceIncomingNumber
        {
            get
            {
                return invoiceIncomingNumber;
            }
            set
            {
                invoiceIncomingNumber = value;
            }
        }

        /// <summary>
        /// Счет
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
        /// Доверенность
        /// </summary>
        public string Invoice
        {
            get
            {
                return invoice;
            }
            set
            {
                invoice = value;
            }
        }

        /// <summary>
        /// Номер документа
        /// </summary>
        public string DocNumber
        {
            get
            {
                return docNumber;
            }
            set
            {
                docNumber = value;
            }
        }

        /// <summary>
        /// Дата документа, на основании которого делается данный документ
        /// </summary>
        public DateTime? DocDate
        {
            get
            {
                return docDate;
            }
            set
            {
                docDate = value;
            }
        }

        /// <summary>
        /// Сотрудник поставщика передал
        /// </summary>
        public User Supplier
        {
            get
            {
                return supplier;
            }
            set
            {
                supplier = value;
            }
        }

        /// <summary>
        /// Подразделение
        /// </summary>
        public DepartmentEntity Department
        {
            get
            {
                return department;
            }
            set
            {
                department = value;
            }
        }
    }
}
