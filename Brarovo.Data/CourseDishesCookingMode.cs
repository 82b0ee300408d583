/*
 * Lists course cooking modes: start or finish after a delay, or by a serve cheque.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("CourseDishesCookingMode")]
    public enum CourseDishesCookingMode {
        START_COOKING_AFTER_DELAY,
        FINISH_COOKING_AFTER_DELAY,
        BY_SERVE_CHEQUE,
    }
}
