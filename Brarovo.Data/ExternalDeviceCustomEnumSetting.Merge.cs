/*
 * Merges an enum setting with an older one. It carries the old selected value, marked by
 * IsDefault, over to the matching entry in this setting's own value list, and returns a new
 * setting built from fresh copies of those values.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public sealed partial class ExternalDeviceCustomEnumSetting : ExternalDeviceSetting
    {
        protected override ExternalDeviceSetting TryMergeWithInternal(ExternalDeviceSetting oldSettingSrc)
        {
            ExternalDeviceCustomEnumSettingValue newSelected = null;

            var asEnumOld = oldSettingSrc as ExternalDeviceCustomEnumSetting;
            if (asEnumOld != null)
            {
                // Only the first default-marked old entry counts, and a non-enum or null old
                // setting skips this step.
                var oldSelected = asEnumOld.Values.FirstOrDefault((item) => item.IsDefault);
                if (oldSelected != null)
                {
                    // Entries are matched by Name only; if the old choice is not in this list,
                    // newSelected stays null.
                    newSelected = Values.FirstOrDefault((item) => item.Name == oldSelected.Name);
                }
            }

            // Example: own values A (default), B and C with an old selection of B give B as the
            // default and clear A; an old selection of Z, which is not in the list, keeps A.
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
