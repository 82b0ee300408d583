using System.Windows;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings
{
    /// <summary>
    /// Yes/no device setting (a driver's ExternalDeviceBooleanSetting) with a bindable Value.
    /// </summary>
    public class BooleanCustomSetting : CustomSetting
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(bool),
            typeof(BooleanCustomSetting),
            new PropertyMetadata(false));

        public bool Value
        {
            get => (bool)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public BooleanCustomSetting(string name, string label, bool value) : base(name, label)
        {
            Value = value;
        }
    }
}
