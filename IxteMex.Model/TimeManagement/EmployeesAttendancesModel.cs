/*
 * Keeps the employee and job-position lists for an attendance journal and the filtered views built
 * on top of them. SetData clears and rebuilds both entity sets from users, attendance entries and
 * schedule items, then links each employee to its position. A chain of filter collections narrows
 * the employees by the employees filter, then by the by-position filter. The front-session
 * properties are stored and pushed to every employee whenever the server reports a change, and
 * again after each rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Common.Ui.Utils;

namespace IxteMex.Model.TimeManagement
{
// ReSharper disable once CheckNamespace
internal class EmployeesAttendancesModel : DisposableModelBase<EmployeesAttendancesModel>, IEmployeesAttendancesModel
{
    public EmployeesAttendancesModel(IFrontSessionsProperties properties)
    {
        employeesFilter              = new EmployeesFilterModel();
        employeesByPositionsFilter   = new EmployeesByPositionsFilterModel();
        attendancesFilter            = new AttendancesFilterModel();
        employeePositions            = AddCollectionWithDisposableItems(new EntityObservableSet<IEmployeePositionModel>());
        EmployeesInternal            = AddCollectionWithDisposableItems(new EntityObservableSet<IEmployeeModel>());
        // First stage of the filter chain: every employee in EmployeesInternal, re-checked
        // whenever the employees filter reports a changed criterion.
        employeesInternalFilteredByEmployeesFilter = AddDisposable(
            ReadOnlyFilterCollection<IEmployeeModel>.Create(
                EmployeesInternal,
                employeesFilter.Check,
                employeesFilter.CriterionChanged));
        // Positions are re-checked whenever any position's EmployeesCount changes, so a position
        // drops out of this view once its count reaches zero.
        employeePositionsWithEmployees = AddDisposable(
            ReadOnlyFilterCollection<IEmployeePositionModel>.Create(
            employeePositions.ReadOnlyView,
            p => p.EmployeesCount > 0,
            EmployeePositionModel.EmployeesCountProperty));
        // Second stage, built on the first: it is re-checked when the by-position criterion
        // changes or when any employee's HaveVisibleAttendances changes. The merged path events
        // are mapped to Unit so both streams share one element type.
        visibleEmployees             = AddDisposable(
            ReadOnlyFilterCollection<IEmployeeModel>.Create(
                employeesInternalFilteredByEmployeesFilter,
                employeesByPositionsFilter.Check,
                Observable.Merge(employeesByPositionsFilter.CriterionChanged,
                                 CollectionItemsPathObservable<IEmployeeModel>.Create(
                                     EmployeesInternal,
                                     EmployeeModel.HaveVisibleAttendancesProperty)
                                   .Select(_ => Unit.Default))));
        // On each server change of the front-session properties, the new object is stored and
        // handed to every current employee.
        SubscribeOnServerEntityChange<IFrontSessionsProperties>((e, _) => UpdateMaxAttendanceLengthRestriction(e));
        // Assigned after the subscription; this constructor value is what SetData pushes to
        // employees until a server change replaces it.
        frontSessionsProps = properties;
    }

    #region IEmployeesAttendancesModel Members

    public IReadOnlyObservableCollection<IEmployeeModel> Employees
    {
        get { return EmployeesInternal.ReadOnlyView; }
    }

    public IReadOnlyObservableCollection<IEmployeeModel> VisibleEmployees
    {
        get { return visibleEmployees; }
    }

    public IReadOnlyObservableCollection<IEmployeePositionModel> EmployeePositions
    {
        get { return employeePositions.ReadOnlyView; }
    }

    public IReadOnlyObservableCollection<IEmployeePositionModel> EmployeePositionsWithEmployees
    {
        get { return employeePositionsWithEmployees; }
    }

    public IEmployeesFilterModel EmployeesFilter
    {
        get { return employeesFilter; }
    }

    public IEmployeesByPositionsFilterModel EmployeesByPositionsFilter
    {
        get { return employeesByPositionsFilter; }
    }

    public IAttendancesFilterModel AttendancesFilter
    {
        get { return attendancesFilter; }
    }
    
    /// <summary>
    /// The cast requires every item in EmployeesInternal to be an EmployeeModel; any other
    /// IEmployeeModel implementation would throw InvalidCastException here.
    /// </summary>
    private void UpdateMaxAttendanceLengthRestriction(IFrontSessionsProperties frontSessionsProperties)
    {
        frontSessionsProps = frontSessionsProperties;
        EmployeesInternal.Cast<EmployeeModel>().ForEach(e => e.UpdateMaxAttendanceLengthRestriction(frontSessionsProperties));
    }

    /// <summary>
    /// Re-applies the last stored properties, so that employees created by a rebuild get the same
    /// restriction as existing ones.
    /// </summary>
    private void UpdateMaxAttendanceLengthRestriction()
    {
        UpdateMaxAttendanceLengthRestriction(frontSessionsProps);
    }

    public virtual void SetData(IAttendancesTimeIntervalModel timeIntervalModel, IEnumerable<IUser> users, IEnumerable<EmployeeAttendanceEntry> attendanceEntries, IEnumerable<EmployeeScheduleItem> scheduleItems)
    {
        if (users == null)
        {
            throw new ArgumentNullException("users");
        }

        if (attendanceEntries == null)
        {
            throw new ArgumentNullException("attendanceEntries");
        }

        if (scheduleItems == null)
        {
            throw new ArgumentNullException("scheduleItems");
        }

        // Both sets stay inside transactions for the whole clear-and-refill, so the old items are
        // removed and the new ones added within the same scope.
        using (employeePositions.InTransaction())
        using (EmployeesInternal.InTransaction())
        {
            Clear();
            TimeInterval = timeIntervalModel;
            // ToList runs the selection once. Fill enumerates the result three times, and without
            // it each pass would rebuild the triplets and re-scan every entry.
            var attendanceInfos = SelectAttendanceInfosToShow(users, attendanceEntries, scheduleItems).ToList();
            Fill(attendanceInfos);
        }

        // Runs after the transactions close because only now do the new employees exist; without
        // it they would lack the restriction until the next server change.
        UpdateMaxAttendanceLengthRestriction();

        // All on an empty set yields true, so SetEmptyData leaves this property true.
        AllEmployeesFromCurrentDepartment = EmployeesInternal.All(e => e.FromCurrentDepartment);
    }

    /// <summary>
    /// Goes through SetData with empty sequences, so the time interval is still set and both sets
    /// are cleared and their items disposed.
    /// </summary>
    public void SetEmptyData(IAttendancesTimeIntervalModel timeIntervalModel)
    {
        SetData(timeIntervalModel, Enumerable.Empty<IUser>(), Enumerable.Empty<EmployeeAttendanceEntry>(), Enumerable.Empty<EmployeeScheduleItem>());
    }

    /// <summary>
    /// Сбрасывает критерии фильтрации отображаемых деталей о посещении на указанные критерии.
    /// </summary>
    /// <param name="attendancesCriterion">Новое значение критерия фильтрации посещений.</param>
    /// <param name="attendanceStateCriterion">Новое значение критерия фильтрации посещений по их состоянию.</param>
    public void ClearAndSetFilters(EmployeeAttendancesFilterCriterion attendancesCriterion, AttendanceStateFilterCriterion attendanceStateCriterion)
    {
        // Department and shift criteria are always reset to All. Only the attendances and
        // attendance-state criteria come from the caller.
        EmployeesFilter.AttendancesCriterion            = attendancesCriterion;
        EmployeesFilter.DepartmentCriterion             = EmployeeDepartmentFilterCriterion.All;
        EmployeesFilter.ShiftsCriterion                 = EmployeeShiftsFilterCriterion.All;
        // Hands the current positions back to the by-position filter so its criterion is rebuilt
        // from them.
        EmployeesByPositionsFilter.UpdateEmployeePositionCollection(employeePositions);
        AttendancesFilter.AttendanceStateCriterion      = attendanceStateCriterion;
    }

    #endregion

    #region Private Methods

    private void Clear()
    {
        // Disposes each item as it is cleared, which matches the constructor registering both sets
        // as collections with disposable items.
        EmployeesInternal.DisposeItemsAndClear();
        employeePositions.DisposeItemsAndClear();
    }

    /// <summary>
    /// Order matters here. Employees must exist before positions are linked to them, and the
    /// by-position filter is given the new positions before employees are linked.
    /// </summary>
    private void Fill(IEnumerable<Triplet<IUser, List<EmployeeAttendanceEntry>, List<EmployeeScheduleItem>>> attendanceInfos)
    {
        CreateEmployees(attendanceInfos);
        CreatePositions(attendanceInfos.Select(info => info.First));
        employeesByPositionsFilter.UpdateEmployeePositionCollection(employeePositions);
        // ToDictionary throws ArgumentException if two triplets carry users with the same Id.
        LinkEmployeesAndPositions(attendanceInfos.Select(info => info.First).ToDictionary(user => user.Id));
    }

    /// <summary>
    /// Метод выбирает посещения.
    /// </summary>
    /// <param name="users"> Пользователи. </param>
    /// <param name="attendanceEntries"> Посещения. </param>
    /// <param name="scheduleItems"> Расписания. </param>
    /// <returns> Выбранные посещения. </returns>
    private static IEnumerable<Triplet<IUser, List<EmployeeAttendanceEntry>, List<EmployeeScheduleItem>>> SelectAttendanceInfosToShow(IEnumerable<IUser> users, IEnumerable<EmployeeAttendanceEntry> attendanceEntries, IEnumerable<EmployeeScheduleItem> scheduleItems)
    {
        // For each user, all attendance entries and then all schedule items are scanned. With 50
        // users and 2,000 entries, that is 100,000 comparisons for the entries alone.
        return users
            .Where(user => !user.IsSystem)
            .Select(user => new
            {
                user,
                attendances = attendanceEntries.Where(x => x.Employee.Id == user.Id).ToList()
            })
            .Select(a => new
            {
                a.user,
                a.attendances,
                schedules = scheduleItems.Where(x => x.Employee.Id == a.user.Id).ToList()
            })
            .Where(a => !(a.user.Deleted && a.attendances.Count == 0 && a.schedules.Count == 0))
            .Select(a => new Triplet<IUser, List<EmployeeAttendanceEntry>, List<EmployeeScheduleItem>>(a.user, a.attendances, a.schedules));
    }

    private void CreateEmployees(IEnumerable<Triplet<IUser, List<EmployeeAttendanceEntry>, List<EmployeeScheduleItem>>> attendanceInfos)
    {
        EmployeesInternal.AddRange(attendanceInfos.Select(CreateEmployee));
    }

    private IEmployeeModel CreateEmployee(Triplet<IUser, List<EmployeeAttendanceEntry>, List<EmployeeScheduleItem>> info)
    {
        return new EmployeeModel(info.First, attendancesFilter, info.Second, info.Third, TimeInterval);
    }

    /// <summary>
    /// Distinct runs on the role objects, so one position model is made per distinct main role.
    /// Users without a main role add no position. The positions are then sorted by name.
    /// </summary>
    private void CreatePositions(IEnumerable<IUser> users)
    {
        employeePositions.AddRange(users
            .Select(u => u.MainRole)
            .Where(r => r != null)
            .Distinct()
            .Select(r => new EmployeePositionModel(r, employeesByPositionsFilter))
            .OrderBy(p => p.Name));
    }

    /// <summary>
    /// Looks up each employee's user by the employee's Id. An employee whose Id is not a key in the
    /// dictionary would throw KeyNotFoundException.
    /// </summary>
    private void LinkEmployeesAndPositions(IDictionary<Guid, IUser> usersById)
    {
        foreach (var e in EmployeesInternal.Cast<EmployeeModel>())
        {
            var role = usersById[e.Id].MainRole;
            if (role != null)
            {
                // The position is found by the role's Id in the set filled by CreatePositions just
                // before, so each non-null main role has a matching entry.
                e.Update(employeePositions.GetById(role.Id));
            }
        }

        foreach (var p in employeePositions.Cast<EmployeePositionModel>())
        {
            // Every position receives the employees collection already narrowed by the employees
            // filter, not the full set.
            p.Update(employeesInternalFilteredByEmployeesFilter);
        }
    }

    #endregion

    #region Dependency Properties

    /// <summary>
    /// Read-only to outside code. Only SetData assigns it, and every EmployeeModel built afterwards
    /// receives this interval.
    /// </summary>
    private static readonly DependencyPropertyKey
        TimeIntervalPropertyKey = RegisterReadOnly(
            (EmployeesAttendancesModel o) => o.TimeInterval);

    public static readonly DependencyProperty TimeIntervalProperty =
        TimeIntervalPropertyKey.DependencyProperty;

    /// <summary>
    /// Период времени, выбранный для просмотра журнала посещений.
    /// </summary>
    public IAttendancesTimeIntervalModel TimeInterval
    {
        get { return (IAttendancesTimeIntervalModel)GetValue(TimeIntervalProperty); }
        private set { SetValue(TimeIntervalPropertyKey, value); }
    }

    /// <summary>
    /// Computed only at the end of SetData and not updated on any later change.
    /// </summary>
    private static readonly DependencyPropertyKey
        AllEmployeesFromCurrentDepartmentPropertyKey = RegisterReadOnly(
            (EmployeesAttendancesModel o) => o.AllEmployeesFromCurrentDepartment);

    public static readonly DependencyProperty AllEmployeesFromCurrentDepartmentProperty =
        AllEmployeesFromCurrentDepartmentPropertyKey.DependencyProperty;

    /// <summary>
    /// True, если все сотрудники относятся к текущему бизнес-центру смены.
    /// </summary>
    public bool AllEmployeesFromCurrentDepartment
    {
        get { return (bool)GetValue(AllEmployeesFromCurrentDepartmentProperty); }
        private set { SetValue(AllEmployeesFromCurrentDepartmentPropertyKey, value); }
    }

    /// <summary>
    /// Defaults to true. It can be set only by this class or a derived one, because the setter is
    /// protected.
    /// </summary>
    private static readonly DependencyPropertyKey
        ShowFilterAreaPropertyKey = RegisterReadOnly(
            (EmployeesAttendancesModel o) => o.ShowFilterArea, true);

    public static readonly DependencyProperty ShowFilterAreaProperty =
        ShowFilterAreaPropertyKey.DependencyProperty;

    /// <summary>
    /// Признак отображения областей с критериями отбора посещений и списокм сотрудников. True, если отображаются.
    /// </summary>
    public bool ShowFilterArea
    {
        get { return (bool)GetValue(ShowFilterAreaProperty); }
        protected set { SetValue(ShowFilterAreaPropertyKey, value); }
    }

    /// <summary>
    /// Defaults to true and, like ShowFilterArea, can be changed only from this class or a
    /// subclass.
    /// </summary>
    private static readonly DependencyPropertyKey
        AttendancesFilterEnabledPropertyKey = RegisterReadOnly(
            (EmployeesAttendancesModel o) => o.AttendancesFilterEnabled, true);

    public static readonly DependencyProperty AttendancesFilterEnabledProperty =
        AttendancesFilterEnabledPropertyKey.DependencyProperty;

    /// <summary>
    /// Признак доступности фильтра посещений. True, если фильтр доступен.
    /// </summary>
    public bool AttendancesFilterEnabled
    {
        get { return (bool)GetValue(AttendancesFilterEnabledProperty); }
        protected set { SetValue(AttendancesFilterEnabledPropertyKey, value); }
    }

    #endregion

    #region Private Fields

    private readonly EntityObservableSet<IEmployeePositionModel> employeePositions;
    /// <summary>
    /// Protected so that derived models can reach the full employee set. The filtered views and the
    /// public Employees property all read from it.
    /// </summary>
    protected readonly EntityObservableSet<IEmployeeModel> EmployeesInternal;
    private readonly ReadOnlyFilterCollection<IEmployeeModel>           employeesInternalFilteredByEmployeesFilter;
    private readonly ReadOnlyFilterCollection<IEmployeePositionModel>   employeePositionsWithEmployees;
    private readonly ReadOnlyFilterCollection<IEmployeeModel>           visibleEmployees;
    private readonly IEmployeesFilterModel                              employeesFilter;
    private readonly IEmployeesByPositionsFilterModel                   employeesByPositionsFilter;
    private readonly IAttendancesFilterModel                            attendancesFilter;
    /// <summary>
    /// Holds the latest front-session properties, from the constructor or from the most recent
    /// server change.
    /// </summary>
    private IFrontSessionsProperties frontSessionsProps;

    #endregion
}
}
