namespace Brarovo.CashServer.Services.Cti.Tapi
{
    /// <summary>
    /// An incoming call as a telephony monitor reports it.
    /// </summary>
    public sealed class CallInfo
    {
        /// <summary>
        /// The monitor's id of the call; it stays the same from ringing to hanging up.
        /// </summary>
        public int CallId { get; set; }

        /// <summary>
        /// The caller's number (caller id).
        /// </summary>
        public string PhoneNumber { get; set; }

        public string ParentLineName { get; set; }

        /// <summary>
        /// The line that answered the call.
        /// </summary>
        public string ConnectedLine { get; set; }

        public IncomingCallState CallState { get; set; }
    }
}
