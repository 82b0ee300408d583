using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// Протокол обмена Front и внешнего плагина доставки.
    /// Протокол определяет возможность взаимодействия версии плагина (поле implementedProtocol в синхронизации)
    /// и версии velvoBex.
    /// Braratro Front предоставляет пользователю функциональность, но в случае того, если версия плагина не поддерживатет
    /// необходимый протокол - данная функциональность предоставлена не будет и это явным образом будет указано в интерфейсе пользователя velvoBex.
    ///
    ///  Таблица определяет, когда какой протокол может быть расширен функциональностью,
    ///  а так же определяет какая версия плагина необходима для поддержки данной функции.
    ///
    /// Список протоколов в порядке очерёдности их реализации
    [DataClass("DeliveryPluginProtocol"), EnumClass]
    public class DeliveryPluginProtocol
    {
        /// Протокол старой версии плагина доставки - 1.1 и более.
        ///
        /// Новые версии плагина без поддержки протокола - устаревшие на данный момент.
        /// Будут удалены в последующих версиях, как не поддерживающие работу в velvoBex.
        ///
        /// ВАЖНО: Протокол должен оставаться первым - так как версия по умолчанию 0.
        public static readonly DeliveryPluginProtocol ZERO_VERSION = new DeliveryPluginProtocol("ZERO_VERSION", 0, "Protocol of old plugin version");

        /// Плагин доставки, реализующий данный протокол версии 1.2, обеспечивает полноценную работу:
        /// Редактирование удалённого заказа доставки, выпуска, печати чеков проведения.
        ///
        /// Данный протокол реализует PluginProtocol.DELIVERY_EDITION, PluginProtocol.REMOVABLE_ORDER_EDITION
        public static readonly DeliveryPluginProtocol BASIC = new DeliveryPluginProtocol("BASIC", 1, "Basic protocol");

        /// Доавляет поддержку самообслуживания в кассе и интеграции с braratroCallcenter.
        /// Для гостей на термнивале отображается информация о статусе доставки.
        /// TerminalSettings.SupportsSelfService = true, а так же,если существуют соединения с braratroCallcenter
        /// с PluginProtocol.SELF_SERVICE
        public static readonly DeliveryPluginProtocol SELF_SERVICE = new DeliveryPluginProtocol("SELF_SERVICE", 2, "Self-service");

        /// Добавляет поддержку гостей.
        public static readonly DeliveryPluginProtocol DELIVERY_ORDER_GUESTS = new DeliveryPluginProtocol("DELIVERY_ORDER_GUESTS", 3, "Delivery order guests");

        /// Добавляет необходимость разделения статусов DeliveryOrderStatus.Confirmation и DeliveryOrderStatus.Delivered/Closed
        /// С отправкой разделённых статусов и печатью слипа проведения.
        /// Для плагинов, не поддерживающих разделение статуса, слип проведения не отправиться,
        /// а статус заменится на старый.
        public static readonly DeliveryPluginProtocol STATUSES_CONFIRMATION_AND_DELIVERED_WITH_CLOSED_SPLIT = new DeliveryPluginProtocol("STATUSES_CONFIRMATION_AND_DELIVERED_WITH_CLOSED_SPLIT", 4, "Statuses split: Confirmation and Delivered/Closed");

        /// Добавляет поле времени доставки которое считается из карты.
        public static readonly DeliveryPluginProtocol DELIVERY_DURATION_TIME = new DeliveryPluginProtocol("DELIVERY_DURATION_TIME", 5, "Add delivery duration field which calculated by cartography");

        /// Добавляет последовательность от источника доставки.
        public static readonly DeliveryPluginProtocol DELIVERY_NUMBER_SEQUENT = new DeliveryPluginProtocol("DELIVERY_NUMBER_SEQUENT", 6, "Delivery number sequent generation");

        /// Добавляет маркетинговый источник.
        /// Доступно если существуют соединения с braratroCallcenter
        public static readonly DeliveryPluginProtocol MARKETING_SOURCE = new DeliveryPluginProtocol("MARKETING_SOURCE", 7, "Adding marketing source");

        /// Добавляет место заказа.
        /// Доступно если существуют соединения с braratroCallcenter
        public static readonly DeliveryPluginProtocol ORDER_LOCATION = new DeliveryPluginProtocol("ORDER_LOCATION", 8, "Order location");

        /// Добавляет генерацию событий в VelvoBex.
        public static readonly DeliveryPluginProtocol DELIVERY_FRONT_EVENTS_GENERATION = new DeliveryPluginProtocol("DELIVERY_FRONT_EVENTS_GENERATION", 9, "Delivery events generation on velvoBex");

        /// Добавляет тип заказа.
        public static readonly DeliveryPluginProtocol ORDER_TYPE = new DeliveryPluginProtocol("ORDER_TYPE", 10, "Order type");

        /// Добавляет поддержку нескольких касс для доставки
        public static readonly DeliveryPluginProtocol MULTIPLE_CASH_REGISTERS = new DeliveryPluginProtocol("MULTIPLE_CASH_REGISTERS", 11, "Multiple cash registers support for delivery");

        /// Добавляет поддержку авторизации гостей и отображения их дисконтов.
        public static readonly DeliveryPluginProtocol IIKONET_SIMPLE_AUTHORIZATION_AND_MARKETING_CAMPAIGNS = new DeliveryPluginProtocol("IIKONET_SIMPLE_AUTHORIZATION_AND_MARKETING_CAMPAIGNS", 12, "Call-center integration with Plazius");

        /// Мнение гостя.
        public static readonly DeliveryPluginProtocol CUSTOMER_OPINION = new DeliveryPluginProtocol("CUSTOMER_OPINION", 13, "Customer opinion");

        /// Обогощает систему оплаты и возможностью применения скидок на внешних счетах
        public static readonly DeliveryPluginProtocol EXTERNAL_PAYMENT_SYSTEMS_WRITEOFF_AND_VOUCHER_SUPPORT = new DeliveryPluginProtocol("EXTERNAL_PAYMENT_SYSTEMS_WRITEOFF_AND_VOUCHER_SUPPORT", 14, "Extended payment types support");

        /// Добавляет время доставки по данным из карты
        public static readonly DeliveryPluginProtocol DELAY_PREDICTION = new DeliveryPluginProtocol("DELAY_PREDICTION", 15, "Delivery delay prediction");

        /// Добавляет заказ Corpit отделения при использовании сервиса Corpit Service.
        /// Данный код протокола делает только вызовы методов с данным протоколом, доступных в braratroCallCenter и braratroDelivery.
        public static readonly DeliveryPluginProtocol CORPIT_SERVICE = new DeliveryPluginProtocol("CORPIT_SERVICE", 16, "Integration with corpit service moved from braratro.net to braratro.biz");

        /// Добавляет возможность интеграции с braratroCard5
        /// Данный код протокола делает только вызовы методов с данным протоколом, доступных в braratroCallCenter и braratroDelivery.
        public static readonly DeliveryPluginProtocol BRARATRO_CARD_5 = new DeliveryPluginProtocol("BRARATRO_CARD_5", 17, "Integration with braratroCard5 in braratroCallCenter and braratroDelivery");

        /// Добавляет возможность интеграции с braratroCard51
        public static readonly DeliveryPluginProtocol BRARATRO_CARD_51 = new DeliveryPluginProtocol("BRARATRO_CARD_51", 18, "Integration with braratroCard51");

        /// Добавляет возможность использовать несколько скидок в CallCenter заказах
        public static readonly DeliveryPluginProtocol MULTI_DISCOUNTS = new DeliveryPluginProtocol("MULTI_DISCOUNTS", 19, "Multi discount support in CallCenter");

        /// Добавляет возможность указывать курьера на карте в CallCenter заказе
        public static readonly DeliveryPluginProtocol COURIER_ASSIGNATION = new DeliveryPluginProtocol("COURIER_ASSIGNATION", 20, "Courier assignation support in CallCenter");

        /// Выполняется обмен через DTO вместо RMS-классов - меняется сериализация
        public static readonly DeliveryPluginProtocol EXCHANGE_BY_DTOS = new DeliveryPluginProtocol("EXCHANGE_BY_DTOS", 21, "Exchange uses DTOs for transfer data, breaking change for serialization");

        /// Добавляет возможность указывать округление для сервисного сбора в CallCenter заказе
        public static readonly DeliveryPluginProtocol SERVICE_FEE_ROUNDINGS = new DeliveryPluginProtocol("SERVICE_FEE_ROUNDINGS", 22, "Service fee roundings support in CallCenter");

        /// Добавляет возможность использования номеров карт с буквами в CallCenter
        public static readonly DeliveryPluginProtocol CUSTOMER_CARD_NUMBER_ANY_SYMBOLS = new DeliveryPluginProtocol("CUSTOMER_CARD_NUMBER_ANY_SYMBOLS", 23, "Customer card number with letters and digits support in CallCenter");

        /// Добавляет взможность менять тип заказа в velvoBex
        public static readonly DeliveryPluginProtocol ORDER_TYPE_CHANGE = new DeliveryPluginProtocol("ORDER_TYPE_CHANGE", 24, "Delivery order type change");

        /// Добавляет взможность менять адрес UAE заказа в velvoBex
        public static readonly DeliveryPluginProtocol UAE_ADDRESSING_SYSTEM = new DeliveryPluginProtocol("UAE_ADDRESSING_SYSTEM", 25, "UAE addressing system support");

        /// Добавляет поддержку согласий на обработку персональных данных
        public static readonly DeliveryPluginProtocol PDP_NEW_CONSENTS = new DeliveryPluginProtocol("PDP_NEW_CONSENTS", 26, "Personal data processing consents");

        /// Работа с гостем через поле Guest вместо поля Customer - фронт может присылать гостя в заказе без Customer
        public static readonly DeliveryPluginProtocol NULLABLE_CUSTOMER = new DeliveryPluginProtocol("NULLABLE_CUSTOMER", 27, "Customer can be null");

        /// Увеличение длины деталей адреса в UAE-системе
        public static readonly DeliveryPluginProtocol UAE_ADDRESSING_SYSTEM_INCREASE_DETAILS_LENGTH = new DeliveryPluginProtocol("UAE_ADDRESSING_SYSTEM_INCREASE_DETAILS_LENGTH", 28, "UAE addressing system: increase length of address details");

        /// Добавляет возможность использования нового формата адреса с форматом lin1 и line2
        public static readonly DeliveryPluginProtocol ADDRESSLINE1LINE2 = new DeliveryPluginProtocol("ADDRESSLINE1LINE2", 29, "Support format address with line 1, line 2.");

        /// Тестовая версия для проверки передачи информации о протоколе.
        ///
        /// ВНИМАНИЕ: ДАННАЯ ВЕРСИЯ НЕ ДОЛЖНА ВЫХОДИТЬ В ЗАВИСИМОСТЯХ ПРОДУКТА, РЕАЛИЗУЕТСЯ В ЕДИНСТВЕННОМ ЭКЗЕМПЛЯРЕ В ТЕСТОВОМ ПРИЛОЖЕНИИ ПЛАГИНА
        ///
        /// ВАЖНО: ПРИ ДОБАВЛЕНИИ НОВОГО ЭЛЕМЕНТА В ПЕРЕЧИСЛЕНИЕ - УКАЗАТЬ НОВОГО ПОСЛЕДНОГО
        public static readonly DeliveryPluginProtocol LAST_ELEMENT = new DeliveryPluginProtocol("LAST_ELEMENT", 29, "Dummy version for internal purpose");

        private readonly int version;
        private readonly string description;
        private readonly string __value;

        /// <summary>
        /// Private constructor keeps the set of protocols closed to the static fields above, so
        /// instances can be compared by reference.
        /// </summary>
        private DeliveryPluginProtocol(string __value, int version, string description)
        {
            // __value must equal the field name, because Parse and ToString round-trip through
            // this string.
            this.__value = __value;
            this.version = version;
            this.description = description;
        }

        public static DeliveryPluginProtocol Parse(string value)
        {
            // The match is exact and case-sensitive; adding a protocol needs a new case here as
            // well as in VALUES.
            switch (value)
            {
                case "ZERO_VERSION":
                    return ZERO_VERSION;
                case "BASIC":
                    return BASIC;
                case "SELF_SERVICE":
                    return SELF_SERVICE;
                case "DELIVERY_ORDER_GUESTS":
                    return DELIVERY_ORDER_GUESTS;
                case "STATUSES_CONFIRMATION_AND_DELIVERED_WITH_CLOSED_SPLIT":
                    return STATUSES_CONFIRMATION_AND_DELIVERED_WITH_CLOSED_SPLIT;
                case "DELIVERY_DURATION_TIME":
                    return DELIVERY_DURATION_TIME;
                case "DELIVERY_NUMBER_SEQUENT":
                    return DELIVERY_NUMBER_SEQUENT;
                case "MARKETING_SOURCE":
                    return MARKETING_SOURCE;
                case "ORDER_LOCATION":
                    return ORDER_LOCATION;
                case "DELIVERY_FRONT_EVENTS_GENERATION":
                    return DELIVERY_FRONT_EVENTS_GENERATION;
                case "ORDER_TYPE":
                    return ORDER_TYPE;
                case "MULTIPLE_CASH_REGISTERS":
                    return MULTIPLE_CASH_REGISTERS;
                case "IIKONET_SIMPLE_AUTHORIZATION_AND_MARKETING_CAMPAIGNS":
                    return IIKONET_SIMPLE_AUTHORIZATION_AND_MARKETING_CAMPAIGNS;
                case "CUSTOMER_OPINION":
                    return CUSTOMER_OPINION;
                case "EXTERNAL_PAYMENT_SYSTEMS_WRITEOFF_AND_VOUCHER_SUPPORT":
                    return EXTERNAL_PAYMENT_SYSTEMS_WRITEOFF_AND_VOUCHER_SUPPORT;
                case "DELAY_PREDICTION":
                    return DELAY_PREDICTION;
                case "CORPIT_SERVICE":
                    return CORPIT_SERVICE;
                case "BRARATRO_CARD_5":
                    return BRARATRO_CARD_5;
                case "BRARATRO_CARD_51":
                    return BRARATRO_CARD_51;
                case "MULTI_DISCOUNTS":
                    return MULTI_DISCOUNTS;
                case "COURIER_ASSIGNATION":
                    return COURIER_ASSIGNATION;
                case "EXCHANGE_BY_DTOS":
                    return EXCHANGE_BY_DTOS;
                case "SERVICE_FEE_ROUNDINGS":
                    return SERVICE_FEE_ROUNDINGS;
                case "CUSTOMER_CARD_NUMBER_ANY_SYMBOLS":
                    return CUSTOMER_CARD_NUMBER_ANY_SYMBOLS;
                case "ORDER_TYPE_CHANGE":
                    return ORDER_TYPE_CHANGE;
                case "UAE_ADDRESSING_SYSTEM":
                    return UAE_ADDRESSING_SYSTEM;
                case "PDP_NEW_CONSENTS":
                    return PDP_NEW_CONSENTS;
                case "NULLABLE_CUSTOMER":
                    return NULLABLE_CUSTOMER;
                case "UAE_ADDRESSING_SYSTEM_INCREASE_DETAILS_LENGTH":
                    return UAE_ADDRESSING_SYSTEM_INCREASE_DETAILS_LENGTH;
                case "ADDRESSLINE1LINE2":
                    return ADDRESSLINE1LINE2;
                case "LAST_ELEMENT":
                    return LAST_ELEMENT;
                // Unknown names, and null, reach this branch and throw rather than falling back to
                // ZERO_VERSION.
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// Данный открытый метод является аналогом статического метода values(), из Enum,
        ///  который отсутствует в .NET.
        ///
        /// \return Массив со всеми значениями данного enum-а.
        public static DeliveryPluginProtocol[] VALUES
        {
            // A new array is built on every read, so callers may change it freely but should cache
            // it inside loops. Order follows version, with LAST_ELEMENT at the end.
            get { return new DeliveryPluginProtocol[]{ ZERO_VERSION, BASIC, SELF_SERVICE, DELIVERY_ORDER_GUESTS, STATUSES_CONFIRMATION_AND_DELIVERED_WITH_CLOSED_SPLIT, DELIVERY_DURATION_TIME, DELIVERY_NUMBER_SEQUENT, MARKETING_SOURCE, ORDER_LOCATION, DELIVERY_FRONT_EVENTS_GENERATION, ORDER_TYPE, MULTIPLE_CASH_REGISTERS, IIKONET_SIMPLE_AUTHORIZATION_AND_MARKETING_CAMPAIGNS, CUSTOMER_OPINION, EXTERNAL_PAYMENT_SYSTEMS_WRITEOFF_AND_VOUCHER_SUPPORT, DELAY_PREDICTION, CORPIT_SERVICE, BRARATRO_CARD_5, BRARATRO_CARD_51, MULTI_DISCOUNTS, COURIER_ASSIGNATION, EXCHANGE_BY_DTOS, SERVICE_FEE_ROUNDINGS, CUSTOMER_CARD_NUMBER_ANY_SYMBOLS, ORDER_TYPE_CHANGE, UAE_ADDRESSING_SYSTEM, PDP_NEW_CONSENTS, NULLABLE_CUSTOMER, UAE_ADDRESSING_SYSTEM_INCREASE_DETAILS_LENGTH, ADDRESSLINE1LINE2, LAST_ELEMENT}; }
        }

        /// Строковое значение элемента перечисления.
        public string _Value { get { return __value; } }

        public override string ToString()
        {
            // Returns the constant name, so the value can be written out and read back with Parse.
            return __value;
        }

        public int Version
        {
            // Versions are not unique: LAST_ELEMENT and ADDRESSLINE1LINE2 both hold 29, so looking
            // up by version alone cannot tell them apart.
            get { return version; }
        }

        public string Description
        {
            get { return description; }
        }
    }
}
