using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
    /// Алкогольный класс
    /// </summary>
	public interface IAlcoholClass : IServerEntity, IRootEntity
	{
		/// <summary>
		/// Название
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Код
		/// </summary>
		string Code { get; }

		/// <summary>
		/// Описание
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Группа
		/// </summary>
		IAlcoholClassGroup AlcoholClassGroup { get; }
	}
}
