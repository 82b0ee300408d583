namespace Brarovo.CashServer.Services.Data.Device
{
    /// <summary>
    /// The fiscal register's session state, as <see cref="CashRegisterStatus.SessionStatus"/> carries it.
    /// The numbers are a choice: no file gives them.
    /// </summary>
    public enum SessionState
    {
        Closed = 0,
        Open = 1,
        /// <summary>The session is open longer than the register allows.</summary>
        SessionExceed = 2
    }
}
