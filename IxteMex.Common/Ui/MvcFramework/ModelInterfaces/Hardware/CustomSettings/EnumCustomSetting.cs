using System.Collections.Generic;
using System.Windows;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings
{
    /// <summary>
    /// Device setting chosen from a driver's list of values (ExternalDeviceCustomEnumSetting);
    /// SelectedItem is the chosen one, and the chosen value is the one marked IsDefault.
    /// </summary>
    public class EnumCustomSetting : CustomSetting
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem",
            typeof(EnumCustomSettingValue),
            typeof(EnumCustomSetting),
            new PropertyMetadata(null));

        public EnumCustomSettingValue SelectedItem
        {
            get => (EnumCustomSettingValue)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public IList<EnumCustomSettingValue> Values { get; }

        /// <summary>
        /// The value marked IsDefault starts selected; with none marked, nothing is selected.
        /// </summary>
        public EnumCustomSetting(string name, string label, IList<EnumCustomSettingValue> values) : base(name, label)
        {
            Values = values;
            foreach (var value in values)
            {
                if (value.IsDefault)
                {
                    SelectedItem = value;
                    break;
                }
            }
        }
    }
}
