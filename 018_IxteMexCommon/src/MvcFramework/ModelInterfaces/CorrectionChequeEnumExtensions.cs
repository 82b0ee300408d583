/*
 * Gives each of the five correction-cheque enums a ConvertToString extension that forwards to the
 * static Convert method of the matching converter class, so callers can write
 * value.ConvertToString() without naming the converter.
 */
using IxteMex.Common.ValueConverters;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public static class CorrectionChequeEnumExtensions
    {
        /// <summary>
        /// The display text, and what happens for an undefined value, are decided entirely by the
        /// converter called here.
        /// </summary>
        public static string ConvertToString(this CorrectionChequeType type)
        {
            return CorrectionChequeTypeToStringConverter.Convert(type);
        }

        public static string ConvertToString(this CorrectionChequeOperation operation)
        {
            var converter = new CorrectionChequeOperationToStringConverter();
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
    }
}
