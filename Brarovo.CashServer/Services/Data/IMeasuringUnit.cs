using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Единица измерения.
	/// </summary>
	/// <remarks>
	/// (!) В ресторанной модели название класса - MeasuringUnit, но т.к. на сервере уже 
	/// имеется класс с таким названием, то пришлось добавить I спереди.
	/// </remarks>
	public interface IMeasuringUnit : IServerEntity {

		/// <summary>
		/// Название.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Полное название.
		/// </summary>
		string FullName { get; }

		/// <summary>
		/// Код.
		/// </summary>
		string Code { get; }

		/// <summary>
		/// Множество кодов для делимых единиц измерения, за исключением дробей.
		/// </summary>
		MeasuringUnitKind Kind { get; }
	}
}
