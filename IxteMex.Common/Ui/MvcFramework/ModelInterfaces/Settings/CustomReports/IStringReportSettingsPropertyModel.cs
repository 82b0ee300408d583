using System.Reactive.Subjects;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports
{
	/// <summary>
	/// Интерфейс модели свойства типа "STRING" настроек произвольного отчета
	/// </summary>
	public interface IStringReportSettingsPropertyModel : IReportSettingsPropertyModel
	{
		/// <summary>
		/// Ограничение длины вводимой строки
		/// </summary>
		int MaxLength { get; }

		/// <summary>
		/// Значение свойства
		/// </summary>
		string Value { get; set; }
	}
}
