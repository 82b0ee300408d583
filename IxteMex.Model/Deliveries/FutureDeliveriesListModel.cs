/*
 * Builds the list of not-yet-cooked dishes from deliveries whose cooking should start within the
 * next twelve hours, and keeps it current. The constructor takes a snapshot through a
 * status-filtered view of all deliveries. It then subscribes to hour ticks and to delivery entity
 * events, and each of these recomputes the whole list on the UI dispatcher. Each cooking item gets
 * a start time: the delivery time minus the delivery duration. Items outside the time window or
 * outside the configured kitchen sections are dropped. A bindable flag reports whether a
 * recomputation brought in items that were not in the previous list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.Common;
using static Brarovo.CashServer.Services.Extensions.RootOrderItemExtensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.FutureOrderItem;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Microsoft.Extensions.Logging;
using IxteMex.Model.ModelFactories;

namespace IxteMex.Model.Deliveries
{
    internal class FutureDeliveriesListModel : DisposableModelBase<FutureDeliveriesListModel>, IFutureDeliveriesListModel
    {
        #region Времена на приготовление блюда

        /// <summary>
        /// Максимальное количество интервалов приготовления блюда (часы) в таблице "Будущие доставки" в информаторе
        /// </summary>
        public const int MaxCountCookingIntervals = 12;

        /// <summary>
        /// Строка приготовления блюд на кухне доставки
        /// </summary>
        public const int StepInterval = 1;

        #endregion

        /// <summary>
        /// Start of the current whole hour; it is the lower bound of the cooking window and is
        /// moved forward only by HourElapsed.
        /// </summary>
        private DateTime currentHour;
        /// <summary>
        /// Live filtered view over all deliveries, disposed together with the model; every
        /// recomputation reads from it.
        /// </summary>
        private readonly ReadOnlyFilterCollection<IDeliveryInfoModel> futureDeliveries;

        /// <summary>
        /// The same list instance is kept for the model's lifetime and its contents are replaced in
        /// place by UpdateFutureOrdersItems, so FutureOrdersItems always exposes this one
        /// collection.
        /// </summary>
        private readonly List<IFutureOrderItem> futureOrdersItems;

        /// <summary>
        /// Список блюд доставок, которые еще не нужно приготовить
        /// </summary>
        public IReadOnlyCollection<IFutureOrderItem> FutureOrdersItems => futureOrdersItems;

        #region Инициализация модели

        public FutureDeliveriesListModel(EntityObservableSet<IDeliveryInfoModel> allDeliveryInfos)
        {
            // Adds the whole hours of now to the truncated value; with a day-truncated 14:37 the
            // result is 14:00.
            DateTime now = DateTime.Now;
            currentHour = (now.TruncateTime()).AddHours(now.Hour);

            // The filter's status property is passed along with the predicate, so the view is tied
            // to the status that DeliveryCookingIntervalsFilter checks.
            futureDeliveries =
                AddDisposable(
                    ReadOnlyFilterCollection<IDeliveryInfoModel>.Create(
                        allDeliveryInfos,
                        DeliveryCookingIntervalsFilter,
                        DeliveryInfoModel.DeliveryOrderStatusProperty
                    )
                );

            // Lazy projection; it is enumerated once by ToList on the next line.
            var cookingItems =   futureDeliveries
                .SelectMany(delivery => GetCookingOrderItems(delivery.BaseOrder, delivery, currentHour));

            futureOrdersItems = GetFutureOrderItems(cookingItems).ToList();
            // The flag starts true whenever the initial list has any items, since every item
            // counts as new at start.
            IsHasNewFutureOrdersItems = !futureOrdersItems.IsEmpty();

            // Подписываемся на смену часа
            AddDisposable(
                ModelFactory.CurrentTime.HourPassedNotifications.Subscribe(HourElapsed));

            // Entity events arrive on the UI dispatcher; the Where skips events that come in after
            // disposal.
            AddDisposable(
                UiFrontEntityChanged<IDeliveryOrderEntity>.UiDispatcherObservable
                    .Where(_ => !IsDisposed)
                    .Subscribe(e => DeliveryUpdatedHandler(e.Entity, e.EventType))
            );
        }

        /// <summary>
        /// Критерии фильтра для отображения строке приготовления блюд не в таблице "Будущие доставки" в информаторе
        /// </summary>
        private static bool DeliveryCookingIntervalsFilter(IDeliveryInfoModel delivery)
        {
            // Compares by enum order: Unconfirmed itself is excluded, while Packed and every
            // status between the two are included.
            return
                delivery.DeliveryOrderStatus > DeliveryOrderStatus.Unconfirmed &&
                delivery.DeliveryOrderStatus <= DeliveryOrderStatus.Packed;
        }

        private static IEnumerable<(ICookingOrderItem cookingItem, DateTime cookingStartTime)> GetCookingOrderItems(
            IBaseOrder order, IDeliveryInfoModel delivery,
            DateTime currentHour)
        {
            // Keeps undeleted cooking items whose state, computed against the order status, is
            // before CookingCompleted. All items of one delivery share one start time, and only
            // those with a start time from currentHour to currentHour plus
            // MaxCountCookingIntervals hours pass.
            return order.Items.OfType<ICookingOrderItem>()
                .WhereNotDeleted()
                .Where(item => item.CalculateItemState(order.Status) < OrderProductState.CookingCompleted)
                .Select(item => (item, CalculateCookingStartTime(delivery)))
                .Where(item => item.Item2.InRange(currentHour, currentHour.AddHours(MaxCountCookingIntervals)));
        }

        private static DateTime CalculateCookingStartTime(IDeliveryInfoModel deliveryInfoModel)
        {
            // Without a duration, cooking is expected to start at the delivery time itself.
            if (deliveryInfoModel.DeliveryDurationInMinutes == null)
            {
                return deliveryInfoModel.DateTime;
            }

            // Example: a delivery at 18:00 with a duration of 45 minutes gives a cooking start of
            // 17:15.
            return deliveryInfoModel.DateTime
                .Subtract(TimeSpan.FromMinutes(deliveryInfoModel.DeliveryDurationInMinutes.Value));
        }

        private static IEnumerable<IFutureOrderItem> GetFutureOrderItems(
            IEnumerable<(ICookingOrderItem cookingItem, DateTime cookingStartTime)> cookingItems)
        {
            // A set of configured section ids, so each item's cooking place is looked up once
            // instead of scanning the sections list.
            var kitchenSections = new HashSet<Guid>(
                Services.Config.KitchenSettings.Sections.Select(section => section.Id),
                GuidComparer.Default);
            return ConvertToFutureOrdertems(cookingItems)
                .Where(item => kitchenSections.Contains(item.CookingPlace.Id));
        }

        private static IEnumerable<FutureOrderItem> ConvertToFutureOrdertems(
            IEnumerable<(ICookingOrderItem cookingItem, DateTime cookingStartTime)> sourceItems)
        {
            foreach ((ICookingOrderItem cookingItem, DateTime cookingStartTime) in sourceItems)
            {
                // A product item yields one row, while a compound item yields one row for its
                // primary component plus one for an optional secondary component. Any other
                // cooking item type throws during enumeration, which happens inside ToList or
                // ToArray of the caller.
                switch (cookingItem)
                {
                    case IProductOrderItem productItem:
                    {
                        yield return new FutureOrderItem(
                            productItem.Id,
                            productItem.Dish,
                            productItem.ProductSize,
                            productItem.Amount,
                            productItem.CookingPlace,
                            cookingStartTime);
                        break;
                    }

                    case ICompoundOrderItem compoundItem:
                    {
                        ICompoundItemComponent primaryComponent = compoundItem.PrimaryComponent;
                        // Component rows carry the component's own id, dish and amount, but take
                        // size and cooking place from the compound item.
                        yield return new FutureOrderItem(
                            primaryComponent.Id,
                            primaryComponent.Dish,
                            compoundItem.ProductSize,
                            primaryComponent.Amount,
                            compoundItem.CookingPlace,
                            cookingStartTime);
                        ICompoundItemComponent secondaryComponent = compoundItem.SecondaryComponent;
                        if (secondaryComponent != null)
                        {
                            yield return new FutureOrderItem(
                                secondaryComponent.Id,
                                secondaryComponent.Dish,
                                compoundItem.ProductSize,
                                secondaryComponent.Amount,
                                compoundItem.CookingPlace,
                                cookingStartTime);
                        }

                        break;
                    }

                    default:
                        throw new ArgumentOutOfRangeException(
                            nameof(cookingItem),
                            cookingItem.GetType(),
                            "Item of this type is not supported");
                }
            }
        }

        /// <summary>
        /// Равенство блюд доставки, еще не приготовленных. Нам важно, чтобы блюда и количество не изменились.
        /// </summary>
        private sealed class FutureOrderItemEqualityComparer : IEqualityComparer<IFutureOrderItem>
        {
            public static readonly IEqualityComparer<IFutureOrderItem> Instance =
                new FutureOrderItemEqualityComparer();

            private FutureOrderItemEqualityComparer()
            {
            }

            /// <summary>
            /// Null on either side never matches. Items match when their ids are equal and x's
            /// amount is at least y's, so the relation depends on argument order.
            /// </summary>
            public bool Equals(IFutureOrderItem x, IFutureOrderItem y)
            {
                if (x == null || y == null)
                    return false;

                return x.Id == y.Id && x.Amount >= y.Amount;
            }

            public int GetHashCode(IFutureOrderItem futureOrderItem)
            {
                // Hashes by id alone, which keeps matching items in the same bucket because equal
                // items always share an id.
                return futureOrderItem.Id.GetHashCode();
            }
        }


        #endregion

        #region Обновление информации

        private void UpdateFutureOrdersItems(bool isCheckNewFutureOrdersItems = false)
        {
            // The whole recomputation runs on the UI dispatcher, so the list and the flag change
            // on the thread that binds to them.
            UiDispatcher.Execute(() =>
            {
                // Materialized once, so the new-items check and the replacement see the same
                // snapshot.
                var items = GetFutureOrderItems(
                        futureDeliveries.SelectMany(delivery =>
                            GetCookingOrderItems(delivery.BaseOrder, delivery, currentHour)))
                    .ToArray();

                if (isCheckNewFutureOrdersItems)
                {
                    // Must run before Set below, because it compares the fresh items with the
                    // previous contents of FutureOrdersItems. When the check is skipped, the flag
                    // keeps its earlier value.
                    IsHasNewFutureOrdersItems = !items.Except(FutureOrdersItems, FutureOrderItemEqualityComparer.Instance).IsEmpty();
                }

                futureOrdersItems.Set(items);
            });
        }

        /// <summary>
        /// Обработчик смены часа.<br/>
        /// Обновляет таблицу "Будущие доставки" и строку приготовления доставок на кухне.
        /// </summary>
        private void HourElapsed(DateTime now)
        {
            // Recomputes the hour from the tick's time, which moves the whole twelve-hour window
            // forward.
            currentHour = (now.TruncateTime()).AddHours(now.Hour);
            // A new hour can bring deliveries into the window, so the new-items check runs.
            UpdateFutureOrdersItems(true);
        }

        private void DeliveryUpdatedHandler(IDeliveryOrderEntity order, EntityEventType eventType)
        {
            //Не фильтруем по типу заказа, так как при переоткрытии заказа дожна сработать проверка на доставку все заказы.
            switch (eventType)
            {
                case EntityEventType.Updated:
                case EntityEventType.Created:
                    // Если новый заказ или был добавлен в ожидания, сразу обновляем полность информацию.
                    if (IsHasNewFutureOrdersItems || order.Delivery.Status == DeliveryStatus.Unconfirmed)
                    {
                        UpdateFutureOrdersItems();
                    }
                    else
                    {
                        UpdateFutureOrdersItems(true);
                    }
                    break;

                // Removals and any other event only refresh the list and leave the flag unchanged.
                case EntityEventType.Removed:
                default:
                    UpdateFutureOrdersItems();
                    break;
            }
        }

        #endregion

        #region IsHasNewFutureOrdersItems

        public bool IsHasNewFutureOrdersItems
        {
            get => (bool)GetValue(IsHasNewFutureOrdersItemsProperty);
            set => SetValue(IsHasNewFutureOrdersItemsProperty, value);
        }

        /// <summary>
        /// Registered with a default of false; the constructor and UpdateFutureOrdersItems are the
        /// only shown writers.
        /// </summary>
        public static readonly DependencyProperty IsHasNewFutureOrdersItemsProperty =
            DependencyPropertyHelper<FutureDeliveriesListModel>.Register(
                o => o.IsHasNewFutureOrdersItems, false);

        #endregion

        #region Внутренние типы

        /// <summary>
        /// Immutable row holding one dish's values and computed cooking start at the time of the
        /// last recomputation.
        /// </summary>
        private sealed class FutureOrderItem : IFutureOrderItem
        {
            public FutureOrderItem(
                Guid id,
                IProduct dish,
                IProductSize productSize,
                decimal amount,
                IRestaurantSection cookingPlace,
                DateTime cookingStartTime)
            {
                Id = id;
                Dish = dish;
                ProductSize = productSize;
                CookingStartTime = cookingStartTime;
                Amount = amount;
                CookingPlace = cookingPlace;
            }

            public Guid Id { get; }

            public IProduct Dish { get; }

            public IProductSize ProductSize { get; }

            public DateTime CookingStartTime { get; }

            public decimal Amount { get; }

            public IRestaurantSection CookingPlace { get; }
        }

        #endregion
    }
}
