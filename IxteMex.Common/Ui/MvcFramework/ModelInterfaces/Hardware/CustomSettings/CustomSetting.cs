using System.Windows;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings
{
    /// <summary>
    /// One driver-specific setting of a device: Name is the setting's key in the driver settings,
    /// Label the text shown next to its editor.
    /// </summary>
    public abstract class CustomSetting : DependencyObject
    {
        protected CustomSetting(string name, string label)
        {
            Name = name;
            Label = label;
        }

        public string Name { get; }

        public string Label { get; }
    }
}
