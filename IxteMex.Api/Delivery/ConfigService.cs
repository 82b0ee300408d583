using System;
using System.IO;
using IxteMex.Api.Data.Organization;
using Brarovo.Framework.Common;

namespace IxteMex.Api.Delivery
{
    /// <summary>
    /// Settings for the delivery plugin: values kept in the local config file are read through one
    /// lazily loaded SerializableConfig, while venue values are read live from the host on each
    /// access.
    /// </summary>
    public sealed class ConfigService : IConfigService
    {
        /// <summary>
        /// Loaded once on first use. Every property reads and writes this one instance, so setters
        /// change memory only until Save is called.
        /// </summary>
        readonly LazyObject<SerializableConfig> serializableConfig;

        /// <summary>
        /// currentConception is not null-checked and may be stored as null.
        /// </summary>
        internal ConfigService(string dataStorageDirectoryPath, string configsDirectoryPath, IConception currentConception)
        {            
            if (dataStorageDirectoryPath == null) throw new ArgumentNullException("dataStorageDirectoryPath");
            if (configsDirectoryPath == null) throw new ArgumentNullException("configsDirectoryPath");

            this.DataStorageDirectoryPath = dataStorageDirectoryPath;
            this.CurrentConception = currentConception;
            // The config file path is fixed here. Load and Save both use it, so a config saved by
            // Save is the one Load reads on the next start.
            this.ConfigFilePath = Path.Combine(configsDirectoryPath, Consts.ConfigFileName);

            // The file is not read in the constructor. A missing or broken config shows up on the
            // first property access or Save, not when the service is created.
            this.serializableConfig = new LazyObject<SerializableConfig>(() =>
            {
                var config = SerializableConfig.Load(ConfigFilePath);
                return config;
            });
        }

        /// <summary>
        /// Сохраняет конфиг.
        /// </summary>
        /// <returns>Возвращает истину в случае удачного сохранения конфига.</returns>
        public bool Save()
        {
            // Accessing Value forces a load first, so calling Save before any property is read
            // still loads the file and writes it back.
            return serializableConfig.Value.Save(ConfigFilePath);
        }

        /// <summary>
        /// Получает текущую концепцию.
        /// </summary>
        /// <value>Текущая концепция.</value>
        public IConception CurrentConception { get; }

        /// <summary>
        /// Получает полный путь к конфигу.
        /// </summary>
        /// <value>Полный путь к конфигу.</value>
        public string ConfigFilePath { get; }

        /// <summary>
        /// Получает полный путь к директории, где будут храниться файлы данных.
        /// </summary>
        /// <value>Возвращает полный путь к директории, где будут храниться файлы данных.</value>
        public string DataStorageDirectoryPath { get; }

        /// <summary>
        /// Получает имя файла для хранения данных.
        /// </summary>
        /// <value>Имя файла для хранения данных.</value>
        public string DataStorageFileName { get { return Consts.DataStorageFileName; } }

        /// <summary>
        /// Получает время, отведенное на выполнение запросов к заведению.
        /// </summary>
        /// <value>Время в миллисекундах, отведенное на выполнение запросов к заведению.</value>
        public int ServiceMethodTimeoutMilliseconds
        {
            // Used as the time limit for requests to the venue. The value comes from the config
            // file and is not range-checked here.
            get { return this.serializableConfig.Value.ServiceMethodTimeoutMilliseconds; }
        }

        /// <summary>
        /// Получает адрес сервера по умолчанию.
        /// </summary>
        /// <value>Адрес сервера по умолчанию.</value>
        public string DefaultServerUrl { get { return "http://localhost:8080/brarovo"; } }

        /// <summary>
        /// Получает или задает адрес сервера.
        /// </summary>
        /// <value>Адрес сервера.</value>
        public string ServerUrl
        {
            get { return this.serializableConfig.Value.ServerUrl; }
            set { this.serializableConfig.Value.ServerUrl = value; }
        }

        /// <summary>
        /// Получает задержку включения логики.
        /// </summary>
        /// <value>Задержка включения логики.</value>
        public TimeSpan ConnectToServerDelay
        {
            get
            {
                // Delay before the exchange logic starts, taken from the config file with no
                // bounds check.
                return this.serializableConfig.Value.ConnectToServerDelay;
            }
        }

        /// <summary>
        /// Получает или задает уникальный идентификатор терминала.
        /// </summary>
        /// <value>Уникальный идентификатор терминала.</value>
        public Guid TerminalId
        {
            get
            {
                return this.serializableConfig.Value.TerminalId;
            }

            set
            {
                // Not persisted until Save is called. Changing it after registration without also
                // resetting TerminalRegistered leaves the two values out of step.
                this.serializableConfig.Value.TerminalId = value;
            }            
        }

        /// <summary>
        /// Получает или задает флаг регистрации терминала сторонней службы доставки на стороне front.
        /// true - терминал зарегистрирован.
        /// false - требуется регистрация терминала.
        /// </summary>
        /// <value>Флаг регистрации терминала сторонней службы доставки на стороне front.</value>
        public bool TerminalRegistered
        {
            get
            {
                return this.serializableConfig.Value.TerminalRegistered;
            }

            set
            {
                // false means the terminal must be registered with the delivery service again.
                this.serializableConfig.Value.TerminalRegistered = value;
            }
        }

        /// <summary>
        /// Получает или задает флаг регистрации терминала с кодом подключения.
        /// </summary>
        /// <value>Флаг регистрации терминала (true - зарегистрирован, false - не зарегистрирован).</value>
        public bool TerminalWithConnectionCode
        {
            get
            {
                return this.serializableConfig.Value.TerminalWithConnectionCode;
            }

            set
            {
                this.serializableConfig.Value.TerminalWithConnectionCode = value;
            }
        }

        /// <summary>
        /// Получает или задает флаг, указывающий на то, что подключение выполняется к legacy-серверу.
        /// </summary>
        /// <value>Флаг, указывающий на то, что подключение выполняется к legacy-серверу.</value>
        public bool IsLegacyTerminal
        {
            get
            {
                return this.serializableConfig.Value.IsLegacyTerminal;
            }

            set
            {
                this.serializableConfig.Value.IsLegacyTerminal = value;
            }
        }

        /// <summary>
        /// Not cached. Each read asks the host for the current restaurant, so it needs the plugin
        /// context to be available.
        /// </summary>
        public Guid DepartmentId
        {
            get
            {
                return PluginContext.Operations.GetHostRestaurant().DepartmentId;
            }
        }

        /// <summary>
        /// Read from the host's delivery settings on every access, not from the config file.
        /// </summary>
        public TimeSpan DefaultSelfServiceDeliveryDuration
        {
            get
            {
                return PluginContext.Operations.GetHostDeliverySettings().DefaultSelfServiceDeliveryDuration;
            }
        }

        /// <summary>
        /// File names relative to the config directory and the data storage directory.
        /// </summary>
        static class Consts
        {
            public const string DataStorageFileName = "ExchangeState.sdf";

            public const string ConfigFileName = "deliveryPluginConfig.xml";
        }
    }
}
