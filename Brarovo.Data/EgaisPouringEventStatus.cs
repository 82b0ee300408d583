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
        // The mark-sale statuses 017's EgaisPouringEventSettings maps excise statuses to.
        AcceptedSuccessfully,
        SentToEgaisServer,
        WaitingForOurCheckResult,
        WaitingForSending,
    }
}
