using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.EmployeesSchedule
{
    /// <summary>
    /// Элемент расписания сотрудников
    /// </summary>
    public sealed class ScheduleItem 
    {
        /// <summary>
        /// Дата-время эл-та
        /// </summary>
        private readonly DateTime from;

        /// <summary>
        /// Дата-время конца эл-та
        /// </summary>
        private readonly DateTime to;

        /// <summary>
        /// Сотрудник
        /// </summary>
        private readonly User user;

        /// <summary>
        /// Роль
        /// </summary>
        private readonly Role role;

        /// <summary>
        /// Конструктор по умолчанию для сериализатора. 
        /// </summary>
        private ScheduleItem()
        {
        }

        /// <summary>
        /// Конструктор объекта. 
        /// </summary> 
        /// <param name="from">Дата начала</param>
        /// <param name="to">Дата конца</param>
        /// <param name="user">Сотрудник</param> 
        /// <param name="role">Роль</param>
        public ScheduleItem(DateTime from, DateTime to, User user, Role role)
        {
            // Role may be null, meaning the shift has no role; only the employee is required.
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            this.from = from;
            this.to = to;
            this.user = user;
            this.role = role;
        }

        /// <summary>
        /// Дата начала
        /// </summary>
        public DateTime From
        {
            get { return from; }
        }

        /// <summary>
        /// Дата конца 
        /// </summary>
        public DateTime To
        {
            get { return to; }
        }

        /// <summary>
        /// Сотрудник
        /// </summary>
        public User User
        {
            get { return user; }
        }

        /// <summary>
        /// Роль
        /// </summary>
        public Role Role
        {
            get { return role; }
        }

        /// <summary>
        /// Содержит ли точка
        /// </summary>
        /// <param name="point">Точка</param>
        public bool Includes(DateTime point)
        {   
            // Half-open interval: a point equal to From is inside, a point equal to To is not. For
            // 09:00–17:00, 09:00 is included and 17:00 is not, so back-to-back shifts never both
            // contain the boundary.
            return (From <= point) && (point < To);
        }
    }
}
