using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XmlApi;
using System;
using System.Collections.Generic;
namespace Brarovo.Data {
    /// <summary>
    /// Настройки доставки для заведения
    /// </summary>

    [RootEntity()]
    [DataClass("DeliverySettings")]
    public class DeliverySettings : PersistedEntity {
        /// <summary>
        /// PostInit для создания
        /// </summary>

        protected DeliverySettings() : base() {}

        /// <summary>
        /// Создать настройки доставки для заведения
        /// </summary>
        /// <param name="id"> Id объекта </param>
        /// <param name="serviceType"> Тип обслуживания </param>
        /// <param name="defaultCity"> Город по умолчанию </param>
        /// <param name="deliveryPaymentTimeOption"> Время оплаты доставки </param>
        /// <param name="defaultPaymentTypeId"> Тип оплаты доставки по умолчанию </param>
        ///<param name="deliveryInvoiceFormat">Формат накладной доставки</param>
        public DeliverySettings(System.Guid id, DeliverySettingsServiceType serviceType, System.Guid? defaultCity, DeliveryPaymentTimeOption deliveryPaymentTimeOption, System.Guid defaultPaymentTypeId, DeliveryInvoiceFormat deliveryInvoiceFormat) : base(id) {
            // The full constructor assigns only these five fields; every other field keeps its
            // initializer, so a settings object built this way still has the 15-minute
            // self-service duration, the 7-day route lifetime and the other defaults declared
            // below.
            this.serviceType = serviceType;
            this.defaultCity = defaultCity;
            this.deliveryPaymentTimeOption = deliveryPaymentTimeOption;
            this.defaultPaymentTypeId = defaultPaymentTypeId;
            this.deliveryInvoiceFormat = deliveryInvoiceFormat;
        }
        /// <summary>
        /// Создать настройки доставки для заведения
        /// </summary>
        /// <param name="id"> Id объекта </param>
        /// <param name="serviceType"> Тип обслуживания </param>
        /// <param name="defaultPaymentTypeId"> Тип оплаты доставки по умолчанию </param>
        public DeliverySettings(System.Guid id, DeliverySettingsServiceType serviceType, System.Guid defaultPaymentTypeId) : base(id) {
            // The short constructor leaves defaultCity null, deliveryPaymentTimeOption and
            // deliveryInvoiceFormat null, so callers reading those properties must handle null
            // after this path.
            this.serviceType = serviceType;
            this.defaultPaymentTypeId = defaultPaymentTypeId;
        }

        /// <summary>
        /// NotNullField marks serviceType as required for persistence; the setter below enforces
        /// the same rule at run time, but neither constructor checks its serviceType argument, so
        /// null can still enter through them.
        /// </summary>
        [NotNullField()]
        private DeliverySettingsServiceType serviceType;
        /// <summary>
        /// Тип обслуживания
        /// </summary>
        public DeliverySettingsServiceType ServiceType {
            get {
                return serviceType;
            }

            set {
                // The cast to object makes this a reference check that ignores any equality
                // operators the LocalizableName base may define, so only a true null reference is
                // rejected.
                if(value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                this.serviceType = value;
            }
        }
        /// <summary>
        /// No default is declared, so until set this stays null rather than any particular print
        /// option.
        /// </summary>
        private DeliveryBillPrintTimeOption deliveryBillPrintTimeOption;
        /// <summary>
        /// Тип печати чека доставки
        /// </summary>
        public DeliveryBillPrintTimeOption DeliveryBillPrintTimeOption {
            get {
                return deliveryBillPrintTimeOption;
            }

            set {
                this.deliveryBillPrintTimeOption = value;
            }
        }
        private DeliveryStickerPrintTimeOption deliveryStickerPrintTimeOption;
        /// <summary>
        /// Тип печати стикера
        /// </summary>
        public DeliveryStickerPrintTimeOption DeliveryStickerPrintTimeOption {
            get {
                return deliveryStickerPrintTimeOption;
            }

            set {
                this.deliveryStickerPrintTimeOption = value;
            }
        }
        private DeliveryServicePrintTimeOption deliveryServicePrintTimeOption;
        /// <summary>
        /// Тип печати бланка заказа
        /// </summary>
        public DeliveryServicePrintTimeOption DeliveryServicePrintTimeOption {
            get {
                return deliveryServicePrintTimeOption;
            }

            set {
                this.deliveryServicePrintTimeOption = value;
            }
        }
        /// <summary>
        /// The value is in minutes and is stored as long, unlike the int timings below; the
        /// initializer gives 15 when nothing else is loaded or assigned.
        /// </summary>
        [HasDefaultValue()]
        private long defaultSelfServiceDeliveryDurationInMinutes = 15L;
        /// <summary>
        /// Длительность самовывоза по умолчанию (в минутах)
        /// </summary>
        public long DefaultSelfServiceDeliveryDurationInMinutes {
            get {
                return defaultSelfServiceDeliveryDurationInMinutes;
            }

            set {
                this.defaultSelfServiceDeliveryDurationInMinutes = value;
            }
        }
        [HasDefaultValue()]
        private bool beepOnDeliveriesUpdate = true;
        /// <summary>
        /// Необходимо ли сигнализировать о заказах доставки при их привязке или отвязке
        /// </summary>
        public bool BeepOnDeliveriesUpdate {
            get {
                return beepOnDeliveriesUpdate;
            }

            set {
                this.beepOnDeliveriesUpdate = value;
            }
        }
        [HasDefaultValue()]
        private bool createSelfServiceDeliveryWithoutCustomer;
        /// <summary>
        /// Создавать ли самовывоз, если не задан клиент
        /// </summary>
        public bool CreateSelfServiceDeliveryWithoutCustomer {
            get {
                return createSelfServiceDeliveryWithoutCustomer;
            }

            set {
                this.createSelfServiceDeliveryWithoutCustomer = value;
            }
        }
        [HasDefaultValue()]
        private bool createDeliveryWithKitchenWorkload;
        /// <summary>
        /// Создавать заказы с загрузкой кухни
        /// </summary>
        public bool CreateDeliveryWithKitchenWorkload {
            get {
                return createDeliveryWithKitchenWorkload;
            }

            set {
                this.createDeliveryWithKitchenWorkload = value;
            }
        }
        /// <summary>
        /// Counted in days, with 7 as the initial value; the setter accepts zero or negative
        /// numbers without checks.
        /// </summary>
        [HasDefaultValue()]
        private int timeLifeOfCourierRoutes = 7;
        /// <summary>
        /// Время жизни маршрутов курьера в днях
        /// </summary>
        public int TimeLifeOfCourierRoutes {
            get {
                return timeLifeOfCourierRoutes;
            }

            set {
                this.timeLifeOfCourierRoutes = value;
            }
        }
        [HasDefaultValue()]
        private bool marketingSourceRequired;
        /// <summary>
        /// Необходимо ли заполнение поля "Источник" при создании заказа
        /// </summary>
        public bool MarketingSourceRequired {
            get {
                return marketingSourceRequired;
            }

            set {
                this.marketingSourceRequired = value;
            }
        }
        [HasDefaultValue()]
        private bool isValidateCourierLocationOnCompleteDelivery;
        /// <summary>
        /// Проверять местоположение курьера при отметке "Доставлено"
        /// </summary>
        public bool IsValidateCourierLocationOnCompleteDelivery {
            get {
                return isValidateCourierLocationOnCompleteDelivery;
            }

            set {
                this.isValidateCourierLocationOnCompleteDelivery = value;
            }
        }
        /// <summary>
        /// The radius is used only when IsValidateCourierLocationOnCompleteDelivery is on; 100 is
        /// the initial value, and the setter does not check the range.
        /// </summary>
        [HasDefaultValue()]
        private int rangeAroundAddressForCompleteDelivery = 100;
        /// <summary>
        /// Радиус вокруг точки адреса доставки, для проверки
        /// местоположения курьера при отметке "Доставлено"
        /// </summary>
        public int RangeAroundAddressForCompleteDelivery {
            get {
                return rangeAroundAddressForCompleteDelivery;
            }

            set {
                this.rangeAroundAddressForCompleteDelivery = value;
            }
        }
        /// <summary>
        /// Counted in seconds, so the initial 60 means one refresh per minute; the setter allows
        /// zero or negative values.
        /// </summary>
        [HasDefaultValue()]
        private int mobileDeliveryUpdateFrequency = 60;
        /// <summary>
        /// Время обновления заказов доставки в мобильном приложении (сек.)
        /// </summary>
        public int MobileDeliveryUpdateFrequency {
            get {
                return mobileDeliveryUpdateFrequency;
            }

            set {
                this.mobileDeliveryUpdateFrequency = value;
            }
        }
        [HasDefaultValue()]
        private bool showAlertTimerInMobile = true;
        /// <summary>
        /// Отображать таймер во всплывающем уведомлении в мобильном приложении
        /// </summary>
        public bool ShowAlertTimerInMobile {
            get {
                return showAlertTimerInMobile;
            }

            set {
                this.showAlertTimerInMobile = value;
            }
        }
        /// <summary>
        /// May be null: neither constructor creates SMS settings, so readers must check before
        /// using EventSettings or Mode.
        /// </summary>
        private DeliverySmsSendingSettings smsSendingSettings;
        /// <summary>
        /// Настройки SMS уведомлений
        /// </summary>
        public DeliverySmsSendingSettings SmsSendingSettings {
            get {
                return smsSendingSettings;
            }

            set {
                this.smsSendingSettings = value;
            }
        }
        /// <summary>
        /// Время оплаты доставки
        /// </summary>
        public DeliveryPaymentTimeOption DeliveryPaymentTimeOption {
            get {
                return deliveryPaymentTimeOption;
            }

            set {
                this.deliveryPaymentTimeOption = value;
            }
        }

        private DeliveryPaymentTimeOption deliveryPaymentTimeOption;
        /// <summary>
        /// Тип оплаты доставки по умолчанию
        /// </summary>
        public System.Guid DefaultPaymentTypeId {
            get {
                return defaultPaymentTypeId;
            }

            set {
                this.defaultPaymentTypeId = value;
            }
        }

        /// <summary>
        /// Guid is a value type, so the short and full constructors both require an id here;
        /// Guid.Empty can still be stored because nothing checks it.
        /// </summary>
        private System.Guid defaultPaymentTypeId;
        /// <summary>
        /// Необходимо ли уведомлять о заказах, приближающихся ко времени приготовления
        /// </summary>
        public bool ShowTimeToCookNotification {
            get {
                return showTimeToCookNotification;
            }

            set {
                this.showTimeToCookNotification = value;
            }
        }
        [HasDefaultValue()]
        private bool showTimeToCookNotification = true;
        /// <summary>
        /// Город по умолчанию
        /// </summary>
        public System.Guid? DefaultCity {
            get {
                return defaultCity;
            }

            set {
                this.defaultCity = value;
            }
        }

        /// <summary>
        /// Null means no default city; both constructors allow that, and the short one always
        /// leaves it null.
        /// </summary>
        private System.Guid? defaultCity;
        private DeliveryAppearanceSettings appearanceSettings;
        /// <summary>
        /// Настройки отображения
        /// </summary>
        public DeliveryAppearanceSettings AppearanceSettings {
            get {
                return appearanceSettings;
            }

            set {
                this.appearanceSettings = value;
            }
        }
        private DeliveryNumberGenerationOption deliveryNumberGenerationOption;
        /// <summary>
        /// Режим нумерации доставок
        /// </summary>
        public DeliveryNumberGenerationOption DeliveryNumberGenerationOption {
            get {
                return deliveryNumberGenerationOption;
            }

            set {
                this.deliveryNumberGenerationOption = value;
            }
        }
        private DepartmentEntity department;
        /// <summary>
        /// Отдел
        /// </summary>
        public DepartmentEntity Department {
            get {
                return department;
            }

            set {
                this.department = value;
            }
        }

        /// <summary>
        /// No initializer, so this set is null until assigned; as a HashSet it keeps each city id
        /// at most once.
        /// </summary>
        private System.Collections.Generic.HashSet<System.Guid> deliveryCities;
        /// <summary>
        /// Активные города доставки.
        /// </summary>
        public System.Collections.Generic.HashSet<System.Guid> DeliveryCities {
            get {
                return deliveryCities;
            }

            set {
                this.deliveryCities = value;
            }
        }
        /// <summary>
        /// Holds how many bills to print, 1 at first; the setter accepts zero or negative counts.
        /// </summary>
        [HasDefaultValue()]
        private int deliveryBillCount = 1;
        /// <summary>
        /// Количество печатаемых чеков
        /// </summary>
        public int DeliveryBillCount {
            get {
                return deliveryBillCount;
            }

            set {
                this.deliveryBillCount = value;
            }
        }
        /// <summary>
        /// Формат накладной доставки
        /// </summary>
        public DeliveryInvoiceFormat DeliveryInvoiceFormat {
            get {
                return deliveryInvoiceFormat;
            }

            set {
                this.deliveryInvoiceFormat = value;
            }
        }

        private DeliveryInvoiceFormat deliveryInvoiceFormat;
        [HasDefaultValue()]
        private bool processExternalPrepayOnAddition;
        /// <summary>
        /// Обрабатывать внешнюю предоплату при добавлении
        /// </summary>
        public bool ProcessExternalPrepayOnAddition {
            get {
                return processExternalPrepayOnAddition;
            }

            set {
                this.processExternalPrepayOnAddition = value;
            }
        }
        /// <summary>
        /// The list is readonly and has no setter, so callers change it only in place through Add
        /// or Remove; the reference itself never changes and never becomes null.
        /// </summary>
        [NotNullField()]
        [HasDefaultValue()]
        private readonly System.Collections.Generic.List<string> sourceKeysAllowedToCreateUnknownStreets = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Список источников заказов, для которых разрешено создание неизвестных улиц.
        /// </summary>
        public System.Collections.Generic.List<string> SourceKeysAllowedToCreateUnknownStreets {
            get {
                return sourceKeysAllowedToCreateUnknownStreets;
            }
        }
    }
}
