/*
 * Declares the cash server's delivery contract. It covers creating delivery orders under a lock,
 * split deliveries, courier assignment and courier debt, delivery restrictions and cost, and the
 * state of external courier rides. Operations that change an order take an IDeliveryOrderBuilder,
 * while checks and notifications take the built IDeliveryOrder or IDeliveryOrderEntity. Several of
 * the changing operations also require an ILockedObjectsToken, so a caller must already hold one
 * before calling them. The interface extends IInitable, so an implementation also takes part in
 * that initialization contract.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    public interface IDeliveryService: IInitable
    {
        #region Создание доставки и ридонли операции

        /// <summary>
        /// Returns the new delivery wrapped in an ILockHolder, so the caller gets the entity
        /// together with its lock. Each predefined argument is optional and defaults to null, which
        /// lets a caller fix the order type, number, order id or delivery id in advance.
        /// </summary>
        ILockHolder<IDeliveryOrderEntity> CreateDelivery(DateTime createTime, DateTime deliverDateTime,
            IUser deliveryOperator, IOrderType predefinedOrderType = null, int? predefinedNumber = null,
            Guid? predefinedOrderId = null, Guid? predefinedDeliveryId = null);

        IEnumerable<IDeliveryOrderEntity> GetSplitDeliveryOrders(IDeliveryOrderEntity order);
        
        void PrintServiceCheque(IDeliveryOrderBuilder orderBuilder, List<IRootOrderItemBuilder> items, ILockedObjectsToken token, IUser user = null);

        #endregion

        #region Курьеры

        /// <summary>
        /// Applies one common courier to the split deliveries of the given order. It needs both the
        /// authenticated user and a locked-objects token.
        /// </summary>
        void UpdateCourierOnSplitDeliveries(IDeliveryOrderBuilder order, ICourier commonCourier,
            IUser authUser, ILockedObjectsToken token);

        /// <summary>
        /// Takes the previous courier comment separately from the new one, so the result can be
        /// computed from the delivery comment with the old courier text taken into account.
        /// </summary>
        string CalculateDeliveryCommentWithCourierComment(string deliveryComment, string courierComment, string oldCourierComment);

        bool IsEmptyCustomerPhone(string phone);

        IReadOnlyCollection<ICourierWorkload> GetCourierWorkload();

        #endregion


        #region Выдача долга курьеру

        /// <summary>
        /// Returns a bool and takes a CallerDeterminator. isAutoPayOut defaults to false, and the
        /// progress-message callback is optional and may be null.
        /// </summary>
        bool PayOutOnCourierIfNeed(IDeliveryOrderBuilder deliveryOrder, IUser courier, CallerDeterminator determinator,
            bool isAutoPayOut = false, Action<string> changeProgressBarMessage = null);

        /// <summary>
        /// Mirrors PayOutOnCourierIfNeed for the pay-in direction, with the same optional auto flag
        /// and optional progress callback.
        /// </summary>
        bool PayInOnCourierIfNeed(IDeliveryOrderBuilder deliveryOrder, IUser courier, CallerDeterminator determinator, bool isAutoPayOut = false, Action<string> changeProgressBarMessage = null);

        #endregion

        #region Проверка долга курьера
        /// <summary>
        /// Returns a Pair of a flag and a text. isPayDelivery defaults to false.
        /// </summary>
        Pair<bool, string> CheckCourierDebt(IDeliveryOrder delivery, IUser courier, bool isPayDelivery = false);
        /// <summary>
        /// Variant that returns only a bool and takes an explicit IPermissionChecker instead of
        /// producing a message.
        /// </summary>
        bool CheckCourierDebtWithoutMessage(IDeliveryOrder delivery, IUser courier, IPermissionChecker permissionChecker);
        #endregion

        #region Ограничения доставки
        IFrontDeliverySettings GetFrontDeliverySettings();

        /// <summary>
        /// Receives an IBackgroundRunner, and the outcome comes back as a CheckConditionResult
        /// rather than a bool.
        /// </summary>
        CheckConditionResult CheckDeliveryRestrictions(IDeliveryOrderBuilder order, IBackgroundRunner backgroundRunner);

        #endregion

        bool HandleAutoAdditionAndDeliveryCost(IDeliveryOrderBuilder order, Guid? deliveryServiceProductId,
            IUser waiter, Func<IProduct, IRestaurantSection, bool> checkProductCookingPlace);

        /// <summary>
        /// Web counterpart of HandleAutoAdditionAndDeliveryCost. It differs only by an extra
        /// nullable deliveryCost argument supplied by the caller.
        /// </summary>
        bool HandleDeliveryCostForWeb(IDeliveryOrderBuilder order, Guid? deliveryServiceProductId, decimal? deliveryCost,
            IUser waiter, Func<IProduct, IRestaurantSection, bool> checkProductCookingPlace);
        void FireDelayPredictionEventIfNeed(IDeliveryOrder order, IUser authUser);
        bool PrintDeliveryBill(IDeliveryOrderBuilder order);

        void CancelSend(IDeliveryOrderBuilder orderBuilder, IUser authUser, ILockedObjectsToken token);

        //методы работы с интеграцией с внешними службами доставки
        IDeliveryOrderEntity TryGetDeliveryByRideId(Guid rideId);
        void SetExternalCourierServiceData(IDeliveryOrderBuilder deliveryOrder, IExternalCourierServiceData data,
            IUser authUser);
        /// <summary>
        /// Takes the new ride status together with its detail text.
        /// </summary>
        void SetRideStatusAndMarkDeliveryIfProblem(IDeliveryOrderBuilder deliveryOrder, RideStatus newStatus, string newStatusDetails);
        string TryGetRideStatusProblemCommentText(Ride ride);

        /// <summary>
        /// The Try form reports success as a bool, while SetDeliveryDelivered below returns
        /// nothing.
        /// </summary>
        bool TrySetDeliveryDelivered(IDeliveryOrderBuilder deliveryOrder);
        void SetDeliveryDelivered(IDeliveryOrderBuilder deliveryOrder);
        /// <summary>
        /// Takes the same IDeliveryOrder type that the NonSavedDeliveryOrderRemoved observable
        /// emits.
        /// </summary>
        void NotifyNonSavedDeliveryOrderRemoved(IDeliveryOrder order);

        /// <summary>
        /// Each of these three properties exposes an array of processing statuses for one kitchen
        /// stage: cooking, cooked or packed.
        /// </summary>
        OrderProcessingStatus[] ProcessingStatusesForCooking { get; }

        OrderProcessingStatus[] ProcessingStatusesForCooked { get; }

        OrderProcessingStatus[] ProcessingStatusesForPacked { get; }

        IObservable<IDeliveryOrder> NonSavedDeliveryOrderRemoved { get; }
    }
}
