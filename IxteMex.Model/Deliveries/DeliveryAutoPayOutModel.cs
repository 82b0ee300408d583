/*
 * Keeps two live subsets of a shared delivery list for courier cash handling: deliveries on the
 * way whose own courier has no recorded debt (pay-out candidates), and delivered ones whose
 * courier still owes money (pay-in candidates). Each subset is a filter over the caller's
 * collection with its own static predicate. Both filters are re-evaluated when the listed delivery
 * properties change and on a once-a-minute tick relayed through a shared subject. The subject, the
 * minute subscription and both filters are registered with AddDisposable, so disposing the model
 * releases them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Data;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Localization;

namespace IxteMex.Model.Deliveries
{
    public sealed class DeliveryAutoPayOutModel : DisposableModelBase<DeliveryAutoPayOutModel>, IDeliveryAutoPayOutModel
    {
        public DeliveryAutoPayOutModel(ObservableCollection<IDeliveryInfoModel> allDeliveries)
        {
            if (allDeliveries == null) throw new ArgumentNullException("allDeliveries");

            // САМОВЫВОЗ ПОКА БУДЕТ ЗДЕСЬ. ОНО ПОТОМ ОТФИЛЬТРУЕТСЯ
            minuteObserver = AddDisposable(new Subject<Unit>());
            // Relaying the minute feed through one local subject lets both filters share a single
            // trigger. It also gives a periodic re-check of the configuration values the
            // predicates read, which are not among the watched delivery properties.
            AddDisposable(ModelFactory.CurrentTime.MinuteNotifications.Subscribe(_ => minuteObserver.OnNext(Unit.Default)));
            // A delivery in the middle of a batch update is excluded before the predicate runs, so
            // it is not evaluated while its fields may be only partly applied.
            deliveriesToMakePayOut = AddDisposable(ReadOnlyFilterCollection<IDeliveryInfoModel>.Create(allDeliveries,
                d => !d.InBatchUpdate && CalculateNeedToPayOut(d), minuteObserver,
                DeliveryInfoModel.DeliveryOrderStatusProperty,
                DeliveryInfoModel.InBatchUpdateProperty,
                DeliveryInfoModel.CourierDebtSumProperty,
                DeliveryInfoModel.CourierProperty));

            deliveriesToMakePayIn = AddDisposable(ReadOnlyFilterCollection<IDeliveryInfoModel>.Create(allDeliveries,
                d => !d.InBatchUpdate && CalculateNeedToPayIn(d), minuteObserver,
                DeliveryInfoModel.DeliveryOrderStatusProperty,
                DeliveryInfoModel.InBatchUpdateProperty,
                DeliveryInfoModel.CourierDebtSumProperty,
                DeliveryInfoModel.CourierProperty));
        }

        public IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveriesToMakePayOut => deliveriesToMakePayOut;
        public IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveriesToMakePayIn => deliveriesToMakePayIn;

        /// <summary>
        /// Pay-out candidate only if every check passes, in this order: the group has at least one
        /// point of sale, courier debt is allowed, the order is not self-service, its delivery
        /// status is OnWay, the courier is not external, and CourierDebtSum is exactly zero. For
        /// example, an on-way order with debt 0 gives true, and once a debt of 150 is recorded it
        /// drops out.
        /// </summary>
        private static bool CalculateNeedToPayOut(IDeliveryInfoModel deliveryInfoModel)
        {
            if (deliveryInfoModel == null) throw new ArgumentNullException("deliveryInfoModel");
            if (!Services.Config.Group.Current.PointsOfSale.Any()) return false;
            if (!Services.Config.CafeSetup.Instance.WaiterDebtSettings.IsCourierDebtAllowed) return false;
            if (deliveryInfoModel.IsSelfService) return false;
            if (deliveryInfoModel.BaseOrder.Delivery.Status != DeliveryStatus.OnWay) return false;
            if (deliveryInfoModel.Courier.IsExternalCourier) return false;
            if (deliveryInfoModel.CourierDebtSum != decimal.Zero) return false;
            return true;
        }

        /// <summary>
        /// Mirror of CalculateNeedToPayOut with the status changed to Delivered and the debt test
        /// inverted. A delivered order whose courier still owes 150 is listed, and it leaves the
        /// list once the debt returns to zero.
        /// </summary>
        private static bool CalculateNeedToPayIn(IDeliveryInfoModel deliveryInfoModel)
        {
            if (deliveryInfoModel == null) throw new ArgumentNullException("deliveryInfoModel");
            if(!Services.Config.Group.Current.PointsOfSale.Any()) return false;
            if (!Services.Config.CafeSetup.Instance.WaiterDebtSettings.IsCourierDebtAllowed) return false;
            if(deliveryInfoModel.IsSelfService) return false;
            if(deliveryInfoModel.BaseOrder.Delivery.Status != DeliveryStatus.Delivered) return false;
            if(deliveryInfoModel.Courier.IsExternalCourier) return false;
            if(deliveryInfoModel.CourierDebtSum == decimal.Zero) return false;
            return true;
        }

        private readonly ReadOnlyFilterCollection<IDeliveryInfoModel> deliveriesToMakePayOut;
        private readonly ReadOnlyFilterCollection<IDeliveryInfoModel> deliveriesToMakePayIn;
        private readonly Subject<Unit> minuteObserver;
    }
}
