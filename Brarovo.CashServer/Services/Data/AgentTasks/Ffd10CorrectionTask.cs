/*
 * Cash register task for a correction document, with cashier details, document name, number and
 * date, payment sums, VAT data and settlement details. The constructor fills the cashier fields
 * and four document values. The other sums stay zero, document type and correction reason stay at
 * enum value zero, taxation system starts at COMMON and the VAT list starts empty.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    public sealed class Ffd10CorrectionTask : CashRegisterTask
    {
        /// <summary>
        /// Enum values are kept as ints and cast in the properties below, and the casts do not
        /// check that the number is a defined member.
        /// </summary>
        private int documentType;
        private int correctionReason;
        private TaxationSystem taxationSystem = TaxationSystem.COMMON;

        private Ffd10CorrectionTask()
        {
        }

        public Ffd10CorrectionTask(
            Guid deviceId,
            IUser cashier,
            string documentName,
            decimal nonCashSum,
            string documentNumber,
            string documentDateTime)
            : base(true, Guid.NewGuid(), deviceId)
        {
            // A null cashier yields an empty name, Guid.Empty as the id and an empty taxpayer id,
            // rather than an exception.
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;

            DocumentName = documentName;
            NonCashSum = nonCashSum;
            DocumentNumber = documentNumber;
            DocumentDateTime = documentDateTime;
        }

        public FfdDocumentType DocumentType
        {
            get => (FfdDocumentType)documentType;
            set => documentType = (int)value;
        }

        public CorrectionReason CorrectionReason
        {
            get => (CorrectionReason)correctionReason;
            set => correctionReason = (int)value;
        }

        public decimal CashSum { get; set; }
        public decimal NonCashSum { get; set; }
        public decimal PrepaymentSum { get; set; }
        public decimal CreditSum { get; set; }
        public decimal ConsiderationSum { get; set; }
        public string DocumentDateTime { get; set; }
        public string DocumentNumber { get; set; }

        [Transient]
        public string DocumentName { get; set; }

        public List<CashRegisterVatData> NdsSum { get; set; } = new List<CashRegisterVatData>();

        public TaxationSystem TaxationSystem
        {
            get => taxationSystem;
            set
            {
                // Assigning null throws and leaves the field at its previous value, so the field
                // only ever changes to non-null values.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
                }

                taxationSystem = value;
            }
        }

        public string SettlementAddress { get; set; }
        public string SettlementPlace { get; set; }
    }
}
