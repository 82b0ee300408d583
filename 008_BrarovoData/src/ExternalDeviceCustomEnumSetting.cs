using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ExternalDeviceCustomEnumSetting")]
    public sealed class ExternalDeviceCustomEnumSetting : ExternalDeviceSetting
    {
        /// <summary>
        /// IsList only chooses how the value is edited, either from a list or in an edit field. The
        /// merge carries it through unchanged.
        /// </summary>
        private bool isList;
        private List<ExternalDeviceCustomEnumSettingValue> values;

        /// <summary>
        /// Creates empty setting.
        /// </summary>
        [System.Obsolete(
            "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ExternalDeviceCustomEnumSetting()
        {
        }

        /// <summary>
        /// Creates the setting.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="label">Label.</param>
        /// <param name="isList">Flag value editable on list or in the edit field.</param>
        public ExternalDeviceCustomEnumSetting(string name, string label, bool isList)
            : base(name, label)
        {
            this.isList = isList;
        }

        public bool IsList
        {
            get { return isList; }
            set { isList = value; }
        }

        public List<ExternalDeviceCustomEnumSettingValue> Values
        {
            get { return values; }
            set { values = value; }
        }

        /// <summary>
        /// The selection is whichever value has IsDefault set. It is matched by Name, so it
        /// survives only if a value with that name still exists. Example: old selection "B" with
        /// new values A, B, C marks B. If the old selection was "D", this setting's own defaults
        /// are kept.
        /// </summary>
        protected override ExternalDeviceSetting TryMergeWithInternal(ExternalDeviceSetting oldSettingSrc)
        {
            ExternalDeviceCustomEnumSettingValue newSelected = null;

            var asEnumOld = oldSettingSrc as ExternalDeviceCustomEnumSetting;
            if (asEnumOld != null)
            {
                // Only the first selected old value counts.
                var oldSelected = asEnumOld.Values.FirstOrDefault((item) => item.IsDefault);
                if (oldSelected != null)
                {
                    newSelected = Values.FirstOrDefault((item) => item.Name == oldSelected.Name);
                }
            }

            // Every value is rebuilt as a new object, so the result shares no value instances with
            // this setting.
            return new ExternalDeviceCustomEnumSetting(Name, Label, IsList)
            {
                Values =
                    Values.Select((item) => new ExternalDeviceCustomEnumSettingValue(item.Name, item.Label)
                    {
                        IsDefault =
                            (
                                newSelected != null
                                    ? newSelected.Name == item.Name
                                    : item.IsDefault
                            )
                    }).ToList()
            };
        }
    }
}
