namespace Brarovo.Data
{
    public partial class ExternalDeviceNumberSetting
    {
        /// <summary>
        /// The old value is kept when the old setting is a number of the same kind whose value lies
        /// within this setting's bounds; otherwise this setting's own value. Kind, bounds, name and
        /// label always come from this setting.
        /// </summary>
        protected override ExternalDeviceSetting TryMergeWithInternal(ExternalDeviceSetting oldSettingSrc)
        {
            var typedValue = Value;

            if (oldSettingSrc is ExternalDeviceNumberSetting asNumberOld
                && asNumberOld.Value != null
                && Equals(asNumberOld.SettingKind, SettingKind)
                && (MinValue == null || asNumberOld.Value >= MinValue)
                && (MaxValue == null || asNumberOld.Value <= MaxValue))
            {
                typedValue = asNumberOld.Value;
            }

            return new ExternalDeviceNumberSetting(Name, Label, SettingKind, MinValue, MaxValue) { Value = typedValue };
        }
    }
}
