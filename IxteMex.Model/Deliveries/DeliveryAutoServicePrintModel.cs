/*
 * Maintains the live list of deliveries whose cooking may start, filtered from the caller's
 * collection by CalculateCanStartOrderCooking. One subject is fed by both the minute clock and
 * delivery-settings change notifications, so either one re-runs the filter, as do changes of the
 * listed delivery properties. Self-service orders pass as soon as their status allows. Courier
 * deliveries can be held back while their assigned courier is still out on another delivery that
 * will not end before cooking would finish.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Model.Deliveries
{
    public sealed class DeliveryAutoServicePrintModel : DisposableModelBase<DeliveryAutoServicePrintModel>, IDeliveryAutoServicePrintModel
    {
        public DeliveryAutoServicePrintModel(ObservableCollection<IDeliveryInfoModel> allDeliveries)
        {
            if (allDeliveries == null) throw new ArgumentNullException("allDeliveries");

            settingsAndMinuteObserver = AddDisposable(new Subject<Unit>());
            AddDisposable(ModelFactory.CurrentTime.MinuteNotifications.Subscribe(_ => settingsAndMinuteObserver.OnNext(Unit.Default)));
            // Settings changes go into the same subject, so a change of delivery settings re-runs
            // the predicate without waiting for the next minute tick.
            AddDisposable(UiServerEntityChanged<Brarovo.CashServer.Services.Data.IDeliverySettings>.UiDispatcherObservable.Subscribe(
                    _ => settingsAndMinuteObserver.OnNext(Unit.Default)));
            timeToCookDeliveries = ReadOnlyFilterCollection<IDeliveryInfoModel>.Create(allDeliveries,
                // проверка таймера не помогает, потому что, когда заказ меняет статус, таймер возможно еще не прошел
                // проверка, на состояние курьера здесь тоже не помогает, потому что не проф. обновляется оболочка данных о курьере
                // также надо обработать ситу, когда заказ готовится, но уже нужно выдать курьеру, в SendDelivery происходит необходимая проверка таймеров готовки и прибытия курьера
                d => !d.InBatchUpdate && CalculateCanStartOrderCooking(d), settingsAndMinuteObserver,
                DeliveryInfoModel.DeliveryOrderStatusProperty,
                DeliveryInfoModel.InBatchUpdateProperty,
                DeliveryInfoModel.HasProblemProperty,
                DeliveryInfoModel.CourierProperty,
                DeliveryInfoModel.IsCourierSelectedManuallyProperty);
        }

        public IReadOnlyObservableCollection<IDeliveryInfoModel> TimeToCookDeliveries => timeToCookDeliveries;

        private static bool CalculateCanStartOrderCooking(IDeliveryInfoModel deliveryInfoModel)
        {
            if (deliveryInfoModel == null) throw new ArgumentNullException("deliveryInfoModel");
            // Only Unconfirmed or TimeToCook orders with no problem flag and with order info
            // loaded can qualify at all.
            if(deliveryInfoModel.DeliveryOrderStatus.NotIn(DeliveryOrderStatus.Unconfirmed, DeliveryOrderStatus.TimeToCook) || deliveryInfoModel.HasProblem || deliveryInfoModel.OrderInfo == null) return false;
            if(deliveryInfoModel.IsSelfService) return true; // самовывоз всегда можно готовить, не ждем стояния в очереди курьером

            // The courier-return check applies only when the setting that forbids auto service
            // print without free couriers is on and delivery logistics is enabled. Otherwise every
            // remaining order qualifies.
            if (Services.Config.LogisticsSettings.ForbidAutoServicePrintIfNoFreeCouriers && Services.DeliveryLogistics.IsEnabled)
            {
                // While the check is active, an order with no courier assigned waits.
                if (deliveryInfoModel.Courier == null) return false;
                // SingleOrDefault throws if more than one come-back record matches the courier. If
                // there is no record, the courier is treated as free and the order qualifies.
                var courierComeBackTime = Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.IEstimatedCourierComeBackTime>(
                    t => deliveryInfoModel.Courier?.User != null && t.CourierId == deliveryInfoModel.Courier.User.Id)
                    .SingleOrDefault();
                if (courierComeBackTime != null)
                {
                    var delivery = Services.FrontEntities.GetAll<IDeliveryOrderEntity>(order => order.Delivery.Id == courierComeBackTime.DeliveryId)
                        .Select(order => order.Delivery)
                        .SingleOrDefault();
                    // The come-back time counts only while the delivery it belongs to is OnWay.
                    // For any other status, or if that delivery is not found, the order qualifies.
                    if (delivery != null && delivery.Status == Brarovo.CashServer.Services.Data.DeliveryStatus.OnWay)
                    {
                        var estimatedServicePrintTime = deliveryInfoModel.BaseOrder.GetEstimatedCookingCompletedTime(false);
                        if (estimatedServicePrintTime == null) return false;
                        // Cooking may start only if the courier is back no later than cooking
                        // would finish. A come-back at 12:40 with completion at 12:30 gives +10
                        // min and false, while completion at 12:45 gives -5 min and true.
                        var deliveryTimeSpan = courierComeBackTime.ComeBackTime - estimatedServicePrintTime;
                        return deliveryTimeSpan <= TimeSpan.Zero;
                    }
                }
            }
            return true;
        }

        private readonly ReadOnlyFilterCollection<IDeliveryInfoModel> timeToCookDeliveries;
        private readonly Subject<Unit> settingsAndMinuteObserver;
    }
}
