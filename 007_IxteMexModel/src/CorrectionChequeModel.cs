/*
 * Holds the editable fields of a correction cheque as dependency properties and derives three
 * read-only validity flags from the reason and document number text. A static tracker ties each
 * flag to its calculation method and source properties. The constructor starts that tracking after
 * setting DocumentDate to the current time and fixing whether VAT 20 rates are offered. The sums,
 * VAT amounts and enum choices are stored values with no checks here. Only CorrectionReason and
 * DocumentNumber feed the validation.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using Brarovo.Framework.Common;

namespace IxteMex.Model
{
    /// <summary>
    /// Gets its Register, RegisterReadOnly and StartTracking helpers from DisposableModelBase, and
    /// each helper takes a lambda naming the CLR property it backs.
    /// </summary>
    internal sealed class CorrectionChequeModel : DisposableModelBase<CorrectionChequeModel>, ICorrectionChequeModel
    {
        #region Properties

        /// <summary>
        /// The private key keeps write access to this flag inside the class, and outside code can
        /// only read it. It starts false, which matches the empty CorrectionReason default.
        /// </summary>
        private static readonly DependencyPropertyKey IsValidCorrectionReasonPropertyKey = RegisterReadOnly<bool>(o => o.IsValidCorrectionReason, false);
        public static readonly DependencyProperty IsValidCorrectionReasonProperty = IsValidCorrectionReasonPropertyKey.DependencyProperty;

        /// <summary>
        /// There is no setter, so the value changes only when the tracker writes through the
        /// private key.
        /// </summary>
        public bool IsValidCorrectionReason => (bool)GetValue(IsValidCorrectionReasonProperty);

        /// <summary>
        /// Same read-only pattern as the reason flag, starting false while DocumentNumber is empty.
        /// </summary>
        private static readonly DependencyPropertyKey IsValidDocumentNumberPropertyKey = RegisterReadOnly<bool>(o => o.IsValidDocumentNumber, false);
        public static readonly DependencyProperty IsValidDocumentNumberProperty = IsValidDocumentNumberPropertyKey.DependencyProperty;

        public bool IsValidDocumentNumber => (bool)GetValue(IsValidDocumentNumberProperty);

        /// <summary>
        /// The overall flag also starts false and is written only through the tracker entry below.
        /// </summary>
        private static readonly DependencyPropertyKey IsValidPropertyKey = RegisterReadOnly<bool>(o => o.IsValid, false);
        public static readonly DependencyProperty IsValidProperty = IsValidPropertyKey.DependencyProperty;

        public bool IsValid => (bool)GetValue(IsValidProperty);

        public static readonly DependencyProperty AdvancedModeProperty =
            Register<bool>(o => o.AdvancedMode);

        public bool AdvancedMode
        {
            get => (bool)GetValue(AdvancedModeProperty);

            set => SetValue(AdvancedModeProperty, value);
        }

        public static readonly DependencyProperty TaxSystemTypeProperty =
            Register<CorrectionChequeTaxSystemType>(o => o.TaxSystemType);

        public CorrectionChequeTaxSystemType TaxSystemType
        {
            get => (CorrectionChequeTaxSystemType)GetValue(TaxSystemTypeProperty);

            set => SetValue(TaxSystemTypeProperty, value);
        }

        public static readonly DependencyProperty TypeProperty =
            Register<CorrectionChequeType>(o => o.Type);

        public CorrectionChequeType Type
        {
            get => (CorrectionChequeType)GetValue(TypeProperty);

            set => SetValue(TypeProperty, value);
        }

        public static readonly DependencyProperty OperationProperty =
            Register<CorrectionChequeOperation>(o => o.Operation);

        public CorrectionChequeOperation Operation
        {
            get => (CorrectionChequeOperation)GetValue(OperationProperty);

            set => SetValue(OperationProperty, value);
        }

        public static readonly DependencyProperty DocumentDateProperty =
            Register<DateTime>(o => o.DocumentDate);

        public DateTime DocumentDate
        {
            get => (DateTime)GetValue(DocumentDateProperty);

            set => SetValue(DocumentDateProperty, value);
        }

        public static readonly DependencyProperty TaxRateProperty =
            Register<CorrectionChequeTaxRate>(o => o.TaxRate);

        public CorrectionChequeTaxRate TaxRate
        {
            get => (CorrectionChequeTaxRate)GetValue(TaxRateProperty);

            set => SetValue(TaxRateProperty, value);
        }

        public static readonly DependencyProperty PaymentTypeProperty =
            Register<CorrectionChequePaymentType>(o => o.PaymentType);

        public CorrectionChequePaymentType PaymentType
        {
            get => (CorrectionChequePaymentType)GetValue(PaymentTypeProperty);

            set => SetValue(PaymentTypeProperty, value);
        }

        /// <summary>
        /// Defaults to an empty string rather than null, so the validity calculation always has a
        /// string to test and the flags begin false.
        /// </summary>
        public static readonly DependencyProperty CorrectionReasonProperty =
            Register<string>(o => o.CorrectionReason, string.Empty);

        public string CorrectionReason
        {
            get => (string)GetValue(CorrectionReasonProperty);

            set => SetValue(CorrectionReasonProperty, value);
        }

        public static readonly DependencyProperty DocumentNumberProperty =
            Register<string>(o => o.DocumentNumber, string.Empty);

        public string DocumentNumber
        {
            get => (string)GetValue(DocumentNumberProperty);

            set => SetValue(DocumentNumberProperty, value);
        }

        /// <summary>
        /// The monetary fields from here down are decimals with a zero default. The model neither
        /// adds them up nor checks them against each other: CashSum 100 and ElectronicSum 50 with
        /// CalculationSum 0 leaves IsValid unchanged.
        /// </summary>
        public static readonly DependencyProperty CalculationSumProperty =
            Register<decimal>(o => o.CalculationSum, 0);

        public decimal CalculationSum
        {
            get => (decimal)GetValue(CalculationSumProperty);

            set => SetValue(CalculationSumProperty, value);
        }

        public static readonly DependencyProperty CashSumProperty =
            Register<decimal>(o => o.CashSum, 0);

        public decimal CashSum
        {
            get => (decimal)GetValue(CashSumProperty);

            set => SetValue(CashSumProperty, value);
        }

        public static readonly DependencyProperty ElectronicSumProperty =
            Register<decimal>(o => o.ElectronicSum, 0);

        public decimal ElectronicSum
        {
            get => (decimal)GetValue(ElectronicSumProperty);

            set => SetValue(ElectronicSumProperty, value);
        }

        public static readonly DependencyProperty PrepaySumProperty =
            Register<decimal>(o => o.PrepaySum, 0);

        public decimal PrepaySum
        {
            get => (decimal)GetValue(PrepaySumProperty);

            set => SetValue(PrepaySumProperty, value);
        }

        public static readonly DependencyProperty PostpaySumProperty =
            Register<decimal>(o => o.PostpaySum, 0);

        public decimal PostpaySum
        {
            get => (decimal)GetValue(PostpaySumProperty);

            set => SetValue(PostpaySumProperty, value);
        }

        public static readonly DependencyProperty ConsiderationSumProperty =
            Register<decimal>(o => o.ConsiderationSum, 0);

        public decimal ConsiderationSum
        {
            get => (decimal)GetValue(ConsiderationSumProperty);

            set => SetValue(ConsiderationSumProperty, value);
        }

        /// <summary>
        /// There is one amount per VAT rate. Setting the 20 percent fields is not blocked when
        /// IsAvailableVat20 is false, because that flag is only exposed for callers to act on.
        /// </summary>
        public static readonly DependencyProperty Vat10SumProperty =
            Register<decimal>(o => o.Vat10Sum, 0);

        public decimal Vat10Sum
        {
            get => (decimal)GetValue(Vat10SumProperty);

            set => SetValue(Vat10SumProperty, value);
        }

        public static readonly DependencyProperty Vat18SumProperty =
            Register<decimal>(o => o.Vat18Sum, 0);

        public decimal Vat18Sum
        {
            get => (decimal)GetValue(Vat18SumProperty);

            set => SetValue(Vat18SumProperty, value);
        }

        public static readonly DependencyProperty Vat20SumProperty =
            Register<decimal>(o => o.Vat20Sum, 0);

        public decimal Vat20Sum
        {
            get => (decimal)GetValue(Vat20SumProperty);

            set => SetValue(Vat20SumProperty, value);
        }

        public static readonly DependencyProperty Vat10To110SumProperty =
            Register<decimal>(o => o.Vat10To110Sum, 0);

        public decimal Vat10To110Sum
        {
            get => (decimal)GetValue(Vat10To110SumProperty);

            set => SetValue(Vat10To110SumProperty, value);
        }

        public static readonly DependencyProperty Vat18To118SumProperty =
            Register<decimal>(o => o.Vat18To118Sum, 0);

        public decimal Vat18To118Sum
        {
            get => (decimal)GetValue(Vat18To118SumProperty);

            set => SetValue(Vat18To118SumProperty, value);
        }

        public static readonly DependencyProperty Vat20To120SumProperty =
            Register<decimal>(o => o.Vat20To120Sum, 0);

        public decimal Vat20To120Sum
        {
            get => (decimal)GetValue(Vat20To120SumProperty);

            set => SetValue(Vat20To120SumProperty, value);
        }

        public static readonly DependencyProperty NoVatSumProperty =
            Register<decimal>(o => o.NoVatSum, 0);

        public decimal NoVatSum
        {
            get => (decimal)GetValue(NoVatSumProperty);

            set => SetValue(NoVatSumProperty, value);
        }

        public static readonly DependencyProperty Vat0SumProperty =
            Register<decimal>(o => o.Vat0Sum, 0);

        public decimal Vat0Sum
        {
            get => (decimal)GetValue(Vat0SumProperty);

            set => SetValue(Vat0SumProperty, value);
        }

        #endregion

        /// <summary>
        /// Built once and shared by all instances. Each AddDependency pairs a read-only key with
        /// the method that computes it and the dependency properties listed after that method. The
        /// IsValid entry lists the two text properties, while CalculateIsValid reads the two
        /// per-field flags rather than the raw strings.
        /// </summary>
        private static readonly DependenciesTracker<CorrectionChequeModel> Tracker =
            new DependenciesTracker<CorrectionChequeModel>()
            .AddDependency(
                IsValidCorrectionReasonPropertyKey,
                c => c.CalculateIsValidCorrectionReason(),
                CorrectionReasonProperty)
            .AddDependency(
                IsValidDocumentNumberPropertyKey,
                c => c.CalculateIsValidDocumentNumber(),
                DocumentNumberProperty)
            .AddDependency(
                IsValidPropertyKey,
                c => c.CalculateIsValid(),
                CorrectionReasonProperty,
                DocumentNumberProperty,
                IsValidProperty);

        /// <summary>
        /// Cut-over point for offering VAT 20, compared once per instance in the constructor.
        /// </summary>
        private static readonly DateTime Vat20AvailableFrom = new DateTime(2019, 1, 1);

        /// <summary>
        /// Fixed at construction. A model created just before the cut-over keeps false for its
        /// whole life, even if it is used after that point.
        /// </summary>
        private readonly bool isAvailableVat20;
        /// <summary>
        /// Injected register, exposed unchanged through CashRegister. The constructor stores it
        /// without a null check.
        /// </summary>
        private readonly ICashRegister cashRegister;

        public CorrectionChequeModel(ICashRegister cashRegister)
        {
            this.cashRegister = cashRegister;

            // One timestamp serves both DocumentDate and the VAT 20 check, so both are judged
            // against the same instant.
            var currentTime = DateTime.Now;
            DocumentDate = currentTime;

            isAvailableVat20 = Vat20AvailableFrom <= currentTime;

            // Called last, so tracking starts on an instance whose fields and DocumentDate are
            // already set.
            StartTracking(Tracker);
        }

        public ICashRegister CashRegister => cashRegister;

        public bool IsAvailableVat20 => isAvailableVat20;

        #region Validation

        /// <summary>
        /// True only when both per-field flags are true. For example, reason "error" with an empty
        /// document number gives false.
        /// </summary>
        private bool CalculateIsValid() =>
            IsValidCorrectionReason &&
            IsValidDocumentNumber;

        /// <summary>
        /// Valid when the IsNullOrWhiteSpace extension reports false for the text, so the empty
        /// default makes this false at start.
        /// </summary>
        private bool CalculateIsValidCorrectionReason() => !CorrectionReason.IsNullOrWhiteSpace();

        /// <summary>
        /// Same rule for DocumentNumber: any non-blank text such as "1" passes, since no format or
        /// range is checked.
        /// </summary>
        private bool CalculateIsValidDocumentNumber() => !DocumentNumber.IsNullOrWhiteSpace();

        #endregion
    }
}
