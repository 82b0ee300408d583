using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Common.Scheduler;

namespace Brarovo.Data
{
    /// <summary>
    /// Задача закрытия периода по отделению.
    /// </summary>
    [DataClass("DepartmentPeriodCloseTask")]
    public class DepartmentPeriodCloseTask : SimpleContinuousScheduledTask
    {
        /// <summary>
        /// Защищённый конструктор, необходимый для корректной генерации классов данных.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public DepartmentPeriodCloseTask() : base() { }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="id">Id сущности.</param>
        /// <param name="plannedDate">Планируемая дата запуска.</param>
        /// <param name="period">Период, по которому должна исполняться задача.</param>
        /// <param name="periodClosingDate">Даты закрытия периода.</param>
        public DepartmentPeriodCloseTask( Guid id, DateTime plannedDate, ClosePeriodSchedulerPeriods period, DateTime periodClosingDate )
            : base ( id, plannedDate, period )
        {
            // Stored as given. Nothing checks it against plannedDate.
            this.periodClosingDate = periodClosingDate;
        }

        
        /// <summary>
        /// Даты закрытия периода
        /// </summary>
        private DateTime periodClosingDate;

        /// <summary>
        /// Даты закрытия периода
        /// </summary>
        public DateTime PeriodClosingDate
        {
            get { return periodClosingDate; }
            set { periodClosingDate = value; }
        }
    }
}
