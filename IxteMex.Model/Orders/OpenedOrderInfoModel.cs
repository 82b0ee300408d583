/*
 * Builds a bindable, read-only summary of one open order for the order and table screens: totals,
 * table, waiter, state, item lists, prepayments, course progress and timed alerts. Most values are
 * dependency properties with private setters, and the public Update method fills all of them in
 * one pass from an IBaseOrder. Update first computes prices, discounts and taxes once and reuses
 * them for every total it sets. A caller can refresh parts later without a full Update:
 * UpdateDiscountsAndTotalSum reloads the order by Id, UpdateHasFiscalizationError rechecks fiscal
 * state, and UpdateTimeDependentProperties recomputes elapsed time and alerts for a given moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Common;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Localization.Resources;
using RateSchedule = Brarovo.CashServer.Services.Data.RateSchedule;

namespace IxteMex.Model.Orders
{
    /// <summary>
    /// Sealed model wrapping one IBaseOrder; every exposed value is recomputed from that order by
    /// Update and can only change through the private setters below.
    /// </summary>
    sealed class OpenedOrderInfoModel : ModelBase<OpenedOrderInfoModel>, IOpenedOrderInfoModel
    {
        /// <summary>
        /// Each property uses the same pattern: a private read-only key that alone can set the
        /// value, and a public DependencyProperty taken from it that views bind to.
        /// </summary>
        static readonly DependencyPropertyKey IsFastFoodOrderPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.IsFastFoodOrder);
        public static readonly DependencyProperty IsFastFoodOrderProperty = IsFastFoodOrderPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey ReserveIdPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.ReserveId);
        /// <summary> Идентификатор ресеррва стола для заказа.</summary>
        public static readonly DependencyProperty ReserveIdProperty = ReserveIdPropertyKey.DependencyProperty;

        /// <summary>
        /// Starts as TableServiceState.New, and its change callback copies every new value into
        /// _state_cached so the State getter can return the field instead of calling GetValue.
        /// </summary>
        static readonly DependencyPropertyKey StatePropertyKey = RegisterReadOnly((OpenedOrderInfoModel o) => o.State,
                                                                                  TableServiceState.New,
                                                                                  StateChanged_UpdateCache);
        public static readonly DependencyProperty StateProperty = StatePropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey TotalSumPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.TotalSum, 0m);
        public static readonly DependencyProperty TotalSumProperty = TotalSumPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey SumPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.Sum, 0m);
        public static readonly DependencyProperty SumProperty = SumPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey OpenTimePropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.OpenTime);
        public static readonly DependencyProperty OpenTimeProperty = OpenTimePropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey StartedTimePayServiceTimeToShowPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.StartedTimePayServiceTimeToShow, (TimeSpan?) null);

        public static readonly DependencyProperty StartedTimePayServiceTimeToShowProperty =
            StartedTimePayServiceTimeToShowPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey WaiterPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.Waiter);
        public static readonly DependencyProperty WaiterProperty = WaiterPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey IsBillPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.IsBill, false);
        public static readonly DependencyProperty IsBillProperty = IsBillPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey IsEmptyPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.IsEmpty, true);
        public static readonly DependencyProperty IsEmptyProperty = IsEmptyPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey HaveNotDeletedProductsPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.HaveNotDeletedProducts, false);

        public static readonly DependencyProperty HaveNotDeletedProductsProperty =
            HaveNotDeletedProductsPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey FirstTablePropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.FirstTable);
        public static readonly DependencyProperty FirstTableProperty = FirstTablePropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey SectionPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.Section);
        public static readonly DependencyProperty SectionProperty = SectionPropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to 0 until Update copies the order's own position in the waiter's list.
        /// </summary>
        static readonly DependencyPropertyKey PositionInWaiterOrdersPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.PositionInWaiterOrders,
                             defaultValue: 0);

        public static readonly DependencyProperty PositionInWaiterOrdersProperty =
            PositionInWaiterOrdersPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey CanDeletePropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.CanDelete, false);
        public static readonly DependencyProperty CanDeleteProperty = CanDeletePropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey HasFiscalizationErrorPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.HasFiscalizationError, false);

        public static readonly DependencyProperty HasFiscalizationErrorProperty =
            HasFiscalizationErrorPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey IsFiscalizedBeforePaymentPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.IsFiscalizedBeforePayment, false);

        public static readonly DependencyProperty IsFiscalizedBeforePaymentProperty =
            IsFiscalizedBeforePaymentPropertyKey.DependencyProperty;

        /// <summary>
        /// Empty string rather than null, so a binding shows nothing before the first Update.
        /// </summary>
        static readonly DependencyPropertyKey ProductListStringViewPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.ProductListStringView,
                             defaultValue: string.Empty);

        public static readonly DependencyProperty ProductListStringViewProperty =
            ProductListStringViewPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey ProductNamesSearchListPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.ProductNamesSearchList);

        public static readonly DependencyProperty ProductNamesSearchListProperty =
            ProductNamesSearchListPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey ClientCardBindingPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.ClientCardBinding);

        public static readonly DependencyProperty ClientCardBindingProperty =
            ClientCardBindingPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey PrepaySumPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.PrepaySum, 0m);

        public static readonly DependencyProperty PrepaySumProperty = PrepaySumPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey BoundCustomerNamePropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.BoundCustomerName);
        public static readonly DependencyProperty BoundCustomerNameProperty = BoundCustomerNamePropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey TabNamePropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.TabName);
        public static readonly DependencyProperty TabNameProperty = TabNamePropertyKey.DependencyProperty;

        /// <summary>
        /// Zero until CalcTimeSinceOrderOpenedToShow runs; that method never stores a negative
        /// span.
        /// </summary>
        static readonly DependencyPropertyKey TimeSinceOrderOpenedToShowPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.TimeSinceOrderOpenedToShow, TimeSpan.Zero);

        public static readonly DependencyProperty TimeSinceOrderOpenedToShowProperty =
            TimeSinceOrderOpenedToShowPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey CourseStatesPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.CourseStates);
        public static readonly DependencyProperty CourseStatesProperty = CourseStatesPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey InitialGuestCountPropertyKey =
            RegisterReadOnly((OpenedOrderInfoModel o) => o.InitialGuestCount, defaultValue: 0);
        public static readonly DependencyProperty InitialGuestCountProperty =
            InitialGuestCountPropertyKey.DependencyProperty;

        /// <summary>
        /// Backing lists for the four collections exposed through ReadOnlyView; Update and
        /// RecalcAlerts replace their contents with Set instead of assigning new instances, so
        /// views that bound to them keep the same collection.
        /// </summary>
        readonly ObservableCollectionEx<ITableModel> tables = new ObservableCollectionEx<ITableModel>();
        readonly ObservableCollectionEx<IOrderInfoItem> items = new ObservableCollectionEx<IOrderInfoItem>();
        readonly ObservableCollectionEx<IOrderInfoSimpleItem> itemsSimple = new ObservableCollectionEx<IOrderInfoSimpleItem>();
        readonly ObservableCollectionEx<IAlertModel> alerts = new ObservableCollectionEx<IAlertModel>();
        /// <summary>
        /// Guest count copied during Update and read only by ToString.
        /// </summary>
        int guestsCount;

        public OpenedOrderInfoModel(IBaseOrder baseOrder)
        {
            // Gives CourseStates an empty value first, so it is not null if Update returns early
            // on a null order or throws before CalculateCourseIsServedList runs.
            CourseStates = Array.Empty<bool>();
            Update(baseOrder);
        }

        public Guid Id => BaseOrder.Id;

        public bool IsDeliveryOrder { get; private set; }

        /// <summary>
        /// Total VAT.
        /// </summary>
        public decimal TotalVatSum { get; private set; }

        /// <summary>
        /// Recalculates only the sums: reloads the current order entity by Id, computes prices,
        /// discounts and taxes again, and passes them to the private overload. BaseOrder itself is
        /// not replaced here.
        /// </summary>
        public void UpdateDiscountsAndTotalSum()
        {
            var baseOrder = Services.FrontEntities.TryGet<IBaseOrderEntity>(Id);
            // When the entity is no longer registered under this Id, the method leaves TotalSum,
            // Sum and TotalVatSum as they were.
            if (baseOrder == null)
            {
                return;
            }

            var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(baseOrder);

            // This discount list is used only to compute taxes; the private overload computes its
            // own list, including zero discounts, for the totals.
            var appliedDiscounts = 
                Services.Discounts
                    .ApplyOrGetFixedDiscounts(baseOrder, orderPrices)
                    .ToList();

            var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(baseOrder, orderPrices, appliedDiscounts);
            
            UpdateDiscountsAndTotalSum(baseOrder, orderPrices, orderTaxes);
        }

        /// <summary>
        /// Sets the three sum values from prices and taxes the caller already computed, so Update
        /// and the public overload share one formula.
        /// </summary>
        void UpdateDiscountsAndTotalSum(IBaseOrder baseOrder, IOrderPrices orderPrices, IOrderTaxes orderTaxes)
        {
            var appliedDiscounts =
                Services.Discounts
                    .ApplyOrGetFixedDiscountsIncludingZeros(baseOrder, orderPrices)
                    .ToList();

            // TotalSum adds the excluded-VAT amount back onto the result sum. For example a result
            // sum of 1000 without excluded VAT and an excluded tax of 100 give TotalSum 1100 and
            // TotalVatSum 100.
            var totalSum = Services.Orders.GetResultSumWithoutExcludedVat(baseOrder, appliedDiscounts, orderPrices);
            TotalVatSum = Services.Orders.GetExcludedTaxSumForOrder(baseOrder, orderPrices, orderTaxes, true);
            TotalSum = totalSum + TotalVatSum;

            // Sum is the raw cost of every item and its included children, read from orderPrices
            // without discounts or taxes, so it can differ from TotalSum.
            Sum =
                baseOrder.Items
                    .WithIncludedChildren()
                    .Sum(entry => orderPrices[entry].Cost);
        }

        /// <summary>
        /// Public so the fiscal error flag can be refreshed on its own; Update also calls it near
        /// its end, after BaseOrder is assigned.
        /// </summary>
        public void UpdateHasFiscalizationError()
        {
            HasFiscalizationError = Services.Orders.HasFiscalizationError(BaseOrder);
        }

        /// <summary>
        /// Full refresh from a new order instance. The guard compares references, so passing the
        /// same object again does nothing even if its contents changed; the caller must pass a new
        /// instance to get a recalculation.
        /// </summary>
        public void Update(IBaseOrder baseOrder)
        {
            if (BaseOrder == baseOrder)
            {
                return;
            }

            // Assigned before the calculations because Id, the catch's log message and several
            // helpers called below read BaseOrder, not the parameter.
            BaseOrder = baseOrder;

            try
            {
                // IsUpdating is true for the whole pass and is reset in finally, so it also
                // returns to false when a step throws.
                IsUpdating = true;

                // Prices, discounts and taxes are computed once here and reused for the sums, the
                // product string and nothing else recomputes them in this pass.
                var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(baseOrder);

                var appliedDiscounts = Services.Discounts
                    .ApplyOrGetFixedDiscounts(baseOrder, orderPrices)
                    .ToList();

                var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(baseOrder, orderPrices, appliedDiscounts);

                ReserveId = baseOrder.ReserveId;
                OpenTime = baseOrder.OpenTime;
                IsDeliveryOrder = baseOrder is IDeliveryOrder;
                IsFastFoodOrder = baseOrder.IsFastFoodOrder();
                // The table models are rebuilt only when the sequence of table ids differs, in
                // order, from the current one; an unchanged table list keeps its existing models
                // and raises no collection change.
                if (tables.Select(table => table.Id).SequenceEqual(baseOrder.Tables.Select(table => table.Id)) == false)
                {
                    tables.Set(baseOrder.Tables.Select(ModelFactory.GetTable));
                }
                Number = baseOrder.Number;

                UpdateDiscountsAndTotalSum(baseOrder, orderPrices, orderTaxes);

                // SingleOrDefault gives null when no time-pay item is started and throws when more
                // than one is started, so the order may hold at most one started time-pay service.
                var timePayStartedItem = baseOrder.Items.OfType<ITimePayServiceOrderItem>().SingleOrDefault(i => i.IsStarted());
                StartedTimePayServiceTimeToShow = CalculateTimeToShow(timePayStartedItem);
                IsBill = baseOrder.Status == OrderStatus.CLOSED;
                // Reads the first element of tables, so the order must have at least one table;
                // Section is then taken from that table and is later read by RecalcAlerts.
                FirstTable = tables[0];
                Section = FirstTable.Section;
                HaveNotDeletedProducts = Services.Orders.HasNotDeletedProducts(baseOrder);
                Waiter = ModelFactory.GetWaiterById(baseOrder.Waiter.IdOrDefault());
                PositionInWaiterOrders = baseOrder.PositionInWaiterOrders;
                IsEmpty = Services.Orders.IsEmpty(baseOrder);

                // GetIncludedItems is called again below for CreateItems; both uses see the same
                // included items for this order.
                ProductListStringView = Services.Orders.GetIncludedItems(baseOrder).GetLinearStringView(baseOrder.Guests, orderPrices);

                var tempItems = new List<IOrderInfoItem>();
                var tempItemsSimple = new List<IOrderInfoSimpleItem>();
                // Items are built into temporary lists first and then applied with one Set per
                // collection, so each bound collection is replaced in a single step.
                CreateItems(baseOrder, Services.Orders.GetIncludedItems(baseOrder), tempItems, tempItemsSimple);
                items.Set(tempItems);
                itemsSimple.Set(tempItemsSimple);

                // Must come after items.Set because CalculateState reads the item states just
                // built.
                State = CalculateState(baseOrder, items);
                ProductNamesSearchList = CalculateProductNamesSearchList(baseOrder.Items);
                UpdateTableServiceCardBinding(baseOrder);
                OriginName = baseOrder.OriginName;
                InitialGuestCount = baseOrder.InitialGuestsAmount;

                // Вычисление суммы предоплаты и наличия удалённых фискальных оплат, нужно для отображения кнопки "Стертые оплаты".
                var prepayItems = baseOrder.GetPrepayItems().Where(p => p.IsVisibleInPrepayments()).ToList();
                IsOrderPrepaid = prepayItems.Count > 0;
                PrepaySum = prepayItems.Sum(i => i.Sum);
                // True when any visible prepayment or payment item was removed or failed to be
                // removed on storno, and its payment type prints a cheque with a positive sum. For
                // example a removed cash payment of 50 on a cheque-printing type sets it; a
                // removed one of 0 does not.
                HasProcessedFiscalPayments = prepayItems.Concat(baseOrder.GetPaymentItems())
                        .Any(p => p.Status == PaymentItemStatus.Removed || p.FailedToRemovePrepayOnStorno
                            ? p.Type.PrintCheque && p.Sum > 0
                            : false);

                HasPrintedNotDeletedProducts = Services.Orders.HasPrintedNotDeletedProducts(baseOrder);
                guestsCount = baseOrder.Guests.Count;
                CanDelete = Services.Orders.CanDelete(baseOrder);
                BoundCustomerName = baseOrder.TryGetBoundCustomerName();
                TabName = baseOrder.TabName;
                ExternalNumber = baseOrder.ExternalNumber;

                // Placed after Section, OpenTime, TotalSum and InitialGuestCount are set, because
                // the alert checks read all of them.
                UpdateTimeDependentProperties(DateTime.Now);

                CourseStates = CalculateCourseIsServedList();

                UpdateHasFiscalizationError();

                IsFiscalizedBeforePayment = baseOrder.IsFiscalizedBeforePayment();
            }
            catch (Exception ex)
            {
                // Logs with the order id and rethrows, so the caller still sees the failure;
                // values set before the exception stay as set.
                Log.Error($"OpenedOrderInfoModel.Update failed for order with id {Id}", ex);
                throw;
            }
            finally
            {
                IsUpdating = false;
            }
        }

        /// <summary>
        /// True only while Update is running its calculations.
        /// </summary>
        public bool IsUpdating { get; private set; }

        public string OriginName { get; private set; }

        public string ExternalNumber { get; private set; }

        /// <summary>
        /// Declares if the order has any prepayments performed
        /// </summary>
        public bool IsOrderPrepaid { get; private set; }

        /// <summary>
        /// Определяет, есть ли в заказе удалённые фискальные оплаты, фактически отвечает за отображение кнопки "Стертые оплаты".
        /// </summary>
        public bool HasProcessedFiscalPayments { get; private set; }

        public IBaseOrder BaseOrder { get; private set; }

        /// <summary>
        /// Fills the two lists from the included root items, sorted by guest. A dish entry adds one
        /// full item and one simple item; a compound item adds one full item for its primary
        /// component and simple items for the primary and, when present, the secondary component.
        /// Any other root item type throws NotSupportedException.
        /// </summary>
        private void CreateItems(IBaseOrder order, IEnumerable<IRootOrderItem> rootItems, List<IOrderInfoItem> tempItems, List<IOrderInfoSimpleItem> tempItemsSimple)
        {
            foreach (var item in rootItems.SortRootOrderItems(order.Guests))
            {
                var cookingItem = item as ICookingOrderItem;
                var productSizeCookingItem = item as ICookingOrderItem;
                // The size name comes from the root item when it is a cooking item and is appended
                // to every name built from this item, including both compound components.
                var productSizeName = productSizeCookingItem?.ProductSize?.Name;
                var cookingStartTime = cookingItem?.CookingStartTime;
                var cookingFinishTime = cookingItem?.CookingFinishTime;

                var dishOrderEntry = item as IDishOrderEntry;
                if (dishOrderEntry != null)
                {
                    // Dish amount comes from the item itself, while for a compound the amount
                    // comes from the primary component.
                    var name = GetName(dishOrderEntry.GetEntryLocalizedName(), productSizeName);
                    var amount = item.GetAmount();
                    var itemState = item.CalculateItemState(order.Status);
                    tempItems.Add(new OrderInfoItem(this, dishOrderEntry.Id, name, amount, itemState, cookingStartTime, cookingFinishTime));
                    tempItemsSimple.Add(new OrderInfoSimpleItem(name, amount, itemState));
                    continue;
                }
                var compound = item as ICompoundOrderItem;
                if (compound != null)
                {
                    var name = GetName(compound.PrimaryComponent.GetEntryLocalizedName(), productSizeName);
                    var amount = compound.PrimaryComponent.Amount;
                    var itemState = item.CalculateItemState(order.Status);
                    tempItems.Add(new OrderInfoItem(this, compound.Id, name, amount, itemState, cookingStartTime, cookingFinishTime));
                    tempItemsSimple.Add(new OrderInfoSimpleItem(name, amount, itemState));
                    if (compound.SecondaryComponent != null)
                    {
                        // The secondary component appears only in the simple list and shares the
                        // primary's item state.
                        tempItemsSimple.Add(new OrderInfoSimpleItem(GetName(compound.SecondaryComponent.GetEntryLocalizedName(), productSizeName), compound.SecondaryComponent.Amount, itemState));
                    }
                    continue;
                }
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Appends the size name after a space when there is one. For example dish "Soup" and size
        /// "Large" give "Soup Large"; a null or empty size gives "Soup".
        /// </summary>
        private static string GetName(string dishName, string sizeName)
        {
            return sizeName.IsNullOrEmpty() ? dishName : (dishName + " " + sizeName);
        }

        /// <summary>
        /// Returns null when no time-pay service is running; otherwise sums the elapsed time of
        /// every rate schedule entry up to now.
        /// </summary>
        private static TimeSpan? CalculateTimeToShow(ITimePayServiceOrderItem timePayStartedItem)
        {
            if (timePayStartedItem == null)
                return null;

            var now = DateTime.Now;

            var totalElapsedTime = TimeSpan.Zero;
            timePayStartedItem.RateScheduleEntries
                .ForEach(i => totalElapsedTime += i.GetTotalElapsedTime(now, timePayStartedItem.RateSchedule));

            // With a time limit the result is elapsed minus limit, so 50 minutes elapsed against a
            // 60-minute limit gives minus 10 minutes, and it turns positive once the limit is
            // passed. Without a limit the elapsed time is rounded up by the rate schedule.
            return timePayStartedItem.TimeLimit.HasValue
                ? totalElapsedTime - timePayStartedItem.TimeLimit.Value
                : CeilDuration(totalElapsedTime, timePayStartedItem.RateSchedule);
        }

        /// <summary>
        /// Meant to be called again as time passes. Elapsed time is always updated, but alerts are
        /// recalculated only in the table service routine for a table service order; otherwise the
        /// alert list keeps its previous contents.
        /// </summary>
        public void UpdateTimeDependentProperties(DateTime now)
        {
            CalcTimeSinceOrderOpenedToShow(now);
            if (Routine == CashServerRoutine.TableService && BaseOrder.IsTableServiceOrder())
            {
                RecalcAlerts(now);
            }
        }

        /// <summary>
        /// Rebuilds the whole alert list from the section's thresholds. Each threshold that is null
        /// disables its check; the collected alerts then replace the old ones in one Set.
        /// </summary>
        public void RecalcAlerts(DateTime now)
        {
            var newAlerts = new List<IAlertModel>();

            if (Section.RestaurantSection.OrderAlertUnattendedTimeValue != null)
            {
                if (BaseOrder.LastChangeTimeByWaiter != null)
                {
                    // Measures minutes since the waiter last changed the order; no alert is
                    // possible when that time was never recorded.
                    var deltaTime = now - (DateTime)BaseOrder.LastChangeTimeByWaiter;
                    if (deltaTime.TotalMinutes > Section.RestaurantSection.OrderAlertUnattendedTimeValue)
                    {
                        // Only this alert passes true as the second argument to GetAlert; all the
                        // other alerts here pass false.
                        newAlerts.Add(ModelFactory.GetAlert(string.Format(TableViewsLocalResources.TimeWaiterNotAttendedTableAlreadyIs, deltaTime.ToFriendlyText()), true));
                    }
                }
            }

            if (Section.RestaurantSection.OrderAlertTimeSinceOpeningValue != null)
            {
                var deltaTime = now - OpenTime;
                if (deltaTime.TotalMinutes > Section.RestaurantSection.OrderAlertTimeSinceOpeningValue)
                {
                    newAlerts.Add(ModelFactory.GetAlert(string.Format(TableViewsLocalResources.TimeOrderIsOpenAlreadyIs, deltaTime.ToFriendlyText()), false));
                }
            }

            // The guest count check avoids dividing by zero. For example TotalSum 3000 over 4
            // initial guests gives 750 per guest, which raises the alert when the threshold is
            // 500.
            if (Section.RestaurantSection.OrderAlertLargeTotalSumValue != null && InitialGuestCount > 0)
            {
                var sumPerGuest = TotalSum / InitialGuestCount;
                bool showCurrency = CurrencyHelper.CurrencyProvider.Currency.ShowCurrency;
                if (sumPerGuest > Section.RestaurantSection.OrderAlertLargeTotalSumValue)
                {
                    newAlerts.Add(ModelFactory.GetAlert(string.Format(TableViewsLocalResources.SumPerGuestAlreadyIs, sumPerGuest.MoneyToString(showCurrency: showCurrency)), false));
                }
            }

            // Counts minutes since the precheque was printed; orders without a precheque time
            // never get this alert.
            if (Section.RestaurantSection.OrderAlertLongPrechequeValue != null)
            {
                if (BaseOrder.PrechequeTime != null)
                {
                    var deltaTime = now - (DateTime)BaseOrder.PrechequeTime;
                    if (deltaTime.TotalMinutes > Section.RestaurantSection.OrderAlertLongPrechequeValue)
                    {
                        newAlerts.Add(ModelFactory.GetAlert(string.Format(TableViewsLocalResources.TimeOrderInPrechequeAlreadyIs, deltaTime.ToFriendlyText()), false));
                    }
                }
            }

            // Only cooking items that are not deleted are checked for cooking and serving delays;
            // each adds its alerts to the same list.
            BaseOrder.Items.Where(item => item.IsDeleted() == false && item is ICookingOrderItem)
                .Cast<ICookingOrderItem>()
                .ForEach(cookingItem => CalcCookingOrServeAlert(cookingItem, now, newAlerts));

            alerts.Set(newAlerts);
        }

        /// <summary>
        /// Elapsed time is measured from the reserve's guest arrival time when a reserve is set and
        /// found, otherwise from OpenTime.
        /// </summary>
        private void CalcTimeSinceOrderOpenedToShow(DateTime now)
        {
            var beginOrderTime = BaseOrder.IsReserveSet()
                                     ? ((IReserve)BaseOrder.TryGetReserve())?.GuestComing ?? OpenTime
                                     : OpenTime;

            var timeSinceOrderOpened = now - beginOrderTime;

            // A start time in the future, such as a guest arrival still to come, would give a
            // negative span, so it is shown as zero.
            if (timeSinceOrderOpened < TimeSpan.Zero)
            {
                timeSinceOrderOpened = TimeSpan.Zero;
            }

            TimeSinceOrderOpenedToShow = timeSinceOrderOpened;
        }

        /// <summary>
        /// Adds at most one alert per item. Items whose cooking has not started or that are already
        /// served are skipped.
        /// </summary>
        private void CalcCookingOrServeAlert(ICookingOrderItem item, DateTime now, List<IAlertModel> newAlerts)
        {
            var cookingFinishTime = item.CookingFinishTime;
            var cookingStartTime = item.CookingStartTime;
            if (cookingStartTime == null || item.ServeTime != null)
            {
                return;
            }

            if (Section.RestaurantSection.OrderAlertCookingDelayValue != null)
            {
                var value = (int)Section.RestaurantSection.OrderAlertCookingDelayValue;
                // The cooking deadline is the start time plus the required cooking time when one
                // is set, else the start time itself. For example a start at 12:00, 15 minutes
                // required and a 10-minute delay threshold raise the alert after 12:25 if cooking
                // has not finished.
                var alertFinishTime = item.CookingRequiredTime != null
                                          ? ((DateTime)cookingStartTime).Add((TimeSpan)item.CookingRequiredTime)
                                          : (DateTime)cookingStartTime;
                if (cookingFinishTime == null && now - alertFinishTime > TimeSpan.FromMinutes(value))
                {
                    newAlerts.Add(ModelFactory.GetAlert(string.Format(TableViewsLocalResources.CookingLateForDish, item.GetName()), false));
                    // Returning here means an item late in cooking never also gets a serving
                    // alert.
                    return;
                }
            }
            if (Section.RestaurantSection.OrderAlertServingDelayValue != null)
            {
                // The subtraction is null when cooking has not finished, and a null span compares
                // as false, so the serving alert applies only to items whose cooking finished and
                // that were not served.
                TimeSpan? now_ct = now - cookingFinishTime;
                if (now_ct > TimeSpan.FromMinutes((int)Section.RestaurantSection.OrderAlertServingDelayValue))
                {
                    newAlerts.Add(ModelFactory.GetAlert(string.Format(TableViewsLocalResources.ServingLateForDish, item.GetName()), false));
                }
            }
        }

        /// <summary>
        /// Gives one flag per course, ordered by ascending course key, for non-deleted cooking
        /// items only. A course is true when all its items are Served or Deleted; for example
        /// course 1 fully served and course 2 with one cooking item give [true, false]. A course
        /// with no such items has no entry.
        /// </summary>
        private IReadOnlyCollection<bool> CalculateCourseIsServedList()
        {
            return
                BaseOrder.Items.OfType<ICookingOrderItem>()
                    .Where(item => item.IsDeleted() == false)
                    .GroupBy(item => item.Course)
                    .OrderBy(itemsByCourse => itemsByCourse.Key)
                    .Select(itemsByCourse =>
                        itemsByCourse.All(
                            item =>
                            item.CalculateItemState(BaseOrder.Status)
                                .In(OrderProductState.Served, OrderProductState.Deleted)))
                    .ToList();
        }

        /// <summary>
        /// A zero duration stays zero; any other duration goes to the CeilDuration extension with
        /// the schedule's minimum duration and step and the maximum time-pay duration constant.
        /// </summary>
        private static TimeSpan CeilDuration(TimeSpan duration, RateSchedule rs) =>
            duration == TimeSpan.Zero
                ? TimeSpan.Zero
                : duration.CeilDuration(rs.MinimumDuration, rs.DurationStep, CommonConstants.MaximumTimePayServiceDuration);

        public IReadOnlyObservableCollection<ITableModel> Tables => tables.ReadOnlyView;
        public IReadOnlyObservableCollection<IOrderInfoItem> NotDeletedProductsWithCompounds => items.ReadOnlyView;
        public IReadOnlyObservableCollection<IOrderInfoSimpleItem> NotDeletedSimpleItems => itemsSimple.ReadOnlyView;
        public IReadOnlyObservableCollection<IAlertModel> Alerts => alerts.ReadOnlyView;
        public int Number { get; private set; }
        public bool HasPrintedNotDeletedProducts { get; private set; }

        /// <summary>
        /// States are checked in a fixed priority order: a printed precheque gives BillPrinted;
        /// otherwise any CookingCompleted item gives CookingCompleted; otherwise any
        /// PrintedNotCooking item gives New; otherwise any CookingStarted, Added or Served item
        /// gives ItemServed. An order with no items ends as New.
        /// </summary>
        static TableServiceState CalculateState(IBaseOrder baseOrder, IList<IOrderInfoItem> currentItems) =>
            baseOrder.PrechequeTime != null
                ? TableServiceState.BillPrinted
                : currentItems.Any(i => i.State == OrderProductState.CookingCompleted)
                    ? TableServiceState.CookingCompleted
                    : currentItems.Any(i => i.State == OrderProductState.PrintedNotCooking)
                        ? TableServiceState.New
                        : currentItems.Any(i => i.State == OrderProductState.CookingStarted)
                            ? TableServiceState.ItemServed
                            : currentItems.Any(i => i.State == OrderProductState.Added)
                                ? TableServiceState.ItemServed
                                : currentItems.Any(i => i.State == OrderProductState.Served)
                                    ? TableServiceState.ItemServed
                                    : TableServiceState.New;

        /// <summary>
        /// Collects every name a search may match: entry names of all non-deleted items and their
        /// children with their size names, then for non-deleted compound items the primary and
        /// secondary component names and size. Duplicate names are kept.
        /// </summary>
        static IReadOnlyCollection<string> CalculateProductNamesSearchList(
            IReadOnlyCollection<IRootOrderItem> readOnlyCollection)
        {
            var res = new List<string>();
            foreach (var obj in readOnlyCollection.WhereNotDeleted().WithAllChildren())
            {
                res.Add(obj.GetEntryName());
                var item = obj as ICookingOrderItem;
                if (item?.ProductSize != null)
                {
                    res.Add(item.ProductSize.Name);
                }
            }

            foreach (var obj in readOnlyCollection.OfType<ICompoundOrderItem>().WhereNotDeleted())
            {
                res.Add(obj.PrimaryComponent.GetEntryName());
                if (obj.SecondaryComponent != null)
                {
                    res.Add(obj.SecondaryComponent.GetEntryName());
                }

                if (obj.ProductSize != null)
                {
                    res.Add(obj.ProductSize.Name);
                }
            }
            return res;
        }

        /// <summary>
        /// Keeps the client card binding in step with the order. Orders that are not ICommonOrder
        /// leave it unchanged, and a binding created for a table service order is not allowed to
        /// survive a switch to another order type.
        /// </summary>
        private void UpdateTableServiceCardBinding(IBaseOrder order)
        {
            var commonOrder = order as ICommonOrder;
            if (commonOrder == null)
            {
                return;
            }

            if (commonOrder.IsTableServiceOrder() == false
                && ClientCardBinding != null)
            {
                throw new InvalidOperationException("This model was previously created with another base order type.");
            }

            if (commonOrder.IsTableServiceOrder() == false)
            {
                return;
            }

            // No card number on the order clears the binding.
            if (commonOrder.ClientCardNumber == null)
            {
                ClientCardBinding = null;
                return;
            }

            // The same card track keeps the existing binding model instead of creating a new one.
            if (ClientCardBinding != null && ClientCardBinding.CardTrack == commonOrder.ClientCardNumber)
            {
                return;
            }

            ClientCardBinding = ModelFactory.GetClientCardBinding(commonOrder.ClientCardNumber,
                                                                  commonOrder.ClientPaymentsLimit);
        }

        /// <summary>
        /// Uses the guest count saved during Update and the current number of built items.
        /// </summary>
        public override string ToString()
        {
            return "id: " + Id + " number: " + Number + " guests: " + (guestsCount) + " items: " + items.Count;
        }

        /// <summary>
        /// Change callback for StateProperty; it keeps _state_cached equal to the dependency
        /// property value.
        /// </summary>
        static void StateChanged_UpdateCache(OpenedOrderInfoModel self, DpChangedEventArgs<TableServiceState> e)
        {
            self._state_cached = e.NewValue;
        }

        /// <summary>
        /// Starts equal to the registered default of StateProperty, so the getter and the property
        /// agree before any change.
        /// </summary>
        TableServiceState _state_cached = TableServiceState.New;

        public bool IsFastFoodOrder
        {
            get { return (bool)GetValue(IsFastFoodOrderProperty); }
            private set { SetValue(IsFastFoodOrderPropertyKey, value); }
        }

        public Guid ReserveId
        {
            get { return (Guid)GetValue(ReserveIdProperty); }
            private set { SetValue(ReserveIdPropertyKey, value); }
        }

        /// <summary>
        /// Reads the cached field; the setter skips SetValue when the value equals the cached one,
        /// so repeated Updates with the same state raise no change.
        /// </summary>
        public TableServiceState State
        {
            get { return _state_cached; }
            private set
            {
                if (value.Equals(_state_cached)) return;
                SetValue(StatePropertyKey, value);
            }
        }

        public decimal TotalSum
        {
            get { return (decimal)GetValue(TotalSumProperty); }
            private set { SetValue(TotalSumPropertyKey, value); }
        }

        public decimal Sum
        {
            get { return (decimal)GetValue(SumProperty); }
            private set { SetValue(SumPropertyKey, value); }
        }

        public DateTime OpenTime
        {
            get { return (DateTime)GetValue(OpenTimeProperty); }
            private set { SetValue(OpenTimePropertyKey, value); }
        }

        public TimeSpan? StartedTimePayServiceTimeToShow
        {
            get { return (TimeSpan?)GetValue(StartedTimePayServiceTimeToShowProperty); }
            private set { SetValue(StartedTimePayServiceTimeToShowPropertyKey, value); }
        }

        public IWaiterModel Waiter
        {
            get { return (IWaiterModel)GetValue(WaiterProperty); }
            private set { SetValue(WaiterPropertyKey, value); }
        }

        public bool IsBill
        {
            get { return (bool)GetValue(IsBillProperty); }
            private set { SetValue(IsBillPropertyKey, value); }
        }

        public bool IsEmpty
        {
            get { return (bool)GetValue(IsEmptyProperty); }
            private set { SetValue(IsEmptyPropertyKey, value); }
        }

        public bool HaveNotDeletedProducts
        {
            get { return (bool)GetValue(HaveNotDeletedProductsProperty); }
            private set { SetValue(HaveNotDeletedProductsPropertyKey, value); }
        }

        public ITableModel FirstTable
        {
            get { return (ITableModel)GetValue(FirstTableProperty); }
            private set { SetValue(FirstTablePropertyKey, value); }
        }

        public ISectionModel Section
        {
            get { return (ISectionModel)GetValue(SectionProperty); }
            private set { SetValue(SectionPropertyKey, value); }
        }

        public int PositionInWaiterOrders
        {
            get { return (int)GetValue(PositionInWaiterOrdersProperty); }
            private set { SetValue(PositionInWaiterOrdersPropertyKey, value); }
        }

        public bool CanDelete
        {
            get { return (bool)GetValue(CanDeleteProperty); }
            private set { SetValue(CanDeletePropertyKey, value); }
        }

        public bool HasFiscalizationError
        {
            get { return (bool)GetValue(HasFiscalizationErrorProperty); }
            private set { SetValue(HasFiscalizationErrorPropertyKey, value); }
        }

        public bool IsFiscalizedBeforePayment
        {
            get { return (bool)GetValue(IsFiscalizedBeforePaymentProperty); }
            private set { SetValue(IsFiscalizedBeforePaymentPropertyKey, value); }
        }

        public string ProductListStringView
        {
            get { return (string)GetValue(ProductListStringViewProperty); }
            private set { SetValue(ProductListStringViewPropertyKey, value); }
        }

        public IReadOnlyCollection<string> ProductNamesSearchList
        {
            get { return (IReadOnlyCollection<string>)GetValue(ProductNamesSearchListProperty); }
            private set { SetValue(ProductNamesSearchListPropertyKey, value); }
        }

        public IClientCardBindingModel ClientCardBinding
        {
            get { return (IClientCardBindingModel)GetValue(ClientCardBindingProperty); }
            private set { SetValue(ClientCardBindingPropertyKey, value); }
        }

        public decimal PrepaySum
        {
            get { return (decimal)GetValue(PrepaySumProperty); }
            private set { SetValue(PrepaySumPropertyKey, value); }
        }

        public string BoundCustomerName
        {
            get { return (string)GetValue(BoundCustomerNameProperty); }
            private set { SetValue(BoundCustomerNamePropertyKey, value); }
        }

        public string TabName
        {
            get { return (string)GetValue(TabNameProperty); }
            private set { SetValue(TabNamePropertyKey, value); }
        }

        public TimeSpan TimeSinceOrderOpenedToShow
        {
            get { return (TimeSpan)GetValue(TimeSinceOrderOpenedToShowProperty); }
            private set { SetValue(TimeSinceOrderOpenedToShowPropertyKey, value); }
        }

        public IReadOnlyCollection<bool> CourseStates
        {
            get { return (IReadOnlyCollection<bool>)GetValue(CourseStatesProperty); }
            private set { SetValue(CourseStatesPropertyKey, value); }
        }

        public int InitialGuestCount
        {
            get { return (int)GetValue(InitialGuestCountProperty); }
            private set { SetValue(InitialGuestCountPropertyKey, value); }
        }
    }
}
