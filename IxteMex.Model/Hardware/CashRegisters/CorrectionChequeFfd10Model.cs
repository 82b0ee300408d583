/*
 * Holds the editable state of a correction cheque form. It keeps enum choices, a date, the reason
 * text and document number, and a set of decimal payment and per-rate sums, all as dependency
 * properties. The static constructor registers every property and builds one shared tracker that
 * recomputes three read-only validity flags from the reason text and document number. Each
 * instance hooks into that tracker when it is constructed. PaymentsSum and GetPaymentsInfo derive
 * a total and a text summary from the payment fields on demand.
 */
using System;
using System.Text;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;

namespace IxteMex.Model.Hardware.CashRegisters
{
    /// <summary>
    /// Register, RegisterReadOnly, StartTracking, GetValue and SetValue are not declared here, so
    /// they come from the generic base class, which takes this type as its argument so the property
    /// lambdas can be typed against it.
    /// </summary>
    internal sealed class CorrectionChequeFfd10Model : DisposableModelBase<CorrectionChequeFfd10Model>, ICorrectionChequeFfd10Model
    {
        /// <summary>
        /// Built once for the type and shared by all instances; the constructor attaches each
        /// instance to it, so changing a dependency rule here affects every model.
        /// </summary>
        private static readonly DependenciesTracker<CorrectionChequeFfd10Model> Tracker;

        /// <summary>
        /// Each validity flag is registered as a private key plus a public property: outside code
        /// can read and bind the public property, but only code holding the key can write the
        /// value.
        /// </summary>
        private static readonly DependencyPropertyKey IsValidCorrectionReasonPropertyKey;
        public static readonly DependencyProperty IsValidCorrectionReasonProperty;
        private static readonly DependencyPropertyKey IsValidDocumentNumberPropertyKey;
        public static readonly DependencyProperty IsValidDocumentNumberProperty;
        private static readonly DependencyPropertyKey IsValidPropertyKey;
        public static readonly DependencyProperty IsValidProperty;
        /// <summary>
        /// The editable properties below are plain read-write registrations, and the lambda tells
        /// Register which CLR property the registration belongs to; for enum and DateTime
        /// properties no default is passed here.
        /// </summary>
        public static readonly DependencyProperty AdvancedModeProperty;
        public static readonly DependencyProperty TaxSystemTypeProperty;
        public static readonly DependencyProperty TypeProperty;
        public static readonly DependencyProperty OperationProperty;
        public static readonly DependencyProperty DocumentDateProperty;
        public static readonly DependencyProperty TaxRateProperty;
        public static readonly DependencyProperty PaymentTypeProperty;
        public static readonly DependencyProperty CorrectionReasonProperty;
        public static readonly DependencyProperty DocumentNumberProperty;
        public static readonly DependencyProperty CalculationSumProperty;
        public static readonly DependencyProperty CashSumProperty;
        public static readonly DependencyProperty ElectronicSumProperty;
        public static readonly DependencyProperty PrepaySumProperty;
        public static readonly DependencyProperty PostpaySumProperty;
        public static readonly DependencyProperty ConsiderationSumProperty;
        public static readonly DependencyProperty NoVatSumProperty;
        public static readonly DependencyProperty Vat0SumProperty;
        public static readonly DependencyProperty Vat5SumProperty;
        public static readonly DependencyProperty Vat5To105SumProperty;
        public static readonly DependencyProperty Vat7SumProperty;
        public static readonly DependencyProperty Vat7To107SumProperty;
        public static readonly DependencyProperty Vat10SumProperty;
        public static readonly DependencyProperty Vat10To110SumProperty;
        public static readonly DependencyProperty Vat20SumProperty;
        public static readonly DependencyProperty Vat20To120SumProperty;
        public static readonly DependencyProperty Vat22SumProperty;
        public static readonly DependencyProperty Vat22To122SumProperty;
        static CorrectionChequeFfd10Model()
        {
            // The validity flags start as false, so a new model reads invalid until the tracker
            // computes real values.
            IsValidCorrectionReasonPropertyKey =
                RegisterReadOnly<bool>(o => o.IsValidCorrectionReason, false);
            IsValidCorrectionReasonProperty = IsValidCorrectionReasonPropertyKey.DependencyProperty;
            IsValidDocumentNumberPropertyKey =
                RegisterReadOnly<bool>(o => o.IsValidDocumentNumber, false);
            IsValidDocumentNumberProperty = IsValidDocumentNumberPropertyKey.DependencyProperty;
            IsValidPropertyKey =
                RegisterReadOnly<bool>(o => o.IsValid, false);
            IsValidProperty = IsValidPropertyKey.DependencyProperty;
            AdvancedModeProperty = Register<bool>(o => o.AdvancedMode);
            TaxSystemTypeProperty =
                Register<CorrectionChequeTaxSystemType>(o => o.TaxSystemType);
            // The enum is written with its full namespace because, inside this class, the simple
            // name CorrectionReason resolves to the string property of that name and not to the
            // enum type.
            TypeProperty =
                Register<CorrectionReason>(o => o.Type, Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.OwnInitiative);
            OperationProperty =
                Register<FfdDocumentType>(o => o.Operation, FfdDocumentType.Sale);
            DocumentDateProperty = Register<DateTime>(o => o.DocumentDate);
            TaxRateProperty =
                Register<CorrectionChequeTaxRate>(o => o.TaxRate);
            PaymentTypeProperty =
                Register<CorrectionChequePaymentType>(o => o.PaymentType);
            // Both text fields default to an empty string, not null, so the validity checks begin
            // with a non-null value that counts as invalid.
            CorrectionReasonProperty =
                Register<string>(o => o.CorrectionReason, string.Empty);
            DocumentNumberProperty =
                Register<string>(o => o.DocumentNumber, string.Empty);
            // Every money field starts at zero, so GetPaymentsInfo returns an empty string and
            // PaymentsSum returns zero on a fresh model.
            CalculationSumProperty =
                Register<decimal>(o => o.CalculationSum, decimal.Zero);
            CashSumProperty =
                Register<decimal>(o => o.CashSum, decimal.Zero);
            ElectronicSumProperty =
                Register<decimal>(o => o.ElectronicSum, decimal.Zero);
            PrepaySumProperty =
                Register<decimal>(o => o.PrepaySum, decimal.Zero);
            PostpaySumProperty =
                Register<decimal>(o => o.PostpaySum, decimal.Zero);
            ConsiderationSumProperty =
                Register<decimal>(o => o.ConsiderationSum, decimal.Zero);
            NoVatSumProperty =
                Register<decimal>(o => o.NoVatSum, decimal.Zero);
            Vat0SumProperty =
                Register<decimal>(o => o.Vat0Sum, decimal.Zero);
            Vat5SumProperty =
                Register<decimal>(o => o.Vat5Sum, decimal.Zero);
            Vat5To105SumProperty =
                Register<decimal>(o => o.Vat5To105Sum, decimal.Zero);
            Vat7SumProperty =
                Register<decimal>(o => o.Vat7Sum, decimal.Zero);
            Vat7To107SumProperty =
                Register<decimal>(o => o.Vat7To107Sum, decimal.Zero);
            Vat10SumProperty =
                Register<decimal>(o => o.Vat10Sum, decimal.Zero);
            Vat10To110SumProperty =
                Register<decimal>(o => o.Vat10To110Sum, decimal.Zero);
            Vat20SumProperty =
                Register<decimal>(o => o.Vat20Sum, decimal.Zero);
            Vat20To120SumProperty =
                Register<decimal>(o => o.Vat20To120Sum, decimal.Zero);
            Vat22SumProperty =
                Register<decimal>(o => o.Vat22Sum, decimal.Zero);
            Vat22To122SumProperty =
                Register<decimal>(o => o.Vat22To122Sum, decimal.Zero);

            // Each AddDependency call names a read-only key to write, the method that computes its
            // value, and the properties whose changes trigger that computation. For example,
            // setting DocumentNumber to "  " reruns CalculateIsValidDocumentNumber and stores
            // false through IsValidDocumentNumberPropertyKey. IsValid is recomputed by
            // CalculateIsValid, which reads the two other flags.
            Tracker =
                new DependenciesTracker<CorrectionChequeFfd10Model>()
                    .AddDependency(IsValidCorrectionReasonPropertyKey, c => c.CalculateIsValidCorrectionReason(), CorrectionReasonProperty)
                    .AddDependency(IsValidDocumentNumberPropertyKey, c => c.CalculateIsValidDocumentNumber(), DocumentNumberProperty)
                    .AddDependency(IsValidPropertyKey, c => c.CalculateIsValid(), CorrectionReasonProperty, DocumentNumberProperty, IsValidProperty);
        }

        /// <summary>
        /// DocumentDate is preset to the local current time so the form opens with today's date,
        /// and StartTracking connects this instance to the shared tracker built in the static
        /// constructor.
        /// </summary>
        public CorrectionChequeFfd10Model(ICashRegister cashRegister)
        {
            CashRegister = cashRegister;
            DocumentDate = DateTime.Now;
            StartTracking(Tracker);
        }
        /// <summary>
        /// Set once from the constructor argument and never replaced, since the property has only a
        /// getter.
        /// </summary>
        public ICashRegister CashRegister { get; }

        /// <summary>
        /// Computed on each read and not a dependency property, so nothing in this class raises a
        /// change notification for it. Simple mode returns CalculationSum alone: with
        /// CalculationSum 100 and CashSum 30, the result is 100. Advanced mode adds the five
        /// payment fields and ignores CalculationSum: cash 60 plus electronic 40, with the rest at
        /// zero, gives 100.
        /// </summary>
        public decimal PaymentsSum
        {
            get
            {
                if (!AdvancedMode)
                {
                    return CalculationSum;
                }
                return CashSum + ElectronicSum + PrepaySum + PostpaySum + ConsiderationSum;
            }
        }
        /// <summary>
        /// Appends "label: amount; " for each payment field above zero, in the fixed order cash,
        /// electronic, prepay, postpay, consideration. Zero and negative fields are skipped, the
        /// trailing "; " is kept, and an empty string comes back when no field is positive. It
        /// reads the payment fields whatever AdvancedMode is set to.
        /// </summary>
        public string GetPaymentsInfo()
        {
            var paymentsInfo = new StringBuilder();

            if (CashSum > decimal.Zero)
            {
                paymentsInfo.AppendFormat("{0}: {1}; ", CashPageLocalResources.CorrectionChequeCashSum, CurrencyHelper.MoneyToString(CashSum));
            }
            if (ElectronicSum > decimal.Zero)
            {
                paymentsInfo.AppendFormat("{0}: {1}; ", CashPageLocalResources.CorrectionChequeElectronicSum, CurrencyHelper.MoneyToString(ElectronicSum));
            }
            if (PrepaySum > decimal.Zero)
            {
                paymentsInfo.AppendFormat("{0}: {1}; ", CashPageLocalResources.CorrectionChequePrepaySum, CurrencyHelper.MoneyToString(PrepaySum));
            }
            if (PostpaySum > decimal.Zero)
            {
                paymentsInfo.AppendFormat("{0}: {1}; ", CashPageLocalResources.CorrectionChequePostpaySum, CurrencyHelper.MoneyToString(PostpaySum));
            }
            if (ConsiderationSum > decimal.Zero)
            {
                paymentsInfo.AppendFormat("{0}: {1}; ", CashPageLocalResources.CorrectionChequeConsiderationSum, CurrencyHelper.MoneyToString(ConsiderationSum));
            }

            return paymentsInfo.ToString();
        }
        /// <summary>
        /// Reads the stored flags rather than rechecking the strings, so its result is only as
        /// current as IsValidCorrectionReason and IsValidDocumentNumber are at the moment it runs.
        /// </summary>
        private bool CalculateIsValid()
        {
            return IsValidCorrectionReason && IsValidDocumentNumber;
        }
        /// <summary>
        /// A reason made only of spaces or tabs counts as invalid, just like an empty one.
        /// </summary>
        private bool CalculateIsValidCorrectionReason()
        {
            return !CorrectionReason.IsNullOrWhiteSpace();
        }
        /// <summary>
        /// Uses the same whitespace rule as the reason check; the number's format and value are not
        /// examined, so "abc" passes.
        /// </summary>
        private bool CalculateIsValidDocumentNumber()
        {
            return !DocumentNumber.IsNullOrWhiteSpace();
        }
        /// <summary>
        /// No setter exists for the three flags; their values arrive only through the private keys
        /// used by the tracker.
        /// </summary>
        public bool IsValidCorrectionReason
        {
            get { return (bool)GetValue(IsValidCorrectionReasonProperty); }
        }
        public bool IsValidDocumentNumber
        {
            get { return (bool)GetValue(IsValidDocumentNumberProperty); }
        }
        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
        }
        /// <summary>
        /// Switches PaymentsSum between the single CalculationSum and the sum of the five separate
        /// payment fields.
        /// </summary>
        public bool AdvancedMode
        {
            get { return (bool)GetValue(AdvancedModeProperty); }
            set { SetValue(AdvancedModeProperty, value); }
        }
        public CorrectionChequeTaxSystemType TaxSystemType
        {
            get { return (CorrectionChequeTaxSystemType)GetValue(TaxSystemTypeProperty); }
            set { SetValue(TaxSystemTypeProperty, value); }

        }
        /// <summary>
        /// The kind of correction as an enum, distinct from the free-text CorrectionReason
        /// property; it defaults to OwnInitiative and plays no part in validity.
        /// </summary>
        public CorrectionReason Type
        {
            get { return (CorrectionReason)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }
        /// <summary>
        /// Defaults to Sale through its registration, and nothing in this class reads it.
        /// </summary>
        public FfdDocumentType Operation
        {
            get { return (FfdDocumentType)GetValue(OperationProperty); }
            set { SetValue(OperationProperty, value); }
        }
        /// <summary>
        /// Stored as given; no check here ties it to the current date or to the document number.
        /// </summary>
        public DateTime DocumentDate
        {
            get { return (DateTime)GetValue(DocumentDateProperty); }
            set { SetValue(DocumentDateProperty, value); }
        }
        public CorrectionChequeTaxRate TaxRate
        {
            get { return (CorrectionChequeTaxRate)GetValue(TaxRateProperty); }
            set { SetValue(TaxRateProperty, value); }
        }
        public CorrectionChequePaymentType PaymentType
        {
            get { return (CorrectionChequePaymentType)GetValue(PaymentTypeProperty); }
            set { SetValue(PaymentTypeProperty, value); }
        }
        /// <summary>
        /// Free text whose non-blank state drives IsValidCorrectionReason and, through it, IsValid.
        /// </summary>
        public string CorrectionReason
        {
            get { return (string)GetValue(CorrectionReasonProperty); }
            set { SetValue(CorrectionReasonProperty, value); }
        }
        /// <summary>
        /// Required for IsValid together with the reason text; it is a string, so leading zeros and
        /// letters are kept as entered.
        /// </summary>
        public string DocumentNumber
        {
            get { return (string)GetValue(DocumentNumberProperty); }
            set { SetValue(DocumentNumberProperty, value); }
        }
        /// <summary>
        /// Read by PaymentsSum only while AdvancedMode is false.
        /// </summary>
        public decimal CalculationSum
        {
            get { return (decimal)GetValue(CalculationSumProperty); }
            set { SetValue(CalculationSumProperty, value); }
        }
        /// <summary>
        /// This and the four fields after it are summed by PaymentsSum in advanced mode and listed
        /// by GetPaymentsInfo when positive.
        /// </summary>
        public decimal CashSum
        {
            get { return (decimal)GetValue(CashSumProperty); }
            set { SetValue(CashSumProperty, value); }
        }
        public decimal ElectronicSum
        {
            get { return (decimal)GetValue(ElectronicSumProperty); }
            set { SetValue(ElectronicSumProperty, value); }
        }
        public decimal PrepaySum
        {
            get { return (decimal)GetValue(PrepaySumProperty); }
            set { SetValue(PrepaySumProperty, value); }
        }
        public decimal PostpaySum
        {
            get { return (decimal)GetValue(PostpaySumProperty); }
            set { SetValue(PostpaySumProperty, value); }
        }
        public decimal ConsiderationSum
        {
            get { return (decimal)GetValue(ConsiderationSumProperty); }
            set { SetValue(ConsiderationSumProperty, value); }
        }
        /// <summary>
        /// The per-rate sums from here down feed neither PaymentsSum, GetPaymentsInfo nor any
        /// validity flag; this class only stores them.
        /// </summary>
        public decimal NoVatSum
        {
            get { return (decimal)GetValue(NoVatSumProperty); }
            set { SetValue(NoVatSumProperty, value); }
        }
        public decimal Vat0Sum
        {
            get { return (decimal)GetValue(Vat0SumProperty); }
            set { SetValue(Vat0SumProperty, value); }
        }
        public decimal Vat5Sum
        {
            get { return (decimal)GetValue(Vat5SumProperty); }
            set { SetValue(Vat5SumProperty, value); }
        }
        public decimal Vat5To105Sum
        {
            get { return (decimal)GetValue(Vat5To105SumProperty); }
            set { SetValue(Vat5To105SumProperty, value); }
        }
        public decimal Vat7Sum
        {
            get { return (decimal)GetValue(Vat7SumProperty); }
            set { SetValue(Vat7SumProperty, value); }
        }
        public decimal Vat7To107Sum
        {
            get { return (decimal)GetValue(Vat7To107SumProperty); }
            set { SetValue(Vat7To107SumProperty, value); }
        }
        public decimal Vat10Sum
        {
            get { return (decimal)GetValue(Vat10SumProperty); }
            set { SetValue(Vat10SumProperty, value); }
        }
        public decimal Vat10To110Sum
        {
            get { return (decimal)GetValue(Vat10To110SumProperty); }
            set { SetValue(Vat10To110SumProperty, value); }
        }
        public decimal Vat20Sum
        {
            get { return (decimal)GetValue(Vat20SumProperty); }
            set { SetValue(Vat20SumProperty, value); }
        }
        public decimal Vat20To120Sum
        {
            get { return (decimal)GetValue(Vat20To120SumProperty); }
            set { SetValue(Vat20To120SumProperty, value); }
        }
        public decimal Vat22Sum
        {
            get { return (decimal)GetValue(Vat22SumProperty); }
            set { SetValue(Vat22SumProperty, value); }
        }
        /// <summary>
        /// Like the other rate sums it starts at zero, and nothing here bounds it, so a negative
        /// value is stored as given.
        /// </summary>
        public decimal Vat22To122Sum
        {
            get { return (decimal)GetValue(Vat22To122SumProperty); }
            set { SetValue(Vat22To122SumProperty, value); }
        }
    }
}
