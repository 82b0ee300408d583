/*
 * Works out which discounts and service fees apply to an order, and edits the discounts held by an
 * order builder. The public apply methods check the order status, get prices from the price list
 * service when none are passed, and hand off to the private ApplyDiscounts. That method splits the
 * available discount items into groups and applies each group in a fixed order, so later groups
 * can see what earlier ones produced. Orders that are no longer editable get their stored fixed
 * discounts instead. The service fee lookups read not-deleted fees of one strategy from the entity
 * store.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using System;
using System.Collections.Generic;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace Brarovo.CashServer.DiscountSystem
{
    internal sealed partial class DiscountService : ServiceBase, IDiscountService
    {
        #region Private fields

        /// <summary>
        /// Entity store queried by the TryGet lookups for not-deleted service fees of a given
        /// strategy.
        /// </summary>
        [NotNull]
        private IEntitiesManager entitiesManager;

        /// <summary>
        /// Gives the full sum and the included root items that the public ApplyDiscounts passes on
        /// to the pipeline.
        /// </summary>
        [NotNull]
        private IOrderService orderService;

        /// <summary>
        /// Its rounding flags decide whether the rounding service fee lookups return anything at
        /// all.
        /// </summary>
        [NotNull]
        private IConfigService configService;

        /// <summary>
        /// Calculates or returns fixed prices when a caller does not pass an IOrderPrices.
        /// </summary>
        [NotNull]
        private IPriceListService priceListService;

        /// <summary>
        /// Used only to unlink a card's customer from the order when that card discount is removed.
        /// </summary>
        [NotNull]
        private ICustomerToOrderBindingService customerToOrderBindingService;

        #endregion

        #region Public methods

        #region Remove order discount item

        /// <summary>
        /// A flyer item is cancelled through its driver before any other step. Auto-sourced items
        /// are disabled by type, and manual ones are removed from the builder. A card item then
        /// unlinks its customer, and the deletion event is fired last with the entries the item
        /// covered.
        /// </summary>
        public void RemoveOrderDiscountItem([NotNull] IBaseOrderBuilder orderBuilder, [NotNull] IDiscountItem discountItem, [CanBeNull] IUser authUser)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            if (discountItem == null)
            {
                throw new ArgumentNullException(nameof(discountItem));
            }

            var flyerItem = discountItem as IFlyerDiscountItem;
            if (flyerItem != null)
            {
                FlyerDiscountDriver.CancelDiscount(orderBuilder, flyerItem);
            }

            //RMS-86560: Material-Restrictions. Автоматически примененный запрет нельзя убрать
            if (discountItem.Source == DiscountSource.Auto)
            {
                orderBuilder.Discounts.Disable(discountItem.Type);
            }
            else
            {
                orderBuilder.Discounts.Remove(discountItem);
            }

            // A card item without a customer id leaves the order's customer links alone.
            if (discountItem is ICardDiscountItem && ((ICardDiscountItem)discountItem).CustomerId.HasValue)
            {
                customerToOrderBindingService.RemoveCustomerFromOrderInDiscountCardContext(orderBuilder, ((ICardDiscountItem)discountItem).CustomerId.Value);
            }

            var simpleItem = discountItem as ISimpleDiscountItem;
            // Only simple items report the entries they touched; for other kinds, or when
            // ApplicableEntryIds is null, the event gets null entries.
            ICollection<IDishOrderEntry> discountEntries = simpleItem != null ? GetOrderEntries(orderBuilder.Items, simpleItem.ApplicableEntryIds) : null;
            OrderEventHelper.FireOrderDiscountDeleted(orderBuilder, authUser, discountItem, discountEntries);
        }

        #endregion
        #region Reset order

        /// <summary>
        /// Clears every discount on the builder. Linked customers are logged, and they are cleared
        /// only when this is not a return payment, so with isReturnPayment true the customer ids
        /// stay on the builder.
        /// </summary>
        public void ResetOrder([NotNull] IBaseOrderBuilder orderBuilder, bool isReturnPayment = false)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }

            orderBuilder.Discounts.Reset();
            if (orderBuilder.CustomerIds.Count > 0)
            {
                Log.Info($@"Customers: '{orderBuilder.CustomerIds.Select(id => id.ToString()).Join(@"', '")}' have been unlinked from order");
                if (!isReturnPayment)
                {
                    orderBuilder.CustomerIds.Clear();
                }
            }
        }

        #endregion
        #region Applying discount and loyalty rules

        /// <summary>
        /// Unlike the public ApplyDiscounts, there is no status check, and the caller's item subset
        /// is used instead of the order's included items. For example, items costing 100 and 50,
        /// the second with a child costing 20, give a full sum of 170.
        /// </summary>
        public IEnumerable<IAppliedDiscountItem> ApplyDiscountsExcludeAutoAdditionItems([NotNull] IBaseOrder order, [NotNull] IReadOnlyCollection<IRootOrderItem> orderItems)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (orderItems == null)
            {
                throw new ArgumentNullException(nameof(orderItems));
            }

            var orderPrices = priceListService.CalculateOrGetFixedPriceInfos(order);
            // Each item and its children are looked up in the price map, so every entry must have
            // a price there.
            var fullSum = orderItems.WithIncludedChildren().Sum(entry => orderPrices[entry].Cost);
            return ApplyDiscounts(order, fullSum, orderItems, orderPrices);
        }

        #endregion
        #region Apply discounts

        /// <summary>
        /// Only NEW and BILL orders are accepted; any other status throws ArgumentException. Prices
        /// are calculated when the caller passes none, and the included items are copied into a
        /// list to fit the read-only collection parameter.
        /// </summary>
        public IEnumerable<IAppliedDiscountItem> ApplyDiscounts([NotNull] IBaseOrder order, [CanBeNull] IOrderPrices orderPrices = null)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (order.Status.NotIn(OrderStatus.NEW, OrderStatus.BILL))
            {
                throw new ArgumentException($"Order status is {order.Status}");
            }

            if (orderPrices == null)
            {
                orderPrices = priceListService.CalculateOrGetFixedPriceInfos(order);
            }
            var fullSum = orderService.GetFullSum(order, orderPrices);
            var includedItems = orderService.GetIncludedItems(order).ToList();
            return ApplyDiscounts(order, fullSum, includedItems, orderPrices);
        }

        #region Implementation

        /// <summary>
        /// Applies the groups in this order: flyers, then service charges (unless deferred),
        /// regular discounts, by-sum discounts, guest-selected regular then by-sum discounts,
        /// deferred service charges and corrections. Rounding discounts are rebuilt last. Each
        /// later group after the first regular pass receives appliedDiscountItems, so it works on
        /// top of what is already applied.
        /// </summary>
        private IEnumerable<IAppliedDiscountItem> ApplyDiscounts([NotNull] IBaseOrder order, decimal fullSum, [NotNull] IReadOnlyCollection<IRootOrderItem> orderItems, [NotNull] IOrderPrices orderPrices)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (orderItems == null)
            {
                throw new ArgumentNullException(nameof(orderItems));
            }
            if (orderPrices == null)
            {
                throw new ArgumentNullException(nameof(orderPrices));
            }

            decimal? orderSum = null;

            List<IFlyerDiscountItem> flyerDiscountItems;

            // Auto periodical discounts whose period misses the order time are dropped first. The
            // rest are split into flyer items and all other items.
            GetAvailableDiscountItems(order)
                .Where(i => !IsAutoDiscountExcludedByEventShift(i, order.PrechequeTime)) //для автоскидок фильтруем события и распределения по сменам
                .Split(out flyerDiscountItems, out List<IDiscountItem> discountItems);

            // With nothing to apply, the result is empty and rounding is not rebuilt.
            if (flyerDiscountItems.Count == 0 && discountItems.Count == 0)
            {
                return Enumerable.Empty<IAppliedDiscountItem>();
            }

            var orderTime = order.PrechequeTime ?? DateTime.Now;
            // Min over nullable print times skips nulls and yields null when every time is null or
            // the list is empty, which then falls back to the order time.
            var firstPrintTime = orderItems.Min(orderItem => orderItem.PrintTime) ?? orderTime;

            var appliedDiscountItems = new List<IAppliedDiscountItem>();
            if (flyerDiscountItems.Count > 0)
            {
                // Only product items that carry a flyer discount are taken out. Every group
                // applied below sees the reduced orderItems list.
                var flyerOrderItems = orderItems.OfType<IProductOrderItem>().Where(orderItem => orderItem.FlyerDiscount != null).ToList();
                orderItems = orderItems.Except(flyerOrderItems).ToList(); // remove flyer order items from order items in order to exclude their costs from discount count
                appliedDiscountItems.AddRange(ApplyFlyerDiscounts(flyerOrderItems, orderPrices));
            }

            // Service fee items leave discountItems here, so none of the later splits can pick
            // them up.
            discountItems.Split(i => i.IsServiceFee(), out var serviceCharges, out discountItems);
            var serviceChargeDeferred = false;
            if (serviceCharges.Any())
            {
                // The first service charge alone decides. If it is a simple item whose card type
                // has an application priority, every service charge waits until all discounts are
                // applied; otherwise they are applied now, before the discounts.
                if (serviceCharges.First() is ISimpleDiscountItem simpleDiscountItem && simpleDiscountItem.CardDiscountType?.ApplicationPriority != null)
                {
                    serviceChargeDeferred = true;
                }
                else
                {
                    var appliedServiceCharges = ApplyServiceCharge(serviceCharges, orderItems, firstPrintTime, orderTime, orderPrices, null);
                    // If the service charges add up to exactly zero, the same items are applied
                    // again through the last-priority path, which also receives the discounts
                    // applied so far.
                    if (appliedServiceCharges.GetDiscountSum() != 0)
                    {
                        appliedDiscountItems.AddRange(appliedServiceCharges);
                    }
                    else
                    {
                        appliedDiscountItems.AddRange(ApplyLastPriorityDiscounts(serviceCharges, appliedDiscountItems, orderItems, firstPrintTime, orderTime, orderPrices));
                    }
                }
            }

            // Corrections are split off first. A correction item with guest ids therefore stays a
            // correction, and corrections are applied at the very end.
            discountItems.Split(i => i is ICorrectionDiscountItem, out var scorrectionOrderDiscounts, out discountItems);
            // A non-null ApplicableGuestIds, even an empty one, puts the item in the guest group.
            discountItems.Split(i => (i as ISimpleDiscountItem)?.ApplicableGuestIds != null, out var selectedGuestSumDiscounts, out discountItems);
            // By-sum types among the remaining items go through the last-priority path after the
            // regular discounts.
            discountItems.Split(i => i.Type.DiscountBySum(), out var lastPrioritySumDiscounts, out discountItems);

            if (discountItems.Any())
            {
                // This first regular pass gets no previously applied list; flyer results and any
                // service charges already applied are not passed to it.
                appliedDiscountItems.AddRange(ApplyRegularDiscounts(discountItems, orderItems, firstPrintTime, orderTime,
                    orderPrices));
            }
            if (lastPrioritySumDiscounts.Any())
            {
                appliedDiscountItems.AddRange(ApplyLastPriorityDiscounts(lastPrioritySumDiscounts, appliedDiscountItems,
                    orderItems, firstPrintTime, orderTime, orderPrices));
            }

            // The guest group is split again, and the same variables are reused. The earlier
            // by-sum items have already been applied by this point.
            selectedGuestSumDiscounts.Split(i => i.Type.DiscountBySum(), out lastPrioritySumDiscounts, out discountItems);
            if (discountItems.Any())
            {
                appliedDiscountItems.AddRange(ApplyRegularDiscounts(discountItems, orderItems, firstPrintTime, orderTime, orderPrices, appliedDiscountItems));
            }

            if (lastPrioritySumDiscounts.Any())
            {
                appliedDiscountItems.AddRange(ApplyLastPriorityDiscounts(lastPrioritySumDiscounts, appliedDiscountItems,
                    orderItems, firstPrintTime, orderTime, orderPrices));
            }

            // A deferred charge is applied against everything applied so far, and it uses the same
            // zero-sum fallback as the early path.
            if (serviceChargeDeferred)
            {
                var appliedServiceCharges = ApplyServiceCharge(serviceCharges, orderItems, firstPrintTime, orderTime, orderPrices, appliedDiscountItems);
                if (appliedServiceCharges.GetDiscountSum() != 0)
                {
                    appliedDiscountItems.AddRange(appliedServiceCharges);
                }
                else
                {
                    appliedDiscountItems.AddRange(ApplyLastPriorityDiscounts(serviceCharges, appliedDiscountItems, orderItems, firstPrintTime, orderTime, orderPrices));
                }
            }

            // Corrections come last so they see every other applied item.
            if (scorrectionOrderDiscounts.Count > 0)
            {
                appliedDiscountItems.AddRange(ApplyLastPriorityDiscounts(scorrectionOrderDiscounts, appliedDiscountItems, orderItems, firstPrintTime, orderTime, orderPrices));
            }

            // The whole list passes through the rounding rebuild before it is returned.
            return RebuildRoundDiscounts(order, appliedDiscountItems, orderPrices);
        }
#endregion
#endregion

        #region Rebuild or get fixed discounts

        /// <summary>
        /// An automatic discount of a periodical type that is not matched per dish is left out when
        /// its period does not hold the order's precheque time (now, before the precheque).
        /// </summary>
        private static bool IsAutoDiscountExcludedByEventShift(IDiscountItem discountItem, DateTime? prechequeTime)
        {
            var type = discountItem.Type;
            // An auto periodical type with no period counts as holding no time, so unless it is
            // matched per dish it is always excluded.
            return discountItem.Source == DiscountSource.Auto && type.IsPeriodical && !type.MatchPeriodForEachDish &&
                   (type.DiscountPeriod == null || !type.DiscountPeriod.ContainsTime(prechequeTime ?? DateTime.Now));
        }

        /// <summary>
        /// Editable orders are NEW ones or BILL ones that are not storned. For those, only rounding
        /// is rebuilt over the given discounts. For any other order the stored fixed discounts are
        /// returned and orderDiscounts is ignored.
        /// </summary>
        public IEnumerable<IAppliedDiscountItem> RebuildRoundsOrGetFixedDiscounts([NotNull] IBaseOrder order,
            [NotNull] IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, [NotNull] IOrderPrices orderPrices)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if ((order.Status == OrderStatus.NEW) || (order.Status == OrderStatus.BILL && !order.IsStorned()))
            {
                return RebuildRoundDiscounts(order, orderDiscounts, orderPrices);
            }

            return order.Discounts.FixedAppliedDiscounts;
        }

        /// <summary>
        /// Uses the same editability rule. Only NEW or BILL orders reach ApplyDiscounts, so its
        /// status exception cannot fire from here.
        /// </summary>
        public IEnumerable<IAppliedDiscountItem> ApplyOrGetFixedDiscounts([NotNull] IBaseOrder order, [CanBeNull] IOrderPrices orderPrices = null)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if ((order.Status == OrderStatus.NEW) || (order.Status == OrderStatus.BILL && !order.IsStorned()))
            {
                return ApplyDiscounts(order, orderPrices);
            }

            return order.Discounts.FixedAppliedDiscounts;
        }

        /// <summary>
        /// For editable orders, every order discount item that produced no applied item is added as
        /// well, applied to an empty set of entries so it shows up with nothing applied. The match
        /// is made by comparing each applied item's Discount with the order's items.
        /// </summary>
        public IEnumerable<IAppliedDiscountItem> ApplyOrGetFixedDiscountsIncludingZeros([NotNull] IBaseOrder order, [CanBeNull] IOrderPrices orderPrices = null)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if ((order.Status == OrderStatus.NEW) || (order.Status == OrderStatus.BILL && !order.IsStorned()))
            {
                var availableDiscounts = ApplyDiscounts(order, orderPrices).ToList();
                var notAppliedDiscountItems = order.Discounts.Items.Except(availableDiscounts.Select(x => x.Discount)).Select(discountItem => discountItem.Apply(Enumerable.Empty<Pair<Guid, decimal>>()));
                return availableDiscounts.Concat(notAppliedDiscountItems);
            }

            //RMS-39777
            return order.Discounts.FixedAppliedDiscounts;
        }

        #endregion

        #endregion

        #region Private static methods

        /// <summary>
        /// Returns null when the id list is null. The inner join keeps the order of the ids, drops
        /// ids that match no item or child, and repeats an entry for each duplicate id.
        /// </summary>
        private static ICollection<IDishOrderEntry> GetOrderEntries(IEnumerable<IRootOrderItem> orderItems, IEnumerable<KeyValuePair<Guid, decimal>> orderEntryIds)
        {
            if (orderItems == null)
            {
                throw new ArgumentNullException(nameof(orderItems));
            }
            if (orderEntryIds == null)
            {
                return null;
            }

            return orderEntryIds.Select(x => x.Key).Join(orderItems.WithIncludedChildren(), id => id, orderEntry => orderEntry.Id, (id, orderEntry) => orderEntry).ToList();
        }

        #endregion

        #region Comparers

        private sealed partial class DiscountTypesComparer : IComparer<IBaseDiscountType>
        {
            private DiscountTypesComparer()
            {
            }

            /// <summary>
            /// Flyer types are rejected outright. Service fee types sort after the others. Card
            /// type 51 sorts first when the config flag is set and last otherwise. Lucky tickets
            /// come before card types and are ordered among themselves by name. Any other pair must
            /// be card types, or the cast throws InvalidCastException.
            /// </summary>
            public int Compare(IBaseDiscountType x, IBaseDiscountType y)
            {
                if (x == null)
                {
                    throw new ArgumentNullException(nameof(x));
                }
                if (y == null)
                {
                    throw new ArgumentNullException(nameof(y));
                }

                if (x is IFlyerDiscountType || y is IFlyerDiscountType)
                {
                    throw new ArgumentException("Flyers should be applied out of order without comparision.");
                }

                if (Equals(x, y))
                {
                    return 0;
                }

                if (x is IServiceFeeDiscountType)
                {
                    return 1;
                }

                if (y is IServiceFeeDiscountType)
                {
                    return -1;
                }

                // For example, with the flag on, a card-51 type against a lucky ticket type
                // returns -1 and sorts first; with the flag off it returns 1 and sorts after.
                if (Services.Config.CalculateInternalAndBraratroCard51DiscountsIndependent)
                {
                    if (x.IsBraratroCard51())
                    {
                        return -1;
                    }

                    if (y.IsBraratroCard51())
                    {
                        return 1;
                    }
                }
                else
                {
                    if (x.IsBraratroCard51())
                    {
                        return 1;
                    }

                    if (y.IsBraratroCard51())
                    {
                        return -1;
                    }
                }

                if (x is ILuckyTicketDiscountType && y is ILuckyTicketDiscountType)
                {
                    return CompareDiscountTypesByName(x, y);
                }

                if (x is ILuckyTicketDiscountType)
                {
                    return -1;
                }

                if (y is ILuckyTicketDiscountType)
                {
                    return 1;
                }

                return CompareCardDiscountTypes((ICardDiscountType)x, (ICardDiscountType)y);
            }
        }

        #endregion

        #region IDiscountService Members


        /// <summary>
        /// Returns null when rounding for guests is off. SingleOrDefault throws if more than one
        /// not-deleted rounding-down fee exists.
        /// </summary>
        public IServiceFee TryGetRoundingDownServiceFee()
        {
            if (!configService.RoundCostForGuests)
            {
                return null;
            }

            return entitiesManager.ServerEntities.GetAllNotDeleted<IServiceFee>(s => s.Strategy == ServiceFeeStrategyMode.RoundingDownOrderSum).SingleOrDefault();
        }

        /// <summary>
        /// A caller may pass a cache of service-charge fees to avoid querying for each type. When
        /// several fees map the type, the first by name and then by id wins. Returns null when none
        /// match.
        /// </summary>
        public IServiceFee TryGetServiceChargeServiceFee(IBaseDiscountType discountType, IReadOnlyCollection<IServiceFee> serviceFeeCache = null)
        {
            if (serviceFeeCache == null)
            {
                serviceFeeCache = entitiesManager.ServerEntities.GetAllNotDeleted<IServiceFee>(s => s.Strategy == ServiceFeeStrategyMode.ServiceCharge);
            }
            return serviceFeeCache
                .Where(s => s.DiscountTypeToService.ContainsKey(discountType))
                .OrderBy(s => s.Name)
                .ThenBy(s => s.Id)
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns null unless per-unit rounding is on and the currency's minimum denomination is
        /// zero. SingleOrDefault throws when more than one such fee exists.
        /// </summary>
        public IServiceFee TryGetRoundingPricePerUnitServiceFee()
        {
            if (!configService.RoundPricePerUnitForGuests || CurrencyHelper.CurrentCurrencyMinimumDenomination != 0)
            {
                return null;
            }

            return entitiesManager.ServerEntities.GetAllNotDeleted<IServiceFee>(s => s.Strategy == ServiceFeeStrategyMode.RoundingPricePerUnit).SingleOrDefault();
        }

        /// <summary>
        /// The fee is looked up through the ServiceFactory instance rather than this object. Every
        /// campaign is built with all the keys of itemsDiscount. The service stays null when no fee
        /// maps the type.
        /// </summary>
        public IBraratroCardDiscountItem CreateBraratroCardDiscountItem(ICardDiscountType discountType,
            Dictionary<Guid, decimal> itemsDiscount,
            Dictionary<Guid, decimal> selectiveAmounts,
            Dictionary<Guid, string> marketingCampaigns,
            DiscountSource source)
        {
            var serviceFee = ServiceFactory.Instance.Discounts.TryGetServiceChargeServiceFee(discountType);
            return new BraratroCardDiscountItem(
                discountType,
                itemsDiscount,
                selectiveAmounts,
                marketingCampaigns.Select(mc => new AppliedBraratroCard5Campaign(mc.Key, mc.Value, itemsDiscount.Keys)).ToList<IAppliedBraratroCard5Campaign>(),
                serviceFee?.DiscountTypeToService[discountType], source);
        }
        #endregion
    }
}
