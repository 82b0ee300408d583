/*
 * Extends the service-list row with an employee user and a from-date. The constructor takes all
 * twenty-seven BaseServiceListRecord arguments in the same order, forwards them unchanged and
 * stores the two extra values last. Neither new property has a check, and both are null after the
 * protected constructor.
 */
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Строка в списке приходной накладной подачи в цех
    /// </summary>
    [DataClassAttribute("IncomingServiceListRecord")]
    public class IncomingServiceListRecord : BaseServiceListRecord
    {
        private User employeePassToAccount;
        private DateTime? fromDate;

        protected IncomingServiceListRecord() : base()
        {
        }

        /// <summary>
        /// The argument list must track BaseServiceListRecord's exactly. Many neighbouring
        /// parameters are strings or User, so a reorder there compiles and silently puts values
        /// into the wrong fields.
        /// </summary>
        public IncomingServiceListRecord(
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
            DepartmentEntity department, 
            User employeePassToAccount, 
            DateTime? fromDate)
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
                invoiceIncomingNumber,
                revenueAccount,
                invoice,
                docNumber,
                docDate,
                supplier,
                department)
        {
            // Assigned after the base constructor returns, so all inherited members are already
            // set by this point.
            this.employeePassToAccount = employeePassToAccount;
            this.fromDate = fromDate;
        }


        /// <summary>
        /// Accepts any User, including null.
        /// </summary>
        public User EmployeePassToAccount
        {
            get
            {
                return employeePassToAccount;
            }
            set
            {
                employeePassToAccount = value;
            }
        }

        /// <summary>
        /// Nullable, with no ordering against DocDate or the document date enforced.
        /// </summary>
        public DateTime? FromDate
        {
            get
            {
                return fromDate;
            }
            set
            {
                fromDate = value;
            }
        }
    }
}
