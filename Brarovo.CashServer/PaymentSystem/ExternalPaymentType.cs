/*
 * Describes a non-cash payment type served by an external payment system. It converts to and from
 * ExternalApiPaymentType, holding the cash receipt account resolved during conversion. It builds
 * card order payment and prepayment transactions that carry that account and the cash register's
 * mapping for the item's type. Item creation goes through DataFactory, while return-without-order
 * support, the fiscal group and the return itself go to ApiExtensions under PaymentSystem.Name.
 */
namespace Brarovo.CashServer.PaymentSystem
{
    using Brarovo.CashServer.Data;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Payment;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.MoneyBox.PaymentRegistrationInfo;
    using Brarovo.Data;
    using System;
    using Framework.Common.XmlSerialization.DeserializationContexts;
    using CardOrderTransaction = Brarovo.CashServer.Data.CardOrderTransaction;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Data.Entities;

    public sealed class ExternalPaymentType : NonCashPaymentType, IRmsAssignable<ExternalApiPaymentType>, IExternalPaymentType
    {
        public ExternalPaymentType()
        {
        }

        public override Brarovo.Data.PaymentType GetRmsPaymentType()
        {
            // Builds the external entity from the fields shared by all payment types through a
            // common helper.
            return this.CreatePersistedEntityWithCommonFields<ExternalApiPaymentType>();
        }

        void IRmsAssignable<ExternalApiPaymentType>.ConvertFrom(ExternalApiPaymentType source, IDeserializationContext cache)
        {
            // Shared conversion runs first; afterwards a type that prints a cheque is forced into
            // the CARD group, and otherwise the group is left as it was.
            ConvertFrom(source, cache);
            if (PrintCheque)
            {
                PaymentGroup = PaymentGroup.CARD;
            }
            // Resolves the server-side account for the source's account reference through the
            // deserialization cache.
            cashReceiptAccount = cache.GetServerEntityForIfNotNull<Data.Account, Brarovo.Data.Account>(source.CashReceiptAccount);
        }

        public override IOrderPaymentTransaction CreatePaymentTransaction(IBaseOrderBuilder orderBuilder, IOrderCloseParameters closeParameters, IPaymentItem paymentItem)
        {
            // The mapping comes from the payment event's register for the item's BaseType and
            // supplies RegisterId and IsDefaultNonCash.
            var mapping = closeParameters.PaymentEvent.CashRegister.GetPaymentTypeToRegisterIdMapping(paymentItem.BaseType);

            return new CardOrderTransaction(
                    this, 
                    cashReceiptAccount,
                    paymentItem.Sum,
                    closeParameters.BuildPaymentEvent(orderBuilder),
                    TransactionType, 
                    mapping.RegisterId,
                    mapping.IsDefaultNonCash,
                    closeParameters.ExternalCashDrawer,
                    paymentItem.IsPurchase(),
                    paymentItem.IsWaiterDebt)
                       {
                           PaymentComment = paymentItem.Comment,
                           NullableIsHiddenOnCashRegister = closeParameters.NeedHideOnCashRegister,
                           IsFiscalizedExternally = paymentItem.IsFiscalizedExternally,
                           BankTransactionDetails = paymentItem.BankTransactionDetails
                       };
        }

        public override IOrderPrepayTransaction CreatePrepayTransaction(IOrderPrepayInfo evt, IPaymentItem prepayItem, ICashRegister cashRegister)
        {
            // Patterns are tried in order. For example, IsFiscal false with
            // PrepaidInClosedCafeSession true skips the first arm and takes the cafe setup's
            // PrepayReturnAccount. Any fiscal event falls to the last arm and uses this type's own
            // account.
            var cashReceiptAccount = evt switch
            {
                // for unfiscalized we create single Prepay transaction for the whole session, so the PL values should be the same as for fiscalized
                {IsFiscal:false, PrepaidInClosedCafeSession:false} => this.cashReceiptAccount,
                // For unfiscalized prepayments event is created during Return or InternalReturn session.
                {IsFiscal:false} => ServiceFactory.Instance.Config.CafeSetup.Instance.PrepayReturnAccount,
                // For fiscalized prepayments event is always created during Return or InternalReturn session.
                _ => this.cashReceiptAccount
            };
            // Uses the register passed in, not one taken from the event.
            var mapping = cashRegister.GetPaymentTypeToRegisterIdMapping(prepayItem.BaseType);

            return new CardOrderPrepayTransaction(evt, cashReceiptAccount, mapping.RegisterId, mapping.IsDefaultNonCash, prepayItem.IsPurchase(), prepayItem.IsWaiterDebt)
                    {
                        PaymentComment = prepayItem.Comment,                        
                        IsFiscalizedExternally = prepayItem.IsFiscalizedExternally,
                        IsProcessedAsDiscount = prepayItem.IsProcessedAsDiscount,
                        IsFiscalizedAsDiscount = prepayItem.IsFiscalizedAsDiscount,
                        BankTransactionDetails = prepayItem.BankTransactionDetails
                    };
        }

        /// <summary>
        /// Each call creates a new item with a fresh Guid.
        /// </summary>
        public override IPaymentItem GetPaymentItem(Guid? guestId) =>
            Services.DataFactory.CreateExternalPaymentItem(Guid.NewGuid(), this, guestId);

        public override bool CanProcessReturnWithoutOrder() =>
            ServiceFactory.Instance.ApiExtensions.CanProcessPaymentReturnWithoutOrder(PaymentSystem.Name);

        public override ExternalFiscalPaymentTypeGroup GetExternalFiscalPaymentTypeGroup() =>
            ServiceFactory.Instance.ApiExtensions.GetExternalFiscalPaymentTypeGroup(PaymentSystem.Name);

        public override void ProcessReturnWithoutOrder(decimal sum, Guid? orderId, ICashRegister cashRegister
            , IUser cashier, Action<string> changeProgressBarMessage, out IBankTransactionDetails bankTransactionDetails)
        {
            // Base processing runs first; the extension call then assigns bankTransactionDetails
            // again, so its value is the one returned.
            base.ProcessReturnWithoutOrder(sum, orderId, cashRegister, cashier, changeProgressBarMessage, out bankTransactionDetails);
            
            ServiceFactory.Instance.ApiExtensions.ReturnPaymentWithoutOrder(this, PaymentSystem.Name, sum, orderId
                , cashRegister, cashier, changeProgressBarMessage, out bankTransactionDetails);
        }

        /// <summary>
        /// Donations are allowed for every external payment type.
        /// </summary>
        public override bool IsDonationAllowed => true;
           
        /// <summary>
        /// Stays null until the IRmsAssignable conversion assigns it.
        /// </summary>
        private Data.Account cashReceiptAccount;
    }
}
