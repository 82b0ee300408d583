/*
 * Handles the reversal (storno) of an order on a cash register and resolves which register-side
 * mapping a payment type uses. Storno first prints a non-fiscal receipt cheque when configuration
 * or the order calls for one. It then builds a fiscal cheque task, converts it to a DTO and wraps
 * it in a long-running operation whose type depends on whether the cheque must be split. It hands
 * that operation to ExecuteSerialOperationUntilSuccess with before, action and after hooks. The
 * mapping lookup lazily fills the shared defaultPaymentTypeToRegisterIdMapping field, so every
 * unmatched payment type gets the same default instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Api.Cash;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Jobs;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.UpgradeTool.Core;
using Brarovo.Data;
using Brarovo.Framework.Data.Crypto;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Rms;
using IxteMex.Api.Data.Transactions;
using IxteMex.Api.Data.View;
using Brarovo.CashServer.Utils;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using Brarovo.CashServer.Common;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Utils.Helpers;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IxteMex.Api;
using IxteMex.Api.Common;
using Brarovo.CashServer.Services.Data.Hardware.CashRegisters;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Ui.Operations;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Security;
using IxteMex.Common.Core;
using Brarovo.Framework.Common.Io;
using ServiceBase = Brarovo.CashServer.Services.ServiceBase;
using Task = Brarovo.CashServer.Services.Data.FrontAgentMessages.CashRegisterTask;
using FrontCorporatedProperties = Brarovo.CashServer.Data.FrontCorporatedProperties;
using PaymentTypeToRegisterIdMapping = Brarovo.CashServer.Data.PaymentTypeToRegisterIdMapping;
using PrintManager = Brarovo.CashServer.Agent.Print.PrintManager;

namespace Brarovo.CashServer.Services {
    internal sealed partial class CashRegisterService : ServiceBase, ICashRegisterService, IDisposable {

        /// <summary>
        /// Returns the first mapping on the register whose PaymentType equals the given one.
        /// Without a match it returns the cached default, creating and storing it on first use.
        /// </summary>
        public IPaymentTypeToRegisterIdMapping GetPaymentTypeToRegisterIdMapping(ICashRegister cashRegister, IPaymentType paymentType) {
            return
                cashRegister.PaymentTypeToRegisterIdMappings.FirstOrDefault(paymentTypeToRegisterIdMapping => paymentType.Equals(paymentTypeToRegisterIdMapping.PaymentType)) ??
                (IPaymentTypeToRegisterIdMapping)defaultPaymentTypeToRegisterIdMapping ?? (defaultPaymentTypeToRegisterIdMapping = new PaymentTypeToRegisterIdMapping());
        }

        /// <summary>
        /// Returns the outcome of the fiscal cheque operation. When no fiscal cheque is needed, or
        /// needHideOnCashRegister is true, it returns a successful AgentOkResult even if a
        /// non-fiscal cheque was printed.
        /// </summary>
        public AgentPostResult Storno(ICashRegister cashRegister, IBaseOrder order, IOrderCloseInfo closeInfo, IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments,
            IUser cashier, bool needHideOnCashRegister, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage, ChequeAdditionalInfo chequeAdditionalInfo, IReadOnlyCollection<FiscalTag> fiscalTags, int? saleToCancel, CallerDeterminator determinator,
            bool suggestRepeatOnError, OrganizationDetailsInfo organizationDetails = null, bool isPaymentTypeFastReplacement = false, bool isNeedPrintEInvoiceCheque = false) {

            // Extensions are fetched once per call and shared by the non-fiscal markup and the
            // fiscal before, action and after hooks.
            var chequeExtensions = ServiceProviderFactory.Extensions.Notifications.OnCashChequePrinting(order.Id);

            // Печать нефискального чека
            var nonFiscalChequePayments = chequePayments.Where(p => !p.IsPrepay).ToList();
            // Fixed discounts are read once and used by both the non-fiscal and the fiscal print
            // decision.
            IReadOnlyCollection<IAppliedDiscountItem> fixedDiscounts = order.Discounts.FixedAppliedDiscounts;
            // The three conditions short-circuit, so NeedPrintNonFiscalCheque is not evaluated
            // when EnableOrderPrint is already true. Its checks see only non-prepay payments,
            // while the fiscal check below sees all payments.
            if (configService.CashServerConfig.EnableOrderPrint || NeedPrintNonFiscalCheque(order, nonFiscalChequePayments, orderPrices, fixedDiscounts, orderTaxes, closeInfo, null) ||
                configService.CafeSetup.Instance.ShouldPrintServiceChequeOnOrderStorno) {
                // The receipt is built as a full storno cheque with no non-cash change.
                var nonFiscalChequeData =
                    CreateReceiptChequeTask(cashRegister, order, closeInfo, nonFiscalChequePayments, storno: true, fullCheque: true,
                        nonCashChange: null, cashier: cashier, orderPrices: orderPrices, orderTaxes: orderTaxes, paymentDiscounts: paymentDiscounts, organizationDetails: organizationDetails);
                // The markup is rendered before it reaches PrintManager. The print result is not
                // checked, and control continues to the fiscal step either way.
                var chequeMarkup = VirtualChequePrinterBridge.GetChequeMarkup(nonFiscalChequeData, chequeExtensions, cashRegister.FullCheque, cashRegister: cashRegister, orderPrices: orderPrices, orderTaxes: orderTaxes);
                PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.PrintReceiptCheque(cashRegister, chequeMarkup));
            }

            // NeedPrintFiscalCheque is evaluated before the hide flag.
            if (NeedPrintFiscalCheque(order, chequePayments, cashRegister, orderPrices, fixedDiscounts, orderTaxes, closeInfo) && !needHideOnCashRegister) {
                // The fourth argument is true only when saleToCancel is null; saleToCancel is also
                // passed on as is.
                var task = CreateChequeTask(cashRegister, order, closeInfo, chequePayments, !saleToCancel.HasValue, saleToCancel, cashier, orderPrices, orderTaxes, paymentDiscounts, chequeAdditionalInfo,
                    organizationDetails, isPaymentTypeFastReplacement, isNeedPrintEInvoiceCheque);
                // Stays null when the order has no VAT invoice info.
                task.EInvoiceNumber = order.VatInvoiceInfo?.Number;
                // A null or empty fiscalTags leaves the task untouched; otherwise the tags are
                // appended to any the task already holds, creating the list if needed.
                if (fiscalTags != null && fiscalTags.Any()) {
                    (task.FiscalTags ?? (task.FiscalTags = new List<FiscalTag>())).AddRange(fiscalTags);
                }

                // Department code and the user-data flag are set only under this setting.
                if (AdditionalUserDataInCheque) {
                    task.FillAdditionalUserData = true;
                    task.DepartmentCode = FrontCorporatedProperties.Instance.DepartmentCode;
                }

                // All task fields must be set before this conversion, because the DTO is what the
                // split check, the operation and the hooks receive.
                var dtoTask = task.ConvertToDTO<Data.FrontAgentMessages.ChequeTask>();
                // The split decision picks the operation type and also disables the duplicate
                // check passed below.
                var needToSplitChequeTask = NeedToSplitChequeTask(cashRegister, dtoTask);
                var operationBuilder = this.longRunningOperationsHelper.CreateBuilder(needToSplitChequeTask ? OperationType.DoSplittedCheque : OperationType.DoCheque, sessionId: null, cashRegisterId: cashRegister.Id,
                    agentId: cashRegister.AgentId, task: dtoTask);
                // Only the action hook is storno-specific. The token goes to both the action and
                // the after hook, and changeProgressBarMessage goes to all three.
                var result = ExecuteSerialOperationUntilSuccess(
                    cashRegister: cashRegister,
                    cashier: cashier,
                    lroBuilder: operationBuilder,
                    task: dtoTask,
                    beforeOperation: (cr, tsk) => ChequePrinterDriverHelper.BeforeDoCheque(cr, tsk, chequeExtensions, changeProgressBarMessage),
                    cashRegisterAction: (cr, tsk) => DoStornoCheque(cr, tsk, chequeExtensions, chequeAdditionalInfo, orderPrices, orderTaxes, token, changeProgressBarMessage),
                    afterOperation: (cr, tsk, res) => ChequePrinterDriverHelper.AfterDoCheque(cr, tsk, res, token, changeProgressBarMessage),
                    skipDuplicateCheck: needToSplitChequeTask,
                    suggestRepeatOnError: suggestRepeatOnError,
                    determinator: determinator);
                // ResultSum is read from the original task, not the DTO. The "as" cast passes null
                // when the result is not a CashRegisterResult.
                ProcessChequeAdditionalInfo(task.ResultSum, chequeAdditionalInfo, cashRegister, cashier, result as CashRegisterResult);
                return result;
            }
            // This path is reached when fiscal printing is not needed or is hidden.
            return new AgentOkResult() { Success = true };
        }
    }
}
