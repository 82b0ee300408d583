using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Settings;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings
{
	/// <summary>
	/// Модель мастера первого запуска системы.
	/// </summary>
	public interface ISettingsWizardModel : IDisposable
	{
		/// <summary>
		/// Индикатор возможности отмены мастера.
		/// </summary>
		bool CanCancelSettings { get; }
        
		/// <summary>
		/// Перейти к следующему шагу мастера.
		/// </summary>
		void MoveToNextStep();

		/// <summary>
		/// Перейти к прерыдущему шагу мастера.
		/// </summary>
		void MoveToPreviousStep();

		/// <summary>
		/// Значения свойства "Имя модели"
		/// </summary>
		string Title { get; set; }

		/// <summary>
		/// Значения свойства "Шаги мастера"
		/// </summary>
		List<ISettingsStepState> Steps { get; }

		/// <summary>
		/// Значения свойства "Текущий шаг"
		/// </summary>
		ISettingsStepState CurrentStep { get; set; }

		/// <summary>
		/// Возвращает <c>true</c>, если следующий шаг доступен.
		/// </summary>
		bool CanGoNext { get; }

		/// <summary>
		/// Возвращает <c>true</c>, если предыдущий шаг доступен.
		/// </summary>
		bool CanGoPrevious { get; }

		/// <summary>
		/// Проверка возможности закрытия мастера.
		/// </summary>
		/// <remarks>
		/// Метод проверяет, что все формы мастера заполнены правильно.
		/// </remarks>
		bool IsReady { get; }
	}
}
