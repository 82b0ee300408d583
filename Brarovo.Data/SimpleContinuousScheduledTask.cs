using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Common.Scheduler;

namespace Brarovo.Data
{
    /// <summary>
    /// Задача со следованием определённому периоду времени и простым расписанием.
    /// </summary>
    [DataClass("SimpleContinuousScheduledTask")]
    public abstract class SimpleContinuousScheduledTask : ScheduledTaskEntity
    {
        /// <summary>
        /// Защищенный конструктор, необходимый для корректной генерации классов данных.
        /// </summary>
        protected SimpleContinuousScheduledTask()
        {
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="id">Id сущности.</param>
        /// <param name="plannedDate">Планируемая дата запуска.</param>
        /// <param name="period">Период, по которому должна исполняться задача.</param>
        protected SimpleContinuousScheduledTask( Guid id, DateTime plannedDate, ClosePeriodSchedulerPeriods period )
            : base( id )
        {
            // This base constructor does not check period for null, although the Period setter
            // does.
            this.plannedDate = plannedDate;
            this.period = period;
        }
        
        /// <summary>
		/// Планируемая дата запуска задачи.
		/// </summary>
        private DateTime plannedDate;
        
        /// <summary>
		/// Планируемая дата запуска задачи.
		/// </summary>
        public DateTime PlannedDate { 
            get { return plannedDate; }
            set { plannedDate = value;}
        }
        
        /// <summary>
        /// Период, по которому должна происходить задача.
        /// </summary>
        [NotNullField]
        private ClosePeriodSchedulerPeriods period;
        
        /// <summary>
        /// Период, по которому должна происходить задача.
        /// </summary>
        public ClosePeriodSchedulerPeriods Period { 
            // After a parameterless construction this can return null, because the field has no
            // default value.
            get { return period; }
            set {
                // Null is rejected to uphold NotNullField. Use NONE for "no period" instead.
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
                period = value;
            }
        }
    }
}
