using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
    /// <summary>
    /// Модель фильтра по отображаемым должностям сотрудников 
    /// </summary>
    public interface IEmployeesByPositionsFilterModel : IFilterModel<IEmployeeModel>
    {
        /// <summary>
		/// Добавляет должность к отфильтрованным должностям сотрудников 
		/// </summary>
		/// <param name="employeePosition">Новая должность сотрудника, по которой нужно фильтровать</param>
		void AddEmployeePositionToFilter(IEmployeePositionModel employeePosition);

        /// <summary>
        /// Добавляет должности к отфильтрованным должностям сотрудников 
        /// </summary>
        /// <param name="employeePositions">Новые должности сотрудника, по котороым нужно фильтровать</param>
        void AddEmployeePositionsToFilter(IEnumerable<IEmployeePositionModel> employeePositions);

        /// <summary>
        /// Удаляет должность из отфильтрованных должностей сотрудников 
        /// </summary>
        /// <param name="employeePosition">Текущая должность сотрудника, которую нужно удалить из выборки фильтрации</param>
        void RemoveEmployeePositionFromFilter(IEmployeePositionModel employeePosition);

        /// <summary>
        /// Удаляет все должности из фильтра
        /// </summary>
        void RemoveAllEmployeePositionFromFilter();

        /// <summary>
        /// Обновление коллекции должностей с учетом удаленных+добавленных
        /// </summary>
        /// <param name="existingEmployeePositions">Обновленные существующие должности сотрудников</param>
        void UpdateEmployeePositionCollection(IEnumerable<IEmployeePositionModel> existingEmployeePositions);
    }
}
