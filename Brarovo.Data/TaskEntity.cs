using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Common.Scheduler;

namespace Brarovo.Data
{
    /// <summary>
	/// Базовый класс сущности задачи.
	/// </summary>
	[DataClass("TaskEntity")]
	public abstract class TaskEntity
	{
		/// <summary>
		/// Защищенный конструктор, необходимый для корректной генерации классов данных.
		/// </summary>
		protected TaskEntity()
		{
		}
	    
	}
}
