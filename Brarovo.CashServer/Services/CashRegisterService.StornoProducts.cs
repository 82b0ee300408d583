/*
 * Refunds (stornos) a set of products, with or without a source order, under a fresh order id and
 * number. First it checks the required arguments and lets extension handlers veto the removal. It
 * then runs the payment type's return step, and may build and print a fiscal refund cheque through
 * a serial long-running cash register operation. After that it records the refund via orderService
 * and notifies extensions. The local result and documentNumber carry the cheque branch's outcome
 * into the event recording, and both stay null when no cheque is printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ConnectionDial;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.MainCash;
using Brarovo.CashServer.Services.Data.MainCash.Types;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Data.Uec;
using Brarovo.CashServer.Services.Diagnostics;
using Brarovo.CashServer.Services.Drawer;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Http;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using Brarovo.Data.Api;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Common.Ext;
using Brarovo.Framework.Common.Ext.Startup;
using Brarovo.Framework.Common.IO;
using Brarovo.Framework.Common.Print.Tags.Xml;
using IxteMex.Api.Common;
using IxteMex.Localization.Resources;
using PaymentMethod = Brarovo.Data.PaymentMethod;
using Brarovo.Framework.Common.Ext.Settings;
using Brarovo.CashServer.Services.Helpers.Upgrade;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class CashRegisterService
    {
        /// <summary>
        /// Returns an error result without recording anything when a handler objects or the payment
        /// return throws a BrarovoException. A failed or throwing cheque operation also returns
        /// early, but only after the payment return has run. When the sum is zero and zero cheques
        /// are unsupported, or when the payment type does not print cheques, no cheque is made. The
        /// events are still recorded in those cases, and an OK result is returned.
        /// </summary>
        public AgentPostResult StornoProducts(
            OrderIdAndNum currentOrderInfo,
            OrderIdAndNum groupOrderInfo,
            ICafeSession session,
            IPaymentType paymentType,
            IRestaurantSection section,
            IReadOnlyCollection<ReturnProductData> products,
            IUser cashier,
            IAuthData authData,
            IRemovalType removalType,
            IOrderType orderType,
            ChequeAdditionalInfo chequeAdditionalInfo,
            IReadOnlyCollection<FiscalTag> fiscalTags,
            bool withWriteoff,
            IConfigurablePaymentType documentPaymentType,
            TaxationSystem taxationSystem,
            OrganizationDetailsInfo organizationDetails,
            string comment,
            string originName,
            Action<string> changeProgressBarMessage,
            CallerDeterminator determinator,
            bool suggestRepeatOnError,
            IDictionary<Guid, UkraineChequeSaleData> ukraineChequeSales = null,
            IUser counteragent = null)
        {
            // Only these arguments are required. currentOrderInfo, groupOrderInfo and the optional
            // collections may be null, and a null currentOrderInfo marks a refund without a source
            // order.
            if (session == null) throw new ArgumentNullException(nameof(session));
            if (paymentType == null) throw new ArgumentNullException(nameof(paymentType));
            if (section == null) throw new ArgumentNullException(nameof(section));
            if (products == null) throw new ArgumentNullException(nameof(products));
            if (cashier == null) throw new ArgumentNullException(nameof(cashier));
            if (authData == null) throw new ArgumentNullException(nameof(authData));
            if (removalType == null) throw new ArgumentNullException(nameof(removalType));

            // Handlers are consulted only when there is a source order. Products whose Id is null
            // are left out of the (Id, Amount) list passed to them.
            if (currentOrderInfo != null && Services.ApiExtensions.Notifications.HasPartialOrderItemsRemovalTypeSelectedHandlers)
            {
                var errors = Services.ApiExtensions.Notifications.OnPartialOrderItemsRemovalTypeSelected(currentOrderInfo.OrderId, products.Where(z => z.Id != null).Select(z => (z.Id.Value, z.Amount)).ToList(), removalType.Id);
                // Any returned message aborts the operation before the payment type or the cash
                // register is touched.
                if (errors.Any())
                {
                    // All handler messages become one error text, one per line, which is logged
                    // and returned to the caller.
                    var error = errors.Join(Environment.NewLine);
                    Log.Error($"Error occured on {nameof(StornoProducts)} operation, {nameof(Services.ApiExtensions.Notifications.OnPartialOrderItemsRemovalTypeSelected)} for order #{currentOrderInfo.OrderNum} ({currentOrderInfo.OrderId}): “{error}”.");
                    return AgentErrorResult.Create(error);
                }
            }

            // Flattens the tree so each product is followed by its children. For example, product
            // A with children B and C, followed by product D, gives [A, B, C, D]. totalSum
            // therefore includes the children's sums.
            var productsArray = products.SelectMany(p => p.Children.StartWith(p)).ToArray();
            var totalSum = productsArray.Sum(s => s.Sum);

            var cashRegister = session.CashRegister;
            Data.Payment.IBankTransactionDetails paymentTypeBankTransactionDetails;

            try
            {
                // The payment type performs its return for the whole sum before any cheque exists.
                // The bank transaction details it outputs are reused for the card payment line and
                // for the recorded events. Exceptions other than BrarovoException are not caught
                // here.
                paymentType.ProcessReturnWithoutOrder(totalSum, currentOrderInfo?.OrderId, cashRegister, cashier, changeProgressBarMessage, out paymentTypeBankTransactionDetails);
            }
            catch (BrarovoException exception)
            {
                return AgentErrorResult.Create(exception.Message);
            }

            // The refund gets its own new order id and the next order number, independent of
            // currentOrderInfo. The number is taken even if the cheque later fails.
            var orderId = Guid.NewGuid();
            int orderNum = this.mainCashInfoService.GetNextOrderNumber();
            var paymentTypeBankTransactionDetailsMapping = cashRegister.GetPaymentTypeToRegisterIdMapping(paymentType);

            string documentNumber = null;
            AgentPostResult result = null;
            // A zero total is printed only when zero-sum cheque tasks are supported; otherwise the
            // method goes straight to recording events.
            if (totalSum == 0 && !IsZeroChequeTaskSupported())
            {
                Log.Debug($"Total sum of products for storno = {totalSum}. No fiscal cheque is required.");
            }
            else if (paymentType.PrintCheque)
            {
                var chequeTask = GetEmptyChequeTask(cashRegister, taxationSystem, true, null, orderId, null,
                    cashier, organizationDetails, false);

                // Marked as a product refund only when no source order is given.
                chequeTask.IsProductRefund = currentOrderInfo == null;

                if (chequeAdditionalInfo != null)
                {
                    // When no paper receipt is wanted, the cheque is sent electronically only.
                    // Missing phone or email become empty strings.
                    chequeTask.IsOfdElectronicChequeOnly = !chequeAdditionalInfo.NeedReceipt;
                    chequeTask.OfdPhoneNumber = chequeAdditionalInfo.Phone ?? string.Empty;
                    chequeTask.OfdEmail = chequeAdditionalInfo.Email ?? string.Empty;
                }

                if (fiscalTags != null && fiscalTags.Any())
                {
                    // The tag list is created on first use so that caller tags can be appended to
                    // any tags the empty cheque task already has.
                    if (chequeTask.FiscalTags == null)
                        chequeTask.FiscalTags = new List<FiscalTag>();

                    chequeTask.FiscalTags.AddRange(fiscalTags);
                }

                // Maps a VAT rate to the VAT sum accumulated for it. For example, two items at
                // rate 20 with VatSum 10 and 5 give nds[20] = 15. Items are added only when they
                // carry LocalTaxes and a non-zero rate.
                var nds = new Dictionary<decimal, decimal>();

                // Main dishes, items with a non-zero sum and printable dishes get a cheque line.
                // Zero-sum, non-main, non-printable items are skipped here but were already
                // counted in totalSum.
                foreach (var itemTask in productsArray.Where(p => p.IsMainDish || p.Sum != 0 || p.Dish.ChequePrintable))
                {
                    // The fiscal section comes from the group's cooking place map, falling back to
                    // section 1 when the dish has no cooking place type or the map has no entry
                    // for it.
                    int fiscalSection = itemTask.Dish.CookingPlaceType != null ? configService.Group.Current.FiscalSectionMap.GetOrDefault(itemTask.Dish.CookingPlaceType, 1) : 1;
                    var productName = itemTask.Dish.GetLocalizedName();
                    var productNameWithSize = itemTask.Size != null ? string.Format(ChequeLocalResources.ProductNameWithSizeFormat, productName, itemTask.Size.Name) : productName;
                    List<FiscalTag> kzFiscalTags = null;

                    // Only with this license module present are the barcode-based tags attached
                    // per line. Only with Webkassa is the printed name replaced as well.
                    if (ServiceBase.Services.License.IsModulePresent(21100502))
                    {
                        kzFiscalTags = KzChequeSaleHelper.GetKzFiscalTags(itemTask.Dish.Barcodes)?.ToList();
                        if (cashRegister.IsOfdVersionWebkassa)
                        {
                            productNameWithSize = KzChequeSaleHelper.GetKzNGtinProductName(itemTask.Dish.Barcodes, productNameWithSize);
                        }
                    }

                    // OrderItemIds is null because the cheque lines are built from the returned
                    // products, not from order items. TaxId is resolved by the register from the
                    // tax category id, which may be null.
                    var sale = new ChequeSale(
                                    productNameWithSize,
                                    itemTask.Price,
                                    itemTask.Amount,
                                    fiscalSection,
                                    itemTask.Nds,
                                    0,
                                    0,
                                    itemTask.Sum)
                                   {
                                       IsTaxable = itemTask.TaxCategory != null,
                                       IsCalculated = itemTask.TaxCategory?.IsCalculated == true,
                                       Code = itemTask.Dish.Num,
                                       ProductId = itemTask.Dish.Id,
                                       TaxId = cashRegister.GetTaxId(itemTask.TaxCategory?.Id),
                                       GtinCode = itemTask.Dish.GetGtinCode(),
                                       ItemCategory = itemTask.Dish.ItemCategory?.Code,
                                       Ffd12 = GetFfd12Data(cashRegister, itemTask.Dish, false),
                                       MeasuringUnit = itemTask.Dish.MeasuringUnit.ConvertToInfo(),
                                       OrderItemIds = null,
                                       FiscalTags = kzFiscalTags
                                   };

                    if (ukraineChequeSales != null && itemTask.Id != null)
                    {
                        // Ukrainian sale data is looked up only for printed products that carry
                        // an Id; products without one are printed without it.
                        if (ukraineChequeSales.TryGetValue(itemTask.Id.Value, out UkraineChequeSaleData ukraineSale))
                        {
                            // The commodity code is set only together with the Ukrainian sale
                            // data, so lines without a match carry neither.
                            sale.UkraineChequeSaleData = ukraineSale;
                            sale.TaricCode = itemTask.Dish.OuterEconomicActivityNomenclatureCode?.OuterEanCode;
                        }
                    }

                    // The line is added before its local taxes are merged, so each product always
                    // gets a line whether or not it has taxes.
                    chequeTask.Sales.Add(sale);

                    if (itemTask.LocalTaxes != null)
                    {
                        if (itemTask.LocalTaxes.ClosedOrderTaxes != null)
                        {
                            // Tax positions are merged by index into the cheque-wide list, and
                            // GetLocalTaxItem receives a 1-based position. An existing entry is
                            // combined with this item's tax, while a new position is appended only
                            // when its percent is non-zero.
                            var taxesCount = itemTask.LocalTaxes.ClosedOrderTaxes.GetTaxes().ToList().Count;
                            for (int i = 0; i < taxesCount; i++)
                            {
                                if (chequeTask.LocalTaxes.Count > i)
                                {
                                    chequeTask.LocalTaxes[i] = GetLocalTaxItem(itemTask.LocalTaxes.ClosedOrderTaxes, chequeTask.LocalTaxes[i], i + 1);
                                }
                                else
                                {
                                    var chequePastLocalTax = GetLocalTaxItem(itemTask.LocalTaxes.ClosedOrderTaxes, null, i + 1);
                                    if (chequePastLocalTax != null && chequePastLocalTax.Percent != 0)
                                    {
                                        chequeTask.LocalTaxes.Add(chequePastLocalTax);
                                    }
                                }

                                // Same merge for the VAT variant of the local taxes, selected by
                                // the trailing true argument.
                                if (chequeTask.LocalTaxVats.Count > i)
                                {
                                    chequeTask.LocalTaxVats[i] = GetLocalTaxItem(itemTask.LocalTaxes.ClosedOrderTaxes, chequeTask.LocalTaxVats[i], i + 1, true);
                                }
                                else
                                {
                                    var chequePastVatLocalTax = GetLocalTaxItem(itemTask.LocalTaxes.ClosedOrderTaxes, null, i + 1, true);
                                    if (chequePastVatLocalTax != null && chequePastVatLocalTax.Percent != 0)
                                    {
                                        chequeTask.LocalTaxVats.Add(chequePastVatLocalTax);
                                    }
                                }
                            }

                            if (itemTask.Nds != 0)
                            {
                                nds[itemTask.Nds] = nds.GetOrDefault(itemTask.Nds, 0m) + itemTask.VatSum;
                            }
                        }
                        else
                        {
                            // Without closed-order taxes, five fixed positions are filled from the
                            // item's past-order local taxes.
                            for (int i = 0; i < 5; i++)
                            {
                                FillPastOrderLocalTax(chequeTask, itemTask.LocalTaxes, i);
                            }

                            if (itemTask.Nds != 0)
                            {
                                nds[itemTask.Nds] = nds.GetOrDefault(itemTask.Nds, 0m) + itemTask.VatSum;
                            }
                        }
                    }
                }

                // Each accumulated rate becomes one VAT entry with an empty name.
                chequeTask.Vats.AddRange(nds.Select(x => new ChequeTaskDiscountIncreaseItem("", x.Key, x.Value)));
                chequeTask.OrderNum = orderNum;
                chequeTask.Detailed = true;

                // The cheque number is taken per payment type.
                var chequeNum = this.cafeSessionService.GetNextChequeNumber(paymentType);
                // ResultSum and paymentSum stay at the product total, while sumForPayment may
                // change through rounding below.
                var paymentSum = chequeTask.ResultSum = totalSum;
                decimal sumForPayment = paymentSum;

                // With this module present, rounding is added to the payment amount only. For
                // example, if totalSum is 99.97 and the rounding sum is 0.03, the payment line
                // shows 100.00 while ResultSum stays 99.97.
                if (licensingService.IsModulePresent(21097101))
                {
                    var paymentItem = orderService.CreatePaymentItem(paymentType, null);
                    paymentItem.Sum = totalSum;

                    chequeTask.RoundSum = this.discountService.GetNondiscountRoundingSum(new List<IPaymentItem> { paymentItem }, totalSum);
                    // RoundSum is dereferenced with Value, so this relies on the rounding call
                    // returning a value.
                    sumForPayment += chequeTask.RoundSum.Value;
                }

                if (paymentType.TransactionType == TransactionType.CASH)
                {
                    chequeTask.AddCashPayment(
                        paymentType.GetChequeDisplayName(),
                        sumForPayment,
                        null,
                        paymentType.PrintCheque,
                        chequeNum,
                        paymentTypeBankTransactionDetailsMapping.RegisterId,
                        paymentTypeBankTransactionDetailsMapping.IsDefaultNonCash,
                        null,
                        0);
                    // CashPayment is increased separately from the payment line so the task's
                    // running cash total matches the added payment.
                    chequeTask.CashPayment += sumForPayment;
                }
                else
                {
                    // A payment-method entry is tried first. A card payment carrying the bank
                    // transaction details is added only when that does not apply.
                    if (!TrySetPaymentMethodSum(chequeTask, cashRegister, paymentType, sumForPayment))
                    {
                        chequeTask.AddCardPayment(
                            paymentType.GetChequeDisplayName(),
                            sumForPayment,
                            null,
                            paymentType.PrintCheque,
                            chequeNum,
                            paymentTypeBankTransactionDetailsMapping.RegisterId,
                            paymentTypeBankTransactionDetailsMapping.IsDefaultNonCash,
                            paymentTypeBankTransactionDetails);
                    }
                }

                // The extensions carry the source order's id and number, both null for a refund
                // without an order.
                var chequeExtensions = new CashRegisterChequeExtensions(currentOrderInfo?.OrderId, currentOrderInfo?.OrderNum);

                if (!comment.IsNullOrWhiteSpace())
                {
                    // A non-blank comment is printed after the cheque body, formatted and split to
                    // fit the printer width.
                    chequeExtensions.AfterCheque.Add(new Justify(new Split(String.Format(BrdLocalResources.CommentsColonFormat, comment))));
                }

                var dtoChequeTask = chequeTask.ConvertToDTO<Data.FrontAgentMessages.ChequeTask>();
                // The split decision is made on the converted task before the additional user data
                // fields are set on it.
                var needSplitChequeTask = NeedToSplitChequeTask(cashRegister, dtoChequeTask);

                if (AdditionalUserDataInCheque)
                {
                    dtoChequeTask.FillAdditionalUserData = true;
                    dtoChequeTask.DepartmentCode = Brarovo.CashServer.Data.FrontCorporatedProperties.Instance.DepartmentCode;
                }

                // A split task runs as a multi-cheque storno operation and a single task as a
                // single storno cheque, both bound to this register and its agent.
                var longRunningOperationBuilder = this.longRunningOperationsHelper.CreateBuilder(needSplitChequeTask ? OperationType.StornoCheques : OperationType.StornoCheque,
                    sessionId: null,
                    cashRegisterId: cashRegister.Id, agentId: cashRegister.AgentId, task: dtoChequeTask);

                try
                {
                    // The driver's before and after hooks wrap DoStornoCheque. Duplicate checking
                    // is skipped for split tasks, and suggestRepeatOnError and determinator decide
                    // how failures are retried.
                    result = this.ExecuteSerialOperationUntilSuccess(cashRegister, cashier, longRunningOperationBuilder, dtoChequeTask,
                        beforeOperation: (cr, task) => ChequePrinterDriverHelper.BeforeDoCheque(cr, task, chequeExtensions, changeProgressBarMessage),
                        cashRegisterAction: (cr, task) => DoStornoCheque(cr, task, chequeExtensions, chequeAdditionalInfo, null, null, LockedObjectsTokenExtensions.Empty, changeProgressBarMessage),
                        afterOperation: (cr, task, res) => ChequePrinterDriverHelper.AfterDoCheque(cr, task, res, LockedObjectsTokenExtensions.Empty, changeProgressBarMessage),
                        skipDuplicateCheck: needSplitChequeTask,
                        suggestRepeatOnError: suggestRepeatOnError,
                        determinator: determinator);

                    if (!result.Success)
                    {
                        // Returning here skips event recording and the notification, even though
                        // the payment return above has already run.
                        return result;
                    }

                    // A document number is kept only for register results that report a document;
                    // otherwise it stays null in the recorded events.
                    if (result is CashRegisterResult cashRegisterResult && cashRegisterResult.HaveDocument)
                    {
                        documentNumber = cashRegisterResult.DocumentNumber;
                    }
                }
                catch (BrarovoException exception)
                {
                    // A BrarovoException from the operation is logged as a warning and returned as
                    // an error result, again without recording events.
                    Log.Warn("BrarovoException on cheque processing.", exception);
                    return AgentErrorResult.Create(exception.Message);
                }
            }

            #region Local Events

            // Records the refund under the new order id and number, linked to the source and group
            // orders, with totalSum and the document number (null when no cheque was printed).
            orderService.ProcessEvents(
                session, paymentType, section, products, cashier, authData,
                orderId, orderNum, currentOrderInfo,
                groupOrderInfo,
                totalSum,
                paymentTypeBankTransactionDetailsMapping,
                removalType, orderType, withWriteoff, documentPaymentType, documentNumber, comment, originName, paymentTypeBankTransactionDetails, counteragent: counteragent);

            #endregion Local Events
            // A null result means no cheque was attempted, so a successful result is created for
            // the caller.
            if (result == null) result = new AgentOkResult { Success = true };
            if (result.Success)
            {
                // Extensions receive the source order, the new refund order, the refunded products
                // as passed in (not flattened) and the product total without rounding.
                ServiceProviderFactory.Extensions.Notifications.NotifyPastOrderStorned(
                    new StornedPastOrderInfo(currentOrderInfo, new OrderIdAndNum(orderId, orderNum), orderType, cashier, cashRegister, section, stornedPastOrderItems: products, paymentType, paymentSum: totalSum));
            }

            // The result is either the register's successful cheque result or the synthesized OK
            // result.
            return result;
        }
    }
}
