using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports
{
	/// <summary>
	/// Модель свойства настроек произвольного отчета типа "CUSTOM_ENUM"
	/// </summary>
	public interface ICustomEnumReportSettingsPropertyModel : IReportSettingsPropertyModel
	{
		/// <summary>
		/// Возможные значения свойства настроек
		/// </summary>
		IEnumerable<ICustomEnumReportSettingsPropertyValueModel> Values { get; }
	}
}
