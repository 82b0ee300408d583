/*
 * Builds API-facing view models straight from cash-server services. One method groups an order's
 * entries and prepayments by cash register and sums each register's taxed cost, giving the rows
 * for choosing a payment mode. The other sorts a cafe session's delivery orders into reasons that
 * block closing the session. Both read prices, discounts, taxes or entity state through services
 * captured in the constructor. The delivery scan keeps a set of already classified orders, so each
 * order gets at most one status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using IDeliveryService = Brarovo.CashServer.Services.IDeliveryService;
using IDiscountService = Brarovo.CashServer.Services.IDiscountService;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Common.MvcFramework
{
    public sealed class ServiceOnlyModelFactory : IModelFactoryForApi
    {
        private readonly IConfigService configService;
        /// <summary>
        /// Only the front entities are kept; the entities manager itself is not stored.
        /// </summary>
        private readonly IFrontEntitiesManager frontEntities;
        private readonly IDeliveryService deliveryService;
        private readonly IOrderService orderService;
        private readonly IPriceListService priceListService;
        private readonly IDiscountService discountService;

        // Фабрика моделей вьюх, работающая без ViewManager, но имеющая доступ к сервисам.
        public ServiceOnlyModelFactory(
            ICurrentUserService currentUserService,
            IConfigService configService,
            IEntitiesManager entitiesManager,
            IDeliveryService deliveryService,
            IOrderService orderService,
            IPriceListService priceListService,
            IDiscountService discountService)
        {
            if (currentUserService == null) throw new ArgumentNullException("currentUserService");
            if (configService == null) throw new ArgumentNullException("configService");
            if (entitiesManager == null) throw new ArgumentNullException("entitiesManager");
            if (deliveryService == null) throw new ArgumentNullException("deliveryService");
            if (orderService == null) throw new ArgumentNullException("orderService");
            if (priceListService == null) throw new ArgumentNullException("priceListService");
            if (discountService == null) throw new ArgumentNullException("discountService");

            // The current user service is used only to build this session model and is not kept as
            // a field.
            ActiveSessionForApi = new CurrentUserSessionModel(currentUserService);

            this.configService = configService;
            this.frontEntities = entitiesManager.FrontEntities;
            this.deliveryService = deliveryService;
            this.orderService = orderService;
            this.priceListService = priceListService;
            this.discountService = discountService;
        }

        public ISessionModelBase ActiveSessionForApi { get; private set; }

        public IMultiCashRegistersPaymentModeSelectionModelBase GetMultiCashRegistersPaymentModeSelectionForApi(IGroup currentGroup, IEnumerable<Pair<ICashRegister, IDishOrderEntry>> cashRegisterWithEntry, IBaseOrder order)
        {
            // When several points of sale share a register, the default one wins, then the first
            // by name, then by id; points of sale with no register are skipped.
            var cashRegisterToPointOfSale = currentGroup.PointsOfSale
                .Where(pos => pos.CashRegister != null)
                .GroupBy(pos => pos.CashRegister)
                .ToDictionary(g => g.Key, g => g
                    .OrderByDescending(i => i.IsDefault)
                    .ThenBy(i => i.Name)
                    .ThenBy(i => i.Id)
                    .First());

            // Prices feed discounts and both feed taxes, so the calls must run in this order;
            // round discounts are left out of the list used for taxes.
            IOrderPrices orderPrices = priceListService.CalculateOrGetFixedPriceInfos(order);
            List<IAppliedDiscountItem> discounts = discountService
                .ApplyOrGetFixedDiscounts(order, orderPrices)
                .Where(discount => !discount.IsRoundDiscount())
                .ToList();

            IOrderTaxes orderTaxes = priceListService.CalculateOrGetFixedTaxInfos(order, orderPrices, discounts);

            // Entries grouped by their local register are joined with prepayments keyed by the
            // local register mapped from each prepayment's register. A register with only entries
            // or only prepayments still gets a row. Entries with no register are dropped.
            var cashRegistersWithPointOfSalesNames =
                    EnumerableExtensions.FullOuterJoin(
                        cashRegisterWithEntry
                            .Where(pair => pair.First != null)
                            .GroupBy(pair => pair.First, pair => pair.Second), // упорядочиваем кассы по первоначальному порядку Entry
                        order.GetPrepayDictionary(), // словарь предоплат для сохранности их очередности в ресторане - в дальнейшем используем как самый быстрый источник собственных касс, когда CashRegisterWithEntry всё еще пусто
                        crWithEntries => crWithEntries.Key,
                        crWithPrepays => currentGroup.GetLocalCashRegisterForRemoteCashRegister(crWithPrepays.Key)
                    ).Select(
                        e =>
                        {
                            decimal entriesSum = 0;
                            decimal prepaysSum = 0;
                            int entriesCount = 0;

                            // A row that comes only from the prepay side has no entry group, so
                            // its register is resolved again from the prepayment key.
                            var cashRegister = e.First.HasValue ? e.First.Value.Key : currentGroup.GetLocalCashRegisterForRemoteCashRegister(e.Second.Value.Key);
                            // Null when the group has no point of sale for this register, which
                            // selects the deleted-point-of-sale name format below.
                            IPointOfSale pointOfSale = cashRegisterToPointOfSale.GetOrDefault(cashRegister);
                            if (e.First.HasValue)
                            {
                                // Each entry adds its cost with VAT clipped at zero, so entries of
                                // 150 and -20 give 150.
                                entriesSum = e.First.Value.Sum(pair => Math.Max(orderTaxes[pair].CostWithVat, 0m));
                                entriesCount = e.First.Value.Count();
                            }

                            if (e.Second.HasValue)
                            {
                                // Adds up every prepayment item recorded for this register.
                                prepaysSum = e.Second.Value.Value.Sum(prepayItem => prepayItem.Sum);
                            }

                            string paymentModeName = pointOfSale == null
                                ? string.Format(Localization.Resources.MultiCashRegistersPaymentModeSelectionLocalResources.PointOfSaleDeletedFormat, cashRegister.FriendlyName)
                                : pointOfSale.Name;
                            // Rows with no entries and a zero prepay total are then dropped, and
                            // the rest are sorted by point-of-sale name.
                            return new CashRegisterPaymentInfoModel(cashRegister, entriesSum, prepaysSum, entriesCount, paymentModeName);
                        })
                    .Where(pos => pos.ItemsCount > 0 || pos.PrepaymentsSum != 0)
                    .OrderBy(kvp => kvp.PointOfSaleName)
                    .ToList();

            return new MultiCashRegistersPaymentModeSelectionResult(cashRegistersWithPointOfSalesNames);
        }

        /// <summary>
        /// Passes run in a fixed order: Paid, Prepaid, Outdated, then CookingStarted. Each match
        /// adds one status-only result and records the order id, so an earlier pass wins when
        /// several apply.
        /// </summary>
        public IList<IOrderDeliveryCloseInfoModelBase> GetDeliveriesForCloseCafeSessionForApi(Guid sessionId)
        {
            // Read once, so the cutoff below uses one fixed moment.
            var now = DateTime.Now;

            var cafeSessionSettings = configService.CafeSetup.Instance.CafeSessionSettings;

            var operationalDaySettings = ServiceFactory.Instance.Config.RestarauntDepartment.OperationalDaySettings;
            // Loaded once and walked by every pass; only entities accepted by
            // IsOrderStatusValid(false) are included.
            IReadOnlyList<IDeliveryOrderEntity> deliveries = frontEntities.GetAll<IDeliveryOrderEntity>(order => order.IsOrderStatusValid(false));

            var result = new List<IOrderDeliveryCloseInfoModelBase>();

            var checkedOrdersIds = new HashSet<Guid>();
            foreach (IDeliveryOrderEntity delivery in deliveries)
            {
                // Only this pass compares sessionId; the later passes look at every NEW or BILL
                // delivery.
                if (delivery.SessionId == sessionId &&
                    delivery.Status == OrderStatus.CLOSED &&
                    delivery.Delivery.Status.In(DeliveryStatus.OnWay, DeliveryStatus.Delivered, DeliveryStatus.Closed))
                {
                    result.Add(new OrderDeliveryCloseInfoResult(OrderDeliveryCloseInfoStatus.Paid));
                    checkedOrdersIds.Add(delivery.Id);
                }
            }

            // Open deliveries are checked for prepayment only when this setting forbids closing
            // with prepaid fiscal deliveries.
            if (cafeSessionSettings.DisableCloseCafeSessionWithPrepaidFiscalDeliveries)
            {
                foreach (IDeliveryOrderEntity delivery in deliveries)
                {
                    if (!checkedOrdersIds.Contains(delivery.Id) &&
                        delivery.Status.In(OrderStatus.NEW, OrderStatus.BILL))
                    {
                        // True when any processed item, or any whose prepayment failed to be
                        // removed on storno, is of a type that prints a cheque and has a positive
                        // sum.
                        bool hasOnlyFiscalPrepayItems = delivery.GetPrepayItems()
                            .Where(p => p.IsVisibleInPrepayments())
                            .Concat(delivery.GetPaymentItems())
                            .Any(p =>
                            {
                                if (p.Status == PaymentItemStatus.Processed ||
                                    p.FailedToRemovePrepayOnStorno)
                                {
                                    if (p.Type.PrintCheque)
                                    {
                                        return p.Sum > 0;
                                    }
                                }

                                return false;
                            });

                        // Payments that are external, processed externally and not preliminary
                        // also make the delivery count as prepaid.
                        bool hasPrepaidExternalSources = delivery.Payments.Any(p =>
                            p.IsProcessedExternally &&
                            p.IsExternal && !p.IsPreliminary);

                        if (hasOnlyFiscalPrepayItems ||
                            hasPrepaidExternalSources)
                        {
                            result.Add(new OrderDeliveryCloseInfoResult(OrderDeliveryCloseInfoStatus.Prepaid));
                            checkedOrdersIds.Add(delivery.Id);
                        }
                    }
                }
            }

            // The promised-time check is skipped entirely for DONT_CHECK.
            if (cafeSessionSettings.PromisedDeliveryTimeSetup != CafeSessionClosePromisedDeliveryTimeSetup.DONT_CHECK)
            {
                // DayCloseTime.Minutes counts the minutes from midnight (90 is 01:30), so the hours
                // and minutes of the day close time are used.
                TimeSpan dayEnd = TimeSpan.FromMinutes(operationalDaySettings.DayCloseTime.Minutes);
                // Only CHECK_CURRENT_OPER_DAY passes true; any other checking value passes false.
                bool onlyCurrentDay = cafeSessionSettings.PromisedDeliveryTimeSetup ==
                                            CafeSessionClosePromisedDeliveryTimeSetup.CHECK_CURRENT_OPER_DAY;
                // Open deliveries whose promised time is at or before this cutoff are reported as
                // outdated.
                DateTime cutoff = now.GetCurrentOrPreviousBusinessDayCloseTime(dayEnd, onlyCurrentDay);
                foreach (IDeliveryOrderEntity delivery in deliveries)
                {
                    if (!checkedOrdersIds.Contains(delivery.Id) &&
                        delivery.Status.In(OrderStatus.NEW, OrderStatus.BILL) &&
                        delivery.Delivery.DeliverTime <= cutoff)
                    {
                        result.Add(new OrderDeliveryCloseInfoResult(OrderDeliveryCloseInfoStatus.Outdated));
                        checkedOrdersIds.Add(delivery.Id);
                    }
                }
            }

            // Copied into a set for quick lookups while each order is checked.
            var cookingStatuses = new HashSet<OrderProcessingStatus>(deliveryService.ProcessingStatusesForCooking);
            foreach (IDeliveryOrderEntity order in deliveries)
            {
                if ((!checkedOrdersIds.Contains(order.Id)) &&
                    order.Status.In(OrderStatus.NEW, OrderStatus.BILL))
                {
                    // A delivery needs a forced close once it is past New. While it is
                    // still processing, it needs one if its processing status is not a cooking
                    // status. With no processing status, a precheque time or any item at least
                    // partially cooked is enough.
                    bool isForceCloseCouldBeRequired = order.Delivery.Status != DeliveryStatus.New ||
                                                        (order.ProcessingStatus.HasValue ? !cookingStatuses.Contains(order.ProcessingStatus.Value) :
                                                            order.PrechequeTime.HasValue || orderService.GetIncludedItems(order)
                                                                .Any(item => item.CalculateItemState(order.Status) >= OrderProductState.CookingStarted));
                    if (isForceCloseCouldBeRequired)
                    {
                        result.Add(new OrderDeliveryCloseInfoResult(OrderDeliveryCloseInfoStatus.CookingStarted));
                        checkedOrdersIds.Add(order.Id);
                    }
                }
            }

            // Empty when no delivery blocks closing the session.
            return result;
        }
    }
}
