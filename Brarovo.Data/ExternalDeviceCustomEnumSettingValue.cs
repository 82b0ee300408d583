using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// One choice of an ExternalDeviceCustomEnumSetting; IsDefault marks the preselected one.
    /// </summary>
    [DataClass(RpcId = "ExternalDeviceCustomEnumSettingValue")]
    public class ExternalDeviceCustomEnumSettingValue
    {
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ExternalDeviceCustomEnumSettingValue()
        {
        }

        public ExternalDeviceCustomEnumSettingValue(string name, string label)
        {
            this.name = name;
            this.label = label;
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string label;
        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        private bool isDefault;
        public bool IsDefault
        {
            get { return isDefault; }
            set { isDefault = value; }
        }
    }
}
