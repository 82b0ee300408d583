using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Базовый интерфейс для сущностей на сервере.
	/// </summary>
	public interface IServerEntity : IRootEntity
	{
		/// <summary>
		/// Признак удаленной сущности
		/// </summary>
		bool Deleted { get; }
	}
}
