using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Базовый класс для всех клиент-серверных данных, имеющих сессию синхронизации.
	/// </summary>
	public interface ISynchronizedFrontEntity : IFrontEntity
	{
		/// <summary>
		/// SyncRevision and LastChangedTerminalId together record which sync revision changed the
		/// entity and which terminal made the change.
		/// </summary>
		int SyncRevision { get; }
		System.Guid LastChangedTerminalId { get; }
	}
}
