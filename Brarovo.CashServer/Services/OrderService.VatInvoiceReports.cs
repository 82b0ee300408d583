/*
 * Prints VAT invoice documents for an order, choosing the path by how its payment is split. For
 * whole-order payment, a single consolidated document is printed from the order's own parameters.
 * For split payment, the code needs the split-bill license and then either prints a consolidated
 * document from the single per-guest entry or a detailed one for the one guest of a child order.
 * Prices, discounts, taxes and the result sum are rebuilt from the order's fixed values before the
 * printing service receives the items. Two nested helpers keep per-cooking-place print counters on
 * the order builder and rank order service types for printing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using log4net;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Communication;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Economy;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Configs;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Exceptions.DeliveryRestrictions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Interfaces;
using Brarovo.CashServer.Services.Localization;
using Brarovo.CashServer.Services.Serialization;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.PrintTemplates;
using EntityId = System.Guid;
using Brarovo.CashServer.Services.Data.Configs;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

// ReSharper disable InconsistentNaming
// ReSharper disable RedundantArgumentDefaultValue

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис работы с заказом в кассовом сервере.
    /// </summary>
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        private static readonly object CloseOrderCallbackSyncObj = new object();

          /// <summary>
          /// Печатает акцизную накладную для клиента.
          /// </summary>
          public void PrintVatInvoiceReport(
             [NotNull] IBaseOrderBuilder orderBuilder,
             [NotNull] ICafeSession cafeSession,
             bool isNeedPrintMemoCheque,
             bool isNeedPrintEInvoiceCheque)
        {
            // The split mode decides which parameter set is used: the order-level
            // VatInvoiceParameters for whole-order payment, or the per-guest
            // DetailedVatInvoiceParameters and DetailedVatInvoiceInfo for the two split modes.
            switch (orderBuilder.PaymentSplitMode)
            {
                case PaymentSplitMode.WholeOrder:
                    {
                        PrintConsolidatedVatInvoiceReport(orderBuilder, orderBuilder.VatInvoiceParameters, cafeSession, isNeedPrintMemoCheque, isNeedPrintEInvoiceCheque);
                        break;
                    }
                case PaymentSplitMode.SplitByPrice:
                case PaymentSplitMode.SplitByDish:
                    {
                        // Both split modes need the split-bill license before anything else is
                        // checked, so an unlicensed split order throws even when no e-invoice
                        // cheque was asked for.
                        if (!ServiceFactory.Instance.License.IsSplitBillBetweenGuestsActive())
                        {
                            throw new InvalidOperationException("Cannot print EInvoice for order " + orderBuilder.ToLogStringWithPaymentSplitMode() + ". It is available only with regional feauture SPLIT_BILL_BETWEEN_GUESTS or with module id SplitBillBetweenGuests.");
                        }

                        // When none of the three regional e-invoice licenses is active, the split
                        // order falls back to a consolidated print built from its single per-guest
                        // parameter entry, and the detailed path below is never reached.
                        if (!ServiceFactory.Instance.License.IsItalianEInvoiceActive()
                            && !Services.License.IsBulgarianEInvoiceActive()
                            && !Services.License.IsSpanishEInvoiceActive())
                        {
                            // Ветка для случая, когда чек печатается для заказа с учетом деления на гостей и для него нет с 'момента оплаты'
                            PrintConsolidatedVatInvoiceReportForSplitMode();
                            return;
                        }
                        // Because && binds tighter than ||, this reads as (SplitByDish and its
                        // config flag) or (SplitByPrice and its config flag), and the e-invoice
                        // cheque must also be requested. If any of this fails, the case ends at
                        // the break and nothing is printed.
                        if (isNeedPrintEInvoiceCheque
                            && (orderBuilder.PaymentSplitMode == PaymentSplitMode.SplitByDish
                                && ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment
                                || orderBuilder.PaymentSplitMode == PaymentSplitMode.SplitByPrice
                                && ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByPricePayment))
                        {
                            // A null DetailedVatInvoiceInfo ends the method quietly without
                            // printing, rather than throwing.
                            if (orderBuilder.DetailedVatInvoiceInfo == null)
                            {
                                // На заказе разделенном по гостям нет VatInvoiceInfo - все скидки и наценки на нем уже прокинуты в дочерние заказы и применили
                                return;
                            }
                            // Exactly one guest entry is required so that the single key below is
                            // well defined. Zero entries or two or more entries throw here, before
                            // Single() could throw instead.
                            if (orderBuilder.DetailedVatInvoiceInfo.Count != 1)
                            {
                                throw new InvalidOperationException($"Cannot process vat invoice for child order {orderBuilder.ToLogString()}. Expected one {nameof(orderBuilder.DetailedVatInvoiceInfo)}, actual is {orderBuilder.DetailedVatInvoiceInfo.Count}.");
                            }
                            // Дочерние заказы всегда разделены по гостям независимо от настроек, значит DetailedVatInvoiceInfo будет содержать только 1 гостя на заказе.
                            var targetGuestId = orderBuilder.DetailedVatInvoiceInfo.Keys.Single();
                            // The guest taken from the invoice info must be one of the order's
                            // guests, so a child order that does not hold that guest fails with a
                            // clear message.
                            if (orderBuilder.Guests.All(x => x.Id != targetGuestId))
                            {
                                throw new InvalidOperationException($"Cannot process vat invoice for child order {orderBuilder.ToLogString()}. Order does not contain guest {targetGuestId}.");
                            }
                            // На заказе разделенном по гостям или по позициям, значит каждый заказ построен с учетом скидок/наценок (гостя/заказа) и на сумму
                            // одного оплаченного счета нельзя будет опять применить еще раз скидки/наценки гостя.
                            var orderPrices = Services.PriceList.GetFixedOrderPrices(orderBuilder);
                            var appliedDiscounts = orderBuilder.Discounts.FixedAppliedDiscounts;
                            var orderTaxes = Services.PriceList.GetFixedOrderTaxes(orderBuilder, orderPrices, appliedDiscounts);
                            var sum = Services.Orders.GetResultSum(orderBuilder, orderPrices, appliedDiscounts, orderTaxes);

                            // The whole result sum is credited to the one target guest, for
                            // example (guestId, 125.50), so the detailed items for that guest add
                            // up to the order total.
                            PrintDetailedVatInvoiceReport(orderBuilder, orderPrices, orderTaxes, appliedDiscounts, cafeSession, new (EntityId?, decimal)[]
                            {
                                (targetGuestId, sum),
                            }, targetGuestId);
                        }
                        break;
                    }
                default:
                    throw new UnsupportedEnumValueException<PaymentSplitMode>(orderBuilder.PaymentSplitMode);
            }

            // This local function captures orderBuilder, cafeSession and both print flags from the
            // enclosing method and is called only from the fallback branch above.
            void PrintConsolidatedVatInvoiceReportForSplitMode()
            {
                // A split order must not carry order-level parameters, because its parameters are
                // kept per guest.
                if (orderBuilder.VatInvoiceParameters != null)
                {
                    throw new InvalidOperationException(
                        $"Cannot print EInvoice for order {orderBuilder.ToLogStringWithPaymentSplitMode()} "
                        + $"with {nameof(VatInvoiceParameters)}.");
                }
                // A null map passes through here, as does a map with exactly one entry. A map with
                // two or more entries throws, since only one entry can be printed as a
                // consolidated document.
                if (orderBuilder.DetailedVatInvoiceParameters != null
                && orderBuilder.DetailedVatInvoiceParameters.Count != 1)
                {
                    var actual = orderBuilder.DetailedVatInvoiceParameters == null
                        ? "is null"
                        : $"count is {orderBuilder.DetailedVatInvoiceParameters.Count}";
                    throw new InvalidOperationException(
                        $"Cannot print EInvoice for order {orderBuilder.ToLogStringWithPaymentSplitMode()}. "
                        + $"{nameof(orderBuilder.DetailedVatInvoiceParameters)} {actual}.");
                }

                // If the map is null, the result is null. If the map is empty, SingleOrDefault
                // returns a default pair whose Value is null. In both cases nothing is printed.
                var vatInvoiceParameters = orderBuilder.DetailedVatInvoiceParameters
                    ?.SingleOrDefault().Value;
                if (vatInvoiceParameters != null)
                {
                    PrintConsolidatedVatInvoiceReport(orderBuilder, vatInvoiceParameters, cafeSession, isNeedPrintMemoCheque, isNeedPrintEInvoiceCheque);
                }
            }
        }

        /// <summary>
        /// The order of the checks matters: an order without VatInvoiceInfo returns before the
        /// parameters are validated, so null parameters are an error only when invoice info exists.
        /// </summary>
        private static void PrintConsolidatedVatInvoiceReport(IBaseOrderBuilder orderBuilder, VatInvoiceParameters vatInvoiceParameters, ICafeSession cafeSession, bool isNeedPrintMemoCheque, bool isNeedPrintEInvoiceCheque)
        {


            if (orderBuilder.VatInvoiceInfo == null)
            {
                return;
            }
            if (vatInvoiceParameters == null)
            {
                throw new InvalidOperationException(
                    $"{nameof(vatInvoiceParameters)} must be not null.");
            }

            // A non-blank Razor VatInvoice template is what counts as needing the invoice. It is
            // used as a print condition in the e-invoice branch and passed on as a flag in the
            // classic branch.
            var isInvoiceNeeded = !Services.Config.CafeSetup.Instance.ChequeTemplatesSettings
                .RazorTemplates.VatInvoice.IsNullOrWhiteSpace();
            // With e-invoice enabled, the CafeSetup PrintVatInvoice setting is not consulted, and
            // printing depends only on the requested e-invoice cheque and the template.
            if (Services.VatInvoice.IsEInvoiceEnabled)
            {
                //Начиная с 20.3 печатаем чек e-invoice по другому шаблону и выбираем его на основе простой настройки. В случае если стоит галка 'Разделить заказ' - печатаем в месте с e-invoice. В остальных случаях - отдельно
                //Каждая галка указывает по отдельности на печать чека. В результате печатается только нужный чек угодной(одной/обоих)галки.
                if (isNeedPrintEInvoiceCheque && isInvoiceNeeded)
                {
                    // Prices, discounts and taxes are read from the base order snapshot, while the
                    // result sum is computed from the builder itself.
                    var order = orderBuilder.ToBaseOrder();

                    // Payments are totalled per base type. For example, two payments of one type
                    // of 10 and 5 plus one of another type of 20 give two entries, 15 and 20.
                    var fullPaymentItems = orderBuilder.Payments
                        .GroupBy(x => x.BaseType)
                        .ToDictionary(x => x.Key, x => x.Sum(y => y.Sum));

                    var orderPrices = Services.PriceList.GetFixedOrderPrices(order);
                    // На заказе разделенном по гостям или по позициям, айтемы построены с учетом скидок/наценок (гостя/заказа) и на сумму
                    // одного оплаченного счета нельзя будет опять применить еще раз скидки/наценки гостя.
                    var appliedDiscounts = order.Discounts.FixedAppliedDiscounts;
                    var orderTaxes = Services.PriceList.GetFixedOrderTaxes(order, orderPrices, appliedDiscounts);
                    var sum = Services.Orders.GetResultSum(orderBuilder, orderPrices, appliedDiscounts, orderTaxes);

                    // A single (null, sum) pair with a null target guest asks for items covering
                    // the whole order, not one guest's share.
                    var orderItems = Services.Orders.BuildEInvoiceOrderItems(order, new (EntityId?, decimal)[] { (null, sum) }, null, orderPrices, appliedDiscounts, orderTaxes);
                    PrintManager.PrintVatInvoiceCheque(vatInvoiceParameters, VatInvoiceParameters.CalculateDetailedItems(orderItems), fullPaymentItems, orderBuilder, cafeSession);
                }
            }
            else
            {
                // The classic report is printed only when CafeSetup has PrintVatInvoice enabled.
                if (!Services.Config.CafeSetup.Instance.PrintVatInvoice)
                {
                    return;
                }
                // Consolidated items are computed with all optional arguments null, and no payment
                // breakdown is passed. The last flag is true only when a template exists and the
                // memo cheque was requested; & on two bools gives the same result as &&.
                PrintManager.PrintVatInvoiceReport(
                    vatInvoiceParameters,
                    vatInvoiceParameters.CalculateConsolidatedItems(orderBuilder, null, null, null, null),
                    null,
                    orderBuilder,
                    cafeSession,
                    isInvoiceNeeded & isNeedPrintMemoCheque);
            }
        }

        /// <summary>
        /// Печатает акцизную накладную для клиента по указанному гостю заказа.
        /// </summary>
        public void PrintDetailedVatInvoiceReport(
            [NotNull] IBaseOrderBuilder orderBuilder,
            [NotNull] IOrderPrices orderPrices,
            [NotNull] IOrderTaxes orderTaxes,
            [NotNull] IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts,
            [NotNull] ICafeSession cafeSession,
            [NotNull] IReadOnlyCollection<(EntityId? PayGuestId, decimal Sum)> guestAndPayments,
            EntityId targetGuestId)
        {
            // All reference arguments are checked before any order state is read, so a null
            // argument throws even for orders that would otherwise return early.
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            if (cafeSession == null)
            {
                throw new ArgumentNullException(nameof(cafeSession));
            }
            if (guestAndPayments == null)
            {
                throw new ArgumentNullException(nameof(guestAndPayments));
            }
            if (orderPrices == null)
            {
                throw new ArgumentNullException(nameof(orderPrices));
            }
            if (orderTaxes == null)
            {
                throw new ArgumentNullException(nameof(orderTaxes));
            }
            if (appliedDiscounts == null)
            {
                throw new ArgumentNullException(nameof(appliedDiscounts));
            }
            // Для заказов НЕразделеных по гостям DetailedVatInvoiceInfo == null
            if (orderBuilder.DetailedVatInvoiceInfo == null)
            {
                return;
            }
            if (orderBuilder.DetailedVatInvoiceParameters == null)
            {
                throw new InvalidOperationException($"{nameof(orderBuilder.DetailedVatInvoiceParameters)} must be not null.");
            }
            // Parameters are looked up by targetGuestId; a guest without an entry is an error and
            // not a silent skip.
            if (!orderBuilder.DetailedVatInvoiceParameters.TryGetValue(targetGuestId, out var vatInvoiceParameters))
            {
                throw new InvalidOperationException($"{nameof(orderBuilder.DetailedVatInvoiceParameters)} does not contain parameters for guest {targetGuestId}.");
            }

            var isInvoiceNeeded = !Services.Config.CafeSetup.Instance.ChequeTemplatesSettings
                .RazorTemplates.VatInvoice.IsNullOrWhiteSpace();
            // Only the template decides here; unlike the consolidated path, the e-invoice setting
            // is not checked in this method.
            if (isInvoiceNeeded)
            {
                var order = orderBuilder.ToBaseOrder();

                var paymentItems = orderBuilder.Payments
                    .GroupBy(x => x.BaseType)
                    .ToDictionary(x => x.Key, x => x.Sum(y => y.Sum));

                // All guest and payment pairs are passed together with the target guest so the
                // items can be built for that guest from the caller's prices, discounts and taxes.
                var orderItems = Services.Orders.BuildEInvoiceOrderItems(order, guestAndPayments, targetGuestId, orderPrices, appliedDiscounts, orderTaxes);
                PrintManager.PrintVatInvoiceCheque(vatInvoiceParameters, VatInvoiceParameters.CalculateDetailedItems(orderItems), paymentItems, orderBuilder, cafeSession);
            }
        }


        #region Private nested types

        /// <summary>
        /// Реализует логику счетчиков заказа на конкретном принтере.
        /// </summary>
        private sealed class PrinterCounter : IPrinterCounter
        {
            /// <summary>
            /// The counters live in the builder's PrinterCounters map, so every PrinterCounter made
            /// for the same builder reads and updates the same values.
            /// </summary>
            private readonly IBaseOrderBuilder orderBuilder;

            public PrinterCounter(IBaseOrderBuilder orderBuilder)
            {
                this.orderBuilder = orderBuilder;
            }

            /// <summary>
            /// Returns the next sequence number for a cooking place: a missing entry counts as 0,
            /// so the first call returns 1 and the next returns 2. The new value is written back
            /// under the section Id.
            /// </summary>
            public Int32 IncrementFor(IRestaurantSection cookingPlace)
            {
                if (cookingPlace == null)
                {
                    throw new ArgumentNullException(nameof(cookingPlace));
                }
                Int32 newValue = orderBuilder.PrinterCounters.GetOrDefault(cookingPlace.Id, 0);
                newValue++;
                orderBuilder.PrinterCounters[cookingPlace.Id] = newValue;
                return newValue;
            }
        }

        /// <summary>
        /// Компаратор типов услуг заказа по приоритету печати.
        /// </summary>
        private sealed class OrderServiceTypeComparer : IComparer<OrderServiceTypes>
        {
            /// <summary>
            /// Ranks DeliveryPickup before any other type and Common after any other type, so an
            /// ascending sort puts pickup orders first and dine-in orders last.
            /// </summary>
            public int Compare(OrderServiceTypes x, OrderServiceTypes y)
            {
                if (x == y)
                {
                    return 0;
                }
                // Едим в зале.
                if (x == OrderServiceTypes.Common)
                {
                    return 1;
                }
                // Едим навынос.
                if (x == OrderServiceTypes.DeliveryPickup)
                {
                    return -1;
                }

                // Neither x is Common nor DeliveryPickup here, so x sorts before Common and after
                // every other y, including DeliveryPickup.
                return y == OrderServiceTypes.Common ? -1 : 1;
            }
        }
        #endregion
    }
}
