using System;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports
{
	/// <summary>
	/// Модель одного шага в выборе настроек произвольного отчета
	/// </summary>
	public interface ICustomReportSettingsStepModel : IDisposable
	{
		/// <summary>
		/// Название шага
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Подсказка по текущему шагу
		/// </summary>
		string Prompt { get; }

		/// <summary>
		/// Свойства настроек для текущего шага
		/// </summary>
		IEnumerable<IReportSettingsPropertyModel> Properties { get; }
	}
}
