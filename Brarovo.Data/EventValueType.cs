/*
 * Lists event value types: common or currency.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("EventValueType")]
    public enum EventValueType {
        COMMON,
        CURRENCY,
    }
}
