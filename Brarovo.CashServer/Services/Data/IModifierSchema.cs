using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Схема модификаторов.
	/// </summary>
	public interface IModifierSchema : IServerEntity {

		/// <summary>
		/// Название схемы.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Разделяемость.
		/// </summary>
		bool IsSplittable { get; }

		/// <summary>
		/// Выборка объемов.
		/// </summary>
		IProductScale Scale { get; }

		/// <summary>
		/// Простые модификаторы.
		/// </summary>
		IReadOnlyCollection<ISimpleChoiceBinding> SimpleModifiers { get; }

		/// <summary>
		/// Групповые модификаторы.
		/// </summary>
		IReadOnlyCollection<IGroupChoiceBinding> GroupModifiers { get; }
	}
}
