using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
	/// <summary>
	/// Элемент Time Pay
	/// </summary>
	public interface ITimePayItem : IDishItem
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
