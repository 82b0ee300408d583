/*
 * Models one employee position built from an IRole. It exposes the position's name, a schedule
 * flag and a live, filtered view of the employees assigned to it. Update takes an employee
 * collection and wraps it in a filter that keeps only employees whose EmployeePosition is this
 * very instance, so Employees is null and EmployeesCount stays 0 until Update is first called.
 * EmployeesCount is refreshed on each change of that view through its CollectionChanged
 * subscription. Toggling IsNotInFilter adds this position to, or removes it from, the employees
 * filter model passed to the constructor.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using Brarovo.Framework;
using Brarovo.Data;

namespace IxteMex.Model.TimeManagement
{
    internal sealed class EmployeePositionModel : EntityModelBase<EmployeePositionModel>, IEmployeePositionModel
    {
        public EmployeePositionModel(IRole role, IEmployeesByPositionsFilterModel employeesFilter)
            : base(role)
        {
            if (employeesFilter == null)
            {
                throw new ArgumentNullException("employeesFilter");
            }

            Role = role;
            Name = role.Name;
            EmployeesFilter = employeesFilter;
            // True only for the BYSESSION schedule type; any other schedule type leaves it false.
            AttendancesAccountedBySchedule = role.ScheduleType == RoleScheduleType.BYSESSION;
        }

        #region Properties

        private IEmployeesByPositionsFilterModel EmployeesFilter { get; set; }

        private ReadOnlyFilterCollection<IEmployeeModel> employees;

        public IReadOnlyObservableCollection<IEmployeeModel> Employees
        {
            get { return employees; }
        }

        public bool AttendancesAccountedBySchedule { get; private set; }

        public IRole Role { get; private set; }

        #endregion

        #region Методы, вызываемые извне

        /// <summary>
        /// Each call replaces the previous filtered view: the old one is unsubscribed and disposed
        /// first, so repeated calls leave no handler that would keep writing EmployeesCount from a
        /// stale collection.
        /// </summary>
        internal void Update(ReadOnlyFilterCollection<IEmployeeModel> newEmployees)
        {
            DisposeEmployeesCollection();

            // Строим фильтр по сотрудникам.
            employees = ReadOnlyFilterCollection<IEmployeeModel>.Create(newEmployees, employee => employee.EmployeePosition == this);

            // Set here once because CollectionChanged reports only later changes; for example, a
            // view that starts with 3 matching employees yields EmployeesCount 3 before any event
            // fires.
            EmployeesCount = Employees.Count;
            employees.CollectionChanged += EmployeesOnCollectionChanged;
        }

        #endregion

        #region Обработчики событий
        private void IsNotInFilterPropertyChanged(DpChangedEventArgs<bool> args)
        {
            // True means the position is being excluded, so it is removed from the filter model;
            // false adds it back.
            if (args.NewValue)
            {
                EmployeesFilter.RemoveEmployeePositionFromFilter(this);
            }
            else
            {
                EmployeesFilter.AddEmployeePositionToFilter(this);
            }
        }

        private void EmployeesOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            EmployeesCount = Employees.Count;
        }

        #endregion

        private void DisposeEmployeesCollection()
        {
            if (employees != null)
            {
                employees.CollectionChanged -= EmployeesOnCollectionChanged;
                employees.Dispose();
            }
        }

        protected override void DisposeCore()
        {
            DisposeEmployeesCollection();
            base.DisposeCore();
        }

        public override string ToString()
        {
            return Name;
        }

        #region DepencendyProperty

        #region Name

        /// <summary>
        /// Only this class holds the key, so outside code can read Name but cannot set it; it is
        /// assigned from the role in the constructor.
        /// </summary>
        private static readonly DependencyPropertyKey NamePropertyKey = RegisterReadOnly<string>(o => o.Name, string.Empty);

        public static readonly DependencyProperty NameProperty = NamePropertyKey.DependencyProperty;

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            private set { SetValue(NamePropertyKey, value); }
        }

        #endregion

        #region EmployeesCount

        /// <summary>
        /// Read-only for outside code; it is written only from Update and the collection-change
        /// handler, starting at 0 before any view exists.
        /// </summary>
        private static readonly DependencyPropertyKey EmployeesCountPropertyKey = RegisterReadOnly<int>(o => o.EmployeesCount, 0);

        public static readonly DependencyProperty EmployeesCountProperty = EmployeesCountPropertyKey.DependencyProperty;

        public int EmployeesCount
        {
            get { return (int)GetValue(EmployeesCountProperty); }
            private set { SetValue(EmployeesCountPropertyKey, value); }
        }

        #endregion

        #region IsNotInFilter

        /// <summary>
        /// The default of true means a new position starts out excluded from the employee filter.
        /// </summary>
        public static readonly DependencyProperty IsNotInFilterProperty = Register<bool>(o => o.IsNotInFilter, true, IsNotInFilterChanged_UpdateCache);

        private static void IsNotInFilterChanged_UpdateCache(EmployeePositionModel self, DpChangedEventArgs<bool> e)
        {
            self.IsNotInFilterPropertyChanged(e);
        }

        public bool IsNotInFilter
        {
            get { return (bool)GetValue(IsNotInFilterProperty); }
            set { SetValue(IsNotInFilterProperty, value); }
        }

        #endregion

        #endregion
    }
}
