using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ExternalDeviceBooleanSetting")]
    public sealed class ExternalDeviceBooleanSetting : ExternalDeviceSetting
    {
        [HasDefaultValue]
        private bool value;

        /// <summary>
        /// Creates empty setting.
        /// </summary>
        [System.Obsolete(
            "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ExternalDeviceBooleanSetting()
        {}

        /// <summary>
        /// Creates the setting.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="label">Label.</param>
        public ExternalDeviceBooleanSetting(string name, string label)
            : base(name, label)
        {
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public bool Value
        {
            get { return value; }
            set { this.value = value; }
        }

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
