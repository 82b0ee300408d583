/*
 * Models credit payments, where the sum is booked against a counteragent loaded from the server
 * entity store by the item's credit counteragent id. Each of the three transaction factories looks
 * up the cash register mapping for the item's base type, builds the transaction, and copies item
 * flags such as card slide, comment and external fiscalization onto it. Settings come in through
 * ConvertFrom from the back-office entity and go out through GetRmsPaymentType, CreatePaymentType
 * and WriteFields. At close, the document payment item is recorded only when the type is set for
 * delivery counteragents.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using CreditPaymentTypeEntity = Brarovo.Data.CreditPaymentType;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using User = Brarovo.CashServer.Data.User;
using CreditOrderTransaction = Brarovo.CashServer.Data.CreditOrderTransaction;
using CreditOrderPrepayTransaction = Brarovo.CashServer.Data.Entities.CreditOrderPrepayTransaction;

namespace Brarovo.CashServer.PaymentSystem
{
    /// <summary>
    /// Кредитный платеж(РМС платежный тип - Credit)
    /// </summary>
    public sealed class CreditPaymentType : PaymentType, ICreditPaymentType, IRmsAssignable<CreditPaymentTypeEntity>
    {
        /// <summary>
        /// The register mapping is looked up by the item's base type, so a configurable type that
        /// wraps this one uses the wrapper's base mapping.
        /// </summary>
        public override IOrderPaymentTransaction CreatePaymentTransaction(
            IBaseOrderBuilder orderBuilder,
            IOrderCloseParameters closeParameters,
            IPaymentItem paymentItem)
        {
            // The mapping supplies both the register id and the default non-cash flag passed
            // below, and at close the cash register is reached through the payment event.
            var mapping = closeParameters.PaymentEvent.CashRegister.GetPaymentTypeToRegisterIdMapping(paymentItem.BaseType);

            // The close event is built from the order builder here and the transaction is tagged
            // with this instance; a configurable type that wraps this one re-tags it with itself
            // after this returns.
            return new CreditOrderTransaction(
                paymentItem.Sum,
                ServerEntity.Services.ServerEntities.Get<IUser>(paymentItem.CreditCounteragentId),
                closeParameters.BuildPaymentEvent(orderBuilder),
                this,
                TransactionType,
                paymentRegisterId: mapping.RegisterId,
                isDefaultNonCash: mapping.IsDefaultNonCash,
                externalCashDrawer: closeParameters.ExternalCashDrawer,
                isPurchase: paymentItem.IsPurchase(),
                isWaiterDebt: paymentItem.IsWaiterDebt)
            {
                CreditCounteragentCardSlided = paymentItem.CreditCounteragentCardSlided,
                PaymentComment = paymentItem.Comment,
                NullableIsHiddenOnCashRegister = closeParameters.NeedHideOnCashRegister,
                IsFiscalizedExternally = paymentItem.IsFiscalizedExternally,
            };
        }

        public override IOrderPrepayTransaction CreatePrepayTransaction(
            IOrderPrepayInfo evt,
            IPaymentItem prepayItem,
            ICashRegister cashRegister)
        {
            // Here the register comes in as an argument rather than through close parameters.
            var mapping = cashRegister.GetPaymentTypeToRegisterIdMapping(prepayItem.BaseType);

            // Unlike the close-time transaction, the prepay transactions also carry the discount
            // processing and discount fiscalization flags, while the hidden-on-register flag is
            // set only at close.
            return new CreditOrderPrepayTransaction(
                evt,
                ServerEntity.Services.ServerEntities.Get<IUser>(prepayItem.CreditCounteragentId),
                paymentRegisterId: mapping.RegisterId,
                isDefaultNonCash: mapping.IsDefaultNonCash,
                isPurchase: prepayItem.IsPurchase(),
                isWaiterDebt: prepayItem.IsWaiterDebt)
            {
                CreditCounteragentCardSlided = prepayItem.CreditCounteragentCardSlided,
                PaymentComment = prepayItem.Comment,
                IsFiscalizedExternally = prepayItem.IsFiscalizedExternally,
                IsProcessedAsDiscount = prepayItem.IsProcessedAsDiscount,
                IsFiscalizedAsDiscount = prepayItem.IsFiscalizedAsDiscount,
            };
        }

        public override IOrderPrepayClosedTransaction CreatePrepayClosedTransaction(
            IPaymentItem prepayItem,
            IUser cashier,
            ICafeSession cafeSession,
            Guid orderId,
            ICashRegister cashRegister,
            ICashDrawer externalCashDrawer)
        {
            var mapping = cashRegister.GetPaymentTypeToRegisterIdMapping(prepayItem.BaseType);

            // Cashier, session, order id and external drawer come from the arguments here, not
            // from close parameters as at order close.
            return new CreditOrderPrepayClosedTransaction(
                prepayItem.Type,
                prepayItem.Sum,
                cafeSession,
                orderId,
                ServerEntity.Services.ServerEntities.Get<IUser>(prepayItem.CreditCounteragentId),
                cashier,
                paymentRegisterId: mapping.RegisterId,
                isDefaultNonCash: mapping.IsDefaultNonCash,
                externalCashDrawer: externalCashDrawer,
                isPurchase: prepayItem.IsPurchase(),
                isWaiterDebt: prepayItem.IsWaiterDebt)
            {
                CreditCounteragentCardSlided = prepayItem.CreditCounteragentCardSlided,
                PaymentComment = prepayItem.Comment,
                IsFiscalizedExternally = prepayItem.IsFiscalizedExternally,
                IsProcessedAsDiscount = prepayItem.IsProcessedAsDiscount,
                IsFiscalizedAsDiscount = prepayItem.IsFiscalizedAsDiscount,
            };
        }

        /// <summary>
        /// Credit does not back donations; callers get null instead of a transaction.
        /// </summary>
        public override IOrderDonationTransaction CreateDonationTransaction(
            IPaymentItem item,
            IUser cashier,
            ICafeSession cafeSession,
            Guid orderId) => null;

        /// <summary>
        /// Each call gets a fresh id, so no two items share one.
        /// </summary>
        public override IPaymentItem GetPaymentItem(Guid? guestId)
        {
            return CreatePaymentItemCore(Guid.NewGuid(), guestId);
        }

        /// <summary>
        /// Credit returns can be made without an order.
        /// </summary>
        public override bool CanProcessReturnWithoutOrder() => true;

        /// <summary>
        /// The data factory builds an item bound to this type and the given guest id, which may be
        /// null.
        /// </summary>
        private IPaymentItem CreatePaymentItemCore(Guid id, Guid? guestId)
        {
            return ServerEntity.Services.DataFactory.CreateCreditPaymentItem(id, this, guestId);
        }

        /// <summary>
        /// Fixed to CREDIT; a configurable type wrapping this one reports the same value through
        /// delegation.
        /// </summary>
        public override TransactionType TransactionType => TransactionType.CREDIT;

        public override Brarovo.Data.PaymentType GetRmsPaymentType()
        {
            // For example, a user type holding EMPLOYEE and CLIENT gives ForEmploeeys and
            // ForClients true and ForSuppliers false.
            var result = this.CreatePersistedEntityWithCommonFields<CreditPaymentTypeEntity>();
            // The user type flags are split back into the three per-kind booleans that ConvertFrom
            // combined.
            result.ForEmploeeys = UserType.HasFlag(UserType.EMPLOYEE);
            result.ForClients = UserType.HasFlag(UserType.CLIENT);
            result.ForSuppliers = UserType.HasFlag(UserType.SUPPLIER);
            result.AuthByCounteragent = AuthByCounteragent;
            result.AuthByEmployee = AuthByEmployee;
            return result;
        }

        /// <summary>
        /// Change is never displayed for credit payments, whatever the base class would return.
        /// </summary>
        public override bool CanDisplayChange => false;

        public UserType UserType { get; private set; }

        public bool AuthByCounteragent { get; private set; }

        public bool AuthByEmployee { get; private set; }

        /// <summary>
        /// Gates SetDocumentPaymentItem, so it decides whether closing an order with this type
        /// records the document payment item.
        /// </summary>
        public bool UseInDeliveryForCounteragents { get; private set; }

        /// <summary>
        /// True when the source entity had no document processor; the processor itself is not kept.
        /// </summary>
        public bool IsGenerateSalesDocument { get; private set; }

        /// <summary>
        /// The document item is set before the base entry is built, and only when
        /// UseInDeliveryForCounteragents is true.
        /// </summary>
        public override IOrderPaymentTransaction AddCloseInfoEntry(
            IBaseOrderBuilder orderBuilder,
            IOrderCloseParameters closeParameters,
            IPaymentItem paymentItem)
        {
            // When a configurable type wraps this one, its own AddCloseInfoEntry sets the item
            // again afterwards regardless of this flag.
            SetDocumentPaymentItem(closeParameters, paymentItem);
            return base.AddCloseInfoEntry(orderBuilder, closeParameters, paymentItem);
        }

        public override void SetDocumentPaymentItem(IOrderCloseParameters closeParameters, IPaymentItem paymentItem)
        {
            // With the flag off nothing is recorded, so a credit close leaves the document payment
            // item as it was.
            if (UseInDeliveryForCounteragents)
            {
                closeParameters.SetDocumentPaymentItem(paymentItem);
            }
        }

        public void ConvertFrom(CreditPaymentTypeEntity source, IDeserializationContext cache)
        {
            // Common fields are read before the credit-specific ones, in the same order
            // ConfigurablePaymentType uses.
            ReadPaymentTypeFields(source, cache);
            // The three per-kind booleans are folded into one flags value, which GetRmsPaymentType
            // splits back when the entity is written.
            UserType = User.GetUserType(source.ForEmploeeys, source.ForClients, source.ForSuppliers);
            AuthByCounteragent = source.AuthByCounteragent;
            AuthByEmployee = source.AuthByEmployee;
            UseInDeliveryForCounteragents = source.UseInDeliveryForCounteragents;
            // A sales document is generated only when the source has no document processor.
            IsGenerateSalesDocument = source.DocumentProcessor == null;
        }

        protected override Brarovo.Data.PaymentType CreatePaymentType()
        {
            // The entity gets id, name and group here; WriteFields then adds the rest, and its
            // type check passes because this is a CreditPaymentTypeEntity.
            var result = new CreditPaymentTypeEntity(Id, new LocalizableValue(Name), PaymentGroup);
            WriteFields(result);
            return result;
        }

        /// <summary>
        /// Entities of any other type are left untouched, common fields included.
        /// </summary>
        protected override void WriteFields(Brarovo.Data.PaymentType destination)
        {
            if (!(destination is CreditPaymentTypeEntity typedDest))
                return;

            // Common fields are written only once the type check has passed, then the credit
            // flags; the user type booleans are not written here but in GetRmsPaymentType.
            base.WriteFields(destination);
            typedDest.AuthByCounteragent = AuthByCounteragent;
            typedDest.AuthByEmployee = AuthByEmployee;
            typedDest.UseInDeliveryForCounteragents = UseInDeliveryForCounteragents;
        }
    }
}
