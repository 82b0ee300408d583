using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalInformation
{
    /// <summary> Модель для отображения сотруднику на экране своей зарплаты </summary>
    public interface IPersonalInformationModel : IDisposable
    {
        /// <summary>
        /// When true, leaving this screen also logs the user out.
        /// </summary>
        Boolean MustLogoutOnBack { get; }

        //отображаемый пользователь
        IUser User { get; }

        //роль пользователя
        IRole Role { get; }

        //имя пользователя
        String UserName { get; }

        //имя бригады пользователя
        String WaiterTeamName { get; }

        //начало периода
        DateTime PeriodStart { get; }

        //конец периода
        DateTime PeriodEnd { get; }

        //транзакции, попавшие в заданный период
        ICollection<EmployeeTransactionInfo> Transactions { get; }

        ICollection<IPersonalMonthEmployeeTransactionInfo> TransactionsByMonths { get; }

        //объявления
        ICollection<Announcement> Announcements { get; }

        ICollection<IPersonalMonthIncentiveProgramInfo> IncentivePrograms { get; }

        /// <summary>
        /// Loads the data that came from the server. The dictionaries are keyed by the start date
        /// of each month. loadCash tells whether cash data is loaded too.
        /// </summary>
        void SetData(Boolean loadCash,
            Dictionary<DateTime, List<PersonalReportRow>> rows,
            IList<EmployeeTransactionInfo> allTransactions,
            Dictionary<DateTime, List<ProgramDescription>> programDescription,
            Dictionary<DateTime, EmployeeTransactionsAggregatedInfo> totals,
            IList<Announcement> announcements);

        /// <summary>
        /// The three state setters set ServerDataLoadingState to the value matching their name.
        /// </summary>
        void SetServerUnavailableState();

        void SetDataLoadingState();

        void SetDataLoadErrorState();

        /// <summary>
        /// Changes the role the salary data is shown for; RoleName follows the chosen role.
        /// </summary>
        void ChangeRole(IRole value);

        String RoleName { get; }

        //открыт ли рабочий день сотрудника
        Boolean IsPersonalSessionOpened { get; set; }

        //разрешено ли изменять роль
        Boolean CanChangeRole { get; set; }

        //показывать предупреждения
        Boolean ShowRoleWarning { get; set; }

        //время открытия рабочего дня
        DateTime PersonalSessionOpenTime { get; set; }

        //суммарный итог
        Decimal TotalSum { get; }

        ServerDataLoadingState ServerDataLoadingState { get; }

        Boolean IsAnnouncementsVisible { get; }

        //разрешен ли переход на страницу доп операций
        Boolean CanNavigateToAdditionalOperations { get; }

        //разрешено ли отображать сумму в кассе
        Boolean ShowWaiterSessionCash { get; }

        /// <summary>
        /// Decides whether salary for the current month is shown.
        /// </summary>
        Boolean ShowCurrentMonthSalary { get; set; }
    }

    /// <summary>
    /// Load states of the server data, reflected on the salary screen.
    /// </summary>
    public enum ServerDataLoadingState
    {
        ServerUnavailable, //точки нет на сервере или нет интернета
        DataLoading, //данные загружаются с сервера
        DataLoadError, //ошибка при загрузке данных
        DataLoaded //данные успешно загружены
    }
}
