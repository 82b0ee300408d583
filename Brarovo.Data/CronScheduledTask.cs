using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Common.Scheduler;
using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Базовый класс сущности задачи с определённым расписанием.
    /// </summary>
    [DataClass("CronScheduledTask")]
    public abstract class CronScheduledTask : ScheduledTaskEntity
    {
        /// <summary>
        /// Защищенный конструктор, необходимый для корректной генерации классов данных.
        /// </summary>
        protected CronScheduledTask()
        {
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="id">Id сущности.</param>
        /// <param name="cronExpression">Выражение задачи.</param>
        protected CronScheduledTask( Guid id, string cronExpression )
            : base( id )
        {
            // No null check here, unlike the setter, so this constructor lets a null cron
            // expression through.
            this.cronExpression = cronExpression;
        }

        /// <summary>
        /// Выражение cron, описывающее расписание для задачи.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private string cronExpression = "";

        /// <summary>
        /// Выражение cron, описывающее расписание для задачи.
        /// </summary>
        public string CronExpression
        {
            get { return cronExpression; }
            // Rejects null to keep the NotNullField rule. An empty string is still accepted.
            set
            {
                // Enforces NotNullField at runtime.
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
                cronExpression = value;
            }
        }
    }
}
