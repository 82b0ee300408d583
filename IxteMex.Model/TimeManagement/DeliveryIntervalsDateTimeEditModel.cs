/*
 * Backs a delivery date-time picker in which the user chooses an hour and then one of its
 * StepMinutes slots, each showing how many orders and other pickup or courier deliveries finish
 * cooking then and how much is being cooked per cooking place. The constructor gathers the current
 * delivery's amounts per cooking place, then builds the slot summaries once from kitchen orders,
 * opened non-delivery orders and other uncooked deliveries. Changing the hour, the date or the
 * self-service flag rebuilds the slots of the current hour and re-selects the item with the same
 * time. Selecting an item moves the current delivery's amounts from the previous item onto it, and
 * Result is the selected item's time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Localization.Resources;
using DeliveryAliases = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryModel;

namespace IxteMex.Model.TimeManagement
{
    internal sealed partial class DeliveryIntervalsDateTimeEditModel : DateTimeEditModel, IDeliveryIntervalsDateTimeEditModel
    {
        #region Constants
        
        /// <summary>
        /// Width of a slot in minutes, so an hour splits into 60 / 10 = 6 slots; UpdateMinHour also
        /// skips an hour that has fewer than this many minutes left after MinDate.
        /// </summary>
        private const int StepMinutes = 10;

        /// <summary>
        /// Upper bound on the cooking places listed per slot, applied both to the current
        /// delivery's places and to the default list of sections.
        /// </summary>
        private const int MaxCookingPlacesCount = 7;
        
        #endregion

        #region Fields

        /// <summary>
        /// Set from the available delivery order types and copied into every slot built here, so
        /// the view knows whether courier delivery is offered.
        /// </summary>
        private readonly bool allowCourierDeliveries;

        /// <summary>
        /// Same as allowCourierDeliveries, for pickup deliveries; also decides whether pickup
        /// deliveries are counted at all.
        /// </summary>
        private readonly bool allowPickupDeliveries;

        /// <summary>
        /// Slot summaries built once in the constructor, holding just the slots in which something
        /// finishes cooking; UpdateItemsForCurrentHourAndCurrentItem fills the other slots with
        /// zero placeholders, and a change of IsSelfService does not rebuild this.
        /// </summary>
        private readonly IReadOnlyCollection<DeliveryIntervalSummaryInfo> deliveries;

        /// <summary>
        /// The current delivery's amounts per cooking place, sorted by place name for a delivery
        /// and in service order otherwise. Its order defines the order of CookingSummaryItems in
        /// every slot, which OnCurrentItemChanged relies on when it copies amounts by index.
        /// </summary>
        private readonly IReadOnlyList<(IRestaurantSection cookingPlace, decimal itemsAmount)> currentDeliveryCookingPlacesToItemsAmount;

        #endregion

        #region Constructors

        /// <summary>
        /// Takes either the delivery being edited or, for a new one, the default self-service flag;
        /// the base gets rounded dates and a text value only in the delivery case. For a delivery,
        /// its own amounts and id are used, IsSelfService starts false and the delivery type cannot
        /// be chosen. Otherwise the first MaxCookingPlacesCount sections are listed with zero
        /// amounts, the id is Guid.Empty, and the type choice is enabled only when both courier and
        /// pickup orders are available.
        /// </summary>
        public DeliveryIntervalsDateTimeEditModel(
            DateTime date, 
            DateTime minDate,
            Either<DeliveryAliases, bool> deliveryModelOrIsDefaultSelfService)
            : base(
                date.RoundTrim(),
                deliveryModelOrIsDefaultSelfService.Case(_ => BrdLocalResources.DeliveryDateTimeSwitchToSimple, _ => null),
                minDate.RoundTrim())
        {
            // Only order types available for delivery orders decide which delivery kinds are
            // counted and offered.
            var orderTypes = Services.Orders.GetOrderedAvailableOrderTypes(isDeliveryOrder: true).ToList();
            allowCourierDeliveries = orderTypes.Exists(t => t.OrderServiceType == OrderServiceTypes.DeliveryByCourier);
            allowPickupDeliveries = orderTypes.Exists(t => t.OrderServiceType == OrderServiceTypes.DeliveryPickup);

            (currentDeliveryCookingPlacesToItemsAmount, var currentDeliveryId, var isSelfService, var isChooseDeliveryTypeEnabled) = deliveryModelOrIsDefaultSelfService.Case(
                deliveryModel => (
                    GetCurrentDeliveryCookingPlacesToItemsAmount(deliveryModel),
                    deliveryModel.Id,
                    false,
                    false),
                isDefaultSelfService => (
                    Services.ServerEntities.GetAllNotDeleted<IRestaurantSection>()
                        .Take(MaxCookingPlacesCount)
                        .Select(cp => (cp, amount: decimal.Zero))
                        .ToList(),
                    Guid.Empty,
                    isDefaultSelfService,
                    allowCourierDeliveries && allowPickupDeliveries));

            // The start is the earlier of MinDate and Date, floored to the whole hour: MinDate
            // 13:47 and Date 14:20 give 13:00, so every slot of the first selectable hour is
            // covered. Passing the current delivery's id keeps its own items out of the counts.
            deliveries = GetSummaryIntervals(
                currentDeliveryId,
                currentDeliveryCookingPlacesToItemsAmount.Select(x => x.cookingPlace).ToList(),
                new DateTime(Math.Min(MinDate.Ticks, Date.Ticks)).Floor(TimeSpan.FromHours(1)),
                MinDate,
                allowPickupDeliveries,
                allowCourierDeliveries);

            // Setting this raises OnIsSelfServiceChanged when the value differs from the current
            // one, which resets Date and MinDate from now and the delivery duration setting before
            // the steps below run.
            IsSelfService = isSelfService;
            IsChooseDeliveryTypeEnabled = isChooseDeliveryTypeEnabled;

            // Changing CurrentHour rebuilds the slots through its callback, but no callback fires
            // when the hour equals the current value (0 at start), so the explicit calls below are
            // still needed. The deliveries field must be set before this point because the rebuild
            // returns early while it is null.
            CurrentHour = Date.Hour;

            UpdateMinHour();
            UpdateItemsForCurrentHourAndCurrentItem();

            // Selects the slot whose time equals Date; stays null when Date is not exactly at a
            // slot start.
            CurrentItem = ItemsForCurrentHour.SingleOrDefault(x => x.DateTime == Date);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Hour of Date's day whose slots are listed; a change rebuilds ItemsForCurrentHour.
        /// </summary>
        public static readonly DependencyProperty CurrentHourProperty =
            DependencyPropertyHelper<DeliveryIntervalsDateTimeEditModel>.Register(o => o.CurrentHour, 0, CurrentHourChanged_UpdateCache);

        public int CurrentHour
        {
            get => (int)GetValue(CurrentHourProperty);
            set => SetValue(CurrentHourProperty, value);
        }

        /// <summary>
        /// Lowest hour the user may pick on Date's day, kept up to date by UpdateMinHour and
        /// read-only outside this class.
        /// </summary>
        private static readonly DependencyPropertyKey MinHourPropertyKey =
            DependencyPropertyHelper<DeliveryIntervalsDateTimeEditModel>.RegisterReadOnly(o => o.MinHour, 0);

        public static readonly DependencyProperty MinHourProperty = MinHourPropertyKey.DependencyProperty;

        public int MinHour
        {
            get => (int)GetValue(MinHourProperty);
            private set => SetValue(MinHourPropertyKey, value);
        }

        public bool IsChooseDeliveryTypeEnabled { get; }

        /// <summary>
        /// The selected slot; its change handler moves the current delivery's amounts onto it.
        /// </summary>
        public static readonly DependencyProperty CurrentItemProperty = DependencyPropertyHelper<DeliveryIntervalsDateTimeEditModel>
            .Register(o => o.CurrentItem, CurrentItemChanged_UpdateCache);

        public IDeliveryIntervalSummaryInfo CurrentItem
        {
            get => (IDeliveryIntervalSummaryInfo)GetValue(CurrentItemProperty);
            set => SetValue(CurrentItemProperty, value);
        }

        /// <summary>
        /// Reads CurrentItem directly, so a slot must be selected before Result is read.
        /// </summary>
        public override DateTime Result => CurrentItem.DateTime;

        /// <summary>
        /// The six slots of CurrentHour, replaced as a whole list on each rebuild.
        /// </summary>
        private static readonly DependencyPropertyKey ItemsForCurrentHourPropertyKey =
            DependencyPropertyHelper<DeliveryIntervalsDateTimeEditModel>.RegisterReadOnly(o => o.ItemsForCurrentHour);

        public static readonly DependencyProperty ItemsForCurrentHourProperty = ItemsForCurrentHourPropertyKey.DependencyProperty;

        public IReadOnlyList<IDeliveryIntervalSummaryInfo> ItemsForCurrentHour
        {
            get => (IReadOnlyList<IDeliveryIntervalSummaryInfo>)GetValue(ItemsForCurrentHourProperty);
            private set => SetValue(ItemsForCurrentHourPropertyKey, value);
        }
        
        /// <summary>
        /// A change recomputes Date and MinDate from now and the delivery duration setting, then
        /// selects a slot again.
        /// </summary>
        public static readonly DependencyProperty IsSelfServiceProperty =
            DependencyPropertyHelper<DeliveryIntervalsDateTimeEditModel>.Register(o => o.IsSelfService, IsSelfServiceChanged_UpdateCache);

        public bool IsSelfService 
        { 
            get => (bool)GetValue(IsSelfServiceProperty); 
            set => SetValue(IsSelfServiceProperty, value); 
        }

        #endregion

        #region Overricded methods

        /// <summary>
        /// Keeps MinHour and the listed slots in step with a new Date; the base call runs first.
        /// </summary>
        protected override void OnDateChanged()
        {
            base.OnDateChanged();
            UpdateMinHour();
            UpdateItemsForCurrentHourAndCurrentItem();
        }

        /// <summary>
        /// Validation checks the selected slot's time rather than Date.
        /// </summary>
        protected override DateTime GetDateForValidation() => CurrentItem.DateTime;

        #endregion

        #region Private methods

        /// <summary>
        /// One flattened cooking entry: the order it belongs to, whether it is a common order, a
        /// pickup or a courier delivery, the cooking place, the time it finishes and the amount
        /// read when the entry was made.
        /// </summary>
        private sealed class ProductCookingInfo
        {
            public ProductCookingInfo(
                Guid orderId,
                ProductCookingInfoType cookingType,
                IRestaurantSection cookingPlace,
                DateTime cookingFinishTime,
                decimal count)
            {
                OrderId = orderId;
                CookingType = cookingType;
                CookingPlace = cookingPlace;
                CookingFinishTime = cookingFinishTime;
                Count = count;
            }

            public Guid OrderId { get; }

            public ProductCookingInfoType CookingType { get; }

            public IRestaurantSection CookingPlace { get; }

            public DateTime CookingFinishTime { get; }

            public decimal Count { get; }
        }

        /// <summary>
        /// Summary of one slot: the distinct orders finishing in it per kind and the amounts per
        /// current cooking place, with IsEnabled marking slots not earlier than the minimum date.
        /// </summary>
        private sealed class DeliveryIntervalSummaryInfo : IDeliveryIntervalSummaryInfo
        {
            public DeliveryIntervalSummaryInfo(
                DateTime dateTime,
                bool isEnabled,
                int commonCount,
                (bool allowPickupDeliveries, int pickupDeliveriesCount) pickupDeliveries,
                (bool allowCourierDeliveries, int courierDeliveriesCount) courierDeliveries,
                IReadOnlyList<DeliveryCookingSummaryItem> sortedItems)
            {
                DateTime = dateTime;
                IsEnabled = isEnabled;
                CommonCount = commonCount;
                AllowPickupDeliveries = pickupDeliveries.allowPickupDeliveries;
                PickupDeliveriesCount = pickupDeliveries.pickupDeliveriesCount;
                AllowCourierDeliveries = courierDeliveries.allowCourierDeliveries;
                CourierDeliveriesCount = courierDeliveries.courierDeliveriesCount;
                CookingSummaryItems = sortedItems;
            }

            public DateTime DateTime { get; }

            public bool IsEnabled { get; }

            public int CommonCount { get; }

            public bool AllowPickupDeliveries { get; }

            public bool AllowCourierDeliveries { get; }

            public int PickupDeliveriesCount { get; }

            public int CourierDeliveriesCount { get; }

            public IReadOnlyList<IDeliveryCookingSummaryItem> CookingSummaryItems { get; }
        }

        /// <summary>
        /// One cooking place line in a slot: TotalItemsAmount is what other orders cook there,
        /// while ItemsAmount is the current delivery's share, set only while the slot is selected.
        /// ItemsAmount raises PropertyChanged so the view can follow it.
        /// </summary>
        private sealed class DeliveryCookingSummaryItem : IDeliveryCookingSummaryItem, INotifyPropertyChanged
        {
            public DeliveryCookingSummaryItem(string cookingPlaceName, decimal totalItemsAmount)
            {
                CookingPlaceName = cookingPlaceName;
                TotalItemsAmount = totalItemsAmount;
            }

            public string CookingPlaceName { get; }

            public decimal TotalItemsAmount { get; }

            private decimal itemsAmount;
            
            public decimal ItemsAmount
            {
                get =>
                    itemsAmount;
                set
                {
                    // Raises PropertyChanged only on an actual change, so resetting an amount that
                    // is already zero stays silent.
                    if (value != itemsAmount)
                    {
                        itemsAmount = value;
                        OnPropertyChanged();
                    }
                }
            }

            private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// Kind of a ProductCookingInfo; GetSummaryIntervals counts distinct orders for each kind.
        /// </summary>
        private enum ProductCookingInfoType
        {
            Common,

            Pickup,
            
            Delivery,
        }
        
        /// <summary>
        /// Common view of a kitchen item and of its modifiers, so finish times can be computed over
        /// both alike.
        /// </summary>
        private abstract class KitchenOrderItemModelBase
        {
            protected KitchenOrderItemModelBase(Guid orderId, IKitchenOrderItem source)
            {
                OrderId = orderId;
                Source = source;
            }

            protected IKitchenOrderItem Source { get; }

            public abstract bool PrintedOnly { get; }

            public abstract DateTime PrintTime { get; }

            public abstract DateTime? EstimatedCookingBeginTime { get; }

            public abstract int Course { get; }
            
            public abstract int ServeGroupNumber { get; }

            public Guid OrderId { get; }

            public bool Deleted => Source.Deleted;

            public IRestaurantSection CookingPlace => Source.Kitchen;

            public decimal GetAmount() => Source.GetAmount();

            public abstract TimeSpan GetCookingTime(bool isTimePeak);
        }

        /// <summary>
        /// Wraps a cooked product or compound item of a kitchen order together with its modifiers.
        /// </summary>
        private sealed class KitchenOrderItemCookingModel : KitchenOrderItemModelBase
        {
            private readonly IEnumerable<KitchenOrderItemModifierModel> modifiers;

            public KitchenOrderItemCookingModel(Guid orderId, IKitchenOrderCookingItem source)
                : base(orderId, source)
            {
                // The returned sequence is lazy, so each enumeration creates new modifier models
                // from the source's current modifiers.
                modifiers = GetModifiers(orderId, source);
            }

            private new IKitchenOrderCookingItem Source => (IKitchenOrderCookingItem)base.Source;

            /// <summary>
            /// An item counts as printed only while its cooking has not started.
            /// </summary>
            public override bool PrintedOnly => !Source.IsCookingStarted;

            public override DateTime PrintTime => Source.PrintTime;

            public override DateTime? EstimatedCookingBeginTime => Source.EstimatedCookingBeginTime;

            public override int Course => Source.Course;

            public override int ServeGroupNumber => Source.ServeGroupNumber;

            public DateTime? CookingCompleteTimeByCourse => Source.CookingCompleteTimeByCourse;

            private static IEnumerable<KitchenOrderItemModifierModel> GetModifiers(Guid orderId, IKitchenOrderCookingItem source)
            {
                // A compound item's modifiers are its common ones followed by those of the primary
                // component and, when present, the secondary one; any other item type throws.
                switch (source)
                {
                    case IKitchenOrderProductItem product:
                        return product.Modifiers.Select(x => new KitchenOrderItemModifierModel(orderId, x, source));

                    case IKitchenOrderCompoundItem compound:
                        return compound.CommonModifiers.Concat(compound.PrimaryComponent.Modifiers)
                            .Concat(compound.SecondaryComponent?.Modifiers ?? Enumerable.Empty<IKitchenOrderModifierItem>())
                            .Select(x => new KitchenOrderItemModifierModel(orderId, x, source));

                    default:
                        throw new InvalidOperationException("Unexpected type: " + source.GetType().FullName);
                }
            }

            public override TimeSpan GetCookingTime(bool isTimePeak) => Source.GetCookingTime(isTimePeak);

            /// <summary>
            /// Yields the item itself when includeRoot is true, then the modifiers passing the
            /// filter; callers pass IsSeparate to keep only modifiers cooked on their own.
            /// </summary>
            public IEnumerable<KitchenOrderItemModelBase> WithChildren(bool includeRoot, Func<KitchenOrderItemModifierModel, bool> filter)
            {
                if (includeRoot)
                {
                    yield return this;
                }

                foreach (var modifier in modifiers.Where(filter))
                {
                    yield return modifier;
                }
            }
        }

        /// <summary>
        /// Wraps a modifier of a kitchen item. Print state, course and serve group come from the
        /// owning item, and the estimated begin time falls back to the modifier's own only when the
        /// owner has none.
        /// </summary>
        private sealed class KitchenOrderItemModifierModel : KitchenOrderItemModelBase
        {
            private readonly IKitchenOrderCookingItem owner;

            public KitchenOrderItemModifierModel(Guid orderId, IKitchenOrderModifierItem source, IKitchenOrderCookingItem owner)
                : base(orderId, source)
            {
                this.owner = owner;
            }

            private new IKitchenOrderModifierItem Source => (IKitchenOrderModifierItem)base.Source;

            public override bool PrintedOnly => !owner.IsCookingStarted;

            public override DateTime PrintTime => owner.PrintTime;

            public override DateTime? EstimatedCookingBeginTime =>
                owner.EstimatedCookingBeginTime ?? Source.EstimatedCookingBeginTime;

            public override int Course => owner.Course;

            public override int ServeGroupNumber => owner.ServeGroupNumber;

            public bool IsSeparate => Source.IsSeparate;

            /// <summary>
            /// A separate modifier has its own cooking time; otherwise it takes as long as its
            /// owner.
            /// </summary>
            public override TimeSpan GetCookingTime(bool isTimePeak)
            {
                return IsSeparate ? Source.GetCookingTime(isTimePeak) : owner.GetCookingTime(isTimePeak);
            }
        }
        
        #endregion

        #region Event handlers

        /// <summary>
        /// The static dependency property callbacks forward to the instance handlers below.
        /// </summary>
        private static void CurrentHourChanged_UpdateCache(DeliveryIntervalsDateTimeEditModel self, DpChangedEventArgs<int> e)
        {
            self.OnCurrentHourChanged();
        }

        private static void CurrentItemChanged_UpdateCache(DeliveryIntervalsDateTimeEditModel self, DpChangedEventArgs<IDeliveryIntervalSummaryInfo> e)
        {
            self.OnCurrentItemChanged(e);
        }

        private static void IsSelfServiceChanged_UpdateCache(DeliveryIntervalsDateTimeEditModel self, DpChangedEventArgs<bool> e)
        {
            self.OnIsSelfServiceChanged(e);
        }

        private void OnCurrentHourChanged()
        {
            UpdateItemsForCurrentHourAndCurrentItem();
        }

        /// <summary>
        /// Derives the lowest selectable hour from Date and MinDate, skipped while either is unset.
        /// Date a day after MinDate gives 0, and a day before gives 24, above every hour. On the
        /// same day, MinDate 13:55 leaves 5 minutes, fewer than StepMinutes, so MinHour is 14,
        /// while 13:50 leaves 10 and gives 13.
        /// </summary>
        private void UpdateMinHour()
        {
            if (Date == DateTime.MinValue || MinDate == DateTime.MinValue)
            {
                return;
            }
            
            if (Date.Date > MinDate.Date)
            {
                MinHour = 0;
            }
            else if (Date.Date < MinDate.Date)
            {
                MinHour = 24;
            }
            else
            {
                MinHour = MinDate.Hour;
                // With fewer minutes left than one slot, no slot of MinDate's hour starts at or
                // after MinDate; at 13:55 the last slot, 13:50, is already past.
                if (60 - MinDate.Minute < StepMinutes)
                {
                    ++MinHour;
                }
            }
        }

        /// <summary>
        /// Rebuilds the six slots of CurrentHour on Date's day. A slot takes the stored summary
        /// starting exactly at its time, or a zero placeholder otherwise; the rebuild is skipped
        /// until Date, MinDate and deliveries are set.
        /// </summary>
        private void UpdateItemsForCurrentHourAndCurrentItem()
        {
            if (Date == DateTime.MinValue || MinDate == DateTime.MinValue || deliveries == null)
            {
                return;
            }

            var result = new List<IDeliveryIntervalSummaryInfo>();

            var startDate = Date.Date.AddHours(CurrentHour);
            var endDate = Date.Date.AddHours(CurrentHour + 1);
            // Narrowing to the hour first keeps the per-slot lookups small; summary keys come from
            // grouping, so at most one summary matches a slot time.
            var filteredDeliveries = deliveries.Where(x => startDate <= x.DateTime && x.DateTime < endDate).ToList();

            for (var time = startDate; time < startDate.AddHours(1); time = time.AddMinutes(StepMinutes))
            {
                var existingDelivery = filteredDeliveries.SingleOrDefault(x => x.DateTime == time);

                // A placeholder has no counts, is enabled from MinDate on, and lists the current
                // cooking places with zero totals in the same order the summaries use.
                var delivery = existingDelivery ?? new DeliveryIntervalSummaryInfo(
                    time,
                    time >= MinDate,
                    0,
                    (allowPickupDeliveries, 0),
                    (allowCourierDeliveries, 0),
                    currentDeliveryCookingPlacesToItemsAmount
                        .Select(x => new DeliveryCookingSummaryItem(x.cookingPlace.Name, decimal.Zero))
                        .ToList());

                result.Add(delivery);
            }

            ItemsForCurrentHour = result;

            if (CurrentItem == null)
            {
                return;
            }
            
            // Swaps the selection for the object with the same time in the new list, so the
            // selected item is one the view lists; when the new hour has no such time, the old
            // selection is kept.
            var newCurrentItem = ItemsForCurrentHour.SingleOrDefault(x => x.DateTime == CurrentItem.DateTime);

            if (newCurrentItem != null)
            {
                CurrentItem = newCurrentItem;
            }
        }

        /// <summary>
        /// Clears the current delivery's amounts from the previous slot and writes them into the
        /// new one. With places A and B and amounts 2 and 1, the new slot's A line gets ItemsAmount
        /// 2 and B gets 1, while the old slot's lines drop to 0.
        /// </summary>
        private void OnCurrentItemChanged(DpChangedEventArgs<IDeliveryIntervalSummaryInfo> e)
        {
            var oldItem = e.OldValue;
            if (oldItem != null)
            {
                // The cast holds because every slot built here carries DeliveryCookingSummaryItem
                // lines.
                oldItem.CookingSummaryItems.Cast<DeliveryCookingSummaryItem>().ForEach(x => x.ItemsAmount = decimal.Zero);
            }

            if (CurrentItem == null)
            {
                return;
            }
            
            // Index i lines up because every slot's lines are built from
            // currentDeliveryCookingPlacesToItemsAmount in its order; with an empty list, nothing
            // is written.
            for (var i = 0; i < currentDeliveryCookingPlacesToItemsAmount.Count; i++)
            {
                ((DeliveryCookingSummaryItem)CurrentItem.CookingSummaryItems[i]).ItemsAmount = currentDeliveryCookingPlacesToItemsAmount[i].itemsAmount;
            }
        }

        /// <summary>
        /// Date becomes now plus the configured delivery duration in minutes, chosen by the negated
        /// flag, and MinDate becomes now, both passed through RoundTrim as in the constructor. The
        /// remaining steps repeat the constructor's, so the hour, the hour limit, the slots and the
        /// selection follow the new Date.
        /// </summary>
        private void OnIsSelfServiceChanged(DpChangedEventArgs<bool> e)
        {
            var isSelfService = e.NewValue;
            var now = DateTime.Now;
            var duration = Services.Deliveries.GetFrontDeliverySettings().GetTerminalDeliveryDurationOrDefault(!isSelfService);
            
            Date = now.Add(TimeSpan.FromMinutes(duration)).RoundTrim();
            MinDate = now.RoundTrim();

            CurrentHour = Date.Hour;

            UpdateMinHour();
            UpdateItemsForCurrentHourAndCurrentItem();

            CurrentItem = ItemsForCurrentHour.SingleOrDefault(x => x.DateTime == Date);
        }

        #endregion

        #region Helpers methods



        /// <summary>
        /// Возвращает все товары, принадлежащие готовящимся заказам (созданные через Front),
        /// не относящиеся к заказам "Доставка" и не относящиеся к текущей доставке.
        /// </summary>
        /// <param name="currentCookingPlaces">Готовящие подразделения, которые не фильтруются в результирующем словаре.</param>
        /// <param name="deliveriesMinDate">Самая ранняя дата, которую можно выбрать. Используется для фильтрации готовящихся блюд, которые перестанут готовиться до выбранной даты.</param>
        /// <summary>
        /// The slots (of StepMinutes) in which something finishes cooking from startDate on: the orders and the other
        /// deliveries (by type) finishing in each, and the amounts per current cooking place.
        /// </summary>
        private static IReadOnlyCollection<DeliveryIntervalSummaryInfo> GetSummaryIntervals(
            Guid currentDeliveryId,
            IReadOnlyList<IRestaurantSection> currentCookingPlaces,
            DateTime startDate,
            DateTime deliveriesMinDate,
            bool allowPickupDeliveries,
            bool allowCourierDeliveries)
        {
            // Items from common orders and other deliveries are grouped by their rounded finish
            // time, and groups before startDate are dropped. A slot is enabled when it is not
            // earlier than deliveriesMinDate. Per-place sums follow the order of
            // currentCookingPlaces and include only items cooked at those places.
            return GetCommonCookingItems(currentCookingPlaces, deliveriesMinDate)
                .Concat(GetDeliveryCookingItems(currentDeliveryId, currentCookingPlaces.Contains, deliveriesMinDate, allowPickupDeliveries, allowCourierDeliveries))
                .GroupBy(x => x.CookingFinishTime.RoundTrim())
                .Where(slot => slot.Key >= startDate)
                .Select(slot => new DeliveryIntervalSummaryInfo(
                    slot.Key,
                    slot.Key >= deliveriesMinDate,
                    CountOrders(slot, ProductCookingInfoType.Common),
                    (allowPickupDeliveries, CountOrders(slot, ProductCookingInfoType.Pickup)),
                    (allowCourierDeliveries, CountOrders(slot, ProductCookingInfoType.Delivery)),
                    currentCookingPlaces
                        .Select(place => new DeliveryCookingSummaryItem(place.Name, slot.Where(x => x.CookingPlace == place).Sum(x => x.Count)))
                        .ToList()))
                .ToList();

            // Counts distinct orders, not items: three common items of one order, one of another
            // and two pickup items of a third give CommonCount 2 and PickupDeliveriesCount 1.
            int CountOrders(IEnumerable<ProductCookingInfo> items, ProductCookingInfoType type) =>
                items.Where(x => x.CookingType == type).Select(x => x.OrderId).Distinct().Count();
        }

        /// <summary>
        /// Combines kitchen-tracked and other open non-delivery items at the current places, tags
        /// them Common and drops those finishing before deliveriesMinDate; each amount is read as
        /// its entry is made.
        /// </summary>
        private static IEnumerable<ProductCookingInfo> GetCommonCookingItems(
            IReadOnlyList<IRestaurantSection> currentCookingPlaces,
            DateTime deliveriesMinDate)
        {
            return GetKitchenItems(currentCookingPlaces)
                .Concat(GetNonKitchenItems(currentCookingPlaces))
                .Where(x => x.finishTime >= deliveriesMinDate)
                .Select(x => new ProductCookingInfo(x.orderId, ProductCookingInfoType.Common, x.cookingPlace, x.finishTime, x.getAmount()));
        }

        /// <summary>
        /// Sums the current delivery's non-deleted, non-service cooking items and their separately
        /// cooked modifiers per cooking place, sorted by place name and capped at
        /// MaxCookingPlacesCount.
        /// </summary>
        private static IReadOnlyList<(IRestaurantSection cookingPlace, decimal itemsAmount)> GetCurrentDeliveryCookingPlacesToItemsAmount(DeliveryAliases deliveryModel)
        {
            // Past CookingCompleted the delivery adds nothing to any place, so the list is empty
            // and slots carry no cooking lines.
            if (deliveryModel.DeliveryOrderStatus > IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryOrderStatus.CookingCompleted)
            {
                return Array.Empty<(IRestaurantSection, decimal)>();
            }

            if (deliveryModel.Order == null)
            {
                throw new ArgumentNullException(nameof(deliveryModel.Order));
            }

            return deliveryModel.Order.Builder.Items
                .Where(x => !x.IsDeleted() && !x.IsService())
                .OfType<ICookingOrderItemBuilder>()
                .SelectMany(x => GetDeliveryCookingInfo(x, _ => true))
                .GroupBy(x => x.cookingPlace)
                .Select(x => (cookingPlace: x.Key, amount: x.Sum(y => y.getAmount())))
                .OrderBy(x => x.cookingPlace.Name)
                .Take(MaxCookingPlacesCount)
                .ToList();
        }

        /// <summary>
        /// Возвращает все товары ещё не приготовленных доставок, удовлетворяющих условиям типа доставки (самовывоз и/или курьерская доставка)
        /// и не относящихся к текущей доставке.
        /// </summary>
        private static IEnumerable<ProductCookingInfo> GetDeliveryCookingItems(
            Guid currentDeliveryId,
            Func<IRestaurantSection, bool> shouldIncludeCookingPlace,
            DateTime deliveriesMinDate,
            bool allowPickupDeliveries,
            bool allowCourierDeliveries)
        {
            // Takes the other uncooked deliveries whose kind is offered and whose rounded time is
            // not before deliveriesMinDate. Each item is placed at its delivery's rounded time,
            // tagged Pickup for self-service and Delivery otherwise, and keyed by the base order
            // id.
            return ModelFactoryBase.Instance.Deliveries.GetUncookedDeliveries()
                .Where(x => (allowPickupDeliveries && x.IsSelfService || allowCourierDeliveries && !x.IsSelfService) && x.Id != currentDeliveryId && x.DateTime.RoundTrim() >= deliveriesMinDate)
                .SelectMany(x => x.BaseOrder.Items
                        .OfType<ICookingOrderItem>()
                        .Where(y => !y.IsDeleted() && !y.IsService())
                        .SelectMany(y => GetDeliveryCookingInfo(y, shouldIncludeCookingPlace))
                        .Select(y => new ProductCookingInfo(x.BaseOrder.Id, x.IsSelfService ? ProductCookingInfoType.Pickup : ProductCookingInfoType.Delivery, y.cookingPlace, x.DateTime.RoundTrim(), y.getAmount())));
        }

        /// <summary>
        /// Yields the item's own cooking place and amount first, then the modifiers that are not
        /// deleted, not cooked with the main dish and at an accepted place. These come from the
        /// common modifiers and from a compound item's primary and optional secondary components,
        /// and the caller reads the amounts through the delegates.
        /// </summary>
        private static IEnumerable<(IRestaurantSection cookingPlace, Func<decimal> getAmount)> GetDeliveryCookingInfo(
            ICookingOrderItem cookingOrderItem,
            Func<IRestaurantSection, bool> shouldIncludeCookingPlace)
        {
            bool FilterModifier(IChoiceBindingEntry x) =>
                !x.IsDeleted() && !x.GetCookWithMainDish() && shouldIncludeCookingPlace(x.GetCookingPlace(cookingOrderItem));

            // The main item bypasses shouldIncludeCookingPlace, so its order is counted in the
            // slot even when its place is not current; the per-place sums still leave it out.
            yield return (cookingOrderItem.CookingPlace, () => cookingOrderItem.GetAmount());

            foreach (var bindingEntry in cookingOrderItem.GetCommonModifiers().Where(FilterModifier))
            {
                yield return (bindingEntry.GetCookingPlace(cookingOrderItem), () => bindingEntry.Amount);
            }

            if (cookingOrderItem is ICompoundOrderItem compound)
            {
                foreach (var bindingEntry in compound.PrimaryComponent.Modifiers.Where(FilterModifier))
                {
                    yield return (bindingEntry.GetCookingPlace(cookingOrderItem), () => bindingEntry.Amount);
                }

                if (compound.SecondaryComponent != null)
                {
                    foreach (var bindingEntry in compound.SecondaryComponent.Modifiers.Where(FilterModifier))
                    {
                        yield return (bindingEntry.GetCookingPlace(cookingOrderItem), () => bindingEntry.Amount);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the kitchen-tracked items of non-delivery orders that are not yet processed and
        /// are not service items. Finish times are computed per serve group, and every kept item of
        /// a group shares its group's time. The peak flag and kitchen settings are read once for
        /// the whole pass.
        /// </summary>
        private static IEnumerable<(Guid orderId, IRestaurantSection cookingPlace, Func<decimal> getAmount, DateTime finishTime)> GetKitchenItems(IEnumerable<IRestaurantSection> currentCookingPlaces)
        {
            var settings = ModelFactory.CafeSetup.RestaurantKitchenSettings;
            var isTimePeak = Services.CookingTime.IsTimePeakNow();

            return Services.FrontEntities.GetAll<IKitchenOrder>()
                .Where(x => !x.IsDeliveryOrder)
                .SelectMany(kitchenOrder =>
                    kitchenOrder.Items
                        .Where(item => item.ProcessingStatus < ProductProcessingStatus.Processed && !item.IsService())
                        .Select(item => new KitchenOrderItemCookingModel(kitchenOrder.BaseOrderId, item))
                        .GroupBy(product => product.ServeGroupNumber)
                        .SelectMany(serveGroup =>
                        {
                            var models = serveGroup.Where(product => !product.Deleted).ToList();
                            // Deleted products are left out before the group's finish time is
                            // computed.
                            var orderItemCookingTime = GetKitchenItemCookingFinishTime(models, settings, isTimePeak).RoundTrim();
                            // A product itself is kept only when its place is a kitchen; its
                            // separate modifiers are kept regardless, then every item is filtered
                            // to the current places.
                            return models.SelectMany(product => product.WithChildren(product.CookingPlace.IsKitchen, modifier => modifier.IsSeparate).Where(item => !item.Deleted))
                                .Where(item => currentCookingPlaces.Contains(item.CookingPlace))
                                .Select(item => (item.OrderId, item.CookingPlace, new Func<decimal>(item.GetAmount), orderItemCookingTime));
                        }));
        }

        /// <summary>
        /// Finish time of a serve group, based on its first item while cooking has not started, and
        /// on estimated begin times or the course completion time once it has.
        /// </summary>
        private static DateTime GetKitchenItemCookingFinishTime(List<KitchenOrderItemCookingModel> serveGroupProducts, IRestaurantKitchenSettings settings, bool isTimePeak)
        {
            var items = serveGroupProducts
                .SelectMany(product => product.WithChildren(true, modifier => modifier.IsSeparate))
                .Where(item => !item.Deleted)
                .ToList();
            // With no items the group has no finish time; its caller then produces no entries for
            // it anyway.
            if (items.Count == 0)
            {
                return DateTime.MaxValue;
            }

            // Print state, course and print time come from the first product, whose own model is
            // the first one WithChildren yields.
            if (items[0].PrintedOnly)
            {
                var course = items[0].Course;
                var printTime = items[0].PrintTime;

                // The configured course cooking mode decides how an unstarted group's finish time
                // is estimated.
                switch (ServiceFactory.Instance.Config.CourseDishesCookingMode)
                {
                    case (CourseDishesCookingMode.ByServeCheque):
                        // Cooking waits for the serve cheque, so no finish time is known yet.
                        return DateTime.MaxValue;
 
                    case (CourseDishesCookingMode.StartCookingAfterDelay):
                        // Adds the print-to-cooking delay for the course to the longest cooking
                        // time among the group's items.
                        return printTime + settings.GetPrintToCookingDelayFor(course) + items.Max(item => item.GetCookingTime(isTimePeak));

                    default:
                        var printToCookingDelay = settings.GetPrintToCookingDelayFor(course);
                        var orderItemCookingTime = items.Max(item => item.GetCookingTime(isTimePeak));

                        // Default mode takes the longer of the delay and the cooking time, not
                        // their sum; e.g. print 12:00, delay 15 min, cooking 10 min gives 12:15,
                        // where StartCookingAfterDelay gives 12:25.
                        return printToCookingDelay > orderItemCookingTime
                                ? printTime + printToCookingDelay
                                : printTime + orderItemCookingTime;
                }
            }

            if (items.Any(item => item.EstimatedCookingBeginTime.HasValue))
            {
                // Uses the item with the longest cooking time among those whose estimated begin
                // time is set.
                var item = items.Where(i => i.EstimatedCookingBeginTime.HasValue).MaxBy(i => i.GetCookingTime(isTimePeak)).First();
                // The finish is that item's estimated begin plus its cooking time: a begin of
                // 12:10 and 20 minutes give 12:30.
                return item.EstimatedCookingBeginTime.Value + item.GetCookingTime(isTimePeak);
            }

            // With cooking started and no estimate, the first product's course completion time is
            // used.
            return serveGroupProducts[0].CookingCompleteTimeByCourse.Value;
        }

        /// <summary>
        /// Selects items of opened non-delivery orders at the current places that have started
        /// cooking, have a known required time and have not finished.
        /// </summary>
        private static IEnumerable<(Guid orderId, IRestaurantSection cookingPlace, Func<decimal> getAmount, DateTime finishTime)> GetNonKitchenItems(IReadOnlyList<IRestaurantSection> currentCookingPlaces)
        {
            return ModelFactoryBase.Instance.AllOrders.CurrentOpenedOrders
                .Where(x => !x.IsDeliveryOrder)
                .SelectMany(x => x.BaseOrder.Items
                    .OfType<ICookingOrderItem>()
                    .Where(y => !y.IsDeleted() && currentCookingPlaces.Contains(y.CookingPlace) && y.CookingStartTime.HasValue && y.CookingRequiredTime.HasValue &&
                                !y.CookingFinishTime.HasValue)
                    .SelectMany(y => GetNonKitchenCookingInfo(x.BaseOrder.Id, y, currentCookingPlaces)));
        }

        private static IEnumerable<(Guid orderId, IRestaurantSection cookingPlace, Func<decimal> getAmount, DateTime finishTime)> GetNonKitchenCookingInfo(
            Guid orderId,
            ICookingOrderItem cookingOrderItem,
            IReadOnlyList<IRestaurantSection> currentCookingPlaces)
        {
            // Keeps a modifier only when it is not deleted and its place is one of the current
            // places and not a kitchen.
            static bool FilterNonKitchenModifier(IRestaurantSection cookingPlace, IChoiceBindingEntry modifier, IEnumerable<IRestaurantSection> currentCookingPlaces)
                => !modifier.IsDeleted() && !cookingPlace.IsKitchen && currentCookingPlaces.Contains(cookingPlace);

            // The finish time is the start plus the required time, so 12:05 and 20 minutes give
            // 12:25; the modifiers reuse this time.
            var finishTime = cookingOrderItem.CookingStartTime.GetValueOrDefault().Add(cookingOrderItem.CookingRequiredTime.GetValueOrDefault());
            yield return (orderId, cookingOrderItem.CookingPlace, () => cookingOrderItem.GetAmount(), finishTime);

            foreach (var bindingEntry in cookingOrderItem.GetCommonModifiers().Where(x => FilterNonKitchenModifier(x.GetCookingPlace(cookingOrderItem), x, currentCookingPlaces)))
            {
                yield return (orderId, bindingEntry.GetCookingPlace(cookingOrderItem), () => bindingEntry.Amount, finishTime);
            }

            if (cookingOrderItem is ICompoundOrderItem compound)
            {
                foreach (var bindingEntry in compound.PrimaryComponent.Modifiers.Where(x => FilterNonKitchenModifier(x.GetCookingPlace(cookingOrderItem), x, currentCookingPlaces)))
                {
                    yield return (orderId, bindingEntry.GetCookingPlace(cookingOrderItem), () => bindingEntry.Amount, finishTime);
                }

                if (compound.SecondaryComponent != null)
                {
                    foreach (var bindingEntry in compound.SecondaryComponent.Modifiers.Where(x => FilterNonKitchenModifier(x.GetCookingPlace(cookingOrderItem), x, currentCookingPlaces)))
                    {
                        yield return (orderId, bindingEntry.GetCookingPlace(cookingOrderItem), () => bindingEntry.Amount, finishTime);
                    }
                }
            }
        }

        #endregion
    }
}
