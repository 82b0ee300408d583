/*
 * Drives the correction cheque screen. Handlers attached to shared UI events open numeric, date
 * and choice popups, and each confirmed value is written into one correction cheque model; a
 * cancelled popup leaves the model unchanged. On print, the model is mapped into a CorrectionTask
 * and sent to the cash register behind a progress bar. On success, a one-line text summary of the
 * cheque is raised as a front event. The model's AdvancedMode flag, flipped by the mode handler,
 * sets the shape of both the task and the summary: one calculation sum with one tax rate, or
 * separate payment sums with per-rate VAT amounts. IsAvailableVat20 decides whether the 20% or the
 * 18% rates are offered and listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{    
    /// <summary>
    /// Holds no state besides the injected model. Everything a print needs is read from that model
    /// at the moment print is pressed.
    /// </summary>
    internal sealed class CorrectionChequeController : Controller
    {
        /// <summary>
        /// Passed as the precision argument to every numeric popup this controller opens.
        /// </summary>
        private const int DecimalPopupPrecision = 2;

        private readonly Common.MVCFramework.ModelInterfaces.ICorrectionChequeModel model;

        public CorrectionChequeController(Common.MVCFramework.ModelInterfaces.ICorrectionChequeModel model)
	    {
            this.model = model;
            // Each handler is attached to the shared Events source. Any edit, selection or print
            // raised there reaches this controller and acts on the model it was constructed with.
            Common.MVCFramework.Events.CorrectionChequeChangeMode += Events_OnCorrectionChequeChangeMode;

            Common.MVCFramework.Events.CorrectionChequeSelectTaxSystemType += EventsOnCorrectionChequeSelectTaxSystemType;
            Common.MVCFramework.Events.CorrectionChequeSelectType += EventsOnCorrectionChequeSelectType;
            Common.MVCFramework.Events.CorrectionChequeSelectOperation += EventsOnCorrectionChequeSelectOperation;
            Common.MVCFramework.Events.CorrectionChequeSelectTaxRate += EventsOnCorrectionChequeSelectTaxRate;
            Common.MVCFramework.Events.CorrectionChequeSelectPaymentType += EventsOnCorrectionChequeSelectPaymentType;
            Common.MVCFramework.Events.CorrectionChequeSelectDocumentDate += EventsOnCorrectionChequeSelectDocumentDate;
            Common.MVCFramework.Events.CorrectionChequePrint += EventsOnCorrectionChequePrint;
            Common.MVCFramework.Events.CorrectionChequeEditCalculationSum += EventsOnCorrectionChequeEditCalculationSum;
            Common.MVCFramework.Events.CorrectionChequeEditCashSum += EventsOnCorrectionChequeEditCashSum;
            Common.MVCFramework.Events.CorrectionChequeEditConsiderationSum += EventsOnCorrectionChequeEditConsiderationSum;
            Common.MVCFramework.Events.CorrectionChequeEditElectronicSum += EventsOnCorrectionChequeEditElectronicSum;
            Common.MVCFramework.Events.CorrectionChequeEditPostpaySum += EventsOnCorrectionChequeEditPostpaySum;
            Common.MVCFramework.Events.CorrectionChequeEditPrepaySum += EventsOnCorrectionChequeEditPrepaySum;
            Common.MVCFramework.Events.CorrectionChequeEditTaxRateNoVat += EventsOnCorrectionChequeEditTaxRateNoVat;
            Common.MVCFramework.Events.CorrectionChequeEditTaxRateVat0 += EventsOnCorrectionChequeEditTaxRateVat0;
            Common.MVCFramework.Events.CorrectionChequeEditTaxRateVat10 += EventsOnCorrectionChequeEditTaxRateVat10;
            Common.MVCFramework.Events.CorrectionChequeEditTaxRateVat10To110 += EventsOnCorrectionChequeEditTaxRateVat10To110;
            Common.MVCFramework.Events.CorrectionChequeEditTaxRateVat18 += EventsOnCorrectionChequeEditTaxRateVat18;
            Common.MVCFramework.Events.CorrectionChequeEditTaxRateVat18To118 += EventsOnCorrectionChequeEditTaxRateVat18To118;
            Common.MVCFramework.Events.CorrectionChequeEditTaxRateVat20 += EventsOnCorrectionChequeEditTaxRateVat20;
            Common.MVCFramework.Events.CorrectionChequeEditTaxRateVat20To120 += EventsOnCorrectionChequeEditTaxRateVat20To120;
	    }

        private void EventsOnCorrectionChequeEditTaxRateVat20To120(object sender, RoutedEventArgs routedEventArgs)
        {
            // A null result leaves the stored amount as it was, so only a confirmed number
            // replaces it. Every numeric handler below follows this same pattern.
            var result = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (result != null)
            {
                // This is the tax amount for the 20/120 rate, not a base. GetAgentCorrectionTask
                // derives the taxable base from it, e.g. 20 becomes 120.
                model.Vat20To120Sum = result.Value;
            }
        }

        private void EventsOnCorrectionChequeEditTaxRateVat20(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (result != null)
            {
                // Listed in the print summary only when IsAvailableVat20 is true, but always sent
                // in the advanced-mode task.
                model.Vat20Sum = result.Value;
            }
        }

        private void EventsOnCorrectionChequeEditTaxRateVat18To118(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (result != null)
            {
                // The 18/118 amount is listed in the summary only when IsAvailableVat20 is false.
                model.Vat18To118Sum = result.Value;
            }
        }

        private void EventsOnCorrectionChequeEditTaxRateVat18(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (result != null)
            {
                // Used as the TaxAmount of the 18% row; its base is rebuilt by GetTaxableSum, e.g.
                // 18 becomes 118.
                model.Vat18Sum = result.Value;
            }
        }

        private void EventsOnCorrectionChequeEditTaxRateVat10To110(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (result != null)
            {
                // The 10/110 amount feeds the HV10 row, whose IsCalculated is true, unlike the
                // plain 10% row.
                model.Vat10To110Sum = result.Value;
            }
        }

        private void EventsOnCorrectionChequeEditTaxRateVat10(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (result != null)
            {
                // Feeds the WV10 row as its tax amount; 10 entered here yields a taxable base of
                // 110.
                model.Vat10Sum = result.Value;
            }
        }

        private void EventsOnCorrectionChequeEditTaxRateVat0(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (result != null)
            {
                // Unlike the VAT amounts, this is a base with zero tax. It becomes the TaxableSum
                // of the 0% row and is subtracted from the total that is spread over the VAT rows.
                model.Vat0Sum = result.Value;
            }
        }

        private void EventsOnCorrectionChequeEditTaxRateNoVat(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (result != null)
            {
                // Also a base rather than a tax. It goes to the row with no percent, which is
                // marked not taxable, and is subtracted from the spread total.
                model.NoVatSum = result.Value;
            }
        }

        private void EventsOnCorrectionChequeEditPrepaySum(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (result != null)
            {
                // Sent as the task's PrepaymentSum and added to the spread total, in advanced mode
                // only.
                model.PrepaySum = result.Value;
            }
        }

        private void EventsOnCorrectionChequeEditPostpaySum(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (result != null)
            {
                // Sent as the task's CreditSum in advanced mode, and counted in the spread total.
                model.PostpaySum = result.Value;
            }
        }

        private void EventsOnCorrectionChequeEditElectronicSum(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (result != null)
            {
                // Reaches the task only through its constructor, and only when AdvancedMode is on.
                model.ElectronicSum = result.Value;
            }
        }

        private void EventsOnCorrectionChequeEditConsiderationSum(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (result != null)
            {
                // Sent as ConsiderationSum in advanced mode and included in the spread total.
                model.ConsiderationSum = result.Value;
            }
        }

        private void EventsOnCorrectionChequeEditCashSum(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (result != null)
            {
                // Used as the task's CashSum only in advanced mode; in simple mode CashSum comes
                // from CalculationSum instead.
                model.CashSum = result.Value;
            }
        }

        private void EventsOnCorrectionChequeEditCalculationSum(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (result != null)
            {
                // The single total of simple mode. It is routed to CashSum or NonCashSum by
                // payment type and becomes the taxable sum of the one VAT row.
                model.CalculationSum = result.Value;
            }
        }

        private void EventsOnCorrectionChequeSelectTaxSystemType(object sender, RoutedEventArgs routedEventArgs)
        {
            // The popup receives the current value. A result without a value, as in every choice
            // handler here, keeps the model as it was.
            var result = ViewManager.ShowCorrectionChequeTaxSystemTypeSelectPopup(model.TaxSystemType);
            if (result.HasValue)
            {
                model.TaxSystemType = result.Value;
            }
        }

        private void EventsOnCorrectionChequePrint(object sender, RoutedEventArgs routedEventArgs)
        {   
            // The task is built before the try block. An exception while mapping the model is
            // therefore not turned into the unsupported warning below.
            var task = GetAgentCorrectionTask(model);
            // The lambda captures this local, so the register call uses the user who was current
            // when print was pressed.
            var cashier = CurrentUser;
            try
            {
                // ProcessCorrection runs inside ExecuteWithProgressBar, which returns the
                // register's result with its Success flag and Message.
                var result = ViewManager.ExecuteWithProgressBar(() => Services.CashRegister.ProcessCorrection(model.CashRegister, task, cashier),
                                                                CashPageLocalResources.CorrectionChequePrintInProgress);
                // A failed result shows the register's message and raises no print event. Only
                // success reaches the summary.
                if (result.Success == false)
                {
                    MessageBox.ShowOk(result.Message, CommonUILocalResources.Error);
                }
                else
                {
                    FireCorrectionChequePrintEvent();
                }
            }
            catch (NotSupportedException)
            {
                // Only NotSupportedException from the register call becomes this warning; other
                // exceptions leave the handler.
                MessageBox.ShowWarning(CashPageLocalResources.CorrectionChequePrintNotSupported);
            }
        }

        /// <summary>
        /// Builds "label: value" pairs joined by ", ". The last pair of each branch has no trailing
        /// separator. The text is then raised with the user, the terminal and the register's
        /// session.
        /// </summary>
        private void FireCorrectionChequePrintEvent()
        {
            var messageBuilder = new StringBuilder();

            messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxSystemType, model.TaxSystemType.ConvertToString());
            messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeType, model.Type);
            messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeOperation, model.Operation.ConvertToString());
            messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeCorrectionReason, model.CorrectionReason);
            // The parameterless ToString follows the current culture, unlike the fixed format used
            // for the task.
            messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeDocumentDate, model.DocumentDate.ToString());
            messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeDocumentNumber, model.DocumentNumber);
            // These branches mirror the task mapping: simple mode lists the one sum, rate and
            // payment type; advanced mode lists each payment and VAT amount.
            if (!model.AdvancedMode)
            {
                messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeCalculationSum, model.CalculationSum);
                messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRate, model.TaxRate.ConvertToString());
                messageBuilder.AppendFormat("{0}: {1}",   CashPageLocalResources.CorrectionChequePaymentType, model.PaymentType.ConvertToString());
            }
            else
            {
                messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeCashSum, model.CashSum);
                messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeElectronicSum, model.ElectronicSum);
                messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequePrepaySum, model.PrepaySum);
                messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequePostpaySum, model.PostpaySum);
                messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeConsiderationSum, model.ConsiderationSum);
                messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat10, model.Vat10Sum);
                messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat10To110, model.Vat10To110Sum);
                // Only one of the 20% and 18% pairs is listed, matching the rates
                // GetCurrentTaxRates offers. The task itself still carries all six VAT rows.
                if (model.IsAvailableVat20)
                {
                    messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat20, model.Vat20Sum);
                    messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat20To120, model.Vat20To120Sum);
                }
                else
                {
                    messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat18, model.Vat18Sum);
                    messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat18To118, model.Vat18To118Sum);
                }
                messageBuilder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateNoVat, model.NoVatSum);
                messageBuilder.AppendFormat("{0}: {1}",   CashPageLocalResources.CorrectionChequeTaxRateVat0, model.Vat0Sum);
            }

            var correctionChequeInfo = messageBuilder.ToString();
            var localTerminal = Services.LocalDevices.LocalTerminal;
            var cafeSession = Services.CafeSessions[model.CashRegister];
            // The event is raised only when a user, a local terminal and a session for this
            // register all exist. Otherwise the cheque has printed but no event follows.
            if (CurrentUser != null && localTerminal != null && cafeSession != null)
                Services.FrontEvents.FireCorrectionChequePrint(CurrentUser, localTerminal, cafeSession, correctionChequeInfo);
        }

        /// <summary>
        /// Maps the model onto the agent's task. It sets the payment sums and VAT rows for the
        /// current mode, then maps the operation, type and tax system onto the task's enums.
        /// </summary>
        private CorrectionTask GetAgentCorrectionTask(Common.MVCFramework.ModelInterfaces.ICorrectionChequeModel correctionChequeModel)
        {
            // The electronic sum goes into the task only in advanced mode. Simple mode then
            // sets cash or non-cash from the payment type. The date is sent as text in a fixed
            // 24-hour format, not in the current culture.
            var result = new CorrectionTask(correctionChequeModel.CashRegister.Id, correctionChequeModel.CorrectionReason, correctionChequeModel.AdvancedMode ? correctionChequeModel.ElectronicSum : 0m, correctionChequeModel.DocumentNumber, correctionChequeModel.DocumentDate.ToString("yyyy-MM-dd HH:mm:ss"));
            // Eight rows, one per tax rate, each with a distinct Tax. VAT rows pair the entered
            // tax amount with a base rebuilt from it, e.g. Vat10Sum 10 gives TaxableSum 110. NoVat
            // has a null percent, and the row named Error carries 0% with the Vat0 base. Both have
            // zero tax.
            var taxInfos = new [] {
                new { Tax = Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.WV10, TaxPercent = (decimal?)10.0m, IsCalculated = false, TaxableSum = GetTaxableSum(correctionChequeModel.Vat10Sum, 10.0m), TaxAmount = correctionChequeModel.Vat10Sum},
                new { Tax = Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.WV18, TaxPercent = (decimal?)18.0m, IsCalculated = false, TaxableSum = GetTaxableSum(correctionChequeModel.Vat18Sum, 18.0m), TaxAmount = correctionChequeModel.Vat18Sum},
                new { Tax = Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.WV20, TaxPercent = (decimal?)20.0m, IsCalculated = false, TaxableSum = GetTaxableSum(correctionChequeModel.Vat20Sum, 20.0m), TaxAmount = correctionChequeModel.Vat20Sum},
                new { Tax = Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.HV10, TaxPercent = (decimal?)10.0m, IsCalculated = true, TaxableSum = GetTaxableSum(correctionChequeModel.Vat10To110Sum, 10.0m), TaxAmount = correctionChequeModel.Vat10To110Sum},
                new { Tax = Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.HV18, TaxPercent = (decimal?)18.0m, IsCalculated = true, TaxableSum = GetTaxableSum(correctionChequeModel.Vat18To118Sum, 18.0m), TaxAmount = correctionChequeModel.Vat18To118Sum},
                new { Tax = Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.HV20, TaxPercent = (decimal?)20.0m, IsCalculated = true, TaxableSum = GetTaxableSum(correctionChequeModel.Vat20To120Sum, 20.0m), TaxAmount = correctionChequeModel.Vat20To120Sum},
                new { Tax = Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.NoVat, TaxPercent = (decimal?)null, IsCalculated = false, TaxableSum = correctionChequeModel.NoVatSum, TaxAmount = 0m},
                new { Tax = Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.Error, TaxPercent = (decimal?)0.0m, IsCalculated = false, TaxableSum = correctionChequeModel.Vat0Sum, TaxAmount = 0m}
            };
            // Advanced mode sends all eight rows. Simple mode sends one row built from
            // CalculationSum.
            if (model.AdvancedMode)
            {
                result.PrepaymentSum = correctionChequeModel.PrepaySum;
                result.CreditSum = correctionChequeModel.PostpaySum;
                result.ConsiderationSum = correctionChequeModel.ConsiderationSum;
                result.CashSum = correctionChequeModel.CashSum;
                // The total left for the VAT rows after removing the untaxed bases. For example,
                // cash 100 + electronic 20 − Vat0 5 − NoVat 15 gives 100.
                var summaryChequeSum = correctionChequeModel.CashSum + correctionChequeModel.ElectronicSum + correctionChequeModel.PrepaySum + correctionChequeModel.PostpaySum + correctionChequeModel.ConsiderationSum - correctionChequeModel.Vat0Sum - correctionChequeModel.NoVatSum;
                // The no-VAT and 0% entries are passed as zero, and their output is ignored in the
                // Zip below. Only the six VAT bases are adjusted against summaryChequeSum.
                var sortedTaxableSumsAndTaxPercents = CurrencyHelper.CurrencySpecificDistributeUniformly(
                    taxInfos.Select(taxInfo => (taxInfo.Tax == Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.NoVat || taxInfo.Tax == Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.Error) ? 0m : taxInfo.TaxableSum).ToArray(),
                    summaryChequeSum);
                // Zip pairs each row with the helper's output by position, so that output must
                // keep the input order. Entered tax amounts pass through unchanged. A null percent
                // becomes 0 and marks the row not taxable.
                result.NdsSum = taxInfos.Zip(sortedTaxableSumsAndTaxPercents, (taxInfo, adjustedSum) => new CashRegisterVatData
                {
                    TaxableSum = taxInfo.Tax == Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.NoVat || taxInfo.Tax == Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.Error ? taxInfo.TaxableSum : adjustedSum,
                    TaxAmount = taxInfo.TaxAmount,
                    TaxPercent = taxInfo.TaxPercent ?? 0,
                    IsTaxable = taxInfo.TaxPercent != null,
                    IsCalculated = taxInfo.IsCalculated,
					TaxId = model.CashRegister.GetTaxId(taxInfo.TaxPercent)
                }).ToList();
            }
            else
            {
                // A payment type other than Cash or Electron sets neither sum, leaving both at the
                // values the task was created with.
                switch (correctionChequeModel.PaymentType)
                {
                    case Common.MVCFramework.ModelInterfaces.CorrectionChequePaymentType.Cash:
                        result.CashSum = correctionChequeModel.CalculationSum;
                        break;
                    case Common.MVCFramework.ModelInterfaces.CorrectionChequePaymentType.Electron:
                        result.NonCashSum = correctionChequeModel.CalculationSum;
                        break;
                }
                // Single needs exactly one matching row. A TaxRate outside the eight rows above
                // would throw InvalidOperationException.
                var taxPercent = taxInfos.Single(tax => tax.Tax == correctionChequeModel.TaxRate).TaxPercent;
                result.NdsSum = new List<CashRegisterVatData>
				{
					new CashRegisterVatData
					{
						// The whole total is the base; the tax is extracted from it. At 10%, 110
						// gives 110 − 100 = 10. NoVat's null percent becomes 0, so its tax is 0.
						TaxableSum = correctionChequeModel.CalculationSum,
						TaxAmount = GetSumNds(correctionChequeModel.CalculationSum, taxPercent.GetValueOrDefault()),
						IsTaxable = taxPercent != null,
						IsCalculated = correctionChequeModel.TaxRate.In(Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.HV10, Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.HV18, Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.HV20),
						TaxPercent = taxPercent.GetValueOrDefault(),
						TaxId = model.CashRegister.GetTaxId(taxPercent)
					}
				};
            }

            // An operation other than Sell or Buy leaves DocumentType as the constructor set it.
            switch (correctionChequeModel.Operation)
            {
                case Common.MVCFramework.ModelInterfaces.CorrectionChequeOperation.Sell:
                    result.DocumentType = CorrectionTask.CorrectionDocumentType.SELL;
                    break;
                case Common.MVCFramework.ModelInterfaces.CorrectionChequeOperation.Buy:
                    result.DocumentType = CorrectionTask.CorrectionDocumentType.BUY;
                    break;
            }

            // Working maps to INSTRUCTIONS and Summary to FAILURE. Any other type leaves the
            // task's CorrectionReason as constructed.
            switch (correctionChequeModel.Type)
            {
                case Common.MVCFramework.ModelInterfaces.CorrectionChequeType.Working:
                    result.CorrectionReason = CorrectionTask.CorrectionReasonEnum.INSTRUCTIONS;
                    break;
                case Common.MVCFramework.ModelInterfaces.CorrectionChequeType.Summary:
                    result.CorrectionReason = CorrectionTask.CorrectionReasonEnum.FAILURE;
                    break;
            }

            // Each model tax system maps one to one onto the task's TaxationSystem. An unmatched
            // value leaves it unchanged.
            switch (correctionChequeModel.TaxSystemType)
            {
                case Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxSystemType.Common:
                    result.TaxationSystem = TaxationSystem.COMMON;
                    break;
                case Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxSystemType.Simplified1:
                    result.TaxationSystem = TaxationSystem.SIMPLIFIED1;
                    break;
                case Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxSystemType.Simplified2:
                    result.TaxationSystem = TaxationSystem.SIMPLIFIED2;
                    break;
                case Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxSystemType.SingleTaxOnImputedIncome:
                    result.TaxationSystem = TaxationSystem.SINGLETAXONIMPUTEDINCOME;
                    break;
                case Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxSystemType.SingleAgriculturalTax:
                    result.TaxationSystem = TaxationSystem.SINGLEAGRICULTURALTAX;
                    break;
                case Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxSystemType.Patent:
                    result.TaxationSystem = TaxationSystem.PATENT;
                    break;
            }

            return result;
        }

        private void EventsOnCorrectionChequeSelectDocumentDate(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDatePopup(model.DocumentDate);
            if (result != null)
            {
                model.DocumentDate = result.Value;
            }
        }

        private void EventsOnCorrectionChequeSelectPaymentType(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowCorrectionChequePaymentTypeSelectPopup(model.PaymentType);
            if (result.HasValue)
            {
                model.PaymentType = result.Value;
            }
        }

        /// <summary>
        /// Returns every enum value except the 18% pair when VAT 20 is available, or except the 20%
        /// pair otherwise. NoVat, the 0% value and the 10% pair stay in both cases.
        /// </summary>
        private static IEnumerable<Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate> GetCurrentTaxRates(bool isAvailableVat20)
        {
            return isAvailableVat20
                   ? Enum.GetValues(typeof (Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate))
                         .Cast<Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate>()
                         .Where(taxRate => taxRate.NotIn(Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.WV18, Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.HV18))
                   : Enum.GetValues(typeof (Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate))
                         .Cast<Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate>()
                         .Where(taxRate => taxRate.NotIn(Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.WV20, Common.MVCFramework.ModelInterfaces.CorrectionChequeTaxRate.HV20));
        }

        private void EventsOnCorrectionChequeSelectTaxRate(object sender, RoutedEventArgs routedEventArgs)
        {
            // The popup gets the current rate plus only the rates allowed for the register's VAT
            // regime.
            var result = ViewManager.ShowCorrectionChequeTaxRateSelectPopup(model.TaxRate, GetCurrentTaxRates(model.IsAvailableVat20));
            if (result.HasValue)
            {
                model.TaxRate = result.Value;
            }
        }

        private void EventsOnCorrectionChequeSelectOperation(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowCorrectionChequeOperationSelectPopup(model.Operation);
            if (result.HasValue)
            {
                model.Operation = result.Value;
            }
        }

        private void EventsOnCorrectionChequeSelectType(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowCorrectionChequeTypeSelectPopup(model.Type);
            if (result.HasValue)
            {
                model.Type = result.Value;
            }
        }

        private void Events_OnCorrectionChequeChangeMode(object sender, RoutedEventArgs routedEventArgs)
        {
            // Flipping this flag switches both the task mapping and the print summary between
            // simple and advanced shapes.
            model.AdvancedMode = !model.AdvancedMode;
        }

        /// <summary>
        /// Strips VAT from a gross sum and rounds it with the currency helper. For example, 110 at
        /// 10% gives 110 / 1.1 = 100. A zero percent or a zero sum is returned as is.
        /// </summary>
        private static decimal GetSumWithoutNds(decimal fullSum, decimal ndsPercent)
        {
            if (ndsPercent == 0 || fullSum == 0)
            {
                return fullSum;
			}
            return CurrencyHelper.CurrencySpecificFractionalMoneyRound(fullSum / (1 + (ndsPercent / 100)));
        }

        private static decimal GetSumNds(decimal fullSum, decimal ndsPercent)
        {
            // The tax is whatever rounding leaves after removing the net part, so net plus tax
            // always equals the gross sum. At 0% this gives 0.
            return fullSum - GetSumWithoutNds(fullSum, ndsPercent);
        }

        /// <summary>
        /// Rebuilds a gross base from a tax amount: amount × 100 / percent + amount. For example,
        /// 18 at 18% gives 100 + 18 = 118, and 0 at any percent gives 0.
        /// </summary>
        private static decimal GetTaxableSum(decimal ndsSum, decimal ndsPercent)
        {
            // Every call in this class passes 10, 18 or 20, so this throw only stops other callers
            // from dividing by zero.
            if (ndsPercent == 0)
                throw new ArgumentException("ndsPercent");
            
            // The result is rounded to the currency's money precision before it is used as a
            // TaxableSum.
            return CurrencyHelper.CurrencySpecificMoneyRound(ndsSum * 100.0m / ndsPercent + ndsSum);
        }
    }
}
