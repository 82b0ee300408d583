/*
 * A boolean external-device setting whose name and label go to ExternalDeviceSetting and whose
 * value starts false.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(RpcId = "ExternalDeviceBooleanSetting")]
    public partial class ExternalDeviceBooleanSetting : ExternalDeviceSetting
    {
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ExternalDeviceBooleanSetting()
        {
        }

        /// <summary>
        /// Neither constructor takes a value, so Value is false until set.
        /// </summary>
        public ExternalDeviceBooleanSetting(string name, string label)
            : base(name, label)
        {
        }

        [HasDefaultValue] private bool value;

        public bool Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
