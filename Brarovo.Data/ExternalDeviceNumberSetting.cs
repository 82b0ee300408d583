/*
 * A numeric external-device setting: its kind, an optional value and optional bounds. The kind's
 * setter rejects null, and every constructor sets the value to zero rather than leaving it null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(RpcId = "ExternalDeviceNumberSetting")]
    public partial class ExternalDeviceNumberSetting : ExternalDeviceSetting
    {
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ExternalDeviceNumberSetting()
        {
            // Assigning default(decimal) makes the nullable Value 0, so a fresh setting reads 0
            // rather than null, while settingKind stays null here.
            value = default(decimal);
        }

        public ExternalDeviceNumberSetting(string name, string label, ExternalDeviceNumberSettingKind settingKind, decimal? minValue, decimal? maxValue)
            : base(name, label)
        {
            value = default(decimal);
            this.settingKind = settingKind;
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        /// <summary>
        /// Calls the parameterless base constructor, so name and label are not set, and MinValue
        /// and MaxValue stay null.
        /// </summary>
        public ExternalDeviceNumberSetting(ExternalDeviceNumberSettingKind settingKind)
        {
            value = default(decimal);
            this.settingKind = settingKind;
		}

        [NotNullField] private ExternalDeviceNumberSettingKind settingKind;

        public ExternalDeviceNumberSettingKind SettingKind
        {
            get { return settingKind; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                settingKind = value;
            }
        }

        [HasDefaultValue] private decimal? value;
        public decimal? Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Only stored; nothing here compares Value with MinValue or MaxValue.
        /// </summary>
        private decimal? minValue;
        public decimal? MinValue
        {
            get { return minValue; }
            set { minValue = value; }
        }

        private decimal? maxValue;
        public decimal? MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }
    }
}
