/*
 * Builds VAT invoices for an order being closed, either as one consolidated invoice from the order
 * totals or as detailed e-invoices for the whole order or for a single guest. Each path takes the
 * order's fixed prices, applied discounts and taxes and turns them into invoice order items. It
 * uses the last fiscal cheque number, or an empty string when there is none, and asks the VAT
 * invoice service to create the document. The resulting invoice info is recorded on the order
 * builder and the invoice entity is queued for update. ProcessDetailedVatInvoice chooses between
 * the whole-order path and ProcessVatInvoiceForGuest. ProcessVatInvoiceForGuest assigns a document
 * number and time before it calls CreateDetailedVatInvoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using JetBrains.Annotations;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        /// <summary>
        /// Builds a detailed invoice for one guest, or for payments without a guest when
        /// selectedGuestId is null. It also hands back the detailed items and the payment totals
        /// per base payment type through the out parameters. The caller supplies the invoice id and
        /// a VatInvoiceParameters whose Number is already set.
        /// </summary>
        public DetailedVatInvoice CreateDetailedVatInvoice(
            Guid id,
            [NotNull] IBaseOrderBuilder orderBuilder,
            [NotNull] ICafeSession session,
            [NotNull] IReadOnlyCollection<(Guid? GuestId, decimal Sum)> guestAndSums,
            Guid? selectedGuestId,
            [NotNull] VatInvoiceParameters vatInvoiceParameters,
            PaCompanyDetails paCompanyDetails,
            out IReadOnlyList<DetailedVatInvoiceItem> detailedItems,
            out Dictionary<IPaymentType, decimal> paymentItems)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (guestAndSums == null)
                throw new ArgumentNullException(nameof(guestAndSums));
            if (vatInvoiceParameters == null)
                throw new ArgumentNullException(nameof(vatInvoiceParameters));
            // nameof on a member access yields only the member name, so the exception reports the
            // parameter as "Number".
            if (vatInvoiceParameters.Number == null)
                throw new ArgumentNullException(nameof(vatInvoiceParameters.Number));

			// The order of steps matters: discounts are applied against the prices, and taxes need
			// both the prices and the discounts. ToList runs the discount sequence once, so the
			// tax calculation and the item building get the same list.
			var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
            var appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(orderBuilder, orderPrices)
                .ToList();
            IOrderTaxes orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, appliedDiscounts);

			// The guest sums and the selected guest decide which share of the order the invoice
			// items cover.
			var vatInvoiceOrderItems = Services.Orders.BuildEInvoiceOrderItems(
                orderBuilder.ToBaseOrder(),
                guestAndSums,
                selectedGuestId,
                orderPrices, 
                appliedDiscounts,
                orderTaxes);
            detailedItems = VatInvoiceParameters.CalculateDetailedItems(vatInvoiceOrderItems);
            // Nullable.Equals treats two nulls as equal, so a null selectedGuestId picks up the
            // payments that have no guest. For example, cash payments of 10 and 5 plus a card
            // payment of 20 for the selected guest become {cash: 15, card: 20}.
            paymentItems = orderBuilder.Payments
                .Where(p => Nullable.Equals(p.GuestId, selectedGuestId))
                .GroupBy(x => x.BaseType)
                .ToDictionary(x => x.Key, x => x.Sum(y => y.Sum));

            // Only the most recent fiscal cheque number is printed on the invoice.
            string fiscalChequeNumber = orderBuilder.FiscalChequeNumbers.Any()
                ? orderBuilder.FiscalChequeNumbers.Last().ToString()
                : string.Empty;
            
            return
                Services.VatInvoice.CreateDetailedVatInvoice(
                    id,
                    vatInvoiceParameters.Number,
                    vatInvoiceParameters.DocumentTime,
                    vatInvoiceParameters.CustomerId,
                    detailedItems,
                    session.CashRegister.Number,
                    session.Number,
                    orderBuilder.Number,
                    fiscalChequeNumber,
                    session.CashRegisterSerial,
                    orderBuilder.Id,
                    FixedPriceMealHelper.GetIsFpm(orderBuilder, Log, selectedGuestId),
                    paymentItems.ToDictionary(x => x.Key.Id, x => x.Value), 
                    paCompanyDetails,
                    vatInvoiceParameters.IsSplitVat);
        }

        /// <summary>
        /// Chooses how a detailed e-invoice is produced from the order's payment split mode. The
        /// split modes only produce an invoice when the matching config flag is on.
        /// </summary>
        private void ProcessDetailedVatInvoice(
            [NotNull] IBaseOrderBuilder orderBuilder,
            [NotNull] IOrderCloseParameters closeParameters,
            [NotNull] ICafeSession session)
        {
            switch (orderBuilder.PaymentSplitMode)
            {
                case PaymentSplitMode.WholeOrder:
                    {
                        IBaseOrderEntity baseOrderEntity = orderBuilder.ToBaseOrder();
                        // Counts only payments whose type prints a cheque and that are not
                        // fiscalized externally, then takes off the change. For example, 100 cash
                        // with a printed cheque plus 30 fiscalized externally with 5 change gives
                        // 95.
                        decimal resultSum =
                            orderBuilder.GetPaymentItems()
                                .Where(p => p.Type.PrintCheque && !p.IsFiscalizedExternally)
                                .Sum(p => p.Sum)
                            - closeParameters.ChangeSum;
                        // Uses the prices and discounts already fixed on the order, so nothing is
                        // recalculated when the order closes.
                        IOrderPrices orderPrices = Services.PriceList.GetFixedOrderPrices(baseOrderEntity);
                        IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts = baseOrderEntity.Discounts.FixedAppliedDiscounts;
                        IReadOnlyCollection<VatInvoiceOrderItem> orderItems =
                            BuildEInvoiceOrderItems(
                                baseOrderEntity,
                                new (Guid?, decimal)[] { (null, resultSum) },
                                null,
                                orderPrices,
                                appliedDiscounts,
                                Services.PriceList.GetFixedOrderTaxes(baseOrderEntity, orderPrices, appliedDiscounts));
                        ProcessDetailedVatInvoiceForWholeOrder(
                            orderBuilder,
                            session,
                            orderItems,
                            closeParameters.PaCompanyDetails,
                            Log);
                    }
                    break;
                case PaymentSplitMode.SplitByDish:
                case PaymentSplitMode.SplitByPrice:
                    {
                        // When the flag for the current split mode is off, this case does nothing
                        // and no invoice is made.
                        if ((orderBuilder.PaymentSplitMode == PaymentSplitMode.SplitByDish
                                && ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment)
                            || (orderBuilder.PaymentSplitMode == PaymentSplitMode.SplitByPrice
                                && ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByPricePayment))
                        {
                            // Without detailed parameters there is nothing to invoice, so the
                            // method leaves without an error.
                            if (orderBuilder.DetailedVatInvoiceParameters == null)
                                break;
                            // A split child order must carry invoice parameters for exactly one
                            // guest.
                            if (orderBuilder.DetailedVatInvoiceParameters.Count != 1)
                            {
                                throw new InvalidOperationException($"Cannot process vat invoice for child order" +
                                                                    $" {orderBuilder.ToLogString()}." +
                                                                    $" Expected one {nameof(orderBuilder.DetailedVatInvoiceParameters)}, actual is {orderBuilder.DetailedVatInvoiceParameters.Count}.");
                            }

                            var targetGuestId = orderBuilder.DetailedVatInvoiceParameters.Keys.Single();
                            // The guest named in the parameters must belong to this order, or the
                            // invoice cannot be tied to it.
                            if (orderBuilder.Guests.All(x => x.Id != targetGuestId))
                            {
                                throw new InvalidOperationException($"Cannot process vat invoice for child order" +
                                                                    $" {orderBuilder.ToLogString()}." +
                                                                    $" Order does not contain guest {targetGuestId}.");
                            }

                            var orderPrices = Services.PriceList.GetFixedOrderPrices(orderBuilder);
                            var appliedDiscounts = orderBuilder.Discounts.FixedAppliedDiscounts;
                            var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, appliedDiscounts);
                            // The result sum for the whole child order is given to that single
                            // guest.
                            var resultSum = Services.Orders.GetResultSum(orderBuilder, orderPrices, appliedDiscounts, orderTaxes);

                            ProcessVatInvoiceForGuest(
                                orderBuilder,
                                session,
                                targetGuestId,
                                new[] {((Guid?) targetGuestId, resultSum)},
                                closeParameters.PaCompanyDetails);
                        }
                    }
                    break;
                default:
                    // Any other split mode is rejected with an exception.
                    throw new UnsupportedEnumValueException<PaymentSplitMode>(orderBuilder.PaymentSplitMode);
            }
        }
        
        /// <summary>
        /// Builds a consolidated (non-detailed) invoice. It takes its parameters either from
        /// VatInvoiceParameters or from a detailed-parameter map with exactly one entry, and
        /// exactly one of the two must be present.
        /// </summary>
        private static void ProcessConsolidatedVatInvoice(
            [NotNull] IBaseOrderBuilder orderBuilder,
            [NotNull] IOrderCloseParameters closeParameters,
            [NotNull] ICafeSession session)
        {
            // A null map gives a null Count, which is not equal to 1. So this throws when
            // VatInvoiceParameters is null and the map is missing or does not have exactly one
            // entry.
            if (orderBuilder.VatInvoiceParameters == null
                && orderBuilder.DetailedVatInvoiceParameters?.Count != 1)
            {
                throw new InvalidOperationException($"{nameof(orderBuilder.VatInvoiceParameters)}" +
                                                    $" or {nameof(orderBuilder.DetailedVatInvoiceParameters)}" +
                                                    $" for order {orderBuilder.ToLogString()} is missing.");
            }

            // Having both sources at once is ambiguous and rejected. If VatInvoiceParameters is
            // set and the map has two or more entries, the map is ignored.
            if (orderBuilder.VatInvoiceParameters != null
                && orderBuilder.DetailedVatInvoiceParameters?.Count == 1)
            {
                throw new InvalidOperationException($"Cannot process vat invoice for order" +
                                                    $" {orderBuilder.ToLogString()}" +
                                                    $" with {nameof(orderBuilder.VatInvoiceParameters)}" +
                                                    $" and {nameof(orderBuilder.DetailedVatInvoiceParameters)} specified at the same time.");
            }

            // Single() cannot fail here, because the first check ensures that the map has exactly
            // one entry whenever VatInvoiceParameters is null.
            VatInvoiceParameters vatInvoiceParameters =
                orderBuilder.VatInvoiceParameters
                ?? orderBuilder.DetailedVatInvoiceParameters.Single().Value;
            if (vatInvoiceParameters.Number == null)
            {
                throw new InvalidOperationException($"{nameof(vatInvoiceParameters.Number)}" +
                                                    $" for order {orderBuilder.ToLogString()} is null.");
            }

            // The items come from the prices and taxes held in the close parameters, together with
            // the fixed discounts and the payments that are processed as discounts.
            var vatInvoiceOrderItems = vatInvoiceParameters.CalculateConsolidatedItems(
                orderBuilder,
                closeParameters.OrderPrices,
                closeParameters.OrderTaxes,
                discounts: orderBuilder.Discounts.FixedAppliedDiscounts,
                paymentDiscounts: closeParameters.DiscountsForPaymentsProcessedAsDiscount);

            string fiscalChequeNumber = orderBuilder.FiscalChequeNumbers.Any()
                ? orderBuilder.FiscalChequeNumbers.Last().ToString()
                : string.Empty;
            VatInvoice vatInvoice =
                Services.VatInvoice.CreateVatInvoice(
                    vatInvoiceParameters.Number,
                    vatInvoiceParameters.DocumentTime,
                    vatInvoiceParameters.CustomerId,
                    vatInvoiceOrderItems,
                    session.CashRegister.Number,
                    session.Number,
                    orderBuilder.Number,
                    fiscalChequeNumber,
                    session.CashRegisterSerial);

            // Stores the invoice id and the parameters it was made with on the order.
            orderBuilder.VatInvoiceInfo = new OrderVatInvoiceInfo(
                vatInvoice.Id,
                vatInvoiceParameters.CustomerId,
                vatInvoiceParameters.Number,
                vatInvoiceParameters.DocumentTime,
                vatInvoiceParameters.IsEInvoice);
            // Reads back the info assigned just above, so the payment event gets the id of this
            // invoice.
            closeParameters.PaymentEvent.SetVatInvoiceId(orderBuilder.VatInvoiceInfo.VatInvoiceId);

            // The new invoice is queued so that it is picked up by the update tasks.
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(vatInvoice);
        }

        /// <summary>
        /// Creates a detailed e-invoice covering the whole order from prebuilt order items. It
        /// needs VatInvoiceParameters marked as an e-invoice, and it fills in the number and time
        /// when they are still empty.
        /// </summary>
        private static void ProcessDetailedVatInvoiceForWholeOrder(
            [NotNull] IBaseOrderBuilder orderBuilder,
            [NotNull] ICafeSession session,
            [NotNull] IReadOnlyCollection<VatInvoiceOrderItem> orderItems,
            PaCompanyDetails paCompanyDetails,
            [NotNull] ILog log)
        {
            if (orderBuilder.VatInvoiceParameters == null)
            {
                throw new InvalidOperationException($"{nameof(orderBuilder.VatInvoiceParameters)}" +
                                                    $" for order {orderBuilder.ToLogString()} is missing.");
            }

            VatInvoiceParameters vatInvoiceParameters = orderBuilder.VatInvoiceParameters;
            if (!vatInvoiceParameters.IsEInvoice)
            {
                throw new InvalidOperationException($"{nameof(vatInvoiceParameters)}" +
                                                    $" for order {orderBuilder.ToLogString()}" +
                                                    $" has invalid {nameof(vatInvoiceParameters.IsEInvoice)}" +
                                                    $" property value (false).");
            }

            var itemDictionary = VatInvoiceParameters.CalculateDetailedItems(orderItems);

            // Payments from every guest are summed per base payment type id, because the invoice
            // covers the whole order.
            var orderPayments = orderBuilder.Payments
                .GroupBy(x => x.BaseType.Id)
                .ToDictionary(x => x.Key, x => x.Sum(y => y.Sum));

            // A number that is already set is kept, and only a missing or empty one is generated
            // here.
            if (string.IsNullOrEmpty(vatInvoiceParameters.Number))
            {
                // When a document time was already set and the Bulgarian e-invoice licence is
                // active, that time is passed to the service. Otherwise the service picks both the
                // number and the time.
                if (vatInvoiceParameters.DocumentTimeInitialized && Services.License.IsBulgarianEInvoiceActive())
                {
                    var (number, time) = Services.VatInvoice.GetDocumentNumberAndTime(
                        orderBuilder.Number, session, vatInvoiceParameters.DocumentTime);
                    vatInvoiceParameters.InitializeNumberAndDocumentTime(number, time);
                }
                else
                {
                    var (number, time) = Services.VatInvoice.GetDocumentNumberAndTime(
                        orderBuilder.Number, session);
                    vatInvoiceParameters.InitializeNumberAndDocumentTime(number, time);
                }
            }

            var fiscalChequeNumber = orderBuilder.FiscalChequeNumbers.Any()
                ? orderBuilder.FiscalChequeNumbers.Last().ToString()
                : string.Empty;

            // A fresh id is generated for each invoice created here.
            var eInvoice =
                Services.VatInvoice.CreateDetailedVatInvoice(
                    Guid.NewGuid(),
                    vatInvoiceParameters.Number,
                    vatInvoiceParameters.DocumentTime,
                    vatInvoiceParameters.CustomerId,
                    itemDictionary,
                    session.CashRegister.Number,
                    session.Number,
                    orderBuilder.Number,
                    fiscalChequeNumber,
                    session.CashRegisterSerial,
                    orderBuilder.Id,
                    FixedPriceMealHelper.GetIsFpm(orderBuilder, log),
                    orderPayments,
                    paCompanyDetails,
                    vatInvoiceParameters.IsSplitVat);

            log.Debug($"EInvoice number '{vatInvoiceParameters.Number}'" +
                      $" was created for order {orderBuilder.ToLogString()}.");

            // The last argument is always true here, since IsEInvoice was checked above.
            orderBuilder.VatInvoiceInfo = new OrderVatInvoiceInfo(
                eInvoice.Id,
                orderBuilder.VatInvoiceParameters.CustomerId,
                vatInvoiceParameters.Number,
                vatInvoiceParameters.DocumentTime,
                orderBuilder.VatInvoiceParameters.IsEInvoice);

            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(eInvoice);
        }

        /// <summary>
        /// Creates the detailed e-invoice for one guest of an order whose payment is split by dish
        /// or by price. It stores the result under that guest's id in DetailedVatInvoiceInfo.
        /// </summary>
        public void ProcessVatInvoiceForGuest(
            IBaseOrderBuilder orderBuilder,
            ICafeSession session,
            Guid targetGuestId,
            IReadOnlyCollection<(Guid? GuestId, decimal Sum)> guestAndSums,
            PaCompanyDetails paCompanyDetails)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (session == null)
                throw new ArgumentNullException(nameof(session));

            // No detailed parameters means that no guest asked for an invoice, so the method
            // returns quietly. An empty map, however, is treated as an error.
            if (orderBuilder.DetailedVatInvoiceParameters == null)
                return;
            if (orderBuilder.DetailedVatInvoiceParameters.Count == 0)
            {
                throw new InvalidOperationException($"Order {orderBuilder.ToLogString()}" +
                                                    $" must have at least one" +
                                                    $" {nameof(orderBuilder.DetailedVatInvoiceParameters)}.");
            }

            // A guest without parameters gets no invoice, and this is not an error.
            if (!orderBuilder.DetailedVatInvoiceParameters.TryGetValue(
                targetGuestId,
                out var vatInvoiceParameters))
            {
                return;
            }

            // Every entry in the map must be an e-invoice, not only the entry for the target
            // guest.
            if (orderBuilder.DetailedVatInvoiceParameters.Values.Any(x => !x.IsEInvoice))
            {
                throw new InvalidOperationException($"Some of" +
                                                    $" {nameof(orderBuilder.DetailedVatInvoiceParameters)}" +
                                                    $" for order {orderBuilder.ToLogString()}" +
                                                    $" has invalid {nameof(vatInvoiceParameters.IsEInvoice)}" +
                                                    $" property values (false).");
            }

            if (!orderBuilder.PaymentSplitMode.In(
                PaymentSplitMode.SplitByDish,
                PaymentSplitMode.SplitByPrice))
            {
                throw new InvalidOperationException($"Order {orderBuilder.ToLogString()}" +
                                                    $" has invalid {nameof(orderBuilder.PaymentSplitMode)}" +
                                                    $" value ({orderBuilder.PaymentSplitMode}).");
            }

            // Unlike the whole-order path, the number and time are reassigned even when a number
            // is already present. An existing document time is kept only when it was initialized
            // and the Bulgarian e-invoice licence is active.
            if (vatInvoiceParameters.DocumentTimeInitialized && Services.License.IsBulgarianEInvoiceActive())
            {
                var (number, time) = Services.VatInvoice.GetDocumentNumberAndTime(
                    orderBuilder.Number, session, vatInvoiceParameters.DocumentTime);
                vatInvoiceParameters.InitializeNumberAndDocumentTime(number, time);
            }
            else
            {
                var (number, time) = Services.VatInvoice.GetDocumentNumberAndTime(
                        orderBuilder.Number, session);
                vatInvoiceParameters.InitializeNumberAndDocumentTime(number, time);
            }

            // The detailed items and payment totals handed back are not needed here, so both out
            // values are discarded.
            DetailedVatInvoice eInvoice = CreateDetailedVatInvoice(
                Guid.NewGuid(),
                orderBuilder,
                session,
                guestAndSums,
                targetGuestId,
                vatInvoiceParameters,
                paCompanyDetails,
                out _,
                out _);

            Log.Debug($"EInvoice number '{vatInvoiceParameters.Number}'" +
                      $" was created for order {orderBuilder.ToLogString()}.");

            // The map is created on first use. Assigning through the indexer replaces any earlier
            // info stored for the same guest.
            orderBuilder.DetailedVatInvoiceInfo ??= new Dictionary<Guid, OrderVatInvoiceInfo>();
            orderBuilder.DetailedVatInvoiceInfo[targetGuestId] = new OrderVatInvoiceInfo(
                eInvoice.Id,
                vatInvoiceParameters.CustomerId,
                vatInvoiceParameters.Number,
                vatInvoiceParameters.DocumentTime,
                true);

            // The new invoice is queued so that it is picked up by the update tasks.
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(eInvoice);
        }
    }
}
