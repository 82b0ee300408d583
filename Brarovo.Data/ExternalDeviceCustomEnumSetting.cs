/*
 * An external-device setting holding a list of ExternalDeviceCustomEnumSettingValue entries and an
 * IsList flag, with its name and label going to ExternalDeviceSetting.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(RpcId = "ExternalDeviceCustomEnumSetting")]
    public partial class ExternalDeviceCustomEnumSetting : ExternalDeviceSetting
    {
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ExternalDeviceCustomEnumSetting()
        {
        }

        public ExternalDeviceCustomEnumSetting(string name, string label, bool isList)
            : base(name, label)
        {
            this.isList = isList;
        }

        private bool isList;
        public bool IsList
        {
            get { return isList; }
            set { isList = value; }
        }

        /// <summary>
        /// Neither an initialiser nor a constructor fills it, so Values is null until assigned, and
        /// readers have to handle null.
        /// </summary>
        private List<ExternalDeviceCustomEnumSettingValue> values;
		public List<ExternalDeviceCustomEnumSettingValue> Values
		{
            get { return values; }
            set { values = value; }
        }
    }
}
