/*
 * Lists the two versions an assembly chart can be marked compatible with.
 */
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data {
    [DataClassAttribute("AssemblyChartVersionCompatibility")]
    public enum AssemblyChartVersionCompatibility {
        V_5_0,
        V_7_0,
    }
}
