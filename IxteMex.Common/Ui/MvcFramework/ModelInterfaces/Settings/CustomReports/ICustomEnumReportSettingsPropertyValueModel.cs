namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports
{
	/// <summary>
	/// Модель возможных значений свойства настроек произвольного отчета типа "CUSTOM_ENUM"
	/// </summary>
	public interface ICustomEnumReportSettingsPropertyValueModel
	{
		/// <summary>
		/// Значение DTO
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Отображаемое значение
		/// </summary>
		string Label { get; }

		/// <summary>
		/// Имя группы (если значения были сгруппированы)
		/// </summary>
		string GroupName { get; }

		/// <summary>
		/// Возвращает или задает значение, указывающее, выбрана ли данная опция
		/// </summary>
		bool Selected { get; set; }
	}
}
