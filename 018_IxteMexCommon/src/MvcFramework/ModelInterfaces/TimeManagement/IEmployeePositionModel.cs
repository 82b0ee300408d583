using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Предоставляет информацию о должности в работе со временем.
	/// </summary>
	public interface IEmployeePositionModel : IEntity, IWithId<Guid>, IDisposable
	{
		/// <summary>
		/// Название должности.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Число сотрудников, связанных с этой должностью.
		/// </summary>
		int EmployeesCount { get; }

		/// <summary>
		/// Settable flag that marks the position as excluded by the position filter.
		/// </summary>
		bool IsNotInFilter { get; set; }

		/// <summary>
		/// Роль, с которой связана эта должность.
		/// </summary>
		IRole Role { get; }

		/// <summary>
		/// Сотрудники, работающие в этой должности.
		/// </summary>
		IReadOnlyObservableCollection<IEmployeeModel> Employees { get; }

		/// <summary>
		/// Связана ли оплата труда сотрудников этой должности с графиком работы.
		/// </summary>
		bool AttendancesAccountedBySchedule { get; }
	}
}
