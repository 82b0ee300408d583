/*
 * Groups the settings for processing customers' personal data: whether consent is required,
 * whether new customers consent to everything by default, how customer data is transferred, three
 * day-count periods and a batch size for customer updates. The full constructor sets every value,
 * while the short one sets only the two flags and the transfer type. Only the transfer type is
 * guarded against null, and the integer properties accept any value, including zero and negative
 * numbers.
 */
using Brarovo.Framework.Data;

using System;

namespace Brarovo.Data
{
    [DataClass("PersonalDataProcessingSettings")]
    public class PersonalDataProcessingSettings
    {
        protected PersonalDataProcessingSettings() { }

        public PersonalDataProcessingSettings(bool isPdpConsentRequired, bool newCustomersConsentToAllByDefault, CustomerDataTransferType customerDataTransferType, int consentPeriodDays, int processingPeriodDays, int anonymizePeriodDays, int customerUpdateBatchSize)
        {
            this.isPdpConsentRequired = isPdpConsentRequired;
            this.newCustomersConsentToAllByDefault = newCustomersConsentToAllByDefault;
            this.customerDataTransferType = customerDataTransferType;
            this.consentPeriodDays = consentPeriodDays;
            this.processingPeriodDays = processingPeriodDays;
            this.anonymizePeriodDays = anonymizePeriodDays;
            this.customerUpdateBatchSize = customerUpdateBatchSize;
        }

        /// <summary>
        /// Leaves ConsentPeriodDays, ProcessingPeriodDays, AnonymizePeriodDays and
        /// CustomerUpdateBatchSize at 0, so a caller using this form must set them through their
        /// properties if zero is not intended.
        /// </summary>
        public PersonalDataProcessingSettings(
            bool isPdpConsentRequired, bool newCustomersConsentToAllByDefault, CustomerDataTransferType customerDataTransferType)
        {
            this.isPdpConsentRequired = isPdpConsentRequired;
            this.newCustomersConsentToAllByDefault = newCustomersConsentToAllByDefault;
            this.customerDataTransferType = customerDataTransferType;
        }

        private bool isPdpConsentRequired;
        public bool IsPdpConsentRequired
        {
            get { return isPdpConsentRequired; }
            set { isPdpConsentRequired = value; }
        }

        private bool newCustomersConsentToAllByDefault;
        public bool NewCustomersConsentToAllByDefault
        {
            get { return newCustomersConsentToAllByDefault; }
            set { newCustomersConsentToAllByDefault = value; }
        }

        /// <summary>
        /// The setter throws ArgumentNullException on null; both constructors assign the field
        /// directly and skip that check.
        /// </summary>
        [NotNullField]
        private CustomerDataTransferType customerDataTransferType;
        public CustomerDataTransferType CustomerDataTransferType
        {
            get { return customerDataTransferType; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                customerDataTransferType = value;
            }
        }

        /// <summary>
        /// A plain int with no limits enforced here; the same holds for the other two day counts
        /// and the batch size below.
        /// </summary>
        private int consentPeriodDays;
        public int ConsentPeriodDays
        {
            get { return consentPeriodDays; }
            set { consentPeriodDays = value; }
        }

        private int processingPeriodDays;
        public int ProcessingPeriodDays
        {
            get { return processingPeriodDays; }
            set { processingPeriodDays = value; }
        }

        private int anonymizePeriodDays;
        public int AnonymizePeriodDays
        {
            get { return anonymizePeriodDays; }
            set { anonymizePeriodDays = value; }
        }

        private int customerUpdateBatchSize;
        public int CustomerUpdateBatchSize
        {
            get { return customerUpdateBatchSize; }
            set { customerUpdateBatchSize = value; }
        }
    }
}
