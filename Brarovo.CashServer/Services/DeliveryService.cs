/*
 * Runs the delivery side of an order: it creates delivery orders, assigns couriers across split
 * deliveries, settles courier debt through cash sessions, checks delivery restrictions, adds
 * auto-addition and delivery-cost items, prints bills and keeps external courier rides in step
 * with the order. Most public methods take an order builder, change it in place, and leave the
 * saving to the caller; CreateDelivery, PrintServiceCheque and UpdateCourierOnSplitDeliveries save
 * or lock through the front entity store themselves. The restriction check takes one of two paths:
 * a web provider when one is registered, otherwise the common restriction service, whose request
 * hash lets a repeated check be skipped. The processing-status arrays are built by Init and
 * rebuilt on every cafe setup change, so Init must run before they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using log4net;
using log4net.Core;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.EntityBuilders.Deliveries;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Common.Interfaces;
using Brarovo.Common.Services;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Src;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

using TimeStamp = Brarovo.Framework.Src.TimeStamp;
using IDelivery = Brarovo.CashServer.Services.Data.IDelivery;
using IAutoAdditionSettings = Brarovo.CashServer.Services.Data.IAutoAdditionSettings;
using IDeliveryRestrictions = Brarovo.Common.Services.DeliveryServices.Restrictions.IDeliveryRestrictions;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using Address = Brarovo.CashServer.Services.Data.Address;
using CourierWorkload = Brarovo.CashServer.Data.Entities.CashServerEntities.CourierWorkload;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class DeliveryService : ServiceBase, IDeliveryService, IInitable
    {
        /// <summary>
        /// Used only by the two courier pay methods: when the calling thread has dispatcher access,
        /// the payment runs with message pumping instead of being called directly.
        /// </summary>
        private IMainThreadDispatcher mainThreadDispatcher;

        /// <summary>
        /// Fed by NotifyNonSavedDeliveryOrderRemoved and exposed as NonSavedDeliveryOrderRemoved. A
        /// plain Subject keeps no history, so a subscriber only sees removals pushed after it
        /// subscribed.
        /// </summary>
        private readonly ISubject<IDeliveryOrder> nonSavedDeliveryOrderRemoved;

        /// <summary>
        /// The service provider goes to ServiceBase. The three ProcessingStatusesFor* arrays stay
        /// null until Init runs.
        /// </summary>
        public DeliveryService(IMainThreadDispatcher mainThreadDispatcher, IServiceProvider serviceProvider) : base(serviceProvider)
        {
            this.mainThreadDispatcher = mainThreadDispatcher;
            nonSavedDeliveryOrderRemoved = new Subject<IDeliveryOrder>();
        }

        public void Init()
        {
            // Builds the stages from the current setting first, so the arrays are filled even if
            // no setup change ever arrives.
            InitProcessingStatusStages(Services.Config.PackedStatusOnCookingEnabled);
            // Every later ICafeSetup change is reduced to its packed-on-cooking flag, and the
            // three stage arrays are rebuilt from it. The subscription handle is not kept.
            ServerEntityChanged<ICafeSetup>.Observable
                .Select(e => e.Entity.RestaurantKitchenSettings.PackedStatusOnCookingEnabled)
                .Subscribe(InitProcessingStatusStages);
        }

        #region IDeliveryService

        public Data.LockInfo.ILockHolder<IDeliveryOrderEntity> CreateDelivery(DateTime createTime, DateTime deliverDateTime, IUser deliveryOperator, IOrderType predefinedOrderType = null, int? predefinedNumber = null, Guid? predefinedOrderId = null, Guid? predefinedDeliveryId = null)
        {
            // A null order type is allowed and is replaced further down by the default delivery
            // type. A supplied type whose service type is Common is rejected.
            if (predefinedOrderType != null && predefinedOrderType.OrderServiceType == OrderServiceTypes.Common)
            {
                throw new ArgumentException(@"Order service type of order type cannot be 'Common'.", nameof(predefinedOrderType));
            }

            // A caller-supplied number wins. Otherwise the next number comes from the main cash.
            // When that call fails to connect, TryGetOrderNumber switches to offline and returns
            // null, and the method hands back a failed lock instead of throwing.
            var orderNumber = predefinedNumber ?? TryGetOrderNumber();
            if (!orderNumber.HasValue)
            {
                return LockableExtensions.GetFailedLock<IDeliveryOrderEntity>();
            }

            // True only when the settings allow self-service alone. It only picks which default
            // delivery order type is used when none was passed in.
            var isSelfService = Services.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.SELF_SERVICE_ONLY;
            // Table, section and default price category all come from the default table, so a new
            // delivery always starts in that table's section.
            var defaultTable = Services.Orders.GetDefaultTable();
            var defaultSection = defaultTable.GetSection();

            // OpenTime is the current clock time, but PricingTime is the requested delivery time,
            // so prices are looked up for when the order will be delivered. The order and delivery
            // ids fall back to new GUIDs independently of each other.
            var builder = new DeliveryOrderBuilder(predefinedOrderId ?? Guid.NewGuid())
            {
                Status = OrderStatus.NEW,
                OpenTime = DateTime.Now,
                RestaurantSection = defaultSection,
                Tables = new TablesList(defaultTable),
                Number = orderNumber.Value,
                OrderType = predefinedOrderType ?? Services.Orders.GetDefaultDeliveryOrderType(isSelfService),
                DefaultPriceCategory = defaultSection.DefaultPriceCategory,
                Discounts = Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.DiscountsContainer.CreateInstance(),
                PricingTime = deliverDateTime,
                Delivery = CreateDeliveryInstance(predefinedDeliveryId ?? Guid.NewGuid(), createTime, deliverDateTime, deliveryOperator)
            };

            // The builder is turned into a base order and locked. The caller gets the lock holder,
            // not a saved entity.
            return ((IDeliveryOrderBuilder)builder).ToBaseOrder().GetNewLockSilent<IDeliveryOrderEntity>();
        }

        /// <summary>
        /// Создаёт экземпляр доставки. Предзаполняет часть свойств. Не добавляет в хранилище.
        /// </summary>
        private static IDelivery CreateDeliveryInstance(Guid id, DateTime createTime, DateTime deliverTime, IUser deliveryOperator)
        {
            // A missing confirmation settings singleton is treated the same as confirmation being
            // switched off.
            var confirmation = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
            var isConfirmationEnabled = confirmation != null && confirmation.IsConfirmationEnabled;

            // With confirmation on, the delivery starts Unconfirmed with no ConfirmTime. With it
            // off, the delivery starts New and counts as confirmed at createTime; for example,
            // created at 10:00 means ConfirmTime is 10:00. The address starts null and must be set
            // later.
            var builder = new global::Brarovo.CashServer.Data.Entities.CashServerEntities.Delivery(id)
            {
                CreateTime = createTime,
                DeliverTime = deliverTime,
                Status = isConfirmationEnabled ? DeliveryStatus.Unconfirmed : DeliveryStatus.New,
                ConfirmTime = !isConfirmationEnabled ? createTime : default(DateTime?),
                DeliveryOperator = deliveryOperator,
                Address = null
            };
            return builder;
        }

        public IEnumerable<IDeliveryOrderEntity> GetSplitDeliveryOrders(IDeliveryOrderEntity order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // Deliveries split from one source share its SourceId. An unsplit delivery (null
            // SourceId) yields just itself. A split one yields every front delivery order with the
            // same SourceId, the given order included. The filter here is only on SourceId;
            // callers drop deleted orders themselves.
            return order.Delivery.SourceId == null
                ? order.AsSequence()
                : Services.FrontEntities.GetAll<IDeliveryOrderEntity>(o => o.Delivery.SourceId == order.Delivery.SourceId);
        }

        public void PrintServiceCheque(IDeliveryOrderBuilder orderBuilder, List<IRootOrderItemBuilder> items, Data.LockInfo.ILockedObjectsToken token, IUser user = null)
        {
            // The builder, items and lock token are all required. An empty item list is rejected
            // as an argument error.
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }

            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            if (items.Count == 0)
            {
                throw new ArgumentException(@"Items collection is empty.");
            }

            // Only a New delivery can be service-printed; Unconfirmed and later statuses throw.
            if (orderBuilder.Delivery.Status != DeliveryStatus.New)
            {
                throw new InvalidOperationException("Can not service print delivery that is not new.");
            }

            // Items must be either all printed or all unprinted. For example, [printed, printed]
            // and [unprinted, unprinted] pass, but [printed, unprinted] throws.
            if (items.Any(p => p.PrintTime.HasValue))
            {
                if (items.Any(p => !p.PrintTime.HasValue))
                {
                    throw new InvalidOperationException("Items with different state cannot be printed together.");
                }
            }

            var permissionChecker = new ServicePermissionChecker();
            // CheckAndPrint runs with a fresh service permission checker and the caller's token.
            // The result is inspected only for the Error type.
            var printResult = Services.Orders.CheckAndPrint(orderBuilder, items, permissionChecker, token, true, user);
            // A print error does not abort the method. The error text is appended to the existing
            // problem comment with a space, e.g. "No paper" + " " + "Printer offline" gives "No
            // paper Printer offline"; an empty old comment leaves just the new text after Trim.
            // The result is cut to 1000 characters with an ellipsis, and HasProblem is set.
            if (printResult.ResultType == ServicePrintResultType.Error)
            {
                var newProblemComment = (orderBuilder.Delivery.ProblemComment + " " + printResult.ErrorMessage).Trim();
                orderBuilder.Delivery.ProblemComment = newProblemComment.TrimWithEllipsis(1000);
                orderBuilder.Delivery.HasProblem = true;
            }

            // The order is saved under the token on success and on error alike, so the problem
            // mark persists.
            orderBuilder.ToBaseOrder().Save(token);
        }

        public string CalculateDeliveryCommentWithCourierComment(string deliveryComment, string courierComment, string oldCourierComment)
        {
            // Merges an external courier's comment into the delivery comment, using "| " as the
            // separator. The cases are tried in order. When the delivery comment is empty, the
            // courier comment is returned as it is, possibly null and with no 500-character cap.
            if (deliveryComment.IsNullOrEmpty())
            {
                return courierComment;
            }

            // The courier comment was cleared, and the old one is still in the text: every
            // occurrence of the old comment is removed, and one leading "| " is dropped. For
            // example, "Ring twice| Door 5" with old "Ring twice" becomes "Door 5".
            if (courierComment.IsNullOrEmpty() && !oldCourierComment.IsNullOrEmpty() && deliveryComment.Contains(oldCourierComment))
            {
                var newDeliveryComment = deliveryComment.Replace(oldCourierComment, string.Empty);
                if (newDeliveryComment.StartsWith("| "))
                {
                    newDeliveryComment = newDeliveryComment.Substring(2);
                }
                return newDeliveryComment;
            }

            // The old comment is replaced with the new one, which is non-empty here because the
            // empty case returned above. For example, "Ring twice| Door 5" with old "Ring twice"
            // and new "Knock" gives "Knock| Door 5", capped at 500 characters.
            if (!oldCourierComment.IsNullOrEmpty() && deliveryComment.Contains(oldCourierComment))
            {
                var newDeliveryComment = deliveryComment.Replace(oldCourierComment, courierComment);
                return newDeliveryComment.Length > 500 ? newDeliveryComment.Substring(0, 500) : newDeliveryComment;
            }

            // When no old comment was found and the new one is not in the text yet, the new
            // comment is prepended. For example, "Knock" and "Door 5" give "Knock| Door 5". Only
            // the first 500 characters are kept, so a long delivery comment loses its tail.
            if (!courierComment.IsNullOrEmpty() && !deliveryComment.Contains(courierComment))
            {
                var newDeliveryComment = courierComment + "| " + deliveryComment;
                return newDeliveryComment.Length > 500 ? newDeliveryComment.Substring(0, 500) : newDeliveryComment;
            }

            // Reached when there is no courier comment and nothing to remove, or when the courier
            // comment is already in the text.
            return deliveryComment;
        }

        /// <summary>
        /// Обновляет курьера всех разделённых доставок.
        /// </summary>
        /// <param name="order">Доставка, курьера которой меняем.</param>
        /// <param name="commonCourier">Курьер, которого надо проставить.</param>
        /// <param name="authUser">Пользователь, от имени которого происходит установка.</param>
        public void UpdateCourierOnSplitDeliveries(IDeliveryOrderBuilder order, ICourier commonCourier, IUser authUser, Data.LockInfo.ILockedObjectsToken token)
        {
            // The order builder, the courier and the token are required; authUser may be null here
            // and is only passed on for external couriers.
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (commonCourier == null)
            {
                throw new ArgumentNullException(nameof(commonCourier));
            }
            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            // Siblings are found from the stored entity with the builder's id, so the SourceId
            // used is the saved one, not any unsaved change in the builder.
            var deliveryOrders = GetSplitDeliveryOrders(Services.FrontEntities.Get<IDeliveryOrderEntity>(order.Id));

            //NOTE: Внимательнее с методом. Здесь происходит возврат builder, который используется дальше для сохранения.
            IDeliveryOrderBuilder[] SetExternalCourierProperties()
            {
                // Only live deliveries that are still before dispatch are taken. A delivery is
                // skipped only when both its service id and its courier name match the new
                // ones.
                return deliveryOrders
                    .Where(o =>
                        o.Status != OrderStatus.DELETED &&
                        o.Delivery.Status.In(DeliveryStatus.Unconfirmed, DeliveryStatus.New, DeliveryStatus.Waiting) &&
                        (o.Delivery.ExternalCourierServiceData?.Service.Id != commonCourier.ExternalCourier?.Service.Id ||
                        o.Delivery.ExternalCourierServiceData?.Courier?.Name != commonCourier.ExternalCourier?.Courier?.Name))
                    .Select(o => o.Id == order.Id ? order : o.CreateBuilder())
                    .ToArray();
            }

            //NOTE: Внимательнее с методом. Здесь происходит возврат builder, который используется дальше для сохранения.
            IDeliveryOrderBuilder[] SetCourier()
            {
                // Keeps live deliveries that are not yet dispatched and whose courier differs from
                // the target user. The delivery being edited reuses the caller's builder, so its
                // unsaved changes go into the same save; every sibling gets a fresh builder.
                return deliveryOrders
                    .Where(o =>
                        o.Status != OrderStatus.DELETED &&
                        o.Delivery.Status.In(DeliveryStatus.Unconfirmed, DeliveryStatus.New, DeliveryStatus.Waiting) &&
                        o.Delivery.Courier != commonCourier.User)
                    .Select(o => o.Id == order.Id ? order : o.CreateBuilder())
                    .ToArray();
            }

            // The courier kind picks both the filter and, in the loop below, what is written.
            var deliveryOrdersToSave = commonCourier.IsExternalCourier ? SetExternalCourierProperties() : SetCourier();

            // All chosen orders are saved through one batch saver bound to the caller's token, and
            // it is disposed when the loop ends.
            using (var baseOrderBuilderSaver = Services.FrontEntities.GetBatchSaver(token))
            {
                foreach (var o in deliveryOrdersToSave)
                {
                    if (commonCourier.IsExternalCourier)
                    {
                        // For an external courier, each order also gets its comment merged and its
                        // ride kept, created or cancelled, with the matching front events fired.
                        SetExternalCourierServiceData(o, commonCourier.ExternalCourier, authUser);
                    }
                    else
                    {
                        // For an internal courier, only the Courier field is set; any external
                        // courier data on the order is left as it is.
                        o.Delivery.Courier = commonCourier.User;
                    }
                    baseOrderBuilderSaver.Save(o.ToBaseOrder());
                }
            }
        }

        public IReadOnlyCollection<ICourierWorkload> GetCourierWorkload()
        {
            // Couriers are users with a personal session who hold the courier permission. Only
            // they appear in the result, even with zero deliveries.
            var couriers = Services.Users
                .GetAllPersonalSessionsUsers()
                .Where(u => u.Allowed(Permission.CAN_DELIVERY_COURIER))
                .ToList();

            // Counts each courier's deliveries on orders that are not deleted. Closed and
            // Cancelled deliveries are excluded, but Delivered ones still count. Deliveries whose
            // courier is not in the list above are ignored.
            var workload = Services.Orders
                .GetAllNotDeletedOrders<IDeliveryOrderEntity>()
                .Select((IDeliveryOrderEntity order) => order.Delivery)
                .Where((IDelivery d) => d.Status.NotIn(DeliveryStatus.Closed, DeliveryStatus.Cancelled) && d.Courier != null && couriers.Contains(d.Courier))
                .GroupBy((IDelivery d) => d.Courier)
                .Select(g => new
                {
                    Courier = g.Key,
                    DeliveriesCount = GetCourierDeliveriesCount(g)
                })
                .ToList();

            // A left outer join keeps every courier, and one without a workload entry gets 0. For
            // example, couriers A and B with A holding two deliveries gives [A: 2, B: 0].
            return couriers
                .LeftOuterJoin(
                    workload,
                    c => c,
                    c => c.Courier)
                .Select(p => (ICourierWorkload)new CourierWorkload(p.First, p.Second.HasValue ? p.Second.Value.DeliveriesCount : 0))
                .ToList();
        }

        public IFrontDeliverySettings GetFrontDeliverySettings()
        {
            // Read straight from the front entity store as a singleton on every call, with no
            // caching here.
            return Services.FrontEntities.GetSingleton<IFrontDeliverySettings>();
        }

        /// <summary>
        /// Внесение курьеру сдачи со счета за доставку
        /// </summary>
        /// <param name="isAutoPayOut">Является ли вывод автоматическим</param>
        /// <param name="changeProgressBarMessage">Делегат смены сообщения в прогресс баре</param>
        public bool PayOutOnCourierIfNeed(IDeliveryOrderBuilder deliveryOrder, IUser courier, CallerDeterminator determinator, bool isAutoPayOut, Action<string> changeProgressBarMessage)
        {
            // The order and the courier are required; determinator and the progress delegate are
            // passed through to the payment call.
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }
            if (courier == null)
            {
                throw new ArgumentNullException(nameof(courier));
            }

            // A non-zero CourierDebtSum means change was already paid out for this order.
            // Returning false here stops a second payout, and PayInOnCourierIfNeed later uses the
            // same value.
            if (deliveryOrder.Delivery.CourierDebtSum != 0.0m)
            {
                return false;
            }

            // Each of these early exits means "nothing done" rather than an error: the debt
            // service must report Ok, and courier debt must be allowed in the cafe setup.
            if (Services.PayInOut.IsDebtServiceConfigured(false) != RemotePaymentState.Ok)
            {
                return false;
            }

            var debtSettings = Services.Config.CafeSetup.Instance.WaiterDebtSettings;
            if (!debtSettings.IsCourierDebtAllowed)
            {
                return false;
            }

            // Both the amount and the cash session come from the order. With no session or a zero
            // amount, there is nothing to pay.
            var (sum, cafeSession) = deliveryOrder.GetSumAndSessionToPayOut();
            if (cafeSession == null || sum == 0)
            {
                return false;
            }

            // The cafe session of the payment's cash register must be available for use. A null
            // usage means it is not, and no money moves. The usage is released when the using
            // block ends.
            using (var cafeSessionUsage = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
            {
                if (cafeSessionUsage == null)
                {
                    return false;
                }

                // The payout and the debt change are joined with &&, so the courier's debt is
                // changed only after the payout succeeds. True means both succeeded.
                bool Pay()
                {
                    return Services.PayInOut.PayInOutOnWaiter(sum, courier, debtSettings.PayOutType,
                                                              string.Format(WaiterDebtLocalResources.PayOutOnCourierFormat, deliveryOrder.Number),
                                                              cafeSession, deliveryOrder.Id, determinator: determinator,
                                                              changeProgressBarMessage: changeProgressBarMessage,
                                                              externalCashDrawer: null) &&
                           Services.PayInOut.ChangeWaitersDebt(courier, cafeSession.CashRegister, sum);
                }

                // On the dispatcher's own thread the payment runs with message pumping, so the
                // thread keeps handling messages while it waits. On any other thread it is called
                // directly.
                if (mainThreadDispatcher.CheckAccess() ? new Func<bool>(Pay).ExecuteWithMessagePumping(mainThreadDispatcher) : Pay())
                {
                    // Recording the amount marks the order as paid out, so a repeated call stops
                    // at the check at the top.
                    deliveryOrder.Delivery.CourierDebtSum = sum;
                    Log.Info($"Сhanged courier debt for order {deliveryOrder.Id} on cash register {cafeSession.CashRegister}. CourierId = {courier.Id}, DebtSum = {sum}.");
                    return true;
                }

                // Only a manual payout shows the user an error message. Auto and manual failures
                // are both logged and return false, and CourierDebtSum stays 0.
                if (!isAutoPayOut)
                {
                    Services.Messages.AddErrorMessage(
                        string.Format(WaiterDebtLocalResources.NotChangedCourierDebtWarningFormat, courier.Name,
                            CurrencyHelper.MoneyToString(sum)),
                        WaiterDebtLocalResources.DebtTitle,
                        expireTimeOut: CommonConstants.RemoveWarningMessagesInterval);
                }
                Log.Warn($"Error on changing courier debt for order {deliveryOrder.Id} on cash register {cafeSession.CashRegister}. CourierId = {courier.Id}, DebtSum = {sum}.");
                return false;
            }
        }

        /// <summary>
        /// Внесение курьеру недостающей суммы в счет доставки
        /// </summary>
        /// <param name="isAutoPayOut">Является ли внесение автоматическим</param>
        /// <param name="changeProgressBarMessage">Делегат смены сообщения в прогресс баре</param>
        public bool PayInOnCourierIfNeed(IDeliveryOrderBuilder deliveryOrder, IUser courier, CallerDeterminator determinator, bool isAutoPayOut, Action<string> changeProgressBarMessage)
        {
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }
            if (courier == null)
            {
                throw new ArgumentNullException(nameof(courier));
            }

            // The mirror of the payout: it only runs when a payout was recorded on this order.
            if (deliveryOrder.Delivery.CourierDebtSum == 0.0m)
            {
                return false;
            }

            if (Services.PayInOut.IsDebtServiceConfigured(false) != RemotePaymentState.Ok)
            {
                return false;
            }

            var debtSettings = Services.Config.CafeSetup.Instance.WaiterDebtSettings;
            if (!debtSettings.IsCourierDebtAllowed)
            {
                return false;
            }

            // The amount and session come from the same source as the payout. Below, the amount is
            // taken back by negating it.
            var (sum, cafeSession) = deliveryOrder.GetSumAndSessionToPayOut();

            if (cafeSession == null || sum == 0)
            {
                return false;
            }

            using (var cafeSessionUsage = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
            {
                if (cafeSessionUsage == null)
                {
                    return false;
                }

                bool Pay()
                {
                    // The same two steps as the payout, with a negated amount and the pay-in type.
                    // The debt is changed only if the pay-in succeeded.
                    return Services.PayInOut.PayInOutOnWaiter(-sum, courier, debtSettings.PayInType,
                               string.Format(WaiterDebtLocalResources.AutoPayInOnCourierFormat, deliveryOrder.Number),
                               cafeSession, deliveryOrder.Id, determinator: determinator,
                               changeProgressBarMessage: changeProgressBarMessage,
                               externalCashDrawer: null) &&
                           Services.PayInOut.ChangeWaitersDebt(courier, cafeSession.CashRegister, -sum);
                }

                if (mainThreadDispatcher.CheckAccess() ? new Func<bool>(Pay).ExecuteWithMessagePumping(mainThreadDispatcher) : Pay())
                {
                    // The recorded debt is reduced by the amount taken in. For example, 300
                    // recorded and 300 taken in leaves 0, which lets a later payout run again; any
                    // difference stays recorded.
                    deliveryOrder.Delivery.CourierDebtSum -= sum;
                    Log.Info($"Сhanged courier debt for order {deliveryOrder.Id} on cash register {cafeSession.CashRegister}. CourierId = {courier.Id}, DebtSum = {-sum}.");
                    return true;
                }

                // As with the payout, the user is told only on a manual call; the warning log and
                // the false result happen either way.
                if (!isAutoPayOut)
                {
                    Services.Messages.AddErrorMessage(
                        string.Format(WaiterDebtLocalResources.PayInOnCourierWarningFormat, courier.Name,
                            CurrencyHelper.MoneyToString(sum)),
                        WaiterDebtLocalResources.DebtTitle,
                        expireTimeOut: CommonConstants.RemoveWarningMessagesInterval);
                }
                Log.Warn($"Error on changing courier debt for order {deliveryOrder.Id} on cash register {cafeSession.CashRegister}. CourierId = {courier.Id}, DebtSum = {-sum}.");
                return false;
            }
        }

        /// <summary>
        /// Проверка долга курьера
        /// </summary>
        public bool CheckCourierDebtWithoutMessage(IDeliveryOrder delivery, IUser courier, IPermissionChecker permissionChecker)
        {
            // Only the checker is checked here; the order and courier are checked inside
            // CheckCourierDebt. The message part of the result is dropped.
            if (permissionChecker == null)
            {
                throw new ArgumentNullException(nameof(permissionChecker));
            }
            var result = CheckCourierDebt(delivery, courier).First;
            if (result)
            {
                return true;
            }

            // A blocked courier can still be applied if the permission check returns a non-null
            // result for CAN_APPLY_COURIER_IF_DEBT_MORE_MAXIMUM.
            return permissionChecker.CheckPermission(Permission.CAN_APPLY_COURIER_IF_DEBT_MORE_MAXIMUM, true) != null;
        }

        /// <summary>
        /// Проверка долга курьера
        /// </summary>
        public Pair<bool, string> CheckCourierDebt(IDeliveryOrder delivery, IUser courier, bool isPayDelivery = false)
        {
            // Returns (allowed, message). The message is null when there is nothing to warn about.
            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            if (courier == null)
            {
                throw new ArgumentNullException(nameof(courier));
            }

            // An unconfigured debt service, courier debt being off, or the sum check being off all
            // allow the courier with no message.
            if (Services.PayInOut.IsDebtServiceConfigured(false) != RemotePaymentState.Ok)
            {
                return new Pair<bool, string>(true, null);
            }
            var debtSettings = Services.Config.CafeSetup.Instance.WaiterDebtSettings;
            if (!debtSettings.IsCourierDebtAllowed)
            {
                return new Pair<bool, string>(true, null);
            }
            if (!debtSettings.NeedCheckSumDebtForCourier)
            {
                return new Pair<bool, string>(true, null);
            }
            // The current debt is the sum of Delta over all of this courier's debt items, on every
            // cash register.
            var currentDebt = Services.PayInOut.GetWaitersDebtItems().Where(d => d.Waiter == courier).Sum(d => d.Delta);
            // Below the warning threshold and not above the blocking one: allowed silently. For
            // example, with warning 1000 and blocking 5000, a debt of 500 gives (true, null).
            if (currentDebt < debtSettings.WarningThresholdOfDebtSumForCourier && currentDebt <= debtSettings.BlockingThresholdOfDebtSumForCourier)
            {
                return new Pair<bool, string>(true, null);
            }
            // At or above the blocking threshold, the courier is refused. When paying a delivery
            // as the courier's own session, the text is worded for the current user without the
            // name. For example, a debt of 5000 gives (false, message).
            if (currentDebt >= debtSettings.BlockingThresholdOfDebtSumForCourier)
            {
                var message = isPayDelivery && Services.CurrentUser.ActiveSession.User == courier
                    ? string.Format(WaiterDebtLocalResources.BlockingThresholdOfDebtSumForCashier, CurrencyHelper.MoneyToString(debtSettings.BlockingThresholdOfDebtSumForCourier))
                    : string.Format(WaiterDebtLocalResources.BlockingThresholdOfDebtSumForCourier, courier.Name, CurrencyHelper.MoneyToString(debtSettings.BlockingThresholdOfDebtSumForCourier));
                return new Pair<bool, string>(false, message);
            }

            // Between the thresholds: allowed, with a warning. For example, a debt of 2000 gives
            // (true, message), picked the same way as above.
            if (currentDebt >= debtSettings.WarningThresholdOfDebtSumForCourier)
            {
                var message = isPayDelivery && Services.CurrentUser.ActiveSession.User == courier
                    ? string.Format(WaiterDebtLocalResources.WarningThresholdOfDebtSumForCurrentUser, CurrencyHelper.MoneyToString(debtSettings.WarningThresholdOfDebtSumForCourier))
                    : string.Format(WaiterDebtLocalResources.WarningThresholdOfDebtSumForCourier, courier.Name, CurrencyHelper.MoneyToString(debtSettings.WarningThresholdOfDebtSumForCourier));
                return new Pair<bool, string>(true, message);
            }

            return new Pair<bool, string>(true, null);
        }

        private static int GetCourierDeliveriesCount(IEnumerable<IDelivery> courierDeliveries)
        {
            // Unsplit deliveries count one each, and each group of split deliveries counts once by
            // its SourceId. For example, two unsplit deliveries plus three split ones sharing one
            // SourceId gives 2 + 1 = 3.
            if (courierDeliveries == null)
            {
                throw new ArgumentNullException(nameof(courierDeliveries));
            }

            courierDeliveries.Split(delivery => delivery.SourceId == null, out var notSplitDeliveries, out var splitDeliveries);
            var splitDeliveriesCount = splitDeliveries.GroupBy(delivery => delivery.SourceId).Count();

            return notSplitDeliveries.Count + splitDeliveriesCount;
        }

        private static int? TryGetOrderNumber()
        {
            // The time is taken before the remote call, so the offline switch is stamped with when
            // the attempt started.
            var now = TimeStamp.Now();
            try
            {
                // Only FrontConnectionException is handled; any other failure propagates to
                // CreateDelivery.
                return Services.MainCashInfo.GetNextOrderNumber();
            }
            catch (FrontConnectionException)
            {
                Services.MainCash.SwitchToOffline(now);
                return null;
            }
        }

        /// <summary>
        /// Проверка пустого телефона
        /// </summary>
        public bool IsEmptyCustomerPhone(string phone)
        {
            // A null, blank or whitespace phone counts as empty, and so does one equal to "+"
            // followed by the country code. With code 7, "+7" is empty but "+7 1" is not.
            if (string.IsNullOrWhiteSpace(phone))
            {
                return true;
            }
            var country = "+" + Services.Config.CafeSetup.Instance.CountryPhoneCode;
            return phone == country;
        }

        #endregion

        #region IDeliveryRestrictionsHelper

        public CheckConditionResult CheckDeliveryRestrictions(IDeliveryOrderBuilder order, IBackgroundRunner backgroundRunner)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (backgroundRunner == null)
            {
                throw new ArgumentNullException(nameof(backgroundRunner));
            }

            // A delivery with fixed restrictions and a stored duration is allowed with that
            // duration, and no service is called. Fixed restrictions without a stored duration
            // fall through to the normal checks.
            if (order.Delivery?.FixedRestrictions == true)
            {
                if (order.Delivery.DeliveryDurationInMinutes != null)
                {
                    Log.Info($"Delivery restrictions check for delivery order {order.ToLogString()} is skipped, as delivery FixedRestrictions = true. " +
                             $"Current delivery duration = {order.Delivery.DeliveryDurationInMinutes}. Common delivery restriction service is not called.");
                    return CheckConditionResult.CreateAllow(order.Delivery.DeliveryDurationInMinutes.Value);
                }
            }

            // With a web provider registered, the config switch can skip the check and allow with
            // the terminal's courier or self-service duration, or its default. The internal path
            // has no such shortcut here; the switch is instead sent inside its request.
            if (Services.ApiExtensions.HasWebDeliveryRestrictionsProvider)
            {
                if (Services.Config.CashServerConfig.DisableCheckDeliveryRestrictions)
                {
                    Log.Info($"Delivery restrictions check for delivery order {order.ToLogString()} is skipped, as DisableCheckDeliveryRestrictions = true. " +
                             $"Common delivery restriction service is not called.");
                    return CheckConditionResult.CreateAllow(
                        Services.Deliveries.GetFrontDeliverySettings().GetTerminalDeliveryDurationOrDefault(!order.IsSelfService()));
                }
                return CheckDeliveryWebRestricions(order, backgroundRunner);

            }
            return CheckDeliveryInternalRestricions(order, backgroundRunner);
        }

        /// <summary>
        /// Both settings must exist. A missing one throws here, whereas
        /// HandleAutoAdditionAndDeliveryCost just returns false in the same case.
        /// </summary>
        private CheckConditionResult CheckDeliveryInternalRestricions(IDeliveryOrderBuilder order, IBackgroundRunner backgroundRunner)
        {
            Log.Info($"Starting delivery internal restrictions check for delivery order {order.ToLogString()}.");
            var autoAdditionSettings = Services.AutoAdditionSettings.TryGetAdditionSettings();
            var deliveryRestrictions = Services.DeliveryRestrictions.TryGetDeliveryRestrictions();
            if (autoAdditionSettings == null)
            {
                throw new NullDeliveryRestrictionsException("AutoAdditionSettings does not exist for replicating RMS.");
            }
            if (deliveryRestrictions == null)
            {
                throw new NullDeliveryRestrictionsException("DeliveryRestrictions does not exist for replicating RMS.");
            }
            // The hash covers the whole request. When TrustLastCheck is on and it equals the hash
            // stored after the last allowed check (ignoring case), the service is not called, and
            // the result is an allow without a duration.
            var request = CreateCheckDeliveryRestrictionsRequest(order, autoAdditionSettings, deliveryRestrictions);
            var hash = request.CalculateHash();
            var lastVerifiedDeliveryRestrictionsHash = order.Delivery.LastVerifiedDeliveryRestrictionsHash;
            if (deliveryRestrictions.TrustLastCheck && !lastVerifiedDeliveryRestrictionsHash.IsNullOrWhiteSpace()
                && lastVerifiedDeliveryRestrictionsHash.Equals(hash, StringComparison.InvariantCultureIgnoreCase))
            {
                Log.Info($"Delivery restrictions check for delivery order {order.ToLogString()} is skipped, as current delivery restrictions hash : {hash} is equal to last verified delivery restrictions hash: {lastVerifiedDeliveryRestrictionsHash}. Common delivery restriction service is not called.");
                return CheckConditionResult.CreateAllow();
            }

            // Trace level switches the request and result logs from the short form to the full
            // one.
            var isTraceLevelEnabled = Log.Logger.IsEnabledFor(Level.Trace);

            Log.Info($@"Calling delivery restrictions check. Common delivery restriction service request: {(!isTraceLevelEnabled ? request.ToShortLogString() : request.ToFullLogString()) ?? ""}");

            // The service call runs through the background runner with a progress text. External
            // assignation is asked for only when the request does not disable the check, because
            // && stops on the first false part.
            ValueTuple<CheckConditionResult, bool> result = backgroundRunner.Run(
                (IObserver<string> msg, bool _) =>
                       new ValueTuple<CheckConditionResult, bool>(CommonDeliveryRestrictionService.CheckIfDeliveryAllowed(request), !request.DisableCheckRestrictions && CommonDeliveryRestrictionService.IsExternalAssignationEnabled()),
                             BrdLocalResources.CheckDeliveryRestrictions);

            var checkConditionResult = result.Item1;
            var externalAssignationEnabled = result.Item2;

            Log.Info($"Delivery restrictions check's finished. Result: {((isTraceLevelEnabled)? $"{checkConditionResult.ToFullLogString()}." :  $"{checkConditionResult.ToShortLogString()}.")}");
            Log.Info($@"Delivery external assignation service's enabled = {externalAssignationEnabled}." );

            // Coordinates, and for external assignation the address id, are updated from the
            // result before the zone and hash.
            SetDeliveryCoordinates(order, checkConditionResult, externalAssignationEnabled);

            // A hash is kept only for an allowed result. A refused or failed check stores null, so
            // the next check always calls the service again.
            var deliveryRestrictionsHash = checkConditionResult.Allow ? checkConditionResult.DeliveryRestrictionsRequestHash : null;

            // The terminal duration and zone are taken from the result. The zone becomes null when
            // the result has no allowed item.
            order.Delivery.LastDefaultTerminalDeliveryDurationInMinutes = checkConditionResult.DefaultTerminalDeliveryDurationInMinutes;
            order.Delivery.Zone = checkConditionResult.AllowedItem?.Zone;
            order.Delivery.LastVerifiedDeliveryRestrictionsHash = deliveryRestrictionsHash;

            Log.Info($@"Replacing delivery order {order.ToLogString()} properties with common delivery restriction service result values. " +
                        $@"LastDefaultTerminalDeliveryDurationInMinutes: Old = {order.Delivery.LastDefaultTerminalDeliveryDurationInMinutes}, New = {checkConditionResult.DefaultTerminalDeliveryDurationInMinutes}. " +
                        $@"Zone: Old = {order.Delivery.Zone?.Replace('\n', ' ')}, New = {checkConditionResult.AllowedItem?.Zone?.Replace('\n', ' ')}. " +
                        $@"LastVerifiedDeliveryRestrictionsHash: Old = {order.Delivery.LastVerifiedDeliveryRestrictionsHash}, New = {deliveryRestrictionsHash}.");

            return checkConditionResult;
        }

        private static DeliveryCheckRestrictionsRequest CreateCheckDeliveryRestrictionsRequest(IDeliveryOrder order, IAutoAdditionSettings autoAdditionSettings, IDeliveryRestrictions deliveryRestrictions)
        {
            // Self-service decides whether delivery-cost products are excluded from the sums and
            // whether an address is sent.
            var isSelfService = order.IsSelfService();
            var orderLocation = OrderLocation.TryCreate(order.Delivery.Latitude, order.Delivery.Longitude);
            // The discount is computed once and used twice: it is subtracted from the item sum and
            // also sent as DiscountSum.
            var discountSum = GetDiscountSumExcludeAutoAddition(order, autoAdditionSettings, deliveryRestrictions, isSelfService);

            var request = new DeliveryCheckRestrictionsRequest()
            {
                DeliveryId = order.Delivery.Id,
                OrderId = order.Id,
                DeliveryDate = order.Delivery.DeliverTime,
                IsCourierDelivery = !isSelfService,
                DeliverySum = GetOrderSumExcludeAutoAddition(order, autoAdditionSettings, deliveryRestrictions, isSelfService) - discountSum,
                DiscountSum = discountSum,
                DeliveryRestrictions = Services.Config.DeliveryRestrictions,
                IsReplicationConfigured = true,
                IsCallCenter = false,
                DisableCheckRestrictions = ServiceFactory.Instance.Config.CashServerConfig.DisableCheckDeliveryRestrictions,
                DepartmentId = Services.Config.RestarauntDepartment.Id,
                DeliveryTerminalId = Services.DeliveryTerminals.DeliveryTerminalId,
                SelfServiceDeliveryDuration = (long)Services.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration.TotalMinutes,
                OrderLocation = orderLocation,
                OrderItems = GetAssignationOrderItems(order),
                OverrideTerminalDeliveryDurationInMinutes = Services.Deliveries.GetFrontDeliverySettings().GetTerminalDeliveryDuration(!isSelfService),
                OrderTypeId = order.OrderType.Id
            };

            // Self-service requests carry no delivery address.
            if (!isSelfService)
            {
                var geocodedAddress = order.Delivery.Address;
                var geocodedStreet = geocodedAddress.TryGetStreet();
                // For a real street (not the predefined empty street), the geocoding string is
                // built from the address parts in the configured format. Otherwise the address's
                // own first line is sent as the geocoding string.
                if (geocodedStreet != null && geocodedStreet.Id != PredefinedGuids.EMPTY_STREET_ID.Id)
                {
                    request.DeliveryAddress = GetAssignationAddress(
                        geocodedAddress.GetStreet(),
                        geocodedAddress.House,
                        geocodedAddress.Building,
                        geocodedAddress.Index);
                }
                else
                {
                    request.DeliveryAddress = GetAssignationAddress(
                        geocodedAddress.GetStreet(),
                        geocodedAddress.House,
                        geocodedAddress.Building,
                        geocodedAddress.Index,
                        geocodedAddress.GetOrCalculateLine1());
                }
            }

            return request;
        }

        private CheckConditionResult CheckDeliveryWebRestricions(IDeliveryOrderBuilder order, IBackgroundRunner backgroundRunner)
        {
            // Here the web provider decides; the common restriction service and the stored hash
            // are not used on this path.
            Log.Info($"Starting delivery web-restrictions check for delivery order {order.ToLogString()}.");

            var result = backgroundRunner.Run(
                            (IObserver<string> msg, bool _) => Services.ApiExtensions.CheckIfDeliveryAllowed(order),
                            BrdLocalResources.CheckDeliveryRestrictions);
            // A null answer from the provider is treated as allowed, with the terminal's duration
            // or its default and a message saying web restrictions are missing.
            if (result == null)
            {
                Log.Info("Delivery restrictions check failed: сheckIfDeliveryAllowed returned null. Will return CheckConditionResult with Allow = true and default delivery duration.");
                return CheckConditionResult.CreateAllow(
                    Services.Deliveries.GetFrontDeliverySettings().GetTerminalDeliveryDurationOrDefault(!order.IsSelfService()),
                    DeliveryRestrictionsLocalResources.WebDeliveryRestrictionsMissing);
            }
            var isTraceLevelEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            Log.Info($"Delivery restrictions check's finished. Result: {((isTraceLevelEnabled) ? $"{result.ToFullLogString()}." : $"{result.ToShortLogString()}.")}");

            // No external-assignation flag is passed, so only latitude and longitude can change
            // here, never the address id.
            SetDeliveryCoordinates(order, result);

            // The zone is taken from the result itself, not from its allowed item as on the
            // internal path.
            order.Delivery.Zone = result.Zone;

            Log.Info($"Replacing delivery order {order.ToLogString()} properties with web delivery restriction service result values. Zone: Old = {order.Delivery.Zone?.Replace('\n', ' ')}, New = {result.AllowedItem?.Zone?.Replace('\n', ' ')}. ");

            return result;
        }

        private void SetDeliveryCoordinates(IDeliveryOrderBuilder order, CheckConditionResult result, bool? externalAssignationEnabled = null)
        {
            // Nothing is written when checks are disabled in the config. Otherwise the coordinates
            // are overwritten with the result's location, and a result without a location clears
            // them to null.
            if (!Services.Config.CashServerConfig.DisableCheckDeliveryRestrictions)
            {
                Log.Info($@"DisableCheckRestrictions = false. Replacing delivery order {order.ToLogString()} Latitude and Longitude with common delivery restriction service result values: " +
                         $@"Old = ({order.Delivery.Latitude}, {order.Delivery.Longitude}). New = ({result.Location?.Latitude}, {result.Location?.Longitude}).");

                order.Delivery.Latitude = result.Location?.Latitude;
                order.Delivery.Longitude = result.Location?.Longitude;

                // Only an explicit true replaces the address with the result's external id
                // applied; null and false leave the address as it is.
                if (externalAssignationEnabled == true)
                {
                    Log.Info($@"Delivery external assignation service is enabled. Replacing delivery order {order.ToLogString()} address ExternalCartographyId with common delivery restriction service result value: " +
                             $@"Old = {order.Delivery.Address.ExternalCartographyId}. New = {result.AddressExternalId}.");

                    order.Delivery.Address = order.Delivery.Address.SetExternalCartographyId(result.AddressExternalId);
                }
            }
        }

        /// <summary>
        /// Only product items are sent; other item kinds are dropped by OfType. Each item carries
        /// its modifiers, leaving out deleted ones.
        /// </summary>
        private static AssignationOrderItem[] GetAssignationOrderItems(IBaseOrder order) =>
            ServiceFactory.Instance.Orders.GetIncludedItems(order).OfType<IProductOrderItem>().Select(item => new AssignationOrderItem(
                                                                                                item.Id,
                                                                                                item.Dish.Name,
                                                                                                item.Amount,
                                                                                                item.ChoiceBindingEntries
                                                                                                    .Where(m => !m.IsDeleted())
                                                                                                    .Select(mod => new AssignationOrderItemModifier(
                                                                                                        mod.Id,
                                                                                                        mod.Dish.Name,
                                                                                                        mod.Amount))
                                                                                                    .ToArray())
                                                                                              ).ToArray();

        /// <summary>
        /// Discounts are applied to the order as if auto-addition items were absent, then summed
        /// over the kept items and their included children.
        /// </summary>
        private static decimal GetDiscountSumExcludeAutoAddition(IBaseOrder baseOrder, IAutoAdditionSettings autoAdditionSettings, IDeliveryRestrictions deliveryRestrictions, bool isSelfService)
        {
            var orderItems = GetOrderItemsExcludeAutoAddition(baseOrder, autoAdditionSettings, deliveryRestrictions, isSelfService);
            var appliedDiscounts = Services.Discounts.ApplyDiscountsExcludeAutoAdditionItems(baseOrder, orderItems);
            return orderItems.WithIncludedChildren().Sum(orderEntry => appliedDiscounts.GetDiscountSumFor(orderEntry));
        }

        /// <summary>
        /// Prices are taken for the whole order, but only the kept items and their children are
        /// summed. Each of them must have an entry in the price map.
        /// </summary>
        private static decimal GetOrderSumExcludeAutoAddition(IBaseOrder baseOrder, IAutoAdditionSettings autoAdditionSettings, IDeliveryRestrictions deliveryRestrictions, bool isSelfService)
        {
            var orderItems = GetOrderItemsExcludeAutoAddition(baseOrder, autoAdditionSettings, deliveryRestrictions, isSelfService);
            var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(baseOrder);
            return orderItems.WithIncludedChildren().Sum(entry => orderPrices[entry].Cost);
        }

        /// <summary>
        /// The items to exclude are the auto-addition products, plus the delivery-cost products for
        /// courier deliveries. For example, with auto-additions {A} and delivery cost {D}, a
        /// courier order drops A and D items but a self-service order drops only A. Only product
        /// items are matched; other items are always kept.
        /// </summary>
        private static IReadOnlyCollection<IRootOrderItem> GetOrderItemsExcludeAutoAddition(IBaseOrder baseOrder, IAutoAdditionSettings autoAdditionSettings, IDeliveryRestrictions deliveryRestrictions, bool isSelfService)
        {
            var deliveryServiceProductIds = (isSelfService) ? Enumerable.Empty<Guid>() : deliveryRestrictions.DeliveryCostProductIds;
            var allAutoAdditionIds = autoAdditionSettings.AutoAdditionProductIds.Union(deliveryServiceProductIds).ToArray();
            var items = Services.Orders.GetIncludedItems(baseOrder).ToList();
            var autoAdditionItems = items.OfType<IProductOrderItem>().Where(i => allAutoAdditionIds.Contains(i.Dish.Id)).ToList();
            return items.Except(autoAdditionItems).ToList();
        }

        private static AssignationAddress GetAssignationAddress(IStreet street, string house, string building, string index)
        {
            // The street's city name goes into the address and into the geocoding string, built in
            // the RMS geocode format.
            var city = street.City.Name;
            var geocodeAddressFormat = Services.RmsConfig.GeocodeAddressFormat.Value;
            var geocode = CommonDeliveryRestrictionService.GetAddressForGeocoding(city, street.Name, house, building, index, geocodeAddressFormat);
            return new AssignationAddress(city, street.Id, street.Name, house, building, index, geocode);
        }

        private static AssignationAddress GetAssignationAddress(IStreet street, string house, string building, string index, string geocode)
        {
            // The same address without building a geocoding string; the caller supplies it.
            return new AssignationAddress(street.City.Name, street.Id, street.Name, house, building, index, geocode);
        }

        #endregion IDeliveryRestrictionsHelper

        public bool HandleAutoAdditionAndDeliveryCost(IDeliveryOrderBuilder order, Guid? deliveryServiceProductId, IUser waiter, Func<IProduct, IRestaurantSection, bool> checkProductCookingPlace)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (waiter == null)
            {
                throw new ArgumentNullException(nameof(waiter));
            }

            if (checkProductCookingPlace == null)
            {
                throw new ArgumentNullException(nameof(checkProductCookingPlace));
            }

            // Only Unconfirmed or New deliveries get automatic items; later statuses return false
            // and the order is left unchanged.
            if (order.Delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New))
            {
                return false;
            }

            var autoAdditionSettings = Services.AutoAdditionSettings.TryGetAdditionSettings();
            var deliveryRestrictions = Services.DeliveryRestrictions.TryGetDeliveryRestrictions();
            // Without both settings, the call logs a warning and reports no change instead of
            // throwing.
            if (autoAdditionSettings == null || deliveryRestrictions == null)
            {
                Log.WarnFormat("AutoAdditionSettings and/or DeliveryRestrictions does/do not exist for replicating RMS.");
                return false;
            }

            // Stays null unless the delivery-cost product should be calculated along with the
            // auto-additions. A null value means only auto-addition products are calculated.
            Guid? autoAdditionDeliveryServiceProductId = null;

            // PoS-25324 Разделить добавление автодобавки доставки и стоимости доставки
            if (!order.Delivery.FixedRestrictions && deliveryRestrictions.AddDeliveryServiceCost && !order.IsSelfService())
            {
                // A null order-type list means every order type gets the delivery-cost product.
                if (deliveryRestrictions.OrderTypesToAddDeliveryServiceCost == null ||
                    deliveryRestrictions.OrderTypesToAddDeliveryServiceCost.Contains(order.OrderType.Id))
                {
                    //Автодобавка продукта стоимости доставки уже будет присутствовать с web ограничениями
                    //PoS-43269 Дублирование стоимостей доставки
                    if (!Services.ApiExtensions.HasWebDeliveryRestrictionsProvider)
                    {
                        // Either the configured default product or the one the caller passed in.
                        autoAdditionDeliveryServiceProductId = deliveryRestrictions.UseSameDeliveryServiceProduct
                            ? deliveryRestrictions.DefaultDeliveryServiceProductId
                            : deliveryServiceProductId;
                    }
                }
            }

            var items = CommonInterfaceHelper.Convert(order);
            // Each candidate product is checked with IsValidAutoAddition; the guest argument of
            // the callback is ignored.
            var autoAdditionElements = AutoAdditionService.CalculateAutoAdditionItems(items, autoAdditionSettings, (productId, _) => IsValidAutoAddition(order, productId), autoAdditionDeliveryServiceProductId);

            // With fixed restrictions, existing delivery-cost items are not touched; otherwise
            // they are adjusted along with the auto-additions.
            var itemsToProcess = (order.Delivery.FixedRestrictions)
                ? autoAdditionSettings.AutoAdditionProductIds
                : autoAdditionSettings.AutoAdditionProductIds.Union(deliveryRestrictions.DeliveryCostProductIds);

            // Existing unprinted items of those products, for any guest. They are resized below
            // instead of being added again.
            var modifiersToProcess = Services.Orders.GetNotPrintedItems(order).OfType<IProductOrderItemBuilder>()
                .Where(i => itemsToProcess.Contains(i.Dish.Id)).ToList();

            var autoAdditionItems = new List<AutoAdditionElement>();
            foreach (var autoAdditionElement in autoAdditionElements)
            {
                // Without a split between persons, everything goes to the first guest, so the
                // order must have at least one guest.
                var guestId = order.Delivery.SplitBetweenPersons ? autoAdditionElement.GuestId : order.Guests[0].Id;

                // Subtracts what that guest already has printed for the product, children
                // included. For example, 3 required and 1 printed leaves 2 to add; 3 printed
                // leaves nothing.
                var printedAmount = order.Items
                    .Where(i => i.PrintTime.HasValue && i.GuestId == guestId)
                    .WithIncludedChildren()
                    .Where(e => e.Dish.Id == autoAdditionElement.ProductId)
                    .Sum(i => i.Amount);
                var autoAdditionAmount = autoAdditionElement.Amount - printedAmount;
                if (autoAdditionAmount > 0)
                {
                    autoAdditionItems.Add(new AutoAdditionElement(autoAdditionElement.ProductId, autoAdditionAmount, guestId));
                }
            }

            foreach (var autoAdditionElement in autoAdditionItems)
            {
                var autoAdditionProduct = Services.ServerEntities.Get<IProduct>(autoAdditionElement.ProductId);
                // The product is added only if its cooking place fits the order's section. Every
                // live modifier not cooked with the main dish, simple or from a group, must fit as
                // well; otherwise the element is skipped.
                if (checkProductCookingPlace(autoAdditionProduct, order.RestaurantSection) &&
                    !autoAdditionProduct.SimpleModifiers
                        .Where(modifier => !modifier.Product.Deleted && !modifier.Product.CookWithMainDish)
                        .Any(modifier => !checkProductCookingPlace(modifier.Product, order.RestaurantSection)) &&
                    !autoAdditionProduct.GroupModifiers
                        .Any(modifierGroup => Services.Products.GetChildProducts(modifierGroup.ProductGroup)
                            .Where(modifier => !modifier.Deleted && !modifier.CookWithMainDish)
                            .Any(modifier => !checkProductCookingPlace(modifier, order.RestaurantSection))))
                {
                    // Only the first unprinted item of the product is resized. Its new amount is
                    // the required amount minus the other unprinted items of that product. For
                    // example, required 3 with items 1 and 1 sets the first to 3 - (2 - 1) = 2;
                    // required 2 gives 1, which is unchanged. A result of 0 or less leaves the
                    // item alone.
                    var modifierItem = modifiersToProcess.FirstOrDefault(item => item.Dish.Id == autoAdditionElement.ProductId);
                    if (modifierItem != null)
                    {
                        var printedAmount = modifiersToProcess
                            .Where(item => item.Dish.Id == autoAdditionElement.ProductId)
                            .Sum(item => item.Amount);
                        var autoAdditionAmount = autoAdditionElement.Amount - (printedAmount - modifierItem.Amount);

                        if (autoAdditionAmount > 0 && autoAdditionAmount != modifierItem.Amount)
                        {
                            Services.Orders.ChangeCookingItemAmount(modifierItem, autoAdditionAmount);
                        }
                    }
                    else
                    {
                        // A new item gets the guest rule above, the required amount and the
                        // waiter. Its price is calculated while ignoring predefined prices, then
                        // stored as the predefined price so it stays fixed.
                        var newItem = Services.Orders.GetNewProductOrderItem(
                                Guid.NewGuid(), autoAdditionProduct, order.RestaurantSection, null, null, false, null);

                        newItem.GuestId = order.Delivery.SplitBetweenPersons
                            ? autoAdditionElement.GuestId
                            : order.Guests[0].Id;
                        newItem.Amount = autoAdditionElement.Amount;
                        newItem.Waiter = waiter;
                        var prices = Services.PriceList.CalculateOrderPricesIgnoringPredefinedPrice(newItem.AsSequence(), order);
                        newItem.PredefinedPrice = prices[newItem].Price;

                        Services.Orders.AddItem(order, newItem);
                    }
                }
            }
            // True when there was anything to consider, even if no item ended up added or resized.
            return autoAdditionElements.Any() || modifiersToProcess.Any();
        }

        public bool HandleDeliveryCostForWeb(IDeliveryOrderBuilder order, Guid? deliveryServiceProductId, decimal? deliveryCost, IUser waiter, Func<IProduct, IRestaurantSection, bool> checkProductCookingPlace)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (waiter == null)
            {
                throw new ArgumentNullException(nameof(waiter));
            }

            if (checkProductCookingPlace == null)
            {
                throw new ArgumentNullException(nameof(checkProductCookingPlace));
            }

            // Only for Unconfirmed or New courier deliveries with a web provider, a product id and
            // a cost, and without fixed restrictions; anything else reports no change.
            if (order.Delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New))
            {
                return false;
            }

            if (!Services.ApiExtensions.HasWebDeliveryRestrictionsProvider || !deliveryServiceProductId.HasValue || !deliveryCost.HasValue)
            {
                return false;
            }

            if (order.Delivery.FixedRestrictions || order.IsSelfService())
            {
                return false;
            }

            // Existing non-deleted items of the delivery-cost product, printed ones included.
            var items = order.Items.WhereNotDeleted().OfType<IProductOrderItemBuilder>().Where(item => item.Dish.Id == deliveryServiceProductId).ToList();

            var hasChanges = false;
            // With no such item, one is added: amount 1, for the first guest, with the web cost as
            // its fixed price. A product whose cooking place does not fit the section is not
            // added.
            if (items.Count == 0)
            {
                var deliveryItem = Services.ServerEntities.Get<IProduct>(deliveryServiceProductId.Value);

                if (!checkProductCookingPlace(deliveryItem, order.RestaurantSection))
                {
                    return false;
                }

                var newItem = Services.Orders.GetNewProductOrderItem(Guid.NewGuid(), deliveryItem, order.RestaurantSection, null, null, false, null);

                newItem.GuestId = order.Guests[0].Id;
                newItem.Amount = 1m;
                newItem.Waiter = waiter;
                newItem.PredefinedPrice = deliveryCost;

                Services.Orders.AddItem(order, newItem);
                hasChanges = true;
            }
            else
            {
                // Only the first existing item is considered. When its price differs from the web
                // cost, the price is replaced and its amount is set to 1; an equal price leaves it
                // alone.
                var item = items.First();

                if (item.PredefinedPrice != deliveryCost)
                {
                    item.PredefinedPrice = deliveryCost;

                    Services.Orders.ChangeCookingItemAmount(item, 1m);

                    hasChanges = true;
                }
            }

            return hasChanges;
        }

        private static bool IsValidAutoAddition(IDeliveryOrder order, Guid productId)
        {
            // Any one of the rules below rules a product out of auto-addition: deleted; a time-pay
            // service; needing a required modifier; one of the predefined rounding products; no
            // cooking place type; or not in the section menu.
            var orderSection = order.RestaurantSection;
            var product = Services.ServerEntities.Get<IProduct>(productId);

            if (product.Deleted)
            {
                return false;
            }

            if (product.Type == ProductType.SERVICE && product.IsTimePayProduct)
            {
                return false;
            }

            if (product.ContainsRequiredModifier)
            {
                return false;
            }

            if (product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id || product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
            {
                return false;
            }

            if (product.CookingPlaceType == null)
            {
                return false;
            }

            // The menu check uses the order's price category at the delivery time, not the current
            // time.
            if (!Services.Products.IsIncludedInSectionMenu(product, orderSection, order.GetPriceCategory(), null, order.Delivery.DeliverTime))
            {
                return false;
            }
            return true;
        }

        public void FireDelayPredictionEventIfNeed(IDeliveryOrder order, IUser authUser)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (authUser == null)
            {
                throw new ArgumentNullException(nameof(authUser));
            }


            // The event needs both predicted cooking completion and predicted delivery times;
            // without them nothing is fired.
            if (order.Delivery.PredictedCookingCompleteTime == null || order.Delivery.PredictedDeliveryTime == null)
            {
                return;
            }
            // Takes the latest finish time among cooking items that have one and sends it with the
            // event.
            var predictedItemCookingCompletionTime = order.Items.OfType<ICookingOrderItem>()
                                                              .Where(i => i.CookingFinishTime.HasValue)
                                                              .Max(i => i.CookingFinishTime.Value);

            Services.FrontEvents.FireDeliveryDelayPrediction(order, authUser, predictedItemCookingCompletionTime, order.Delivery.GetCustomer());
        }

        public bool PrintDeliveryBill(IDeliveryOrderBuilder order)
        {
            // The builder is not checked for null; a null order fails at this first line.
            Log.Debug($"Printing delivery bill for order #{order.Number} ({order.Id})...");

            var printManager = DiHelper.Container.Resolve<IPrintManager>();
            var customer = order.Delivery.GetCustomer();
            var changedAnything = false;

            // The bill is always printed, silently; the flags below change only when no current
            // bill had been printed.
            printManager.PrintDeliveryBill(order, customer, printA4Silent: true);

            // The flags change only when no bill was printed or the printed one is out of date. A
            // delivered, closed or cancelled delivery then throws, and the print call above has
            // already run by that point.
            if (!order.Delivery.BillPrinted || !order.Delivery.IsPrintedBillActual)
            {
                if (order.Delivery.Status.IsDeliveredClosedOrCancelled())
                {
                    throw new InvalidOperationException($"Cannot print bill for order #{order.Number} ({order.Id}) which delivery status is {order.Delivery.Status}.");
                }

                order.Delivery.BillDateTime = DateTime.Now;
                order.Delivery.BillPrinted = true;
                order.Delivery.IsPrintedBillActual = true;
                changedAnything = true;
            }
            // Stickers go out with the bill only when the settings choose AT_DELIVERY_BILL. They
            // cover all included cooking items, and their count is logged first.
            if (Services.Config.DeliverySettings.DeliveryStickerPrintTimeOption == DeliveryStickerPrintTimeOption.AT_DELIVERY_BILL)
            {
                var itemsToPrint = Services.Orders.GetIncludedItems(order).OfType<ICookingOrderItem>().ToList();
                Log.Debug($@"Printing delivery stickers for {itemsToPrint.Count} products in order #{order.Number} ({order.Id})");
                printManager.PrintDeliveryStickers(order, customer, itemsToPrint, 1);
            }

            Log.Debug($"Completed delivery bill printing for order #{order.Number} ({order.Id})");

            // True only when the bill flags and time were changed; sticker printing does not
            // affect the result.
            return changedAnything;
        }

        /// <summary>
        /// Удаляет сведения об отправке доставки
        /// </summary>
        /// <param name="authUser">Пользователь-кассир, удаляющий сведения</param>
        public void CancelSend(IDeliveryOrderBuilder orderBuilder, IUser authUser, Data.LockInfo.ILockedObjectsToken token)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            if (authUser == null)
            {
                throw new ArgumentNullException(nameof(authUser));
            }
            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }
            var order = orderBuilder.Delivery;
            // Self-service pickup orders cannot have a send cancelled.
            if (orderBuilder.OrderType.OrderServiceType == OrderServiceTypes.DeliveryPickup)
            {
                throw new InvalidOperationException("Can cancel close only non self-service delivery");
            }

            // Only deliveries that have reached Waiting, OnWay or Delivered can be cancelled;
            // earlier or finished ones throw.
            if (order.Status.NotIn(DeliveryStatus.Waiting, DeliveryStatus.OnWay, DeliveryStatus.Delivered))
            {
                throw new InvalidOperationException("Can cancel close only waiting, on-way or delivered delivery");
            }


            // Both send times are cleared before CancelBill runs. This method itself sets no
            // delivery status.
            order.ActualTime = null;
            order.LastSendTime = null;
            Services.Orders.CancelBill(orderBuilder, authUser, false, token);
        }

        public IDeliveryOrderEntity TryGetDeliveryByRideId(Guid rideId)
        {
            // Returns null when no delivery has this ride, and throws if more than one does, as
            // SingleOrDefault requires.
            return Services.FrontEntities.GetAll<IDeliveryOrderEntity>()
                .SingleOrDefault(deliveryOrder => deliveryOrder.Delivery.CurrentRide != null &&
                                                  deliveryOrder.Delivery.CurrentRide.Id == rideId);
        }

        /// <summary>
        /// Set pr delete external courier service data.
        /// </summary>
        /// <param name="deliveryOrder">delivery order</param>
        /// <param name="newData">Set value or delete if null</param>
        /// <param name="authUser">auth user</param>
        public void SetExternalCourierServiceData(IDeliveryOrderBuilder deliveryOrder, IExternalCourierServiceData newData, IUser authUser)
        {
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }

            if (authUser == null)
            {
                throw new ArgumentNullException(nameof(authUser));
            }

            var delivery = deliveryOrder.Delivery;

            // The comment is merged first, against the old ECS courier comment still on the
            // builder, before any data is replaced.
            delivery.Comment = ServiceFactory.Instance.Deliveries.CalculateDeliveryCommentWithCourierComment(delivery.Comment, newData?.Courier?.Comment, delivery.ExternalCourierServiceData?.Courier?.Comment);

            if (newData != null)
            {
                // The saved entity gives the previous courier and ride. It is null for an order
                // that was never saved.
                var oldOrder = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);
                var oldEcsCourier = oldOrder?.Delivery.ExternalCourierServiceData?.Courier;
                //Проверка на надобность кинуть событие 'Курьер ECS назначен на доставку'. В этом случае в данных будет содержаться информация о курьере, но будет отсутсвовать информация об экстернал сервисе (ECS)
                var newEcsCourier = newData.Courier;
                delivery.ExternalCourierServiceData = newData;
                // The assigned event is fired when the courier object differs by reference from
                // the saved one, including when either side is null.
                if (newEcsCourier != oldEcsCourier)
                {
                    Services.FrontEvents.FireDeliveryRideEcsCourierAssigned(deliveryOrder, authUser, delivery.GetCustomer());
                }

                // An existing ride is kept, together with the new data as set above, when neither
                // the delivery time nor the address has changed from the saved order.
                if (oldOrder?.Delivery.CurrentRide != null)
                {
                    if (delivery.DeliverTime == oldOrder.Delivery.DeliverTime &&
                        Address.AddressesEqualityComparer.Instance.Equals(delivery.Address, oldOrder.Delivery.Address))
                    {
                        Log.Debug($"A ride: {delivery.CurrentRide} remains the same for a delivery '{delivery.Id}', as delivery address and delivery date are unchanged.");
                        return;
                    }
                }

                // Otherwise a new ride is made from the service and its offer. The ECS data is
                // then reduced to the service alone, so the courier set above is dropped, and the
                // ride-created event is fired.
                delivery.CurrentRide = new Ride(Guid.NewGuid(), newData.Service.Id, newData.Service.DeliveryOfferId);
                delivery.ExternalCourierServiceData = new ExternalCourierServiceData(newData.Service, null);
                Log.Debug($"A new ride: {delivery.CurrentRide} is created for a delivery '{delivery.Id}'. ECS courier is set to null.");
                Services.FrontEvents.FireDeliveryRideCreated(deliveryOrder, authUser, delivery.TryGetCustomer());
            }
            else if (delivery.CurrentRide != null)
            {
                Log.Debug($"Deleting a ride: {delivery.CurrentRide} for a delivery '{delivery.Id}'.");
                Services.FrontEvents.FireDeliveryRideCanceled(deliveryOrder, authUser, delivery.TryGetCustomer());
                delivery.ExternalCourierServiceData = null;
                delivery.CurrentRide = null;
            }
        }

        public void SetRideStatusAndMarkDeliveryIfProblem(
            IDeliveryOrderBuilder deliveryOrder, RideStatus newStatus, string newStatusDetails)
        {
            // A ride is required; without one this throws.
            if (deliveryOrder.Delivery.CurrentRide == null)
            {
                throw new InvalidOperationException(
                    "Can not change ride status of a delivery without a ride.");
            }

            deliveryOrder.Delivery.CurrentRide.SetStatus(newStatus, newStatusDetails);

            // A problem status sets HasProblem. A later good status does not clear it.
            if (deliveryOrder.Delivery.CurrentRide.IsProblemStatus)
            {
                deliveryOrder.Delivery.HasProblem = true;

                Log.Debug($"Marking delivery order #{deliveryOrder.Number} ({deliveryOrder.Id}) as having problem " +
                          $"as it's new ride status {newStatus} is problem one.");
            }
        }

        public string TryGetRideStatusProblemCommentText(Ride ride)
        {
            // Null for no ride or for a ride whose status is not a problem; otherwise the status
            // details, which may themselves be null.
            if (ride == null || !ride.IsProblemStatus)
            {
                return null;
            }

            return ride.StatusDetails;
        }
                
        public bool TrySetDeliveryDelivered(IDeliveryOrderBuilder deliveryOrder)
        {
            // Only an OnWay delivery can become Delivered; for any other status the method logs
            // and returns false without changing anything.
            if (deliveryOrder.Delivery.Status != DeliveryStatus.OnWay)
            {
                Log.Debug($"Can't set status of delivery order #{deliveryOrder.Number} ({deliveryOrder.Id})" +
                    $" to Delivered. Can deliver only if delivery is OnWay.");
                return false;
            }

            deliveryOrder.Delivery.Status = DeliveryStatus.Delivered;
            // The actual delivery time is set to the current clock time when the status changes.
            deliveryOrder.Delivery.ActualTime = DateTime.Now;

            Log.Debug($"Setting status of delivery order #{deliveryOrder.Number} ({deliveryOrder.Id}) to Delivered.");

            return true;
        }

        public void SetDeliveryDelivered(IDeliveryOrderBuilder deliveryOrder)
        {
            // The throwing form of TrySetDeliveryDelivered, for callers that treat a non-OnWay
            // delivery as an error.
            if (!TrySetDeliveryDelivered(deliveryOrder))
            {
                throw new InvalidOperationException(
                    $"Error changing status delivery #{deliveryOrder.Number} ({deliveryOrder.Id})." +
                    $" Can deliver only if delivery is OnWay.");
            }
        }

        public void NotifyNonSavedDeliveryOrderRemoved(IDeliveryOrder deliveryOrder)
        {
            // Pushes the order to current subscribers of NonSavedDeliveryOrderRemoved.
            nonSavedDeliveryOrderRemoved.OnNext(deliveryOrder);
        }

        #region CommonInterfaceHelper

        /// <summary>
        /// Adapts a delivery order to the common IDelivery shape that
        /// AutoAdditionService.CalculateAutoAdditionItems reads.
        /// </summary>
        private static class CommonInterfaceHelper
        {
            public static Brarovo.Common.Interfaces.IDelivery Convert(IDeliveryOrder order) => new CommonDeliveryWrapper(order);

            private sealed class CommonDeliveryWrapper : Brarovo.Common.Interfaces.IDelivery
            {
                private readonly IDeliveryOrder order;

                public CommonDeliveryWrapper(IDeliveryOrder order)
                {
                    if (order == null)
                    {
                        throw new ArgumentNullException(nameof(order));
                    }

                    this.order = order;
                }

                /// <summary>
                /// The person count is the order's initial guest amount, not the current number of
                /// guests.
                /// </summary>
                public int GetPersonsCount() => order.InitialGuestsAmount;

                public IEnumerable<IDeliveryOrderItem> GetOrderItems(bool excludeNotDeleted = false)
                {
                    // With the flag true, deleted items are filtered out; with false, all cooking
                    // items are listed.
                    var orderItems = excludeNotDeleted ? order.Items.OfType<ICookingOrderItem>().WhereNotDeleted() : order.Items.OfType<ICookingOrderItem>();
                    foreach (var item in orderItems)
                    {
                        // A product item gives one entry. Every other cooking item is cast to a
                        // compound item and gives its primary component, plus the secondary one
                        // when present; both use the compound's guest and print state.
                        if (item is IProductOrderItem productItem)
                        {
                            yield return new OrderItem(productItem.Dish.Id, productItem.Amount, productItem.GuestId, productItem.PrintTime.HasValue);
                        }
                        else
                        {
                            var compoundItem = (ICompoundOrderItem)item;
                            var primaryComponent = compoundItem.PrimaryComponent;
                            yield return new OrderItem(primaryComponent.Dish.Id, primaryComponent.Amount, compoundItem.GuestId, compoundItem.PrintTime.HasValue);

                            var secondaryComponent = compoundItem.SecondaryComponent;
                            if (secondaryComponent != null)
                            {
                                yield return new OrderItem(secondaryComponent.Dish.Id, secondaryComponent.Amount, compoundItem.GuestId, compoundItem.PrintTime.HasValue);
                            }
                        }
                    }
                }

                public bool GetSplitBetweenPersons() => order.Delivery.SplitBetweenPersons;

                public IEnumerable<Guid> GetGuestsIds() => order.Guests.Select(guest => guest.Id);
            }

            /// <summary>
            /// An immutable snapshot of one item's product, amount, guest and printed flag, taken
            /// when the adapter enumerates.
            /// </summary>
            private sealed class OrderItem : IDeliveryOrderItem
            {
                private readonly Guid productId;
                private readonly decimal amount;
                private readonly Guid guestId;
                private readonly bool isItemPrinted;

                public OrderItem(Guid productId, decimal amount, Guid guestId, bool isItemPrinted)
                {
                    this.productId = productId;
                    this.amount = amount;
                    this.guestId = guestId;
                    this.isItemPrinted = isItemPrinted;
                }

                public Guid GetProductId()
                {
                    return productId;
                }

                public decimal GetAmount()
                {
                    return amount;
                }

                public Guid GetGuestId()
                {
                    return guestId;
                }

                public bool IsItemPrinted()
                {
                    return isItemPrinted;
                }
            }
        }

        #endregion

        #region IDeliveryService properties

        /// <summary>
        /// As the kitchen's stages: with the packed status set on cooking, Processing4 is the
        /// cooked stage and Processed the packed one; without it, Processed is the cooked stage
        /// and no stage is packed. The stages before the cooked one are for cooking.
        /// </summary>
        private void InitProcessingStatusStages(bool packedStatusOnCookingEnabled)
        {
            // Relies on the enum order of the stages. With packing on: cooking is
            // Idle..Processing3, cooked is Processing4 and Processed, and packed is Processed, so
            // Processed sits in two arrays. With packing off: cooking is Idle..Processing4, cooked
            // is Processed alone, and packed is empty.
            var cooked = packedStatusOnCookingEnabled ? OrderProcessingStatus.Processing4 : OrderProcessingStatus.Processed;
            var stages = new[] { OrderProcessingStatus.Idle, OrderProcessingStatus.Processing1, OrderProcessingStatus.Processing2,
                OrderProcessingStatus.Processing3, OrderProcessingStatus.Processing4, OrderProcessingStatus.Processed };
            ProcessingStatusesForCooking = stages.Where(stage => stage < cooked).ToArray();
            ProcessingStatusesForCooked = stages.Where(stage => stage >= cooked).ToArray();
            ProcessingStatusesForPacked = packedStatusOnCookingEnabled ? new[] { OrderProcessingStatus.Processed } : new OrderProcessingStatus[0];
        }

        /// <summary>
        /// Null until Init runs, then replaced as a whole on every cafe setup change; readers
        /// should not keep an old array.
        /// </summary>
        public OrderProcessingStatus[] ProcessingStatusesForCooking { get; private set; }
        public OrderProcessingStatus[] ProcessingStatusesForCooked { get; private set; }
        public OrderProcessingStatus[] ProcessingStatusesForPacked { get; private set; }

        /// <summary>
        /// Exposes the subject only as an observable, so callers can subscribe but cannot push.
        /// </summary>
        public IObservable<IDeliveryOrder> NonSavedDeliveryOrderRemoved => nonSavedDeliveryOrderRemoved;

        #endregion
    }
}
