namespace Brarovo.CashServer.Services.Cti.Tapi
{
    /// <summary>
    /// State of an incoming call on a telephony line.
    /// </summary>
    public enum IncomingCallState
    {
        Calling,
        Connected,
        Disconnected
    }
}
