using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings;

namespace IxteMex.Model
{
    /// <summary>
    /// Turns an external driver's own settings (the Settings list of its device settings) into the
    /// editor's custom settings and writes the edited values back, matching them by name.
    /// </summary>
    internal static class HardwareCustomSettingsHelper
    {
        internal static IEnumerable<CustomSetting> ReadCustomSettings(ExternalDeviceSettings settings)
        {
            if (settings == null) throw new ArgumentNullException(nameof(settings));

            return (settings.Settings ?? new List<ExternalDeviceSetting>()).Select(ToCustomSetting).Where(s => s != null);
        }

        /// <summary>
        /// Writes each edited value into the driver's setting of the same name; settings the
        /// driver no longer lists are skipped.
        /// </summary>
        internal static void SaveCustomSettings(this List<CustomSetting> customSettings, ExternalDeviceSettings settings)
        {
            if (customSettings == null || settings?.Settings == null)
                return;

            foreach (var custom in customSettings)
            {
                var setting = settings.Settings.FirstOrDefault(s => s.Name == custom.Name);
                switch (setting)
                {
                    case ExternalDeviceBooleanSetting boolean when custom is BooleanCustomSetting booleanCustom:
                        boolean.Value = booleanCustom.Value;
                        break;
                    case ExternalDeviceStringSetting text when custom is StringCustomSetting textCustom:
                        text.Value = textCustom.Value;
                        break;
                    case ExternalDeviceNumberSetting number when custom is NumberCustomSetting numberCustom:
                        number.Value = numberCustom.Value;
                        break;
                    case ExternalDeviceCustomEnumSetting choice when custom is EnumCustomSetting choiceCustom:
                        choice.Values?.ForEach(value => value.IsDefault = value.Name == choiceCustom.SelectedItem?.Name);
                        break;
                }
            }
        }

        private static CustomSetting ToCustomSetting(ExternalDeviceSetting setting)
        {
            switch (setting)
            {
                case ExternalDeviceBooleanSetting boolean:
                    return new BooleanCustomSetting(boolean.Name, boolean.Label, boolean.Value);
                case ExternalDeviceStringSetting text:
                    return new StringCustomSetting(text.Name, text.Label, text.Value, text.MaxLength);
                case ExternalDeviceNumberSetting number:
                    return new NumberCustomSetting(number.Name, number.Label, ToKind(number.SettingKind), number.Value,
                        number.MinValue, number.MaxValue);
                case ExternalDeviceCustomEnumSetting choice:
                    return new EnumCustomSetting(choice.Name, choice.Label,
                        (choice.Values ?? new List<ExternalDeviceCustomEnumSettingValue>())
                        .Select(value => new EnumCustomSettingValue(value.Name, value.Label, value.IsDefault)).ToList());
                default:
                    return null;
            }
        }

        private static NumberCustomSettingKind ToKind(ExternalDeviceNumberSettingKind kind)
        {
            if (kind == ExternalDeviceNumberSettingKind.INTEGER)
                return NumberCustomSettingKind.Integer;
            if (kind == ExternalDeviceNumberSettingKind.AMOUNT)
                return NumberCustomSettingKind.Amount;
            return NumberCustomSettingKind.Decimal;
        }
    }
}
