/*
 * Decides whether an employee passes three independent criteria held in dependency properties:
 * schedule, attendances and department. Each property has a change callback that calls
 * FilterCriterionChanged, so any criterion change raises CriterionChanged from the base class.
 */
using System;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Model.TimeManagement
{
	/// <summary>
	/// Модель фильтра сотрудников
	/// </summary>
	internal sealed class EmployeesFilterModel : FilterModelBase<IEmployeeModel>, IEmployeesFilterModel
	{
		#region DependencyProperties

		/// <summary>
		/// Фильтр по графику работы
		/// </summary>
		public static readonly DependencyProperty ShiftsCriterionProperty = 
			DependencyPropertyHelper<EmployeesFilterModel>.Register<EmployeeShiftsFilterCriterion>(
				o => o.ShiftsCriterion, EmployeeShiftsFilterCriterion.All, ShiftsCriterionChanged_UpdateCache);

		/// <summary>
		/// Фильтр по посещениям
		/// </summary>
		public static readonly DependencyProperty AttendancesCriterionProperty = 
			DependencyPropertyHelper<EmployeesFilterModel>.Register<EmployeeAttendancesFilterCriterion>(
				o => o.AttendancesCriterion, EmployeeAttendancesFilterCriterion.All, AttendancesCriterionChanged_UpdateCache);

		/// <summary>
		/// Фильтр по текущему подразделению
		/// </summary>
		public static readonly DependencyProperty DepartmentCriterionProperty = 
			DependencyPropertyHelper<EmployeesFilterModel>.Register<EmployeeDepartmentFilterCriterion>(
				o => o.DepartmentCriterion, EmployeeDepartmentFilterCriterion.CurrentDepartment,
				DepartmentCriterionChanged_UpdateCache);

		#endregion

		/// <summary>
		/// Фильтр по графику работы
		/// </summary>
		[UsedImplicitly]
		public EmployeeShiftsFilterCriterion ShiftsCriterion
		{
			get { return (EmployeeShiftsFilterCriterion) GetValue(ShiftsCriterionProperty); }
			set { SetValue(ShiftsCriterionProperty, value); }
		}

		/// <summary>
		/// Фильтр по посещениям
		/// </summary>
		[UsedImplicitly]
		public EmployeeAttendancesFilterCriterion AttendancesCriterion
		{
			get { return (EmployeeAttendancesFilterCriterion) GetValue(AttendancesCriterionProperty); }
			set { SetValue(AttendancesCriterionProperty, value); }
		}

		/// <summary>
		/// Фильтр по текущему подразделению
		/// </summary>
		[UsedImplicitly]
		public EmployeeDepartmentFilterCriterion DepartmentCriterion
		{
			get => (EmployeeDepartmentFilterCriterion) GetValue(DepartmentCriterionProperty);
			set => SetValue(DepartmentCriterionProperty, value);
		}

		#region Методы

		/// <summary>
		/// An employee passes only if no enabled criterion rejects it; checks run in the order
		/// shown and stop at the first failure.
		/// </summary>
		public override bool Check([NotNull] IEmployeeModel employee)
		{
			if (employee == null)
			{
				throw new ArgumentNullException(nameof(employee));
			}

			// Фильтр по графику
			if (ShiftsCriterion == EmployeeShiftsFilterCriterion.WithShifts &&
			    employee.Schedule.Count == 0)
			{
				// Only WithShifts restricts, and any other value lets every employee through this
				// check; e.g. WithShifts with an empty Schedule rejects the employee.
				return false;
			}
			
			// Фильтр по посещениям
			if (AttendancesCriterion == EmployeeAttendancesFilterCriterion.WithAttendances &&
			    !employee.HaveVisibleAttendances)
			{
				// Only WithAttendances restricts, rejecting employees whose HaveVisibleAttendances
				// is false.
				return false;
			}

			// Фильтр по текущему подразделению
			if (DepartmentCriterion == EmployeeDepartmentFilterCriterion.CurrentDepartment
			    && !employee.FromCurrentDepartment)
			{
				// CurrentDepartment is this property's default, so a newly created filter already
				// hides employees not from the current department.
				return false;
			}

			return true;
		}

		/// <summary>
		/// Registered above as the change callback for ShiftsCriterionProperty; the event args are
		/// unused, and any change just triggers a notification. The other two callbacks work the
		/// same way for their properties.
		/// </summary>
		private static void ShiftsCriterionChanged_UpdateCache(EmployeesFilterModel self,
			DpChangedEventArgs<EmployeeShiftsFilterCriterion> e)
		{
			self.FilterCriterionChanged();
		}

		private static void AttendancesCriterionChanged_UpdateCache(EmployeesFilterModel self,
			DpChangedEventArgs<EmployeeAttendancesFilterCriterion> e)
		{
			self.FilterCriterionChanged();
		}

		private static void DepartmentCriterionChanged_UpdateCache(EmployeesFilterModel self,
			DpChangedEventArgs<EmployeeDepartmentFilterCriterion> e)
		{
			self.FilterCriterionChanged();
		}
		#endregion
	}
}
