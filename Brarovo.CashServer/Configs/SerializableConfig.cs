using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using log4net;
using Brarovo.Common.Deployment;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.Numeric;
using Brarovo.Framework.Xml;
using IxteMex.Common.Core;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Deployment;
using IxteMex.Common.Ui.Resources.Theme;

namespace Brarovo.CashServer.Configs
{
    /// <summary>
    /// XmlInclude lets XmlSerializer handle the concrete types behind the interface-typed members
    /// FastMenuConfig and DeploymentUpdate.
    /// </summary>
    [XmlRoot("config")]
    [XmlInclude(typeof(FastMenuConfig))]
    [XmlInclude(typeof(DeploymentUpdateConfig))]
    public sealed partial class SerializableConfig : ICashServerConfig, ICardReaderConfig, IPOSCardReaderConfig, INonPOSCardReaderConfig
    {
        #region Fields

        /// <summary>
        /// Lower bounds apply only to positive input. Zero or a negative value in the file selects
        /// the default rather than the minimum.
        /// </summary>
        private static readonly TimeSpan KitchenOrderObsolescenceMinimumDuration = TimeSpan.FromMinutes(1);
        private static readonly TimeSpan KitchenOrderObsolescenceDefaultDuration = TimeSpan.FromHours(1);

        private static readonly TimeSpan ObsoleteKitchenOrderMinimumCleanupPeriod = TimeSpan.FromMinutes(1);
        private static readonly TimeSpan ObsoleteKitchenOrderDefaultCleanupPeriod = TimeSpan.FromHours(1);

        private static readonly TimeSpan DefaultDeliveryProcessingTimeout = TimeSpan.FromMinutes(5);
        private static readonly TimeSpan DefaultDeliveryConfirmingTimeout = TimeSpan.FromMinutes(15);

        private static readonly TimeSpan DocumentsObsolescenceDefaultDuration = TimeSpan.FromDays(1);
        private static readonly TimeSpan DocumentsObsolescenceMinimumDuration = TimeSpan.FromMinutes(1);

        private static readonly TimeSpan DefaultMessagesExpireTimeout = TimeSpan.FromHours(12);

        /// <summary>
        /// Used as clamp limits: file values are forced into the range [1 min, 1 h], and 15 min is
        /// the constructor default.
        /// </summary>
        private static readonly TimeSpan ProductStocksEditInfoExpirationDefaultDuration = TimeSpan.FromMinutes(15);
        private static readonly TimeSpan ProductStocksEditInfoExpirationMinimumDuration = TimeSpan.FromMinutes(1);
        private static readonly TimeSpan ProductStocksEditInfoExpirationMaximumDuration = TimeSpan.FromHours(1);

        private static readonly TimeSpan DefaultAudioDevicesDetectionTimeout = TimeSpan.FromSeconds(5);

        private UriBuilder serverAddress = new UriBuilder(Uri.UriSchemeHttp, "localhost", 8080, "/brarovo");

        [XmlIgnore]
        private DeliveryInvoiceFormat? deliveryInvoiceFormat;

        /// <summary>
        /// Serializable view of fastMenuConfig. The cast throws if code has assigned some other
        /// IFastMenuConfig implementation through FastMenuConfig, so saving would then fail.
        /// </summary>
        [XmlElement("fastMenuConfig")]
        public FastMenuConfig FastMenuConfigSerializable
        {
            get { return (FastMenuConfig)fastMenuConfig; }
            set { fastMenuConfig = value; }
        }

        [XmlIgnore]
        public IFastMenuConfig FastMenuConfig
        {
            get { return fastMenuConfig; }
            set { fastMenuConfig = value; }
        }

        public const string DefaultCultureName = "ru-RU";

        private const int DefaultMaxSearchResults = 100;

        /// <summary>
        /// Card reader sub-configs are written under nonPOSconfig and posConfig. The shortcut
        /// properties below read and write these same instances, so replacing one through its
        /// setter redirects the shortcuts too.
        /// </summary>
        [XmlIgnore]
        private NonPOSCardReaderConfig nonPOSConfig = new NonPOSCardReaderConfig();
        [XmlIgnore]
        private POSCardReaderConfig posConfig = new POSCardReaderConfig();

        [XmlIgnore]
        private List<string> allowedParsers = new List<string>();

        [XmlIgnore]
        private IFastMenuConfig fastMenuConfig = new FastMenuConfig();

        [XmlIgnore]
        private int maxSearchResults = DefaultMaxSearchResults;

        [XmlIgnore]
        private string localizationCulture = DefaultCultureName;

        [XmlIgnore]
        private TimeSpan deliveryProcessingTimeout = DefaultDeliveryProcessingTimeout;
        [XmlIgnore]
        private TimeSpan deliveryConfirmingTimeout = DefaultDeliveryConfirmingTimeout;

        [XmlIgnore]
        private TimeSpan longClickDurationToSelectDish = TimeSpan.FromMilliseconds(1500);

        [XmlIgnore]
        private TimeSpan messagesExpireTimeout = DefaultMessagesExpireTimeout;

        [XmlIgnore]
        private TimeSpan audioDevicesDetectionTimeout = DefaultAudioDevicesDetectionTimeout;
        #endregion

        /// <summary>
        /// Private constructor: XmlSerializer uses it for every load, so these values are defaults
        /// for elements missing from the file. Fields assigned in their declarations are also set
        /// before any element is applied. Instances are created only through Load.
        /// </summary>
        private SerializableConfig()
        {
            DeploymentUpdateSerializable = new DeploymentUpdateConfig();
            DocumentsObsolescenceDuration = DocumentsObsolescenceDefaultDuration;
            KitchenOrderObsolescenceDuration = KitchenOrderObsolescenceDefaultDuration;
            ObsoleteKitchenOrderCleanupPeriod = ObsoleteKitchenOrderDefaultCleanupPeriod;
            ProductStocksEditInfoExpirationDuration = ProductStocksEditInfoExpirationDefaultDuration;
            CanSelectPeriodInServerReports = true;

            OrderEditTimeout = 600;
            NewOrderMaxCount = 1;
            LogoutTime = 600;
            // A new random id is generated on each construction. It stays stable only because Load
            // saves the first-created config, and later loads overwrite it from the file.
            TerminalId = Guid.NewGuid();
            CashRegisterEmulatorId = Guid.NewGuid();
            // Guid.Empty marks that no agent is bound.
            AgentId = Guid.Empty;
            JoinDuplicateRowsInOrder = true;
            DaysToSaveBackups = 30;
            DaysToSaveDeleted = 7;
            EnableFrontStatus = true;
            CheckDuplicatePrint = true;
            UpdateSessionFullReportAfterEachSessionOperation = true;
            EnableKitchenKeyboard = true;
            ComCardReaderAddTrailingSlash = true;
            KodosPortName = String.Empty;
            KodosPrefix = String.Empty;
            KodosSuffix = String.Empty;
            ProximusPortName = String.Empty;

            WaiterLockHidMode = WaiterLockHidMode.Auto;
            // Lists start empty, not null. Elements read from the file are added to them, so saved
            // values are appended to these empty defaults.
            OPOSBarcodeScanerName = new List<string>();
            ComBarcodeScanerPort = new List<string>();

            UpdateQueueTasksInChainLimit = 20;
            BarcodeReaderTimeout = 6500;
            UpdateQueueMergedServerUpdateCount = 5;
            FastDrawerOpen = true;
            EnableAutomaticCookingCompleteCalculation = true;
            DeliveryTerminalAddress = String.Empty;
            Use2DEffects = true;
            UiThemeName = ThemeManager.DefaultThemeName;
            ServerTimeShiftThresholdInSeconds = 3;
            ShowAllProductsInDocumentEditor = true;

            // Empty list by default. Elements read from the file are added to it.
            KitchenSectionsFilter = new List<Guid>();
            KitchenProductRegularStatusesFilter = KitchenProductStatusFilter.AllActive;
            KitchenProductRecallStatusesFilter = KitchenProductStatusFilter.DefaultRecall;
            DefaultKitchenScreen = KitchenProductsScreen.ByOrder;

            ProductSearchFilter = ProductSearchScopes.All;

            PrintXReportOnOpenCashSession = true;
            ValidateEmptyDeliveryAddress = true;
            NewDeliveryInitialEditMode = DeliveryEditMode.DeliveryData;

            AllowPrepayPreliminaryPayments = true;

            SendGuestInCheque = true;

            SendErrorReportDefault = true;

            CanPrepayAndCloseDeliveryOrderOnDifferentTerminals = true;

            TrimImageInMenu = true;

            // Resolved against the process's current directory at construction time, not against
            // the config file location.
            LoginScreenVideoPath = Path.GetFullPath(@"media\login.wmv");

            // Enabled by default only when the CLR reports version 4.0.30319.42000 or later.
            EnableWpfTabletSupport = Environment.Version.CompareTo(new Version(4, 0, 30319, 42000)) >= 0;
        }

        #region ICashServerConfig Members

        /// <summary>Таймаут редактирования заказа</summary>
        [XmlElement("orderEditTimeout")]
        public int OrderEditTimeout { get; set; }

        /// <summary>Максимальное кол-во новых заказов при подключении официанта</summary>
        [XmlElement("newOrderMaxCount")]
        public int NewOrderMaxCount { get; set; }

        /// <summary>Automatically logout if not used within, in seconds</summary>
        [XmlElement("logout_time")]
        public int LogoutTime { get; set; }

        [XmlElement("AllowHandCardRoll")]
        public bool AllowHandCardRoll { get; set; }

        [XmlElement("ShowMinimizeButton")]
        public bool ShowMinimizeButton { get; set; }

        /// <summary>Устройство считывания карт настроено</summary>
        [XmlElement("cardReaderConfigured")]
        public bool CardReaderConfigured { get; set; }

        /// <summary>Идентификатор терминала</summary>
        [XmlElement("terminalId")]
        public Guid TerminalId { get; set; }

        /// <summary>Терминал зарегистрирован</summary>
        [XmlElement("terminalRegistered")]
        public bool TerminalRegistered { get; set; }

        [XmlElement("cashRegisterEmulatorId")]
        public Guid CashRegisterEmulatorId { get; set; }

        /// <summary>Внешний адрес сервера терминалов (IP адрес или доменное имя от пользователя)</summary>
        [XmlElement("externalAddress")]
        public string ExternalAddress { get; set; }

        /// <summary>Внешний Url сервера терминалов (от служб)</summary>
        [XmlElement("agentServiceUrl")]
        public string AgentServiceUrl
        {
            get { return null; /*НЕ ИСПОЛЬЗ. ПО НАЗНАЧЕНИЮ*/ }
            // Legacy migration only; the getter returns null, so the element is never written
            // back. An ExternalAddress already set wins, and nothing here overwrites it. This
            // depends on externalAddress appearing before agentServiceUrl in the file, as element
            // order decides which setter runs first.
            set
            {
                if (!String.IsNullOrEmpty(ExternalAddress))
                    return;

                // может быть не полный адрес, а только адрес хоста
                if (String.IsNullOrEmpty(value))
                    return;

                Uri uri;
                if (Uri.TryCreate(value, UriKind.Absolute, out uri))
                {
                    ExternalAddress = uri.DnsSafeHost;
                    HasUpgradeChanges = true;
                }
                else
                {
                    //если не полный адрес, а только адрес хоста - парсим. Например, для настроек от совсем Старого Фронта, где ExternalAddress хранился в Property.
                    IPAddress serverIp;
                    // A bare host is accepted only when it parses as an IP address. A plain host
                    // name that is not an absolute URI is dropped and HasUpgradeChanges stays
                    // unchanged.
                    if (IPAddress.TryParse(value, out serverIp))
                    {
                        ExternalAddress = serverIp.ToString();
                        HasUpgradeChanges = true;
                    }
                }
            }
        }

        /// <summary>Идентификатор агента, с которым сопоставлен кассовый сервер</summary>
        [XmlElement("agentId")]
        public Guid AgentId { get; set; }

        /// <summary>
        /// Gets or sets the server host.
        /// </summary>
        /// <value>The server host.</value>
        [XmlElement("serverAddr")]
        public string ServerAddr
        {
            get { return null; /*НЕ ИСПОЛЬЗ. ПО НАЗНАЧЕНИЮ*/ }
            // Legacy migration: the host is merged into serverAddress, which is serialized as
            // serverUrl. Whether the result keeps this host depends on element order. A serverUrl
            // element read after this one replaces the whole builder.
            set
            {
                serverAddress.Host = value;
                HasUpgradeChanges = true;
            }
        }

        /// <summary>
        /// Gets or sets the server port.
        /// </summary>
        /// <value>The server port.</value>
        [XmlElement("serverPort")]
        public int ServerPort
        {
            get { return 0; /*НЕ ИСПОЛЬЗ. ПО НАЗНАЧЕНИЮ*/ }
            // Same legacy merge as ServerAddr, for the port. A value outside the valid port range
            // makes UriBuilder throw, which fails deserialization of the file.
            set
            {
                serverAddress.Port = value;
                HasUpgradeChanges = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [server port specified].
        /// </summary>
        /// <value><c>true</c> if [server port specified]; otherwise, <c>false</c>.</value>
        public bool ServerPortSpecified
        {
            // Always false, so XmlSerializer never writes serverPort even though the getter
            // returns 0. This pattern hides the legacy element on save while still letting it be
            // read.
            get { return false; /*НЕ ИСПОЛЬЗ. ПО НАЗНАЧЕНИЮ*/ }
        }

        /// <summary>
        /// Gets or sets the server sub URL.
        /// </summary>
        /// <value>The server sub URL.</value>
        [XmlElement("serverSubUrl")]
        public string ServerSubUrl
        {
            get { return null; /*НЕ ИСПОЛЬЗ. ПО НАЗНАЧЕНИЮ*/ }
            // Same legacy merge as ServerAddr, for the path part of the server address.
            set
            {
                serverAddress.Path = value;
                HasUpgradeChanges = true;
            }
        }

        /// <summary>
        /// Gets or sets the server URL string.
        /// </summary>
        /// <value>The server URL string.</value>
        [XmlElement("serverUrl")]
        public string ServerUrlString
        {
            get { return serverAddress.ToString(); }
            // Replaces the whole builder, so serverAddr/serverPort/serverSubUrl values read
            // earlier are discarded when this element comes later in the file.
            set { serverAddress = new UriBuilder(value); }
        }


        /// <summary>
        /// Gets or sets the server URL.
        /// </summary>
        /// <value>The server URL.</value>
        [XmlIgnore]
        public Uri ServerUrl
        {
            get { return serverAddress.Uri; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                serverAddress = new UriBuilder(value);
            }
        }

        /// <summary>
        /// The constructor sets a non-null default, so DeploymentUpdate is non-null unless the file
        /// replaces it.
        /// </summary>
        [XmlElement("Update")]
        public DeploymentUpdateConfig DeploymentUpdateSerializable { get; set; }

        [XmlIgnore]
        public IDeploymentUpdateConfig DeploymentUpdate
        {
            get { return DeploymentUpdateSerializable; }
        }

        /// <summary>Соединить одинаковые позиции в заказе</summary>
        [XmlElement("joinDuplicateRowsInOrder")]
        public bool JoinDuplicateRowsInOrder { get; set; }

        /// <summary>Количество дней хранения резервных копий на клиенте</summary>
        [XmlElement("daysToSaveBackups")]
        public int DaysToSaveBackups { get; set; }

        /// <summary>Количество дней хранения удалённых данных на клиенте</summary>
        [XmlElement("daysToSaveDeleted")]
        public int DaysToSaveDeleted { get; set; }

        /// <summary>Показывать сервера в статусе фронта</summary>
        [XmlElement("enableFrontStatus")]
        public bool EnableFrontStatus { get; set; }

        /// <summary>Разрешить режим редактора настроек</summary>
        [XmlElement("enableConfigEditor")]
        public bool EnableConfigEditor { get; set; }

        /// <summary>Включить режим сбора статистики по кликам мыши на отчетных формах</summary>
        [XmlElement("enableMouseClickCount")]
        public bool EnableMouseClickCount { get; set; }

        /// <summary>При выставлении типа оплаты сторнировать на кассе</summary>
        [XmlElement("canStornoOnCashRegister", IsNullable = true)]
        public bool? CanStornoOnCashRegister { get; set; }

        /// <summary>
        /// XmlSerializer convention: when null, canStornoOnCashRegister is left out entirely
        /// instead of being written as xsi:nil.
        /// </summary>
        public bool ShouldSerializeCanStornoOnCashRegister()
        {
            return CanStornoOnCashRegister != null;
        }

        /// <summary>
        /// With no ShouldSerialize method, a null value is written as an xsi:nil element.
        /// </summary>
        [XmlElement("saveChequePreviewData", IsNullable = true)]
        public bool? SaveChequePreviewData { get; set; }

        [XmlElement("checkDuplicatePrint")]
        public bool CheckDuplicatePrint { get; set; }

        /// <summary>
        /// Alias for CardReaderConfigured required by the card reader interfaces. It is not
        /// serialized separately.
        /// </summary>
        [XmlIgnore]
        public bool Configured
        {
            get { return CardReaderConfigured; }
            set { CardReaderConfigured = value; }
        }

        [XmlIgnore]
        public TimeSpan MessagesExpireTimeout
        {
            get { return messagesExpireTimeout; }
        }

        /// <summary>
        /// Duration is written with TimeSpan.ToString ("c" format, e.g. "12:00:00"), not the XML
        /// duration syntax, so the file holds values like "12:00:00".
        /// </summary>
        [XmlElement("messagesExpireTimeout", ElementName = "messagesExpireTimeout", DataType = "duration")]
        public string MessagesExpireTimeoutString
        {
            get { return messagesExpireTimeout.ToString(); }

            set
            {
                TimeSpan timeSpan;
                // An unparsable or negative value falls back to 12 hours. Zero is kept.
                messagesExpireTimeout = !TimeSpan.TryParse(value, out timeSpan) || timeSpan < TimeSpan.Zero ? DefaultMessagesExpireTimeout : timeSpan;
            }
        }

        /// <summary>
        /// Set by the setters of legacy elements (agentServiceUrl, serverAddr, serverPort,
        /// serverSubUrl) when they copy a value into current fields. Load reads it to decide
        /// whether the migrated file must be saved. Being private, it is not serialized itself.
        /// </summary>
        private bool HasUpgradeChanges { get; set; }

        public void Save()
        {
            // Writes the whole object, including defaults never present in the original file, to
            // the main config path.
            ObjectStateSaver.SaveObjectState(HomePathHelper.ConfigFile, this);
        }

        /// <summary>
        /// Loads the config from the main file, then the default file, then built-in defaults. A
        /// corrupt file at either step stops startup with an exception rather than silently falling
        /// back. A missing main file means first run: the result is always saved so the main file
        /// exists afterwards.
        /// </summary>
        public static SerializableConfig Load()
        {
            SerializableConfig config;
            if (ObjectStateSaver.LoadObject(HomePathHelper.ConfigFile, out config) == LoadState.Corrupted)
            {
                Log.Fatal("Application startup failed: config file is corrupted");
                throw new BrarovoException(CommonLocalResources.ConfigFileIsBrokenError);
            }
            if (config == null)
            {
                // Reached only when the main file gave no object. The default file is
                // corrupt-checked the same way, so a broken shipped default also stops startup.
                if (ObjectStateSaver.LoadObject(HomePathHelper.DefaultConfigFile, out config) == LoadState.Corrupted)
                {
                    Log.Fatal("Application startup failed: config file is corrupted");
                    throw new BrarovoException(CommonLocalResources.ConfigFileIsBrokenError);
                }
                if (config == null)
                {
                    config = new SerializableConfig();
                }
                // Set only on first run, whether the config came from the default file or from
                // built-in defaults. A loaded main file keeps whatever list it already holds,
                // including an empty one.
                config.AllowedParsers = new List<string>() { "auth", "discount" };

                config.Save();
            }
            else if (config.HasUpgradeChanges)
            {
                config.Save();
            }
            return config;
        }
        #endregion

        [XmlElement("updateSessionFullReportAfterEachSessionOperation")]
        public bool UpdateSessionFullReportAfterEachSessionOperation { get; set; }

        [XmlElement(ElementName = "canIgnoreUnhandledExceptions")]
        public bool CanIgnoreUnhandledExceptions { get; set; }

        /// <summary>
        /// Признак, что по умолчанию включена отсылка отчетов об ошибках.
        /// </summary>
        [XmlElement(ElementName = "sendErrorReportDefault")]
        public bool SendErrorReportDefault { get; set; }

        [XmlElement("useHardwareKeyboard")]
        public bool UseHardwareKeyboard { get; set; }

        [XmlElement("enableKitchenKeyboard")]
        public bool EnableKitchenKeyboard { get; set; }

        [XmlElement("printBarcodeLabelOnWeighting")]
        public bool PrintBarcodeLabelOnWeighting { get; set; }

        [XmlElement("nonPOSconfig")]
        public NonPOSCardReaderConfig NonPOSCardReaderConfig { get { return nonPOSConfig; } set { nonPOSConfig = value; } }

        [XmlElement("isPOSCardReader")]
        public bool IsPOSCardReader { get; set; }

        [XmlElement("posConfig")]
        public POSCardReaderConfig POSCardReaderConfig { get { return posConfig; } set { posConfig = value; } }

        [XmlElement(ElementName = "allowedParsers")]
        public List<string> AllowedParsers { get { return allowedParsers; } set { allowedParsers = value; } }

        [XmlElement(ElementName = "enableLogDB")]
        public bool EnableLogDB { get; set; }

        [XmlElement(ElementName = "enableOrderPrint")]
        public bool EnableOrderPrint { get; set; }

        /// <summary>
        /// Имя порта для карточек типа Kodos
        /// </summary>
        [XmlElement(ElementName = "kodosPortName")]
        public string KodosPortName { get; set; }

        /// <summary>
        /// Строка до номера карты
        /// </summary>
        [XmlElement(ElementName = "kodosPrefix")]
        public string KodosPrefix { get; set; }

        /// <summary>
        /// Строка после номера карты
        /// </summary>
        [XmlElement(ElementName = "kodosSuffix")]
        public string KodosSuffix { get; set; }

        /// <summary>
        /// Если ресторан использует устройства Parsec бесконтактного считывания карт
        /// </summary>
        [XmlElement(ElementName = "parsecReaderEnabled")]
        public bool ParsecReaderEnabled { get; set; }

        /// <summary>
        /// Приводить ли hex номера карт Parsec к десятичному
        /// </summary>
        [XmlElement(ElementName = "parsecReaderHex")]
        public bool ParsecReaderHex { get; set; }

        /// <summary>
        /// Имя порта бесконтактного считывателя карт типа Proximus
        /// </summary>
        [XmlElement(ElementName = "proximusPortName")]
        public string ProximusPortName { get; set; }

        /// <summary>
        /// Длина данных в считываемых Proximus картах
        /// </summary>
        [XmlElement(ElementName = "proximusDataLength")]
        public int? ProximusDataLength { get; set; }

        /// <summary>
        /// Имя порта считывателя ключей на объект обслуживания
        /// </summary>
        [XmlElement(ElementName = "waiterLockPortName")]
        public string WaiterLockPortName { get; set; }

        /// <summary>
        /// Режим считывания HID-устройства
        /// </summary>
        [XmlElement(ElementName = "waiterLockHidMode")]
        public WaiterLockHidMode WaiterLockHidMode { get; set; }

        /// <summary>
        /// Числовой идентификатор поставщика HID-устройства
        /// </summary>
        [XmlIgnore]
        public uint WaiterLockHidVendorId { get { return Convert.ToUInt32(WaiterLockHidVendorIdStr, 16); } }

        /// <summary>
        /// Строковый идентификатор поставщика HID-устройства
        /// </summary>
        [XmlElement(ElementName = "waiterLockHidVendorId")]
        public string WaiterLockHidVendorIdStr { get; set; }

        /// <summary>
        /// Числовой идентификатор типа HID-устройства
        /// </summary>
        [XmlIgnore]
        public uint WaiterLockHidProductId { get { return Convert.ToUInt32(WaiterLockHidProductIdStr, 16); } }

        /// <summary>
        /// Строковый идентификатор типа HID-устройства
        /// </summary>
        [XmlElement(ElementName = "waiterLockHidProductId")]
        public string WaiterLockHidProductIdStr { get; set; }

        /// <summary>
        /// Значение на порту ключа, когда он вставлен
        /// </summary>
        [XmlElement(ElementName = "waiterLockKeyInsertedPattern")]
        public string WaiterLockKeyInsertedPattern { get; set; }

        /// <summary>
        /// Значение на порту ключа, когда он вынут
        /// </summary>
        [XmlElement(ElementName = "waiterLockKeyRemovedPattern")]
        public string WaiterLockKeyRemovedPattern { get; set; }

        /// <summary>
        /// Имя OPOS драйверов сканеров штрих-кодов (на одном ПК возможно использование нескольких)
        /// </summary>
        [XmlElement(ElementName = "oposBarcodeScanerName")]
        public List<string> OPOSBarcodeScanerName { get; set; }

        /// <summary>
        /// Имя портов сканеров штрих-кодов (на одном ПК возможно использование нескольких)
        /// </summary>
        [XmlElement(ElementName = "comBarcodeScanerPort")]
        public List<string> ComBarcodeScanerPort { get; set; }

        /// <summary>
        /// Считыватель штрих-кодов эмулирует клавиатуру
        /// </summary>
        [XmlElement(ElementName = "useKeyboardBarcodeScaner")]
        public bool UseKeyboardBarcodeScaner { get; set; }

        /// <summary>
        /// Имя порта карточек типа идКard
        /// </summary>
        [XmlElement(ElementName = "comIikoCardPort")]
        public string ComIikoCardPort { get; set; }

        /// <summary>
        /// Скорость передачи считывателя мга. Вместо CommunicationRate + DataBits + StopBits + Parity.
        /// </summary>
        [XmlElement(ElementName = "comCardReaderBaudrate")]
        public int? ComCardReaderBaudrate { get; set; }

        /// <summary>
        /// Строка - шаблон для поиска номера карты среди данных, возвращаемых считывателем карт. Если не задана или пустая строка, значит брать целиком.
        /// </summary>
        [XmlElement(ElementName = "comCardReaderTrackPattern")]
        public string ComCardReaderTrackPattern { get; set; }

        /// <summary>
        /// Минимальный размер блока данных, посылаемого считывателем мга. Вместо RxQueue.
        /// </summary>
        [XmlElement(ElementName = "comCardReaderMinBytes")]
        public int? ComCardReaderMinBytes { get; set; }

        /// <summary>
        /// Префикс данных, посылаемых считывателем мга
        /// </summary>
        [XmlElement(ElementName = "comCardReaderPrefix")]
        public string ComCardReaderPrefix { get; set; }

        /// <summary>
        /// Суффикс данных, посылаемых считывателем мга
        /// </summary>
        [XmlElement(ElementName = "comCardReaderSuffix")]
        public string ComCardReaderSuffix { get; set; }

        /// <summary>
        /// Флаг переключающий режим считывателя мга. true - 16-ый, false - 10-ичный. Вместо DataFormat.
        /// </summary>
        [XmlElement(ElementName = "comCardReaderHex")]
        public bool ComCardReaderHex { get; set; }

        /// <summary>
        /// Если равно 1 - считывается в 16-ричном виде, после этого преобразуется в 10-ичный. Если равно 2 - считывается в 16-ричном виде без преобразования. Вместо DataFormat.
        /// </summary>
        [XmlElement(ElementName = "comCardReaderHexToDec")]
        public int? ComCardReaderHexToDec { get; set; }

        /// <summary>
        /// Добавлять обратный слэш или не добавлять в конец считанного номера
        /// </summary>
        [XmlElement(ElementName = "comCardReaderAddTrailingSlash")]
        public bool ComCardReaderAddTrailingSlash { get; set; }

        /// <summary>
        /// Аппаратное управление потоком
        /// </summary>
        [XmlElement(ElementName = "comCardReaderIsHardwareFlowControl")]
        public bool ComCardReaderIsHardwareFlowControl { get; set; }

        /// <summary>
        /// Имя/идентификатор порта для Z-считывателя (пример: "COM1", "0x1EF0", "C:", "Disk0Pa", "S12")
        /// </summary>
        [XmlElement(ElementName = "zReaderPort")]
        public string ZReaderPort { get; set; }

        /// <summary>
        /// Тип подключенного порта для Z-считывателя (см. Definitions.Win32PortType)
        /// </summary>
        [XmlElement(ElementName = "zReaderPortType")]
        public int? ZReaderPortType { get; set; }

        /// <summary>
        /// Имя Z-считывателя
        /// </summary>
        [XmlElement(ElementName = "zReaderName")]
        public string ZReaderName { get; set; }

        /// <summary>
        /// Смещение с начала данных считывателя, в котором хранится информация о номере карты. Нумерация начинается с 0
        /// </summary>
        [XmlElement(ElementName = "zReaderDataOffset")]
        public int? ZReaderDataOffset { get; set; }

        /// <summary>
        /// Длина информации о номере карты
        /// </summary>
        [XmlElement(ElementName = "zReaderDataLength")]
        public int? ZReaderDataLength { get; set; }

        /// <summary>
        /// Тип данных информации о номере карты (push, pull, both). Пример: "push"
        /// </summary>
        [XmlElement(ElementName = "zReaderDataType")]
        public string ZReaderDataType { get; set; }

        /// <summary>
        /// Строка – ключ аутентификации
        /// </summary>
        [XmlElement(ElementName = "zReaderAuthKey")]
        public string ZReaderAuthKey { get; set; }

        /// <summary>
        /// Имя считывателя в PCSC (имя бесконтактного считывателя, который будем слушать)
        /// </summary>
        [XmlElement(ElementName = "pcscCardReaderName")]
        public string PCSCCardReaderName { get; set; }

        /// <summary>
        /// Длина uid карты, бесконтактный считыватель считает, что пришла карта
        /// </summary>
        [XmlElement(ElementName = "pcscCardUIDLength")]
        public byte? PCSCCardUIDLength { get; set; }

        /// <summary>
        /// Таймаут работы сканера штриход в миллисекундах
        /// </summary>
        [XmlElement(ElementName = "barcodeReaderTimeout")]
        public uint BarcodeReaderTimeout { get; set; }

        [XmlElement("updateQueueTasksInChainLimit")]
        public int UpdateQueueTasksInChainLimit { get; set; }

        [XmlElement("updateQueueMergedServerUpdateCount")]
        public int UpdateQueueMergedServerUpdateCount { get; set; }

        [XmlElement("ignoreFrontVersionCheck")]
        public bool IgnoreFrontVersionCheck { get; set; }

        [XmlElement("fastDrawerOpen")]
        public bool FastDrawerOpen { get; set; }

        /// <summary>
        /// Признак того, что предварительное время готовности заказа следует рассчитывать автоматически, а не устанавливать оператором вручную, опираясь на локальное ([Local]Config.PreOrderTimeMap)
        /// или сетевое (NfConfig.PreOrderTimeMap) соответствие между количеством и временем готовки
        /// </summary>
        [XmlElement("enableAutomaticCookingCompleteCalculation")]
        public bool EnableAutomaticCookingCompleteCalculation { get; set; }

        /// <summary>
        /// Признак того, что при запросе списка заказов необходимо отображать текущие доставки а не только звонки.
        /// </summary>
        [XmlElement("showDeliveryListOnLogin")]
        public bool ShowDeliveryListOnLogin { get; set; }

        /// <summary>
        /// Локальный адрес, по которому обращаться к Агенту для синхронизации фоновилопах
        /// </summary>
        [XmlElement("deliveryTerminalAddress")]
        public string DeliveryTerminalAddress { get; set; }

        /// <summary>
        /// Признак того, что оплату и закрытие предзаказа можно проводить на разных терминалах.
        /// </summary>
        [XmlElement("canPrepayAndCloseDeliveryOrderOnDifferentTerminals")]
        public bool CanPrepayAndCloseDeliveryOrderOnDifferentTerminals { get; set; }

        /// <summary>
        /// Признак, что необходимо использовать 2D эффекты (например, анимацию копирования блюда в чек при оформлении заказа).
        /// </summary>
        [XmlElement("use2DEffects")]
        public bool Use2DEffects { get; set; }

        /// <summary>
        /// Имя темы оформления пользовательского интерфейса.
        /// </summary>
        [XmlElement("UiThemeName")]
        public string UiThemeName { get; set; }

        /// <summary>
        /// Максимальное кол-во записей, возвращаемых при поиске (клиент из библиотеки)
        /// </summary>
        [XmlElement("maxSearchResults")]
        public int MaxSearchResults
        {
            get { return maxSearchResults; }
            // Zero or a negative value falls back to 100.
            set { maxSearchResults = value > 0 ? value : DefaultMaxSearchResults; }
        }

        /// <summary>
        /// Название культуры UI. По умолчанию - ru-RU.
        /// </summary>
        [XmlElement("localizationCulture")]
        public string LocalizationCulture
        {
            get { return localizationCulture; }
            set { localizationCulture = value; }
        }

        [XmlIgnore]
        public CultureInfo LocalizationCultureInfo
        {
            get
            {
                CultureInfo culture;

                try
                {
                    // An unknown culture name falls back to ru-RU and writes the corrected name
                    // back to the config file. Merely reading this property therefore can save to
                    // disk. A null name is not an ArgumentException, so it is not caught here.
                    culture = CultureInfo.GetCultureInfo(localizationCulture);
                }
                catch (ArgumentException)
                {
                    Log.ErrorFormat("Config set nonexistent locale {0}, front running in the default language.", localizationCulture);

                    culture = CultureInfo.GetCultureInfo(DefaultCultureName);
                    localizationCulture = culture.Name;

                    Save();
                }

                return culture;
            } 

            // A null value throws NullReferenceException here, since Name is read without a check.
            set
            {
                localizationCulture = value.Name;
            }
        }

        /// <summary>
        /// Значение смещения времени, сверх которого отсылается информация на клиент
        /// </summary>
        [XmlElement("serverTimeShiftThresholdInSeconds")]
        public int ServerTimeShiftThresholdInSeconds { get; set; }

        /// <summary>
        /// Призак того, что информацию об уходах сотрудников отправлять на сервер не нужно
        /// </summary>
        [XmlElement(ElementName = "dontSendAttendancesInfoToServer")]
        public bool DontSendAttendancesInfoToServer { get; set; }

        /// <summary>
        /// Включен ли режим отображения всех продуктов в редакторе штриход
        /// </summary>
        [XmlElement("showAllProductsInBarcodeEditor")]
        public bool ShowAllProductsInBarcodeEditor { get; set; }

        /// <summary>
        /// Включен ли режим отображения всех продуктов в редакторе документов
        /// </summary>
        [XmlElement("showAllProductsInDocumentEditor")]
        public bool ShowAllProductsInDocumentEditor { get; set; }

        /// <summary>
        /// Дефолтный фильтр по цехам на Кухне 
        /// </summary>
        [XmlElement(ElementName = "kitchenSectionsFilter")]
        public List<Guid> KitchenSectionsFilter { get; set; }

        /// <summary>
        /// Дефолтный фильтр по статуам блюд на Кухне для отображения продуктов непопадающих под рецепт
        /// </summary>
        [XmlElement(ElementName = "kitchenProductRegularStatusesFilter")]
        public KitchenProductStatusFilter KitchenProductRegularStatusesFilter { get; set; }

        /// <summary>
        /// Дефолтный фильтр по статуам блюд на Кухне для отображения реколов
        /// </summary>
        [XmlElement(ElementName = "kitchenProductRecallStatusesFilter")]
        public KitchenProductStatusFilter KitchenProductRecallStatusesFilter { get; set; }

        /// <summary>
        /// Static and initialized with the other statics, before any instance exists, so
        /// LocalizationCultureInfo can log during load.
        /// </summary>
        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger(typeof(SerializableConfig));

        /// <summary>
        /// Как долго на кассовом сервере хранится информация об "устаревших" (не актуальных) документах.
        /// Документ следует считать неактуальным, если сам заказ был закрыт, а касса уже собрана.
        /// </summary>
        [XmlElement(ElementName = "documentsObsolescenceDuration", DataType = "duration")]
        public string DocumentsObsolescenceDurationString
        {
            get { return DocumentsObsolescenceDuration.ToString(); }
            set
            {
                // TimeSpan.Parse throws on a malformed value, which fails loading the whole file,
                // unlike the TryParse-based timeouts. Zero or a negative value means the default
                // (1 day). Positive values are raised to at least 1 minute, e.g. "00:00:20" gives
                // 00:01:00.
                var timeSpan = TimeSpan.Parse(value);
                DocumentsObsolescenceDuration = timeSpan <= TimeSpan.Zero ? DocumentsObsolescenceDefaultDuration :
                    TimeSpanUtils.Max(timeSpan, DocumentsObsolescenceMinimumDuration);
            }
        }

        /// <summary>
        /// Как долго на кассовом сервере хранится информация об "устаревших" (не актуальных) документах.
        /// Документ следует считать неактуальным, если сам заказ был закрыт, а касса уже собрана.
        /// </summary>
        [XmlIgnore]
        public TimeSpan DocumentsObsolescenceDuration { get; private set; }

        /// <summary>
        /// Период выполнения задачи очистки устаревших (не актуальных) заказов для кухни на кассовом сервере
        /// </summary>
        [XmlElement(ElementName = "obsoleteKitchenOrderCleanupPeriod", DataType = "duration")]
        public string ObsoleteKitchenOrderCleanupPeriodString
        {
            get { return ObsoleteKitchenOrderCleanupPeriod.ToString(); }
            set
            {
                // Parse throws on malformed input. Zero or a negative value gives the 1-hour
                // default. Positive values are raised to at least 1 minute.
                var timeSpan = TimeSpan.Parse(value);
                ObsoleteKitchenOrderCleanupPeriod = timeSpan <= TimeSpan.Zero
                    ? ObsoleteKitchenOrderDefaultCleanupPeriod
                    : TimeSpanUtils.Max(timeSpan, ObsoleteKitchenOrderMinimumCleanupPeriod);
            }
        }

        /// <summary>
        /// Как долго хранится информация об изменениях ярлыков продуктов (и соответственно доступны для отправки). Значение по умолчанию - 15 минут.
        /// </summary>
        [XmlIgnore]
        public TimeSpan ProductStocksEditInfoExpirationDuration { get; private set; }

        /// <summary>
        /// Время жизни информации об изменениях ярлыков продуктов.
        /// </summary>
        [XmlElement(ElementName = "productStocksEditInfoExpirationDuration", DataType = "duration")]
        public string ProductStocksEditInfoExpirationDurationString
        {
            get { return ProductStocksEditInfoExpirationDuration.ToString(); }
            set
            {
                // Parse throws on malformed input. The value is clamped to 1 minute through 1
                // hour, e.g. "02:00:00" gives 01:00:00 and "00:00:00" gives 00:01:00. Unlike its
                // siblings, zero does not mean the default here.
                var timeSpan = TimeSpan.Parse(value);
                ProductStocksEditInfoExpirationDuration = TimeSpanUtils.Min(
                    TimeSpanUtils.Max(timeSpan, ProductStocksEditInfoExpirationMinimumDuration), ProductStocksEditInfoExpirationMaximumDuration);
            }
        }

        /// <summary>
        /// Период выполнения задачи очистки устаревших (не актуальных) заказов для кухни на кассовом сервере
        /// </summary>
        [XmlIgnore]
        public TimeSpan ObsoleteKitchenOrderCleanupPeriod { get; private set; }



        /// <summary>
        /// Дефолтный переключатель бюд/рекол
        /// </summary>
        [XmlElement(ElementName = "defaultKitchenScreen")]
        public KitchenProductsScreen DefaultKitchenScreen { get; set; }

        /// <summary>
        /// Имя файла звукового оповещения на кухне
        /// </summary>
        [XmlElement("kitchenNotificationBeepSoundFileName")]
        public string KitchenNotificationBeepSoundFileName { get; set; }

        /// <summary>
        /// Имя файла звукового оповещения об отмене на кухне
        /// </summary>
        [XmlElement("kitchenCanceledBeepSoundFileName")]
        public string KitchenCanceledBeepSoundFileName { get; set; }

        /// <summary>
        /// Продолжительность длинного тапа в мс. Минимальное значение - 0 мс
        /// </summary>
        [XmlElement("longClickDurationToSelectDish")]
        public int LongClickDurationToSelectDishMs
        {
            // Stored as a TimeSpan. The cast truncates fractional milliseconds.
            get { return (int)longClickDurationToSelectDish.TotalMilliseconds; }
            set
            {
                // A negative value throws, which aborts deserialization of the whole file. Zero is
                // allowed.
                if (value < 0)
                    throw new NotSupportedException("longClickDurationToSelectDish must be positive.");

                longClickDurationToSelectDish = TimeSpan.FromMilliseconds(value);
            }
        }

        [XmlIgnore]
        public TimeSpan LongClickDurationToSelectDish
        {
            get { return longClickDurationToSelectDish; }
        }

        ///////////////////////////////////////////////////////////////////
        // Shortcuts to POSCardReaderConfig

        [XmlIgnore]
        public string ServiceObjectName
        {
            get { return posConfig.ServiceObjectName; }
            set { posConfig.ServiceObjectName = value; }
        }

        ///////////////////////////////////////////////////////////////////
        // Shortcuts to NonPOSCardReaderConfig

        [XmlIgnore]
        public List<int> CardReaderPrefix { get { return nonPOSConfig.CardReaderPrefix; } set { nonPOSConfig.CardReaderPrefix = value; } }

        [XmlIgnore]
        public List<int> CardReaderSuffix { get { return nonPOSConfig.CardReaderSuffix; } set { nonPOSConfig.CardReaderSuffix = value; } }

        [XmlIgnore]
        public bool IsUnicode { get { return nonPOSConfig.IsUnicode; } set { nonPOSConfig.IsUnicode = value; } }

        [XmlIgnore]
        public uint Timeout { get { return nonPOSConfig.Timeout; } set { nonPOSConfig.Timeout = value; } }


        /// <summary>
        /// Последний выбранный тип документа (для возможности сохранения настроек при редактировании документа)
        /// </summary>
        [XmlElement(ElementName = "lastSelectedDocumentTypeId")]
        public Guid LastSelectedDocumentTypeId { get; set; }

        /// <summary>
        /// Последний выбранный отправитель документа (для возможности сохранения настроек при редактировании документа)
        /// </summary>
        [XmlElement(ElementName = "lastSelectedSourceStoreId")]
        public Guid LastSelectedSourceStoreId { get; set; }

        /// <summary>
        /// Последний выбранный получатель документа (для возможности сохранения настроек при редактировании документа)
        /// </summary>
        [XmlElement(ElementName = "lastSelectedDestinationStoreId")]
        public Guid LastSelectedDestinationStoreId { get; set; }

        /// <summary>
        /// Как долго на кассовом сервере хранится информация об "устаревших" (не актуальных) заказах для кухни.
        /// Заказ следует считать неактуальным, если прошло больше чем KitchenNotActualOrderDuration с момента завершения его обработки.
        /// </summary>
        [XmlElement(ElementName = "kitchenOrderObsolescenceDuration", DataType = "duration")]
        public string KitchenOrderObsolescenceDurationString
        {
            get { return KitchenOrderObsolescenceDuration.ToString(); }
            set
            {
                // Parse throws on malformed input. Zero or a negative value gives the 1-hour
                // default. Positive values are raised to at least 1 minute.
                var timeSpan = TimeSpan.Parse(value);
                KitchenOrderObsolescenceDuration = timeSpan <= TimeSpan.Zero ?
                                                        KitchenOrderObsolescenceDefaultDuration :
                                                        TimeSpanUtils.Max(timeSpan, KitchenOrderObsolescenceMinimumDuration);
            }
        }

        /// <summary>
        /// Как долго на кассовом сервере хранится информация об "устаревших" (не актуальных) заказах для кухни.
        /// Заказ следует считать неактуальным, если прошло больше чем KitchenNotActualOrderDuration с момента завершения его обработки.
        /// </summary>
        [XmlIgnore]
        public TimeSpan KitchenOrderObsolescenceDuration { get; private set; }

        /// <summary>
        /// Как распечатывать накладную на доставку: на А4 или на термопринтер (38мм)
        /// </summary>
        [XmlElement(ElementName = "a4DeliveryInvoiceFormat")]
        public bool? A4DeliveryInvoiceFormat
        {
            get { return null; /*НЕ ИСПОЛЬЗ. ПО НАЗНАЧЕНИЮ*/ }
            // Legacy migration: the old bool maps to A4 (true) or Roll (false). An
            // already-set deliveryInvoiceFormat wins, so when both elements are present the one
            // read first takes effect. Null is ignored. The getter returns null, so only
            // deliveryInvoiceFormat is written back.
            set
            {
                if (deliveryInvoiceFormat != null)
                    return;

                if (value == null)
                    return;

                deliveryInvoiceFormat = value.Value ? DeliveryInvoiceFormat.A4 : DeliveryInvoiceFormat.Roll;
            }
        }

        /// <summary>
        /// Как распечатывать накладную на доставку: на А4 или на термопринтер (38мм)
        /// </summary>
        [XmlElement(ElementName = "deliveryInvoiceFormat")]
        public DeliveryInvoiceFormat DeliveryInvoiceFormat
        {
            // With neither element in the file, the format falls back to Roll.
            get { return deliveryInvoiceFormat ?? DeliveryInvoiceFormat.Roll; }
            set { deliveryInvoiceFormat = value; }
        }

        /// <summary>
        /// Область действия критерия для поиска продуктов
        /// </summary>
        [XmlElement(ElementName = "productSearchFilter")]
        public ProductSearchScopes ProductSearchFilter { get; set; }

        /// <summary>
        /// Печатать X-отчет при открытии кассовой смены
        /// </summary>
        [XmlElement(ElementName = "printXReportOnOpenCashSession")]
        public bool PrintXReportOnOpenCashSession { get; set; }

        /// <summary>
        /// Таймаут обработки заказа в состоянии Processing.
        /// </summary>
        [XmlElement(ElementName = "deliveryProcessingTimeout", DataType = "duration")]
        public string DeliveryProcessingTimeoutString
        {
            get { return deliveryProcessingTimeout.ToString(); }
            set
            {
                TimeSpan timeSpan;
                // An unparsable or negative value falls back to 5 minutes. Zero is accepted.
                deliveryProcessingTimeout = !TimeSpan.TryParse(value, out timeSpan) || timeSpan < TimeSpan.Zero ? DefaultDeliveryProcessingTimeout : timeSpan;
            }
        }
        [XmlIgnore]
        public TimeSpan DeliveryProcessingTimeout
        {
            get { return deliveryProcessingTimeout; }
        }

        /// <summary>
        /// Таймаут обработки заказа в состоянии ReadyConfirming.
        /// </summary>
        [XmlElement(ElementName = "deliveryConfirmingTimeout", DataType = "duration")]
        public string DeliveryConfirmingTimeoutString
        {
            get { return deliveryConfirmingTimeout.ToString(); }
            set
            {
                TimeSpan timeSpan;
                // An unparsable or negative value falls back to 15 minutes. Zero is accepted.
                deliveryConfirmingTimeout = !TimeSpan.TryParse(value, out timeSpan) || timeSpan < TimeSpan.Zero ? DefaultDeliveryConfirmingTimeout : timeSpan;
            }
        }
        [XmlIgnore]
        public TimeSpan DeliveryConfirmingTimeout
        {
            get { return deliveryConfirmingTimeout; }
        }

        /// <summary>
        /// Нужно ли различать ошибки пустого адреса доставки в логике валидации и сохранения заказа
        /// </summary>
        [XmlElement("ValidateEmptyDeliveryAddress")]
        public bool ValidateEmptyDeliveryAddress { get; set; }

        /// <summary>
        /// Режим отображения окна создания заказа на доставку по умолчанию
        /// </summary>
        [XmlElement("NewDeliveryInitialEditMode")]
        public DeliveryEditMode NewDeliveryInitialEditMode { get; set; }

        /// <summary>
        /// Разрешать ли выбор произвольного периода в отчетах, выполняемых на основе данных сервера
        /// </summary>
        [XmlElement("canSelectPeriodInServerReports")]
        public bool CanSelectPeriodInServerReports { get; set; }

        [XmlElement("useAdvancedProductSearchDialog")]
        public bool UseAdvancedProductSearchDialog { get; set; }

        [XmlElement("displayElapsedCookingTime")]
        public bool DisplayElapsedCookingTime { get; set; }

        /// <summary>
        /// Разрешить выбор предоплаты в статусе "Предварительная оплата"
        /// </summary>
        [XmlElement(ElementName = "allowPrepayPreliminaryPayments")]
        public bool AllowPrepayPreliminaryPayments { get; set; }

        /// <summary>
        /// Нужно ли печатать имя гостя в напечатанных на кассе чеках
        /// </summary>
        [XmlElement("sendGuestInCheque")]
        public bool SendGuestInCheque { get; set; }

        /// <summary>
        /// Разрешено ли выводить на печать видимую часть кассовой ленты (при нажатии на кнопку "Печать")
        /// </summary>
        [XmlElement(ElementName = "canPrintCashRegisterTape")]
        public bool CanPrintCashRegisterTape { get; set; }

        /// <summary>
        /// Обрезать картинки блюд для офлайн меню у нажатия на кнопку
        /// </summary>
        [XmlElement("trimImageInMenu")]
        public bool TrimImageInMenu { get; set; }

        /// <summary>
        /// Выключает проверки корректности ресторанов в заказе доставки
        /// </summary>
        [XmlElement("disableCheckDeliveryRestrictions")]
        public bool DisableCheckDeliveryRestrictions { get; set; }


        /// <summary>
        /// Путь к заставке на экране входа
        /// </summary>
        [XmlElement("loginScreenVideoPath")]
        public string LoginScreenVideoPath { get; set; }

        [XmlElement("enableAppliedIikoCard5CampaignsToItemSaleEventFlush")]
        public bool EnableAppliedBraratroCard5CampaignsToItemSaleEventFlush { get; set; }

        [XmlElement("enableWpfTabletSupport")]
        public bool EnableWpfTabletSupport { get; set; }

        /// <summary>
        /// Таймаут определения аудио устройств
        /// </summary>
        [XmlElement(ElementName = "audioDevicesDetectionTimeout", DataType = "duration")]
        public string AudioDevicesDetectionTimeoutString
        {
            get { return audioDevicesDetectionTimeout.ToString(); }
            set
            {
                TimeSpan timeSpan;
                // An unparsable or negative value falls back to 5 seconds. Zero is accepted.
                audioDevicesDetectionTimeout = !TimeSpan.TryParse(value, out timeSpan) || timeSpan < TimeSpan.Zero ? DefaultAudioDevicesDetectionTimeout : timeSpan;
            }
        }
        [XmlIgnore]
        public TimeSpan AudioDevicesDetectionTimeout
        {
            get { return audioDevicesDetectionTimeout; }
        }

        /// <summary>
        /// Пишет ли сервер лог в озеку
        /// </summary>
        [XmlElement("enableOzekiLog")]
        public bool EnableOzekiLog { get; set; }

        /// <summary>
        /// Настройка, определяющая как расчитываются скидки iikoCard 5.1 и внутренние скидки
        /// Тру - они расчитываются раздельно
        /// false - они полностью идентичны                 
        /// </summary>
        [XmlElement("calculateInternalAndIikoCard51DiscountsIndependent")]
        public bool CalculateInternalAndBraratroCard51DiscountsIndependent { get; set; }

        /// <summary>
        /// Работает ли сторно на нитке в режиме по позиции
        /// </summary>
        [XmlElement(ElementName = "cashRegisterStornoPerPosition")]
        public bool CashRegisterStornoPerPosition { get; set; }
    }
}
