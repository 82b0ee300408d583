using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using TaxationSystem = Brarovo.Data.TaxationSystem;
using Ffd10CorrectionTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.Ffd10CorrectionTask;

namespace IxteMex.Controllers.Hardware.CashRegisters
{
    /// <summary>
    /// The task sent for an FFD 1.0 correction cheque, built from the model (the older
    /// CorrectionChequeController's GetAgentCorrectionTask, for this model's rates).
    /// </summary>
    internal sealed partial class CorrectionChequeFfd10Controller
    {
        private Ffd10CorrectionTask GetAgentCorrectionTask(ICorrectionChequeFfd10Model correctionChequeModel)
        {
            // The date is sent as text in a fixed 24-hour format, not in the current culture.
            var result = new Ffd10CorrectionTask(correctionChequeModel.CashRegister.Id, CurrentUser,
                correctionChequeModel.CorrectionReason, correctionChequeModel.ElectronicSum,
                correctionChequeModel.DocumentNumber, correctionChequeModel.DocumentDate.ToString("yyyy-MM-dd HH:mm:ss"))
            {
                DocumentType = correctionChequeModel.Operation,
                CorrectionReason = correctionChequeModel.Type,
                TaxationSystem = GetTaxationSystem(correctionChequeModel.TaxSystemType)
            };
            // One row per rate: the rated fields hold the VAT amount, NoVat and zero VAT the sum
            // itself; NoVat has no percent, so it is sent as not taxable.
            var taxInfos = new[] {
                (Tax: CorrectionChequeTaxRate.NoVat, TaxPercent: null, IsCalculated: false, TaxAmount: correctionChequeModel.NoVatSum),
                (Tax: CorrectionChequeTaxRate.Vat0, TaxPercent: 0m, IsCalculated: false, TaxAmount: correctionChequeModel.Vat0Sum),
                (Tax: CorrectionChequeTaxRate.Vat5, TaxPercent: 5m, IsCalculated: false, TaxAmount: correctionChequeModel.Vat5Sum),
                (Tax: CorrectionChequeTaxRate.Vat5To105, TaxPercent: 5m, IsCalculated: true, TaxAmount: correctionChequeModel.Vat5To105Sum),
                (Tax: CorrectionChequeTaxRate.Vat7, TaxPercent: 7m, IsCalculated: false, TaxAmount: correctionChequeModel.Vat7Sum),
                (Tax: CorrectionChequeTaxRate.Vat7To107, TaxPercent: 7m, IsCalculated: true, TaxAmount: correctionChequeModel.Vat7To107Sum),
                (Tax: CorrectionChequeTaxRate.Vat10, TaxPercent: 10m, IsCalculated: false, TaxAmount: correctionChequeModel.Vat10Sum),
                (Tax: CorrectionChequeTaxRate.Vat10To110, TaxPercent: 10m, IsCalculated: true, TaxAmount: correctionChequeModel.Vat10To110Sum),
                (Tax: CorrectionChequeTaxRate.Vat20, TaxPercent: 20m, IsCalculated: false, TaxAmount: correctionChequeModel.Vat20Sum),
                (Tax: CorrectionChequeTaxRate.Vat20To120, TaxPercent: 20m, IsCalculated: true, TaxAmount: correctionChequeModel.Vat20To120Sum),
                (Tax: CorrectionChequeTaxRate.Vat22, TaxPercent: 22m, IsCalculated: false, TaxAmount: correctionChequeModel.Vat22Sum),
                (Tax: CorrectionChequeTaxRate.Vat22To122, TaxPercent: (decimal?)22m, IsCalculated: true, TaxAmount: correctionChequeModel.Vat22To122Sum)
            };
            if (correctionChequeModel.AdvancedMode)
            {
                result.PrepaymentSum = correctionChequeModel.PrepaySum;
                result.CreditSum = correctionChequeModel.PostpaySum;
                result.ConsiderationSum = correctionChequeModel.ConsiderationSum;
                result.CashSum = correctionChequeModel.CashSum;
                // The cheque total less the sums without VAT is spread over the rated rows, weighted
                // by the gross sums rebuilt from their VAT amounts.
                var ratedSum = correctionChequeModel.PaymentsSum - correctionChequeModel.Vat0Sum - correctionChequeModel.NoVatSum;
                var rated = taxInfos.Select(taxInfo => taxInfo.TaxPercent.GetValueOrDefault() != 0m).ToArray();
                var distributedSums = taxInfos
                    .Select((taxInfo, i) => rated[i] ? GetTaxableSum(taxInfo.TaxAmount, taxInfo.TaxPercent.Value) : 0m)
                    .ToArray()
                    .CurrencySpecificDistributeUniformly(ratedSum);
                result.NdsSum = taxInfos.Select((taxInfo, i) => new CashRegisterVatData
                {
                    TaxableSum = rated[i] ? distributedSums[i] : taxInfo.TaxAmount,
                    TaxAmount = rated[i] ? taxInfo.TaxAmount : 0m,
                    TaxPercent = taxInfo.TaxPercent ?? 0m,
                    IsTaxable = taxInfo.TaxPercent != null,
                    IsCalculated = taxInfo.IsCalculated,
                    TaxId = correctionChequeModel.CashRegister.GetTaxId(taxInfo.TaxPercent, taxInfo.IsCalculated)
                }).ToList();
            }
            else
            {
                if (correctionChequeModel.PaymentType == CorrectionChequePaymentType.CashPayment)
                    result.CashSum = correctionChequeModel.CalculationSum;
                else
                    result.NonCashSum = correctionChequeModel.CalculationSum;
                // In simple mode one sum, VAT included, covers the whole cheque.
                var taxInfo = taxInfos.Single(tax => tax.Tax == correctionChequeModel.TaxRate);
                result.NdsSum = new List<CashRegisterVatData>
                {
                    new CashRegisterVatData
                    {
                        TaxableSum = correctionChequeModel.CalculationSum,
                        TaxAmount = GetSumNds(correctionChequeModel.CalculationSum, taxInfo.TaxPercent.GetValueOrDefault()),
                        IsTaxable = taxInfo.TaxPercent != null,
                        IsCalculated = taxInfo.IsCalculated,
                        TaxPercent = taxInfo.TaxPercent.GetValueOrDefault(),
                        TaxId = correctionChequeModel.CashRegister.GetTaxId(taxInfo.TaxPercent, taxInfo.IsCalculated)
                    }
                };
            }
            return result;
        }

        private static TaxationSystem GetTaxationSystem(CorrectionChequeTaxSystemType taxSystemType)
        {
            switch (taxSystemType)
            {
                case CorrectionChequeTaxSystemType.Simplified1: return TaxationSystem.SIMPLIFIED1;
                case CorrectionChequeTaxSystemType.Simplified2: return TaxationSystem.SIMPLIFIED2;
                case CorrectionChequeTaxSystemType.SingleTaxOnImputedIncome: return TaxationSystem.SINGLETAXONIMPUTEDINCOME;
                case CorrectionChequeTaxSystemType.SingleAgriculturalTax: return TaxationSystem.SINGLEAGRICULTURALTAX;
                case CorrectionChequeTaxSystemType.Patent: return TaxationSystem.PATENT;
                default: return TaxationSystem.COMMON;
            }
        }

        /// <summary>
        /// Every rate of the model's list is offered: the screen lists a sum for each of them.
        /// </summary>
        private static IEnumerable<CorrectionChequeTaxRate> GetCurrentTaxRates()
        {
            return Enum.GetValues(typeof(CorrectionChequeTaxRate)).Cast<CorrectionChequeTaxRate>();
        }

        /// <summary>
        /// The VAT held in a sum that includes it; net plus VAT always equals the sum.
        /// </summary>
        private static decimal GetSumNds(decimal fullSum, decimal ndsPercent)
        {
            if (ndsPercent == 0 || fullSum == 0)
                return 0m;
            return fullSum - CurrencyHelper.CurrencySpecificFractionalMoneyRound(fullSum / (1 + ndsPercent / 100));
        }
    }
}
