using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
	/// <summary>
	/// Расписание ставок
	/// </summary>
	public interface IRateScheduleItem : IDishListItem
	{
		/// <summary>
		/// Запущен
		/// </summary>
		bool IsRunning { get; }

		/// <summary>
		/// Время отображения
		/// </summary>
		TimeSpan TimeToShow { get; }
	}
}
