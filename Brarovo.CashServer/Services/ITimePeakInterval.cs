using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Peak window in time of day, applied only on the listed days of week.
    /// </summary>
    public interface ITimePeakInterval
    {
        /// <summary> Время начала пика, после которого в курьерской может быть увеличено количество заказов в обработке </summary>
        TimeSpan Begin { get; }

        /// <summary> Время окончания пика, после которого в курьерской восстановится нормальное количество заказов в обработке </summary>
        TimeSpan End { get; }

        /// <summary> Учитываемые в пике дни недели </summary>
        ICollection<DayOfWeek> DaysOfWeek { get; }
    }
}
