using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Common.Scheduler;

namespace Brarovo.Data
{
    /// <summary>
    /// Базовый класс сущности задачи с определённым расписанием.
    /// </summary>
    [DataClass("ScheduledTaskEntity")]
    public abstract class ScheduledTaskEntity : CachedEntity
    {
        /// <summary>
        /// Защищенный конструктор, необходимый для корректной генерации классов данных.
        /// </summary>
        protected ScheduledTaskEntity()
        {
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="id">Id сущности.</param>
        protected ScheduledTaskEntity( Guid id )
            : base( id )
        {
        }

        /// <summary>
        /// Отделение, по которому выполняется регламентная задача.
        /// </summary>
        private DepartmentEntity department;

        /// <summary>
        /// Null is allowed, because the field carries no NotNullField mark. The department the task
        /// runs for is optional at this level.
        /// </summary>
        public DepartmentEntity Department
        {
            get
            {
                return department;
            }
            set
            {
                department = value;
            }
        }
		
    }
}
