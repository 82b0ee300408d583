using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Группа алкогольных классов
	/// </summary>
	public interface IAlcoholClassGroup : IServerEntity, IRootEntity
	{
		/// <summary>
		/// Название
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Тип алкоголя
		/// </summary>
		AlcoholType AlcoholType { get; }
	}
}
