using System;
using System.Reactive.Subjects;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports
{
	/// <summary>
	/// Базовый класс модели свойства настроек произвольного отчета
	/// </summary>
	public interface IReportSettingsPropertyModel : IDisposable
	{
		/// <summary>
		/// Метка свойства
		/// </summary>
		string Label { get; }

		/// <summary>
		/// Применяет изменения значения свойства
		/// </summary>
		void ApplyChanges();
	}
}
