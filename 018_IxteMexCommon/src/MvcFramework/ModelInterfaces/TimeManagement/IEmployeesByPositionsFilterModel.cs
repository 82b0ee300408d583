using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Представляет фильтр для должностей подготовленные к отображению
	/// </summary>
	public interface IEmployeesByPositionsFilterModel : IFilterModel<IEmployeeModel>
	{
		/// <summary>
		/// Добавить должность в список
		/// </summary>
		void AddEmployeePositionToFilter(IEmployeePositionModel employeePosition);

		/// <summary>
		/// Добавить набор должностей в список
		/// </summary>
		void AddEmployeePositionsToFilter(IEnumerable<IEmployeePositionModel> employeePositions);

		/// <summary>
		/// Удалить должность из списка.
		/// </summary>
		void RemoveEmployeePositionFromFilter(IEmployeePositionModel employeePosition);

		/// <summary>
		/// Removes every position from the filter.
		/// </summary>
		void RemoveAllEmployeePositionFromFilter();

		/// <summary>
		/// Обновить список должностей по существующим должностям.
		/// </summary>
		void UpdateEmployeePositionCollection(IEnumerable<IEmployeePositionModel> existingEmployeePositions);
	}
}
