namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Класс описывает счета бух. учета необходимые для проводок
    /// </summary>    
    public interface IChartOfAccounts
    {
        /// <summary>
        /// Счет "z"-отчетов
        /// </summary>
        IAccount CashRegistersAccount { get; }

        /// <summary>
        /// Счет "Касса в пути"
        /// </summary>
        IAccount CashInTheWay { get; }

        /// <summary>
        /// Счет "Выданные деньги под отчет"
        /// </summary>
        IAccount MoneyGivenOnAccount { get; }

        /// <summary>
        /// Счет "Принятые денги под отчет"
        /// </summary>
        IAccount CashTakenOnAccount { get; }

        /// <summary>
        /// Счет предоплаты
        /// </summary>
        IAccount PrepayAccount { get; }

        /// <summary>
        /// Расчеты с сотрудниками (по подотчетам)
        /// </summary>
        IAccount EmployeeCurrentLiabilities { get; }

        /// <summary>
        /// Расчеты с поставщиками
        /// </summary>
        IAccount SuppliersAccount { get; }

        /// <summary>
        /// Авансовые платежи (предоплаты) по расчетам с поставщиками
        /// </summary>
        IAccount SuppliersAdvancePaymentAccount { get; }

        /// <summary>
        /// Выручка
        /// </summary>
        IAccount RevenueIncoming { get; }
        
        /// <summary>
        /// Оплата труда
        /// </summary>
        IAccount SalaryExpense { get; }
        

        /// <summary>
        /// Бесплатное питание сотрудников
        /// </summary>
        IAccount EmployeesFreeFood { get; }

        /// <summary>
        /// Счет депозитов (например, записки клиентов)
        /// </summary>
        IAccount ClientDeposits { get; }

        /// <summary>
        /// Выручка по ценникам
        /// </summary>
        IAccount RevenuesWithoutDiscountsAccount { get; }

        /// <summary>
        /// Расходы в виде скидок
        /// </summary>
        IAccount DiscountsAccount { get; }

    }
}
