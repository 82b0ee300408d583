/*
 * Models cash as a payment type: it fixes the payment group to CASH, reports what cash supports
 * (donations, giving and showing change, returns without an order), and turns payment items into
 * cash transactions. Order close, prepayment, closed prepayment and donation each have their own
 * factory method, which copies the sum, flags and comment from the item onto the new transaction.
 * Ledger accounts come from the cafe setup's chart of accounts. ConvertFrom fills an instance from
 * a Brarovo.Data.CashPaymentType entity, and CreatePaymentType and GetRmsPaymentType build such an
 * entity back from this instance.
 */
using System;
using System.Xml.Serialization;

using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config.CafeSetup;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Facade.PrepayReturn;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using Brarovo.Data;
using Brarovo.CashServer.PaymentSystem;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using CashOrderTransaction = Brarovo.CashServer.Data.CashOrderTransaction;

namespace Brarovo.CashServer.PaymentSystem
{
    /// <summary>
    /// Тип оплаты "Наличные"
    /// </summary>
    public sealed class CashPaymentType : PaymentType, ICashPaymentType, IRmsAssignable<Brarovo.Data.CashPaymentType>
    {
        #region constructors
        /// <summary>
        /// Создаёт тип оплаты "Наличные" с новым идентифицктором.
        /// </summary>
        public CashPaymentType()
            : base()
        {
            // Runs after the base constructor, so an instance made with this constructor is always
            // in the cash group, replacing any group the base set.
            PaymentGroup = PaymentGroup.CASH;
        }
        #endregion

        /// <summary>
        /// Fixed to true, so a cash payment item can become a donation through
        /// CreateDonationTransaction.
        /// </summary>
        public override bool IsDonationAllowed
        {
            get { return true; }
        }

        /// <summary>
        /// Change can always be given for cash, and CanDisplayChange below also lets it be shown.
        /// </summary>
        public override bool CanGiveChange
        {
            get { return true; }
        }

        public override bool CanDisplayChange
        {
            get { return true; }
        }

        /// <summary>
        /// The value is a constant and is not stored, so it is left out of XML serialization;
        /// CreatePaymentTransaction passes it to each payment transaction.
        /// </summary>
        [XmlIgnore]
        public override Brarovo.Data.TransactionType TransactionType
        {
            get { return Brarovo.Data.TransactionType.CASH; }
        }

        /// <summary>
        /// Only the common payment type fields are read, through the base helper and the given
        /// deserialization context; cash adds no fields of its own.
        /// </summary>
        public void ConvertFrom(Brarovo.Data.CashPaymentType source, IDeserializationContext cache)
        {
            ReadPaymentTypeFields(source, cache);
        }

        #region methods
        public override IOrderPaymentTransaction CreatePaymentTransaction(IBaseOrderBuilder baseOrderBuilder, IOrderCloseParameters closeParameters, Services.Data.IPaymentItem paymentItem)
        {
            // The event is built first because its Date becomes the transaction date, and the
            // event itself is attached to the transaction.
            var evt = closeParameters.BuildPaymentEvent(baseOrderBuilder);
            // Order payments always post to the cash registers account, for the item's sum and
            // currency, into the external cash drawer from the close parameters if one is set.
            return new CashOrderTransaction(this, paymentItem.Sum, evt, evt.Date, Brarovo.CashServer.Data.ServerEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.CashRegistersAccount, TransactionType, closeParameters.ExternalCashDrawer, paymentItem.IsPurchase(), paymentItem.IsWaiterDebt, paymentItem.CurrencyInfo)
            {
                NullableIsHiddenOnCashRegister = closeParameters.NeedHideOnCashRegister,
                Comment = paymentItem.Comment,
                IsFiscalizedExternally = paymentItem.IsFiscalizedExternally
            };
        }

        public override IOrderPrepayTransaction CreatePrepayTransaction(IOrderPrepayInfo evt, IPaymentItem prepayItem, ICashRegister cashRegister)
        {
            // Fiscal prepayments go to the cash registers account. Non-fiscal ones go to the
            // prepay return account when made in a closed cafe session, otherwise to employee
            // current liabilities.
            IAccount account = evt.IsFiscal
                ? ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.CashRegistersAccount
                : (evt.PrepaidInClosedCafeSession
                    ? ServiceFactory.Instance.Config.CafeSetup.Instance.PrepayReturnAccount
                    : ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.EmployeeCurrentLiabilities);
            // Amount and other details come from the prepay info; the four flags and the comment
            // are copied from the item after construction.
            return new CashOrderPrepayTransaction(evt, account, prepayItem.IsPurchase(), prepayItem.IsWaiterDebt)
            {
                Comment = prepayItem.Comment,
                IsFiscalizedExternally = prepayItem.IsFiscalizedExternally,
                IsProcessedAsDiscount = prepayItem.IsProcessedAsDiscount,
                IsFiscalizedAsDiscount = prepayItem.IsFiscalizedAsDiscount
            };
        }

        public override IOrderPrepayClosedTransaction CreatePrepayClosedTransaction(IPaymentItem prepayItem, IUser cashier, ICafeSession cafeSession, Guid orderId, ICashRegister cashRegister, ICashDrawer externalCashDrawer)
        {
            // No account is chosen here, unlike for prepay transactions, and the payment type is
            // taken from the item rather than from this instance.
            return new CashOrderPrepayClosedTransaction(prepayItem.Type, cashier, prepayItem.Sum, cafeSession, orderId, externalCashDrawer, prepayItem.IsPurchase(), prepayItem.IsWaiterDebt, prepayItem.CurrencyInfo)
            {
                Comment = prepayItem.Comment,
                IsFiscalizedExternally = prepayItem.IsFiscalizedExternally,
                IsProcessedAsDiscount = prepayItem.IsProcessedAsDiscount,
                IsFiscalizedAsDiscount = prepayItem.IsFiscalizedAsDiscount
            };
        }

        /// <summary>
        /// Requires item, cashier and cafeSession to be non-null, and the item must carry donation
        /// info, which supplies both the donation type and the target account.
        /// </summary>
        public override IOrderDonationTransaction CreateDonationTransaction(IPaymentItem item, IUser cashier, ICafeSession cafeSession, Guid orderId)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (cashier == null)
            {
                throw new ArgumentNullException("cashier");
            }

            if (cafeSession == null)
            {
                throw new ArgumentNullException("cafeSession");
            }

            // Checked after the null checks, so a null item gives ArgumentNullException rather
            // than failing while reading DonationInfo.
            if (item.DonationInfo == null)
            {
                throw new ArgumentException(string.Format("Donation payment item '{0}' must have donation info.", item), "item");
            }

            // Only the comment is copied; the fiscal and discount flags set by the other factory
            // methods are not set here.
            return new CashOrderDonationTransaction(item.Type, item.DonationInfo.DonationType, item.DonationInfo.Account, cashier, item.Sum, cafeSession, orderId, item.CurrencyInfo)
            {
                Comment = item.Comment
            };
        }

        public override IPaymentItem GetPaymentItem(Guid? guestId)
        {
            // Every call makes a new id and passes a null currency to DataFactory.
            return Brarovo.CashServer.Data.ServerEntity.Services.DataFactory.CreateCashPaymentItem(Guid.NewGuid(), this, guestId, null);
        }

        /// <summary>
        /// Creates a zero-sum item in the given currency and throws on null currency. The overload
        /// without a currency goes through DataFactory instead.
        /// </summary>
        public IPaymentItem GetPaymentItem(CurrencyInfo currencyInfo, Guid? guestId)
        {
            if (currencyInfo == null)
            {
                throw new ArgumentNullException("currencyInfo");
            }
            
            // The sum starts at 0 and is expected to be set afterwards.
            return new CashPaymentItem(id: Guid.NewGuid(), paymentType: this, currencyInfo: currencyInfo, sum: 0, guestId: guestId);
        }

        /// <summary>
        /// The name is wrapped in a LocalizableValue for the entity, and WriteFields then copies
        /// the remaining common fields onto it.
        /// </summary>
        protected override Brarovo.Data.PaymentType CreatePaymentType()
        {
            Brarovo.Data.CashPaymentType entity = new Brarovo.Data.CashPaymentType(Id, new LocalizableValue(Name), PaymentGroup);
            WriteFields(entity);

            return entity;
        }

        public override Brarovo.Data.PaymentType GetRmsPaymentType()
        {
            // The entity is built by a shared extension helper, typed to the cash entity class,
            // instead of by CreatePaymentType directly.
            return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.CashPaymentType>();
        }
        #endregion

        /// <summary>
        /// Cash always allows a return to be processed without an originating order.
        /// </summary>
        public override bool CanProcessReturnWithoutOrder()
        {
            return true;
        }
    }
}
