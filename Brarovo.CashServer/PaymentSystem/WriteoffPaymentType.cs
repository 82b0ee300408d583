/*
 * Defines the write-off payment type: it cannot be combined with other payments, requires the
 * exact sum, shows no change and reports ON_THE_HOUSE as its transaction type. Closing an order
 * with it records no transaction. AddCloseInfoEntry only attaches the item to the close
 * parameters' document and passes any auth data to the payment event, and every Create*Transaction
 * method returns null. ConvertFrom loads the reason, account, limit, authorization and requirement
 * flags from the data entity, and the explicit ConvertTo writes those back.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.PaymentSystem {
    public sealed class WriteoffPaymentType : PaymentType, IWriteoffPaymentType, IRmsAssignable<Brarovo.Data.WriteoffPaymentType>, IRmsCompatible<Brarovo.Data.WriteoffPaymentType> {
        private int? limit;
        private string reason;

        public IAccount Account { get; private set; }
        public ICookingPlaceType CookingPlaceType { get; private set; }
        public DocumentType DocumentType { get; private set; }

        /// <summary>
        /// Both flags default to true until ConvertFrom runs.
        /// </summary>
        public bool? IsReasonRequired { get; private set; } = true;
        public bool? IsAuthRequired { get; private set; } = true;

        public override bool Combinable => false;

        public override bool SetExactSum => true;

        public PaymentAuthorizationType Authorization { get; private set; }

        public override TransactionType TransactionType => TransactionType.ON_THE_HOUSE;

        public override bool CanDisplayChange => false;

        Brarovo.Data.WriteoffPaymentType IRmsCompatible<Brarovo.Data.WriteoffPaymentType>.ConvertTo()
        {
            var ent = this.CreatePersistedEntityWithCommonFields<Brarovo.Data.WriteoffPaymentType>();
            ent.Reason = reason;
            // The cast expects the concrete Brarovo.CashServer.Data.Account type, which is what
            // ConvertFrom assigns.
            ent.Account = ((Brarovo.CashServer.Data.Account)Account).NullSafeConvertTo();
            ent.Limit = limit;
            ent.Authorization = Authorization;
            ent.IsReasonRequired = IsReasonRequired;
            ent.IsAuthRequired = IsAuthRequired;
            return ent;
        }

        protected override Brarovo.Data.PaymentType CreatePaymentType()
        {
            var rmsEntity = new Brarovo.Data.WriteoffPaymentType(Id, new LocalizableValue(Name), PaymentGroup);
            WriteFields(rmsEntity);
            return rmsEntity;
        }

        public void ConvertFrom(Brarovo.Data.WriteoffPaymentType source, IDeserializationContext cache)
        {
            // Reads the common payment type fields first, then the write-off ones.
            ReadPaymentTypeFields(source, cache);
            reason = source.Reason;
            Account = cache.GetServerEntityForIfNotNull<Brarovo.CashServer.Data.Account, Brarovo.Data.Account>(source.Account);
            limit = source.Limit;
            Authorization = source.Authorization;
            // A null source value stays null for IsReasonRequired, but becomes false for
            // IsAuthRequired.
            IsReasonRequired = source.IsReasonRequired;
            IsAuthRequired = source.IsAuthRequired ?? false;
            CookingPlaceType = cache.GetServerEntityForIfNotNull<Brarovo.CashServer.Data.CookingPlaceType, Brarovo.Data.CookingPlaceType>(source.CookingPlaceType);
            DocumentType = source.DocumentType;
        }

        public override IOrderPaymentTransaction AddCloseInfoEntry(IBaseOrderBuilder orderBuilder, IOrderCloseParameters closeParameters, IPaymentItem paymentItem) {
            SetDocumentPaymentItem(closeParameters, paymentItem);
            // Returns null after attaching the item, so no payment transaction is produced.
            return null;
        }
        public override void SetDocumentPaymentItem(IOrderCloseParameters closeParameters, IPaymentItem paymentItem)
        {
            closeParameters.SetDocumentPaymentItem(paymentItem);
            // The cast throws InvalidCastException if the item is not an IWriteoffPaymentItem, and
            // the pattern match skips a null Auth.
            var writeOffItem = (IWriteoffPaymentItem)paymentItem;
            if (writeOffItem.Auth is IAuthData auth) {
                closeParameters.PaymentEvent.SetAuthData(auth);
            }
        }

        public override IOrderPaymentTransaction CreatePaymentTransaction(IBaseOrderBuilder orderBuilder, IOrderCloseParameters closeParameters, IPaymentItem paymentItem) {
            return null;
        }

        public override IOrderPrepayTransaction CreatePrepayTransaction(IOrderPrepayInfo evt, IPaymentItem prepayItem, ICashRegister cashRegister) {
            return null;
        }

        public override IOrderPrepayClosedTransaction CreatePrepayClosedTransaction(IPaymentItem prepayItem, IUser cashier, ICafeSession cafeSession, Guid orderId, ICashRegister cashRegister, ICashDrawer externalCashDrawer) {
            return null;
        }

        public override IOrderDonationTransaction CreateDonationTransaction(IPaymentItem item, IUser cashier, ICafeSession cafeSession, Guid orderId) {
            return null;
        }
        public override IPaymentItem GetPaymentItem(Guid? guestId) {
            // The item is created without a guest, so guestId is not used.
            return ServerEntity.Services.DataFactory.CreateWriteoffPaymentItem(Guid.NewGuid(), this);
        }

        public override Brarovo.Data.PaymentType GetRmsPaymentType() {
            // Unlike the explicit ConvertTo, this returns only what
            // CreatePersistedEntityWithCommonFields sets, without the reason, account or limit.
            return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.WriteoffPaymentType>();
        }
    }
}
