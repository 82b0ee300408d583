/*
 * Picks the data template for a custom device setting by its runtime type, using the four template
 * properties set in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CustomSettings;

// ReSharper disable once CheckNamespace
namespace IxteMex.Common.Selectors
{
	public class ExternalDeviceSettingDataTemplateSelector : DataTemplateSelector
	{
		public DataTemplate BooleanDataTemplate { get; set; }
		public DataTemplate EnumDataTemplate { get; set; }
		public DataTemplate NumberDataTemplate { get; set; }
		public DataTemplate StringDataTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// Checks run in this order, so an item matching several setting types gets the first
			// one's template; an item of none of the four types gets null.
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
