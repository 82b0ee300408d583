using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Интерфейс для управления настройками групп пользователей
	/// </summary>
	public interface ISalarySettings : IServerEntity, IRootEntity
	{
		/// <summary>
		/// Strict check of the department a user works in; see StrictScheduleCheck for the schedule
		/// check.
		/// </summary>
		bool StrictDepartmentCheck { get; }

		/// <summary>
		/// Строгая проверка расписания
		/// </summary>
		bool StrictScheduleCheck { get; }
	}
}
