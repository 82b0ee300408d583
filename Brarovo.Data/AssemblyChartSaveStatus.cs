/*
 * Lists the results of saving an assembly chart: success, a self reference, or a reference cycle.
 */
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data {
    [DataClassAttribute("AssemblyChartSaveStatus")]
    public enum AssemblyChartSaveStatus {
        OK,
        SELF_REFERENCE,
        CYCLIC_REFERENCE,
    }
}
