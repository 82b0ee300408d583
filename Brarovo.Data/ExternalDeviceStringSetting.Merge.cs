using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public sealed partial class ExternalDeviceStringSetting : ExternalDeviceSetting
    {
        /// <summary>
        /// Creates the setting with additional hint - maximum length.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="label">Label.</param>
        /// <param name="value">Default value.</param>
        /// <param name="maxLength">Maximum length of value. Use -1 for unlimited lenght.</param>
        public ExternalDeviceStringSetting(string name, string label, string value, int maxLength)
            : this(name, label, value)
        {
            MaxLength = maxLength;
        }

        /// <summary>
        /// Tries to import the value from the specified old setting.
        /// </summary>
        /// <param name="oldSettingSrc">The old setting source.</param>
        /// <returns>New setting.</returns>
        protected override ExternalDeviceSetting TryMergeWithInternal(ExternalDeviceSetting oldSettingSrc)
        {
            var typedValue = Value;

            // import from specified old setting
            var asStringOld = oldSettingSrc as ExternalDeviceStringSetting;
            if (asStringOld != null && !string.IsNullOrEmpty(asStringOld.Value))
            {
                if (MaxLength <= 0 || asStringOld.Value.Length <= MaxLength)
                {
                    typedValue = asStringOld.Value;
                }
            }

            return new ExternalDeviceStringSetting(Name, Label, typedValue, MaxLength);
        }
    }
}
