/*
 * Represents one cooked product of an order as a read-only WPF dependency-object model built from
 * an order item. The constructor copies the item's id and name once, loads its changing fields
 * through UpdateFields, then starts the shared tracker. Later calls to UpdateFields refresh state,
 * cooking times and order. The tracker derives IsDead from State, CookingFinishTime and a periodic
 * current-time signal.
 */
using System;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.UI.ObservableCollections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

namespace IxteMex.Model {
    internal sealed class CookedProductModel : DisposableModelBase<CookedProductModel>, ICookedProductModel {
        #region Dependencies

        /// <summary>
        /// Shared by all instances and built once in the static constructor; each instance attaches
        /// to it through StartTracking.
        /// </summary>
        private static readonly DependenciesTracker<CookedProductModel> Tracker;

        /// <summary>
        /// Copied once in the constructor; UpdateFields never changes this or the name.
        /// </summary>
        private readonly Guid orderItemId;
        [NotNull]
        private readonly string name;

        #region Model Properties

        /// <summary>
        /// Default false; no setter exists, so only the tracker writes this value.
        /// </summary>
        private static readonly DependencyPropertyKey IsDeadPropertyKey = RegisterReadOnly((CookedProductModel o) => o.IsDead, false);
        public static readonly DependencyProperty IsDeadProperty = IsDeadPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey OrderPropertyKey = RegisterReadOnly((CookedProductModel o) => o.Order);
        [NotNull]
        public static readonly DependencyProperty OrderProperty = OrderPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey StatePropertyKey = RegisterReadOnly((CookedProductModel o) => o.State, default(OrderProductState));
        public static readonly DependencyProperty StateProperty = StatePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CookingStartTimePropertyKey = RegisterReadOnly((CookedProductModel o) => o.CookingStartTime);
        public static readonly DependencyProperty CookingStartTimeProperty = CookingStartTimePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CookingFinishTimePropertyKey = RegisterReadOnly((CookedProductModel o) => o.CookingFinishTime);
        public static readonly DependencyProperty CookingFinishTimeProperty = CookingFinishTimePropertyKey.DependencyProperty;

        #endregion Model Properties

        static CookedProductModel() {
            // IsDead is recalculated when State or CookingFinishTime changes, and also when the
            // current time's FiveSecondsElapsed property changes. The time source matters because
            // the dead test depends on elapsed time even when no property of this model changes.
            Tracker = new DependenciesTracker<CookedProductModel>()
                .AddDependency(IsDeadPropertyKey, (CookedProductModel m) => m.CalculateIsDead(),
                   StateProperty,
                   CookingFinishTimeProperty,
                   ObjectPath.Create<CookedProductModel>(_ => ModelFactory.CurrentTime).Combine(CurrentTimeModel.FiveSecondsElapsedProperty)
               );
        }

        /// <summary>
        /// Returns false unless cooking is completed and a finish time is known; otherwise compares
        /// the time elapsed since finishing with the dead duration.
        /// </summary>
        private bool CalculateIsDead() {
            if (State != OrderProductState.CookingCompleted || !CookingFinishTime.HasValue) {
                return false;
            }

            // Uses local time and >=, so the product is dead exactly at the duration. For example,
            // with a 5-minute duration it is not dead after 4 minutes and is dead at 5 minutes.
            return DateTime.Now - CookingFinishTime.Value >= CommonConstants.CookedProductDeadDuration;
        }

        #endregion Dependencies

        public CookedProductModel([NotNull] IOrderInfoItem orderItem) {
            if (orderItem == null) {
                throw new ArgumentNullException(nameof(orderItem));
            }

            orderItemId = orderItem.Id;
            name = orderItem.Name;
            UpdateFields(orderItem);

            // Runs after the fields are filled, so the first IsDead calculation sees real State
            // and CookingFinishTime values.
            StartTracking(Tracker);
        }

        /// <summary>
        /// Обновляет значения полей в модели, полученные из <paramref name="orderItem" />
        /// </summary>
        public void UpdateFields([NotNull] IOrderInfoItem orderItem) {
            // Once tracking has started, State and CookingFinishTime changes made here can each
            // trigger an IsDead recalculation.
            State = orderItem.State;
            CookingStartTime = orderItem.CookingStartTime;
            CookingFinishTime = orderItem.CookingFinishTime;
            Order = orderItem.Order;
        }

        public Guid OrderItemId => orderItemId;

        public string Name => name;

        public bool IsDead {
            get { return (bool)GetValue(IsDeadProperty); }
        }

        [NotNull]
        public IOpenedOrderInfoModel Order {
            get { return (IOpenedOrderInfoModel)GetValue(OrderProperty); }
            private set { SetValue(OrderPropertyKey, value); }
        }

        public OrderProductState State {
            get { return (OrderProductState)GetValue(StateProperty); }
            private set { SetValue(StatePropertyKey, value); }
        }

        public DateTime? CookingStartTime {
            get { return (DateTime?)GetValue(CookingStartTimeProperty); }
            private set { SetValue(CookingStartTimePropertyKey, value); }
        }

        public DateTime? CookingFinishTime {
            get { return (DateTime?)GetValue(CookingFinishTimeProperty); }
            private set { SetValue(CookingFinishTimePropertyKey, value); }
        }
    }
}
