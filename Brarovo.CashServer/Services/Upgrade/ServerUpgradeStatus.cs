namespace Brarovo.CashServer.Services.Upgrade
{
    /// <summary>
    /// State of the server's upgrade as the cash server sees it: the server's own modes (Idle,
    /// Background, Foreground, Lock) and the waits and conflicts of installing it here.
    /// </summary>
    public enum ServerUpgradeStatus
    {
        Idle,
        Background,
        Foreground,
        Lock,
        WaitingForConditionsToBeMet,
        WaitingForInstall,
        WaitingForSessionStop,
        WaitingForShutdown,
        ConflictingOperationInProgress
    }
}
