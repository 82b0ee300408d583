/*
 * Bundles what an order cancellation needs: refund payment infos, delivery cancellation
 * parameters, item deletion info, an optional reserve cancel cause and an optional cash register,
 * with auth data as the one required value.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders
{
    public sealed class OrderCancelInfo
    {
        public OrderCancelInfo(IList<ReturnPaymentInfo> returnPaymentInfos, DeliveryCancellationParams deliveryCancellationParams, IDeletionInfo deleteOrderItemInfo, ReserveCancelCause? reserveCancelCause, IAuthData authData, ICashRegister cashRegisterForReturnChequeBeforePayment = null)
        {
            // Only authData is checked, so every other argument may be null, and the cash register
            // defaults to null when omitted.
            if (authData == null)
                throw new System.ArgumentNullException(nameof(authData));

            AuthData = authData;
            ReturnPaymentInfos = returnPaymentInfos;
            DeliveryCancellationParams = deliveryCancellationParams;
            DeleteOrderItemInfo = deleteOrderItemInfo;
            ReserveCancelCause = reserveCancelCause;
            CashRegisterForReturnChequeBeforePayment = cashRegisterForReturnChequeBeforePayment;
        }

        public IAuthData AuthData { get; }
        public IList<ReturnPaymentInfo> ReturnPaymentInfos { get; }
        public DeliveryCancellationParams DeliveryCancellationParams { get; }
        /// <summary>
        /// This is the only settable property, so the deletion info can be supplied or replaced
        /// after construction.
        /// </summary>
        public IDeletionInfo DeleteOrderItemInfo { get; set; }
        public ReserveCancelCause? ReserveCancelCause { get; }
        public ICashRegister CashRegisterForReturnChequeBeforePayment { get; }
    }
}
