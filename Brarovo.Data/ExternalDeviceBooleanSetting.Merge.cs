using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public sealed partial class ExternalDeviceBooleanSetting : ExternalDeviceSetting
    {
        /// <summary>
        /// Creates the setting.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="label">Label.</param>
        /// <param name="value">Default value.</param>
        public ExternalDeviceBooleanSetting(string name, string label, bool value)
            : this(name, label)
        {
            Value = value;
        }

        /// <summary>
        /// Tries to import the value from the specified old setting.
        /// </summary>
        /// <param name="oldSettingSrc">The old setting source.</param>
        /// <returns>New setting.</returns>
        protected override ExternalDeviceSetting TryMergeWithInternal(ExternalDeviceSetting oldSettingSrc)
        {
            // If the old setting is a boolean, its value wins. A setting of any other type is
            // ignored and this setting's own value is kept. Name and Label always come from this
            // setting.
            var asBooleanOld = oldSettingSrc as ExternalDeviceBooleanSetting;

            return asBooleanOld != null
                ? new ExternalDeviceBooleanSetting(Name, Label, asBooleanOld.Value)
                : new ExternalDeviceBooleanSetting(Name, Label, Value);
        }
    }
}
