using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings
{
	/// <summary>
	/// Состояне шага мастера первого запуска системы.
	/// </summary>
    public interface ISettingsStepState : IDisposable
    {
		/// <summary>
		/// Привязанные к шагу мастера форма первого запуска системы.
		/// </summary>
		View View { get; }

		/// <summary>
		/// Модель формы первого запуска системы.
		/// </summary>
		ISettingsStepModelBase Model { get; }

		/// <summary>
		/// Действия при входе в шаг мастера.
		/// </summary>
		void OnEnterStep();

		/// <summary>
		/// Действия при выходе из шаг мастера.
		/// </summary>
		void OnLeaveStep();
    }
}
