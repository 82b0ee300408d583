/*
 * Bundles the data needed to cancel an order: payment returns, delivery cancellation parameters,
 * deletion details for order items, an optional reserve cancellation cause and the authorization
 * data. Only the authorization data is checked for null; every other argument is stored as given,
 * so code that reads them has to handle null itself.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Orders
{
    /// <summary>
    /// Order cancellation support class.
    /// </summary>
    public sealed class OrderCancelInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderCancelInfo"/> class.
        /// </summary>
        public OrderCancelInfo(
            IList<ReturnPaymentInfo> returnPaymentInfos,
            DeliveryCancellationParams deliveryCancellationParams,
            IDeletionInfo deleteOrderItemInfo,
            ReserveCancelCause? reserveCancelCause,
            IAuthData authData)
        {
            if (authData == null) throw new System.ArgumentNullException("authData");

            AuthData = authData;
            ReturnPaymentInfos = returnPaymentInfos;
            DeliveryCancellationParams = deliveryCancellationParams;
            DeleteOrderItemInfo = deleteOrderItemInfo;
            ReserveCancelCause = reserveCancelCause;
        }

        public IAuthData AuthData { get; }

        public IList<ReturnPaymentInfo> ReturnPaymentInfos { get; }

        public DeliveryCancellationParams DeliveryCancellationParams { get; }

        /// <summary>
        /// Unlike the other properties, this one has a public setter, so the deletion info can be
        /// replaced after construction.
        /// </summary>
        public IDeletionInfo DeleteOrderItemInfo { get; set; }

        public ReserveCancelCause? ReserveCancelCause { get; }
    }
}
