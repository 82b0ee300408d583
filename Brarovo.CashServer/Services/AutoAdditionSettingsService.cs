/*
 * Reads the auto-addition settings singleton from the server entities through the injected
 * entities manager on every call, keeping no copy of its own.
 */
using IServiceProvider = System.IServiceProvider;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Сервис для получения настроек автодобавления блюд.
	/// </summary>
	internal sealed class AutoAdditionSettingsService : ServiceBase, IAutoAdditionSettingsService
	{
		public AutoAdditionSettingsService(IEntitiesManager entitiesManager,
		                                   IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
			this.entitiesManager = entitiesManager;
		}

		public IAutoAdditionSettings TryGetAdditionSettings()
		{
			return entitiesManager.ServerEntities.TryGetSingleton<IAutoAdditionSettings>();
		}

		#region Private members

		private IEntitiesManager entitiesManager;

		#endregion
	}
}
