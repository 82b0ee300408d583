/*
 * Five WPF value converters turn correction-cheque enum values into localized display text from
 * CashPageLocalResources. Each class pairs a static Convert(key), a switch from enum member to
 * resource string, with the IValueConverter.Convert that a binding calls; that method screens out
 * null and DependencyProperty.UnsetValue, returning UnsetValue so the binding falls back to its
 * FallbackValue or default, and sends anything else through the static method. Values with no case
 * throw InvalidEnumArgumentException, and ConvertBack always throws NotSupportedException. The
 * static methods need no binding and can be called directly from code.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using static Brarovo.Data.ChequeSale;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// The attribute only declares the source and target types for tooling; Convert never checks
    /// targetType and returns either a string or UnsetValue, or throws.
    /// </summary>
    [ValueConversion(typeof(FfdDocumentType), typeof(string))]
    public sealed class CorrectionChequeOperationToStringConverter : IValueConverter
    {
        /// <summary>
        /// Convert FfdDocumentType to text. Throws <see cref="InvalidEnumArgumentException"/> in case of unexpected value.
        /// </summary>
        public static string Convert(FfdDocumentType key)
        {
            #pragma warning disable 618
            switch (key)
            {
                // Only the four members below have text; any other value, including an integer
                // cast to the enum that names no member, falls out of the switch to the throw.
                case FfdDocumentType.Sale:
                    return CashPageLocalResources.CorrectionChequeDocumentTypeSale;
                case FfdDocumentType.SaleRefund:
                    return CashPageLocalResources.CorrectionChequeDocumentTypeSaleRefund;
                case FfdDocumentType.Buy:
                    return CashPageLocalResources.CorrectionChequeDocumentBuy;
                case FfdDocumentType.BuyRefund:
                    return CashPageLocalResources.CorrectionChequeDocumentBuyRefund;
            }
            #pragma warning restore 618

            // For an undefined key holding 9, the exception names the parameter key and reports 9
            // against FfdDocumentType, unlike the message-only overload used by the payment, tax
            // system and tax rate converters.
            throw new InvalidEnumArgumentException(nameof(key), (int)key, typeof(FfdDocumentType));
        }

        /// <summary>
        /// targetType, parameter and culture are ignored; the culture argument is not passed on, so
        /// the resource lookup does not follow the binding's culture.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or UnsetValue pass through as UnsetValue. A boxed value of another type throws
            // on the cast.
            return value != null && !Equals(value, DependencyProperty.UnsetValue) ? Convert((FfdDocumentType) value) : DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// Writing back from the view is unsupported, so a TwoWay binding using this converter
        /// throws once the target value changes.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Same pattern as the document-type converter, over the two payment kinds, cash and
    /// electronic.
    /// </summary>
    [ValueConversion(typeof(CorrectionChequePaymentType), typeof(string))]
    public sealed class CorrectionChequePaymentTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Convert CorrectionChequePaymentType to text. Throws <see cref="InvalidEnumArgumentException"/> in case of unexpected value.
        /// </summary>
        public static string Convert(CorrectionChequePaymentType key)
        {
            // Only CashPayment and ElectronicPayment map to text; every other value reaches the
            // throw.
            switch (key)
            {
                case CorrectionChequePaymentType.CashPayment:
                    return CashPageLocalResources.CorrectionChequePaymentTypeCashPayment;
                case CorrectionChequePaymentType.ElectronicPayment:
                    return CashPageLocalResources.CorrectionChequePaymentTypeElectronicPayment;
            }

            // This overload takes only a message, so the exception carries no parameter name or
            // value.
            throw new InvalidEnumArgumentException($"{nameof(CorrectionChequePaymentType)}.{key} has no converter option.");
        }

        /// <summary>
        /// Behaves like the document-type converter's Convert; only the enum targeted by the
        /// unboxing cast differs.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && !Equals(value, DependencyProperty.UnsetValue) ? Convert((CorrectionChequePaymentType) value) : DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// One-way only, like the other converters here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts the tax-system enum; the six cases cover the common regime, two simplified
    /// variants, imputed income, agricultural tax and patent.
    /// </summary>
    [ValueConversion(typeof(CorrectionChequeTaxSystemType), typeof(string))]
    public sealed class CorrectionChequeTaxSystemTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Convert CorrectionChequeTaxSystemType to text. Throws <see cref="InvalidEnumArgumentException"/> in case of unexpected value.
        /// </summary>
        public static string Convert(CorrectionChequeTaxSystemType key)
        {
            // Adding a member to CorrectionChequeTaxSystemType without a matching case here makes
            // binding to it throw rather than show empty text.
            switch (key)
            {
                case CorrectionChequeTaxSystemType.Common:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeCommon;
                case CorrectionChequeTaxSystemType.Simplified1:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSimplified1;
                case CorrectionChequeTaxSystemType.Simplified2:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSimplified2;
                case CorrectionChequeTaxSystemType.SingleTaxOnImputedIncome:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSingleTaxOnImputedIncome;
                case CorrectionChequeTaxSystemType.SingleAgriculturalTax:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSingleAgriculturalTax;
                case CorrectionChequeTaxSystemType.Patent:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypePatent;
            }

            // The message is built from the enum name and the key's ToString; an undefined value 8
            // reads "CorrectionChequeTaxSystemType.8 has no converter option."
            throw new InvalidEnumArgumentException($"{nameof(CorrectionChequeTaxSystemType)}.{key} has no converter option.");
        }

        /// <summary>
        /// A boxed value of another type throws InvalidCastException here rather than returning
        /// UnsetValue.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && !Equals(value, DependencyProperty.UnsetValue) ? Convert((CorrectionChequeTaxSystemType) value) : DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// One-way only; there is no mapping from text back to the enum.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts tax rates; twelve members, each with its own resource string.
    /// </summary>
    [ValueConversion(typeof(CorrectionChequeTaxRate), typeof(string))]
    public sealed class CorrectionChequeTaxRateToStringConverter : IValueConverter
    {
        /// <summary>
        /// Convert CorrectionChequeTaxRate to text. Throws <see cref="InvalidEnumArgumentException"/> in case of unexpected value.
        /// </summary>
        public static string Convert(CorrectionChequeTaxRate key)
        {
            // No member shares a resource, so adding a rate needs both a case and a new resource
            // entry, or it throws.
            switch (key)
            {
                case CorrectionChequeTaxRate.NoVat:
                    return CashPageLocalResources.CorrectionChequeTaxRateNoVat;
                case CorrectionChequeTaxRate.Vat0:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat0;
                case CorrectionChequeTaxRate.Vat5:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat5;
                // Paired members such as Vat5 and Vat5To105 map to separate resources, so each
                // member of a pair keeps its own text.
                case CorrectionChequeTaxRate.Vat5To105:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat5To105;
                case CorrectionChequeTaxRate.Vat7:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat7;
                case CorrectionChequeTaxRate.Vat7To107:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat7To107;
                case CorrectionChequeTaxRate.Vat10:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat10;
                case CorrectionChequeTaxRate.Vat10To110:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat10To110;
                case CorrectionChequeTaxRate.Vat20:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat20;
                case CorrectionChequeTaxRate.Vat20To120:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat20To120;
                case CorrectionChequeTaxRate.Vat22:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat22;
                case CorrectionChequeTaxRate.Vat22To122:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat22To122;
            }

            // Same message format as the tax-system converter, with CorrectionChequeTaxRate as the
            // prefix.
            throw new InvalidEnumArgumentException($"{nameof(CorrectionChequeTaxRate)}.{key} has no converter option.");
        }

        /// <summary>
        /// Screens null and UnsetValue the same way before the cast to CorrectionChequeTaxRate.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && !Equals(value, DependencyProperty.UnsetValue) ? Convert((CorrectionChequeTaxRate) value) : DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// One-way only, like the other converters here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts ChequeTransferType, an enum from the data layer, using the same correction-cheque
    /// resources.
    /// </summary>
    [ValueConversion(typeof(ChequeTransferType), typeof(string))]
    public sealed class CorrectionChequeTransferTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Convert ChequeTransferType to text. Throws <see cref="InvalidEnumArgumentException"/> in case of unexpected value.
        /// </summary>
        public static string Convert(ChequeTransferType key)
        {
            // Seven members map to text; any other value reaches the throw.
            switch (key)
            {
                // Enum and resource names do not line up one to one: Advance100 maps to the
                // FullPrepayment text and PREPAY_PAYMENT to the Advance text, so when editing,
                // match by case rather than by name.
                case ChequeTransferType.Advance100:
                    return CashPageLocalResources.CorrectionChequeTransferTypeFullPrepayment;
                case ChequeTransferType.AdvanceNo100:
                    return CashPageLocalResources.CorrectionChequeTransferTypePatrialPrepayment;
                case ChequeTransferType.PREPAY_PAYMENT:
                    return CashPageLocalResources.CorrectionChequeTransferTypeAdvance;
                case ChequeTransferType.PAYMENT:
                    return CashPageLocalResources.CorrectionChequeTransferTypeFullPayment;
                // The two postpay members differ by scope: PostpayInSomeChequeSales maps to the
                // partial-credit text and PostpayInAllChequeSales to the full-credit text.
                case ChequeTransferType.PostpayInSomeChequeSales:
                    return CashPageLocalResources.CorrectionChequeTransferTypePatrialCredit;
                case ChequeTransferType.PostpayInAllChequeSales:
                    return CashPageLocalResources.CorrectionChequeTransferTypeCredit;
                case ChequeTransferType.PAYMENT_CREDIT:
                    return CashPageLocalResources.CorrectionChequeTransferTypeRepaymentOfCredit;
            }

            // The int cast reports the unmatched numeric value in the exception.
            throw new InvalidEnumArgumentException(nameof(key), (int)key, typeof(ChequeTransferType));
        }

        /// <summary>
        /// Screens null and UnsetValue before the cast to ChequeTransferType, as in the other
        /// converters.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && !Equals(value, DependencyProperty.UnsetValue) ? Convert((ChequeTransferType) value) : DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// One-way only; a TwoWay binding throws on write-back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
