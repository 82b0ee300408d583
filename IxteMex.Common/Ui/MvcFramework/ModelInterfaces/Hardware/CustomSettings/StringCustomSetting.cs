/*
 * A text custom setting whose Value is a WPF dependency property that defaults to an empty string,
 * with a maximum length fixed at construction.
 */
using System.Windows;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings
{
    public class StringCustomSetting : CustomSetting
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(string),
            typeof(StringCustomSetting),
            new PropertyMetadata(string.Empty));

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int MaxLength { get; }

        public StringCustomSetting(
            string name,
            string label,
            string value,
            int maxLength)
            : base(name, label)
        {
            // Assigning here replaces the empty default, and a null argument is stored as null.
            // This class does not enforce MaxLength.
            Value = value;
            MaxLength = maxLength;
        }
    }
}
