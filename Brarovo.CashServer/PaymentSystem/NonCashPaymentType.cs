/*
 * Defines a non-cash payment type for the cash server. ConvertFrom loads its settings from the
 * shared data entity, and WriteFields or CreatePaymentType writes them back. The type builds
 * order, prepay, closed-prepay and donation transactions for payments made with it. A set nominal
 * caps the sum check, the exact sum and the prepay maximum in place of the base rules. When a
 * payment system is assigned, the transaction type, payment item creation and returns without
 * order go to an external payment type. That external type is looked up by payment system name in
 * a static registry that all instances share under one lock.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;
using INonCashPaymentType = Brarovo.CashServer.Services.Data.INonCashPaymentType;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using CardOrderTransaction = Brarovo.CashServer.Data.CardOrderTransaction;

namespace Brarovo.CashServer.PaymentSystem
{
    /// <summary>
    /// Implements both the server-side payment type contract and assignment from the data-layer
    /// NonCashPaymentType, so one instance can be filled from that entity and converted back to it.
    /// </summary>
    public class NonCashPaymentType : PaymentType, Data.IRmsAssignable<Brarovo.Data.NonCashPaymentType>, INonCashPaymentType
    {
        #region Overrides of PaymentType

        /// <inheritdoc cref="PaymentType.CheckSum" />
        public override decimal CheckSum(decimal value, IPaymentItem paymentItem, IBaseOrder order,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IOrderPrices orderPrices, IOrderTaxes orderTaxes)
        {
            // With a nominal, the entered value is capped at it. For example, nominal 500 turns
            // 800 into 500 and leaves 300 as 300. If the nominal is set to 0, any positive value
            // becomes 0.
            return HasNominal
                ? Math.Min(value, this.Nominal)
                : base.CheckSum(value, paymentItem, order, discounts, orderPrices, orderTaxes);
        }

        #region Overrides of PaymentType

        /// <inheritdoc cref="PaymentType.GetSpecialExactSum" />
        public override decimal GetSpecialExactSum(decimal currentSum, decimal maxNonCashSum,
            IPaymentItem paymentItem, IBaseOrder order,
            IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes)
        {
            // With a nominal, currentSum is ignored. The result is the smaller of the nominal and
            // the non-cash limit, so nominal 500 with maxNonCashSum 320 gives 320, and with 900
            // gives 500.
            return HasNominal
                ? Math.Min(Nominal, maxNonCashSum)
                : base.GetSpecialExactSum(currentSum, maxNonCashSum, paymentItem, order, discounts, orderPrices,
                    orderTaxes);
        }

        #endregion

        /// <inheritdoc cref="PaymentType.CreatePaymentType" />
        protected override Brarovo.Data.PaymentType CreatePaymentType()
        {
            // The id, the name wrapped as a localizable value and the payment group go through the
            // constructor. The rest is copied by WriteFields, whose type check always passes for
            // this destination.
            var destination = new Brarovo.Data.NonCashPaymentType(Id, new LocalizableValue(Name), PaymentGroup);

            WriteFields(destination);

            return destination;
        }

        /// <inheritdoc cref="PaymentType.WriteFields" />
        protected override void WriteFields(Brarovo.Data.PaymentType destination)
        {
            // A destination of any other data type gets nothing written, not even the base fields.
            // Base fields are written first, then the non-cash specific ones.
            var nonCashDestination = destination as Brarovo.Data.NonCashPaymentType;
            if (nonCashDestination == null)
                return;

            base.WriteFields(destination);

            nonCashDestination.CanDisplayChange = CanDisplayChange;
            nonCashDestination.ChecksNumber = ChecksNumber;
            nonCashDestination.EdelweissDepartmentCode = DepartmentCode;
            // The cast works for null and for Dictionary instances. The field holds whatever
            // ConvertFrom took from the source's category mapping.
            nonCashDestination.EpitomeCategoryMapping = (Dictionary<Guid, decimal>)CategoryMapping;
            nonCashDestination.EpitomeDefualtNumber = DefaultNumber;
            nonCashDestination.EpitomeOutletNumber = OutletNumber;
            nonCashDestination.EpitomePrepaidOnly = PrepaidOnly;
            nonCashDestination.Nominal = Nominal;
            // The public property exposes the private field as an interface, so the cast recovers
            // the concrete server PaymentSystem before converting it to the data entity.
            nonCashDestination.PaymentSystem = ((PaymentSystem)PaymentSystem).NullSafeConvertTo<Brarovo.Data.PaymentSystem>();
            nonCashDestination.PrintErrorMessages = PrintErrorMessages;
            nonCashDestination.ProccessAsDiscount = ProcessAsDiscount;
            nonCashDestination.FiscalizeAsDiscount = FiscalizeAsDiscount;
            // ReplaceDiscount is only set in ConvertFrom, from a server CardDiscountType, which is
            // why the cast back to that type is used here.
            nonCashDestination.ReplaceDiscount = ((Data.CardDiscountType)ReplaceDiscount).NullSafeConvertTo<DiscountCardType>();
            nonCashDestination.RevenueAccount = RevenueAccount.NullSafeConvertTo<Brarovo.Data.Account>();
            nonCashDestination.ShowSignatureConfirmation = ShowSignatureConfirmation;
        }

        /// <inheritdoc cref="PaymentType.GetMaxPrepaySum" />
        public override decimal GetMaxPrepaySum(IBaseOrder order, IPaymentItem paymentItem, IOrderPrices orderPrices)
        {
            // With a nominal, the prepay maximum is the nominal capped by the item sum: nominal
            // 500 and item sum 1200 give 500, while item sum 200 gives 200.
            return HasNominal
                ? Math.Min(Nominal, paymentItem.Sum)
                : base.GetMaxPrepaySum(order, paymentItem, orderPrices);
        }

        #endregion

        #region Implementation of IRmsAssignable

        /// <inheritdoc />
        public void ConvertFrom(Brarovo.Data.NonCashPaymentType source, IDeserializationContext cache)
        {
            // Common payment type fields are read before the non-cash ones. References to other
            // entities are resolved through the deserialization context, which supplies the
            // server-side objects in place of the data ones.
            ReadPaymentTypeFields(source, cache);

            // A null here marks the type as having no payment system. TransactionType,
            // IsDonationAllowed, GetPaymentItem and both return-without-order members branch on
            // that.
            paymentSystem = cache.GetServerEntityForIfNotNull<PaymentSystem, Brarovo.Data.PaymentSystem>(source.PaymentSystem);
            nominal = source.Nominal;
            RevenueAccount = cache.GetServerEntityForIfNotNull<Data.Account, Brarovo.Data.Account>(source.RevenueAccount);
            ChecksNumber = source.ChecksNumber;
            ShowSignatureConfirmation = source.ShowSignatureConfirmation;
            PrintErrorMessages = source.PrintErrorMessages;
            OutletNumber = source.EpitomeOutletNumber;
            DefaultNumber = source.EpitomeDefualtNumber;
            // The mapping from the source is stored as the same reference and is exposed read-only
            // through CategoryMapping.
            categoryMapping = source.EpitomeCategoryMapping;
            DepartmentCode = source.EdelweissDepartmentCode;
            processAsDiscount = source.ProccessAsDiscount;
            fiscalizeAsDiscount = source.FiscalizeAsDiscount;
            PrepaidOnly = source.EpitomePrepaidOnly;
            ReplaceDiscount = cache.GetServerEntityForIfNotNull<Data.CardDiscountType, DiscountCardType>(source.ReplaceDiscount);
            this.canDisplayChange = source.CanDisplayChange;
            FiscalizeZeroBill = source.FiscalizeZeroBill;
        }

        #endregion

        #region Fields

        #region Nominal

        private PaymentSystem paymentSystem;
        /// <summary>
        /// Nullable so that "no nominal" can be told apart from a nominal of zero; HasNominal
        /// reports which case applies.
        /// </summary>
        private decimal? nominal;
        private bool processAsDiscount;
        private bool fiscalizeAsDiscount;

        /// <summary>
        /// Номинал, фиксированная сумма, которая может быть введена за раз при данном типе оплаты,
        /// или 0, если номинал не задан.
        /// </summary>
        public decimal Nominal
        {
            get
            {
                // Returns 0 when no nominal is set, so the sum-capping overrides check HasNominal
                // before using this value.
                return nominal.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Признак, что тип оплаты имеет номинал.
        /// </summary>
        public bool HasNominal
        {
            get
            {
                return nominal.HasValue;
            }
        }

        /// <summary>
        /// Платёжная система, для которой настроен данный тип оплаты.
        /// </summary>
        public IPaymentSystem PaymentSystem
        {
            get
            {
                return paymentSystem;
            }
        }

        #endregion

        #region Transaction

        /// <inheritdoc />
        public override TransactionType TransactionType
        {
            get
            {
                // Without a payment system the type always reports CARD. With one, the registered
                // external type's transaction type is used, and CARD is returned when nothing is
                // registered under the payment system's name.
                if (paymentSystem == null)
                {
                    return TransactionType.CARD;
                }

                var externalPaymentType = TryGetExternalPaymentType();
                return externalPaymentType?.TransactionType ?? TransactionType.CARD;
            }
        }

        #endregion

        /// <inheritdoc />
        public override bool ProcessAsDiscount
        {
            get { return processAsDiscount; }
        }

        /// <inheritdoc />
        public override bool FiscalizeAsDiscount
        {
            get { return fiscalizeAsDiscount; }
        }

        /// <summary>
        /// Тип скидки по карте, заменяемый данным типом оплаты.
        /// </summary>
        public ICardDiscountType ReplaceDiscount { get; private set; }

        /// <inheritdoc />
        public override bool IsDonationAllowed
        {
            // Donations are allowed only for the CARD payment group with no payment system, that
            // is, for manually entered card payments.
            get { return PaymentGroup == PaymentGroup.CARD && paymentSystem == null; }
        }

        /// <summary>
        /// Счет, на который должны зачисляться поступления по данному типу оплаты.
        /// Если свойство не задано, используется стандартный счет.
        /// </summary>
        public Data.Account RevenueAccount { get; private set; }

        /// <summary>
        /// Количество чеков, выводимое при оплате.
        /// </summary>
        public int ChecksNumber { get; private set; }

        /// <summary>
        /// Печатать сообщения об ошибках.
        /// </summary>
        public bool PrintErrorMessages { get; private set; }

        /// <summary>
        /// Read from and written back to the data entity's Epitome outlet number.
        /// </summary>
        public int OutletNumber { get; private set; }

        /// <summary>
        /// Read from and written back to the data entity's Epitome default number field.
        /// </summary>
        public int DefaultNumber { get; private set; }

        /// <summary>
        /// Names Dictionary&lt;Guid, decimal&gt; as the concrete type for this interface-typed
        /// field, which matches the cast used in WriteFields.
        /// </summary>
        [DefaultType(typeof(Dictionary<Guid, decimal>))]
        private IReadOnlyDictionary<Guid, decimal> categoryMapping;

        /// <summary>
        /// Cоответствие категорий для НДС.
        /// </summary>
        public IReadOnlyDictionary<Guid, decimal> CategoryMapping
        {
            get { return categoryMapping; }
        }

        /// <summary>
        /// Признак, что этот тип оплаты может быть использован только для предоплаты.
        /// </summary>
        public bool PrepaidOnly { get; private set; }

        /// <summary>
        /// Номер секции Эдельвейса.
        /// </summary>
        public int DepartmentCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Показывать подтверждение подписи.
        /// </summary>
        public bool ShowSignatureConfirmation
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public override bool CanDisplayChange
        {
            get { return canDisplayChange; }
        }

        /// <summary>
        /// Всегда печатать фискальные чеки при уплате данным типом
        /// платежа при закрытом заказе, проведенном "на нуль"
        /// </summary>
        public bool FiscalizeZeroBill { get; private set; }

        /// <summary>
        /// Поле для CanDisplayChange.
        /// </summary>
        private bool canDisplayChange;

        #endregion

        #region External Payment Types

        /// <summary>
        /// A single static lock guards the registry below for all instances and threads.
        /// </summary>
        private static readonly object syncObj = new object();

        /// <summary>
        /// Keyed by payment system name with the default string comparer, so lookups need an exact,
        /// case-sensitive match with the name used at registration.
        /// </summary>
        private static readonly Dictionary<string, Brarovo.CashServer.Services.Data.Payment.IExternalNonCashPaymentType> ExternalPaymentTypes =
            new Dictionary<string, Brarovo.CashServer.Services.Data.Payment.IExternalNonCashPaymentType>();

        /// <summary>
        /// Register an external payment type.
        /// </summary>
        /// <param name="paymentSystemName">A payment system name.</param>
        /// <param name="externalPaymentType">An external payment type.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if paymentSystemName or externalPaymentType are null.
        /// </exception>
        public static void RegisterExternalPaymentType(
            string paymentSystemName,
            Brarovo.CashServer.Services.Data.Payment.IExternalNonCashPaymentType externalPaymentType)
        {
            if (paymentSystemName == null)
                throw new ArgumentNullException("paymentSystemName");
            if (externalPaymentType == null)
                throw new ArgumentNullException("externalPaymentType");
            // Dictionary.Add throws ArgumentException when the name is already registered, so each
            // payment system name can be registered once and the first registration stays.
            lock (syncObj)
                ExternalPaymentTypes.Add(paymentSystemName, externalPaymentType);
        }

        /// <summary>
        /// Try to get external payment type.
        /// </summary>
        /// <returns>Returns an external payment system, or null if payment type is not external.</returns>
        public Brarovo.CashServer.Services.Data.Payment.IExternalNonCashPaymentType TryGetExternalPaymentType()
        {
            // Reads paymentSystem.Name, so paymentSystem must not be null. Every caller in this
            // class reaches this only after checking paymentSystem against null, either directly
            // or through GetPaymentItem.
            lock (syncObj)
                return ExternalPaymentTypes.GetOrDefault(paymentSystem.Name);
        }

        /// <summary>
        /// Get external payment type.
        /// </summary>
        /// <exception cref="ExternalPaymentTypeConfigurationException">
        /// Thrown if payment type is not external.
        /// </exception>
        public Brarovo.CashServer.Services.Data.Payment.IExternalNonCashPaymentType GetExternalPaymentType()
        {
            // Turns a missing registration into a configuration exception whose localized message
            // includes this type's name.
            var externalPaymentType = TryGetExternalPaymentType();
            if (externalPaymentType == null)
                throw new ExternalPaymentTypeConfigurationException(
                    PaymentPageLocalResources.PaymentTypeIsNotConfigured, Name);
            return externalPaymentType;
        }

        #endregion

        #region PaymentTransactions

        /// <inheritdoc />
        public override IOrderPaymentTransaction CreatePaymentTransaction(
            IBaseOrderBuilder orderBuilder,
            IOrderCloseParameters closeParameters,
            IPaymentItem paymentItem)
        {
            // Получаем соответствующий тип платежа в кассовом регистраторе на чеке
            var mapping = closeParameters.PaymentEvent.CashRegister.GetPaymentTypeToRegisterIdMapping(
                paymentItem.BaseType);
            // An order payment always posts to the cash-in-the-way account. TransactionType
            // supplies the transaction type, so a registered external type can change it, and the
            // cash register mapping supplies the register id and whether it is the default
            // non-cash entry.
            return new CardOrderTransaction(
                this,
                ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.CashInTheWay,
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
                BankTransactionDetails = paymentItem.BankTransactionDetails,
            };
        }

        /// <inheritdoc />
        public override IOrderPrepayTransaction CreatePrepayTransaction(
            IOrderPrepayInfo evt,
            IPaymentItem prepayItem,
            ICashRegister cashRegister)
        {
            // Используем счет только для нефискальных предварительных оплат.
            // Если был открыт предзаказ и предоплата была проведена при закрытом кафе или 
            // была печать фискального чека, то доступ к безналу закрыт, т.к. мы отдаем
            // эти деньги назад.
            var account = evt.IsFiscal || PaymentGroup == PaymentGroup.CARD
                ? ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.CashInTheWay
                : evt.PrepaidInClosedCafeSession
                    ? ServiceFactory.Instance.Config.CafeSetup.Instance.PrepayReturnAccount
                    : ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.EmployeeCurrentLiabilities;

            // Получаем соответствующий тип платежа в кассовом регистраторе на чеке
            var mapping = cashRegister.GetPaymentTypeToRegisterIdMapping(prepayItem.BaseType);
            // Worked through the choice above: a fiscal prepay or any CARD-group type gets
            // CashInTheWay. A non-fiscal, non-CARD prepay made in a closed cafe session gets
            // PrepayReturnAccount, and one made in an open session gets
            // EmployeeCurrentLiabilities.
            return new CardOrderPrepayTransaction(evt, account, mapping.RegisterId,
                mapping.IsDefaultNonCash, prepayItem.IsPurchase(), prepayItem.IsWaiterDebt)
            {
                PaymentComment = prepayItem.Comment,
                IsFiscalizedExternally = prepayItem.IsFiscalizedExternally,
                IsProcessedAsDiscount = prepayItem.IsProcessedAsDiscount,
                IsFiscalizedAsDiscount = prepayItem.IsFiscalizedAsDiscount,
                BankTransactionDetails = prepayItem.BankTransactionDetails,
            };
        }

        /// <inheritdoc />
        public override IOrderPrepayClosedTransaction CreatePrepayClosedTransaction(
            IPaymentItem prepayItem,
            IUser cashier,
            ICafeSession cafeSession,
            Guid orderId,
            ICashRegister cashRegister,
            ICashDrawer externalCashDrawer)
        {
            // Получаем соответствующий тип платежа в кассовом регистраторе на чеке
            var mapping = cashRegister.GetPaymentTypeToRegisterIdMapping(prepayItem.BaseType);
            // Unlike the order transaction, this uses the prepay item's own type and sum rather
            // than this instance. It carries the item's discount and external fiscalization flags,
            // like the prepay transaction.
            return new Brarovo.CashServer.Data.CardOrderPrepayClosedTransaction(
                prepayItem.Type,
                prepayItem.Sum,
                cafeSession,
                orderId,
                cashier,
                mapping.RegisterId,
                mapping.IsDefaultNonCash,
                externalCashDrawer,
                prepayItem.IsPurchase(),
                prepayItem.IsWaiterDebt)
            {
                PaymentComment = prepayItem.Comment,
                IsFiscalizedExternally = prepayItem.IsFiscalizedExternally,
                IsProcessedAsDiscount = prepayItem.IsProcessedAsDiscount,
                IsFiscalizedAsDiscount = prepayItem.IsFiscalizedAsDiscount,
                BankTransactionDetails = prepayItem.BankTransactionDetails,
            };
        }

        /// <inheritdoc />
        public override IOrderDonationTransaction CreateDonationTransaction(
            IPaymentItem item,
            IUser cashier,
            ICafeSession cafeSession,
            Guid orderId)
        {
            // All three arguments are checked for null first, then DonationInfo. DonationInfo
            // supplies the donation type and target account, so an item without it is rejected
            // with ArgumentException.
            if (item == null)
                throw new ArgumentNullException("item");

            if (cashier == null)
                throw new ArgumentNullException("cashier");

            if (cafeSession == null)
                throw new ArgumentNullException("cafeSession");

            if (item.DonationInfo == null)
                throw new ArgumentException(
                    string.Format(
                        "Donation payment item '{0}' must have donation info.",
                        item),
                    "item");

            // The account comes from the item's donation info, not from the chart of accounts used
            // by the other transactions.
            return new CardOrderDonationTransaction(
                item.Type,
                item.DonationInfo.DonationType,
                item.DonationInfo.Account,
                item.Sum,
                cafeSession,
                orderId,
                cashier)
            {
                PaymentComment = item.Comment,
            };
        }

        #endregion

        #region Overrides of PaymentType

        /// <inheritdoc />
        public override IPaymentItem GetPaymentItem(Guid? guestId)
        {
            // Without a payment system a manual card item is created with a new id, a zero sum and
            // the given guest. Otherwise the external type creates the item, guestId is not passed
            // on, and a missing registration throws through GetExternalPaymentType.
            if (paymentSystem == null)
                return new ManualCardPaymentItem(Guid.NewGuid(), this, 0, guestId);
            return GetExternalPaymentType().CreatePaymentItem(Guid.NewGuid(), this);
        }

        #region Overrides of PaymentType

        /// <inheritdoc cref="PaymentType.GetRmsPaymentType" />
        public override Brarovo.Data.PaymentType GetRmsPaymentType()
        {
            // Built through the shared extension that creates a persisted entity with the common
            // fields, typed as the non-cash data entity.
            return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.NonCashPaymentType>();
        }

        #endregion

        /// <inheritdoc cref="PaymentType.CanProcessReturnWithoutOrder" />
        public override bool CanProcessReturnWithoutOrder()
        {
            // Card types without a payment system give true and other types without one give
            // false. Types with a payment system give true only when a registered external type
            // exists and itself allows returns without an order.
            if (this.IsCard() && paymentSystem == null)
                return true;

            if (paymentSystem == null)
                return false;

            var externalPaymentType = TryGetExternalPaymentType();
            return externalPaymentType != null && externalPaymentType.CanProcessReturnWithoutOrder();
        }

        /// <inheritdoc />
        public override void ProcessReturnWithoutOrder(decimal sum, Guid? orderId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage, out IBankTransactionDetails bankTransactionDetails)
        {
            // The base processing always runs first and assigns bankTransactionDetails. The
            // external step below, when it runs, can replace that value.
            base.ProcessReturnWithoutOrder(sum, orderId, cashRegister, cashier, changeProgressBarMessage, out bankTransactionDetails);

            if (paymentSystem == null)
                return;

            // With no payment system or no registered external type, only the base processing
            // applies. The null check on paymentSystem above covers every type, so only types with
            // a payment system reach TryGetExternalPaymentType here.
            var externalPaymentType = TryGetExternalPaymentType();
            if (externalPaymentType == null)
                return;

            // The external type receives this payment type along with the sum. Its out value for
            // bankTransactionDetails overwrites the one set by the base call, and orderId is not
            // passed on.
            externalPaymentType.ProcessReturnWithoutOrder(this, sum, cashRegister, cashier, changeProgressBarMessage, out bankTransactionDetails);
        }

        #endregion
    }
}
