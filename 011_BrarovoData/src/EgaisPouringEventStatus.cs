using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("EgaisPouringEventStatus")]
    public enum EgaisPouringEventStatus {
        /// <summary>
        /// Only OPENED marks an active pouring event.
        /// </summary>
        OPENED,
        NOT_ACTIVE,
        NO_VOLUME,
        TOO_OLD,
    }
}
