/*
 * Lists exchange check answers: allowed, not allowed, unknown, or the check disabled.
 */
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data {
    [DataClassAttribute("CheckExchange")]
    public enum CheckExchange {
        ALLOWED,
        NOT_ALLOWED,
        UNKNOWN,
        CHECK_DISABLED,
    }
}
