using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Common.Scheduler;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.Data
{
    /// <summary>
    /// Задача для выполнения Sql запроса.
    /// </summary>
    [DataClass("SqlStatementTask")]
    public class SqlStatementTask : CronScheduledTask
    {
        /// <summary>
        /// Защищённый конструктор, необходимый для корректной генерации классов данных.
        /// </summary>
        protected SqlStatementTask()
        {
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="id">Id сущности.</param>
        /// <param name="cronExpression">Выражение задачи.</param>
        public SqlStatementTask( Guid id, string cronExpression, string sqlExpression )
            : base( id, cronExpression )
        {
            // No null check in this constructor. A null passed here bypasses the rule the setter
            // enforces.
            this.sqlExpression = sqlExpression;
        }

        /// <summary>
        /// Sql запрос
        /// </summary>
        [NotNullField, HasDefaultValue]
        private string sqlExpression = "";

        public string SqlExpression
        {
            get { return sqlExpression; }
            // Rejects null to keep the NotNullField rule. The text is stored as given, with no
            // validation.
            set
            {
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
                sqlExpression = value;
            }
        }
    }
}
