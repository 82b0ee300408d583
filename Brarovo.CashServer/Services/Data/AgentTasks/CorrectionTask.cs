/*
 * Holds the data of one correction task for a cash register device: the document's kind and
 * reason, its payment sums by kind, VAT entries, taxation system and the document's name, number
 * and date. Values live in private fields behind properties, and the two enums are stored as ints
 * that are cast on each read and write.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    public sealed class CorrectionTask : CashRegisterTask
    {
        /// <summary>
        /// Kept as an int, so the default 0 reads back through DocumentType as a value that is
        /// neither Sale nor Buy.
        /// </summary>
        private int documentType;
        private int correctionReason;
        private decimal cashSum;
        private decimal nonCashSum;
        private decimal prepaymentSum;
        private decimal creditSum;
        private decimal considerationSum;

        /// <summary>
        /// Date and time are kept as text, and nothing here parses or checks their format.
        /// </summary>
        private string documentDateTime;

        private string documentNumber;

        private string documentName;

        private TaxationSystem taxationSystem;

        /// <summary>
        /// Starts as an empty list, so NdsSum returns a list rather than null until its setter
        /// replaces it.
        /// </summary>
        [HasDefaultValue]
        private List<CashRegisterVatData> ndsSum = new List<CashRegisterVatData>();

        private CorrectionTask()
        {
        }

        public CorrectionTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId)
        {
        }

        /// <summary>
        /// Marks the task successful and gives it a fresh Guid id. Only the non-cash sum and the
        /// document fields are set, so passing 150m leaves CashSum, PrepaymentSum, CreditSum and
        /// ConsiderationSum at 0.
        /// </summary>
        public CorrectionTask(Guid deviceId, string documentName, decimal nonCashSum, string documentNumber,
            string documentDateTime)
            : this(true, Guid.NewGuid(), deviceId)
        {
            DocumentName = documentName;
            NonCashSum = nonCashSum;
            DocumentNumber = documentNumber;
            DocumentDateTime = documentDateTime;
        }

        public CorrectionDocumentType DocumentType
        {
            // The stored int is cast without a range check: 3 yields Buy, while 2 yields an
            // unnamed enum value.
            get { return (CorrectionDocumentType) documentType; }
            set { documentType = (int) value; }

        }

        public CorrectionReasonEnum CorrectionReason
        {
            // With the field never set, this returns 0, which is OwnInitiative.
            get { return (CorrectionReasonEnum) correctionReason; }
            set { correctionReason = (int) value; }
        }

        public decimal CashSum
        {
            get { return cashSum; }
            set { cashSum = value; }
        }

        public decimal NonCashSum
        {
            get { return nonCashSum; }
            set { nonCashSum = value; }
        }

        public decimal PrepaymentSum
        {
            get { return prepaymentSum; }
            set { prepaymentSum = value; }
        }

        public decimal CreditSum
        {
            get { return creditSum; }
            set { creditSum = value; }
        }

        public decimal ConsiderationSum
        {
            get { return considerationSum; }
            set { considerationSum = value; }
        }

        public string DocumentDateTime
        {
            get { return documentDateTime; }
            set { documentDateTime = value; }
        }

        public string DocumentNumber
        {
            get { return documentNumber; }
            set { documentNumber = value; }
        }

        public string DocumentName
        {
            get { return documentName; }
            set { documentName = value; }
        }

        public List<CashRegisterVatData> NdsSum
        {
            get { return ndsSum; }
            // Null is accepted here, unlike in TaxationSystem, and it replaces the initial empty
            // list.
            set { ndsSum = value; }
        }

        public TaxationSystem TaxationSystem
        {
            get { return taxationSystem; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");

                taxationSystem = value;
            }
        }

        public enum CorrectionDocumentType
        {
            Sale = 1,
            Buy = 3
        }

        public enum CorrectionReasonEnum
        {
            OwnInitiative = 0,
            Determination = 1
        }
    }
}
