/*
 * Defines the payment items a delivery payment can carry, plus two fixed value sets used by the
 * BraratroCard51 and BraratroNet items. Voucher, write-off and credit items extend
 * DeliveryPaymentItemDto directly. The card, external API, Weldelix, Sbrf, SmartSale, Trpos,
 * BraratroCard51 and BraratroNet items extend the abstract NonCashDeliveryPaymentItemDto, which
 * only forwards constructor arguments. Each concrete class has a full constructor that passes the
 * eleven shared values to the base and then stores its own fields, and a short one that passes
 * only id, paymentType and sum. Setters of NotNullField fields throw ArgumentNullException on
 * null, and Parse maps exact strings to the static value instances.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Класс для представления данных о ваучере
    /// </summary>
    [DataClass("VoucherDeliveryPaymentItemDto")]
    public class VoucherDeliveryPaymentItemDto : DeliveryPaymentItemDto 
    {
        /// <summary>
        /// Leaves count at 0 until the Count setter assigns it.
        /// </summary>
        protected VoucherDeliveryPaymentItemDto() {
        }
        
        /// <summary>
        /// Forwards the eleven shared values to DeliveryPaymentItemDto in the same order and then
        /// stores count. Count is not checked, so zero or negative quantities are kept as given.
        /// </summary>
        public VoucherDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, bool isPrepay, bool isPreliminary, bool isExternal, bool isProcessedExternally, bool isFiscalizedExternally, string additionalData, ChequeAdditionalInfoDto chequeAdditionalInfo, OrganizationDetailsInfoDto organizationDetailsInfo, int count) : base(id, paymentType, sum, isPrepay, isPreliminary, isExternal, isProcessedExternally, isFiscalizedExternally, additionalData, chequeAdditionalInfo, organizationDetailsInfo) {
            this.count = count;
        }
        
        /// <summary>
        /// Short form: only id, paymentType and sum reach the base and count stays 0, so a voucher
        /// quantity has to be set through Count afterwards.
        /// </summary>
        public VoucherDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum) : base(id, paymentType, sum) {
        }
        
        /// <summary>
        /// Количество ваучеров
        /// </summary>
        private int count;
        
        /// <summary>
        /// Plain read and write with no range check; for example, Count = -1 is stored as is.
        /// </summary>
        public int Count {
            get {
                return count;
            }
            set {
                count = value;
            }
        }
    }

    /// <summary>
    /// Класс для представления данных о списании
    /// </summary>
    [DataClass("WriteoffDeliveryPaymentItemDto")]
    public class WriteoffDeliveryPaymentItemDto : DeliveryPaymentItemDto 
    {
        /// <summary>
        /// Leaves reason and ratio null.
        /// </summary>
        protected WriteoffDeliveryPaymentItemDto() {
        }
        
        /// <summary>
        /// Stores reason and ratio after the base call. Both may be null, and because ratio is
        /// nullable, an unset percentage stays distinct from 0.
        /// </summary>
        public WriteoffDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, bool isPrepay, bool isPreliminary, bool isExternal, bool isProcessedExternally, bool isFiscalizedExternally, string additionalData, ChequeAdditionalInfoDto chequeAdditionalInfo, OrganizationDetailsInfoDto organizationDetailsInfo, string reason, int? ratio) : base(id, paymentType, sum, isPrepay, isPreliminary, isExternal, isProcessedExternally, isFiscalizedExternally, additionalData, chequeAdditionalInfo, organizationDetailsInfo) {
            this.reason = reason;
            this.ratio = ratio;
        }
        
        /// <summary>
        /// Short form: reason and ratio stay null because only the base receives values.
        /// </summary>
        public WriteoffDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum) : base(id, paymentType, sum) {
        }
        
        /// <summary>
        /// Причина списания
        /// </summary>
        private string reason;
        
        /// <summary>
        /// No null check, unlike the NotNullField properties in this file, so both null and empty
        /// reasons are accepted.
        /// </summary>
        public string Reason {
            get {
                return reason;
            }
            set {
                reason = value;
            }
        }
        
        /// <summary>
        /// Процент накладки для зарплаты
        /// </summary>
        private int? ratio;
        
        /// <summary>
        /// Null means no percentage was given. Any int, including values above 100 or below 0, is
        /// stored without a bounds check.
        /// </summary>
        public int? Ratio {
            get {
                return ratio;
            }
            set {
                ratio = value;
            }
        }
    }

    /// <summary>
    /// Класс для представления данных о кредите контрагента
    /// </summary>
    [DataClass("CreditDeliveryPaymentItemDto")]
    public class CreditDeliveryPaymentItemDto : DeliveryPaymentItemDto 
    {
        /// <summary>
        /// counteragent keeps its default until the Counteragent setter assigns a non-null value.
        /// </summary>
        protected CreditDeliveryPaymentItemDto() {
        }
        
        /// <summary>
        /// Writes counteragent straight to the field after the base call, so the setter's null
        /// check is not applied to this argument.
        /// </summary>
        public CreditDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, bool isPrepay, bool isPreliminary, bool isExternal, bool isProcessedExternally, bool isFiscalizedExternally, string additionalData, ChequeAdditionalInfoDto chequeAdditionalInfo, OrganizationDetailsInfoDto organizationDetailsInfo, Brarovo.Data.UserDto counteragent) : base(id, paymentType, sum, isPrepay, isPreliminary, isExternal, isProcessedExternally, isFiscalizedExternally, additionalData, chequeAdditionalInfo, organizationDetailsInfo) {
            this.counteragent = counteragent;
        }
        
        /// <summary>
        /// Unlike the other short constructors in this file, this one still takes a counteragent,
        /// so both public paths supply one.
        /// </summary>
        public CreditDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, Brarovo.Data.UserDto counteragent) : base(id, paymentType, sum) {
            this.counteragent = counteragent;
        }
        
        /// <summary>
        /// Контрагент
        /// </summary>
        [NotNullField]
        private Brarovo.Data.UserDto counteragent;
        
        /// <summary>
        /// The getter returns the stored user. The setter rejects null with an
        /// ArgumentNullException naming "value" before assigning, so the previous counteragent
        /// stays in place.
        /// </summary>
        public Brarovo.Data.UserDto Counteragent {
            get {
                return counteragent;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                counteragent = value;
            }
        }
    }

    /// <summary>
    /// Класс для передачи данных о платеже по банковской карте
    /// </summary>
    [DataClass("CardDeliveryPaymentItemDto")]
    public class CardDeliveryPaymentItemDto : NonCashDeliveryPaymentItemDto {
        /// <summary>
        /// Leaves cardNumber and customData null.
        /// </summary>
        protected CardDeliveryPaymentItemDto() {
        }
        
        /// <summary>
        /// cardNumber and customData are stored as given, and either may be null. They have no
        /// NotNull mark, unlike the card number in the Weldelix payment.
        /// </summary>
        public CardDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, bool isPrepay, bool isPreliminary, bool isExternal, bool isProcessedExternally, bool isFiscalizedExternally, string additionalData, ChequeAdditionalInfoDto chequeAdditionalInfo, OrganizationDetailsInfoDto organizationDetailsInfo, string cardNumber, string customData) : base(id, paymentType, sum, isPrepay, isPreliminary, isExternal, isProcessedExternally, isFiscalizedExternally, additionalData, chequeAdditionalInfo, organizationDetailsInfo) {
            // Both values are copied in without trimming or format checks, so null and empty
            // strings stay distinguishable.
            this.cardNumber = cardNumber;
            this.customData = customData;
        }
        
        /// <summary>
        /// Short form: both card fields stay null, the same result as passing null for them in the
        /// full constructor.
        /// </summary>
        public CardDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum) : base(id, paymentType, sum) {
        }
        
        /// <summary>
        /// Номер карты
        /// </summary>
        private string cardNumber;
        
        /// <summary>
        /// Accepts null, which matches the state the short constructor produces.
        /// </summary>
        public string CardNumber {
            get {
                return cardNumber;
            }
            set {
                cardNumber = value;
            }
        }
        
        /// <summary>
        /// Пользовательские данные (могут отсутствовать)
        /// </summary>
        private string customData;
        
        public string CustomData {
            get {
                return customData;
            }
            set {
                customData = value;
            }
        }
    }
    
    /// <summary>
    /// Класс для передачи данных о платеже через внешний API
    /// </summary>
    [DataClass("ExternalApiDeliveryPaymentItemDto")]
    public class ExternalApiDeliveryPaymentItemDto : NonCashDeliveryPaymentItemDto
    {
        /// <summary>
        /// Leaves customData null.
        /// </summary>
        protected ExternalApiDeliveryPaymentItemDto() {
        }
        
        /// <summary>
        /// Adds only customData on top of the shared values and keeps it as given, null included.
        /// </summary>
        public ExternalApiDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, bool isPrepay, bool isPreliminary, bool isExternal, bool isProcessedExternally, bool isFiscalizedExternally, string additionalData, ChequeAdditionalInfoDto chequeAdditionalInfo, OrganizationDetailsInfoDto organizationDetailsInfo, string customData) : base(id, paymentType, sum, isPrepay, isPreliminary, isExternal, isProcessedExternally, isFiscalizedExternally, additionalData, chequeAdditionalInfo, organizationDetailsInfo) {
            this.customData = customData;
        }
        
        /// <summary>
        /// Short form: customData stays null.
        /// </summary>
        public ExternalApiDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum) : base(id, paymentType, sum) {
        }
        
        /// <summary>
        /// Пользовательские данные (могут отсутствовать)
        /// </summary>
        private string customData;
        
        public string CustomData {
            get {
                return customData;
            }
            set {
                customData = value;
            }
        }
    }

    /// <summary>
    /// Класс для передачи данных о любом платеже, не являющемся наличным
    /// </summary>
    [DataClass("NonCashDeliveryPaymentItemDto")]
    public abstract class NonCashDeliveryPaymentItemDto : DeliveryPaymentItemDto
    {
        /// <summary>
        /// The class is abstract, adds no fields and has only protected constructors. It gives the
        /// non-cash items a common base type and passes every argument through unchanged.
        /// </summary>
        protected NonCashDeliveryPaymentItemDto() {
        }
        
        /// <summary>
        /// Passes all eleven shared values to DeliveryPaymentItemDto in the same order.
        /// </summary>
        protected NonCashDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, bool isPrepay, bool isPreliminary, bool isExternal, bool isProcessedExternally, bool isFiscalizedExternally, string additionalData, ChequeAdditionalInfoDto chequeAdditionalInfo, OrganizationDetailsInfoDto organizationDetailsInfo) : base(id, paymentType, sum, isPrepay, isPreliminary, isExternal, isProcessedExternally, isFiscalizedExternally, additionalData, chequeAdditionalInfo, organizationDetailsInfo) {
        }
        
        protected NonCashDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum) : base(id, paymentType, sum) {
        }
    }

    /// <summary>
    /// Класс для передачи данных о платеже по карте Weldelix
    /// </summary>
    [DataClass("WeldelixDeliveryPaymentItemDto")]
    public class WeldelixDeliveryPaymentItemDto : NonCashDeliveryPaymentItemDto 
    {
        /// <summary>
        /// cardNumber keeps its non-null initializer here.
        /// </summary>
        protected WeldelixDeliveryPaymentItemDto() {
        }
        
        /// <summary>
        /// Stores cardNumber directly in the field, so a null argument is kept. The null check
        /// applies only when CardNumber is assigned through its setter.
        /// </summary>
        public WeldelixDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, bool isPrepay, bool isPreliminary, bool isExternal, bool isProcessedExternally, bool isFiscalizedExternally, string additionalData, ChequeAdditionalInfoDto chequeAdditionalInfo, OrganizationDetailsInfoDto organizationDetailsInfo, string cardNumber) : base(id, paymentType, sum, isPrepay, isPreliminary, isExternal, isProcessedExternally, isFiscalizedExternally, additionalData, chequeAdditionalInfo, organizationDetailsInfo) {
            this.cardNumber = cardNumber;
        }
        
        /// <summary>
        /// The short form still takes cardNumber, so both public constructors supply one.
        /// </summary>
        public WeldelixDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, string cardNumber) : base(id, paymentType, sum) {
            this.cardNumber = cardNumber;
        }
        
        /// <summary>
        /// Номер карты
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string cardNumber = "";
        
        /// <summary>
        /// The setter throws ArgumentNullException before assigning, so a rejected null leaves the
        /// previous card number intact.
        /// </summary>
        public string CardNumber {
            get {
                return cardNumber;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                cardNumber = value;
            }
        }
    }

    /// <summary>
    /// Класс для передачи данных о платеже по карте Sbrf
    /// </summary>
    [DataClass("SbrfDeliveryPaymentItemDto")]
    public class SbrfDeliveryPaymentItemDto : NonCashDeliveryPaymentItemDto 
    {
        /// <summary>
        /// The Sbrf, SmartSale and Trpos items add nothing to the non-cash base. Their constructors
        /// only forward arguments, and the classes differ from each other only by type and
        /// DataClass name.
        /// </summary>
        protected SbrfDeliveryPaymentItemDto() {
        }
        
        public SbrfDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, bool isPrepay, bool isPreliminary, bool isExternal, bool isProcessedExternally, bool isFiscalizedExternally, string additionalData, ChequeAdditionalInfoDto chequeAdditionalInfo, OrganizationDetailsInfoDto organizationDetailsInfo) : base(id, paymentType, sum, isPrepay, isPreliminary, isExternal, isProcessedExternally, isFiscalizedExternally, additionalData, chequeAdditionalInfo, organizationDetailsInfo) {
        }
        
        public SbrfDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum) : base(id, paymentType, sum) {
        }
    }

    /// <summary>
    /// Класс для передачи данных о платеже по карте SmartSale
    /// </summary>
    [DataClass("SmartSaleDeliveryPaymentItemDto")]
    public class SmartSaleDeliveryPaymentItemDto : NonCashDeliveryPaymentItemDto {
        protected SmartSaleDeliveryPaymentItemDto() {
        }
        
        public SmartSaleDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, bool isPrepay, bool isPreliminary, bool isExternal, bool isProcessedExternally, bool isFiscalizedExternally, string additionalData, ChequeAdditionalInfoDto chequeAdditionalInfo, OrganizationDetailsInfoDto organizationDetailsInfo) : base(id, paymentType, sum, isPrepay, isPreliminary, isExternal, isProcessedExternally, isFiscalizedExternally, additionalData, chequeAdditionalInfo, organizationDetailsInfo) {
        }
        
        public SmartSaleDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum) : base(id, paymentType, sum) {
        }
    }

    /// <summary>
    /// Класс для передачи данных о платеже через Trpos
    /// </summary>
    [DataClass("TrposDeliveryPaymentItemDto")]
    public class TrposDeliveryPaymentItemDto : NonCashDeliveryPaymentItemDto {
        protected TrposDeliveryPaymentItemDto() {
        }
        
        public TrposDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, bool isPrepay, bool isPreliminary, bool isExternal, bool isProcessedExternally, bool isFiscalizedExternally, string additionalData, ChequeAdditionalInfoDto chequeAdditionalInfo, OrganizationDetailsInfoDto organizationDetailsInfo) : base(id, paymentType, sum, isPrepay, isPreliminary, isExternal, isProcessedExternally, isFiscalizedExternally, additionalData, chequeAdditionalInfo, organizationDetailsInfo) {
        }
        
        public TrposDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum) : base(id, paymentType, sum) {
        }
    }
    
    /// <summary>
    /// Класс для передачи данных о платеже по дисконтной системе BraratroCard 5.1 на стороне RMS-сервера.
    /// </summary>
    [DataClass("BraratroCard51DeliveryPaymentItemDto")]
    public class BraratroCard51DeliveryPaymentItemDto : NonCashDeliveryPaymentItemDto
    {
        /// <summary>
        /// credential starts non-null from its initializer, while searchScope stays null.
        /// </summary>
        protected BraratroCard51DeliveryPaymentItemDto() {
        }
        
        /// <summary>
        /// Stores credential and searchScope after the base call. searchScope says which kind of
        /// value credential holds: PHONE, CARD_NUMBER, CARD_TRACK or PAYMENT_TOKEN. Both are
        /// written to the fields without the setters' null checks.
        /// </summary>
        public BraratroCard51DeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, bool isPrepay, bool isPreliminary, bool isExternal, bool isProcessedExternally, bool isFiscalizedExternally, string additionalData, ChequeAdditionalInfoDto chequeAdditionalInfo, OrganizationDetailsInfoDto organizationDetailsInfo, string credential, BraratroCard51SearchScopeDto searchScope) : base(id, paymentType, sum, isPrepay, isPreliminary, isExternal, isProcessedExternally, isFiscalizedExternally, additionalData, chequeAdditionalInfo, organizationDetailsInfo) {
            this.credential = credential;
            this.searchScope = searchScope;
        }
        
        /// <summary>
        /// The short form still takes both card values, so only the shared optional values are left
        /// unset.
        /// </summary>
        public BraratroCard51DeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, string credential, BraratroCard51SearchScopeDto searchScope) : base(id, paymentType, sum) {
            this.credential = credential;
            this.searchScope = searchScope;
        }
        
        /// <summary>
        /// Идентификатор карты, передаваемый платежной системой
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string credential = "";
        
        /// <summary>
        /// Rejects null but accepts an empty string.
        /// </summary>
        public string Credential {
            get {
                return credential;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                credential = value;
            }
        }
        
        /// <summary>
        /// Тип данных об идентификаторе карты, передаваемый платежной системой
        /// </summary>
        [NotNullField]
        private BraratroCard51SearchScopeDto searchScope;
        
        /// <summary>
        /// The setter rejects null with ArgumentNullException before assigning.
        /// </summary>
        public BraratroCard51SearchScopeDto SearchScope {
            get {
                return searchScope;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                searchScope = value;
            }
        }
    }
    
    /// <summary>
    /// Тип данных об идентификаторе карты, передаваемый платежной системой
    /// </summary>
    [DataClass("BraratroCard51SearchScopeDto")]
    [EnumClass]
    public class BraratroCard51SearchScopeDto {
        /// <summary>
        /// Тип передаваемых данных -- телефон.
        /// </summary>
        public static readonly BraratroCard51SearchScopeDto PHONE = new Brarovo.Data.BraratroCard51SearchScopeDto("PHONE", "PHONE");
        
        /// <summary>
        /// Тип передаваемых данных -- номер карты.
        /// </summary>
        public static readonly BraratroCard51SearchScopeDto CARD_NUMBER = new Brarovo.Data.BraratroCard51SearchScopeDto("CARD_NUMBER", "CARD_NUMBER");
        
        /// <summary>
        /// Тип передаваемых данных -- содержимое магнитной ленты карты.
        /// </summary>
        public static readonly BraratroCard51SearchScopeDto CARD_TRACK = new Brarovo.Data.BraratroCard51SearchScopeDto("CARD_TRACK", "CARD_TRACK");
        
        /// <summary>
        /// Тип передаваемых данных -- платёжный токен.
        /// </summary>
        public static readonly BraratroCard51SearchScopeDto PAYMENT_TOKEN = new Brarovo.Data.BraratroCard51SearchScopeDto("PAYMENT_TOKEN", "PAYMENT_TOKEN");
        
        /// <summary>
        /// Both fields hold the same text for every constant, because each static instance passes
        /// its name twice.
        /// </summary>
        private readonly string name;
        private readonly string __value;
        
        /// <summary>
        /// The constructor is private, so the four static fields are the only instances this class
        /// creates. Values returned by Parse or VALUES can therefore be compared by reference.
        /// </summary>
        private BraratroCard51SearchScopeDto(string __value, string name) {
            this.__value = __value;
            this.name = name;
        }
        
        /// <summary>
        /// Uses an exact, case-sensitive match on the value. For example, Parse("CARD_TRACK")
        /// returns the CARD_TRACK instance, while "card_track" or null falls to default and throws.
        /// </summary>
        public static Brarovo.Data.BraratroCard51SearchScopeDto Parse(string value) {
            switch (value) {
            case "PHONE":
                return PHONE;
            case "CARD_NUMBER":
                return CARD_NUMBER;
            case "CARD_TRACK":
                return CARD_TRACK;
            case "PAYMENT_TOKEN":
                return PAYMENT_TOKEN;
            default:
                // The message ends with the rejected input; for null, it ends right after the
                // colon.
                throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }
        
        /// <returns>The array of enumeration constants in the order they are defined in the service.</returns>
        public static Brarovo.Data.BraratroCard51SearchScopeDto[] VALUES {
            // Builds a new array on each read, so a caller may reorder or overwrite it without
            // changing what other callers see.
            get {
                return new Brarovo.Data.BraratroCard51SearchScopeDto[] {PHONE,
                        CARD_NUMBER,
                        CARD_TRACK,
                        PAYMENT_TOKEN};
            }
        }
        
        /// <summary>
        /// Value is used for XML serialization in EnumClassAttribute.Naming = SERVICE_NAME mode.
        /// Constant names may not be proper identifiers of XML elements, so the value is used instead.
        /// </summary>
        public string _Value {
            // Returns the same text as ToString.
            get {
                return __value;
            }
        }
        
        /// <summary>
        /// Yields the value; for example, PHONE.ToString() is "PHONE", which Parse accepts back.
        /// </summary>
        public override string ToString() {
            return __value;
        }
        
        /// <returns>The name of the constant as defined in the service.</returns>
        public string Name {
            // For every constant defined here, this returns the same text as _Value.
            get {
                return name;
            }
        }
    }
    
    /// <summary>
    /// Класс для передачи данных о платеже по дисконтной системе BraratroNet на стороне RMS-сервера
    /// </summary>
    [DataClass("BraratroNetDeliveryPaymentItemDto")]
    public class BraratroNetDeliveryPaymentItemDto : NonCashDeliveryPaymentItemDto
    {
        /// <summary>
        /// cardNumber and externalId start non-null, while externalIdType and discount stay null.
        /// </summary>
        protected BraratroNetDeliveryPaymentItemDto() {
        }
        
        /// <summary>
        /// Copies the four own values after the base call, skipping the setters' null checks.
        /// Because discount is nullable, null means no discount was given, which is distinct from
        /// 0.
        /// </summary>
        public BraratroNetDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, bool isPrepay, bool isPreliminary, bool isExternal, bool isProcessedExternally, bool isFiscalizedExternally, string additionalData, ChequeAdditionalInfoDto chequeAdditionalInfo, OrganizationDetailsInfoDto organizationDetailsInfo, string cardNumber, BraratroNetExternalIdTypeDto externalIdType, string externalId, decimal? discount) : base(id, paymentType, sum, isPrepay, isPreliminary, isExternal, isProcessedExternally, isFiscalizedExternally, additionalData, chequeAdditionalInfo, organizationDetailsInfo) {
            this.cardNumber = cardNumber;
            this.externalIdType = externalIdType;
            this.externalId = externalId;
            this.discount = discount;
        }
        
        /// <summary>
        /// The short form omits discount, which stays null; cardNumber, externalIdType and
        /// externalId are still passed in.
        /// </summary>
        public BraratroNetDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, string cardNumber, BraratroNetExternalIdTypeDto externalIdType, string externalId) : base(id, paymentType, sum) {
            this.cardNumber = cardNumber;
            this.externalIdType = externalIdType;
            this.externalId = externalId;
        }
        
        /// <summary>
        /// Номер карты
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string cardNumber = "";
        
        /// <summary>
        /// Rejects null before assigning, so the old card number survives a failed assignment.
        /// </summary>
        public string CardNumber {
            get {
                return cardNumber;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                cardNumber = value;
            }
        }
        
        /// <summary>
        /// Тип идентификатора
        /// </summary>
        [NotNullField]
        private BraratroNetExternalIdTypeDto externalIdType;
        
        /// <summary>
        /// ExternalIdType says how ExternalId is read; for example, PHONE means it is the guest's
        /// phone number. The setter rejects null.
        /// </summary>
        public BraratroNetExternalIdTypeDto ExternalIdType {
            get {
                return externalIdType;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                externalIdType = value;
            }
        }
        
        /// <summary>
        /// Идентификатор
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string externalId = "";
        
        /// <summary>
        /// Rejects null. The text is not checked against ExternalIdType, so, for example, a BARCODE
        /// type with a phone-like id is accepted.
        /// </summary>
        public string ExternalId {
            get {
                return externalId;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                externalId = value;
            }
        }
        
        /// <summary>
        /// Скидка (для возвратов)
        /// </summary>
        private decimal? discount;
        
        /// <summary>
        /// No check on sign or scale is applied.
        /// </summary>
        public decimal? Discount {
            get {
                return discount;
            }
            set {
                discount = value;
            }
        }
    }
    
    /// <summary>
    /// Тип идентификатора
    /// </summary>
    [DataClass("BraratroNetExternalIdTypeDto")]
    [EnumClass]
    public class BraratroNetExternalIdTypeDto {
        /// <summary>
        /// Идентификатор является номером магнитной карты
        /// </summary>
        public static readonly BraratroNetExternalIdTypeDto MAGNET_CARD = new Brarovo.Data.BraratroNetExternalIdTypeDto("MAGNET_CARD", "MAGNET_CARD");
        
        /// <summary>
        /// Идентификатор является телефонным номером гостя
        /// </summary>
        public static readonly BraratroNetExternalIdTypeDto PHONE = new Brarovo.Data.BraratroNetExternalIdTypeDto("PHONE", "PHONE");
        
        /// <summary>
        /// Идентификатор является штриход-кодом магнитной карты (штрих-код может отличаться от номера магнитной карты)
        /// </summary>
        public static readonly BraratroNetExternalIdTypeDto BARCODE = new Brarovo.Data.BraratroNetExternalIdTypeDto("BARCODE", "BARCODE");
        
        /// <summary>
        /// Идентификатор является идентификатором клиента в дисконтной системе (ID)
        /// </summary>
        public static readonly BraratroNetExternalIdTypeDto ID = new Brarovo.Data.BraratroNetExternalIdTypeDto("ID", "ID");
        
        private readonly string name;
        private readonly string __value;
        
        /// <summary>
        /// The constructor is private, so MAGNET_CARD, PHONE, BARCODE and ID are the only instances
        /// built here, each with equal value and name.
        /// </summary>
        private BraratroNetExternalIdTypeDto(string __value, string name) {
            this.__value = __value;
            this.name = name;
        }
        
        /// <summary>
        /// Uses an exact, case-sensitive match; Parse("BARCODE") returns BARCODE, and any other
        /// text, null included, throws ArgumentException. The PHONE returned here is a different
        /// object from BraratroCard51SearchScopeDto.PHONE even though the text is the same.
        /// </summary>
        public static Brarovo.Data.BraratroNetExternalIdTypeDto Parse(string value) {
            switch (value) {
            case "MAGNET_CARD":
                return MAGNET_CARD;
            case "PHONE":
                return PHONE;
            case "BARCODE":
                return BARCODE;
            case "ID":
                return ID;
            default:
                throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }
        
        /// <returns>The array of enumeration constants in the order they are defined in the service.</returns>
        public static Brarovo.Data.BraratroNetExternalIdTypeDto[] VALUES {
            // Returns a fresh array on each call, in the declared order MAGNET_CARD, PHONE,
            // BARCODE, ID.
            get {
                return new Brarovo.Data.BraratroNetExternalIdTypeDto[] {MAGNET_CARD,
                        PHONE,
                        BARCODE,
                        ID};
            }
        }
        
        /// <summary>
        /// Value is used for XML serialization in EnumClassAttribute.Naming = SERVICE_NAME mode.
        /// Constant names may not be proper identifiers of XML elements, so the value is used instead.
        /// </summary>
        public string _Value {
            get {
                return __value;
            }
        }
        
        /// <summary>
        /// Returns the value, so ToString output round-trips through Parse.
        /// </summary>
        public override string ToString() {
            return __value;
        }
        
        /// <returns>The name of the constant as defined in the service.</returns>
        public string Name {
            get {
                return name;
            }
        }
    }
}
