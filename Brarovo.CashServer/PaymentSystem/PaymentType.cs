/*
 * Defines the base class for cash-server payment types, which are read from the office server's
 * payment type entities and written back to them. GetPaymentTypeFor picks the concrete server
 * class from the runtime type of the office entity and gets that instance through the
 * deserialization context. Subclasses fill the shared settings through ReadPaymentTypeFields.
 * ConvertTo goes the other way: the subclass creates the office entity, and WriteFields copies the
 * shared settings onto it. During payment, CheckSum and GetSpecialExactSum limit amounts using the
 * payment service's sum of the order items compatible with the type. AddCloseInfoEntry turns a
 * payment item into a close transaction through the subclass's CreatePaymentTransaction.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using Brarovo.CashServer.Common.Data;
using Brarovo.CashServer.Common.Extensions;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.PaymentSystem.BraratroCard51;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Data.Prepay;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Taxes;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

#endregion

using CoreEntity = Brarovo.Data;
using CashFlowCategory = Brarovo.CashServer.Data.CashFlowCategory;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using BraratroCard51PaymentType = Brarovo.CashServer.PaymentSystem.BraratroCard51.BraratroCard51PaymentType;

namespace Brarovo.CashServer.PaymentSystem
{
    /// <summary>
    /// Тип оплаты.
    /// </summary>
    [ServerRootEntity]
    public abstract class PaymentType : ServerEntity, IPaymentType, IRmsCompatible<CoreEntity.PaymentType>
    {
        /// <summary>
        /// These backing fields are assigned in this class only by ReadPaymentTypeFields. The
        /// properties over them have protected or private setters, so only subclasses or this class
        /// can change them afterwards.
        /// </summary>
        private bool combinable;

        private LocalizableString name;

        private PaymentGroup paymentGroup;

        [DefaultType(typeof(PaymentMethod))]
        private IPaymentMethod paymentMethod;

        private bool printCheque;

        private bool printNonFiscalCheque;

        private List<IProductCategory> compatibleCategories;

        private bool setExactSum;

        #region Свойства

        /// <summary>
        /// Тип транзакции закрытия для кассовой смены
        /// </summary>
        public abstract TransactionType TransactionType { get; }

        /// <summary>
        /// Может ли данный тип отображать/обрабатывать сдачу
        /// </summary>
        public abstract bool CanDisplayChange { get; }

        /// <summary>
        /// Может ли данный тип теоретически перезатирать другие типы
        /// </summary> 
        public virtual IPaymentType BaseType
        {
            // The base class reports itself as its base type; subclasses may override this to
            // report another payment type.
            get { return this; }
        }

        public string Name
        {
            get
            {
                // Reads the localizable string set by ReadPaymentTypeFields; until that has run
                // the field is null.
                return name.Value;
            }
        }

        public virtual bool PrintCheque
        {
            get
            {
                return printCheque;
            }
            protected set
            {
                printCheque = value;
            }
        }

        public virtual bool PrintNonFiscalCheque
        {
            get
            {
                return printNonFiscalCheque;
            }
            protected set
            {
                printNonFiscalCheque = value;
            }
        }

        /// <summary>
        /// Discount-like handling and fiscalization as a discount are off in the base class;
        /// subclasses turn them on by overriding.
        /// </summary>
        public virtual bool ProcessAsDiscount
        {
            get
            {
                return false;
            }
        }

        public virtual bool FiscalizeAsDiscount
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// These auto-properties have private setters, so within this class ReadPaymentTypeFields
        /// is their only writer.
        /// </summary>
        public int CashMemoChequeCopiesCount { get; private set; }

        public bool OpenCashDrawerOnPay { get; private set; }

        public string ChequeCaption { get; private set; }

        public virtual bool Combinable
        {
            get
            {
                return combinable;
            }
            protected set
            {
                combinable = value;
            }
        }

        public virtual PaymentGroup PaymentGroup
        {
            get
            {
                return paymentGroup;
            }
            protected set
            {
                paymentGroup = value;
            }
        }

        public virtual IPaymentMethod PaymentMethod
        {
            get
            {
                return paymentMethod;
            }
            private set
            {
                paymentMethod = value;
            }
        }

        /// <summary>
        /// Copied to and from the office entity's field of the same name without any interpretation
        /// here.
        /// </summary>
        public PaymentProcessingType PaymentProcessingType { get; private set; }

        /// <summary>
        /// Флаг, указывающий, что тип оплаты исключен для режима &quot;Выдача заказов&quot; (orders_transfer).
        /// </summary>
        public bool HideInFront { get; private set; }

        /// <summary>
        /// Разрешен ли добровольный взнос c этого типа.
        /// </summary>
        public virtual bool IsDonationAllowed
        {
            get
            {
                return false;
            }
        }

        [DefaultType(typeof(CardDiscountType))]
        public ICardDiscountType Discount { get; private set; }

        [DefaultType(typeof(CashFlowCategory))]
        public ICashFlowCategory CashFlowCategory { get; private set; }

        /// <summary>
        /// After ReadPaymentTypeFields this list is never null: a missing source list becomes an
        /// empty one.
        /// </summary>
        public virtual List<IProductCategory> CompatibleCategories
        {
            get
            {
                return compatibleCategories;
            }
            private set
            {
                compatibleCategories = value;
            }
        }

        /// <summary>
        /// Holds only the ids of the source departments, so repeated departments collapse into one
        /// entry.
        /// </summary>
        public HashSet<Guid> DepartmentIds { get; private set; }

        /// <summary>
        /// GetSpecialExactSum reads this on the item's type. When it is false, as in the base
        /// class, the exact sum is capped by the compatible items sum.
        /// </summary>
        public virtual bool CanGiveChange
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Written to and read from the office entity's SetExactPrice field.
        /// </summary>
        public virtual bool SetExactSum
        {
            get
            {
                return setExactSum;
            }
            private set
            {
                setExactSum = value;
            }
        }

        /// <summary>
        /// Можно ли создавать данный тип платежа вручную из бэк-офиса, Не имеет значения для конкретного способа оплаты.
        /// Например, для налички: пользователь может создать правило, запрещающее создание наличного типа из бэк-офиса, 
        /// а может создать правило, это разрешающее. 
        /// В зависимости от настроек все кассы откажутся создавать данный тип в заказе, при попытке загрузить заказ, 
        /// либо успешно создадут его.
        /// <para>Значение базируется на правиле RestrictPaymentCreationFromExternalSource.</para>
        /// </summary>
        public bool CanBeCreatedExternally { get; private set; }


        /// <summary>
        /// Builds the close transaction through the subclass's CreatePaymentTransaction, registers
        /// it in the close parameters and returns it to the caller.
        /// </summary>
        public virtual IOrderPaymentTransaction AddCloseInfoEntry(
            IBaseOrderBuilder orderBuilder, IOrderCloseParameters closeParameters, IPaymentItem paymentItem)
        {
            var paymentInfo = CreatePaymentTransaction(orderBuilder, closeParameters, paymentItem);
            // Only an item that has already been processed is linked to its transaction; items in
            // any other status still get a transaction, but it is left unlinked.
            if (paymentItem.Status == PaymentItemStatus.Processed)
                paymentItem.CompleteOrderTransaction(paymentInfo);
            // The transaction is added to the close parameters whatever the item status is.
            closeParameters.AddTransaction(paymentInfo);
            return paymentInfo;
        }

        /// <summary>
        /// Создает информацию об оплате заказа.
        /// </summary>
        /// <param name="baseOrderBuilder">Заказ.</param>
        /// <param name="closeParameters">Параметры закрытия.</param>
        /// <param name="paymentItem">Оплата заказа на кассе</param>
        /// <returns>Информация об оплате заказа.</returns>
        public abstract IOrderPaymentTransaction CreatePaymentTransaction(
            IBaseOrderBuilder baseOrderBuilder, IOrderCloseParameters closeParameters, IPaymentItem paymentItem);

        /// <summary>
        /// Устанавливает PaymentItem для платежных типов, имеющих ссылку на свой тип.
        /// </summary>
        public virtual void SetDocumentPaymentItem(IOrderCloseParameters closeParameters, IPaymentItem paymentItem)
        {
        }

        /// <summary>
        /// Works as a template method: the subclass supplies the concrete office entity, and the
        /// shared settings are then written onto it.
        /// </summary>
        public CoreEntity.PaymentType ConvertTo()
        {
            CoreEntity.PaymentType result = CreatePaymentType();
            WriteFields(result);
            return result;
        }

        /// <summary>
        /// Создает предоплату типа.
        /// </summary>
        public abstract IOrderPrepayTransaction CreatePrepayTransaction(
            IOrderPrepayInfo evt, IPaymentItem prepayItem, ICashRegister cashRegister);

        /// <summary>
        /// Создает закрытую предоплату типа.
        /// </summary>
        public abstract IOrderPrepayClosedTransaction CreatePrepayClosedTransaction(IPaymentItem prepayItem,
            IUser cashier, ICafeSession cafeSession, Guid orderId, ICashRegister cashRegister,
            ICashDrawer externalCashDrawer);

        /// <summary>
        /// Создает пожертвование для типа.
        /// </summary>
        public abstract IOrderDonationTransaction CreateDonationTransaction(
            IPaymentItem item, IUser cashier, ICafeSession cafeSession, Guid orderId);

        /// <summary>
        /// Создает и заполняет соответствующий элемент оплаты.
        /// </summary>
        /// <param name="guestId">
        /// Id гостя, к которому относится оплата. Передается при типе разделения заказа по оплатам: Гостям.
        /// </param>
        public abstract IPaymentItem GetPaymentItem(Guid? guestId);

        /// <summary>
        /// Copies only the scalar settings. The payment method, card discount, cash flow category,
        /// categories and departments that ReadPaymentTypeFields resolves are not written by this
        /// base method. Overrides that add fields should call it to keep the shared ones.
        /// </summary>
        protected virtual void WriteFields(CoreEntity.PaymentType result)
        {
            result.Name = new LocalizableValue(Name);
            result.PrintCheque = PrintCheque;
            result.PrintNonFiscalCheque = PrintNonFiscalCheque;
            result.CashMemoChequeCopiesCount = CashMemoChequeCopiesCount;
            result.OpenCashDrawerOnPay = OpenCashDrawerOnPay;
            result.ChequeCaption = ChequeCaption;
            result.Combinable = Combinable;
            result.PaymentGroup = PaymentGroup;
            result.HideInFront = HideInFront;
            result.SetExactPrice = SetExactSum;
            result.PaymentProcessingType = PaymentProcessingType;
            result.CanBeCreatedExternallyFromBiz = CanBeCreatedExternally;
        }

        /// <summary>
        /// Reads the fields every payment type takes from the office server's one (what
        /// <see cref="WriteFields"/> writes back, plus the method, card discount, cash flow category,
        /// product categories and departments, resolved through the registered server types).
        /// </summary>
        protected void ReadPaymentTypeFields(CoreEntity.PaymentType source, IDeserializationContext cache)
        {
            // Copies the persisted-entity data common to server entities before the payment-type
            // specific settings.
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            printCheque = source.PrintCheque;
            printNonFiscalCheque = source.PrintNonFiscalCheque;
            CashMemoChequeCopiesCount = source.CashMemoChequeCopiesCount;
            OpenCashDrawerOnPay = source.OpenCashDrawerOnPay;
            ChequeCaption = source.ChequeCaption;
            combinable = source.Combinable;
            paymentGroup = source.PaymentGroup;
            HideInFront = source.HideInFront;
            setExactSum = source.SetExactPrice;
            PaymentProcessingType = source.PaymentProcessingType;
            CanBeCreatedExternally = source.CanBeCreatedExternallyFromBiz;
            // Related office entities are turned into server entities through the deserialization
            // context rather than kept as office objects.
            paymentMethod = cache.GetServerEntityForIfNotNull<PaymentMethod, CoreEntity.PaymentMethod>(source.PaymentMethod);
            Discount = cache.GetServerEntityForIfNotNull<CardDiscountType, DiscountCardType>(source.Discount);
            CashFlowCategory = cache.GetServerEntityForIfNotNull<CashFlowCategory, CoreEntity.CashFlowCategory>(source.CashFlowCategory);
            // A null source list yields an empty list. Otherwise each category is resolved in
            // source order, so three source categories give three server categories.
            compatibleCategories = source.CompatibleCategories == null
                ? new List<IProductCategory>()
                : source.CompatibleCategories
                    .Select(category => (IProductCategory)cache.GetServerEntityFor<Data.ProductCategory, CoreEntity.ProductCategory>(category))
                    .ToList();
            // A null department list yields an empty set, so callers can test membership without a
            // null check.
            DepartmentIds = source.Departments == null
                ? new HashSet<Guid>()
                : new HashSet<Guid>(source.Departments.Select(department => department.Id));
        }

        #endregion

        /// <summary>
        /// Конвертация в RMS тип
        /// </summary>
        protected abstract CoreEntity.PaymentType CreatePaymentType();

        /// <summary>
        /// Получение враппера над типом оплаты из RMS
        /// </summary>
        public abstract CoreEntity.PaymentType GetRmsPaymentType();

        #region Object

        public override string ToString()
        {
            // Returns the localized name, so it needs ReadPaymentTypeFields to have run, just as
            // Name does.
            return Name;
        }

        #endregion

        /// <summary>
        /// Рассчитывает максимальную сумму предоплаты по типу.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="paymentItem">Оплата.</param>
        /// <param name="orderPrices">Цены заказа</param>
        /// <returns>Максимальная сумма предоплаты.</returns>
        public virtual decimal GetMaxPrepaySum(IBaseOrder order, IPaymentItem paymentItem, IOrderPrices orderPrices)
        {
            // The base class places no limit on prepayment; subclasses override this to cap it.
            return decimal.MaxValue;
        }

        /// <summary>
        /// Проверить сумму для данного типа оплаты.
        /// </summary>
        /// <param name="value">Проверяемая сумма.</param>
        /// <param name="paymentItem">Итем оплаты (будет использоваться для расчета суммы, за которую можно оплатить)</param>
        /// <param name="order">Заказ, к которому привязана оплата</param>
        /// <param name="discounts">Применяемые для оплаты скидки</param>
        /// <param name="orderPrices">Цены заказа</param>
        /// <param name="orderTaxes">Налоги заказа</param>
        /// <returns>Максимально возможная сумма оплаты данного типа, не превышающая <paramref name="value"/>.</returns>
        public virtual decimal CheckSum(
            decimal value, IPaymentItem paymentItem, IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IOrderPrices orderPrices, IOrderTaxes orderTaxes)
        {
            // orderPrices and orderTaxes are passed through to the payment service unchecked.
            if (paymentItem == null)
                throw new ArgumentNullException("paymentItem");
            if (order == null)
                throw new ArgumentNullException("order");
            if (discounts == null)
                throw new ArgumentNullException("discounts");
            // The guest id is passed only when the order is split by guests. For any other split
            // mode the compatible sum covers the whole order, even if the item has a guest.
            var sumToPayForThisPayment = ServerEntity.Services.Payment.GetItemsSumCompatibleWithPayment(
                paymentItem.Type, discounts, order, orderPrices, orderTaxes,
                order.PaymentSplitMode == PaymentSplitMode.ByGuests ? paymentItem.GuestId : default(Guid?));
            
            // Converts the ruble-side compatible sum into the item's additional currency at the
            // item's rate, so it is compared with value in the same units.
            if (paymentItem.CurrencyInfo != null)
                sumToPayForThisPayment = CurrencyHelper.GetSumInAdditionalCurrency(
                    paymentItem.CurrencyInfo.Currency.ConvertTo(), paymentItem.CurrencyInfo.Rate,
                    sumToPayForThisPayment);
            // The decision uses the item's type, not this instance. Example: value 700 with a
            // compatible sum of 500 returns 500, unless the type can show change or card donation
            // is available for the order, in which case the full 700 is kept.
            return paymentItem.Type.CanDisplayChange || paymentItem.Type.IsDonationByCardAvailableFor(order)
                ? value
                : Math.Min(value, sumToPayForThisPayment);
        }

        public virtual decimal GetSpecialExactSum(
            decimal currentSum, decimal maxNonCashSum, IPaymentItem paymentItem, IBaseOrder order,
            IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes)
        {
            if (paymentItem == null)
                throw new ArgumentNullException("paymentItem");
            if (order == null)
                throw new ArgumentNullException("order");
            if (discounts == null)
                throw new ArgumentNullException("discounts");
            // Unlike CheckSum, no guest id is passed here and no currency conversion is done.
            // Example: currentSum 1000 with a compatible sum of 800 gives 800 when the type cannot
            // give change, and 1000 when it can.
            var sumToPayForThisPayment = paymentItem.Type.CanGiveChange
                ? currentSum
                : Math.Min(
                    currentSum,
                    ServerEntity.Services.Payment.GetItemsSumCompatibleWithPayment(
                        paymentItem.Type, discounts.ToList(),
                        order, orderPrices, orderTaxes, null));
            // The minimum is applied before the maximum, so the maximum wins when they conflict.
            // Example: 800 raised to a MinSum of 900, then lowered to a MaxSum of 850, returns
            // 850.
            if (paymentItem.MinSum.HasValue)
                sumToPayForThisPayment = Math.Max(sumToPayForThisPayment, paymentItem.MinSum.Value);
            if (paymentItem.MaxSum.HasValue)
                sumToPayForThisPayment = Math.Min(sumToPayForThisPayment, paymentItem.MaxSum.Value);
            return sumToPayForThisPayment;
        }

        /// <summary>
        /// Создает платежный тип по данным RMS
        /// </summary>
        public static PaymentType GetPaymentTypeFor(CoreEntity.PaymentType rmsPaymentType, IDeserializationContext cache)
        {
            if (rmsPaymentType == null)
                throw new ArgumentNullException("rmsPaymentType");
            if (cache == null)
                throw new ArgumentNullException("cache");

            // The first successful cast decides the server class. If one office type derives from
            // another, the more specific check must stay earlier, or it would be mapped to the
            // base's server class.
            var cashPaymentType = rmsPaymentType as CoreEntity.CashPaymentType;
            if (cashPaymentType != null)
                return cache.GetServerEntityFor<CashPaymentType, CoreEntity.CashPaymentType>(cashPaymentType);

            var creditPaymentType = rmsPaymentType as CoreEntity.CreditPaymentType;
            if (creditPaymentType != null)
                return cache.GetServerEntityFor<CreditPaymentType, CoreEntity.CreditPaymentType>(creditPaymentType);

            var voucherPaymentType = rmsPaymentType as CoreEntity.VoucherPaymentType;
            if (voucherPaymentType != null)
                return cache.GetServerEntityFor<VoucherPaymentType, CoreEntity.VoucherPaymentType>(voucherPaymentType);

            var externalCashlessPaymentType = rmsPaymentType as CoreEntity.ExternalApiPaymentType;
            if (externalCashlessPaymentType != null)
                return cache.GetServerEntityFor<ExternalPaymentType, CoreEntity.ExternalApiPaymentType>(externalCashlessPaymentType);

            var braratroCard5PaymentType = rmsPaymentType as CoreEntity.BraratroCard51PaymentType;
            if (braratroCard5PaymentType != null)
                return cache.GetServerEntityFor<BraratroCard51PaymentType, CoreEntity.BraratroCard51PaymentType>(braratroCard5PaymentType);

            var nonCashPaymentType = rmsPaymentType as CoreEntity.NonCashPaymentType;
            if (nonCashPaymentType != null)
                return cache.GetServerEntityFor<NonCashPaymentType, CoreEntity.NonCashPaymentType>(nonCashPaymentType);

            var writeoffPaymentType = rmsPaymentType as CoreEntity.WriteoffPaymentType;
            if (writeoffPaymentType != null)
                return cache.GetServerEntityFor<WriteoffPaymentType, CoreEntity.WriteoffPaymentType>(writeoffPaymentType);

            var configurablePaymentType = rmsPaymentType as CoreEntity.ConfigurablePaymentType;
            if (configurablePaymentType != null)
                return cache.GetServerEntityFor<ConfigurablePaymentType, CoreEntity.ConfigurablePaymentType>(configurablePaymentType);

            // Office payment types without a matching server class are rejected rather than
            // skipped.
            throw new ArgumentOutOfRangeException("rmsPaymentType", rmsPaymentType, "Invalid rmsPaymentType");
        }

        /// <summary>
        /// Может ли тип проводить возвраты без заказа. Например, эквайринг.
        /// </summary>
        public virtual bool CanProcessReturnWithoutOrder()
        {
            // Returns without an order are unsupported by default; types that can do them, such as
            // acquiring, override this.
            return false;
        }

        /// <summary>
        /// Получить идентификатор внешнего фискального типа оплаты для данного типа оплаты.
        /// </summary>
        public virtual ExternalFiscalPaymentTypeGroup GetExternalFiscalPaymentTypeGroup()
        {
            // Every type falls into the default external fiscal group unless a subclass overrides
            // this.
            return ExternalFiscalPaymentTypeGroup.Default;
        }

        /// <summary>Обработать возврат, в заказе которого данный способ оплаты не использовался.</summary>
        public virtual void ProcessReturnWithoutOrder(decimal sum, Guid? orderId, ICashRegister cashRegister,
            IUser cashier, Action<string> changeProgressBarMessage,
            out IBankTransactionDetails bankTransactionDetails)
        {
            // The out value is set first so that the method can return normally once a subclass
            // reports support. The base method only enforces the capability check: it throws for
            // unsupported types and otherwise does no return processing itself.
            bankTransactionDetails = null;
            if (!CanProcessReturnWithoutOrder())
                throw new NotSupportedException();
        }
    }
}
