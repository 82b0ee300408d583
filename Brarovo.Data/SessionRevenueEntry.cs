using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Данные о выручке смены
    /// </summary>
    [DataClass("SessionRevenueEntry")]
    public class SessionRevenueEntry : SimpleDepartmentableEntity
    {
        private DateTime date;
        /// <summary>
        /// The only reference that the short constructor leaves null.
        /// </summary>
        private DepartmentEntity department;
        /// <summary>
        /// NotNullField marks these three as required. Their setters reject null, but the
        /// constructors assign them without a check.
        /// </summary>
        [NotNullField]
        private User employee;
        [NotNullField]
        private IncentiveProgram program;
        [NotNullField]
        private CloseSessionEvent closeEvent;
        /// <summary>
        /// All three figures are nullable, and the short constructor leaves them null, meaning no
        /// value yet rather than zero.
        /// </summary>
        private decimal? revenue;
        /// <summary>
        /// Revenue over all positions, while revenue holds the amount counted for the program.
        /// </summary>
        private decimal? revenueUnfiltered;
        /// <summary>
        /// Decimal, so partial minutes are kept.
        /// </summary>
        private decimal? workedMinutes;

        /// <summary>
        ///     Конструктор по умолчанию. Использовать only for persistence!
        /// </summary>
        protected SessionRevenueEntry()
        {
        }

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="id">идентификатор</param>
        /// <param name="date">дата рассчёта (дата закрытия сессии)</param>
        /// <param name="department">подразделение</param>
        /// <param name="employee">сотрудник</param>
        /// <param name="program">программа мотивации</param>
        /// <param name="closeEvent">событие закрытия смены</param>
        /// <param name="revenue">выручка</param>
        /// <param name="revenueUnfiltered">выручка в блюдах всех поиций</param>
        /// <param name="workedMinutes">отработано минут в смене</param>
        public SessionRevenueEntry(Guid id, DateTime date, DepartmentEntity department, User employee,
            IncentiveProgram program, CloseSessionEvent closeEvent, decimal? revenue, decimal? revenueUnfiltered,
            decimal? workedMinutes)
            : base(id)
        {
            // Arguments are stored as given. Nulls passed for the NotNull fields are not rejected
            // here, only in the setters.
            this.date = date;
            this.department = department;
            this.employee = employee;
            this.program = program;
            this.closeEvent = closeEvent;
            this.revenue = revenue;
            this.revenueUnfiltered = revenueUnfiltered;
            this.workedMinutes = workedMinutes;
        }

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="id">идентификатор</param>
        /// <param name="date">дата рассчёта (дата закрытия сессии)</param>
        /// <param name="employee">сотрудник</param>
        /// <param name="program">программа мотивации</param>
        /// <param name="closeEvent">событие закрытия смены</param>
        public SessionRevenueEntry(Guid id, DateTime date, User employee, IncentiveProgram program,
            CloseSessionEvent closeEvent)
            : base(id)
        {
            // Department, revenue figures and minutes stay null until set through properties.
            this.date = date;
            this.employee = employee;
            this.program = program;
            this.closeEvent = closeEvent;
        }

        /// <summary>
        ///     дата рассчёта (дата закрытия сессии)
        /// </summary>
        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        ///     подразделение
        /// </summary>
        public DepartmentEntity Department
        {
            get { return department; }
            set { department = value; }
        }

        /// <summary>
        ///     сотрудник
        /// </summary>
        public User Employee
        {
            get { return employee; }
            set
            {
                // ReferenceEquals skips any overloaded == on User and checks the reference
                // directly.
                if (ReferenceEquals(value, null))
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                employee = value;
            }
        }

        /// <summary>
        ///     программа мотивации
        /// </summary>
        public IncentiveProgram Program
        {
            get { return program; }
            set
            {
                // Same null guard as Employee; the field is left unchanged when the call throws.
                if (ReferenceEquals(value, null))
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                program = value;
            }
        }

        /// <summary>
        ///     событие закрытия смены
        /// </summary>
        public CloseSessionEvent CloseEvent
        {
            get { return closeEvent; }
            set
            {
                // Same guard. The parameter name "value" refers to the setter's own argument.
                if (ReferenceEquals(value, null))
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                closeEvent = value;
            }
        }

        /// <summary>
        ///     выручка
        /// </summary>
        public decimal? Revenue
        {
            get { return revenue; }
            set { revenue = value; }
        }

        /// <summary>
        ///     выручка в блюдах всех поиций
        /// </summary>
        public decimal? RevenueUnfiltered
        {
            get { return revenueUnfiltered; }
            set { revenueUnfiltered = value; }
        }

        /// <summary>
        ///     отработано минут в смене
        /// </summary>
        public decimal? WorkedMinutes
        {
            get { return workedMinutes; }
            set { workedMinutes = value; }
        }
    }
}
