using System;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports
{
	/// <summary>
	/// Модель мастера выбора настроек произвольного отчета
	/// </summary>
	public interface ICustomReportSettingsWizardModel : IDisposable
	{
		/// <summary>
		/// Заголовок формы
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Возвращает <c>true</c>, если форму можно закрыть по кнопке отмены
		/// </summary>
		bool CanCancelSettings { get; }

		/// <summary>
		/// Шаги мастера
		/// </summary>
		IEnumerable<ICustomReportSettingsStepModel> Steps { get; }

		/// <summary>
		/// Текущий шаг мастера
		/// </summary>
		ICustomReportSettingsStepModel CurrentStep { get; set; }

		/// <summary>
		/// Возвращает <c>true</c>, если следующий шаг доступен
		/// </summary>
		bool CanGoNextStep { get; }

		/// <summary>
		/// Возвращает <c>true</c>, если предыдущий шаг доступен
		/// </summary>
		bool CanGoPreviousStep { get; }

		/// <summary>
		/// Перейти к следующему шагу
		/// </summary>
		void NextStep();

		/// <summary>
		/// Перейти к предыдущему шагу
		/// </summary>
		void PreviousStep();
	}
}
