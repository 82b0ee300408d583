namespace Brarovo.Common.Weldelix
{
    /// <summary>
    /// STATUS_CARD
    /// </summary>
    public enum WeldelixCustomerCardStatus {

        /// <summary>
        /// Customer card is suitable for registration
        /// </summary>
        NotRegistered = 0,

        /// <summary>
        /// Customer card is active
        /// </summary>
        Active = 1,

        /// <summary>
        /// Customer account is suspended
        /// </summary>
        Suspended = 2,

        /// <summary>
        /// Customer account is cancelled
        /// </summary>
        Cancelled = 3,

        /// <summary>
        /// Customer account was changed
        /// </summary>
        Changed = 4,

        /// <summary>
        /// Customer account is expired
        /// </summary>
        OutOfDate = 5,

        /// <summary>
        /// Customer account is locked (card securerity)
        /// </summary>
        Blocked = 6,

        /// <summary>
        /// Customer account is authorized
        /// </summary>
        Authorized = 7,
    }
}
