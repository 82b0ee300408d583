using System.Reactive.Subjects;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports
{
	/// <summary>
	/// Модель свойства настроек произвольного отчета типа "BOOLEAN"
	/// </summary>
	public interface IBooleanReportSettingsPropertyModel : IReportSettingsPropertyModel
	{
		/// <summary>
		/// Значение свойства настроек
		/// </summary>
		bool Value { get; set; }
	}
}
