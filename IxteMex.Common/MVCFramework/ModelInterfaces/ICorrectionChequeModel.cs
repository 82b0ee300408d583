/*
 * Declares the enums that describe a correction cheque, and the model a correction-cheque form
 * works through. That model covers the target register, the mode, type and operation, and the
 * reason and document reference. It also holds the total with its split by payment kind and by tax
 * rate, and the validity flags.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public enum CorrectionChequeOperation
    {
        Income,
        Expense
    }

    public enum CorrectionChequePaymentType
    {
        CashPayment,
        ElectronicPayment
    }

    /// <summary>
    /// Covers the 10, 18 and 20 percent rates, each also in a To110, To118 or To120 form, plus
    /// NoVat and Vat0; every member has a matching Sum property on the model below.
    /// </summary>
    public enum CorrectionChequeTaxRate
    {
        Vat10,
        Vat18,
        Vat20,
        Vat10To110,
        Vat18To118,
        Vat20To120,
        NoVat,
        Vat0
    }

    /// <summary>
    /// Same six members in the same order as the register's TaxationSystem enum, so their numeric
    /// values coincide, but the two remain distinct types.
    /// </summary>
    public enum CorrectionChequeTaxSystemType
    {
        Common,
        Simplified1,
        Simplified2,
        SingleTaxOnImputedIncome,
        SingleAgriculturalTax,
        Patent
    }

    public enum CorrectionChequeType
    {
        Independently,
        ByInstruction
    }

    public interface ICorrectionChequeModel : IDisposable
    {
        ICashRegister CashRegister { get; }

        bool IsAvailableVat20 { get; }

        /// <summary>
        /// Выбрана расширенная функциональность.
        /// </summary>
        bool AdvancedMode { get; set; }

        CorrectionChequeTaxSystemType TaxSystemType { get; set; }

        CorrectionChequeType Type { get; set; }

        CorrectionChequeOperation Operation { get; set; }

        string CorrectionReason { get; set; }

        DateTime DocumentDate { get; set; }

        string DocumentNumber { get; set; }

        decimal CalculationSum { get; set; }

        CorrectionChequeTaxRate TaxRate { get; set; }

        CorrectionChequePaymentType PaymentType { get; set; }

        /// <summary>
        /// CashSum and ElectronicSum mirror the two CorrectionChequePaymentType values, holding the
        /// part of the total paid each way.
        /// </summary>
        decimal CashSum { get; set; }

        decimal ElectronicSum { get; set; }

        decimal PrepaySum { get; set; }

        decimal PostpaySum { get; set; }

        decimal ConsiderationSum { get; set; }

        /// <summary>
        /// One sum per CorrectionChequeTaxRate member, eight in all, so a new rate needs both an
        /// enum member and a sum property here.
        /// </summary>
        decimal Vat10Sum { get; set; }

        decimal Vat10To110Sum { get; set; }

        decimal Vat18Sum { get; set; }

        decimal Vat18To118Sum { get; set; }

        decimal Vat20Sum { get; set; }

        decimal Vat20To120Sum { get; set; }

        decimal Vat0Sum { get; set; }

        decimal NoVatSum { get; set; }

        /// <summary>
        /// Признак корректности причины перерасчёта.
        /// </summary>
        bool IsValidCorrectionReason { get; }

        /// <summary>
        /// Признак корректности номера документа на основании перерасчёта.
        /// </summary>
        bool IsValidDocumentNumber { get; }

        /// <summary>
        /// Признак корректности введённых данных.
        /// </summary>
        bool IsValid { get; }
    }
}
