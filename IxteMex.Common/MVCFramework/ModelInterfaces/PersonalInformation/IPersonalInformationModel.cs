using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.PersonalInformation
{
  /// <summary>
  /// Staff member's personal screen showing earnings, transactions by month, incentive programs and
  /// announcements. It is filled by SetData or switched into one of the ServerDataLoadingState
  /// states.
  /// </summary>
  public interface IPersonalInformationModel: IDisposable
  {
    /// <summary>
    /// Данные пользователя для отображения
    /// </summary>
    IUser User { get; }

    /// <summary>
    /// Текущая должность (роль) пользователя
    /// </summary>
    IRole Role{ get;}

    /// <summary>
    /// Имя текущей должности
    /// </summary>
    string RoleName { get; }

    /// <summary>
    /// Display names of the user and of the waiter team.
    /// </summary>
    string UserName { get; }

    string WaiterTeamName { get; }

    /// <summary>
    /// Whether the user's personal session is open. It decides whether the current session report
    /// is shown.
    /// </summary>
    bool IsPersonalSessionOpened { get; set; }

    /// <summary>
    /// начало периода, за который загружены данные
    /// </summary>
    DateTime PeriodStart { get; }

    /// <summary>
    /// конец периода, за который загружены данные
    /// </summary>
    DateTime PeriodEnd { get; }

    /// <summary>
    /// Может ли пользователь сменить роль
    /// </summary>
    bool CanChangeRole { get; set; }

    /// <summary>
    /// Показывать ли предупреждение о том, что можно сменить роль
    /// </summary>
    bool ShowRoleWarning { get; set; }
    /// <summary>
    /// Time the personal session was opened. It is meaningful only while IsPersonalSessionOpened is
    /// true.
    /// </summary>
    DateTime PersonalSessionOpenTime { get; set; }
    /// <summary>
    /// All transactions for the loaded period, and the same data grouped by month.
    /// </summary>
    ICollection<EmployeeTransactionInfo> Transactions { get; }
    ICollection<IPersonalMonthEmployeeTransactionInfo> TransactionsByMonths { get; }

    /// <summary>
    /// Total of the loaded period.
    /// </summary>
    decimal TotalSum { get; }

    /// <summary>
    /// сотояния сервера:
    /// недоступен, 
    /// показываем, если отсутсвует подключении к интернету
    /// происходит загрузка данных
    /// произошла ошибка в загрузке данных
    /// </summary>
    ServerDataLoadingState ServerDataLoadingState { get; }
    
    /// <summary>
    /// Announcements for the user. They are shown only when IsAnnouncementsVisible is true.
    /// </summary>
    ICollection<Announcement> Announcements { get; }

    bool IsAnnouncementsVisible { get; }

    /// <summary>
    /// Показывать ли в отчете текущую смену
    /// </summary>
    bool CanNavigateToAdditionalOperations { get; }


    /// <summary>
    /// Показывать ли отчет с заработной платой за 
    /// текущий месяц при неоткрытой смене
    /// </summary>
    bool ShowWaiterSessionCash { get; }

    /// <summary>
    /// Показывать информацию о заработной плате для не открытого отчета
    /// </summary>
    bool ShowCurrentMonthSalary { get; set; }

    /// <summary>
    /// Whether leaving this screen must also log the user out.
    /// </summary>
    bool MustLogoutOnBack { get; }

    /// <summary>
    /// Мотивационные программы
    /// </summary>
    ICollection<IPersonalMonthIncentiveProgramInfo> IncentivePrograms { get; }

    /// <summary>
    /// Loads the server data at once. The dictionaries are keyed by month start, and loadCash
    /// selects whether cash data is included. Calling it moves the state to DataLoaded.
    /// </summary>
    void SetData(bool loadCash, Dictionary<DateTime, List<PersonalReportRow>> rows, IList<EmployeeTransactionInfo> allTransactions, Dictionary<DateTime, List<ProgramDescription>> programDescription, Dictionary<DateTime, EmployeeTransactionsAggregatedInfo> totals, IList<Announcement> announcements);

    /// <summary>
    /// Setters for the non-loaded states. They replace each other, so only one state is current.
    /// </summary>
    void SetServerUnavailableState();
    
    void SetDataLoadingState();
    
    void SetDataLoadErrorState();

    /// <summary>
    /// Switches the user's current role. It is allowed only when CanChangeRole is true.
    /// </summary>
    void ChangeRole(IRole value);
  }

  /// <summary>
  /// One month of transactions. Details holds formatted label/value pairs, and DetailSums holds the
  /// totals keyed by DetailSumType.
  /// </summary>
  public interface IPersonalMonthEmployeeTransactionInfo
  {
    DateTime PeriodStart { get; }
    Dictionary<string, string> Details { get; }
    Dictionary<DetailSumType, string> DetailSums { get; }
  }

  /// <summary>
  /// One incentive program for a month, with display strings already formatted for the view.
  /// </summary>
  public interface IPersonalMonthIncentiveProgramInfo
  {
    string Comment { get; }
    decimal Sum { get; }
    string Name { get; }
    /// <summary>
    /// The level, plan and fact fields describe revenue levels. ShowFact controls whether the fact
    /// value is shown.
    /// </summary>
    bool IsAnyRevenueLevel { get; }
    bool HasPlan { get; }
    string LevelNames { get; }
    string LevelVals { get; }
    bool ShowFact { get; }
    string RevenueLastLevelSumString { get; }
    string Formula { get; }
    string WorkedHoursFormated { get; }

    /// <summary>
    /// Underlying program entity the strings are built from.
    /// </summary>
    IIncentiveProgram IncentiveProgram { get; }
  }

  /// <summary>
  /// Load state of the personal data. The view picks its placeholder from it.
  /// </summary>
  public enum ServerDataLoadingState
  {
    /// <summary>
    ///  показываем, если отсутсвует связь с сервером
    /// </summary>
    ServerUnavailable,

    /// <summary>
    /// происходит загрузка данных
    /// </summary>
    DataLoading,

    /// <summary>
    /// произошла ошибка в загрузке данных
    /// </summary>
    DataLoadError,
    
    /// <summary>
    /// Data is loaded and the content can be shown.
    /// </summary>
    DataLoaded, 
  }
}
