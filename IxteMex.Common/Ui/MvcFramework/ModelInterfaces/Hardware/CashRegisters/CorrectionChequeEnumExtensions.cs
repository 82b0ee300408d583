/*
 * Extension methods that turn correction receipt enum values into display text, each passing its
 * value to a static converter from the value converters namespace, plus one that maps the
 * receipt's tax system enum onto the data layer's TaxationSystem enum. The methods share no state
 * and can be called in any order.
 */
using System;
using Brarovo.CashServer.Services.Data.AgentTasks;
using static Brarovo.Data.ChequeSale;
using IxteMex.Common.Ui.ValueConverters;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    /// <summary>
    /// Captions for correction receipt enums and mapping of their tax system to the data enum.
    /// </summary>
    public static class CorrectionChequeEnumExtensions
    {
        /// <summary>
        /// The reason is captioned by the converter named for the correction cheque type, so its
        /// text comes from that converter.
        /// </summary>
        public static string ConvertToString(this CorrectionReason type)
        {
            return CorrectionChequeTypeToStringConverter.Convert(type);
        }

        /// <summary>
        /// The document type is shown as the correction operation through the operation converter.
        /// </summary>
        public static string ConvertToString(this FfdDocumentType operation)
        {
            return CorrectionChequeOperationToStringConverter.Convert(operation);
        }

        public static string ConvertToString(this CorrectionChequeTaxRate taxRate)
        {
            return CorrectionChequeTaxRateToStringConverter.Convert(taxRate);
        }

        public static string ConvertToString(this CorrectionChequePaymentType paymentType)
        {
            return CorrectionChequePaymentTypeToStringConverter.Convert(paymentType);
        }

        public static string ConvertToString(this CorrectionChequeTaxSystemType taxSystemType)
        {
            return CorrectionChequeTaxSystemTypeToStringConverter.Convert(taxSystemType);
        }

        public static string ConvertToString(this ChequeTransferType transferType)
        {
            return CorrectionChequeTransferTypeToStringConverter.Convert(transferType);
        }

        /// <summary>
        /// Unlike the cash register mappings, an unknown value throws ArgumentOutOfRangeException
        /// carrying the offending value.
        /// </summary>
        public static Brarovo.Data.TaxationSystem ConvertToBrarovo(this CorrectionChequeTaxSystemType taxSystemType)
        {
            // Each of the six tax system values has its own case. A value added to the enum
            // without a case here falls to the default and throws.
            switch (taxSystemType)
            {
                case CorrectionChequeTaxSystemType.Common:
                    return Brarovo.Data.TaxationSystem.COMMON;
                case CorrectionChequeTaxSystemType.Simplified1:
                    return Brarovo.Data.TaxationSystem.SIMPLIFIED1;
                case CorrectionChequeTaxSystemType.Simplified2:
                    return Brarovo.Data.TaxationSystem.SIMPLIFIED2;
                case CorrectionChequeTaxSystemType.SingleTaxOnImputedIncome:
                    return Brarovo.Data.TaxationSystem.SINGLETAXONIMPUTEDINCOME;
                case CorrectionChequeTaxSystemType.SingleAgriculturalTax:
                    return Brarovo.Data.TaxationSystem.SINGLEAGRICULTURALTAX;
                case CorrectionChequeTaxSystemType.Patent:
                    return Brarovo.Data.TaxationSystem.PATENT;
                default:
                    // For example, casting 99 to CorrectionChequeTaxSystemType reaches this line,
                    // and the exception reports 99 as its actual value.
                    throw new ArgumentOutOfRangeException(nameof(taxSystemType), taxSystemType, null);
            }
        }
    }
}
