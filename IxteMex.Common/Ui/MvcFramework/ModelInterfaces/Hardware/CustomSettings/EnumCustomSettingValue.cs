namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings
{
    /// <summary>
    /// One value of an EnumCustomSetting: Name is the driver's key, Label the text shown in the
    /// chooser; IsDefault marks the value the setting holds.
    /// </summary>
    public class EnumCustomSettingValue
    {
        public EnumCustomSettingValue(string name, string label, bool isDefault)
        {
            Name = name;
            Label = label;
            IsDefault = isDefault;
        }

        public string Name { get; }

        public string Label { get; }

        public bool IsDefault { get; set; }

        public override string ToString() => Label;
    }
}
