/*
 * Builds the cash server's domain objects from raw arguments: auth data, new-customer builders,
 * applied price categories, discount cards, cash-register driver parameters, entity builders for
 * order and document items, bank transaction details, payment items of each kind, and external
 * device settings. Each method first checks its arguments, throwing ArgumentNullException,
 * ArgumentException or a payment-type exception, and then returns a new object. The factory holds
 * no mutable state of its own. It reads the three injected services only in specific methods: the
 * entities manager for counteragent lookup, the config service for the cafe phone code, and the
 * document service for writeoff destination stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.EntityBuilders.Common;
using Brarovo.CashServer.EntityBuilders.Documents;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.PaymentSystem.BraratroCard51;
using Brarovo.CashServer.Services.Attributes;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MarkingCodes;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Localization;
using Brarovo.Framework.Data;
using Phone = Brarovo.CashServer.Services.Data.Phone;
using BraratroCard51AuthData = Brarovo.CashServer.Services.Data.BraratroCard51.AuthorizationData;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using AuthData = Brarovo.CashServer.Data.AuthData;
using DiscountCard = Brarovo.CashServer.Data.DiscountCard;
using FrontCorporatedProperties = Brarovo.CashServer.Data.FrontCorporatedProperties;
using CashPaymentItem = Brarovo.CashServer.PaymentSystem.CashPaymentItem;
using CreditPaymentItem = Brarovo.CashServer.PaymentSystem.CreditPaymentItem;
using ManualCardPaymentItem = Brarovo.CashServer.PaymentSystem.ManualCardPaymentItem;
using VoucherPaymentItem = Brarovo.CashServer.PaymentSystem.VoucherPaymentItem;
using WriteoffPaymentItem = Brarovo.CashServer.PaymentSystem.WriteoffPaymentItem;
using PriceCategories = Brarovo.CashServer.Data.Entities.CashServerEntities.PriceCategories;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Фабрика для создания различных сущностей
    /// </summary>
    [CashServerPermanentService]
    internal sealed class DataFactory : ServiceBase, IDataFactory
    {
        /// <summary>
        /// Read only when creating a credit payment item for a counteragent, to load that user by
        /// id and check it.
        /// </summary>
        private IEntitiesManager entitiesManager;

        /// <summary>
        /// Read only by CreateCustomer, which takes the cafe's country phone code from it.
        /// </summary>
        private IConfigService configService;
        /// <summary>
        /// Read only by the detailed writeoff overload, to find the local terminal's point of
        /// document creation.
        /// </summary>
        private Data.IDocumentService documentService;

        /// <summary>
        /// Stores the three services for later calls and passes the service provider to
        /// ServiceBase.
        /// </summary>
        public DataFactory(IEntitiesManager entitiesManager, IConfigService configService, Data.IDocumentService documentService, IServiceProvider serviceProvider) : base(serviceProvider)
        {
            this.entitiesManager = entitiesManager;
            this.configService = configService;
            this.documentService = documentService;
        }

        /// <summary>
        /// Wraps the user's own Card value in a Card and delegates to the two-argument overload.
        /// </summary>
        public IAuthData CreateAuthData(IUser user)
        {
            return CreateAuthData(user, new Card(user.Card));
        }

        #region IAuthData

        /// <summary>
        /// The user must not be null; the card is stored without any check.
        /// </summary>
        public IAuthData CreateAuthData(IUser user, Card card)
        {
            if (user == null) {
                throw new ArgumentNullException(nameof(user));
            }

            return new AuthData(user, card);
        }

        #endregion
        
        #region ICustomer

        /// <summary>
        /// Prefills a new customer builder from settings and from free-text search input. Example:
        /// with country code "7" and search text "ivan petrov", which does not match as a phone,
        /// the builder gets a phone "+7" and a name produced by CapitalizeWords. With search text
        /// that matches as a phone, it gets the normalized number and no name. All three
        /// notification flags take the corporate default for new-customer consent.
        /// </summary>
        public ICustomerBuilder CreateCustomer(Guid newCustomerId, string searchString = null)
        {
            // Turns null into an empty string so the phone matcher and the name check below always
            // receive a string.
            if (searchString == null)
                searchString = string.Empty;
            PersonalDataProcessingSettings corpProps = FrontCorporatedProperties.Instance.PersonalDataProcessingSettings;
            var isConsentGranted = corpProps.NewCustomersConsentToAllByDefault;
            var customerBuilder = new CustomerBuilder(newCustomerId)
            {
                DateCreated = DateTime.Now,
                ReceivesOrderStatusNotifications = isConsentGranted,
                ReceivesLoyaltySystemNotifications = isConsentGranted,
                ReceivesPromotionalNotifications = isConsentGranted
            };
            // Personal-data consent fields are touched only when the corporate settings require
            // consent; otherwise they keep the builder's defaults.
            if (corpProps.IsPdpConsentRequired)
            {
                customerBuilder.PersonalDataConsent = isConsentGranted;
                var consentDateFrom = DateTime.Today;
                // Dates are set only for granted consent. Example: with ConsentPeriodDays = 365,
                // consent runs from today's midnight to midnight 365 days later. Denied consent
                // leaves both dates unset.
                if (isConsentGranted)
                {
                    customerBuilder.ConsentDateFrom = consentDateFrom;
                    customerBuilder.ConsentDateTo = consentDateFrom.Add(TimeSpan.FromDays(corpProps.ConsentPeriodDays));
                }
            }
            // The country code may be null or empty; in that case non-phone input gets no
            // placeholder phone.
            var countryCode = configService.CafeSetup.Instance.CountryPhoneCode;
            var isPhoneString = PhoneUtils.IsMatchFullOrWithoutCountryCodeOrShortNumber(searchString);
            // Non-phone input with a known country code gets a phone holding only "+" and the
            // code, so the operator can finish typing the number.
            if (!isPhoneString && !string.IsNullOrEmpty(countryCode))
            {
                customerBuilder.SetPhones(new[] {new Phone("+" + countryCode, true)});
            }
            else if (isPhoneString)
            {
                // Phone-like input is normalized using the current localizer culture and the cafe
                // country code before it is stored as the only phone.
                var phone = PhoneUtils.Normalize(searchString, Localizer.Culture.Name, null, countryCode);
                customerBuilder.SetPhones(new[] { new Phone(phone, true) });
            }
            // The search text becomes the customer name only when it is non-empty and was not
            // taken as a phone, so one input never fills both fields.
            if (!isPhoneString && !string.IsNullOrEmpty(searchString))
            {
                customerBuilder.Name = searchString.CapitalizeWords();
            }
            return customerBuilder;
        }
        #endregion

        #region IAppliedPriceCategory

        /// <summary>
        /// Chooses how a price category counts as applied. With neither card it is manual, with
        /// only an auth card it comes from that card, and with only a discount card it comes from
        /// that card. Passing both cards is rejected.
        /// </summary>
        public IAppliedPriceCategory GetAppliedPriceCategory(IClientPriceCategory clientPriceCategory, IDiscountCardInfo discountCard,
                                                        AuthCard authCard, Guid? customerId)
        {
            if (clientPriceCategory == null)
                throw new ArgumentNullException(nameof(clientPriceCategory));

            // The two card sources are mutually exclusive and are checked before the manual case.
            if (discountCard != null && authCard != null)
                throw new ArgumentException("discountCard and authCard can not be not null at the same time");

            if (discountCard == null && authCard == null)
                return new PriceCategories.ManuallyAppliedPriceCategory(clientPriceCategory);

            // The customer id is used only in the discount-card case and is ignored for auth-card
            // categories.
            return discountCard == null
                ? new PriceCategories.PriceCategoryByAuthCard(clientPriceCategory, authCard)
                : new PriceCategories.PriceCategoryByDiscountCard(clientPriceCategory, discountCard, customerId);
        }

        #endregion

        #region IDiscountCard

        /// <summary>
        /// Card number and owner name are required; the price category and card type are stored
        /// even when null.
        /// </summary>
        public IDiscountCard CreateDiscountCard(string card, string ownerName, IClientPriceCategory clientPriceCategory, ICardDiscountType type)
        {
            if (card == null)
                throw new ArgumentNullException(nameof(card));
            if (ownerName == null)
                throw new ArgumentNullException(nameof(ownerName));

            return new DiscountCard
                   {
                       Card = card,
                       OwnerNameValue = ownerName,
                       PriceCategory = clientPriceCategory,
                       Type = type
                   };
        }

        #endregion

        #region ICashRegisterDriverParameters

        /// <summary>
        /// Passes every capability flag straight to the constructor. The Id comes from
        /// driverParametersId when given, so existing parameters keep their identity; otherwise a
        /// new Guid is generated.
        /// </summary>
        public ICashRegisterDriverParameters CreateCashRegisterDriverParameters(Guid deviceId, int font0Width, int font1Width, int font2Width, int? widthInDots,
            int? heightInDots, int? dpi, int marginLeft, int marginRight, int marginTop, int marginBottom, bool canPrintText, bool canPrintBarCode, bool canPrintLogo,
            bool canPrintQRCode, bool canPrintImage, bool canUseFontSizes, bool zeroCashOnClose, bool isCancellationSupported, bool isBillTaskSupported,
            bool needToCheckBillNumber, bool isRegisterStatusSupported, bool printNonFiscalPrepayCheque, bool printDetailedChequeWithPrepay,
            bool isCustomDuplicateCheckSupported, Guid? driverParametersId = null, bool isBuyChequeSupported = false,
            bool isMultipleMarkingCodesPerUnitSupported = false)
        {
            return new CashRegisterDriverParameters(deviceId, font0Width, font1Width, font2Width, widthInDots,
                heightInDots, dpi, marginLeft, marginRight, marginTop, marginBottom, canPrintText, canPrintBarCode, canPrintLogo,
                canPrintQRCode, canPrintImage, canUseFontSizes, zeroCashOnClose, isCancellationSupported, isBillTaskSupported,
                needToCheckBillNumber, isRegisterStatusSupported, printNonFiscalPrepayCheque, printDetailedChequeWithPrepay,
                isCustomDuplicateCheckSupported, isBuyChequeSupported, isMultipleMarkingCodesPerUnitSupported)
            {
                Id = driverParametersId ?? Guid.NewGuid()
            };
        }

        #endregion

        #region IOrder

        /// <summary>
        /// Creates a compound item builder without a parent, unlike the overloads below that attach
        /// one.
        /// </summary>
        public ICompoundOrderItemBuilder CreateBuilder(ICompoundOrderItem orderItem)
        {
            if (orderItem == null)
            {
                throw new ArgumentNullException(nameof(orderItem));
            }

            return new CompoundOrderItemBuilder(orderItem);
        }

        public ICompoundItemComponentBuilder CreateBuilder(ICompoundItemComponent compoundItemComponent, IEntityBuilder parent)
        {
            if (compoundItemComponent == null)
            {
                throw new ArgumentNullException(nameof(compoundItemComponent));
            }

            return new CompoundItemComponentBuilder(compoundItemComponent) {Parent = parent};
        }

        /// <summary>
        /// Picks the builder class from the item's runtime type. Cases are tried in order, so an
        /// item implementing more than one of these interfaces gets the builder of the first
        /// matching case. Any other root item type causes NotSupportedException.
        /// </summary>
        public IRootOrderItemBuilder CreateBuilder(IRootOrderItem orderItem, IEntityBuilder parent)
        {
            if (orderItem == null) {
                throw new ArgumentNullException(nameof(orderItem));
            }

            switch (orderItem)
            {
                case ICompoundOrderItem o:
                    return new CompoundOrderItemBuilder(o) { Parent = parent };
                case IServiceOrderItem o:
                    return new ServiceOrderItemBuilder(o) { Parent = parent };
                case IProductOrderItem o:
                    return new ProductOrderItemBuilder(o) { Parent = parent };
                case ITimePayServiceOrderItem o:
                    return new TimePayServiceOrderItemBuilder(o) { Parent = parent };
            }

            throw new NotSupportedException(string.Format("Root items of type {0} is not supported", orderItem.GetType()));
        }

        #endregion

        /// <summary>
        /// Unlike the other builder overloads, this one does not check the item for null, and the
        /// parent is optional.
        /// </summary>
        public IDocumentItemBuilder CreateBuilder(IDocumentItem documentItem, IEntityBuilder parent = null)
        {
            return new DocumentItemBuilder(documentItem)
            {
                Parent = parent
            };
        }

        /// <summary>
        /// The modifier must not be null; the parent is attached as given, which may be null.
        /// </summary>
        public IChoiceBindingEntryBuilder CreateBuilder(IChoiceBindingEntry modifier, IEntityBuilder parent)
        {
            if (modifier == null)
            {
                throw new ArgumentNullException(nameof(modifier));
            }

            return new ChoiceBindingEntryBuilder(modifier) { Parent = parent };
        }

        /// <summary>
        /// Same contract as the choice-binding overload: the entry must not be null and the parent
        /// may be null.
        /// </summary>
        public IRateScheduleEntryBuilder CreateBuilder(IRateScheduleEntry modifier, IEntityBuilder parent)
        {
            if (modifier == null)
            {
                throw new ArgumentNullException(nameof(modifier));
            }

            return new RateScheduleEntryBuilder(modifier) { Parent = parent };
        }

        /// <summary>
        /// The combo must not be null; the resulting builder is linked to the given parent.
        /// </summary>
        public IOrderComboBuilder CreateBuilder(IOrderCombo combo, IEntityBuilder parent)
        {
            if (combo == null)
            {
                throw new ArgumentNullException(nameof(combo));
            }

            return new OrderComboBuilder(combo) { Parent = parent };
        }

        /// <summary>
        /// The info must not be null; the parent defaults to null when omitted.
        /// </summary>
        public ICard51OrderInfoBuilder CreateBuilder(ICard51OrderInfo info, IEntityBuilder parent = null)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            return new Card51OrderInfoBuilder(info) { Parent = parent };
        }

        #region IPaymentSystem

        #region IBankTransactionDetails

        /// <summary>
        /// Currency code and start time are required, and the start time must parse as a date with
        /// a timezone offset or Z. Example: "2020-01-01T10:00:00Z" is accepted. The original
        /// string, not the parsed value, goes into the details. All other fields are optional and
        /// copied as given.
        /// </summary>
        public IBankTransactionDetails CreateBankTransactionDetails(decimal amount,
                                                                    string currencyCode,
                                                                    string initiatedAt,
                                                                    string operationKind = null,
                                                                    string providerTransactionId = null,
                                                                    string rrn = null,
                                                                    string authCode = null,
                                                                    string terminalId = null,
                                                                    string acquirerId = null,
                                                                    string merchantId = null,
                                                                    string paymentChannel = null,
                                                                    string paymentMethod = null,
                                                                    string paymentSystem = null,
                                                                    string paymentInitiationMethod = null,
                                                                    Dictionary<string, string> extensions = null)
        {
            if (currencyCode == null) {
                throw new ArgumentNullException(nameof(currencyCode));
            }

            if (initiatedAt == null) {
                throw new ArgumentNullException(nameof(initiatedAt));
            }

            // Parsing serves only to reject a malformed timestamp before any object is built.
            if (!initiatedAt.TryParseDateTime(out var initiatedAtDateTime)) {
                throw new ArgumentException(
                    $"{nameof(initiatedAt)} must be a valid ISO 8601 string with timezone offset or Z, got: '{initiatedAt}'.",
                    nameof(initiatedAt));
            }

            // Extensions are copied into a new dictionary, so later changes to the caller's
            // dictionary do not reach the details.
            return new BankTransactionDetails(amount, currencyCode, initiatedAt)
            {
                OperationKind = operationKind,
                ProviderTransactionId = providerTransactionId,
                Rrn = rrn,
                AuthCode = authCode,
                TerminalId = terminalId,
                AcquirerId = acquirerId,
                MerchantId = merchantId,
                PaymentChannel = paymentChannel,
                PaymentMethod = paymentMethod,
                PaymentSystem = paymentSystem,
                PaymentInitiationMethod = paymentInitiationMethod,
                Extensions = extensions != null ? new Dictionary<string, string>(extensions) : null
            };
        }

        #endregion

        #region IPaymentItem

        /// <summary>
        /// Creates the item with a zero amount; the currency-aware constructor is used only when
        /// currency info is supplied.
        /// </summary>
        public ICashPaymentItem CreateCashPaymentItem(Guid id, ICashPaymentType paymentType, Guid? guestId, CurrencyInfo currencyInfo = null)
        {
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }

            return currencyInfo != null
                ? new CashPaymentItem(id, paymentType, currencyInfo, 0M, guestId)
                : new CashPaymentItem(id, paymentType, 0M, guestId);
        }

        /// <summary>
        /// Plain credit item with a zero amount and no counteragent attached.
        /// </summary>
        public ICreditPaymentItem CreateCreditPaymentItem(Guid id, ICreditPaymentType paymentType, Guid? guestId)
        {
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }

            return new CreditPaymentItem(id, paymentType, 0M, guestId);
        }

        /// <summary>
        /// Binds a credit item to a counteragent chosen by id instead of by card. The checks run in
        /// order: the payment type must not need card authorization, the id must be non-empty, and
        /// the user must exist, not be deleted and not require a card. Its type flags must also
        /// overlap the payment type's user types. Example: if the user's Type and the payment
        /// type's UserType share no bit, the AND is 0 and the item is rejected.
        /// </summary>
        public ICreditPaymentItem CreateCreditPaymentItem(Guid id, ICreditPaymentType paymentType, Guid? guestId, Guid counteragentUserId)
        {
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }

            // Types that need counteragent or employee card authorization cannot be paid through
            // this overload.
            if (paymentType.AuthByCounteragent || paymentType.AuthByEmployee) {
                throw new ExternalPaymentTypeConfigurationException($"Payment type requires authorization by counteragent or employee card.");
            }

            if (counteragentUserId == Guid.Empty) {
                throw new AdditionalDataPaymentTypeException($"Counteragent id is empty.");
            }

            var counteragentUser = entitiesManager.ServerEntities.TryGet<IUser>(counteragentUserId);
            if (counteragentUser == null) {
                throw new AdditionalDataPaymentTypeException("Counteragent with id {0} doesn't exist.", counteragentUserId);
            }

            if (counteragentUser.Deleted) {
                throw new AdditionalDataPaymentTypeException("Counteragent with id {0} is deleted.", counteragentUserId);
            }

            if (counteragentUser.DontAllowOperationsWithoutCard) {
                throw new AdditionalDataPaymentTypeException($"Payment type requires authorization by counteragent card.");
            }

            if ((counteragentUser.Type & paymentType.UserType) == 0) {
                throw new AdditionalDataPaymentTypeException("Counteragent with id {0} type incompatible with payment type.", counteragentUserId);
            }

            // Builds the plain item with the overload above, then sets the counteragent once every
            // check has passed.
            var paymentItem = CreateCreditPaymentItem(id, paymentType, guestId);
            paymentItem.CreditCounteragentId = counteragentUserId;
            return paymentItem;
        }

        /// <summary>
        /// Zero amount; the three trailing nulls leave the optional constructor values unset.
        /// </summary>
        public IWriteoffPaymentItem CreateWriteoffPaymentItem(Guid id, IWriteoffPaymentType paymentType)
        {
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }

            return new WriteoffPaymentItem(id, paymentType, 0m, null, null, null);
        }

        /// <summary>
        /// Builds a writeoff item and fills in authorization, reason, ratio and destination store
        /// from the payment type's rules. The reason first comes from the authorizing user's name.
        /// When the type requires a reason, the explicit reason replaces it. When IsReasonRequired
        /// is false or null, the reason argument is ignored.
        /// </summary>
        public IWriteoffPaymentItem CreateWriteoffPaymentItem(Guid id, IWriteoffPaymentType paymentType, IAuthData authData, string reason, int? ratio, IUser authorizationUser)
        {
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }

            if (authData == null) {
                throw new ArgumentNullException(nameof(authData));
            }

            var paymentItem = CreateWriteoffPaymentItem(id, paymentType);

            if (paymentType.Authorization != null)
            {
                // The required role comes from the type's authorization setting, and the user's
                // Type flags must overlap it. Example: a requested role whose bits do not appear
                // in the user's Type gives 0, and the item is rejected.
                var requestedUserType = paymentType.Authorization.ToUserType();
                if (authorizationUser == null)
                    throw new AdditionalDataPaymentTypeException($"Payment type \"{paymentType.Name}\" requires authorization by {requestedUserType}.");

                if ((requestedUserType & authorizationUser.Type) == 0)
                    throw new AdditionalDataPaymentTypeException($"Payment type \"{paymentType.Name}\" requires authorization by {requestedUserType} but user {authorizationUser.Name} is {authorizationUser.Type}.");

                paymentItem.Employee = authorizationUser;
                paymentItem.Reason = authorizationUser.Name;
            }

            if (paymentType.IsReasonRequired != null)
            {
                if (paymentType.IsReasonRequired == true)
                {
                    if (reason.IsNullOrWhiteSpace())
                        throw new AdditionalDataPaymentTypeException($"Required by payment type \"{paymentType.Name}\" reason is null or empty.");

                    // The limit is checked before trimming. Example: 256 characters fail even if
                    // some are spaces; 255 pass and are then trimmed.
                    if (reason.Length > 255)
                        throw new AdditionalDataPaymentTypeException($"Length of required by payment type \"{paymentType.Name}\" writeoff reason (\"{reason}\") is greater than max comment length ({255}).");

                    paymentItem.Reason = reason.TrimSafe();
                }
            }

            paymentItem.Auth = authData;
            paymentItem.Ratio = ratio;

            // Reads the type back from the created item's BaseType rather than from the argument,
            // and casts it to the writeoff interface.
            var realWriteoffPaymentType = (IWriteoffPaymentType)paymentItem.BaseType;

            // Only production documents and internal transfers get a destination store. It is the
            // store of the local terminal's cooking place that matches the type's cooking place
            // type.
            if (realWriteoffPaymentType.DocumentType == DocumentType.PRODUCTION_DOCUMENT || realWriteoffPaymentType.DocumentType == DocumentType.INTERNAL_TRANSFER)
            {
                var pointOfDocumentCreation = documentService.GetPointOfDocumentCreationForLocalTerminal();

                // A missing point, missing cooking place of that type, or null cooking place
                // yields null and leaves DestinationStore unset without an error.
                var cookingPlaceOfDocumentCreation = pointOfDocumentCreation?.GetCookingPlaceByType(realWriteoffPaymentType.CookingPlaceType)?.CookingPlace;

                if (cookingPlaceOfDocumentCreation != null)
                {
                    paymentItem.DestinationStore = cookingPlaceOfDocumentCreation.Store;
                }
            }

            return paymentItem;
        }

        /// <summary>
        /// Custom data may be null. A non-null value longer than 5000 characters is rejected, and
        /// the exception message includes the full value.
        /// </summary>
        public IExternalPaymentItem CreateExternalPaymentItem(Guid id, IExternalPaymentType paymentType, Guid? guestId, string customData)
        {
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }

            if (customData != null && customData.Length > 5000)
            {
                throw new AdditionalDataPaymentTypeException("Length of payment item custom data (\"{0}\") is greater than max allowed ({1}).", customData, 5000);
            }

            return new ExternalPaymentItem(id, paymentType, guestId) {CustomData = customData};
        }

        public Data.BraratroCard51.IBraratroCard51PaymentItem CreateBraratroCard51PaymentItem(Guid id, IBraratroCard51PaymentType paymentType, BraratroCard51AuthData authorizationData)
        {
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }

            return new BraratroCard51PaymentItem(id, paymentType, 0M, authorizationData);
        }

        /// <summary>
        /// A count of zero or less is rejected before construction; the amount starts at zero.
        /// </summary>
        public IVoucherPaymentItem CreateVoucherPaymentItem(Guid id, IVoucherPaymentType paymentType, Guid? guestId, int count)
        {
            if (count <= 0) {
                throw new AdditionalDataPaymentTypeException($"Count should be positive.");
            }

            return new VoucherPaymentItem(id, paymentType, 0m, guestId, count);
        }

        /// <summary>
        /// Builds a manual card item with a zero amount, storing card number, custom data and card
        /// type as given.
        /// </summary>
        public IPaymentItem CreateCardPaymentItem(Guid id, INonCashPaymentType paymentType, Guid? guestId, string cardNumber, string customData, string cardType)
        {
            return new ManualCardPaymentItem(id, paymentType, 0m, guestId, cardNumber, customData, cardType);
        }

        #endregion

        /// <summary>
        /// Resolves the external payment type from the non-cash type and lets it build the item
        /// from the additional data, so the item's class depends on that external type.
        /// </summary>
        public IPaymentItem CreateExternalNonCashPaymentItem(Guid id, INonCashPaymentType paymentType,
                                                             Services.Data.Payment.IExternalPaymentItemAdditionalData additionalData)
        {
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }

            return paymentType.GetExternalPaymentType().CreatePaymentItem(id, paymentType, additionalData);
        }

        #endregion

        #region IDeviceSettings

        /// <summary>
        /// Device type name is fixed to "CashRegister". Each sequence is copied into a list with
        /// ToList, which throws ArgumentNullException if any of the three is null.
        /// </summary>
        public ExternalCashRegisterSettings CreateCashRegisterSettings(bool autorun,
            string friendlyName,
            string factoryCode,
            string description,
            IEnumerable<ExternalDeviceSetting> settings,
            ExternalDeviceNumberSetting font0Width,
            ExternalDeviceCustomEnumSetting ofdProtocolVersion,
            IEnumerable<FiscalRegisterTaxItem> fiscalRegisterTaxItems,
            IEnumerable<FiscalRegisterPaymentItem> fiscalRegisterPaymentItems)
        {
            return new ExternalCashRegisterSettings("CashRegister")
            {
                Autorun = autorun,
                FriendlyName = friendlyName,
                FactoryCode = factoryCode,
                Description = description,
                Settings = settings.ToList(),
                Font0Width = font0Width,
                OfdProtocolVersion = ofdProtocolVersion,
                FiscalRegisterTaxItems = fiscalRegisterTaxItems.ToList(),
                FiscalRegisterPaymentItems = fiscalRegisterPaymentItems.ToList()
            };
        }

        /// <summary>
        /// The device type name comes from the scale device type; the settings are copied into a
        /// list.
        /// </summary>
        public ExternalDeviceSettings CreateScaleSettings(bool autorun,
            string friendlyName,
            string factoryCode,
            string description,
            IEnumerable<ExternalDeviceSetting> settings)
        {
            return new ExternalDeviceSettings(Brarovo.Data.DeviceType.SCALE_DEVICE.DeviceTypeName)
            {
                Autorun = autorun,
                FactoryCode = factoryCode,
                Description = description,
                FriendlyName = friendlyName,
                Settings = settings.ToList()
            };
        }

        #endregion
    }
}
