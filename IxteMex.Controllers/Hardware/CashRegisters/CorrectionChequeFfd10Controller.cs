/*
 * Edits a correction cheque held in the model and prints it through the cash register service. The
 * constructor wires each UI event to one handler. Select handlers open a choice popup seeded with
 * the current value, and edit handlers open a two-decimal numeric popup. Each handler writes back
 * only a returned value. A toggle switches between a simple layout, with one sum, tax rate and
 * payment type, and an advanced one, with a sum per payment kind and per tax rate. Printing builds
 * an agent task from the model and runs ProcessFfd10Correction under a progress bar. On success it
 * fires a front event carrying a text summary of whichever layout is active.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;

namespace IxteMex.Controllers.Hardware.CashRegisters
{
    internal sealed partial class CorrectionChequeFfd10Controller : Controller
    {
        /// <summary>
        /// Decimal places the numeric popup accepts for every sum entered here, so a value such as
        /// 123.45 can be typed but not 123.456.
        /// </summary>
        private const int DecimalPopupPrecision = 2;

        /// <summary>
        /// The cheque being edited. Every handler reads or writes it, and the print path reads it
        /// back to build both the agent task and the event summary.
        /// </summary>
        private readonly ICorrectionChequeFfd10Model model;

        public CorrectionChequeFfd10Controller(ICorrectionChequeFfd10Model model)
        {
            this.model = model;

            Events.CorrectionChequeChangeMode += Events_OnCorrectionChequeChangeMode;
            Events.CorrectionChequeSelectTaxSystemType += EventsOnCorrectionChequeSelectTaxSystemType;
            Events.CorrectionChequeSelectType += EventsOnCorrectionChequeSelectType;
            Events.CorrectionChequeSelectOperation += EventsOnCorrectionChequeSelectOperation;
            Events.CorrectionChequeSelectTaxRate += EventsOnCorrectionChequeSelectTaxRate;
            Events.CorrectionChequeSelectPaymentType += EventsOnCorrectionChequeSelectPaymentType;
            Events.CorrectionChequeSelectDocumentDate += EventsOnCorrectionChequeSelectDocumentDate;
            Events.CorrectionChequePrint += EventsOnCorrectionChequePrint;

            // Every edit event below follows the same pattern: open a numeric popup, then store
            // the result in exactly one model sum.
            Events.CorrectionChequeEditCalculationSum += EventsOnCorrectionChequeEditCalculationSum;
            Events.CorrectionChequeEditCashSum += EventsOnCorrectionChequeEditCashSum;
            Events.CorrectionChequeEditConsiderationSum += EventsOnCorrectionChequeEditConsiderationSum;
            Events.CorrectionChequeEditElectronicSum += EventsOnCorrectionChequeEditElectronicSum;
            Events.CorrectionChequeEditPostpaySum += EventsOnCorrectionChequeEditPostpaySum;
            Events.CorrectionChequeEditPrepaySum += EventsOnCorrectionChequeEditPrepaySum;
            Events.CorrectionChequeEditTaxRateNoVat += EventsOnCorrectionChequeEditTaxRateNoVat;
            Events.CorrectionChequeEditTaxRateVat0 += EventsOnCorrectionChequeEditTaxRateVat0;
            Events.CorrectionChequeEditTaxRateVat5 += EventsOnCorrectionChequeEditTaxRateVat5;
            Events.CorrectionChequeEditTaxRateVat5To105 += EventsOnCorrectionChequeEditTaxRateVat5To105;
            Events.CorrectionChequeEditTaxRateVat7 += EventsOnCorrectionChequeEditTaxRateVat7;
            Events.CorrectionChequeEditTaxRateVat7To107 += EventsOnCorrectionChequeEditTaxRateVat7To107;
            Events.CorrectionChequeEditTaxRateVat10 += EventsOnCorrectionChequeEditTaxRateVat10;
            Events.CorrectionChequeEditTaxRateVat10To110 += EventsOnCorrectionChequeEditTaxRateVat10To110;
            Events.CorrectionChequeEditTaxRateVat20 += EventsOnCorrectionChequeEditTaxRateVat20;
            Events.CorrectionChequeEditTaxRateVat20To120 += EventsOnCorrectionChequeEditTaxRateVat20To120;
            Events.CorrectionChequeEditTaxRateVat22 += EventsOnCorrectionChequeEditTaxRateVat22;
            Events.CorrectionChequeEditTaxRateVat22To122 += EventsOnCorrectionChequeEditTaxRateVat22To122;
        }

        /// <summary>
        /// The numeric popup is not seeded with the current sum. The model is assigned only when a
        /// value comes back, and a null result leaves the stored sum unchanged. The same shape
        /// repeats for every per-rate and per-payment sum below.
        /// </summary>
        private void EventsOnCorrectionChequeEditTaxRateNoVat(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.NoVatSum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditTaxRateVat0(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.Vat0Sum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditTaxRateVat5(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.Vat5Sum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditTaxRateVat5To105(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.Vat5To105Sum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditTaxRateVat7(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.Vat7Sum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditTaxRateVat7To107(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.Vat7To107Sum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditTaxRateVat10(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.Vat10Sum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditTaxRateVat10To110(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.Vat10To110Sum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditTaxRateVat20(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.Vat20Sum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditTaxRateVat20To120(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.Vat20To120Sum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditTaxRateVat22(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.Vat22Sum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditTaxRateVat22To122(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.Vat22To122Sum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditPrepaySum(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.PrepaySum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditPostpaySum(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.PostpaySum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditElectronicSum(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.ElectronicSum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditConsiderationSum(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.ConsiderationSum = newValue.Value;
        }

        private void EventsOnCorrectionChequeEditCashSum(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.CashSum = newValue.Value;
        }

        /// <summary>
        /// CalculationSum is the only sum written to the summary in simple mode. The other sums
        /// appear there only in advanced mode.
        /// </summary>
        private void EventsOnCorrectionChequeEditCalculationSum(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            decimal? newValue = ViewManager.ShowDecimalPopup(NumpadLocalResources.Numeric, DecimalPopupPrecision);
            if (newValue.HasValue)
                model.CalculationSum = newValue.Value;
        }

        private void EventsOnCorrectionChequeSelectTaxSystemType(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            // Passing the current value lets the popup preselect it, and a null return keeps the
            // old value.
            var newValue = ViewManager.ShowCorrectionChequeTaxSystemTypeSelectPopup(model.TaxSystemType);
            if (newValue.HasValue)
                model.TaxSystemType = newValue.Value;
        }

        private void EventsOnCorrectionChequePrint(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            // The agent task is built from the model before the try block. Anything
            // GetAgentCorrectionTask throws, NotSupportedException included, therefore propagates
            // to the caller rather than turning into the warning below.
            var task = GetAgentCorrectionTask(model);
            // The cashier is captured once, so the operation running under the progress bar uses
            // the user who was current when printing started.
            var cashier = CurrentUser;
            try
            {
                // ExecuteWithProgressBar runs ProcessFfd10Correction and hands it a callback it
                // can use to change the progress text. The result carries Success and the Message
                // shown when it fails.
                var result = ViewManager.ExecuteWithProgressBar(
                    changeProgressBarMessage => Services.CashRegister.ProcessFfd10Correction(
                        model.CashRegister, task, cashier, changeProgressBarMessage),
                    CashPageLocalResources.CorrectionChequePrintInProgress);
                // The print event fires only after a successful result, so a failed correction
                // produces an error box and no event.
                if (!result.Success)
                    MessageBox.ShowError(result.Message);
                else
                    FireCorrectionChequePrintEvent();
            }
            catch (NotSupportedException)
            {
                // A NotSupportedException from the cash register call shows a warning instead of
                // an error. Other exceptions are not caught here.
                MessageBox.ShowWarning(CashPageLocalResources.CorrectionChequePrintNotSupported, false);
            }
        }

        /// <summary>
        /// Builds a one-line summary of the cheque and fires a front event with it. Each field is
        /// written as "label: value, ", and the last field of either layout omits the trailing
        /// separator, so the text never ends with a comma. For example, in simple mode the text
        /// ends with the payment type label and value.
        /// </summary>
        private void FireCorrectionChequePrintEvent()
        {
            var builder = new System.Text.StringBuilder();
            builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxSystemType, model.TaxSystemType.ConvertToString());
            builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeType, model.Type);
            builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeOperation, model.Operation.ConvertToString());
            builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeCorrectionReason, model.CorrectionReason);
            builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeDocumentDate, model.DocumentDate.ToString());
            builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeDocumentNumber, model.DocumentNumber);
            // Only the active layout's fields reach the summary. Sums entered while the other
            // layout was active stay in the model but are left out of the text.
            if (!model.AdvancedMode)
            {
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeCalculationSum, model.CalculationSum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRate, model.TaxRate.ConvertToString());
                builder.AppendFormat("{0}: {1}", CashPageLocalResources.CorrectionChequePaymentType, model.PaymentType.ConvertToString());
            }
            else
            {
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeCashSum, model.CashSum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeElectronicSum, model.ElectronicSum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequePrepaySum, model.PrepaySum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequePostpaySum, model.PostpaySum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeConsiderationSum, model.ConsiderationSum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateNoVat, model.NoVatSum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat0, model.Vat0Sum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat5, model.Vat5Sum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat5To105, model.Vat5To105Sum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat7, model.Vat7Sum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat7To107, model.Vat7To107Sum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat10, model.Vat10Sum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat10To110, model.Vat10To110Sum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat20, model.Vat20Sum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat20To120, model.Vat20To120Sum);
                builder.AppendFormat("{0}: {1}, ", CashPageLocalResources.CorrectionChequeTaxRateVat22, model.Vat22Sum);
                builder.AppendFormat("{0}: {1}", CashPageLocalResources.CorrectionChequeTaxRateVat22To122, model.Vat22To122Sum);
            }
            var message = builder.ToString();
            var terminal = Services.LocalDevices.LocalTerminal;
            // The session is looked up by the cheque's cash register. The current user, the local
            // terminal and this session must all be non-null for the event to fire; otherwise the
            // summary is built and silently discarded.
            var session = Services.CafeSessions[model.CashRegister];
            if (CurrentUser != null && terminal != null && session != null)
            {
                // The summary is passed as the event text, along with the model's total of
                // payments and its per-payment info. The two remaining arguments are passed as
                // null and an empty string.
                Services.FrontEvents.FireCorrectionChequePrint(
                    CurrentUser,
                    terminal,
                    session,
                    message,
                    null,
                    model.PaymentsSum,
                    model.GetPaymentsInfo(),
                    string.Empty);
            }
        }

        private void EventsOnCorrectionChequeSelectDocumentDate(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            var newValue = ViewManager.ShowDatePopup(model.DocumentDate);
            if (newValue.HasValue)
                model.DocumentDate = newValue.Value;
        }

        private void EventsOnCorrectionChequeSelectPaymentType(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            var newValue = ViewManager.ShowCorrectionChequePaymentTypeSelectPopup(model.PaymentType);
            if (newValue.HasValue)
                model.PaymentType = newValue.Value;
        }

        private void EventsOnCorrectionChequeSelectTaxRate(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            // GetCurrentTaxRates supplies the rates handed to the popup together with the current
            // choice.
            var newValue = ViewManager.ShowCorrectionChequeTaxRateSelectPopup(model.TaxRate, GetCurrentTaxRates());
            if (newValue.HasValue)
                model.TaxRate = newValue.Value;
        }

        private void EventsOnCorrectionChequeSelectOperation(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            // Only Sale and Buy are passed as document types, so this popup limits the operation
            // to those two.
            var newValue = ViewManager.ShowFfdDocumentTypeSelectPopup(model.Operation,
                FfdDocumentType.Sale, FfdDocumentType.Buy);
            if (newValue.HasValue)
                model.Operation = newValue.Value;
        }
        
        private void EventsOnCorrectionChequeSelectType(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            var newValue = ViewManager.ShowCorrectionChequeTypeSelectPopup(model.Type);
            if (newValue.HasValue)
                model.Type = newValue.Value;
        }

        /// <summary>
        /// Flipping AdvancedMode changes which set of fields the print summary reports. This
        /// handler clears none of the stored sums.
        /// </summary>
        private void Events_OnCorrectionChequeChangeMode(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            model.AdvancedMode = !model.AdvancedMode;
        }

        /// <summary>
        /// Derives a sum from a tax amount and its percent by computing tax × 100 / percent, which
        /// is the amount before tax, then adding the tax itself and rounding with CurrencyHelper.
        /// For example, tax 20 at 20 percent gives 20 × 100 / 20 + 20 = 120, and tax 10 at 10
        /// percent gives 100 + 10 = 110. A zero percent throws ArgumentException before any
        /// division happens.
        /// </summary>
        private static decimal GetTaxableSum(decimal ndsSum, decimal ndsPercent)
        {
            return ndsPercent != 0.0M
                ? CurrencyHelper.CurrencySpecificMoneyRound(ndsSum * 100.0M / ndsPercent + ndsSum, false)
                : throw new ArgumentException("ndsPercent");
        }
    }
}
