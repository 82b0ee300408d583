using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Модель ограниченного справочника ролей (должностей), по которой фильтруются учетные записи сотрудников.
    /// Идентифицирует класс сотрудников по занимаемой должности (то есть по их роли).
	/// </summary>
    public interface IEmployeePositionModel : IEntity, IDisposable
	{
		/// <summary>
		/// Роль (должность), которая обозначает класс сотрудников
		/// </summary>
		IRole Role { get; }

		/// <summary>
		/// Сотрудники этой должности
		/// </summary>
		IReadOnlyObservableCollection<IEmployeeModel> Employees { get; }

		/// <summary>
		/// Учетные записи сотрудников должности рассчитываются по графику работы
		/// </summary>
		bool AttendancesAccountedBySchedule { get; }

		/// <summary>
		/// Название должности
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Количество сотрудников для этой должности.
		/// </summary>
		int EmployeesCount { get; }

		/// <summary>
		/// Указывает, что эта должность не находится в отфильтрованном списке.
		/// </summary>
		bool IsNotInFilter { get; set; }
    }
}
