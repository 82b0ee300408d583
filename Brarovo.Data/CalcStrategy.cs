/*
 * Members run from 0 for PERCENT to 3 for BASE, in declaration order.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Расчетная стратегия
    /// </summary>
    [DataClassAttribute("CalcStrategy")]
    public enum CalcStrategy {
        PERCENT,
        ABSOLUTE,
        RATE,
        BASE,
    }
}
