/*
 * Splits one shared set of delivery models into live filtered views by stage (time to cook,
 * cooking or waiting, on the way, delivered, closed or cancelled) and answers per-courier queries
 * over the full set. The constructor wires everything together. Each filtered view re-runs its
 * predicate when the listed item properties change. The time-to-cook view also re-runs when
 * logistics or delivery settings change, through a shared Subject. A merged observable covers
 * address, date-time and courier paths on items of the first two views, and AddDisposable ties the
 * subscriptions and views to this model's lifetime.
 */
namespace IxteMex.Model.Deliveries
{
    using System;
    using JetBrains.Annotations;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using log4net;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.Common.Ui.Entities;
    using Brarovo.Data;
    using IxteMex.Common.Ui.Core;
    using IxteMex.Common.Ui.Core.Collections;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.ObjectPaths;
    using IxteMex.Model.Orders;

    using System.Reactive.Subjects;
    using System.Reactive.Linq;
    using System.Reactive;
    using System.Reactive.Disposables;
    using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

    public sealed class DeliveryLogisticsModel : DisposableModelBase<DeliveryLogisticsModel>, IDeliveryLogisticsModel
    {
        /// <summary>
        /// Pushes a Unit whenever logistics or delivery settings change; only the time-to-cook view
        /// is given this trigger, because only its predicate reads settings.
        /// </summary>
        private readonly Subject<Unit> settingsObserver;
        /// <summary>
        /// Kept as the plain source for the ad hoc courier and source-id queries below, which scan
        /// it directly instead of going through a filtered view.
        /// </summary>
        private readonly ICollection<IDeliveryInfoModel> allDeliveries;
        private readonly ReadOnlyFilterCollection<IDeliveryInfoModel> timeToCookDeliveries;
        private readonly ReadOnlyFilterCollection<IDeliveryInfoModel> deliveriesInCookingOrWaitingStatuses;
        private readonly ReadOnlyFilterCollection<IDeliveryInfoModel> onWayDeliveries;
        private readonly ReadOnlyFilterCollection<IDeliveryInfoModel> deliveredDeliveries;
        private readonly ReadOnlyFilterCollection<IDeliveryInfoModel> closedOrCancelledClosedOrCancelledDeliveries;
        private readonly IObservable<IDeliveryInfoModel> beforeSendDeliveriesPropertyObserver;

        public DeliveryLogisticsModel([NotNull] EntityObservableSet<IDeliveryInfoModel> allDeliveries)
        {
            if(allDeliveries == null)
                throw new ArgumentNullException(nameof(allDeliveries));

            this.allDeliveries = allDeliveries;

            // Created before the settings subscriptions so their callbacks have a subject to push
            // into, and registered so it is disposed with the model.
            settingsObserver = AddDisposable(new Subject<Unit>());

            // Both settings streams feed the same subject, so a change to either one re-evaluates
            // the time-to-cook predicate for every delivery.
            AddDisposable(UiServerEntityChanged<ILogisticsSettings>.UiDispatcherObservable.Subscribe(_ => settingsObserver.OnNext(Unit.Default)));

            AddDisposable(UiServerEntityChanged<IDeliverySettings>.UiDispatcherObservable.Subscribe(_ => settingsObserver.OnNext(Unit.Default)));

            // Номера, которые нужно приготовить (в зависимости от настроек разнесения)
            timeToCookDeliveries = AddDisposable(ReadOnlyFilterCollection<IDeliveryInfoModel>.Create(
                allDeliveries,
                IsTimeToCookDeliveryAndAllSettingsValidForDistribution,
                settingsObserver,
                DeliveryInfoModel.IsSelfServiceProperty,
                DeliveryInfoModel.StatusProperty,
                DeliveryInfoModel.DeliveryOrderStatusProperty));

            // Номера, которые готовятся (находятся в статусах приготовления или ожидаются готовыми) за исключением ПС-заказов
            deliveriesInCookingOrWaitingStatuses = AddDisposable(ReadOnlyFilterCollection<IDeliveryInfoModel>.Create(
                allDeliveries,
                d => !d.IsSelfService && IsInCookingStatesOrWaitingDelivery(d),
                DeliveryInfoModel.IsSelfServiceProperty,
                DeliveryInfoModel.StatusProperty,
                DeliveryInfoModel.DeliveryOrderStatusProperty));

            // Номера, которые в пути
            onWayDeliveries = AddDisposable(ReadOnlyFilterCollection<IDeliveryInfoModel>.Create(
                allDeliveries,
                d => !d.IsSelfService && d.Status == DeliveryStatus.OnWay,
                DeliveryInfoModel.IsSelfServiceProperty,
                DeliveryInfoModel.StatusProperty));

            // Номера, которым доставили
            deliveredDeliveries = AddDisposable(ReadOnlyFilterCollection<IDeliveryInfoModel>.Create(
                allDeliveries,
                d => !d.IsSelfService && d.Status == DeliveryStatus.Delivered,
                DeliveryInfoModel.IsSelfServiceProperty,
                DeliveryInfoModel.StatusProperty));

            // Номера, которые отменены или закрыты
            closedOrCancelledClosedOrCancelledDeliveries = AddDisposable(ReadOnlyFilterCollection<IDeliveryInfoModel>.Create(
                allDeliveries,
                d => !d.IsSelfService && d.Status.In(DeliveryStatus.Closed, DeliveryStatus.Cancelled),
                DeliveryInfoModel.IsSelfServiceProperty,
                DeliveryInfoModel.StatusProperty));

            // Builds an observable of delivery items from one view and a set of property paths:
            // street, house and building reached through the address, plus date-time and courier.
            Func<ReadOnlyFilterCollection<IDeliveryInfoModel>, IObservable<IDeliveryInfoModel>> beforeSendDeliveryPropertyObserverCreate =
                collection =>
                {
                    // The address path is a prefix; Combine appends an AddressModel property so
                    // fields nested inside the address are tracked, not only the address reference
                    // itself.
                    var addressPath = ObjectPath.CreatePath(DeliveryInfoModel.AddressProperty);
                    return CollectionItemsPathObservable<IDeliveryInfoModel>.Create(collection, addressPath.Combine(AddressModel.StreetProperty),
                        addressPath.Combine(AddressModel.StreetProperty),
                        addressPath.Combine(AddressModel.HouseProperty),
                        addressPath.Combine(AddressModel.BuildingProperty),
                        DeliveryInfoModel.DateTimeProperty,
                        DeliveryInfoModel.CourierProperty);
                };
            // Merge interleaves both sources into one stream covering time-to-cook and
            // cooking-or-waiting deliveries; nothing is subscribed until a caller subscribes to
            // the property.
            beforeSendDeliveriesPropertyObserver = Observable.Merge(
                beforeSendDeliveryPropertyObserverCreate(timeToCookDeliveries),
                beforeSendDeliveryPropertyObserverCreate(deliveriesInCookingOrWaitingStatuses));
        }

        /// <summary>
        /// Exposed as the concrete filter type, while the other views are returned as
        /// IReadOnlyObservableCollection.
        /// </summary>
        public ReadOnlyFilterCollection<IDeliveryInfoModel> TimeToCookDeliveries
        {
            get { return timeToCookDeliveries; }
        }

        public IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveriesInCookingOrWaitingStatuses
        {
            get { return deliveriesInCookingOrWaitingStatuses; }
        }

        public IReadOnlyObservableCollection<IDeliveryInfoModel> OnWayDeliveries
        {
            get { return onWayDeliveries; }
        }

        public IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveredDeliveries
        {
            get { return deliveredDeliveries; }
        }

        public IReadOnlyObservableCollection<IDeliveryInfoModel> ClosedOrCancelledDeliveries
        {
            get { return closedOrCancelledClosedOrCancelledDeliveries; }
        }

        public IObservable<IDeliveryInfoModel> BeforeSendDeliveriesPropertyObserver
        {
            get { return beforeSendDeliveriesPropertyObserver; }
        }

        /// <summary>
        /// Есть ли у курьера ВИДИМЫЕ ему невыданные заказы
        /// </summary>
        public bool HasCourierNotSentDeliveries([NotNull] IUser courier)
        {
            if (courier == null)
                throw new ArgumentNullException(nameof(courier));

            // Deliveries without a courier or without a user are skipped by the null checks; the
            // user is compared with == here, whereas the later courier queries call Equals.
            return allDeliveries.Any(d => d.Courier?.User != null && d.Courier.User == courier &&
                                          d.Status.In(DeliveryStatus.New, DeliveryStatus.New, DeliveryStatus.New));
        }

        /// <summary>
        /// Predicate for the time-to-cook view. Example: a courier delivery in New with order
        /// status WaitingTimeToCook passes only when the print time option is AUTOMATICALLY and
        /// ForbidAutoServicePrintIfNoFreeCouriers is on; turning either setting off removes it from
        /// the view once settingsObserver fires.
        /// </summary>
        private bool IsTimeToCookDeliveryAndAllSettingsValidForDistribution(IDeliveryInfoModel deliveryModel)
        {
            if (deliveryModel == null)
                throw new ArgumentNullException(nameof(deliveryModel));

            var isValidStatus = !deliveryModel.IsSelfService && deliveryModel.Status == DeliveryStatus.New &&
                                deliveryModel.DeliveryOrderStatus.In(DeliveryOrderStatus.TimeToCook, DeliveryOrderStatus.WaitingTimeToCook);
            // Read from Services.Config on every call, so the view only notices a settings change
            // when settingsObserver triggers re-evaluation.
            var distributionSettingsIsValid = Services.Config.DeliverySettings.DeliveryServicePrintTimeOption == DeliveryServicePrintTimeOption.AUTOMATICALLY &&
                                              Services.Config.LogisticsSettings.ForbidAutoServicePrintIfNoFreeCouriers;
            return isValidStatus && distributionSettingsIsValid;
        }

        /// <summary>
        /// Used by the cooking-or-waiting view together with its self-service exclusion, and also
        /// public for callers.
        /// </summary>
        public bool IsInCookingStatesOrWaitingDelivery(IDeliveryInfoModel deliveryModel)
        {
            if (deliveryModel == null)
            {
                throw new ArgumentNullException(nameof(deliveryModel));
            }

            // Because && binds tighter than ||, the result is true for any delivery in New status
            // whatever its order status; for example, New with TimeToCook also passes.
            return deliveryModel.Status == DeliveryStatus.New
                && deliveryModel.DeliveryOrderStatus.In(DeliveryOrderStatus.CookingStarted, DeliveryOrderStatus.CookingCompleted, DeliveryOrderStatus.Packed)
                || deliveryModel.Status == DeliveryStatus.New; // Метод применяется для фильтрации доставок, которые ожидают готовки.
        }

        /// <summary>
        /// Deferred query, evaluated when enumerated, so it reflects allDeliveries at that moment;
        /// it reads BaseOrder.Delivery.SourceId on every item it scans.
        /// </summary>
        public IEnumerable<IDeliveryInfoModel> GetSplitDeliveriesBySourceId(Guid sourceId)
        {
            return allDeliveries.Where(d => d.BaseOrder.Delivery.SourceId == sourceId);
        }

        /// <summary>
        /// Если у курьера имеются доставленные доставки и отсутствуют доставки в пути - возвращает true.
        /// </summary>
        public bool IsCourierComeBack([NotNull] IUser courier)
        {
            if (courier == null)
                throw new ArgumentNullException(nameof(courier));

            // Materialised once so the two Any checks below scan only this courier's deliveries
            // rather than the whole set twice.
            var courierAllDeliveries = allDeliveries.Where(d => d.Courier?.User != null && courier.Equals(d.Courier.User)).ToList();
            var anyDeliveredDeliveries = courierAllDeliveries.Any(d => d.Status == DeliveryStatus.Delivered);
            var anyOnWayDeliveries = courierAllDeliveries.Any(d => d.Status == DeliveryStatus.OnWay);
            // Example: one Delivered and none OnWay gives true; adding one OnWay gives false; a
            // courier with no Delivered items gives false.
            return anyDeliveredDeliveries && !anyOnWayDeliveries;
        }

        /// <summary>
        /// Returns the courier's delivered delivery with the greatest ActualTime; OrderBy is
        /// stable, so on equal times Last picks the one later in source order. Last throws
        /// InvalidOperationException when the courier has no delivered deliveries.
        /// </summary>
        public IDeliveryInfoModel GetLastDeliveredDeliveryByCourier([NotNull] IUser courier)
        {
            return allDeliveries.Where(d => d.Courier?.User != null && courier.Equals(d.Courier.User) && d.Status == DeliveryStatus.Delivered).OrderBy(d => d.ActualTime).Last();
        }
    }
}
