/*
 * A text external-device setting with a value given at construction and a maximum length that
 * starts at 255.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(RpcId = "ExternalDeviceStringSetting")]
    public partial class ExternalDeviceStringSetting : ExternalDeviceSetting
    {
        /// <summary>
        /// Leaves Value null.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ExternalDeviceStringSetting()
        {
        }

        public ExternalDeviceStringSetting(string name, string label, string value)
            : base(name, label)
        {
            this.value = value;
        }

        private string value;
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Only stored; neither the constructor nor the Value setter checks the text against it.
        /// </summary>
        [HasDefaultValue] private int maxLength = 255;
        public int MaxLength
        {
            get { return maxLength; }
            set { maxLength = value; }
        }
    }
}
