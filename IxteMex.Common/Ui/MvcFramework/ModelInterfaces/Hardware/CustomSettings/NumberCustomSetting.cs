/*
 * A numeric custom setting whose nullable Value is a WPF dependency property, so bindings see its
 * changes. Its kind and optional bounds are fixed at construction.
 */
using System.Windows;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings
{
    public class NumberCustomSetting : CustomSetting
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(decimal?),
            typeof(NumberCustomSetting),
            new PropertyMetadata(null));

        public decimal? Value
        {
            get => (decimal?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public NumberCustomSettingKind SettingKind { get; }
        public decimal? MinValue { get; }
        public decimal? MaxValue { get; }

        public NumberCustomSetting(string name, string label, NumberCustomSettingKind settingKind, decimal? value, decimal? minValue, decimal? maxValue) : base(name, label)
        {
            SettingKind = settingKind;
            // The value is stored as given; nothing in this class checks it against MinValue or
            // MaxValue.
            Value = value;
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }
}
