/*
 * Drives a four-step wizard over employee attendances, run before an operational day is created.
 * StepNumber changes only through NavigateForward and NavigateBackward, and each change runs a
 * callback that sets which areas, buttons and filters the view shows for that step. Steps 1 and 2
 * list only open attendances. Step 3 lists attendances in every state and is the only step where
 * edits can be recorded into the deleted, added and modified sets. Step 4 is the only step where
 * those sets can be read back. SetData keeps copies of its inputs so RollbackChanges can drop the
 * recorded edits and reload the original data.
 */
namespace IxteMex.Model.TimeManagement {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Xml.Linq;
  using Common.Ui.Core.Collections;
  using Brarovo.CashServer.Services.Data;
  using Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
  using Brarovo.Framework;
  using Brarovo.Framework.Common;
  using Brarovo.Data;

  /// <summary>
  /// Модель "Выгнать всех" для создания операционного дня.
  /// </summary>
  internal sealed class OperationalDayWizardModel : EmployeesAttendancesModel, IOperationalDayWizardModel {
    private static readonly DependencyPropertyKey ShowAttendancesAreaPropertyKey = DependencyPropertyHelper<OperationalDayWizardModel>.RegisterReadOnly(o => o.ShowAttendancesArea, true);
    public static readonly DependencyProperty ShowAttendancesAreaProperty = ShowAttendancesAreaPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey ShowRefreshButtonPropertyKey = DependencyPropertyHelper<OperationalDayWizardModel>.RegisterReadOnly(o => o.ShowRefreshButton, true);
    public static readonly DependencyProperty ShowRefreshButtonProperty = ShowRefreshButtonPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey ShowAddEditButtonPropertyKey = DependencyPropertyHelper<OperationalDayWizardModel>.RegisterReadOnly(o => o.ShowAddEditButton, false);
    public static readonly DependencyProperty ShowAddEditButtonProperty = ShowAddEditButtonPropertyKey.DependencyProperty;

    /// <summary>
    /// Starts at 1, and the static change callback below applies the matching step state whenever
    /// the value changes.
    /// </summary>
    private static readonly DependencyPropertyKey StepNumberPropertyKey = DependencyPropertyHelper<OperationalDayWizardModel>.RegisterReadOnly(o => o.StepNumber, 1, StepNumberChanged_UpdateCache);
    public static readonly DependencyProperty StepNumberProperty = StepNumberPropertyKey.DependencyProperty;

    public static readonly DependencyProperty ReportBodyProperty = DependencyPropertyHelper<OperationalDayWizardModel>.Register(o => o.ReportBody);

    private IList<IUser> usersSource;
    private IList<EmployeeAttendanceEntry> attendanceEntriesSource;
    private IList<EmployeeScheduleItem> scheduleItemsSource;

    /// <summary>
    /// Pending edits are recorded during step 3 and read back in step 4; because they are hash
    /// sets, an attendance modified several times is kept once.
    /// </summary>
    private readonly HashSet<IAttendanceModel> deletedAttendances = new HashSet<IAttendanceModel>();
    private readonly HashSet<IAttendanceModel> addedAttendances = new HashSet<IAttendanceModel>();
    private readonly HashSet<IAttendanceModel> modifiedAttendances = new HashSet<IAttendanceModel>();

    public OperationalDayWizardModel(IFrontSessionsProperties properties) : base(properties) {
      // The step-1 state is applied here because StepNumber starts at its default of 1, and a
      // dependency property's default value does not go through the change callback.
      SetFirstStepState();
    }

    protected override void DisposeCore() {
      base.DisposeCore();

      deletedAttendances.Clear();
      addedAttendances.Clear();
      modifiedAttendances.Clear();
    }

    /// <summary>
    /// Показывает ли модель область табеля.
    /// </summary>
    public bool ShowAttendancesArea {
      get { return (bool)GetValue(ShowAttendancesAreaProperty); }
      private set { SetValue(ShowAttendancesAreaPropertyKey, value); }
    }

    /// <summary>
    /// Показывает ли модель кнопку "Обновить".
    /// </summary>
    public bool ShowRefreshButton {
      get { return (bool)GetValue(ShowRefreshButtonProperty); }
      private set { SetValue(ShowRefreshButtonPropertyKey, value); }
    }

    /// <summary>
    /// Показывает ли модель кнопку "Добавить/Редактировать".
    /// </summary>
    public bool ShowAddEditButton {
      get { return (bool)GetValue(ShowAddEditButtonProperty); }
      private set { SetValue(ShowAddEditButtonPropertyKey, value); }
    }

    /// <summary>
    /// Номер текущего шага.
    /// </summary>
    public int StepNumber {
      get { return (int)GetValue(StepNumberProperty); }
      private set { SetValue(StepNumberPropertyKey, value); }
    }

    /// <summary>
    /// Отчет по состоянию сотрудников и их табеля.
    /// </summary>
    public XElement ReportBody {
      get { return (XElement)GetValue(ReportBodyProperty); }
      set { SetValue(ReportBodyProperty, value); }
    }

    /// <summary>
    /// Устанавливает данные модели.
    /// </summary>
    /// <param name="timeIntervalModel">Модель временного интервала, в рамках которого показываются табели</param>
    /// <param name="users">Список сотрудников</param>
    /// <param name="attendanceEntries">Список табелей</param>
    /// <param name="scheduleItems">Список смен</param>
    public override void SetData(IAttendancesTimeIntervalModel timeIntervalModel, IEnumerable<IUser> users, IEnumerable<EmployeeAttendanceEntry> attendanceEntries, IEnumerable<EmployeeScheduleItem> scheduleItems) {
      // The inputs are materialized so that RollbackChanges can pass the same data to the base
      // again; the caller's enumerables are read only once, here.
      usersSource = users.ToList();
      attendanceEntriesSource = attendanceEntries.ToList();
      scheduleItemsSource = scheduleItems.ToList();
      base.SetData(timeIntervalModel, usersSource, attendanceEntriesSource, scheduleItemsSource);
    }

    /// <summary>
    /// Откатывает внесенные изменения.
    /// </summary>
    public void RollbackChanges() {
      deletedAttendances.Clear();
      addedAttendances.Clear();
      modifiedAttendances.Clear();
      // Rebuilds the base data from the lists saved by SetData, using the current TimeInterval,
      // after the pending-edit sets have been emptied.
      base.SetData(TimeInterval, usersSource, attendanceEntriesSource, scheduleItemsSource);
    }


    /// <summary>
    /// Подтверждает все внесенные до этого табеля.
    /// </summary>
    public void AutoConfirmAttendances() {
      if (StepNumber != 3) throw new InvalidOperationException();
      // Accepts every attendance that is neither confirmed nor open and records each one as
      // modified; the query is turned into a list first, so the set handled is fixed before any
      // Accept call changes an attendance's state.
      foreach (var a in (from e in EmployeesInternal from a in e.Attendances where !a.IsConfirmed && !a.IsOpen select a).ToList()) {
        a.Accept();
        modifiedAttendances.Add(a);
      }
    }

    /// <summary>
    /// Регистрирует удаление табеля.
    /// </summary>
    /// <param name="attendance">Табель для удаления</param>
    public void RegisterDeletedAttendance(IAttendanceModel attendance) {
      if (StepNumber != 3) throw new InvalidOperationException();
      if (attendance == null) throw new ArgumentNullException(nameof(attendance));
      if (deletedAttendances.Contains(attendance)) throw new ArgumentException("Attendance already registered as deleted");
      // An attendance that was added in this session and is then deleted cancels out: it is only
      // removed from the added set and is never reported as deleted. Otherwise any pending
      // modification is dropped, since the deletion replaces it.
      if (addedAttendances.Remove(attendance)) return;
      modifiedAttendances.Remove(attendance);
      deletedAttendances.Add(attendance);
    }

    /// <summary>
    /// Регистрирует добавление существующего табеля.
    /// </summary>
    /// <param name="attendance">Добавленный табель</param>
    public void RegisterAddedAttendance(IAttendanceModel attendance) {
      if (StepNumber != 3) throw new InvalidOperationException();
      if (attendance == null) throw new ArgumentNullException(nameof(attendance));
      // A second registration of the same attendance as added is rejected with an exception rather
      // than ignored.
      if (addedAttendances.Contains(attendance)) throw new ArgumentException("Attendance already registered as added");
      addedAttendances.Add(attendance);
    }

    /// <summary>
    /// Регистрирует изменения в открытом табеле.
    /// </summary>
    /// <param name="attendance">Измененный табель</param>
    public void RegisterModifiedAttendance(IAttendanceModel attendance) {
      if (StepNumber != 3) throw new InvalidOperationException();
      if (attendance == null) throw new ArgumentNullException(nameof(attendance));
      // Changes to an attendance already pending as added are not tracked separately, because it
      // is reported through the added set anyway.
      if (addedAttendances.Contains(attendance)) return;
      modifiedAttendances.Add(attendance);
    }

    public IEnumerable<IAttendanceModel> GetDeletedAttendances() {
      // The live set is returned, not a copy; later Register calls cannot change it while the step
      // stays 4, because every Register method requires step 3.
      if (StepNumber != 4) throw new InvalidOperationException();
      return deletedAttendances;
    }

    public IEnumerable<IAttendanceModel> GetAddedAttendances() {
      if (StepNumber != 4) throw new InvalidOperationException();
      return addedAttendances;
    }

    public IEnumerable<IAttendanceModel> GetModifiedAttendances() {
      if (StepNumber != 4) throw new InvalidOperationException();
      return modifiedAttendances;
    }

    public void NavigateBackward() {
      switch (StepNumber) {
        case 4:
          StepNumber = 3;
          break;
        case 3:
          StepNumber = 2;
          // Setting step 2 first runs its callback, which applies the open-attendance filter. If
          // the visible employees then have no attendances, step 2 has nothing to show and the
          // wizard goes straight back to step 1.
          var isAttendancesEmpty = !VisibleEmployees.SelectMany(e => e.Attendances).Any();
          if (isAttendancesEmpty) {
            StepNumber = 1;
          }

          break;
        case 2:
          StepNumber = 1;
          break;
        default:
          // Step 1 has no predecessor, so going backward from it throws.
          throw new InvalidOperationException($"Unable to navigate backward on step number {StepNumber}");
      }
    }

    public void NavigateForward() {
      switch (StepNumber) {
        case 1:
          StepNumber = 2;
          // Uses the same check as going backward: once step 2's filters are applied, an empty
          // list means step 2 is skipped. For example, when no employee has an open attendance,
          // forward from 1 lands on 3, and backward from 3 returns to 1.
          var isAttendancesEmpty = !VisibleEmployees.SelectMany(e => e.Attendances).Any();
          if (isAttendancesEmpty) {
            StepNumber = 3;
          }

          break;
        case 2:
          StepNumber = 3;
          break;
        case 3:
          StepNumber = 4;
          break;
        default:
          // Step 4 is the last step, so going forward from it throws.
          throw new InvalidOperationException($"Unable to navigate forward on step number {StepNumber}");
      }
    }

    private void SetFirstStepState() {
      ShowAttendancesArea = true;
      ShowRefreshButton = true;
      ShowAddEditButton = false;
      ShowFilterArea = true;
      AttendancesFilterEnabled = false;
      // Steps 1 and 2 both narrow the list to employees with attendances and to open attendances
      // only; they differ only in whether the filter area is shown.
      ClearAndSetFilters(EmployeeAttendancesFilterCriterion.WithAttendances, AttendanceStateFilterCriterion.Open);
    }

    private void SetSecondStepState() {
      ShowAttendancesArea = true;
      ShowRefreshButton = true;
      ShowAddEditButton = false;
      ShowFilterArea = false;
      AttendancesFilterEnabled = false;
      ClearAndSetFilters(EmployeeAttendancesFilterCriterion.WithAttendances, AttendanceStateFilterCriterion.Open);
    }

    private void SetThirdStepState() {
      ShowAttendancesArea = true;
      ShowRefreshButton = false;
      ShowAddEditButton = true;
      ShowFilterArea = true;
      AttendancesFilterEnabled = true;
      // Step 3 is the editing step: the add/edit button and the attendance filter are enabled, the
      // refresh button is hidden, and attendances in every state are listed.
      ClearAndSetFilters(EmployeeAttendancesFilterCriterion.WithAttendances, AttendanceStateFilterCriterion.All);
    }

    /// <summary>
    /// Step 4 hides the attendance area and every control, and leaves the filters as step 3 set
    /// them.
    /// </summary>
    private void SetFourthStepState() {
      ShowAttendancesArea = false;
      ShowRefreshButton = false;
      ShowAddEditButton = false;
      ShowFilterArea = false;
      AttendancesFilterEnabled = false;
    }

    private void StepNumberPropertyChanged() {
      // There is no case for values outside 1 to 4; the navigation methods only ever set values in
      // that range.
      switch (StepNumber) {
        case 1:
          SetFirstStepState();
          break;
        case 2:
          SetSecondStepState();
          break;
        case 3:
          SetThirdStepState();
          break;
        case 4:
          SetFourthStepState();
          break;
      }
    }

    /// <summary>
    /// Static change callback registered for StepNumberProperty; it forwards to the instance whose
    /// step changed.
    /// </summary>
    private static void StepNumberChanged_UpdateCache(OperationalDayWizardModel self, DpChangedEventArgs<int> e) {
      self.StepNumberPropertyChanged();
    }
  }
}
