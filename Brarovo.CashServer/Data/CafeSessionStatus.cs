namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// The state of a cash register's cafe session as the attendance verification tracks it in
    /// CafeSessions: a register is opening its session, or closing it.
    /// </summary>
    public enum CafeSessionStatus
    {
        /// <summary>Открывается.</summary>
        Opening,

        /// <summary>Закрывается.</summary>
        Closing
    }
}
