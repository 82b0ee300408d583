namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
    using Brarovo.CashServer.Services.Data.AgentTasks;
    using ValueConverters;

    /// <summary>
    /// Расширения для enum'ов корректирующего документа.
    /// </summary>
    public static class CorrectionChequeEnumExtensions
    {
        #region Тип коррекции

        /// <summary>
        /// Получить строковое представление из типа коррекции.
        /// </summary>
        public static string ConvertToString(this CorrectionReason type)
        {
            // The wording comes from the shared value converter, so receipts and settings screens
            // stay consistent.
            return CorrectionChequeTypeToStringConverter.Convert(type);
        }

        #endregion

        #region Вид операции

        /// <summary>
        /// Получить строковое представление из вида операции.
        /// </summary>
        public static string ConvertToString(this CorrectionDocumentType operation)
        {
            return CorrectionChequeOperationToStringConverter.Convert(operation);
        }

        #endregion

        #region Ставка НДС для корректирующего чека

        /// <summary>
        /// Получить строковое представление из ставки НДС для корректирующего чека.
        /// </summary>
        public static string ConvertToString(this CorrectionChequeTaxRate taxRate)
        {
            return CorrectionChequeTaxRateToStringConverter.Convert(taxRate);
        }

        #endregion

        #region Вид оплаты для корректирующего чека

        /// <summary>
        /// Получить строковое представление из вида оплаты для корректирующего чека.
        /// </summary>
        public static string ConvertToString(this CorrectionChequePaymentType paymentType)
        {
            return CorrectionChequePaymentTypeToStringConverter.Convert(paymentType);
        }

        #endregion

        #region Система налогообложения для корректирующего чека

        /// <summary>
        /// Получить строковое представление из системы налогообложения для корректирующего чека.
        /// </summary>
        public static string ConvertToString(this CorrectionChequeTaxSystemType taxSystemType)
        {
            return CorrectionChequeTaxSystemTypeToStringConverter.Convert(taxSystemType);
        }

        /// <summary>
        /// Получить значение из системы налогообложения для корректирующего чека в референс типа
        /// <see cref="Data.TaxationSystem"/>.
        /// </summary>
        public static Brarovo.Data.TaxationSystem ConvertToBrarovo(this CorrectionChequeTaxSystemType taxSystemType)
        {
            // This mirrors TaxationSystem.ConvertToBrarovo, but an unknown value throws
            // ArgumentOutOfRangeException carrying the value instead of NotSupportedException.
            // Callers catching one type will not catch the other.
            switch (taxSystemType)
            {
                case CorrectionChequeTaxSystemType.Common:
                    return Data.TaxationSystem.COMMON;
                case CorrectionChequeTaxSystemType.Simplified1:
                    return Data.TaxationSystem.SIMPLIFIED1;
                case CorrectionChequeTaxSystemType.Simplified2:
                    return Data.TaxationSystem.SIMPLIFIED2;
                case CorrectionChequeTaxSystemType.SingleTaxOnImputedIncome:
                    return Data.TaxationSystem.SINGLETAXONIMPUTEDINCOME;
                case CorrectionChequeTaxSystemType.SingleAgriculturalTax:
                    return Data.TaxationSystem.SINGLEAGRICULTURALTAX;
                case CorrectionChequeTaxSystemType.Patent:
                    return Data.TaxationSystem.PATENT;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(taxSystemType), taxSystemType, null);
            }
        }
        #endregion
    }
}
