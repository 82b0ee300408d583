/*
 * Common abstract base of the incoming and outgoing service documents, extending
 * AbstractIncomingDocument with a department, a revenue account, a separate document-number string
 * and an optional contract date.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using System.Data.Linq.Mapping;
using System;

namespace Brarovo.Data 
{

    /// <summary>
    /// Surrogate-класс для IncomingService и OutgoingService
    /// </summary>
    [DataClass("BaseService")]
    public abstract class BaseService : AbstractIncomingDocument
    {
        private DepartmentEntity department;
        private Account revenueAccount;
        private string docNumber;
        private DateTime? contractDate;

        protected BaseService()
        {
        }

        /// <summary>
        /// Forwards all five arguments to AbstractIncomingDocument; the four fields of this class
        /// stay null after construction.
        /// </summary>
        protected BaseService(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status, User supplier) : base(id, dateIncoming, documentNumber, status, supplier)
        {
        }

        /// <summary>
        /// Shorter form for callers that have no status or supplier; it forwards only the id, date
        /// and number.
        /// </summary>
        protected BaseService(Guid id, DateTime dateIncoming,
            string documentNumber) : base(id, dateIncoming, documentNumber)
        {
        }
        
        public DepartmentEntity Department
        {
            get { return department; }
            set { department = value; }
        }

        public Account RevenueAccount
        {
            get { return revenueAccount; }
            set { revenueAccount = value; }
        }

        /// <summary>
        /// Separate from the documentNumber passed to the constructors; nothing here copies one
        /// into the other.
        /// </summary>
        public string DocNumber
        {
            get { return docNumber; }
            set { docNumber = value; }
        }

        public DateTime? ContractDate
        {
            get { return contractDate; }
            set { contractDate = value; }
        }
    }
}
