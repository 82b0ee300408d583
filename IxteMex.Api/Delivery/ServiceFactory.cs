using System;
using System.IO;

using IxteMex.Api.Data.Organization;

namespace IxteMex.Api.Delivery
{
	/// <summary>
	/// Фабрика сервисов
	/// </summary>
	sealed class ServiceFactory
	{
		/// <summary>
		/// Возвращает экземпляр фабрики сервисов
		/// </summary>
		public static ServiceFactory Instance { get; } = new ServiceFactory();

		/// <summary>
		/// Сервис работы с настройками плагина
		/// </summary>
		public IConfigService ConfigService
		{
			get
			{
				this.CheckServiceIsInitialized();
				return configService;
			}
		}

		/// <summary>
		/// Сервис работы с изменениями в заказах
		/// </summary>
		public IFrontUpdatesService FrontUpdatesService
		{
			get
			{
				this.CheckServiceIsInitialized();
				return frontUpdatesService;
			}
		}

		/// <summary>
		/// Сервис работы с обновлениями на стороне Front.API
		/// </summary>
		public IUpgrageManager UpgradeManager
		{
			get
			{
				this.CheckServiceIsInitialized();
				return upgradeManager;
			}
		}

		/// <summary>
		/// Сервис хранения состояния плагина доставки
		/// </summary>
		public ExchangeStateStorage ExchangeStateStorage
        {
            get
            {
                this.CheckServiceIsInitialized();
                return exchangeStateStorage;
            }
        }

		bool isInitialized;
		IConfigService configService;
		IFrontUpdatesService frontUpdatesService;
		IUpgrageManager upgradeManager;
		ExchangeStateStorage exchangeStateStorage;

		/// <summary>
		/// Инициализирует сервисы
		/// </summary>
		public void Init(IConception currentConception)
		{
			// Every service is created here, and the getters throw until this method has finished.
			this.frontUpdatesService = new FrontUpdatesService();

			var dataDir = PluginContext.Integration.GetConfigsDirectoryPath();
			var storageDir = PluginContext.Integration.GetDataStorageDirectoryPath();
            var currentDatabaseId = PluginContext.Operations.GetHostDatabaseId();

            // The config service must exist before the state storage, whose file name comes from
            // its DataStorageFileName.
            this.configService = new ConfigService(storageDir, dataDir, currentConception);

            // State is stored per host database, so the database id is passed along with the file
            // path.
            this.exchangeStateStorage = new ExchangeStateStorage(Path.Combine(storageDir, configService.DataStorageFileName),
                currentDatabaseId);

            this.upgradeManager = new UpgradeManager();

			// Set last, so a failure in any constructor above leaves the factory uninitialized and
			// every getter keeps throwing.
			this.isInitialized = true;
		}
		
		/// <summary>
		/// Guards every service getter; throws InvalidOperationException when Init has not run.
		/// </summary>
		void CheckServiceIsInitialized()
		{
			if (!isInitialized)
			{
				throw new InvalidOperationException("ServiceFactory is not initialized");
			}
		}
	}
}
