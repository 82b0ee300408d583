using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Brarovo.Common;
using Brarovo.Common.Extensions;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Extensions;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.PaymentSystem.FiscalHelpers;
using Brarovo.CashServer.Printing;
using Brarovo.CashServer.Printing.Implementation;
using Brarovo.CashServer.Printing.PostPrintingActions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.DAL;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.DAL.FlowTypes;
using Brarovo.CashServer.Services.Data.Users.Role;
using Brarovo.CashServer.Services.Data.KitchenPrinters;
using Brarovo.CashServer.Services.Facades;
using Brarovo.CashServer.Services.Logging;
using Brarovo.CashServer.TouchScreen;
using Brarovo.CashServer.Data.Dal.Deletion;
using Brarovo.CashServer.Data.DiData;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Exceptions;
using Brarovo.CashServer.Data.Extensions.EntityChecksums;
using Brarovo.CashServer.Services.Data.Dissectors;
using Brarovo.Data;
using Brarovo.Data.DataKeepers;
using Brarovo.Data.ExchangeData;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common.Localization;
using IxteMex.Api.Data.Orders;
using Brarovo.CashServer.Services.Data.PaymentTypes;
using Brarovo.CashServer.Services.Facades.Kiosks.Payment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Fiscal;
using IxteMex.Api.Data.Organization;
using Brarovo.Data.Security;
using Brarovo.Framework.Data;
using ICookingPlaceType = Brarovo.CashServer.Services.Data.ICookingPlaceType;
using IOrderType = Brarovo.CashServer.Services.Data.IOrderType;
using IPointOfSale = Brarovo.CashServer.Services.Data.IPointOfSale;
using ITerminal = Brarovo.CashServer.Services.Data.ITerminal;
using WriteoffPaymentItem = Brarovo.CashServer.PaymentSystem.WriteoffPaymentItem;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    ///  Server entity representing a group, a <see cref="ServerEntity"/>. 
    ///  Implements the <see cref="IGroup"/> interface.
    /// </summary>
    [ServerRootEntity]
    public sealed partial class Group : ServerEntity, IRmsAssignable<Brarovo.Data.Group>, IRmsCompatible<Brarovo.Data.Group>, IGroup
    {
        /// <summary>
        /// Instances are filled by deserialization; every property setter is private.
        /// </summary>
        public Group()
        {}

        /// <summary>
        /// Storage for <see cref="Name"/>.
        /// </summary>
        private LocalizableString name;

        /// <summary>
        /// Get name of the group.
        /// </summary>
        public string Name
        {
            // Throws if name has not been set by loading, because the field has no initializer.
            get { return name.Value; }
        }

        /// <inheritdoc/>
        public ITerminal MainTerminal { get; private set; }

        /// <inheritdoc/>
        public CashServerRoutine ServiceMode { get; private set; }

        /// <inheritdoc/>
        [DontSerializeIfDefaultValue]
        public bool IsTabMode { get; private set; }

        /// <summary>
        /// Stores <see cref="DefaultPrinter"/> disregarding current value of <see cref="PrintingDeviceExtensions.Deleted"/>.
        /// </summary>
        private IPrintingDevice defaultPrinter;

        /// <inheritdoc/>
        public IPrintingDevice DefaultPrinter { get { return defaultPrinter.NotDeleted(); } }

        /// <inheritdoc/>
        [DefaultType(typeof(Table))]
        public ITable DefaultTable { get; private set; }

        /// <inheritdoc/>
        public IPaymentType DefaultPaymentType { get; private set; }

        /// <inheritdoc />
        public bool HidePrintedDeletedProducts { get; private set; }

        /// <summary>
        /// Storage for <see cref="AllowFiscalGroupOverride"/>.
        /// </summary>
        public FiscalGroupOverrideType AllowFiscalGroupOverride { get; private set; }

        /// <summary>
        /// Storage for <see cref="AskCashierForMultiCashRegisterPayment" />
        /// </summary>
        public bool AskCashierForMultiCashRegisterPayment { get; private set; }

        /// <summary>
        /// Storage for <see cref="PointsOfSale"/>.
        /// </summary>
        [DefaultCollectionItemType(typeof(PointOfSale))]
        private List<IPointOfSale> pointsOfSale = new List<IPointOfSale>();

        /// <summary>
        /// Empty list, means all points of sale are available.
        /// </summary>
        public IEnumerable<IPointOfSale> PointsOfSale => pointsOfSale.Where(i => !i.Deleted);

        /// <summary>
        /// Storage for <see cref="PrintArticleOnCheque"/>.
        /// </summary>
        [DontSerializeIfDefaultValue]
        public bool PrintArticleOnCheque { get; private set; }

        /// <summary>
        /// Storage for <see cref="UseTerminalMenu"/>.
        /// </summary>
        [DontSerializeIfDefaultValue]
        public bool UseTerminalMenu { get; private set; }

        /// <inheritdoc/>
        [DontSerializeIfDefaultValue]
        public bool ClientCardBindingModeEnabled { get; private set; }

        /// <inheritdoc/>
        [DontSerializeIfDefaultValue]
        public bool ServicePrintAdditionalCheque { get; private set; }

        /// <inheritdoc/>
        [DontSerializeIfDefaultValue]
        public bool ServicePrintOvaldeNexit { get; private set; }

        /// <inheritdoc />
        [DontSerializeIfDefaultValue]
        public bool ShowReservesNotification { get; private set; }

        /// <inheritdoc/>
        public int MaxCourseNumber { get; private set; }

        /// <inheritdoc/>
        public List<ITerminal> StandbyTerminals { get; private set; } = new List<ITerminal>();

        /// <summary>
        /// Storage for <see cref="RestaurantSections"/>.
        /// </summary>
        [DefaultCollectionItemType(typeof(RestaurantSection))]
        public List<IRestaurantSection> RestaurantSections { get; private set; } = new List<IRestaurantSection>();

        /// <summary>
        /// Storage for <see cref="DefaultCookingPlaceMap"/>
        /// </summary>
        [DefaultDictionaryEntryTypes(
            DefaultKeyType = typeof(CookingPlaceType),
            DefaultValueType = typeof(Entities.CashServerEntities.CookingPlaceTypeSettings))]
        public Dictionary<ICookingPlaceType, ICookingPlaceTypeSettings> DefaultCookingPlaceMap { get; private set; } = new Dictionary<ICookingPlaceType, ICookingPlaceTypeSettings>();

        /// <summary>
        /// Storage for <see cref="CookingPlaceOverride"/>
        /// </summary>
        [DefaultDictionaryEntryTypes(
            DefaultKeyType = typeof(Product),
            DefaultValueType = typeof(Entities.CashServerEntities.CookingPlaceTypeSettings))]
        public Dictionary<IProduct, ICookingPlaceTypeSettings> CookingPlaceOverride { get; private set; } = new Dictionary<IProduct, ICookingPlaceTypeSettings>();

        /// <summary>
        /// Storage for <see cref="FiscalGroupOverrideByCookingPlaceType"/>
        /// </summary>
        [DefaultDictionaryEntryTypes(
            DefaultKeyType = typeof(CookingPlaceType),
            DefaultValueType = typeof(List<IPointOfSale>))]
        public Dictionary<ICookingPlaceType, List<IPointOfSale>> FiscalGroupOverrideByCookingPlaceType { get; private set; } = new Dictionary<ICookingPlaceType, List<IPointOfSale>>();
        
        /// <summary>
        /// Storage for <see cref="FiscalGroupOverrideByOrderType"/>
        /// </summary>
        [DefaultDictionaryEntryTypes(
            DefaultKeyType = typeof(Entities.CashServerEntities.OrderType),
            DefaultValueType = typeof(List<IPointOfSale>))]
        public Dictionary<IOrderType, List<IPointOfSale>> FiscalGroupOverrideByOrderType { get; private set; } = new Dictionary<IOrderType, List<IPointOfSale>>();

        /// <summary>
        /// Storage for <see cref="FiscalSectionMap"/>
        /// </summary>
        [DefaultDictionaryEntryTypes(
            DefaultKeyType = typeof(CookingPlaceType))]
        public Dictionary<ICookingPlaceType, int> FiscalSectionMap { get; private set; } = new Dictionary<ICookingPlaceType, int>();

        /// <summary>
        /// Payment types excluded for the group.
        /// </summary>
        public List<IPaymentType> ExludedPaymentTypes { get; private set; } = new List<IPaymentType>();

        /// <summary>
        /// Order types excluded for the group.
        /// </summary>
        public List<IOrderType> ExcludedOrderTypes { get; private set; } = new List<IOrderType>();

        /// <inheritdoc/>
        [DefaultType(typeof(Entities.CashServerEntities.ProductStocks.ProductStocksSettings))]
        public IProductStocksSettings ProductStocksSettings { get; private set; }

        /// <inheritdoc cref="IGroup.TaxationSystemsSettings"/>
        [DefaultType(typeof(Entities.CashServerEntities.TaxationSystemsSettings))]
        public ITaxationSystemsSettings TaxationSystemsSettings { get; private set; }

        /// <inheritdoc cref="IGroup.ProductStocksMasterGroup"/>
        [DefaultType(typeof(Group))]
        public IGroup ProductStocksMasterGroup { get; private set; }

        /// <inheritdoc/>
        public CustomerSearchMode SearchMode { get; private set; }

        /// <inheritdoc/>
        public Brarovo.Data.Group ConvertTo()
        {
            // Only the common persisted fields are written. None of the group's own settings go
            // into the back-office entity.
            return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.Group>();
        }

        /// <summary>
        /// Takes the group from the office server's: references are resolved through the cache; the
        /// table service flags come from its TableServiceSettings (their defaults when it has none),
        /// the product stocks from its preliminary cooked products settings.
        /// </summary>
        public void ConvertFrom(Brarovo.Data.Group source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            MainTerminal = cache.GetServerEntityForIfNotNull<Terminal, Brarovo.Data.Terminal>(source.MainTerminal);
            StandbyTerminals = source.StandbyTerminals.Select(t => (ITerminal)cache.GetServerEntityFor<Terminal, Brarovo.Data.Terminal>(t)).ToList();
            ServiceMode = ConvertFrom(source.ServiceMode);
            IsTabMode = source.IsTabMode;
            defaultPrinter = PrintingAgentDevice.GetPrintingDeviceFor(source.DefaultPrinter, cache);
            DefaultTable = cache.GetServerEntityForIfNotNull<Table, Brarovo.Data.Table>(source.DefaultTable);
            DefaultPaymentType = source.DefaultPaymentType == null ? null : PaymentSystem.PaymentType.GetPaymentTypeFor(source.DefaultPaymentType, cache);
            HidePrintedDeletedProducts = source.HidePrintedDeletedProducts;
            AllowFiscalGroupOverride = source.AllowOverrideFiscalGroup;
            AskCashierForMultiCashRegisterPayment = source.AskCashierForMultiCashRegisterPayment;
            pointsOfSale = (source.PointsOfSale ?? Enumerable.Empty<Brarovo.Data.PointOfSale>()).Select(p => GetPointOfSale(p, cache)).ToList();
            PrintArticleOnCheque = source.PrintArticleOnCheque;
            UseTerminalMenu = source.UseTerminalMenu;
            var tableService = source.TableServiceSettings ?? new Brarovo.Data.TableServiceSettings();
            ClientCardBindingModeEnabled = tableService.ClientCardBindingMode;
            ServicePrintAdditionalCheque = tableService.ServicePrintAdditionalCheque;
            ShowReservesNotification = tableService.ShowReservesNotification;
            MaxCourseNumber = tableService.MaxCourseNumber;
            ServicePrintOvaldeNexit = source.ServicePrintOvaldeNexit;
            RestaurantSections = source.RestaurantSections.Select(s => (IRestaurantSection)cache.GetServerEntityFor<RestaurantSection, Brarovo.Data.RestaurantSection>(s)).ToList();
            DefaultCookingPlaceMap = source.DefaultCookingPlaceMap
                .Where(pair => pair.Value != null)
                .ToDictionary(pair => (ICookingPlaceType)GetCookingPlaceType(pair.Key, cache), pair => (ICookingPlaceTypeSettings)new Entities.CashServerEntities.CookingPlaceTypeSettings(pair.Value, cache));
            CookingPlaceOverride = source.CookingPlaceOverride
                .Where(pair => pair.Value != null)
                .ToDictionary(pair => (IProduct)cache.GetServerEntityFor<Product, Brarovo.Data.Product>(pair.Key), pair => (ICookingPlaceTypeSettings)new Entities.CashServerEntities.CookingPlaceTypeSettings(pair.Value, cache));
            FiscalGroupOverrideByCookingPlaceType = source.FiscalGroupOverride
                .ToDictionary(pair => (ICookingPlaceType)GetCookingPlaceType(pair.Key, cache), pair => pair.Value.Select(p => GetPointOfSale(p, cache)).ToList());
            FiscalGroupOverrideByOrderType = source.FiscalGroupOverrideByOrderType
                .ToDictionary(pair => (IOrderType)cache.GetServerEntityFor<Entities.CashServerEntities.OrderType, Brarovo.Data.OrderType>(pair.Key), pair => pair.Value.Select(p => GetPointOfSale(p, cache)).ToList());
            FiscalSectionMap = source.FiscalSectionMap
                .ToDictionary(pair => (ICookingPlaceType)GetCookingPlaceType(pair.Key, cache), pair => pair.Value);
            ExludedPaymentTypes = source.ExcludedPaymentTypes.Select(t => (IPaymentType)PaymentSystem.PaymentType.GetPaymentTypeFor(t, cache)).ToList();
            ExcludedOrderTypes = source.ExcludedOrderTypes.Select(t => (IOrderType)cache.GetServerEntityFor<Entities.CashServerEntities.OrderType, Brarovo.Data.OrderType>(t)).ToList();
            ProductStocksSettings = source.PreliminaryCookedProductsSettings == null ? null : new Entities.CashServerEntities.ProductStocks.ProductStocksSettings(source.PreliminaryCookedProductsSettings, cache);
            TaxationSystemsSettings = source.TaxationSystemsSettings == null ? null : new Entities.CashServerEntities.TaxationSystemsSettings(source.TaxationSystemsSettings, cache);
            ProductStocksMasterGroup = cache.GetServerEntityForIfNotNull<Group, Brarovo.Data.Group>(source.PreliminaryCookedProductsMasterGroup);
            SearchMode = source.SearchMode;
        }

        private static IPointOfSale GetPointOfSale(Brarovo.Data.PointOfSale pointOfSale, IDeserializationContext cache) =>
            cache.GetServerEntityFor<PointOfSale, Brarovo.Data.PointOfSale>(pointOfSale);

        private static CookingPlaceType GetCookingPlaceType(Brarovo.Data.CookingPlaceType cookingPlaceType, IDeserializationContext cache) =>
            cache.GetServerEntityFor<CookingPlaceType, Brarovo.Data.CookingPlaceType>(cookingPlaceType);

        /// <summary>
        /// Converts <see cref="GroupServiceMode"/> to the corresponding <see cref="CashServerRoutine"/>.
        /// </summary>
        /// <param name="serviceMode">Service mode.</param>
        /// <returns> <see cref="CashServerRoutine"/> corresponding to specified <paramref name="serviceMode"/>.</returns>
        private static CashServerRoutine ConvertFrom(GroupServiceMode serviceMode)
        {
            // Only fast food and table service are mapped. Any other service mode stops conversion with an
            // exception rather than falling back to a default.
            switch (serviceMode)
            {
                case GroupServiceMode.FAST_FOOD:
                    return CashServerRoutine.FastFood;

                case GroupServiceMode.TABLE_SERVICE:
                    return CashServerRoutine.TableService;

                default:
                    throw new UnsupportedEnumValueException<GroupServiceMode>("serviceMode", serviceMode);
            }
        }
    }

    /// <summary>
    /// Server entity representing manufacture, a <see cref="DepartmentEntity"/>.
    /// </summary>
    [ServerRootEntity]
    sealed class Manufacture : DepartmentEntity, IRmsAssignable<Brarovo.Data.Manufacture>
    {
        #region Implementation of IDeserializable

        /// <summary>
        /// Reads object from <see cref="Manufacture"/>.
        /// </summary>
        /// <param name="source"> Data source. </param>
        /// <param me="cache">Cache.</param>
        public void ConvertFrom(Brarovo.Data.Manufacture source, IDeserializationContext cache)
        {
            // Only the shared department fields are read; a manufacture holds no data of its own.
            ReadDepartmentEntityFields(source, cache);
        }

        #endregion
    }

    /// <summary>
    /// Typical <see cref="IOrderCloseInfo"/> implementation that is used for changing order state to "Closed".
    /// </summary>
    public sealed class OrderCloseInfo : IOrderCloseInfo
    {
        /// <summary>
        /// Parameterless constructor kept private, so code outside the class must supply all close
        /// details through the public constructor.
        /// </summary>
        private OrderCloseInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderCloseInfo"/> class.
        /// </summary>
        /// <param name="cashier"> assigned cashier. </param>
        /// <param name="changeSum"> changeSum. </param>
        /// <param name="writeoffItem"> writeoff item. May be <c>null</c> which means that writeoff hasn't occur. </param>
        /// <param name="taxationSystem"> taxation system to assign. </param>
        /// <param name="closeTime"> order's close moment. </param>
        public OrderCloseInfo(IUser cashier, decimal changeSum, IPaymentItem writeoffItem, TaxationSystem taxationSystem, DateTime closeTime)
        {
            // All fields are readonly and set only here, so an instance never changes after it is
            // built.
            this.closeTime = closeTime;
            this.cashier = cashier;
            this.changeSum = changeSum;
            this.writeoffItem = writeoffItem;
            this.taxationSystem = taxationSystem;
        }

        private static ILocalTransactionManagerBase LocalTransactionManager
        {
            // Resolved from the global container on each access, so the container must be
            // configured before any payment transactions are read.
            get { return DiHelper.Container.Resolve<ILocalTransactionManagerBase>(); }
        }

        /// <inheritdoc />
        public decimal ChangeSum
        {
            get { return changeSum; }
        }

        /// <inheritdoc />
        public IPaymentItem WriteoffItem
        {
            get { return writeoffItem; }
        }

        /// <inheritdoc />
        public IPaymentType WriteoffType
        {
            // Null when there is no write-off item.
            get { return writeoffItem?.Type; }
        }

        /// <inheritdoc />
        public bool IsWriteoff
        {
            // Only a WriteoffPaymentItem marks a write-off. A non-null writeoffItem of another
            // type still yields IsWriteoff false, while WriteoffType still returns its type.
            get { return writeoffItem is WriteoffPaymentItem; }
        }

        /// <inheritdoc />
        public IUser Cashier
        {
            get { return cashier; }
        }

        /// <inheritdoc />
        public DateTime CloseTime
        {
            get { return closeTime; }
        }

        /// <inheritdoc />
        public TaxationSystem TaxationSystem
        {
            get { return taxationSystem; }
        }

        /// <inheritdoc />
        public List<IOrderPaymentTransaction> GetPaymentTransactions(Guid orderId)
        {
            // Prepay and donation transactions are left out, so only the order's own settlement
            // payments are returned. The transaction manager is resolved from the container on
            // every access, including once per transaction inside the filter.
            return
                LocalTransactionManager.GetTransactions<OrderPaymentTransaction>
                    (transaction => orderId == transaction.TransactionOrderId && !LocalTransactionManager.GetIOrderPrepayAndDonationEventCodes.Contains(transaction.EventCode)).ToList<IOrderPaymentTransaction>();
        }

        /// <summary>
        /// Maps transactions to <see cref="AmountMap{TransactionType}"/>.
        /// </summary>
        /// <param name="transactions">Transactions to map.</param>
        /// <returns>Amount map with transactions.</returns>
        public static AmountMap<TransactionType> MapTransactions(IReadOnlyCollection<IOrderPaymentTransaction> transactions)
        {
            var result = new AmountMap<TransactionType>();

            // A null input is treated like an empty one.
            if (transactions == null)
                return result;

            // Transactions processed as discounts are skipped, so they add nothing to the amounts.
            // A null collection gives an empty map instead of an exception.
            foreach (var transaction in transactions.Where(t => !t.IsProcessedAsDiscount))
                result.Add(transaction.Type, transaction.Sum);

            return result;
        }

        /// <summary>
        /// Storage for <see cref="ChangeSum"/>.
        /// </summary>
        private readonly decimal changeSum;

        /// <summary>
        /// Storage for <see cref="WriteoffItem"/>.
        /// </summary>
        private readonly IPaymentItem writeoffItem;

        /// <summary>
        /// Storage for <see cref="Cashier"/>.
        /// </summary>
        [DefaultType(typeof(User))]
        private readonly IUser cashier;

        /// <summary>
        /// Storage for <see cref="CloseTime"/>.
        /// </summary>
        private readonly DateTime closeTime;

        private readonly TaxationSystem taxationSystem;
    }

    /// <summary>
    /// Server entity representing pay in or pay out type, an <see cref="ServerEntity"/>,
    /// a <see cref="IPayInOutType"/>. Implements the <see cref="IPayInOutType"/> interface.
    /// </summary>
    [ServerRootEntity]
    public sealed class PayInOutType : ServerEntity, IRmsAssignable<Brarovo.Data.PayInOutType>, IPayInOutType
    {
        private string comment = String.Empty;

        /// <summary>
        /// Storage for <see cref="ChiefAccount"/>.
        /// </summary>
        [DefaultType(typeof(Account))]
        private IAccount chiefAccount;

        /// <summary>
        /// Storage for <see cref="Account"/>.
        /// </summary>
        [DefaultType(typeof(Account))]
        private IAccount account;

        /// <summary>
        /// Storage for <see cref="CounteragentType"/>.
        /// </summary>
        private CounteragentType counteragentType;

        /// <summary>
        /// Storage for <see cref="Limit"/>.
        /// </summary>
        private decimal? limit;

        /// <summary>
        /// Storage for <see cref="MandatoryFrontComment"/>.
        /// </summary>
        private bool? mandatoryFrontComment;

        /// <summary>
        /// Storage for <see cref="Name"/>.
        /// </summary>
        private LocalizableString name;

        /// <summary>
        /// Storage for <see cref="Type"/>.
        /// </summary>
        private TransactionType type;

        private bool hideInFront;

        /// <summary>
        /// Storage for <see cref="CashFlowCategory"/>.
        /// </summary>
        [DefaultType(typeof(CashFlowCategory))]
        private ICashFlowCategory cashFlowCategory;

        /// <summary>
        /// Name of proper attribute of enumeration constant.
        /// </summary>
        public string Name { get { return name.Value; } }

        /// <summary>
        /// Index in chief accounting system to assign to RMS accounting transactions.
        /// </summary>
        public IAccount ChiefAccount { get { return chiefAccount; } }

        /// <summary>
        /// Index in RMS accounting system to assign to RMS accounting transactions.
        /// </summary>
        public IAccount Account { get { return account; } }

        /// <summary>
        /// See <see cref="PayInOutType.CounteragentType"/>.
        /// </summary>
        public CounteragentType CounteragentType { get { return counteragentType; } }

        /// <summary>
        /// See <see cref="PayInOutType.Type"/>.
        /// </summary>
        public TransactionType Type { get { return type; } }

        /// <summary>
        /// See <see cref="PayInOutType.Limit"/>.
        /// </summary>
        public decimal? Limit { get { return limit; } }

        /// <summary>
        /// See <see cref="PayInOutType.Comment"/>.
        /// </summary>
        public string Comment { get { return comment; } }

        /// <summary>
        /// See <see cref="PayInOutType.MandatoryFrontComment"/>.
        /// </summary>
        public bool? MandatoryFrontComment { get { return mandatoryFrontComment; } }

        /// <summary>
        /// Category of cash flow.
        /// </summary>
        public ICashFlowCategory CashFlowCategory { get { return cashFlowCategory; } }

        #region Implementation of IDeserializable

        /// <summary>
        /// Reads object from <see cref="PayInOutType"/>.
        /// </summary>
        /// <param name="source"> Data source. </param>
        /// <param me="cache">Cache.</param>
        public void ConvertFrom(Brarovo.Data.PayInOutType source, IDeserializationContext cache)
        {
            // Identity and common fields come first, then the scalar values, then the references,
            // which are looked up through the cache.
            ReadPersistedEntityFields(source);
            limit = source.Limit;
            name = LocalizableString.FromLocalizableValue(source.Name);
            mandatoryFrontComment = source.MandatoryFrontComment;
            comment = source.Comment;
            counteragentType = source.CounteragentType;
            type = source.Type;
            // hideInFront has no public getter; it takes effect only through IsHidden.
            hideInFront = source.HideInFront;
            
            // A null reference in the source stays null here, so ChiefAccount, Account and
            // CashFlowCategory may all be null after loading.
            chiefAccount = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.ChiefAccount);
            account = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.Account);
            cashFlowCategory = cache.GetServerEntityForIfNotNull<CashFlowCategory, Brarovo.Data.CashFlowCategory>(source.CashFlowCategory);
        }

        /// <summary>
        /// Текущий чартер аунтов, в котором определяется каким аккаунтом фискализируется операция
        /// </summary>
        private static IAccount CurrentAccount
        {
            get
            {
                // Resolved on every access, so a change to the chart of accounts in CafeSetup
                // changes the fiscal and hidden flags of every already loaded pay-in/out type.
                return CafeSetup.Instance.ChartOfAccounts.CashRegistersAccount;
            }
        }

        /// <summary>
        /// Тип пользователя, соответствующий типу контрагента.
        /// </summary>
        public UserType UserType
        {
            get
            {
                // The dictionary indexer throws KeyNotFoundException for any CounteragentType
                // value not listed in the mapping below, so a new enum member must be added there
                // too.
                return CounteragentTypeToUserTypeMapping[CounteragentType];
            }
        }

        #endregion

        /// <summary>
        /// Standard method of converting <see cref="PayInOutType"/> to a string.
        /// </summary>
        /// <returns> The name of enumeration constant. </returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Флаг, указывающий, фискальная ли выплата.
        /// </summary>
        public bool IsFiscal
        {
            get
            {
                // A type with no chief account is always treated as fiscal. Otherwise it is fiscal
                // when either account equals the current register account. A missing Account does
                // not equal the register account.
                return ChiefAccount == null
                       || ChiefAccount.Equals(CurrentAccount)
                       || (Account != null && Account.Equals(CurrentAccount));
            }
        }

        /// <summary>
        /// Флаг, указывающий, фискальное ли внесение.
        /// </summary>
        private bool IsFiscalPayIn
        {
            get
            {
                // && binds tighter than ||, so this reads (PAYIN && (no chief account or chief
                // account is the register account)) || account is the register account. Any type
                // whose Account is the register account counts as a fiscal pay-in, even a PAYOUT,
                // and is therefore never a fiscal pay-out.
                return Type == TransactionType.PAYIN
                       && (ChiefAccount == null
                       || ChiefAccount.Equals(CurrentAccount))
                       || (Account != null && Account.Equals(CurrentAccount));
            }
        }

        /// <summary>
        /// Флаг, указывающий, фискальная ли выплата.
        /// </summary>
        public bool IsFiscalPayOut
        {
            get
            {
                // A fiscal pay-out is whatever passes IsFiscal but not IsFiscalPayIn. Example: a
                // PAYOUT with no chief account and a non-register Account is IsFiscal and not a
                // pay-in, so it is a fiscal pay-out; the same type with Account equal to the
                // register account is not.
                return IsFiscal && !IsFiscalPayIn;
            }
        }

        public bool IsHidden
        {
            // Types posted to the register account are hidden in the front even when hideInFront
            // is false. A type without an Account is hidden only when hideInFront is true.
            get { return hideInFront || (Account != null && Account.Equals(CurrentAccount)); }
        }

        /// <summary>
        /// Соответствие публичного типа контрагента и внутреннего, 
        /// используемого куассовым сервером.
        /// </summary>
        private static readonly Dictionary<CounteragentType, UserType> CounteragentTypeToUserTypeMapping =
            new Dictionary<CounteragentType, UserType>
            {
                { CounteragentType.COUNTERAGENT, UserType.COUNTERAGENT },
                { CounteragentType.EMPLOYEE, UserType.EMPLOYEE },
                { CounteragentType.CLIENT, UserType.CLIENT },
                { CounteragentType.SUPPLIER, UserType.SUPPLIER },
                { CounteragentType.NONE, UserType.NONE }
            };
    }

    /// <summary>
    /// Represents mapping between payment type and RegisterId
    /// </summary>
    public sealed class PaymentTypeToRegisterIdMapping : IPaymentTypeToRegisterIdMapping, IRmsCompatible<Brarovo.Data.PaymentTypeToRegisterIdMapping>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentTypeToRegisterIdMapping" /> class.
        /// </summary>
        public PaymentTypeToRegisterIdMapping()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentTypeToRegisterIdMapping" /> class.
        /// </summary>
        public PaymentTypeToRegisterIdMapping(string registerId, bool isDefaultNonCash)
        {
            this.registerId = registerId;
            this.isDefaultNonCash = isDefaultNonCash;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentTypeToRegisterIdMapping" /> class.
        /// </summary>
        /// <param name="paymentTypeToRegisterIdMapping"><see cref="PaymentTypeToRegisterIdMapping" /> object.</param>
        /// <param name="cache">Cache.</param>
        /// <exception cref="ArgumentNullException">paymentTypeToRegisterIdMapping is null.</exception>
        public PaymentTypeToRegisterIdMapping(Brarovo.Data.PaymentTypeToRegisterIdMapping paymentTypeToRegisterIdMapping, IDeserializationContext cache)
        {
            if (paymentTypeToRegisterIdMapping == null)
            {
                // Only the constructor that reads the back-office mapping checks its argument; the
                // other constructors accept any values.
                throw new ArgumentNullException("paymentTypeToRegisterIdMapping");
            }
            registerId = paymentTypeToRegisterIdMapping.RegisterId;
            isDefaultNonCash = paymentTypeToRegisterIdMapping.IsDefaultNonCash;
            // A mapping without a payment type stays valid and keeps a null PaymentType; ConvertTo
            // then writes a null PaymentType back.
            paymentType = paymentTypeToRegisterIdMapping.PaymentType != null
                ? Brarovo.CashServer.PaymentSystem.PaymentType.GetPaymentTypeFor(paymentTypeToRegisterIdMapping.PaymentType, cache)
                : null;
        }

        private readonly IPaymentType paymentType;

        /// <summary>
        /// Gets associated <see cref="IPaymentType"/>
        /// </summary>
        public IPaymentType PaymentType
        {
            get { return paymentType; }
        }

        private readonly string registerId;

        /// <summary>
        /// Gets associated registerId
        /// </summary>
        // ReSharper disable once ConvertToAutoProperty
        public string RegisterId
        {
            get { return registerId; }
        }

        private readonly bool isDefaultNonCash;

        /// <summary>
        /// Gets defaultness of PaymentType for non-cash
        /// </summary>
        // ReSharper disable once ConvertToAutoProperty
        public bool IsDefaultNonCash
        {
            get { return isDefaultNonCash; }
        }

        /// <summary>
        /// Converts <see cref="IPaymentTypeToRegisterIdMapping"/> to <see cref="Brarovo.Data.PaymentTypeToRegisterIdMapping"/>.
        /// </summary>
        /// <returns>Produced <see cref="Brarovo.Data.PaymentTypeToRegisterIdMapping"/> instance.</returns>
        public Brarovo.Data.PaymentTypeToRegisterIdMapping ConvertTo()
        {
            // The payment type must implement IRmsCompatible of the back-office PaymentType,
            // otherwise the cast throws InvalidCastException. A null paymentType gives a null
            // PaymentType.
            var mapping = new Brarovo.Data.PaymentTypeToRegisterIdMapping
            {
                PaymentType = ((IRmsCompatible<Brarovo.Data.PaymentType>)paymentType)?.ConvertTo(),
                IsDefaultNonCash = isDefaultNonCash,
                RegisterId = registerId
            };

            return mapping;
        }
    }

    /// <summary>
    /// Server entity representing a type of bonus or penalty, a <see cref="ServerEntity"/>.
    /// Implements the <see cref="IPenaltyOrBonusType"/> interface.
    /// </summary>
    [ServerRootEntity]
    public sealed class PenaltyOrBonusType : ServerEntity, IRmsAssignable<Brarovo.Data.PenaltyOrBonusType>, IRmsCompatible<Brarovo.Data.PenaltyOrBonusType>, IPenaltyOrBonusType
    {
        /// <summary>
        /// Storage for <see cref="Penalty"/>.
        /// </summary>
        private bool penalty;

        /// <summary>
        /// Storage for <see cref="DateCreated"/>.
        /// </summary>
        private DateTime? dateCreated;

        /// <summary>
        /// Storage for <see cref="DateDeleted"/>.
        /// </summary>
        private DateTime? dateDeleted;

        /// <summary>
        /// Storage for <see cref="Name"/>.
        /// </summary>
        private LocalizableString name;

        /// <summary>
        /// Storage for <see cref="Notation"/>.
        /// </summary>
        private LocalizableString notation;

        /// <summary>
        /// Storage for <see cref="Comment"/>.
        /// </summary>
        private LocalizableString comment;

        /// <summary>
        /// Storage for <see cref="Sum"/>.
        /// </summary>
        private decimal? sum;

        /// <summary>
        /// Storage for <see cref="SystemType"/>.
        /// </summary>
        private bool systemType;

        /// <summary>
        /// Transaction type of penalty or bonus.
        /// </summary>
        public TransactionType TransactionType
        {
            get
            {
                // The penalty flag picks PENALTY when true and BONUS when false; no third kind
                // exists.
                return penalty ? TransactionType.PENALTY : TransactionType.BONUS;
            }
        }

        #region IRmsCompatible<PenaltyOrBonusType> Members

        /// <summary>
        /// Converts to the corresponding instance of the <see cref="Brarovo.Data.PenaltyOrBonusType"/> class.
        /// </summary>
        /// <returns> Resulting <see cref="Brarovo.Data.PenaltyOrBonusType"/> instance. </returns>
        Brarovo.Data.PenaltyOrBonusType IRmsCompatible<Brarovo.Data.PenaltyOrBonusType>.ConvertTo()
        {
            // Names are written back as single-value LocalizableValue objects made from the
            // current string, so other localized variants held by the source are not carried over.
            var penaltyOrBonusType = this.CreatePersistedEntityWithCommonFields<Brarovo.Data.PenaltyOrBonusType>();
            penaltyOrBonusType.PenaltyOrBonus = penalty;
            penaltyOrBonusType.DateCreated = dateCreated;
            penaltyOrBonusType.DateDeleted = dateDeleted;
            penaltyOrBonusType.Name = new LocalizableValue(name.Value);
            penaltyOrBonusType.Notation = new LocalizableValue(notation.Value);
            penaltyOrBonusType.Comment = new LocalizableValue(comment.Value);
            penaltyOrBonusType.Sum = sum;
            penaltyOrBonusType.SystemType = systemType;
            return penaltyOrBonusType;
        }
        #endregion

        #region Implementation of IDeserializable

        /// <summary>
        /// Reads object from <see cref="PenaltyOrBonusType"/>.
        /// </summary>
        /// <param name="source"> Data source. </param>
        /// <param me="cache">Cache.</param>
        public void ConvertFrom(Brarovo.Data.PenaltyOrBonusType source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            penalty = source.PenaltyOrBonus;
            // The dates and sum are read through GetValueOrFakeDefault, so what is stored may
            // differ from the raw source value; ConvertTo writes back the stored value.
            dateCreated = source.DateCreated.GetValueOrFakeDefault();
            dateDeleted = source.DateDeleted.GetValueOrFakeDefault();
            name = LocalizableString.FromLocalizableValue(source.Name);
            notation = LocalizableString.FromLocalizableValue(source.Notation);
            comment = LocalizableString.FromLocalizableValue(source.Comment);
            sum = source.Sum.GetValueOrFakeDefault();
            systemType = source.SystemType;
        }

        #endregion
    }

    /// <summary>
    /// Server entity representing pick list label, a <see cref="ServerEntity"/>,
    /// and a <see cref="IPickListLabel"/>. Implements the <see cref="IPickListLabel"/> interface.
    /// </summary>
    [ServerRootEntity]
    public sealed class PickListLabel : ServerEntity, IRmsAssignable<Brarovo.Data.PickListLabel>, IPickListLabel
    {
        /// <summary>
        /// Storage for <see cref="Name"/>.
        /// </summary>
        private LocalizableString name;

        /// <summary>
        /// Returns the name of pick list label.
        /// </summary>
        public string Name { get { return name.Value; } }

        #region Implementation of IDeserializable

        /// <summary>
        /// Reads object from <see cref="PickListLabel"/>.
        /// </summary>
        /// <param name="source"> Data source. </param>
        /// <param me="cache">Cache.</param>
        public void ConvertFrom(Brarovo.Data.PickListLabel source, IDeserializationContext cache)
        {
            // Only the common fields and the name are kept.
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
        }

        #endregion
    }

    [FrontRootEntity]
    public sealed class PluginSubscription : SynchronizedFrontEntity
    {
        public string NotificationName { get; init; }
        public Guid AgentId { get; init; }

        public PluginSubscription()
        {
        }

        public PluginSubscription(string notificationName, Guid agentId)
        {
            // A blank, whitespace or null name is rejected, so every subscription made by this
            // constructor names a notification. The parameterless constructor sets no name and no
            // AgentId.
            NotificationName = string.IsNullOrWhiteSpace(notificationName)
                ? throw new ArgumentException(nameof(notificationName))
                : notificationName;
            // AgentId is not checked, so Guid.Empty is accepted.
            AgentId = agentId;
        }
    }
}
