using System;
using System.Reactive;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// A popup that notifies of a change in the cooking time display mode.
	/// </summary>
	public interface ICookingTimeModeNotificationModel
	{
		/// <summary>
		/// Текст для уведомления
		/// </summary>
		string Notification { get; set; }

		/// <summary>
		/// Сигнал для того, чтобы закрыть уведомления извне
		/// </summary>
		IObservable<Unit> ClosePopupSignals { get; }
	}
}
