/*
 * Maps each custom device setting to the template set for its kind, checking boolean, enum, number
 * and string settings in that order and returning null for anything else.
 */
namespace IxteMex.Common.Selectors
{
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Селектор шаблонов для отображения настроек внешнего устройства.
	/// </summary>
	public class ExternalDeviceSettingDataTemplateSelector : DataTemplateSelector
	{
		public DataTemplate BooleanDataTemplate
		{
			get;
			set;
		}

		public DataTemplate EnumDataTemplate
		{
			get;
			set;
		}

		public DataTemplate NumberDataTemplate
		{
			get;
			set;
		}

		public DataTemplate StringDataTemplate
		{
			get;
			set;
		}


		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// The checks use is, so a subclass gets its base's template, and the first matching
			// check wins if an item matches more than one.
			if (item is BooleanCustomSetting)
				return BooleanDataTemplate;

			if (item is EnumCustomSetting)
				return EnumDataTemplate;

			if (item is NumberCustomSetting)
				return NumberDataTemplate;

			if (item is StringCustomSetting)
				return StringDataTemplate;

			return null;
		}
	}
}
