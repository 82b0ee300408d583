/*
 * Fields and constructors for an order-edit controller whose behaviour is delegated to a per-mode
 * state object picked from the order's current mode. The order constructor starts a telemetry
 * activity and wires event streams: a one-second clock merged with on-demand ticks drives
 * time-dependent changes, and, when extension handlers exist, barcode and card input. It also
 * registers this controller's external-edit entry point. Every subscription is passed to
 * AddDisposable so it is released with the controller. The delivery constructor chains to the same
 * private constructor with the delivery's order and then keeps the delivery.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Model;
using Brarovo.Telemetry;

namespace IxteMex.Controllers
{
    partial class OrderEditController : ControllerWithLocks, IOrderEditController
    {
        #region virtual states

        /// <summary>
        /// Starts as SingleSelection.
        /// </summary>
        private OrderEditMode orderEditModeBeforeStopListEditing = OrderEditMode.SingleSelection;
        /// <summary>
        /// CurrentState creates each of these three state objects on first use for its mode and
        /// reuses it afterwards.
        /// </summary>
        private StateOrderEditControllerBase singleSelectionState;
        private StateOrderEditControllerBase multipleSelectionState;
        private StateOrderEditControllerBase stopListEditState;

        private readonly IOrderModel order;
        private IUser lastDecreasedAuthUser;
        private readonly IDeliveryModel delivery;
        private readonly IInputObservable inputEvents;
        /// <summary>
        /// Timer updates are suspended while this holds a suspension that is not yet disposed.
        /// </summary>
        private RefCountDisposable timerUpdatesSuspension;
        /// <summary>
        /// External order edits are allowed unless this holds a suspension that is not yet
        /// disposed; scans and add-on edits are checked against this field.
        /// </summary>
        private RefCountDisposable externalOrderEditSuspension;
        private readonly Subject<Unit> immediatelyCheckTimeDependentChanges;
        /// <summary>
        /// Each entry pairs a deferred edit function with a TaskCompletionSource, so a caller can
        /// await the completion of its own queued edit.
        /// </summary>
        private Queue<(Func<IBaseOrderEntity, ILockedObjectsToken, Action<string>, IScreenToNavigate> func, TaskCompletionSource<Unit> tcs)> delayedExternalOrderEditCalls;
        private CountingHashSet<Guid> delayedItemsPrintingSuspension;

        private IOrderOperationsController OrderOperationsController { get; }
        private static IAllOrdersModel AllOrders => ModelFactory.AllOrders;
        protected IMenuModel Menu { get; }
        public IProductSearchModel ProductSearch { get; }
        public IBarcodeProductSearchController BarcodeProductSearchController { get; }

        /// <summary>
        /// A switch on order.Mode yields the matching state. Switching the order from
        /// SingleSelection to MultipleSelection and back returns the same two instances instead of
        /// building new ones.
        /// </summary>
        private StateOrderEditControllerBase CurrentState
        {
            get
            {
                switch (order.Mode)
                {
                    case OrderEditMode.SingleSelection:
                        return singleSelectionState ??
                               (singleSelectionState = new StateSelectionModeSingle(this));
                    case OrderEditMode.MultipleSelection:
                        return multipleSelectionState ??
                               (multipleSelectionState = new StateSelectionModeMultiple(this));
                    case OrderEditMode.StopListEdit:
                        return stopListEditState ?? (stopListEditState = new StateStopListEdit(this));
                    default:
                        // Any mode other than the three handled ones is rejected.
                        throw new InvalidOperationException();
                }
            }
        }

        public BrarovoActivity Activity { get; }

        public OrderEditController(
            IMenuModel menu,
            IOrderModel order,
            IProductSearchModel productSearch,
            ILockedObjectsToken token,
            IInputObservable inputEvents)
            : this(menu, token, order, productSearch, inputEvents)
        {
            // TryStartActivity may return null, so the tag calls below use the null-conditional
            // operator.
            Activity = BrarovoActivity.TryStartActivity("brarovo.edit_order", true);
            Activity?.SetTag("code.function", "OrderEditController");
            Activity?.SetTag("brarovo.component", "order");

            Events.CookedProductServing += OnCookedProductServing;

            // Сабжектом управляем мы, поэтому на автоматический AddDisposable не полагаемся, явно добавляем
            AddDisposable(immediatelyCheckTimeDependentChanges = new Subject<Unit>());
            // Merging lets a push on immediatelyCheckTimeDependentChanges trigger a check at once,
            // stamped with the current time, instead of waiting up to a second for the next clock
            // tick.
            AddDisposable(ModelFactoryBase.Instance.CurrentTime.OneSecondNotifications.Merge(
                    immediatelyCheckTimeDependentChanges.Select(_ => ModelFactoryBase.Instance.CurrentTime.CurrentTime))
                .Where(_ => !Disposed && !UpdatesByTimerSuspended)
                .Where(_ => order.State != TableServiceState.BillPrinted)
                .Subscribe(DoTimeDependedChanges));

            // Custom barcode scans are subscribed only when an extension handler exists, and are
            // ignored while external order edits are suspended.
            if (Services.ApiExtensions.Notifications.HasOrderEditBarcodeScannedHandlers)
            {
                AddDisposable(inputEvents.CustomBarcodeScanned
                    .Where(_ => !Disposed && !ExternalOrderEditSuspended)
                    .Subscribe(ProcessCustomBarcode));
            }

            if (Services.ApiExtensions.Notifications.HasOrderEditCardSlidedHandlers)
            {
                AddDisposable(inputEvents.SubscribeToCardRolled(ProcessGenericCard, "general", 1000));
            }

            // TryExternalOrderEdit becomes the current order-edit handler. AddDisposable undoes
            // the registration when the controller is disposed.
            AddDisposable(Services.ApiExtensions.ScreenHandlers.RegisterCurrentOrderEditHandler(TryExternalOrderEdit));
        }

        /// <summary>
        /// Контроллер редактирования доставки. Включает редактирование состава доставки
        /// </summary>
        public OrderEditController(
            IMenuModel menu,
            IDeliveryModel delivery,
            IProductSearchModel productSearch,
            ILockedObjectsToken token,
            IInputObservable inputEvents)
            : this(menu, token, delivery.Order, productSearch, inputEvents)
        {
            // This check runs after the chained constructor, which has already received
            // delivery.Order. A delivery without an order is rejected with an ArgumentException
            // naming the delivery parameter.
            if (delivery.Order == null)
            {
                throw new ArgumentException(@"delivery.Order cannot be null", nameof(delivery));
            }
            this.delivery = delivery;
        }

        #endregion
    }
}
