/*
 * Forwards five LuckyTicketService operations to the remote side: reading card info from
 * MagnetTrackData, applying and cancelling a discount, and processing a payment and its
 * cancellation. The constructor sets up one RemoteMethodCaller per operation with its named, typed
 * arguments. Every public overload only builds an object array in registration order and passes it
 * to that caller. Results come back as a returned IServiceMethodCall, through a result and error
 * handler pair, or as a Task. cancelDicount is the only operation typed to object, and its
 * callback receives no value.
 */
#pragma warning disable 1591

namespace Brarovo.Data.V3 {
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using System;
    using System.Threading.Tasks;

    internal class LuckyTicketService : ILuckyTicketService {

        /// <summary>
        /// Five readonly callers, one per remote method. Each is assigned once in the constructor
        /// and shared by the three overloads of the matching public method.
        /// </summary>
        private readonly RemoteMethodCaller cancelDicountCaller;
        private readonly RemoteMethodCaller getLuckyTicketCardInfoCaller;
        private readonly RemoteMethodCaller processCancelPaymentCaller;
        private readonly RemoteMethodCaller processDicountCaller;
        private readonly RemoteMethodCaller processPaymentCaller;

        internal LuckyTicketService() {
            cancelDicountCaller = new RemoteMethodCaller("LuckyTicketService", "cancelDicount");
            cancelDicountCaller.AddArg("discountInfo", typeof(LuckyTicketDiscountInfo));
            getLuckyTicketCardInfoCaller = new RemoteMethodCaller("LuckyTicketService", "getLuckyTicketCardInfo");
            getLuckyTicketCardInfoCaller.AddArg("trackData", typeof(MagnetTrackData));
            processCancelPaymentCaller = new RemoteMethodCaller("LuckyTicketService", "processCancelPayment");
            // processCancelPayment takes a transaction string before the cheque info, and all
            // three ProcessCancelPayment overloads keep that order.
            processCancelPaymentCaller.AddArg("transaction", typeof(string));
            processCancelPaymentCaller.AddArg("chequeInfo", typeof(LuckyTicketChequeInfo));
            processDicountCaller = new RemoteMethodCaller("LuckyTicketService", "processDicount");
            processDicountCaller.AddArg("orderInfo", typeof(OrderInfo));
            processDicountCaller.AddArg("discountInfo", typeof(LuckyTicketDiscountInfo));
            processPaymentCaller = new RemoteMethodCaller("LuckyTicketService", "processPayment");
            // processPayment has the longest argument list: orderInfo, paymentInfo, chequeInfo.
            // All three ProcessPayment overloads build { orderInfo, paymentInfo, chequeInfo } in
            // exactly this order.
            processPaymentCaller.AddArg("orderInfo", typeof(OrderInfo));
            processPaymentCaller.AddArg("paymentInfo", typeof(LuckyTicketPaymentItemInfo));
            processPaymentCaller.AddArg("chequeInfo", typeof(LuckyTicketChequeInfo));
        }

        /// <summary>
        /// CancelDicount is typed to object in the call-object and Task forms. Its callback
        /// overload uses the non-generic CallAsync with a parameterless Action, so callback users
        /// get no result value.
        /// </summary>
        public IServiceMethodCall<object> CancelDicount(LuckyTicketDiscountInfo discountInfo) {
            return cancelDicountCaller.CreateCall<object>(new object[] { discountInfo });
        }

        public IServiceMethodCall<LuckyTickedBaseCardInfo> GetLuckyTicketCardInfo(MagnetTrackData trackData) {
            return getLuckyTicketCardInfoCaller.CreateCall<LuckyTickedBaseCardInfo>(new object[] { trackData });
        }

        /// <summary>
        /// Returns a LuckyTicketChequeInfo, the same type passed in as chequeInfo; ProcessPayment
        /// shares that result type.
        /// </summary>
        public IServiceMethodCall<LuckyTicketChequeInfo> ProcessCancelPayment(string transaction, LuckyTicketChequeInfo chequeInfo) {
            return processCancelPaymentCaller.CreateCall<LuckyTicketChequeInfo>(new object[] { transaction, chequeInfo });
        }

        /// <summary>
        /// ProcessDicount is typed to return a string, unlike the cheque-returning payment
        /// operations.
        /// </summary>
        public IServiceMethodCall<string> ProcessDicount(OrderInfo orderInfo, LuckyTicketDiscountInfo discountInfo) {
            return processDicountCaller.CreateCall<string>(new object[] { orderInfo, discountInfo });
        }

        public IServiceMethodCall<LuckyTicketChequeInfo> ProcessPayment(OrderInfo orderInfo, LuckyTicketPaymentItemInfo paymentInfo, LuckyTicketChequeInfo chequeInfo) {
            return processPaymentCaller.CreateCall<LuckyTicketChequeInfo>(new object[] { orderInfo, paymentInfo, chequeInfo });
        }

        /// <summary>
        /// Non-generic CallAsync: the resultHandler is a parameterless Action. As elsewhere, it is
        /// passed before errorHandler despite the signature's order.
        /// </summary>
        public void CancelDicount(LuckyTicketDiscountInfo discountInfo, AsyncErrorHandler errorHandler, System.Action resultHandler) {
            cancelDicountCaller.CallAsync(new object[] { discountInfo }, resultHandler, errorHandler);
        }

        public void GetLuckyTicketCardInfo(MagnetTrackData trackData, AsyncErrorHandler errorHandler, System.Action<LuckyTickedBaseCardInfo> resultHandler) {
            getLuckyTicketCardInfoCaller.CallAsync<LuckyTickedBaseCardInfo>(new object[] { trackData }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Two-argument array { transaction, chequeInfo }; a null transaction string goes into the
        /// array unchanged.
        /// </summary>
        public void ProcessCancelPayment(string transaction, LuckyTicketChequeInfo chequeInfo, AsyncErrorHandler errorHandler, System.Action<LuckyTicketChequeInfo> resultHandler) {
            processCancelPaymentCaller.CallAsync<LuckyTicketChequeInfo>(new object[] { transaction, chequeInfo }, resultHandler, errorHandler);
        }

        public void ProcessDicount(OrderInfo orderInfo, LuckyTicketDiscountInfo discountInfo, AsyncErrorHandler errorHandler, System.Action<string> resultHandler) {
            processDicountCaller.CallAsync<string>(new object[] { orderInfo, discountInfo }, resultHandler, errorHandler);
        }

        public void ProcessPayment(OrderInfo orderInfo, LuckyTicketPaymentItemInfo paymentInfo, LuckyTicketChequeInfo chequeInfo, AsyncErrorHandler errorHandler, System.Action<LuckyTicketChequeInfo> resultHandler) {
            processPaymentCaller.CallAsync<LuckyTicketChequeInfo>(new object[] { orderInfo, paymentInfo, chequeInfo }, resultHandler, errorHandler);
        }

        /// <summary>
        /// The result is typed object, the same as in the call-object form of CancelDicount.
        /// </summary>
        public Task<object> CancelDicount(LuckyTicketDiscountInfo discountInfo, object asyncState, TimeSpan? requestTimeout = default) {
            return cancelDicountCaller.Call<object>(new object[] { discountInfo }, asyncState, requestTimeout);
        }

        public Task<LuckyTickedBaseCardInfo> GetLuckyTicketCardInfo(MagnetTrackData trackData, object asyncState, TimeSpan? requestTimeout = default) {
            return getLuckyTicketCardInfoCaller.Call<LuckyTickedBaseCardInfo>(new object[] { trackData }, asyncState, requestTimeout);
        }

        public Task<LuckyTicketChequeInfo> ProcessCancelPayment(string transaction, LuckyTicketChequeInfo chequeInfo, object asyncState, TimeSpan? requestTimeout = default) {
            return processCancelPaymentCaller.Call<LuckyTicketChequeInfo>(new object[] { transaction, chequeInfo }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Task form that forwards orderInfo, then discountInfo, along with asyncState and
        /// requestTimeout.
        /// </summary>
        public Task<string> ProcessDicount(OrderInfo orderInfo, LuckyTicketDiscountInfo discountInfo, object asyncState, TimeSpan? requestTimeout = default) {
            return processDicountCaller.Call<string>(new object[] { orderInfo, discountInfo }, asyncState, requestTimeout);
        }

        /// <summary>
        /// asyncState and requestTimeout go straight to Call; an omitted timeout is passed as null.
        /// </summary>
        public Task<LuckyTicketChequeInfo> ProcessPayment(OrderInfo orderInfo, LuckyTicketPaymentItemInfo paymentInfo, LuckyTicketChequeInfo chequeInfo, object asyncState, TimeSpan? requestTimeout = default) {
            return processPaymentCaller.Call<LuckyTicketChequeInfo>(new object[] { orderInfo, paymentInfo, chequeInfo }, asyncState, requestTimeout);
        }
    }
}

#pragma warning restore 1591
