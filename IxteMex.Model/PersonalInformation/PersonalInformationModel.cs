/*
 * Backs a personal page for one user over a fixed period. It holds the user, team, role and
 * period, and exposes transactions, monthly totals, incentive program rows and announcements as
 * observable collections. A caller moves it through SetDataLoadingState, SetServerUnavailableState
 * or SetDataLoadErrorState, and then SetData, which refills the announcements and, when asked, the
 * cash collections and the period total. Role changes go through ChangeRole, which refreshes the
 * role name, the warning flag and the cash flag. The static constructor registers the dependency
 * properties and the tracker that derives the additional-operations flag, and each instance starts
 * that tracking only after its collections exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalInformation;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.PersonalInformation
{
  /// <summary>
  /// The annotation tells JetBrains code analysis that the type and all its members are used
  /// implicitly, so they are not reported as unused.
  /// </summary>
  [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
  internal sealed class PersonalInformationModel : DisposableModelBase<PersonalInformationModel>, IPersonalInformationModel
  {
    /// <summary>
    /// Shared by all instances; it is built last in the static constructor, after the property keys
    /// it names exist, and each instance passes it to StartTracking.
    /// </summary>
    [NotNull]
    private static readonly DependenciesTracker<PersonalInformationModel> Tracker;

    public bool MustLogoutOnBack { get; }

    /// <summary>
    /// These collections are created once in the constructor; SetData and SetCashData clear and
    /// refill the same instances rather than replacing them.
    /// </summary>
    public ICollection<EmployeeTransactionInfo> Transactions { get; }
    public ICollection<IPersonalMonthEmployeeTransactionInfo> TransactionsByMonths { get; }
    public ICollection<Announcement> Announcements { get; }
    public ICollection<IPersonalMonthIncentiveProgramInfo> IncentivePrograms { get; }

    public IUser User { get; }
    public string UserName => User.Name;

    public string WaiterTeamName { get; }

    /// <summary>
    /// Backing field for Role; writing it only through the setter keeps RoleName and
    /// ShowRoleWarning in step with it.
    /// </summary>
    private IRole role;

    public IRole Role
    {
      get => role;
      set
      {
        role = value;
        // A null role gives an empty name rather than null.
        RoleName = role == null ? string.Empty : role.Name;
        // The warning appears only when no role is chosen and the salary settings demand a strict
        // schedule check.
        ShowRoleWarning = role == null && Services.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck;
      }
    }

    public DateTime PeriodStart { get; }
    public DateTime PeriodEnd { get; }

    /// <summary>
    /// The monthly-view flag is read from the stored server info before tracking starts, so the
    /// change handler does not write it straight back.
    /// </summary>
    public PersonalInformationModel(IUser user, DateTime periodStart, DateTime periodEnd, bool mustLogoutOnBack)
    {
      User = user;
      // TryGetWaiterTeam can return null, and the null-conditional then leaves WaiterTeamName null
      // instead of throwing.
      WaiterTeamName = user.TryGetWaiterTeam()?.Name;
      MustLogoutOnBack = mustLogoutOnBack;
      PeriodStart = periodStart;
      PeriodEnd = periodEnd;
      // Setting this fires the change handler, which only saves when the value differs from the
      // stored one.
      ShowCurrentMonthSalary = Services.CashServer.ServerInfo.PersonalPageViewByMonth;

      // The properties are get-only, so these are the only collection instances the model ever
      // has.
      Transactions = new ObservableCollectionEx<EmployeeTransactionInfo>();
      Announcements = new ObservableCollectionEx<Announcement>();
      TransactionsByMonths = new ObservableCollectionEx<IPersonalMonthEmployeeTransactionInfo>();
      IncentivePrograms = new ObservableCollectionEx<IPersonalMonthIncentiveProgramInfo>();
      // The cash flag is computed here once and again only in ChangeRole, so a later permission or
      // license change is not picked up until the role changes.
      UpdateShowCash();
      // Starts the shared tracker for this instance, which keeps CanNavigateToAdditionalOperations
      // derived from IsPersonalSessionOpened and the current user's permissions.
      StartTracking(Tracker);
    }

    /// <summary>
    /// Cash data needs a current user with the personal salary permission and the Cash license
    /// module; a role change calls this again.
    /// </summary>
    private void UpdateShowCash()
    {
      // A null current user gives false before the permission and license checks run.
      ShowWaiterSessionCash = CurrentUser != null &&
                              CurrentUser.AllowedAny(Permission.CAN_VIEW_PERSONAL_SALARY_DATA) &&
                              Services.License.IsModulePresent(LicenseModuleType.Cash);
    }

    /// <summary>
    /// Announcements are required even when cash data is skipped; the state becomes Loaded only
    /// after all collections are filled.
    /// </summary>
    public void SetData(bool loadCash, Dictionary<DateTime, List<PersonalReportRow>> rows, IList<EmployeeTransactionInfo> allTransactions,
      Dictionary<DateTime, List<ProgramDescription>> programDescription, Dictionary<DateTime, EmployeeTransactionsAggregatedInfo> totals, IList<Announcement> announcements)
    {
      // Only announcements is checked here; the cash arguments are checked in SetCashData, so with
      // loadCash false they may be null.
      if (announcements == null)
      {
        throw new ArgumentNullException("announcements");
      }

      Announcements.Clear();
      Announcements.AddRange(announcements);

      // With loadCash false, the cash collections and TotalSum keep whatever an earlier call left
      // in them.
      if (loadCash)
      {
        SetCashData(rows, allTransactions, programDescription, totals);
      }

      // If SetCashData throws, this line is never reached and the loading state stays as it was
      // before the call.
      ServerDataLoadingState = ServerDataLoadingState.DataLoaded;
      // Visibility follows the count after the refill, so an empty list hides the announcements
      // even though loading succeeded.
      IsAnnouncementsVisible = Announcements.Count > 0;
    }

    /// <summary>
    /// Reached through ShowCurrentMonthSalaryChanged_UpdateCache, which the ShowCurrentMonthSalary
    /// registration names as its change callback.
    /// </summary>
    [DpChangedAction]
    private void ShowCurrentMonthSalaryChanged(DpChangedEventArgs<bool> dpChangedEventArgs)
    {
      var newValue = dpChangedEventArgs.NewValue;

      // The stored flag is compared first so that writing the same value does not resave the
      // server info.
      if (Services.CashServer.ServerInfo.PersonalPageViewByMonth != newValue)
      {
        Services.CashServer.ServerInfo.PersonalPageViewByMonth = newValue;
        Services.CashServer.SaveServerInfo();
      }
    }

    /// <summary>
    /// Rebuilds transactions, monthly totals and incentive rows from maps keyed by date; totals and
    /// programDescription are indexed directly, so a missing key throws KeyNotFoundException.
    /// </summary>
    private void SetCashData(Dictionary<DateTime, List<PersonalReportRow>> rows, IList<EmployeeTransactionInfo> allTransactions,
      Dictionary<DateTime, List<ProgramDescription>> programDescription, Dictionary<DateTime, EmployeeTransactionsAggregatedInfo> totals)
    {
      if (allTransactions == null)
      {
        throw new ArgumentNullException("allTransactions");
      }

      if (programDescription == null)
      {
        throw new ArgumentNullException("programDescription");
      }

      if (totals == null)
      {
        throw new ArgumentNullException("totals");
      }

      Transactions.Clear();

      // Transactions before the period start are dropped from the list even if the caller passed
      // them.
      Transactions.AddRange(allTransactions.Where(t => t.Date >= PeriodStart));

      TransactionsByMonths.Clear();
      // Only months present in both totals and rows are shown, newest first; a month missing from
      // the program map throws here.
      var allPrograms = totals.Keys.OrderByDescending(i => i)
        .Where(rows.ContainsKey)
        .Select(i =>
        {
          // Sums counted minutes over every attendance of every report row in the month; for
          // example, attendances of 120 and 45 minutes give 2 h 45 min.
          var workedTotal = TimeSpan.FromMinutes(rows[i].SelectMany(row => row.AttendancesInfo).Sum(ai => ai.CountedMinutes));
          // A month with no counted minutes, a zero total and no programs is skipped; the null
          // total is filtered out below.
          if (workedTotal <= TimeSpan.Zero && totals[i].TotalSum.GetValueOrDefault() == 0 && programDescription[i].Count <= 0)
          {
            // Each month becomes an anonymous pair holding its total and its program rows, which
            // are split into the two collections below.
            return new
            {
              Total = default(IPersonalMonthEmployeeTransactionInfo),
              Programs = Enumerable.Empty<MonthIncentiveProgramInfo>()
            };
          }

          // Programs is a deferred Select, so the MonthIncentiveProgramInfo objects are built when
          // IncentivePrograms.Set enumerates them, not in ToList; an exception from that
          // constructor surfaces there.
          return new
          {
            Total = (IPersonalMonthEmployeeTransactionInfo)new MonthEmployeeTransactionInfo(totals[i], workedTotal, i),
            Programs = programDescription[i].Select(p => new MonthIncentiveProgramInfo(p))
          };
        }).ToList();

      // Skipped months carry a null total and are dropped here, while their empty program lists
      // add nothing to the incentive rows.
      TransactionsByMonths.AddRange(allPrograms.Select(p => p.Total).Where(p => p != null));

      // Program-wide results come before session ones, then newest date and highest number first.
      IncentivePrograms.Set(allPrograms.SelectMany(p => p.Programs)
        .OrderBy(p => p.BySession)
        .ThenByDescending(p => p.Date)
        .ThenByDescending(p => p.SessionNumber));

      // The period total is looked up by the period start, so totals must hold that exact key or
      // this throws.
      TotalSum = totals[PeriodStart].TotalSum.GetValueOrDefault();
    }

    /// <summary>
    /// Each of these three non-loaded states hides the announcements; only SetData can show them
    /// again.
    /// </summary>
    public void SetServerUnavailableState()
    {
      ServerDataLoadingState = ServerDataLoadingState.ServerUnavailable;
      IsAnnouncementsVisible = false;
    }

    public void SetDataLoadingState()
    {
      ServerDataLoadingState = ServerDataLoadingState.DataLoading;
      IsAnnouncementsVisible = false;
    }

    public void SetDataLoadErrorState()
    {
      ServerDataLoadingState = ServerDataLoadingState.DataLoadError;
      IsAnnouncementsVisible = false;
    }

    /// <summary>
    /// A null role clears RoleName and can raise the role warning.
    /// </summary>
    public void ChangeRole(IRole _role)
    {
      Role = _role;
      // The cash flag is refreshed after the new role is stored.
      UpdateShowCash();
    }

    /// <summary>
    /// Static and read from the active session on each access; the tracker's condition counts it,
    /// and its dependency path watches the same collection.
    /// </summary>
    private static ObservableCollectionEx<Permission> UserPermissions => ModelFactory.ActiveSession.CurrentUserPermissions;

    /// <summary>
    /// Read-only from outside: the public property serves reads, while the private setter writes
    /// through the private key.
    /// </summary>
    public string RoleName { get => (string)GetValue(RoleNameProperty); private set => SetValue(RoleNamePropertyKey, value); }

    public bool IsPersonalSessionOpened { get => (bool)GetValue(IsPersonalSessionOpenedProperty); set => SetValue(IsPersonalSessionOpenedProperty, value); }

    public bool CanChangeRole { get => (bool)GetValue(CanChangeRoleProperty); set => SetValue(CanChangeRoleProperty, value); }

    public bool ShowRoleWarning { get => (bool)GetValue(ShowRoleWarningProperty); set => SetValue(ShowRoleWarningProperty, value); }

    public System.DateTime PersonalSessionOpenTime { get => (System.DateTime)GetValue(PersonalSessionOpenTimeProperty); set => SetValue(PersonalSessionOpenTimeProperty, value); }

    public decimal TotalSum { get => (decimal)GetValue(TotalSumProperty); private set => SetValue(TotalSumPropertyKey, value); }

    public ServerDataLoadingState ServerDataLoadingState { get => (ServerDataLoadingState)GetValue(ServerDataLoadingStateProperty); private set => SetValue(ServerDataLoadingStatePropertyKey, value); }

    public bool IsAnnouncementsVisible { get => (bool)GetValue(IsAnnouncementsVisibleProperty); private set => SetValue(IsAnnouncementsVisiblePropertyKey, value); }

    /// <summary>
    /// There is no setter; the value is written only by the tracker, through the private key
    /// registered below.
    /// </summary>
    public bool CanNavigateToAdditionalOperations => (bool)GetValue(CanNavigateToAdditionalOperationsProperty);

    public bool ShowWaiterSessionCash { get => (bool)GetValue(ShowWaiterSessionCashProperty); private set => SetValue(ShowWaiterSessionCashPropertyKey, value); }

    public bool ShowCurrentMonthSalary { get => (bool)GetValue(ShowCurrentMonthSalaryProperty); set => SetValue(ShowCurrentMonthSalaryProperty, value); }

    /// <summary>
    /// Each key is created before the public property taken from it, and every property exists
    /// before the tracker that names them.
    /// </summary>
    static PersonalInformationModel()
    {
      RoleNamePropertyKey = RegisterReadOnly((PersonalInformationModel o) => o.RoleName);
      RoleNameProperty = RoleNamePropertyKey.DependencyProperty;

      IsPersonalSessionOpenedProperty = Register((PersonalInformationModel o) => o.IsPersonalSessionOpened, false);

      CanChangeRoleProperty = Register((PersonalInformationModel o) => o.CanChangeRole, false);

      ShowRoleWarningProperty = Register((PersonalInformationModel o) => o.ShowRoleWarning, false);

      // The DateTime.Now default is taken once, when the static constructor runs, so every
      // instance reports that same time until the property is set.
      PersonalSessionOpenTimeProperty = Register((PersonalInformationModel o) => o.PersonalSessionOpenTime, DateTime.Now);

      TotalSumPropertyKey = RegisterReadOnly((PersonalInformationModel o) => o.TotalSum, 0m);
      TotalSumProperty = TotalSumPropertyKey.DependencyProperty;

      ServerDataLoadingStatePropertyKey = RegisterReadOnly((PersonalInformationModel o) => o.ServerDataLoadingState);
      ServerDataLoadingStateProperty = ServerDataLoadingStatePropertyKey.DependencyProperty;

      IsAnnouncementsVisiblePropertyKey = RegisterReadOnly((PersonalInformationModel o) => o.IsAnnouncementsVisible);
      IsAnnouncementsVisibleProperty = IsAnnouncementsVisiblePropertyKey.DependencyProperty;

      CanNavigateToAdditionalOperationsPropertyKey = RegisterReadOnly((PersonalInformationModel o) => o.CanNavigateToAdditionalOperations, false);
      CanNavigateToAdditionalOperationsProperty = CanNavigateToAdditionalOperationsPropertyKey.DependencyProperty;

      ShowWaiterSessionCashPropertyKey = RegisterReadOnly((PersonalInformationModel o) => o.ShowWaiterSessionCash);
      ShowWaiterSessionCashProperty = ShowWaiterSessionCashPropertyKey.DependencyProperty;

      // The default is true; the static callback forwards each change to the instance so that a
      // changed value is saved to the server info.
      ShowCurrentMonthSalaryProperty = Register((PersonalInformationModel o) => o.ShowCurrentMonthSalary, true, ShowCurrentMonthSalaryChanged_UpdateCache);

      // Additional operations are allowed only while a personal session is open and the current
      // user has at least one permission; the tracker recomputes this when either changes.
      Tracker = new DependenciesTracker<PersonalInformationModel>().AddDependency(CanNavigateToAdditionalOperationsPropertyKey,
        m => m.IsPersonalSessionOpened && UserPermissions.Count > 0,
        ObjectPath.Create<PersonalInformationModel>(_ => ModelFactory.ActiveSession.CurrentUserPermissions),
        IsPersonalSessionOpenedProperty);
    }

    /// <summary>
    /// A static bridge in the form the registration expects; it passes the instance and the event
    /// arguments on unchanged.
    /// </summary>
    private static void ShowCurrentMonthSalaryChanged_UpdateCache(PersonalInformationModel self, DpChangedEventArgs<bool> e)
    {
      self.ShowCurrentMonthSalaryChanged(e);
    }

    /// <summary>
    /// Private keys hold write access to the read-only properties, while the matching public
    /// DependencyProperty fields are what GetValue and bindings use.
    /// </summary>
    private static readonly DependencyPropertyKey RoleNamePropertyKey;

    public static readonly DependencyProperty RoleNameProperty;

    public static readonly DependencyProperty IsPersonalSessionOpenedProperty;

    public static readonly DependencyProperty CanChangeRoleProperty;

    public static readonly DependencyProperty ShowRoleWarningProperty;

    public static readonly DependencyProperty PersonalSessionOpenTimeProperty;

    private static readonly DependencyPropertyKey TotalSumPropertyKey;

    public static readonly DependencyProperty TotalSumProperty;

    private static readonly DependencyPropertyKey ServerDataLoadingStatePropertyKey;

    public static readonly DependencyProperty ServerDataLoadingStateProperty;

    private static readonly DependencyPropertyKey IsAnnouncementsVisiblePropertyKey;

    public static readonly DependencyProperty IsAnnouncementsVisibleProperty;

    private static readonly DependencyPropertyKey CanNavigateToAdditionalOperationsPropertyKey;

    public static readonly DependencyProperty CanNavigateToAdditionalOperationsProperty;

    private static readonly DependencyPropertyKey ShowWaiterSessionCashPropertyKey;

    public static readonly DependencyProperty ShowWaiterSessionCashProperty;

    public static readonly DependencyProperty ShowCurrentMonthSalaryProperty;
  }
}
