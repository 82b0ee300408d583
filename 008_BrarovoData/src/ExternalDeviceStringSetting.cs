using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ExternalDeviceStringSetting")]
    public sealed class ExternalDeviceStringSetting : ExternalDeviceSetting
    {
        private string value;
        /// <summary>
        /// The limit is 255 unless set otherwise. A value of zero or below means no limit.
        /// </summary>
        [HasDefaultValue]
        private int maxLength = 255;

        /// <summary>
        /// Creates empty setting.
        /// </summary>
        [System.Obsolete(
            "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ExternalDeviceStringSetting()
        { }

        /// <summary>
        /// Creates the setting with default value.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="label">Label.</param>
        /// <param name="value">Default value.</param>
        public ExternalDeviceStringSetting(string name, string label, string value)
            : base(name, label)
        {
            this.value = value;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Gets or sets the maximum length.
        /// </summary>
        public int MaxLength
        {
            get { return maxLength; }
            set { maxLength = value; }
        }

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
