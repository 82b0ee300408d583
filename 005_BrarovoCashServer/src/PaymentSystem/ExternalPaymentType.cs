using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.ServerExtensions;
using Brarovo.CashServer.Services.Settings;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Account = Brarovo.CashServer.Data.Account;

namespace Brarovo.CashServer.PaymentSystem
{
    public sealed class ExternalPaymentType : NonCashPaymentType, IRmsAssignable<ExternalApiPaymentType>, IExternalPaymentType
    {
        private Account cashReceiptAccount;

        public override bool IsDonationAllowed => true;

        /// <summary>
        /// Creates a bare persisted entity with only the common fields; plugin-specific data such
        /// as the receipt account is not written back.
        /// </summary>
        public override Brarovo.Data.PaymentType GetRmsPaymentType()
        {
            return this.CreatePersistedEntityWithCommonFields<ExternalApiPaymentType>();
        }

        void IRmsAssignable<ExternalApiPaymentType>.ConvertFrom(ExternalApiPaymentType source, IDeserializationContext cache)
        {
            // PaymentGroup is overridden after the base conversion, so a cheque-printing external
            // type is always grouped as card.
            ConvertFrom(source, cache);
            if (PrintCheque)
                PaymentGroup = PaymentGroup.CARD;

            // Null when the source has no receipt account; later transactions then carry a null
            // account.
            cashReceiptAccount = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.CashReceiptAccount);
        }

        public override IOrderPaymentTransaction CreatePaymentTransaction(
            IBaseOrderBuilder orderBuilder,
            IOrderCloseParameters closeParameters,
            IPaymentItem paymentItem)
        {
            // Сразу определяем тип платежа и регистр, на который идут деньги:
            IPaymentTypeToRegisterIdMapping paymentMapping = closeParameters.PaymentEvent.CashRegister.GetPaymentTypeToRegisterIdMapping(paymentItem.BaseType);

            return new CardOrderTransaction(
                this,
                cashReceiptAccount,
                paymentItem.Sum,
                closeParameters.BuildPaymentEvent(orderBuilder),
                TransactionType,
                paymentMapping.RegisterId,
                paymentMapping.IsDefaultNonCash,
                closeParameters.ExternalCashDrawer,
                paymentItem.IsPurchase(),
                paymentItem.IsWaiterDebt)
            {
                PaymentComment = paymentItem.Comment,
                NullableIsHiddenOnCashRegister = closeParameters.NeedHideOnCashRegister,
                IsFiscalizedExternally = paymentItem.IsFiscalizedExternally
            };
        }

        public override IOrderPrepayTransaction CreatePrepayTransaction(IOrderPrepayInfo evt, IPaymentItem prepayItem, ICashRegister cashRegister)
        {
            // A non-fiscal prepay made in an already closed cafe session goes to the configured
            // prepay-return account; every other case uses the receipt account.
            var account = evt.IsFiscal
                ? cashReceiptAccount
                : evt.PrepaidInClosedCafeSession
                    ? ServiceFactory.Instance.Config.CafeSetup.Instance.PrepayReturnAccount
                    : cashReceiptAccount;

            // Сразу определяем тип платежа и регистр, на который идут деньги:
            IPaymentTypeToRegisterIdMapping paymentMapping = cashRegister.GetPaymentTypeToRegisterIdMapping(prepayItem.BaseType);

            return new CardOrderPrepayTransaction(
                evt,
                account,
                paymentMapping.RegisterId,
                paymentMapping.IsDefaultNonCash,
                prepayItem.IsPurchase(),
                prepayItem.IsWaiterDebt)
            {
                PaymentComment = prepayItem.Comment,
                IsFiscalizedExternally = prepayItem.IsFiscalizedExternally,
                IsProcessedAsDiscount = prepayItem.IsProcessedAsDiscount,
                IsFiscalizedAsDiscount = prepayItem.IsFiscalizedAsDiscount
            };
        }

        public override IPaymentItem GetPaymentItem(Guid? guestId)
        {
            return ServerEntity
                .Services
                .DataFactory
                .CreateExternalPaymentItem(Guid.NewGuid(), this, guestId);
        }

        public override bool CanProcessReturnWithoutOrder()
        {
            return ServiceFactory.Instance.ApiExtensions.CanProcessPaymentReturnWithoutOrder(PaymentSystem.Name);
        }

        public override ExternalFiscalPaymentTypeGroup GetExternalFiscalPaymentTypeGroup()
        {
            return ServiceFactory.Instance.ApiExtensions.GetExternalFiscalPaymentTypeGroup(PaymentSystem.Name);
        }

        public override void ProcessReturnWithoutOrder(decimal sum, Guid? orderId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
        {
            // The base processing runs before the plugin refund, so if it throws, the plugin is
            // never called.
            base.ProcessReturnWithoutOrder(sum, orderId, cashRegister, cashier, changeProgressBarMessage);
            // The plugin decides itself whether a return without an order is allowed;
            // CanProcessReturnWithoutOrder asks it the same way.
            ServiceFactory.Instance.ApiExtensions.ReturnPaymentWithoutOrder(this, PaymentSystem.Name, sum, orderId, cashRegister, cashier, changeProgressBarMessage);
        }
    }
}
