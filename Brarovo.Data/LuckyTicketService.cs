/*
 * Connects client code to the remote lucky_ticket service. The service looks up card info from
 * magnetic track data and handles discounts, payments and their cancellation. The constructor
 * creates five RemoteMethodCallers with their ordered argument lists. Each remote method is
 * offered through CreateCall, through CallAsync with callbacks, and through a Task-returning Call.
 * Card info, payment and cancel-payment results are typed, and ProcessDicount returns a string.
 * CancelDicount has no typed result, so its callback overload takes a plain Action and its other
 * overloads use object.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;

    using NodaTime;

    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;

    class LuckyTicketService : ILuckyTicketService
    {
        /// <summary>
        /// Field names follow the remote method names, but the remote target itself is set only by
        /// the strings passed in the constructor.
        /// </summary>
        readonly RemoteMethodCaller cancelDicountCaller;
        readonly RemoteMethodCaller getLuckyTicketCardInfoCaller;
        readonly RemoteMethodCaller processCancelPaymentCaller;
        readonly RemoteMethodCaller processDicountCaller;
        readonly RemoteMethodCaller processPaymentCaller;

        internal LuckyTicketService()
        {
            // All five callers target the lucky_ticket service name.
            cancelDicountCaller = new RemoteMethodCaller("lucky_ticket", "cancelDicount");
            cancelDicountCaller.AddArg("discountInfo", typeof(LuckyTicketDiscountInfo ));
            getLuckyTicketCardInfoCaller = new RemoteMethodCaller("lucky_ticket", "getLuckyTicketCardInfo");
            getLuckyTicketCardInfoCaller.AddArg("trackData", typeof(MagnetTrackData ));
            processCancelPaymentCaller = new RemoteMethodCaller("lucky_ticket", "processCancelPayment");
            // processCancelPayment takes a transaction string first and the cheque info second.
            // The overloads below pass them in that order.
            processCancelPaymentCaller.AddArg("transaction", typeof(string));
            processCancelPaymentCaller.AddArg("chequeInfo", typeof(LuckyTicketChequeInfo ));
            // processDicount takes the order info before the discount info. cancelDicount takes
            // only the discount info.
            processDicountCaller = new RemoteMethodCaller("lucky_ticket", "processDicount");
            processDicountCaller.AddArg("orderInfo", typeof(OrderInfo ));
            processDicountCaller.AddArg("discountInfo", typeof(LuckyTicketDiscountInfo ));
            // processPayment has the longest argument list: order info, then payment item, then
            // cheque info. All three overloads keep that order.
            processPaymentCaller = new RemoteMethodCaller("lucky_ticket", "processPayment");
            processPaymentCaller.AddArg("orderInfo", typeof(OrderInfo ));
            processPaymentCaller.AddArg("paymentInfo", typeof(LuckyTicketPaymentItemInfo ));
            processPaymentCaller.AddArg("chequeInfo", typeof(LuckyTicketChequeInfo ));
        }

        /// <summary>
        /// CancelDicount has no typed result, so this call object and the Task overload use object
        /// as the result type.
        /// </summary>
        public IServiceMethodCall< object > CancelDicount( LuckyTicketDiscountInfo discountInfo)
        {
            return cancelDicountCaller.CreateCall<object>(discountInfo);
        }

        public IServiceMethodCall< LuckyTickedBaseCardInfo > GetLuckyTicketCardInfo( MagnetTrackData trackData)
        {
            return getLuckyTicketCardInfoCaller.CreateCall<LuckyTickedBaseCardInfo >(trackData);
        }

        /// <summary>
        /// Both payment methods take a LuckyTicketChequeInfo argument and also return one.
        /// </summary>
        public IServiceMethodCall< LuckyTicketChequeInfo > ProcessCancelPayment( string transaction, LuckyTicketChequeInfo chequeInfo)
        {
            return processCancelPaymentCaller.CreateCall<LuckyTicketChequeInfo >(transaction, chequeInfo);
        }

        public IServiceMethodCall< string > ProcessDicount( OrderInfo orderInfo, LuckyTicketDiscountInfo discountInfo)
        {
            return processDicountCaller.CreateCall<string >(orderInfo, discountInfo);
        }

        public IServiceMethodCall< LuckyTicketChequeInfo > ProcessPayment( OrderInfo orderInfo, LuckyTicketPaymentItemInfo paymentInfo, LuckyTicketChequeInfo chequeInfo)
        {
            return processPaymentCaller.CreateCall<LuckyTicketChequeInfo >(orderInfo, paymentInfo, chequeInfo);
        }


        /// <summary>
        /// Uses the non-generic CallAsync, whose resultHandler is a plain Action with no value, to
        /// match the untyped result.
        /// </summary>
        public void CancelDicount(LuckyTicketDiscountInfo discountInfo, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            cancelDicountCaller.CallAsync(new object[]{discountInfo}, resultHandler, errorHandler);
        }

        /// <summary>
        /// The track data is sent as the only argument, and the card info comes back as a
        /// LuckyTickedBaseCardInfo.
        /// </summary>
        public void GetLuckyTicketCardInfo(MagnetTrackData trackData, AsyncErrorHandler errorHandler, Action< LuckyTickedBaseCardInfo > resultHandler)
        {
            getLuckyTicketCardInfoCaller.CallAsync<LuckyTickedBaseCardInfo >(new object[]{trackData}, resultHandler, errorHandler);
        }

        public void ProcessCancelPayment(string transaction, LuckyTicketChequeInfo chequeInfo, AsyncErrorHandler errorHandler, Action< LuckyTicketChequeInfo > resultHandler)
        {
            processCancelPaymentCaller.CallAsync<LuckyTicketChequeInfo >(new object[]{transaction, chequeInfo}, resultHandler, errorHandler);
        }

        public void ProcessDicount(OrderInfo orderInfo, LuckyTicketDiscountInfo discountInfo, AsyncErrorHandler errorHandler, Action< string > resultHandler)
        {
            processDicountCaller.CallAsync<string >(new object[]{orderInfo, discountInfo}, resultHandler, errorHandler);
        }

        public void ProcessPayment(OrderInfo orderInfo, LuckyTicketPaymentItemInfo paymentInfo, LuckyTicketChequeInfo chequeInfo, AsyncErrorHandler errorHandler, Action< LuckyTicketChequeInfo > resultHandler)
        {
            // Arguments are placed in the array by position, so they must stay in the AddArg
            // order: orderInfo, paymentInfo, chequeInfo.
            processPaymentCaller.CallAsync<LuckyTicketChequeInfo >(new object[]{orderInfo, paymentInfo, chequeInfo}, resultHandler, errorHandler);
        }



        /// <summary>
        /// Here the untyped result is exposed as Task&lt;object&gt;. The callback overload, by
        /// contrast, reports completion without a value.
        /// </summary>
        public Task< object > CancelDicount(LuckyTicketDiscountInfo discountInfo, object asyncState, TimeSpan? requestTimeout = null)
        {
            return cancelDicountCaller.Call< object >(new object[]{discountInfo}, asyncState, requestTimeout);
        }
        public Task< LuckyTickedBaseCardInfo > GetLuckyTicketCardInfo(MagnetTrackData trackData, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getLuckyTicketCardInfoCaller.Call< LuckyTickedBaseCardInfo >(new object[]{trackData}, asyncState, requestTimeout);
        }
        public Task< LuckyTicketChequeInfo > ProcessCancelPayment(string transaction, LuckyTicketChequeInfo chequeInfo, object asyncState, TimeSpan? requestTimeout = null)
        {
            return processCancelPaymentCaller.Call< LuckyTicketChequeInfo >(new object[]{transaction, chequeInfo}, asyncState, requestTimeout);
        }
        public Task< string > ProcessDicount(OrderInfo orderInfo, LuckyTicketDiscountInfo discountInfo, object asyncState, TimeSpan? requestTimeout = null)
        {
            // The discount call yields a string, which is passed back without interpretation.
            return processDicountCaller.Call< string >(new object[]{orderInfo, discountInfo}, asyncState, requestTimeout);
        }
        public Task< LuckyTicketChequeInfo > ProcessPayment(OrderInfo orderInfo, LuckyTicketPaymentItemInfo paymentInfo, LuckyTicketChequeInfo chequeInfo, object asyncState, TimeSpan? requestTimeout = null)
        {
            return processPaymentCaller.Call< LuckyTicketChequeInfo >(new object[]{orderInfo, paymentInfo, chequeInfo}, asyncState, requestTimeout);
        }
    }
}
