/*
 * Input contract for a correction cheque: tax system, correction type and operation, date, tax
 * rate, payment type, reason text, document number, six settable payment sums, a read-only
 * PaymentsSum, and one settable sum for each CorrectionChequeTaxRate member. It exposes the target
 * ICashRegister read-only and reports validity through IsValid and two field checks.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    using System;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.AgentTasks;

    public enum CorrectionChequeTaxSystemType
    {
        Common,

        Simplified1,

        Simplified2,

        SingleTaxOnImputedIncome,

        SingleAgriculturalTax,

        Patent
    }

    /// <summary>
    /// Twelve members, each matched by name to one of the twelve Sum properties of the model; NoVat
    /// is the default value 0.
    /// </summary>
    public enum CorrectionChequeTaxRate
    {
        NoVat,

        Vat0,

        Vat5,

        Vat5To105,

        Vat7,

        Vat7To107,

        Vat10,

        Vat10To110,

        Vat20,

        Vat20To120,

        Vat22,

        Vat22To122
    }

    public enum CorrectionChequePaymentType
    {
        CashPayment,

        ElectronicPayment
    }

    public interface ICorrectionChequeFfd10Model : IDisposable
    {
        ICashRegister CashRegister { get; }

        CorrectionChequeTaxSystemType TaxSystemType { get; set; }

        /// <summary>
        /// Type has the CorrectionReason type while a string property is also named
        /// CorrectionReason, so inside an implementing class that bare name resolves to the string
        /// property and the type has to be qualified.
        /// </summary>
        CorrectionReason Type { get; set; }

        bool AdvancedMode { get; set; }

        FfdDocumentType Operation { get; set; }

        DateTime DocumentDate { get; set; }

        CorrectionChequeTaxRate TaxRate { get; set; }

        CorrectionChequePaymentType PaymentType { get; set; }

        string CorrectionReason { get; set; }

        bool IsValidCorrectionReason { get; }

        string DocumentNumber { get; set; }

        bool IsValidDocumentNumber { get; }

        decimal CalculationSum { get; set; }

        decimal CashSum { get; set; }

        decimal ElectronicSum { get; set; }

        decimal PrepaySum { get; set; }

        decimal PostpaySum { get; set; }

        decimal ConsiderationSum { get; set; }

        /// <summary>
        /// PaymentsSum is the only sum here without a setter.
        /// </summary>
        decimal PaymentsSum { get; }

        decimal NoVatSum { get; set; }

        decimal Vat0Sum { get; set; }

        decimal Vat5Sum { get; set; }

        decimal Vat5To105Sum { get; set; }

        decimal Vat7Sum { get; set; }

        decimal Vat7To107Sum { get; set; }

        decimal Vat10Sum { get; set; }

        decimal Vat10To110Sum { get; set; }

        decimal Vat20Sum { get; set; }

        decimal Vat20To120Sum { get; set; }

        decimal Vat22Sum { get; set; }

        decimal Vat22To122Sum { get; set; }

        string GetPaymentsInfo();

        bool IsValid { get; }
    }
}
