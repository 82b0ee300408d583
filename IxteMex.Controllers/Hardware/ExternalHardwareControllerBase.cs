/*
 * Base for hardware edit popups that adds handlers for editing an enum or numeric custom setting
 * in place. The setting object is read from the Tag of the element that raised the event. The
 * chosen value is written back to that object only when the user confirms, so cancelling leaves it
 * unchanged.
 */
using System.Linq;
using System.Windows;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Hardware {
	internal abstract class ExternalHardwareControllerBase : HardwareEditControllerBase
	{
		protected ExternalHardwareControllerBase(IDeviceItemModel model, IPopup popup) 
			: base(model, popup) {

			Events.HardwareEditEnumCustomSetting += EventsOnHardwareEditEnumCustomSetting;
			Events.HardwareEditNumberCustomSetting += EventsOnHardwareEditNumberCustomSetting;
		}

		private void EventsOnHardwareEditEnumCustomSetting(object sender, RoutedEventArgs args) {
			// The Tag must hold an EnumCustomSetting, or the cast throws.
			var setting = (EnumCustomSetting) ((FrameworkElement) args.Source).Tag;
			Maybe<EnumCustomSettingValue> newSelectedItem = Controller.ViewManager
				.ShowChooserPopup(setting.Values, HardwareSetupLocalResources.CashRegisterChooseValue);
			if(newSelectedItem.HasValue) {
				setting.SelectedItem = newSelectedItem.Value;
				// Only the chosen value ends up with IsDefault set and all others are cleared,
				// leaving a single default.
				setting.Values.ForEach(v => { v.IsDefault = v == newSelectedItem.Value; });
			}
		}

		private void EventsOnHardwareEditNumberCustomSetting(object sender, RoutedEventArgs args)
		{
			var setting = (NumberCustomSetting) ((FrameworkElement) args.Source).Tag;
			decimal? value;
			// The popup depends on SettingKind: Integer passes the setting's bounds cast to int?,
			// Decimal passes a fixed 9 and no bounds, and TimeSpan passes only MaxValue.
			switch(setting.SettingKind) {
				case NumberCustomSettingKind.Integer:
					value = Controller.ViewManager.ShowIntegerPopup(
                        HardwareSetupLocalResources.CashRegisterEnterValue,
					maxValue: (int?) setting.MaxValue,
					minValue: (int?) setting.MinValue);
					break;
				case NumberCustomSettingKind.Decimal:
				value = Controller.ViewManager.ShowDecimalPopup(HardwareSetupLocalResources.CashRegisterEnterValue, 9);
					break;
				case NumberCustomSettingKind.TimeSpan:
					value = Controller.ViewManager.ShowGenericCountPopup((int?) setting.MaxValue,
						string.Empty,
                        HardwareSetupLocalResources.CashRegisterEnterValue);
					break;
				// An unrecognised SettingKind throws NotSupportedException before anything is
				// changed.
				default: throw new System.NotSupportedException();
			}

			// A null value means the popup was cancelled.
			if(value.HasValue) {
				setting.Value = value.Value;
			}
		}
	}
}
