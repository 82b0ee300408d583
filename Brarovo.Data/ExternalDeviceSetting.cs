using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A typed setting of an external device: its name and the label shown for it.
    /// </summary>
    [DataClass(RpcId = "ExternalDeviceSetting")]
    public abstract class ExternalDeviceSetting
    {
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        protected ExternalDeviceSetting()
        {
        }

        protected ExternalDeviceSetting(string name, string label)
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

        /// <summary>
        /// A new setting built from this one (the driver's default) that keeps the value of
        /// <paramref name="oldSettingSrc"/> (the saved one, may be null) where that setting is of the
        /// same kind and its value fits this one's limits; otherwise this one's value.
        /// </summary>
        public ExternalDeviceSetting TryMergeWith(ExternalDeviceSetting oldSettingSrc)
        {
            return TryMergeWithInternal(oldSettingSrc);
        }

        protected abstract ExternalDeviceSetting TryMergeWithInternal(ExternalDeviceSetting oldSettingSrc);
    }
}
